using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	///     Provides data for the MouseClick event.
	/// </summary>
	public sealed class GraphicTreeNodeMouseClickEventArgs : MouseEventArgs
	{
		/// <summary>
		/// The node is set only in the constructor and has no setter, so handlers can read it but
		/// not swap it for another node.
		/// </summary>
		private GraphicTreeNode node;

		/// <summary>
		///     Initializes a new instance of the GraphicTreeNodeMouseClickEventArgs
		///     class.
		/// </summary>
		/// <param name="node">
		///     The node where the click occurred.
		/// </param>
		/// <param name="button">
		///     One of the MouseButtons values indicating which mouse button was pressed.
		/// </param>
		/// <param name="clicks">
		///     The number of times a mouse button was pressed.
		/// </param>
		/// <param name="x">
		///     The x-coordinate of a mouse click, in pixels.
		/// </param>
		/// <param name="y">
		///     The y-coordinate of a mouse click, in pixels.
		/// </param>
		/// <param name="delta">
		///     A signed count of the number of detents the wheel has rotated.
		/// </param>
		public GraphicTreeNodeMouseClickEventArgs(GraphicTreeNode node,
												  MouseButtons button, int
													  clicks, int x, int y,
												  int delta)
			: base(button, clicks, x, y, delta)
		{
			// No null check is made, so a null node is stored as given and handlers receive it
			// unchanged through Node.
			this.node = node;
		}

		/// <summary>
		///     Gets the GraphicTreeNode that represents the clicked node.
		/// </summary>
		/// <value>
		///     The GraphicTreeNode that represents the clicked node.
		/// </value>
		public GraphicTreeNode Node
		{
			get { return node; }
		}
	}
}
