using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Stores information and a collection of <see cref="FullPhotoSetDetails"/>.
    /// </summary>
    [Serializable()]
    public sealed class PhotoSets
    {
        /// <summary>
        /// The collection of PhotoSets.
        /// </summary>
        [XmlElement("photoset", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FullPhotoSetDetails[] PhotoSetList = new FullPhotoSetDetails[0];
    }
}
