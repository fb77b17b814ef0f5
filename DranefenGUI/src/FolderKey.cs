using System;
using System.Text;

namespace Dranefen.GUI
{
	/// <summary>
	/// Identifies one cached folder listing by folder path and search patterns. Equal keys give the
	/// same hash and the same cache file name in every run.
	/// </summary>
	public sealed class FolderKey
	{
		private string path;
		private string[] patterns;
		private int hash;

		public FolderKey(string path, string[] patterns)
		{
			this.path = path;
			this.patterns = patterns ?? new string[0];
			// FNV-1a over the path and the patterns, so the file name does not depend on the
			// runtime's string hashing.
			uint h = 2166136261;
			foreach (char c in path + "|" + string.Join("|", this.patterns))
			{
				h = (h ^ c) * 16777619;
			}
			this.hash = (int)h;
		}

		public string Path
		{
			get { return this.path; }
		}

		/// <summary>
		/// Gets the name of the file that holds this folder's cached data inside the cache folder.
		/// </summary>
		public string GetFileName()
		{
			return this.hash.ToString("X8") + ".xml";
		}

		public override int GetHashCode()
		{
			return this.hash;
		}

		public override bool Equals(object obj)
		{
			FolderKey key = obj as FolderKey;
			if (key == null || key.path != this.path || key.patterns.Length != this.patterns.Length)
				return false;
			for (int i = 0; i < this.patterns.Length; i++)
			{
				if (key.patterns[i] != this.patterns[i])
					return false;
			}
			return true;
		}
	}
}
