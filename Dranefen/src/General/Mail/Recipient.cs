/*
 * Recipient holds one mail recipient (address, optional display name and a RecipientType that
 * defaults to To) and turns itself into a MapiInterop.MapiRecipient. RecipientCollection is a
 * CollectionBase list of Recipient. Every string-based Add overload builds a Recipient and passes
 * it to Add(Recipient). GetInteropRecipients hands the whole collection to
 * InteropRecipientCollection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dranefen.General.Mail
{
    /// <summary>
    /// Class that encapsulates an email recipient.
    /// </summary>
    public class Recipient
    {
        public String Address;
        public String DisplayName;
        /// <summary>
        /// Stays To unless a constructor that takes a RecipientType sets it.
        /// </summary>
        public RecipientType RecipientType = RecipientType.To;

        public Recipient(String address)
        {
            Address = address;
        }

        public Recipient(String address, String displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public Recipient(String address, RecipientType recipientType)
        {
            Address = address;
            RecipientType = recipientType;
        }

        public Recipient(String address, String displayName, RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        internal MapiInterop.MapiRecipient GetInteropRecipient()
        {
            MapiInterop.MapiRecipient recipient = new MapiInterop.MapiRecipient();
            // With no display name, the address goes into Name and the interop Address field is
            // left unset. With a display name, both fields are filled.
            if (this.DisplayName == null)
            {
                recipient.Name = Address;
            }
            else
            {
                recipient.Name = DisplayName;
                recipient.Address = Address;
            }
            // The enum's numeric value is passed through unchanged.
            recipient.RecipientType = (Int32)RecipientType;

            return recipient;
        }
    }

    /// <summary>
    /// Typed collection of Recipients.
    /// </summary>
    public class RecipientCollection : CollectionBase
    {
        public void Add(Recipient value)
        {
            List.Add(value);
        }

        public void Add(String address)
        {
            // Each overload funnels through Add(Recipient), so that method is the only place items
            // enter the list.
            Add(new Recipient(address));
        }

        public void Add(String address, String displayName)
        {
            Add(new Recipient(address, displayName));
        }

        public void Add(String address, RecipientType recipientType)
        {
            Add(new Recipient(address, recipientType));
        }

        public void Add(String address, String displayName, RecipientType recipientType)
        {
            Add(new Recipient(address, displayName, recipientType));
        }

        public Recipient this[int index]
        {
            // Items are cast back to Recipient. An index outside 0..Count-1 makes the underlying
            // list throw.
            get { return (Recipient)List[index]; }
        }

        internal InteropRecipientCollection GetInteropRecipients()
        {
            // A new InteropRecipientCollection is built from this collection on every call.
            return new InteropRecipientCollection(this);
        }
    }
}
