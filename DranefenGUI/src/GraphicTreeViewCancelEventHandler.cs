namespace Dranefen.GUI
{
	/// <summary>
	/// Represents a method that handles a <see cref="GraphicTreeView">GraphicTreeView</see> event that takes a <see cref="GraphicTreeViewCancelEventArgs">GraphicTreeViewCancelEventArgs</see> parameter.
	/// </summary>
	public delegate void GraphicTreeViewCancelEventHandler(
		object sender, GraphicTreeViewCancelEventArgs e);
}
