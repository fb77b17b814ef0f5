using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    //<photos page="1" pages="4" total="376" >
    //   <photo id="..." owner="..." secret="..." 
    //                server="..." title="...">
    /// <summary>
    /// Stores the collection of Photos from getRecent, search, etc.
    /// </summary>
    [Serializable()]
    public sealed class Photos : PageDetails1, IPageDetails, IPhotosPage
    {
        /// <summary>
        /// The collection of Photos.
        /// </summary>
        private PhotoDetails[] m_PhotoCollection;

        /// <summary>
        /// Stays null when the reply holds no photo element, because this field has no initializer.
        /// </summary>
        [XmlElement("photo", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PhotoDetails[] PhotoCollection
        {
            get { return m_PhotoCollection; }
            set { m_PhotoCollection = value; }
        }

        /// <summary>
        /// Returns the same array viewed as IPhotoID[] through array covariance. It is null when
        /// PhotoCollection is null. Storing a non-PhotoDetails item through this view throws
        /// ArrayTypeMismatchException.
        /// </summary>
        [XmlIgnore]
        public IPhotoID[] PhotoIDCollection
        {
            get { return (IPhotoID[])this.PhotoCollection; }
        }
    }
}
