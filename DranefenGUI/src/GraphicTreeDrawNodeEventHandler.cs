namespace Dranefen.GUI
{
    /// <summary>
    /// Represents a method that handles a <see cref="GraphicTreeView">GraphicTreeView</see> event that takes a <see cref="GraphicTreeDrawNodeEventArgs">GraphicTreeDrawNodeEventArgs</see> parameter.
    /// </summary>
    public delegate void GraphicTreeDrawNodeEventHandler(
        object sender, GraphicTreeDrawNodeEventArgs e);
}
