/*
 * Carries a user's NSID, user name and full name, each read by XmlSerializer from an unqualified
 * attribute of the enclosing element rather than from child elements; Auth exposes one of these
 * through its User property.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    /// <summary>
    ///     Structure used to represent a Flickr User.
    /// </summary>
    [System.Serializable()]
    public sealed class AuthUser
    {
        /// <summary>
        /// Attributes missing from the XML leave these strings null.
        /// </summary>
        private string m_NSID;
        private string m_UserName;
        private string m_FullName;

        [XmlAttribute("nsid", Form = XmlSchemaForm.Unqualified)]
        public string NSID
        {
            get { return m_NSID; }
            set { m_NSID = value; }
        }

        [XmlAttribute("username", Form = XmlSchemaForm.Unqualified)]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        [XmlAttribute("fullname", Form = XmlSchemaForm.Unqualified)]
        public string FullName
        {
            get { return m_FullName; }
            set { m_FullName = value; }
        }
    }
}
