/*
 * Draws a scrollable tree of GraphicTreeNode rows itself: an invisible root holds the top-level
 * nodes, and a flat row list, built from the expanded branches, maps row index to node for
 * painting, hit testing and scroll size. RefreshTree(true) clears rowsValid and has the UI thread
 * rebuild the list; OnPaint also rebuilds when the flag is clear. Mouse handlers use the same rows
 * to toggle expanders, change the selection, start drags and report hovers, while node-level
 * events go out through the protected internal On methods.
 */
namespace Dranefen.GUI
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Owner-drawn tree of <see cref="GraphicTreeNode">GraphicTreeNodes</see>. Every row is ItemHeight
	/// high and shows an expander, the node image and the node text; rows scroll vertically.
	/// </summary>
	public class GraphicTreeView : ScrollableControl
	{
		/// <summary>
		/// Side of the expander box in pixels; it fits inside the 16-pixel indent column it is
		/// centred in.
		/// </summary>
		private const int ExpanderSize = 9;

		/// <summary>
		/// Invisible level-0 node; its children are the Nodes shown as top-level rows.
		/// </summary>
		private GraphicTreeNode root;
		private GraphicTreeNodeSelectionCollection selection = new GraphicTreeNodeSelectionCollection();
		private int itemHeight = 20;
		/// <summary>
		/// Pixels per nesting level, and also the width of the expander column left of each node.
		/// </summary>
		private int indent = 16;
		private string pathSeparator = "\\";
		private System.Windows.Forms.ToolTip nodesToolTip = new System.Windows.Forms.ToolTip();
		/// <summary>
		/// Last node reported by NodeMouseHover, so hover fires only when the node under the mouse
		/// changes.
		/// </summary>
		private GraphicTreeNode hoveredNode;
		/// <summary>
		/// Node pressed with the left button that may still start a drag; cleared on mouse up, on a
		/// new press and when the drag starts.
		/// </summary>
		private GraphicTreeNode mouseDownNode;
		private Point mouseDownPoint;
		/// <summary>
		/// Rows in display order: every node whose ancestors are all expanded. Rebuilt on the UI
		/// thread; other threads only read it under the lock.
		/// </summary>
		private List<GraphicTreeNode> rows = new List<GraphicTreeNode>();
		private bool rowsValid;

		public event GraphicTreeViewCancelEventHandler BeforeExpand;
		public event GraphicTreeViewEventHandler AfterExpand;
		public event GraphicTreeViewCancelEventHandler BeforeCollapse;
		public event GraphicTreeViewEventHandler AfterCollapse;
		public event GraphicTreeViewCancelEventHandler SelectionChanging;
		public event GraphicTreeViewEventHandler SelectionChanged;
		public event GraphicTreeDrawNodeEventHandler DrawNode;
		public event GraphicTreeNodeMouseClickEventHandler NodeMouseClick;
		public event GraphicTreeNodeMouseHoverEventHandler NodeMouseHover;

		public GraphicTreeView()
		{
			this.root = new GraphicTreeNode(this);
			// Double-buffered all-in-OnPaint drawing; ResizeRedraw repaints on size change because
			// row widths follow the client width, and Selectable lets OnMouseDown take focus.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			this.AutoScroll = true;
			this.BackColor = SystemColors.Window;
		}

		#region Properties

		/// <summary>
		/// The top-level nodes. They belong to an invisible root node, which is their Parent.
		/// </summary>
		[Browsable(false)]
		public GraphicTreeNodeCollection Nodes
		{
			get { return this.root.Nodes; }
		}

		[Browsable(false)]
		public GraphicTreeNodeSelectionCollection Selection
		{
			get { return this.selection; }
		}

		[DefaultValue(20)]
		public int ItemHeight
		{
			get { return this.itemHeight; }
			set
			{
				// Clamped to at least 1 because row indexes divide by the item height; rows are
				// laid out again since the scroll height depends on it.
				this.itemHeight = Math.Max(1, value);
				this.RefreshTree(true);
			}
		}

		[DefaultValue("\\")]
		public string PathSeparator
		{
			get { return this.pathSeparator; }
			set { this.pathSeparator = value; }
		}

		[Browsable(false)]
		public System.Windows.Forms.ToolTip NodesToolTip
		{
			get { return this.nodesToolTip; }
		}

		#endregion

		#region Layout

		/// <summary>
		/// Repaints the tree; with refreshSubTree the rows are laid out again first, as after nodes
		/// were added, removed, expanded or collapsed. Safe to call from any thread.
		/// </summary>
		public void RefreshTree(bool refreshSubTree)
		{
			// The flag is cleared before the thread check, so a rebuild queued from another thread
			// sees it.
			if (refreshSubTree)
				this.rowsValid = false;
			if (this.InvokeRequired)
			{
				// BeginInvoke queues UpdateRows on the UI thread without waiting; a disposed
				// control is skipped as it can no longer run queued calls.
				if (!this.IsDisposed)
					this.BeginInvoke(new MethodInvoker(this.UpdateRows));
			}
			else
				this.UpdateRows();
		}

		private void UpdateRows()
		{
			if (!this.rowsValid)
			{
				// The new list is filled first and swapped in under the lock, so readers see
				// either the old or the complete new list, never a partly built one.
				List<GraphicTreeNode> list = new List<GraphicTreeNode>();
				this.AddRows(this.root, list);
				lock (this.rows)
				{
					this.rows = list;
				}
				this.rowsValid = true;
				// Width 0 asks for no horizontal scroll range; height is one row per entry, so 25
				// rows of 20 pixels give 500.
				this.AutoScrollMinSize = new Size(0, list.Count * this.itemHeight);
			}
			this.Invalidate();
		}

		/// <summary>
		/// Depth-first, each parent before its children; children of a collapsed node get no row.
		/// </summary>
		private void AddRows(GraphicTreeNode parent, List<GraphicTreeNode> list)
		{
			foreach (GraphicTreeNode node in parent.Nodes)
			{
				list.Add(node);
				if (node.IsExpanded)
					this.AddRows(node, list);
			}
		}

		/// <summary>
		/// Returns -1 for a node with no row, such as one under a collapsed ancestor.
		/// </summary>
		private int GetRowIndex(GraphicTreeNode node)
		{
			lock (this.rows)
			{
				return this.rows.IndexOf(node);
			}
		}

		/// <summary>
		/// AutoScrollPosition.X is zero or negative, so scrolling moves rows left; level 3 with
		/// indent 16 and no scroll gives 32.
		/// </summary>
		private int GetNodeLeft(GraphicTreeNode node)
		{
			// Top-level nodes are level 1, as the invisible root is level 0.
			return (node.Level - 1) * this.indent + this.AutoScrollPosition.X;
		}

		/// <summary>
		/// Gets the area right of the expander where the node image and text are drawn, in client
		/// coordinates; empty when the node is under a collapsed ancestor.
		/// </summary>
		public Rectangle GetNodeRectangle(GraphicTreeNode node)
		{
			int index = this.GetRowIndex(node);
			if (index < 0)
				return Rectangle.Empty;
			int x = this.GetNodeLeft(node) + this.indent;
			// Example: row 4 at height 20, scrolled down 30 pixels (AutoScrollPosition.Y -30),
			// gives Y 50; the width runs to the right client edge and is never negative.
			return new Rectangle(x, index * this.itemHeight + this.AutoScrollPosition.Y,
				Math.Max(0, this.ClientSize.Width - x), this.itemHeight);
		}

		/// <summary>
		/// Tells whether the node's row is laid out and lies, at least partly, in the visible client
		/// area.
		/// </summary>
		public bool GetNodeVisibility(GraphicTreeNode node)
		{
			Rectangle bounds = this.GetNodeRectangle(node);
			if (bounds.IsEmpty)
				return false;
			// Partly visible rows count: a row from -10 to 10 returns true.
			return bounds.Bottom > 0 && bounds.Top < this.ClientSize.Height;
		}

		/// <summary>
		/// Gets the node whose row lies under the given client point, or null.
		/// </summary>
		private GraphicTreeNode GetNodeAt(Point pt)
		{
			// Converts to content coordinates: pt.Y 45 scrolled by 30 gives offset 75, row 3 at
			// height 20.
			int offset = pt.Y - this.AutoScrollPosition.Y;
			lock (this.rows)
			{
				// The offset < 0 test is needed because integer division turns -1 to -19 into 0,
				// which would hit row 0.
				if (offset < 0 || offset / this.itemHeight >= this.rows.Count)
					return null;
				return this.rows[offset / this.itemHeight];
			}
		}

		private bool IsOnExpander(GraphicTreeNode node, Point pt)
		{
			int left = this.GetNodeLeft(node);
			// Leaf nodes have no expander, so a press there falls through to selection.
			return node.Nodes.Count > 0 && pt.X >= left && pt.X < left + this.indent;
		}

		#endregion

		#region Drawing

		protected override void OnPaint(PaintEventArgs e)
		{
			// A paint that runs before a queued UpdateRows still draws the current tree.
			if (!this.rowsValid)
				this.UpdateRows();
			base.OnPaint(e);

			GraphicTreeNode[] visibleRows;
			lock (this.rows)
			{
				// Paints from a copy so the lock is not held while drawing.
				visibleRows = this.rows.ToArray();
			}
			// First row touching the clip: clip top 100 scrolled by 30 is content y 130, row 6 at
			// height 20.
			int first = Math.Max(0, (e.ClipRectangle.Top - this.AutoScrollPosition.Y) / this.itemHeight);
			for (int i = first; i < visibleRows.Length; i++)
			{
				int y = i * this.itemHeight + this.AutoScrollPosition.Y;
				// Later rows start lower still, so the loop ends at the first row below the clip.
				if (y > e.ClipRectangle.Bottom)
					break;
				this.PaintNode(visibleRows[i], e.Graphics, y);
			}
		}

		private void PaintNode(GraphicTreeNode node, Graphics g, int y)
		{
			// Selection overrides the node colour; an empty BackColor leaves the control
			// background showing.
			Color back = node.IsSelected ? SystemColors.Highlight : node.BackColor;
			if (!back.IsEmpty)
			{
				using (SolidBrush brush = new SolidBrush(back))
					g.FillRectangle(brush, 0, y, this.ClientSize.Width, this.itemHeight);
			}

			int left = this.GetNodeLeft(node);
			if (node.Nodes.Count > 0)
			{
				// Centres the box: (16 - 9) / 2 = 3 pixels in from the column edge; size is 8
				// because DrawRectangle draws one pixel past width and height, giving a 9-pixel
				// outline.
				Rectangle box = new Rectangle(left + (this.indent - ExpanderSize) / 2,
					y + (this.itemHeight - ExpanderSize) / 2, ExpanderSize - 1, ExpanderSize - 1);
				g.FillRectangle(SystemBrushes.Window, box);
				g.DrawRectangle(SystemPens.ControlDark, box);
				int middle = box.Top + box.Height / 2;
				// The horizontal bar is always drawn; the vertical bar is added only when
				// collapsed, turning the minus into a plus.
				g.DrawLine(SystemPens.ControlText, box.Left + 2, middle, box.Right - 2, middle);
				if (!node.IsExpanded)
				{
					int center = box.Left + box.Width / 2;
					g.DrawLine(SystemPens.ControlText, center, box.Top + 2, center, box.Bottom - 2);
				}
			}

			Rectangle bounds = new Rectangle(left + this.indent, y,
				Math.Max(0, this.ClientSize.Width - left - this.indent), this.itemHeight);
			this.OnDrawNode(new GraphicTreeDrawNodeEventArgs(node, bounds, g));
		}

		/// <summary>
		/// Draws the node image in a square of the row height, then the text beside it, then raises
		/// DrawNode so handlers can draw over it.
		/// </summary>
		protected virtual void OnDrawNode(GraphicTreeDrawNodeEventArgs e)
		{
			GraphicTreeNode node = e.Node;
			int x = e.Bounds.X;
			if (node.Image != null)
			{
				Padding padding = node.ImagePadding;
				// The image fills a square as high as the row, less the padding; the text then
				// starts one full row height to the right, whatever the padding.
				Rectangle imageBox = new Rectangle(x + padding.Left, e.Bounds.Y + padding.Top,
					e.Bounds.Height - padding.Horizontal, e.Bounds.Height - padding.Vertical);
				e.Graphics.DrawImage(node.Image, imageBox);
				x += e.Bounds.Height;
			}

			Size textSize = this.GetNodeTextBoxSize(node, e.Graphics);
			// The text box is only as wide as the measured text, not the rest of the row.
			Rectangle textBox = new Rectangle(x, e.Bounds.Y, textSize.Width, e.Bounds.Height);
			Color foreColor = node.IsSelected ? SystemColors.HighlightText : node.ForeColor;
			this.OnDrawNodeText(node, new PaintEventArgs(e.Graphics, textBox), foreColor, textBox);

			// Raised after the default image and text, so handlers draw on top of them.
			if (this.DrawNode != null)
				this.DrawNode(this, e);
		}

		protected virtual void OnDrawNodeText(GraphicTreeNode node, PaintEventArgs e, Color foreColor, Rectangle textBox)
		{
			// A single line cut with an ellipsis when the box is too narrow; a node without a Font
			// uses the control's.
			TextRenderer.DrawText(e.Graphics, node.Text, node.Font ?? this.Font, textBox, foreColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
		}

		protected virtual Size GetNodeTextBoxSize(GraphicTreeNode node, Graphics g)
		{
			Size size = TextRenderer.MeasureText(g, node.Text, node.Font ?? this.Font);
			return new Size(size.Width, this.itemHeight);
		}

		protected virtual void OnShowNodeToolTip(GraphicTreeNode node)
		{
			// One tooltip covers the whole control; its text is replaced each time the hovered
			// node changes.
			this.NodesToolTip.SetToolTip(this, node.Text);
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Focus is taken before hit testing, so clicking empty space also focuses the tree.
			this.Focus();
			GraphicTreeNode node = this.GetNodeAt(e.Location);
			this.mouseDownNode = null;
			if (node == null)
				return;

			// A left press on the expander only toggles; selection and drag state stay as they
			// were.
			if (e.Button == MouseButtons.Left && this.IsOnExpander(node, e.Location))
			{
				node.Toggle();
				return;
			}

			// Ctrl adds or removes just this node and keeps the rest of the selection.
			if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
				node.ToggleSelection();
			else if (!node.IsSelected || e.Button == MouseButtons.Left)
			{
				// Reached on any left press and on other buttons over an unselected node, so a
				// right press on a selected node keeps a multi-selection; a copy is iterated so
				// the selection can change inside the loop.
				foreach (GraphicTreeNode selected in new List<GraphicTreeNode>(this.selection))
				{
					if (selected != node)
						selected.Deselect();
				}
				node.Select();
			}

			if (e.Button == MouseButtons.Left)
			{
				this.mouseDownNode = node;
				this.mouseDownPoint = e.Location;
			}
			else if (e.Button == MouseButtons.Right)
			{
				// ContextMenuStrip wins; ContextMenu shows only when no strip is set.
				if (node.ContextMenuStrip != null)
					node.ContextMenuStrip.Show(this, e.Location);
				else if (node.ContextMenu != null)
					node.ContextMenu.Show(this, e.Location);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			this.mouseDownNode = null;
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			GraphicTreeNode node = this.GetNodeAt(e.Location);
			if (node != null && this.NodeMouseClick != null)
				this.NodeMouseClick(this, new GraphicTreeNodeMouseClickEventArgs(node, e.Button, e.Clicks, e.X, e.Y, e.Delta));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			GraphicTreeNode node = this.GetNodeAt(e.Location);
			// The expander is left out because each press of the double click already toggles it
			// in OnMouseDown.
			if (node != null && e.Button == MouseButtons.Left && !this.IsOnExpander(node, e.Location))
				node.Toggle();
		}

		/// <summary>
		/// Dragging a pressed node further than the system drag size starts a drag of the selection,
		/// as GraphicTreeDragNodeEventArgs; otherwise the node under the mouse is reported as hovered
		/// and gets its tooltip.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (this.mouseDownNode != null && e.Button == MouseButtons.Left)
			{
				Size dragSize = SystemInformation.DragSize;
				// Either axis reaching the system drag size starts the drag.
				if (Math.Abs(e.X - this.mouseDownPoint.X) >= dragSize.Width ||
					Math.Abs(e.Y - this.mouseDownPoint.Y) >= dragSize.Height)
				{
					GraphicTreeNode node = this.mouseDownNode;
					// Cleared before DoDragDrop, which runs until the drop ends, so one press
					// starts at most one drag.
					this.mouseDownNode = null;
					this.DoDragDrop(new GraphicTreeDragNodeEventArgs(node, this.selection, e),
						DragDropEffects.Copy | DragDropEffects.Link);
				}
				// While a pressed node is held, hover tracking pauses even below the drag
				// threshold.
				return;
			}

			GraphicTreeNode hovered = this.GetNodeAt(e.Location);
			if (hovered != this.hoveredNode)
			{
				this.hoveredNode = hovered;
				// Moving onto empty space records null but raises no hover and leaves the last
				// tooltip text.
				if (hovered != null)
				{
					if (this.NodeMouseHover != null)
						this.NodeMouseHover(this, new GraphicTreeNodeMouseHoverEventArgs(hovered));
					this.OnShowNodeToolTip(hovered);
				}
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Reset so re-entering over the same node reports its hover again.
			this.hoveredNode = null;
		}

		#endregion

		#region Node events

		protected internal virtual void OnBeforeExpand(GraphicTreeViewCancelEventArgs e)
		{
			// Each of these raise methods does nothing when no handler is attached.
			if (this.BeforeExpand != null)
				this.BeforeExpand(this, e);
		}

		protected internal virtual void OnAfterExpand(GraphicTreeViewEventArgs e)
		{
			if (this.AfterExpand != null)
				this.AfterExpand(this, e);
		}

		protected internal virtual void OnBeforeCollapse(GraphicTreeViewCancelEventArgs e)
		{
			if (this.BeforeCollapse != null)
				this.BeforeCollapse(this, e);
		}

		protected internal virtual void OnAfterCollapse(GraphicTreeViewEventArgs e)
		{
			if (this.AfterCollapse != null)
				this.AfterCollapse(this, e);
		}

		protected internal virtual void OnSelectionChanging(GraphicTreeViewCancelEventArgs e)
		{
			if (this.SelectionChanging != null)
				this.SelectionChanging(this, e);
		}

		protected internal virtual void OnSelectionChanged(GraphicTreeViewEventArgs e)
		{
			if (this.SelectionChanged != null)
				this.SelectionChanged(this, e);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			// The tooltip is disposed only on an explicit Dispose, not from the finalizer path.
			if (disposing)
				this.nodesToolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
