namespace Dranefen.GUI
{
    /// <summary>
    /// Represents the method that handles mouse-over events raised by the <see cref="GraphicTreeView">GraphicTreeView</see> control.
    /// </summary>
    public delegate void GraphicTreeNodeMouseHoverEventHandler(
        object sender, GraphicTreeNodeMouseHoverEventArgs e);
}
