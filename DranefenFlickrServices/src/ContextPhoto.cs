/*
 * Holds the photos on either side of a given one. ContextPhoto reads id, secret, title and url
 * attributes into public fields, and ContextPhotos pairs a previous and a next photo, each taken
 * from its own child element.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.FlickrServices
{
    [System.Serializable()]
    public sealed class ContextPhoto
    {
        [System.Xml.Serialization.XmlAttribute( "id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string ID = "-1";
        [System.Xml.Serialization.XmlAttribute( "secret", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string Secret;
        [System.Xml.Serialization.XmlAttribute( "title", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string Title;
        [System.Xml.Serialization.XmlAttribute( "url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        public string Url;
    }

    [System.Serializable()]
    public sealed class ContextPhotos
    {
        [System.Xml.Serialization.XmlElement( "prevphoto", Form = XmlSchemaForm.Unqualified )]
        public ContextPhoto PrevPhoto;

        [System.Xml.Serialization.XmlElement( "nextphoto", Form = XmlSchemaForm.Unqualified )]
        public ContextPhoto NextPhoto;

        public ContextPhotos( ContextPhoto prevPhoto, ContextPhoto nextPhoto )
        {
            PrevPhoto = prevPhoto;
            NextPhoto = nextPhoto;
        }
    }
}
