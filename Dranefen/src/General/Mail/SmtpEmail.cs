/*
 * SmtpEmail holds an address and display name that XmlSerializer can read and write. It can also
 * turn them into a System.Net.Mail.MailAddress.
 */
using System;
using System.Xml.Serialization;
using System.Net.Mail;

namespace Dranefen.General.Mail
{
    [Serializable]
    public class SmtpEmail
    {
        [XmlElement("displayname")]
        public String DisplayName;

        [XmlElement("address")]
        public String Address;

        /// <summary>
        /// Creates an empty instance, filled by XmlSerializer.
        /// </summary>
        public SmtpEmail()
        {
        }

        public SmtpEmail(String address, String displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public MailAddress ToMailAddress()
        {
            // MailAddress throws if Address is null, empty or not a valid address, so a
            // half-filled instance fails here.
            return new MailAddress(Address, DisplayName);
        }

        public override string ToString()
        {
            return Address;
        }
    }
}
