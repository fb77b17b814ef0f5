using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// Represents a method that handles a <see cref="GraphicTreeView">GraphicTreeView</see> event that takes a <see cref="GraphicTreeNodeMouseClickEventArgs">GraphicTreeNodeMouseClickEventArgs</see> parameter.
	/// </summary>
	public delegate void GraphicTreeNodeMouseClickEventHandler(
		object sender, GraphicTreeNodeMouseClickEventArgs e);
}
