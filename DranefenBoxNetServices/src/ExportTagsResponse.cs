using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Returns a list of all tags in a box.net account, by request to 'export_tags' method.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class ExportTagsResponse : ResponseBase
	{
		/// <summary>
		/// Array of 'tag' structures.
		/// </summary>		
		[XmlArrayItem("tag")]
		[XmlArray("tags")]
		public Tag[] Tags;
	}
}
