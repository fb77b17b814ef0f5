/*
 * Bundles a tree node with the rectangle and the Graphics surface to paint it on, for a
 * node-drawing handler. The values are fixed at construction.
 */
namespace Dranefen.GUI
{
	using System;
	using System.Drawing;

    public sealed class GraphicTreeDrawNodeEventArgs : EventArgs
    {
        GraphicTreeNode node;
        Rectangle bounds;
        Graphics g;
        /// <summary>
        /// Rectangle is a struct, so Bounds holds a copy of the caller's value.
        /// </summary>
        public GraphicTreeDrawNodeEventArgs(GraphicTreeNode node, Rectangle bounds, Graphics g)
        {
            this.g = g;
            this.bounds = bounds;
            this.node = node;
        }

        public GraphicTreeNode Node
        {
            get { return this.node; }
        }
        public Rectangle Bounds
        {
            get { return this.bounds; }
        }
        public Graphics Graphics
        {
            get { return this.g; }
        }
    }
}
