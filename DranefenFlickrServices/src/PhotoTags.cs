/*
 * Holds the tag elements of a photo and renders their raw text as one tab-separated string.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Stores a collection of flickr tags.
    /// </summary>
    [Serializable()]
    public sealed class PhotoTags
    {
        [XmlElement("tag", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public PhotoTag[] Tags;

		/// <summary>
		/// Returns a string representation of PhotoTags.
		/// </summary>
		/// <returns></returns>
        public override string ToString()
        {
            // Starts null, so a missing or empty tag list yields null rather than an empty string;
            // for example, tags a, b and c give "a\tb\tc".
            string retVal = null;
            if (Tags != null)
            {
                if (Tags.Length > 0)
                {
                    for (int i = 0; i < Tags.Length; i++)
                    {
                        retVal += Tags[i].Raw;
                        // Skips the tab after the last tag.
                        if (i < Tags.Length - 1)
                        {
                            retVal += "\t";
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
