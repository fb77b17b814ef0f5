namespace Dranefen.GUI.Controls
{
	public partial class FolderSuggestEventArgs
	{
		public FolderSuggestEventArgs(string folder)
		{
			SetFolder(folder);
		}
	}
}
