/*
 * Models a category read by XmlSerializer. Category holds name, path and pathids attributes, plus
 * arrays filled from repeated subcat and group child elements that appear directly inside it
 * without wrapper elements. CategoryGroup takes its identifiers, member and online counts, and
 * chat details from attributes.
 */
using System;

using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class Category
    {
        private string m_Name;
        private string m_Path;
        /// <summary>
        /// PathIDs is kept as the raw attribute string; it is not split into separate IDs here.
        /// </summary>
        private string m_PathIDs;
        private SubCat[] m_SubCats;
        private CategoryGroup[] m_Groups;

        [XmlAttribute( "name", Form = XmlSchemaForm.Unqualified )]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Path is a string attribute; within Category the name refers to this property, so
        /// System.IO.Path would need its full name here.
        /// </summary>
        [XmlAttribute( "path", Form = XmlSchemaForm.Unqualified )]
        public string Path
        {
            get { return m_Path; }
            set { m_Path = value; }
        }

        [XmlAttribute( "pathids", Form = XmlSchemaForm.Unqualified )]
        public string PathIDs
        {
            get { return m_PathIDs; }
            set { m_PathIDs = value; }
        }

        [XmlElement( "subcat", Form = XmlSchemaForm.Unqualified )]
        public SubCat[] SubCats
        {
            get { return m_SubCats; }
            set { m_SubCats = value; }
        }

        [XmlElement( "group", Form = XmlSchemaForm.Unqualified )]
        public CategoryGroup[] Groups
        {
            get { return m_Groups; }
            set { m_Groups = value; }
        }
    }

    [System.Serializable()]
    public sealed class CategoryGroup
    {
        private string m_NSID;
        private string m_Name;
        /// <summary>
        /// Members, Online and InChat are Int32 values; an attribute that is not a whole number in
        /// range makes deserialization fail.
        /// </summary>
        private int m_Members;
        private int m_Online;
        /// <summary>
        /// ChatNSID is an identifier string separate from NSID, read from its own attribute.
        /// </summary>
        private string m_ChatNSID;
        private int m_InChat;

        [XmlAttribute( "nsid", Form = XmlSchemaForm.Unqualified )]
        public string NSID
        {
            get { return m_NSID; }
            set { m_NSID = value; }
        }

        [XmlAttribute( "name", Form = XmlSchemaForm.Unqualified )]
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        [XmlAttribute( "members", Form = XmlSchemaForm.Unqualified )]
        public int Members
        {
            get { return m_Members; }
            set { m_Members = value; }
        }

        [XmlAttribute( "online", Form = XmlSchemaForm.Unqualified )]
        public int Online
        {
            get { return m_Online; }
            set { m_Online = value; }
        }

        [XmlAttribute( "chatnsid", Form = XmlSchemaForm.Unqualified )]
        public string ChatNSID
        {
            get { return m_ChatNSID; }
            set { m_ChatNSID = value; }
        }

        [XmlAttribute( "inchat", Form = XmlSchemaForm.Unqualified )]
        public int InChat
        {
            get { return m_InChat; }
            set { m_InChat = value; }
        }
    }
}
