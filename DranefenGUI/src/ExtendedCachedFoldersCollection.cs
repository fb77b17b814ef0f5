/*
 * Supplies the base folder cache with an XML serializer and folder factory for ExtendedFolderData,
 * so cached folders load, save and get created as that type.
 */
using System.Xml.Serialization;
using Dranefen.General;

namespace Dranefen.GUI
{
	public sealed class ExtendedCachedFoldersCollection : CachedFoldersCollection
	{
		private XmlSerializer serializer = new XmlSerializer(typeof(ExtendedFolderData));

		public ExtendedCachedFoldersCollection(string cacheFolder) : base(cacheFolder)
		{
		}

		protected override XmlSerializer GetSerializer()
		{
			return serializer;
		}

		protected override FolderData GetCachedFolder(string path, string[] patterns)
		{
			return new ExtendedFolderData(path, patterns);
		}
	}
}
