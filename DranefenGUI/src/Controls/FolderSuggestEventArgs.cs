/*
 * Event data carrying one found folder path, exposed read-only through Folder.
 */
namespace Dranefen.GUI.Controls
{
	using System;

	public partial class FolderSuggestEventArgs : EventArgs
	{
		private string result;

		public string Folder
		{
			get { return result; }
		}

		private void SetFolder(string folder)
		{
			result = folder;
		}
	}
}
