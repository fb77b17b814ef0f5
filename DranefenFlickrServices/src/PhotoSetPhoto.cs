using System;
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Specifies information about a photo within a photoset.
    /// </summary>
    [Serializable()]
    public sealed class PhotoSetPhoto : IPhotoID
    {
        /// <summary>
        /// Backs ID, the member required by IPhotoID.
        /// </summary>
        private string m_ID;

        /// <summary>
        /// The Photo's Secret.
        /// </summary>
        [XmlAttribute("secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Secret;

        /// <summary>
        /// The ID of the Flickr Server hosting the Photo.
        /// </summary>
        [XmlAttribute("server", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Server;

        /// <summary>
        /// The Flickr Farm hosting the Photo.
        /// </summary>
        [XmlAttribute("farm", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Farm;

        /// <summary>
        /// The title of the photo.
        /// </summary>
        [XmlAttribute("title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;

        /// <summary>
        /// Whether this is the primary photo of the photoset.
        /// </summary>
        [XmlAttribute("isprimary", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IsPrimary;

        /// <summary>
        /// Kept as a string here, while PhotoDetails.License is an int.
        /// </summary>
        [XmlAttribute("license", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string License;

        [XmlAttribute("dateupload", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RawDateUpload;

        [XmlAttribute("datetaken", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RawDateTaken;

        [XmlAttribute("ownername", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OwnerName;

        [XmlAttribute("iconserver", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IconServer;

        [XmlAttribute("iconfarm", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IconFarm;

        [XmlAttribute("originalsecret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OriginalSecret;

        [XmlAttribute("originalformat", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OriginalFormat;

        /// <summary>
        /// The raw Unix timestamp text of the last update. LastUpdate parses this text.
        /// </summary>
        [XmlAttribute("lastupdate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string RawLastUpdate;

        [XmlAttribute("datetakengranularity", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public Granularity DateTakenGranularity = Granularity.NotSpeficied;

        /// <summary>
        /// Creates an empty PhotoSetPhoto instance.
        /// </summary>
        public PhotoSetPhoto()
        {
        }

        /// <summary>
        /// Implements IPhotoID, so photoset photos can be handled alongside other photo types.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        /// <summary>
        /// The date the photo was uploaded.
        /// </summary>
        public DateTime DateUpload
        {
            // Converts the raw Unix timestamp text on every read. It is not cached.
            get { return Dates.UnixTimestampToDate(this.RawDateUpload); }
        }

        /// <summary>
        /// The date the photo was taken.
        /// </summary>
        public DateTime DateTaken
        {
            // Parses RawDateTaken as a MySQL-style date-time string on every read.
            get { return Dates.MySqlDateTimeToDate(this.RawDateTaken); }
        }

        /// <summary>
        /// The date the photo was last updated.
        /// </summary>
        public DateTime LastUpdate
        {
            // Converts the raw Unix timestamp text on every read.
            get { return Dates.UnixTimestampToDate(this.RawLastUpdate); }
        }
    }
}
