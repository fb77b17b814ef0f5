using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>Placeholder child of a <see cref="DirectoryNode"/> whose sub directories are not loaded yet.</summary>
	public sealed class TempDirectoryNode : TreeNode
	{
	}
}
