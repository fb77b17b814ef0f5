using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    // <?xml version="1.0" encoding="utf-8" ?> 
    // <rsp stat="ok">
    //<person nsid="..." username="..." realname="..." iconserver="..." iconfarm="...">
    // <favorite id="..." owner="..." secret="..." server="..." farm="..." favedate="..." 

    /// <summary>
    /// Specifies information about a photo.
    /// </summary>
    [Serializable()]
    public sealed class PhotoFavorites : PageDetails1
    {
        /// <summary>
        /// The Photo's ID.
        /// </summary>
        [XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ID;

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
        /// Starts as an empty array, so a reply with no person elements leaves People empty rather
        /// than null.
        /// </summary>
        [XmlElement("person", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PersonOfFavorite[] People = new PersonOfFavorite[0];
    }
}
