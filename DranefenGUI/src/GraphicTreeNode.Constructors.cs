namespace Dranefen.GUI {
	public partial class GraphicTreeNode {
		public GraphicTreeNode(string text) : this() {
			this.text=text;
		}
		/// <summary>
		/// As with the (parent) constructor, only the links are set; the node is not added to the
		/// parent's Nodes.
		/// </summary>
		public GraphicTreeNode(GraphicTreeNode parent,string text) : this(text) {
			this.parent=parent;
			if (parent!=null)
				this.treeView=parent.TreeView;
		}
	}
}
