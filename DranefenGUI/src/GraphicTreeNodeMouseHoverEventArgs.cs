using System.Runtime.InteropServices;
using System.Windows.Forms;
using System;

namespace Dranefen.GUI
{
	/// <summary>
	///     Provides data for the MouseHover event.
	/// </summary>
	[ComVisible(true)]
	public sealed class GraphicTreeNodeMouseHoverEventArgs : EventArgs
	{
		/// <summary>
		/// Fixed at construction and exposed read-only, so every handler sees the same node for one
		/// hover.
		/// </summary>
		private GraphicTreeNode node;

		/// <summary>
		///     Initializes a new instance of the GraphicTreeNodeMouseHoverEventArgs
		///     class.
		/// </summary>
		/// <param name="node">
		///     The node where the mouse hovered.
		/// </param>
		public GraphicTreeNodeMouseHoverEventArgs(GraphicTreeNode node)
		{
			// Stored as passed; a null node is not rejected here.
			this.node = node;
		}

		/// <summary>
		///     Gets the GraphicTreeNode that represents the hovered node.
		/// </summary>
		/// <value>
		///     The GraphicTreeNode that represents the hovered node.
		/// </value>
		public GraphicTreeNode Node
		{
			get { return node; }
		}
	}
}
