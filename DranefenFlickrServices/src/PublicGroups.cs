using System;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Stores a collection of public <see cref="PublicGroup"/>'s.
    /// </summary>
    [Serializable()]
    public sealed class PublicGroups
    {
        /// <summary>
        /// The collection of <see cref="PublicGroup"/>'s.
        /// </summary>
        private PublicGroup[] m_PublicGroupsList;

        /// <summary>
        /// Stays null when the reply has no group element.
        /// </summary>
        [XmlElement("group", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PublicGroup[] PublicGroupsList
        {
            get { return m_PublicGroupsList; }
            set { m_PublicGroupsList = value; }
        }
    }
}
