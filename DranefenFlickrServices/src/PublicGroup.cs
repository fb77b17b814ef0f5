using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Specifies information about a public group.
    /// </summary>
    [Serializable()]
    public sealed class PublicGroup
    {
        /// <summary>
        /// The NSID of the group.
        /// </summary>
        [XmlAttribute("nsid", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string NSID;

        /// <summary>
        /// The name of the group.
        /// </summary>
        [XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name;

        /// <summary>
        /// Kept as the raw integer flag from the reply.
        /// </summary>
        [XmlAttribute("admin", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int Admin;

        /// <summary>
        /// Kept as the raw integer flag from the reply.
        /// </summary>
        [XmlAttribute("eighteenplus", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int EighteenPlus;

        /// <summary>
        /// Returns the URL of the group at the given provider.
        /// </summary>
        /// <param name="provider">The provider hosting the group.</param>
        /// <returns>The URL of the group.</returns>
        public Uri GetGroupUrl(TargetProvider provider)
        {
            // Only Flickr and Hq23 are handled. Any other TargetProvider value falls through to
            // the throw.
            switch (provider)
            {
                case TargetProvider.Flickr:
                    return new Uri(string.Format("", NSID));
                case TargetProvider.Hq23:
                    return new Uri(string.Format("", NSID));
            }
            throw new Exception("");
        }
    }
}
