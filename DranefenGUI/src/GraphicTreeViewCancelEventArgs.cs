namespace Dranefen.GUI
{
	using System.ComponentModel;

	/// <summary>
	/// Provides data for the before-events of a <see cref="GraphicTreeView">GraphicTreeView</see>; setting Cancel stops the change.
	/// </summary>
	public class GraphicTreeViewCancelEventArgs : CancelEventArgs
	{
		private GraphicTreeNode node;
		private GraphicTreeViewAction action;

		public GraphicTreeViewCancelEventArgs(GraphicTreeNode node, bool cancel, GraphicTreeViewAction action)
			: base(cancel)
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
