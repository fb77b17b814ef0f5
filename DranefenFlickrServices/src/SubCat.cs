/*
 * Maps one element's id, name and count attributes onto plain properties for XmlSerializer.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    [Serializable()]
    public sealed class SubCat
    {
        /// <summary>
        /// ID and Count are ints, so non-numeric attribute text makes deserialization throw, and
        /// absent attributes leave 0.
        /// </summary>
        private int m_ID;
        /// <summary>
        /// Name stays null when its attribute is absent.
        /// </summary>
        private string m_Name;
        private int m_Count;

        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [XmlAttribute("count", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Count
        {
            get { return m_Count; }
            set { m_Count = value; }
        }
    }
}
