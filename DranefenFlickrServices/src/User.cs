using System;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Holds information about a user. The Username and the NSID are duplicates of
    /// information held elsewhere in the Auth class. Probably doesn't matter too much.
    /// </summary>
    [Serializable()]
    public sealed class User
    {
        #region Private Fields

        private string m_UserName;
        private string m_NSID;
        #endregion Private Fields

        /// <summary>
        /// Creates a new User instance with the specified details.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="nsid"></param>
        public User(string userName, string nsid)
        {
            m_UserName = userName;
            m_NSID = nsid;
        }

        /// <summary>
        /// The NSID of the user.
        /// </summary>
        [XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NSID
        {
            get { return m_NSID; }
            set { m_NSID = value; }
        }

        /// <summary>
        /// The Username of the user.
        /// </summary>
        [XmlElement("username", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        /// <summary>
        /// Parses the <see cref="User"/> XmlNode and returns a new User instance.
        /// </summary>
        /// <param name="root">The XmlNode representing a user.</param>
        /// <returns>A new User instance.</returns>
        public static User ParseFromXml(XmlNode root)
        {
            if (root == null)
                return null;

            // UserName starts as empty and is replaced only if a username child element exists. A
            // missing nsid attribute throws.
            User retVal = new User(string.Empty, root.Attributes["nsid"].Value);

            // Looks up the username child element directly under root only.
            XmlNode username = root.SelectSingleNode("username");
            if (username != null)
                retVal.UserName = username.InnerText;

            return retVal;
        }
    }
}
