/*
 * Holds the fields of one photo element from a Flickr photo list, shaped like the sample XML below
 * the constructor, so that XmlSerializer can fill it attribute by attribute. Each public property
 * is a plain get/set over a private field, with no checks or conversion beyond what the serializer
 * itself applies. Dates stay as the raw attribute text. Two fields start with enum defaults, and
 * these remain when their attribute is absent. No property maps the nested description element, so
 * its text is not stored.
 */
using System;
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// เนเธกเนเนเธซเนเธญเธเธดเบเธฒเธขเธญเธฐเนเธฃ เน€เธเนเธ class เนเธซเนเธเนเธญเนเธกเธนเธฅเธฃเธนเธเนเธ เน€เธ Flickr .
    /// </summary>
    [Serializable()]
    public sealed class PhotoDetails : IPhotoID
    {
        #region Private Variables

        /// <summary>
        /// Backing store for ID; this and the other string fields stay null when their attribute is
        /// missing from the XML.
        /// </summary>
        private string m_ID;
        private string m_Owner;
        private string m_Secret;
        /// <summary>
        /// The serializer parses numeric attribute text as an int, so non-numeric or out-of-range
        /// text makes deserialization throw rather than fall back to 0.
        /// </summary>
        private int m_Server;
        private int m_Farm;
        private string m_Title;
        /// <summary>
        /// XmlSerializer reads these as xs:boolean, so both "1"/"0" and "true"/"false" are
        /// accepted; for example ispublic="1" gives true.
        /// </summary>
        private bool m_IsPublic;
        private bool m_IsFriend;
        private bool m_IsFamily;
        /// <summary>
        /// License keeps the numeric code from the attribute; nothing here maps it to a name.
        /// </summary>
        private int m_License;
        /// <summary>
        /// Upload and taken dates, and LastUpdate below, stay as unparsed strings; this class
        /// offers no DateTime view, so callers must convert them.
        /// </summary>
        private string m_RawDateUpload;
        private string m_RawDateTaken;
        /// <summary>
        /// Keeps Granularity.NotSpeficied when the datetakengranularity attribute is absent,
        /// because the serializer only assigns properties for attributes it finds.
        /// </summary>
        private Granularity m_DateTakenGranularity = Granularity.NotSpeficied;
        private string m_OwnerName;
        private int m_IconServer;
        private int m_IconFarm;
        /// <summary>
        /// Original secret and format are stored exactly as given and stay null when the response
        /// omits them.
        /// </summary>
        private string m_OriginalSecret;
        private string m_OriginalFormat;
        private string m_LastUpdate;
        /// <summary>
        /// Latitude and longitude use decimal, so text such as "35.68" is parsed as xs:decimal
        /// without binary rounding; absent values stay 0.
        /// </summary>
        private decimal m_Latitude;
        private decimal m_Longitude;
        /// <summary>
        /// Accuracy starts as AccuracyLevel.Street and keeps that value unless an accuracy
        /// attribute is read.
        /// </summary>
        private AccuracyLevel m_Accuracy = AccuracyLevel.Street;

        #endregion Private Variables

        #region Constructors

        /// <summary>
        /// Creates an empty PhotoDetails instance.
        /// </summary>
        public PhotoDetails()
        {
        }

        #endregion Constructors

        //<photos page="1" pages="10" perpage="100" total="999">
        //   <photo id="..." owner="..." secret="..." server="..." title="..." ispublic="1" isfriend="0" isfamily="0"  license="3" dateupload="..." datetaken="..." datetakengranularity="0" ownername="..." iconserver="..." iconfarm="..." originalsecret="..." originalformat="jpg" lastupdate="...">
        //    <description>...</description>
        //    <location latitude="..." longitude="..." accuracy="6"/>
        //   </photo>
        //</photos>

        /// <summary>
        /// เน€เธฅเธเธเธเธฑเธเธ•เธฑเธงเธเธงเธเธ.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        [XmlAttribute("owner", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        [XmlAttribute("secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Secret
        {
            get { return m_Secret; }
            set { m_Secret = value; }
        }

        [XmlAttribute("server", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }

        [XmlAttribute("farm", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Farm
        {
            get { return m_Farm; }
            set { m_Farm = value; }
        }

        [XmlAttribute("title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        [XmlAttribute("ispublic", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IsPublic
        {
            get { return m_IsPublic; }
            set { m_IsPublic = value; }
        }

        [XmlAttribute("isfriend", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IsFriend
        {
            get { return m_IsFriend; }
            set { m_IsFriend = value; }
        }

        [XmlAttribute("isfamily", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool IsFamily
        {
            get { return m_IsFamily; }
            set { m_IsFamily = value; }
        }

        [XmlAttribute("license", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int License
        {
            get { return m_License; }
            set { m_License = value; }
        }

        [XmlAttribute("dateupload", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RawDateUpload
        {
            get { return m_RawDateUpload; }
            set { m_RawDateUpload = value; }
        }

        [XmlAttribute("datetaken", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RawDateTaken
        {
            get { return m_RawDateTaken; }
            set { m_RawDateTaken = value; }
        }

        /// <summary>
        /// Enum attribute text must match a member's serialized name; text that matches none makes
        /// deserialization throw.
        /// </summary>
        [XmlAttribute("datetakengranularity", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Granularity DateTakenGranularity
        {
            get { return m_DateTakenGranularity; }
            set { m_DateTakenGranularity = value; }
        }

        [XmlAttribute("ownername", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OwnerName
        {
            get { return m_OwnerName; }
            set { m_OwnerName = value; }
        }

        [XmlAttribute("iconserver", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IconServer
        {
            get { return m_IconServer; }
            set { m_IconServer = value; }
        }
        
        [XmlAttribute("iconfarm", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IconFarm
        {
            get { return m_IconFarm; }
            set { m_IconFarm = value; }
        }

        [XmlAttribute("originalsecret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OriginalSecret
        {
            get { return m_OriginalSecret; }
            set { m_OriginalSecret = value; }
        }

        [XmlAttribute("originalformat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OriginalFormat
        {
            get { return m_OriginalFormat; }
            set { m_OriginalFormat = value; }
        }

        [XmlAttribute("lastupdate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string LastUpdate
        {
            get { return m_LastUpdate; }
            set { m_LastUpdate = value; }
        }

        [XmlAttribute("latitude", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Latitude
        {
            get { return m_Latitude; }
            set { m_Latitude = value; }
        }

        [XmlAttribute("longitude", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public decimal Longitude
        {
            get { return m_Longitude; }
            set { m_Longitude = value; }
        }

        [XmlAttribute("accuracy", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public AccuracyLevel Accuracy
        {
            get { return m_Accuracy; }
            set { m_Accuracy = value; }
        }
    }
}
