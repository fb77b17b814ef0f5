/*
 * Holds the token, permission level and user read by XmlSerializer, each public property mapped to
 * an unqualified child element of the same lowercase name.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    /// <summary>
    ///     Structure used for Authentication related data.
    /// </summary>
    [System.Serializable()]
    public sealed class Auth
    {
        private string m_Token;
        private PermissionLevels m_Perms;
        private AuthUser m_user;

        [XmlElement("token", Form = XmlSchemaForm.Unqualified)]
        public string Token
        {
            get { return m_Token; }
            set { m_Token = value; }
        }

        [XmlElement("perms", Form = XmlSchemaForm.Unqualified)]
        public PermissionLevels Perms
        {
            get { return m_Perms; }
            set { m_Perms = value; }
        }

        /// <summary>
        /// The user element is a nested object whose attributes fill an AuthUser; if that element
        /// is absent, the property stays null.
        /// </summary>
        [XmlElement("user", Form = XmlSchemaForm.Unqualified)]
        public AuthUser User
        {
            get { return m_user; }
            set { m_user = value; }
        }
    }
}
