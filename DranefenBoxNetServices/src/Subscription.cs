using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
    /// <summary>
    /// Subcription state for a user. Means a user is subscribed in a specific box.
    /// </summary>
    [Serializable]
    public class Subscription
    {
        /// <summary>
        /// Box id a user is subscribed for.
        /// </summary>
        [XmlElement("box_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int BoxId;
        /// <summary>
        /// User name.
        /// </summary>
        [XmlElement("user_name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserName;
        /// <summary>
        /// URL of a file.
        /// </summary>
        [XmlElement("url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Url;
        /// <summary>
        /// Returns the status of a friend.
        /// </summary>
        [XmlElement("status", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Status;
    }
}
