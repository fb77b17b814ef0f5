using System;

namespace Dranefen.GUI
{
	/// <summary>
	/// Asks for the <see cref="FolderData"/> of a node; a handler that sets FolderData spares the
	/// node from reading its folder itself.
	/// </summary>
	public sealed class FolderDataEventArgs : EventArgs
	{
		private BaseFolderTreeNode node;
		private FolderData folderData;

		public FolderDataEventArgs(BaseFolderTreeNode node)
		{
			this.node = node;
		}

		public BaseFolderTreeNode Node
		{
			get { return this.node; }
		}

		public FolderData FolderData
		{
			get { return this.folderData; }
			set { this.folderData = value; }
		}
	}
}
