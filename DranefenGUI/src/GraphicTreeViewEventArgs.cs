namespace Dranefen.GUI
{
	using System;

	/// <summary>
	/// Provides data for the expand, collapse and selection events of a <see cref="GraphicTreeView">GraphicTreeView</see>.
	/// </summary>
	public class GraphicTreeViewEventArgs : EventArgs
	{
		private GraphicTreeNode node;
		private GraphicTreeViewAction action;

		public GraphicTreeViewEventArgs(GraphicTreeNode node, GraphicTreeViewAction action)
		{
			this.node = node;
			this.action = action;
		}

		public GraphicTreeNode Node
		{
			get { return this.node; }
		}

		public GraphicTreeViewAction Action
		{
			get { return this.action; }
		}
	}
}
