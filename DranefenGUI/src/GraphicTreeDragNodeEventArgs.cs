/*
 * Carries the data for a node drag in the graphic tree: the dragged node, a selection collection
 * and the mouse event. All three are read-only once constructed.
 */
namespace Dranefen.GUI
{
	using System;

    public sealed class GraphicTreeDragNodeEventArgs : EventArgs
    {
        GraphicTreeNode node;
        System.Windows.Forms.MouseEventArgs mevent;
        GraphicTreeNodeSelectionCollection nodes;

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public GraphicTreeDragNodeEventArgs(GraphicTreeNode node, GraphicTreeNodeSelectionCollection collection, System.Windows.Forms.MouseEventArgs mevent)
        {
            this.node = node;
            this.nodes = collection;
            this.mevent = mevent;
        }
        public System.Windows.Forms.MouseEventArgs MouseEventArgs
        {
            get { return this.mevent; }
        }
        public GraphicTreeNodeSelectionCollection Collection
        {
            get { return this.nodes; }
        }
        public GraphicTreeNode Node
        {
            get { return this.node; }
        }
    }
}
