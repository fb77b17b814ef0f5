/*
 * Holds a user's upload status: NSID, pro flag, username, and the bandwidth, filesize and sets
 * child records. XmlSerializer can fill it through the attribute mappings. ParseFromXml is the
 * other route: it walks an XmlNode by hand and builds Bandwidth, FileSize and Sets only for the
 * child elements present. The sample user element sits below the fields.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// There is no documentation in the class.
    /// </summary>
    [Serializable()]
    public sealed class UploadStatus
    {
        #region Private Fields

        /// <summary>
        /// The child record fields stay null until a matching element is parsed, so callers must
        /// check Bandwidth, FileSize and Sets before use.
        /// </summary>
        private string m_ID;
        private int m_IsPro;
        private string m_UserName;
        private Bandwidth m_Bandwidth;
        private FileSize m_FileSize;
        private Sets m_Sets;
        #endregion Private Fields

        //<rsp stat="ok">
        //<user id="..." ispro="0">
        //<username>...</username>
        //<bandwidth max="100" used="0" remaining="100" unlimited="0">
        //<filesize max="10">
        //<sets created="2" remaining="1">
        //</user>
        //</rsp>

        /// <summary>
        /// The NSID of the user.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// Is the user a PRO member.
        /// </summary>
        [XmlAttribute("ispro", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IsPro
        {
            get { return m_IsPro; }
            set { m_IsPro = value; }
        }

        /// <summary>
        /// The Username.
        /// </summary>
        [XmlElement("username", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        /// <summary>
        /// The bandwidth used.
        /// </summary>
        [XmlElement("bandwidth", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Bandwidth Bandwidth
        {
            get { return m_Bandwidth; }
            set { m_Bandwidth = value; }
        }

        /// <summary>
        /// The maximum filesize allowed.
        /// </summary>
        [XmlElement("filesize", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileSize FileSize
        {
            get { return m_FileSize; }
            set { m_FileSize = value; }
        }

        /// <summary>
        /// The number of PhotoSets. Pro accounts only.
        /// </summary>
        [XmlElement("sets", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Sets Sets
        {
            get { return m_Sets; }
            set { m_Sets = value; }
        }

        /// <summary>
        /// Creates and populates a new UploadStatus object from the XmlNode passed in.
        /// </summary>
        /// <param name="node"></param>
        /// <returns>A new UploadStatus instance.</returns>
        public static UploadStatus ParseFromXml(XmlNode node)
        {
            // A null node gives a null result rather than an empty UploadStatus.
            if (node == null)
                return null;

            UploadStatus retVal = new UploadStatus();

            // The id and ispro attributes are required. If either is missing, the indexer returns
            // null and .Value throws NullReferenceException. Non-numeric ispro makes
            // Convert.ToInt32 throw FormatException.
            retVal.ID = node.Attributes["id"].Value;
            retVal.IsPro = System.Convert.ToInt32(node.Attributes["ispro"].Value);

            // Username is a child element whose inner text is taken; when it is absent, UserName
            // stays null.
            XmlNode username = node.SelectSingleNode("username");
            if (username != null)
                retVal.UserName = username.InnerText;

            // The bandwidth child is optional; when present, each attribute named below is read
            // and converted.
            XmlNode xmlBandwidth = node.SelectSingleNode("bandwidth");
            if (xmlBandwidth != null)
            {
                // A new UploadStatus has no Bandwidth yet, so one is created here before its
                // members are assigned.
                if (retVal.Bandwidth == null)
                    retVal.Bandwidth = new Bandwidth();
                // Every listed attribute must be present on bandwidth.
                retVal.Bandwidth.Max = System.Convert.ToInt64(xmlBandwidth.Attributes["max"].Value);
                // Byte counts use Int64 and KB counts use Int32; a KB value above 2147483647 makes
                // Convert.ToInt32 throw OverflowException.
                retVal.Bandwidth.MaxBytes = System.Convert.ToInt64(xmlBandwidth.Attributes["maxbytes"].Value);
                retVal.Bandwidth.MaxKB = System.Convert.ToInt32(xmlBandwidth.Attributes["maxkb"].Value);
                retVal.Bandwidth.Used = System.Convert.ToInt64(xmlBandwidth.Attributes["used"].Value);
                retVal.Bandwidth.UsedBytes = System.Convert.ToInt64(xmlBandwidth.Attributes["usedbytes"].Value);
                retVal.Bandwidth.UsedKB = System.Convert.ToInt32(xmlBandwidth.Attributes["usedkb"].Value);
                retVal.Bandwidth.RemainingBytes = System.Convert.ToInt64(xmlBandwidth.Attributes["remainingbytes"].Value);
                retVal.Bandwidth.RemainingKB = System.Convert.ToInt32(xmlBandwidth.Attributes["remainingkb"].Value);
                retVal.Bandwidth.Unlimited = System.Convert.ToInt32(xmlBandwidth.Attributes["unlimited"].Value);
            }
            // Unlike bandwidth, filesize parses all three values as Int32, so maxbytes must fit in
            // an int, at most 2147483647.
            XmlNode xmlFileSize = node.SelectSingleNode("filesize");
            if (xmlFileSize != null)
            {
                if (retVal.FileSize == null)
                    retVal.FileSize = new FileSize();
                retVal.FileSize.Max = System.Convert.ToInt32(xmlFileSize.Attributes["max"].Value);
                retVal.FileSize.MaxBytes = System.Convert.ToInt32(xmlFileSize.Attributes["maxbytes"].Value);
                retVal.FileSize.MaxKB = System.Convert.ToInt32(xmlFileSize.Attributes["maxkb"].Value);
            }

            // When the sets element is absent, Sets stays null.
            XmlNode xmlSets = node.SelectSingleNode("sets");
            if (xmlSets != null)
            {
                if (retVal.Sets == null)
                    retVal.Sets = new Sets();
                retVal.Sets.Created = System.Convert.ToInt32(xmlSets.Attributes["created"].Value);
                // Remaining is copied as raw text without conversion, which matches the string
                // type of Sets.Remaining.
                retVal.Sets.Remaining = xmlSets.Attributes["remaining"].Value;
            }

            return retVal;
        }    
	}
}
