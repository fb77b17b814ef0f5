namespace Dranefen.GUI.Controls
{
	using System;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// Folder search cache, split into one part per drive and kept in one file between runs.
	/// </summary>
	public sealed class FolderCacheCollection
	{
		private string file;
		private Dictionary<string, FolderCacheCollectionPart> parts = new Dictionary<string, FolderCacheCollectionPart>();

		/// <summary>
		/// Creates an empty cache that is not saved.
		/// </summary>
		public FolderCacheCollection()
		{
		}

		/// <summary>
		/// Loads the cache kept in a file; a missing or unreadable file gives an empty cache that
		/// Save writes there.
		/// </summary>
		public static FolderCacheCollection Load(string file)
		{
			FolderCacheCollection cache = new FolderCacheCollection();
			cache.file = file;
			if (File.Exists(file))
			{
				try
				{
					using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
					{
						int count = reader.ReadInt32();
						for (int i = 0; i < count; i++)
						{
							string root = reader.ReadString();
							FolderCacheCollectionPart part = new FolderCacheCollectionPart();
							part.Read(reader);
							cache.parts[root] = part;
						}
					}
				}
				catch (Exception)
				{
					cache.parts.Clear();
				}
			}
			return cache;
		}

		public FolderCacheItem Get(string folder)
		{
			string root = Path.GetPathRoot(folder) ?? string.Empty;
			FolderCacheCollectionPart part;
			lock (parts)
			{
				if (!parts.TryGetValue(root, out part))
				{
					part = new FolderCacheCollectionPart();
					parts.Add(root, part);
				}
			}
			return part.Get(folder);
		}

		/// <summary>
		/// Writes the cache to the file it was loaded from; a cache made without a file is not
		/// saved.
		/// </summary>
		public void Save()
		{
			if (string.IsNullOrEmpty(file))
				return;
			lock (parts)
			{
				using (BinaryWriter writer = new BinaryWriter(File.Create(file)))
				{
					writer.Write(parts.Count);
					foreach (KeyValuePair<string, FolderCacheCollectionPart> pair in parts)
					{
						writer.Write(pair.Key);
						pair.Value.Write(writer);
					}
				}
			}
		}
	}
}
