/*
 * Groups a version's registry values and files for XML; both arrays start empty rather than null.
 */
using System;
using System.Xml.Serialization;

namespace Dranefen.Update
{
	[Serializable()]
	public sealed class VersionContent
	{
		[XmlArray("Registry"), XmlArrayItem("RegistryValue")]
		public VersionRegistryValue[] Registry = new VersionRegistryValue[0];
		
		[XmlArrayItem("File"), XmlArray("Files")]
		public VersionFile[] Files = new VersionFile[0];
		
		public VersionContent()
		{
		}
	}
}
