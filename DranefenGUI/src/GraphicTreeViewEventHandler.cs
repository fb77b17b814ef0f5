namespace Dranefen.GUI
{
	/// <summary>	
	/// Represents a method that handles a <see cref="GraphicTreeView">GraphicTreeView</see> event that takes a <see cref="GraphicTreeViewEventArgs">GraphicTreeViewEventArgs</see> parameter.
	/// </summary>
	public delegate void GraphicTreeViewEventHandler(
		object sender, GraphicTreeViewEventArgs e);
}
