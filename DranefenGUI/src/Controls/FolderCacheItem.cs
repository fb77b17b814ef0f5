namespace Dranefen.GUI.Controls
{
	using System.Collections.Generic;

	/// <summary>
	/// What a folder search has learnt about one folder.
	/// </summary>
	public sealed class FolderCacheItem
	{
		private List<string> folders;
		private bool detectedPatterns;
		private bool hasPhotos;

		/// <summary>
		/// The full paths of the sub folders, or null while the folder has not been listed.
		/// </summary>
		public List<string> Folders
		{
			get { return folders; }
			set { folders = value; }
		}

		/// <summary>
		/// Whether the folder has been searched for image files.
		/// </summary>
		public bool DetectedPatterns
		{
			get { return detectedPatterns; }
			set { detectedPatterns = value; }
		}

		public bool HasPhotos
		{
			get { return hasPhotos; }
			set { hasPhotos = value; }
		}
	}
}
