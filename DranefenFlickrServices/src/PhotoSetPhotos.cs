using System;
using System.Xml;
using System.Xml.Serialization;
using Dranefen.General;
using Dranefen.FlickrServices;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Specifies information about a photoset.
    /// </summary>
    [Serializable()]
    public sealed class PhotoSetPhotos : PageDetails2, IPageDetails, IPhotosPage
    {
        /// <summary>
        /// The unique PhotoSetID.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID;

        /// <summary>
        /// The ID of the primary photo of the PhotoSet.
        /// </summary>
        [XmlAttribute("primary", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Primary;

        /// <summary>
        /// The user who owns the PhotoSet.
        /// </summary>
        [XmlAttribute("owner", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Owner;

        /// <summary>
        /// The name of the user who owns the PhotoSet.
        /// </summary>
        [XmlAttribute("ownername", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string OwnerName;

        /// <summary>
        /// The photos of the PhotoSet.
        /// </summary>
        [XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PhotoSetPhoto[] Photos = new PhotoSetPhoto[0];

        /// <summary>
        /// Views Photos as IPhotoID[] through array covariance. Because Photos starts empty, this
        /// is never null unless Photos is set to null.
        /// </summary>
        [XmlIgnore]
        public IPhotoID[] PhotoIDCollection
        {
            get { return (IPhotoID[])this.Photos; }
        }
    }
}
