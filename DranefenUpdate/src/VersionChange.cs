/*
 * Holds one change note for XML: its ChangeType goes in a Type attribute, its description as the
 * element's text.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.Update
{
	[Serializable()]
	public sealed class VersionChange
	{
		[XmlAttribute("Type")]
		public ChangeType ChangeType;
		
		[XmlText()]
		public string Description;
		
		public VersionChange()
		{
		}

		public VersionChange(ChangeType changeType, string description)
		{
			// Store our data
			ChangeType = changeType;
			Description = description;
		}
	}
}
