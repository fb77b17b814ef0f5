using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
    /// <summary>
    /// Describes a tag result on 'export_tags' method.
    /// </summary>
    [Serializable]
    public class Tag
    {
        /// <summary>
        /// Unique tag identification.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public String Id;
        /// <summary>
        /// Tag name.
        /// </summary>
        [XmlText()]
        public String Name;
    }
}
