namespace Dranefen.GUI.Controls
{
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;

	/// <summary>
	/// The cached folders of one drive (path root). Counts, over all parts, how many lookups found
	/// a cached folder and how many had to add one.
	/// </summary>
	public sealed class FolderCacheCollectionPart
	{
		private static int hitCount;
		private static int missCount;

		private Dictionary<string, FolderCacheItem> items = new Dictionary<string, FolderCacheItem>();

		public static int HitCount
		{
			get { return hitCount; }
		}

		public static int MissCount
		{
			get { return missCount; }
		}

		/// <summary>
		/// Gets the cached folder, adding an empty entry for a folder not seen before.
		/// </summary>
		public FolderCacheItem Get(string folder)
		{
			FolderCacheItem item;
			lock (items)
			{
				if (items.TryGetValue(folder, out item))
				{
					Interlocked.Increment(ref hitCount);
					return item;
				}
				Interlocked.Increment(ref missCount);
				item = new FolderCacheItem();
				items.Add(folder, item);
				return item;
			}
		}

		internal void Write(BinaryWriter writer)
		{
			lock (items)
			{
				writer.Write(items.Count);
				foreach (KeyValuePair<string, FolderCacheItem> pair in items)
				{
					writer.Write(pair.Key);
					writer.Write(pair.Value.DetectedPatterns);
					writer.Write(pair.Value.HasPhotos);
					List<string> folders = pair.Value.Folders;
					writer.Write(folders == null ? -1 : folders.Count);
					if (folders != null)
					{
						foreach (string folder in folders)
						{
							writer.Write(folder);
						}
					}
				}
			}
		}

		internal void Read(BinaryReader reader)
		{
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string path = reader.ReadString();
				FolderCacheItem item = new FolderCacheItem();
				item.DetectedPatterns = reader.ReadBoolean();
				item.HasPhotos = reader.ReadBoolean();
				int folderCount = reader.ReadInt32();
				if (folderCount >= 0)
				{
					item.Folders = new List<string>(folderCount);
					for (int j = 0; j < folderCount; j++)
					{
						item.Folders.Add(reader.ReadString());
					}
				}
				items[path] = item;
			}
		}
	}
}
