/*
 * Represents one contact, and a list of contacts, as read by XmlSerializer. Contact maps
 * attributes for identity, icon server and three relationship flags onto properties. Contacts
 * derives from PageDetails1 and adds the repeated contact child elements as an array, with no
 * wrapping list element.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class Contact
    {
        private string m_NSID;
        private string m_UserName;
        /// <summary>
        /// IconServer is parsed as Int32, so a non-numeric or out-of-range attribute makes
        /// deserialization fail.
        /// </summary>
        private int m_IconServer;
        private string m_RealName;
        /// <summary>
        /// Friend, Family and Ignored are integer flags taken as-is from their attributes and are
        /// not converted to bool.
        /// </summary>
        private int m_Friend;
        private int m_Familiy;
        private int m_Ignored;

        [XmlAttribute( "nsid", Form = XmlSchemaForm.Unqualified )]
        public string NSID
        {
            get { return m_NSID; }
            set { m_NSID = value; }
        }

        [XmlAttribute( "username", Form = XmlSchemaForm.Unqualified )]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        [XmlAttribute( "iconserver", Form = XmlSchemaForm.Unqualified )]
        public int IconServer
        {
            get { return m_IconServer; }
            set { m_IconServer = value; }
        }

        [XmlAttribute( "realname", Form = XmlSchemaForm.Unqualified )]
        public string RealName
        {
            get { return m_RealName; }
            set { m_RealName = value; }
        }

        [XmlAttribute( "friend", Form = XmlSchemaForm.Unqualified )]
        public int Friend
        {
            get { return m_Friend; }
            set { m_Friend = value; }
        }

        [XmlAttribute( "family", Form = XmlSchemaForm.Unqualified )]
        public int Family
        {
            get { return m_Familiy; }
            set { m_Familiy = value; }
        }

        [XmlAttribute( "ignored", Form = XmlSchemaForm.Unqualified )]
        public int Ignored
        {
            get { return m_Ignored; }
            set { m_Ignored = value; }
        }
    }

    [System.Serializable()]
    public sealed class Contacts : PageDetails1
    {
        /// <summary>
        /// With no access modifier this field is private, so XmlSerializer reaches it only through
        /// the public ContactsList property.
        /// </summary>
        Contact[] m_ContactsList;

        [XmlElement( "contact", Form = XmlSchemaForm.Unqualified )]
        public Contact[] ContactsList
        {
            get { return m_ContactsList; }
            set { m_ContactsList = value; }
        }
    }
}
