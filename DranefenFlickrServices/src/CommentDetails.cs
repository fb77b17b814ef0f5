using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// XmlRoot lets a comment element be deserialized on its own as the root of a document.
    /// </summary>
    [System.Serializable()]
    [XmlRoot( "comment" )]
    public sealed class CommentDetails
    {
        [System.Xml.Serialization.XmlAttribute( "id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        /// <summary>
        /// The ID of the Comment.
        /// </summary>
        public string ID;
        [System.Xml.Serialization.XmlAttribute( "author", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        /// <summary>
        /// The ID of the Author.
        /// </summary>
        public string Author;
        [System.Xml.Serialization.XmlAttribute( "authorname", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        /// <summary>
        /// The name of the Author.
        /// </summary>
        public string AuthorName;
        /// <summary>
        /// The date is kept as the raw string. DateCreate converts it from a Unix timestamp.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute( "datecreate", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        /// <summary>
        /// The raw creation date string.
        /// </summary>
        public string RawDateCreate;
        [System.Xml.Serialization.XmlAttribute( "permalink", Form = System.Xml.Schema.XmlSchemaForm.Unqualified )]
        /// <summary>
        /// A PermaLink to the comment.
        /// </summary>
        public string PermaLink;
        /// <summary>
        /// XmlText takes the text content of the comment element itself rather than an attribute.
        /// </summary>
        [System.Xml.Serialization.XmlText]
        /// <summary>
        /// The comment-Text as entered in Flickr.
        /// </summary>
        public string Comment;
        /// <summary>
        /// Gets the creation Date.
        /// </summary>
        public DateTime DateCreate
        {
            // The conversion runs again on every access; nothing is cached.
            get { return Dranefen.General.Dates.UnixTimestampToDate( RawDateCreate ); }
        }
    }
}
