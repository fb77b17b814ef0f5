/*
 * Declares the update level and content type enums and the XML-serialized metadata for one
 * released version.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.Update
{
	[Serializable()]
	public enum UpdateLevels
	{
		[XmlEnum("Undefined")]
		Undefined = 0,
		[XmlEnum("Optional")]
		Optional = 1,
		[XmlEnum("Recommended")]
		Recommended = 2,
		[XmlEnum("Important")]
		Important = 3,
	}

	[Serializable()]
	public enum UpdateContentType
	{
		[XmlEnum("Undefined")]
		Undefined = 0,
		[XmlEnum("Features")]
		Features = 1,
		[XmlEnum("Security")]
		Security = 2,
	}
	
	[Serializable()]
	public sealed class VersionMeta
	{
		/// <summary>
		/// The field is named UpdateType but is written as the UpdateContentType element.
		/// </summary>
		[XmlElement("UpdateContentType")]
		public UpdateContentType UpdateType = UpdateContentType.Undefined;
		
		[XmlElement("UpdateLevel")]
		public UpdateLevels UpdateLevel = UpdateLevels.Undefined;

		[XmlElement("Released")]
		public DateTime Released = DateTime.MinValue;
		
		[XmlElement("Description")]
		public string Description = string.Empty;
		
		[XmlElement("Comments")]
		public string Comments = string.Empty;
		
		/// <summary>
		/// With no XmlArray name, the wrapper element takes the field name Changes; each entry is a
		/// Change element.
		/// </summary>
		[XmlArrayItem("Change")]
		public VersionChange[] Changes = new VersionChange[0];
		
		public VersionMeta()
		{
		}
	}
}
