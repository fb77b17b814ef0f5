using System;
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// เนเธกเนเนเธซเนเธญเธดเบเธฒเธขเธญเธฐเนเธฃ เน€เธเนเธ class เนเธซเนเธเนเธญเนเธกเธนเธฅเธฃเธนเธเนเธ เน€เธ Flickr .
    /// </summary>
    [Serializable()]
    public sealed class PhotoSimpleDetails : IPhotoID
    {
        #region Private Variables

        private string m_ID;
        #endregion Private Variables


        //<photos page="1" pages="10" perpage="100" total="999">
        //   <photo id="..." owner="..." secret="..." 
        //             server="..." title="..." 
        //             ispublic="1" isfriend="0" isfamily="0" />
        //</photos>

        /// <summary>
        /// The owner of the photo.
        /// </summary>
        [XmlAttribute("owner", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Owner;

        /// <summary>
        /// Used to build the URL. It is unknown what values are represented.
        /// </summary>
        [XmlAttribute("secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Secret;

        /// <summary>
        /// The server hosting the photo. Used to build the URL.
        /// </summary>
        [XmlAttribute("server", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Server;

        /// <summary>
        /// The title of the photo.
        /// </summary>
        [XmlAttribute("title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Title;

        /// <summary>
        /// Whether the photo is publicly available.
        /// </summary>
        [XmlAttribute("ispublic", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IsPublic;

        /// <summary>
        /// Whether the photo is visible to friends only.
        /// </summary>
        [XmlAttribute("isfriend", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IsFriend;

        /// <summary>
        /// Whether the photo is visible to family only.
        /// </summary>
        [XmlAttribute("isfamily", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int IsFamily;

        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
    }
}
