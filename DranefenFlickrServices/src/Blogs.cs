/*
 * Describes blogs read by XmlSerializer: Blog takes its id, name, password flag and URL from
 * attributes, and Blogs collects every repeated blog child element into one array.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class Blog
    {
        private int m_ID;
        private string m_Name;
        /// <summary>
        /// NeedsPassword is an integer flag rather than a bool, so the raw attribute number is kept
        /// as sent.
        /// </summary>
        private int m_NeedsPassword;
        private string m_Url;

        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [XmlAttribute("name", Form = XmlSchemaForm.Unqualified)]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [XmlAttribute("needspassword", Form = XmlSchemaForm.Unqualified)]
        public int NeedsPassword
        {
            get { return m_NeedsPassword; }
            set { m_NeedsPassword = value; }
        }

        [XmlAttribute("url", Form = XmlSchemaForm.Unqualified)]
        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }
    }

    [System.Serializable()]
    public sealed class Blogs
    {
        private Blog[] m_BlogsList;

        /// <summary>
        /// XmlElement on an array means the blog elements sit directly under the parent with no
        /// wrapping list element, each one becoming a Blog in document order.
        /// </summary>
        [XmlElement("blog", Form = XmlSchemaForm.Unqualified)]
        public Blog[] BlogsList
        {
            get { return m_BlogsList; }
            set { m_BlogsList = value; }
        }
    }
}
