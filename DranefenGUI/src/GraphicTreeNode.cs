/*
 * Builds a tree of nodes for a custom-drawn tree view. Each GraphicTreeNode holds its display
 * state and a lazily created child collection, and GraphicTreeNodeCollection keeps each child's
 * parent and treeView links in step with where the child sits. State changes call Refresh, which
 * asks the owning GraphicTreeView to redraw: property setters pass false, while expand, collapse
 * and child-list changes pass true. Expand, collapse and selection changes first go through
 * cancellable callbacks on the tree view, then report afterwards; navigation properties walk
 * parent and sibling links in depth-first order.
 */
namespace Dranefen.GUI {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Design;
    public partial class GraphicTreeNode : ICloneable {
		private Color backColor = Color.Empty;
		private bool checked_;
		private ContextMenu contextMenu = null;
        private ContextMenuStrip contextMenu2 = null;
		private Color foreColor = Color.Black;
		private bool isExpanded;
		/// <summary>
		/// Set only by the constructor that takes a tree view; a root is left out of the selection
		/// and its children form the top level of paths and previous-node walks.
		/// </summary>
		private bool isRoot=false;
        private string name;
		private Font nodeFont;
		/// <summary>
		/// Created on first read of Nodes, so a childless node may never allocate a collection.
		/// </summary>
		private GraphicTreeNodeCollection nodes;
		private object tag;
		private string text=string.Empty;
		private Bitmap image=null;
		private Padding imagePadding=new Padding(0);
		/// <summary>
		/// Internal so that GraphicTreeNodeCollection can relink nodes as they are added, inserted
		/// or removed.
		/// </summary>
		internal GraphicTreeNode parent;
		internal GraphicTreeView treeView;

		public GraphicTreeNode() {
		}
		public GraphicTreeNode(GraphicTreeView TreeView) {
			this.treeView=TreeView;
			this.isRoot=true;
		}
		public GraphicTreeNode(GraphicTreeNode parent) : this() {
			this.parent=parent;
			this.treeView=parent.TreeView;
		}

		public Color BackColor {
			get { return this.backColor; }
			set {
				this.backColor=value;
				this.Refresh(false);
			}
		}
		public Rectangle Bounds {
			get {
				if (this.TreeView!=null)
					return this.TreeView.GetNodeRectangle(this);
				else
					return Rectangle.Empty;
			}
		}
		public bool Checked {
			get { return this.checked_; }
			set {
				this.checked_=value;
				this.Refresh(false);
			}
		}
        public ContextMenu ContextMenu {
			get { return this.contextMenu; }
			set { this.contextMenu=value; }
		}

        public ContextMenuStrip ContextMenuStrip {
            get { return this.contextMenu2; }
            set { this.contextMenu2 = value; }
        }
        public GraphicTreeNode FirstNode {
			get {
				if (this.Nodes.Count>0)
					return this.Nodes[0];
				return null;
			}
		}
		public Color ForeColor {
			get { return this.foreColor; }
			set {
				this.foreColor=value;
				this.Refresh(false);
			}
		}
        /// <summary>
        /// Throws rather than returning a partial path when the node is detached, because the
        /// separator comes from the tree view.
        /// </summary>
        public string FullPath {
            get
            {
                GraphicTreeView treeView = this.TreeView;
                if (treeView == null)
                    throw new InvalidOperationException("Node must be in a treeview to get a full path");

                System.Text.StringBuilder ret = new System.Text.StringBuilder();
                BuildFullPath(ret, treeView.PathSeparator);

                return ret.ToString();
            }
        }
        public GraphicTreeView TreeView {
			get { return this.treeView; }
		}
		/// <summary>
		/// Found by a linear IndexOf in the parent's list, so sibling navigation costs grow with
		/// the number of siblings; a node without a parent reports 0.
		/// </summary>
		public int Index {
			get {
				if (this.Parent!=null)
					return this.Parent.Nodes.IndexOf(this);
				return 0;
			}
		}
		/// <summary>
		/// The stored flag alone is not enough: a node whose flag is set but has no children
		/// reports false, and gaining a first child makes it report true again.
		/// </summary>
		public bool IsExpanded {
			get {
				if (this.isExpanded)
					return this.Nodes.Count>0;
				else
					return false;
			}
		}
		public Bitmap Image {
			get { return this.image; }
			set {
				if (value!=this.image) {
					this.image=value;
					this.Refresh(false);
				}
			}
		}

        //#Dosent refresh nodes 
		public Padding ImagePadding {
			get { return this.imagePadding; }
			set { this.imagePadding=value; }
		}
		public bool IsSelected {
			get {
				if (this.TreeView==null)
					return false;
				return this.TreeView.Selection.Contains(this);
			}
		}
		public bool IsVisible {
			get {
				if (this.TreeView!=null)
					return this.TreeView.GetNodeVisibility(this);
				else
					return false;
			}
		}
		public bool IsRoot {
			get { return this.isRoot; }
		}
		public GraphicTreeNode LastNode {
			get {
				if (this.Nodes.Count>0)
					return this.Nodes[this.Nodes.Count-1];
				return null;
			}
		}
		/// <summary>
		/// Counts parent links, so a node with no parent is level 0 and its children are level 1.
		/// </summary>
		public int Level {
			get {
				if (this.Parent==null)
					return 0;
				else
					return this.Parent.Level+1;
			}
		}
		public string Name {
			get { return this.name; }
			set {
				this.name=value;
				this.Refresh(false);
			}
		}
		public GraphicTreeNode NextNode {
			get {
				return this.GetNextNode(false);
			}
		}
		public GraphicTreeNode NextSibling {
			get {
				// Returns null for the last child and for any node without a parent.
				if (this.Parent!=null && ((this.Index+1)<this.Parent.Nodes.Count))
					return this.Parent.Nodes[this.Index+1];
				return null;
			}
		}
		public GraphicTreeNode NextVisibleNode {
			get {
				return this.GetNextNode(true);
			}
		}
		public Font Font {
			get { return this.nodeFont; }
			set {
				this.nodeFont=value;
				this.Refresh(false);
			}
		}
		public GraphicTreeNodeCollection Nodes {
			get {
				if (this.nodes==null)
					this.nodes=new GraphicTreeNodeCollection(this);
				return this.nodes;
			}
		}
		public GraphicTreeNode Parent {
			get { return this.parent; }
		}
		public GraphicTreeNode PreviousNode {
			get {
				return this.GetPrevNode(false);
			}
		}
		public GraphicTreeNode PreviousSibling {
			get {
				if (this.Parent!=null && ((this.Index-1)>=0))
					return this.Parent.Nodes[this.Index-1];
				return null;
			}
		}
		public GraphicTreeNode PreviousVisibleNode {
			get {
				return this.GetPrevNode(true);
			}
		}
		public object Tag {
			get { return this.tag; }
			set { this.tag=value; }
		}
		/// <summary>
		/// The root always shows this fixed label, whatever text was assigned.
		/// </summary>
		public string Text {
			get {
				if (this.IsRoot)
					return "[ROOT]";
				else
					return this.text;
			}
			set {
				this.text=value;
				this.Refresh(false);
			}
		}

		#region ICloneable Members
		public virtual object Clone() {
			Type type=this.GetType();
			GraphicTreeNode node=null;

			// The exact type uses the parent-and-text constructor; a subclass is built through its
			// parameterless constructor, which it must have or Activator throws.
			if (type==typeof(GraphicTreeNode))
				node=new GraphicTreeNode(this.Parent,this.Text);
			else
				node=(GraphicTreeNode)Activator.CreateInstance(type);

			node.Text=this.Text;
			node.Name=this.Name;
			node.ContextMenu=this.ContextMenu;
            node.ContextMenuStrip=this.ContextMenuStrip;
			// Children are cloned recursively and attached through Add, which points their parent
			// and treeView at the clone. BackColor, ForeColor, Font and Image are not copied here,
			// and Tag refers to the same object as the source's.
			if (this.Nodes.Count>0) {
				for (int i=0; i<this.Nodes.Count; i++) {
					node.Nodes.Add((GraphicTreeNode)this.Nodes[i].Clone());
				}
			}
			node.Checked=this.Checked;
			node.Tag=this.Tag;
			return node;
		}
		#endregion
		#region Methods
		public void Collapse() {
			// Passing true leaves descendants' own expanded flags untouched, so expanding this
			// node again brings back the branches that were open under it.
			this.Collapse(true);
		}
		public virtual void Collapse(bool ignoreChildren) {
			if (this.TreeView!=null) {
				GraphicTreeViewCancelEventArgs e=new GraphicTreeViewCancelEventArgs(this,false,GraphicTreeViewAction.Collapse);
				this.TreeView.OnBeforeCollapse(e);
				if (e.Cancel)
					return;
			}
			this.isExpanded=false;
			// With false, each descendant is collapsed in turn and fires its own before and after
			// callbacks, any of which can cancel just that node.
			if (!ignoreChildren) {
				foreach (GraphicTreeNode node in this.Nodes) {
					node.Collapse(false);
				}
			}
			// True redraws the subtree, since every row below this node changes position.
			this.Refresh(true);
			if (this.TreeView!=null) 
				this.TreeView.OnAfterCollapse(new GraphicTreeViewEventArgs(this,GraphicTreeViewAction.Collapse));
		}
		public void Deselect() {
			this.Deselect(false);
		}
		public void Deselect(bool includeChildren) {
			if (this.TreeView==null)
				return;

			// Deselecting fires the changing and changed callbacks even when the node was not
			// selected.
			GraphicTreeViewCancelEventArgs e=new GraphicTreeViewCancelEventArgs(
				this,false,GraphicTreeViewAction.Deselect
				);
			this.TreeView.OnSelectionChanging(e);
			if (e.Cancel)
				return;

			// Writes straight to the selection's inner list.
			if (this.TreeView.Selection.Contains(this))
                this.TreeView.Selection.innerList.Remove(this);

			// Each child runs its own cancellable deselect, so a cancel on one node does not stop
			// its siblings.
			if (includeChildren) {
				foreach (GraphicTreeNode node in this.Nodes) {
					node.Deselect(true);
				}
			}
			this.Refresh(false);
			this.TreeView.OnSelectionChanged(new GraphicTreeViewEventArgs(this,GraphicTreeViewAction.Deselect));
		}
		public void EnsureVisible() {
		}
		public virtual void Expand() {
			// A childless node cannot expand, and no callbacks are fired for it.
			if (this.Nodes.Count>0) {
				if (this.TreeView!=null) {
					GraphicTreeViewCancelEventArgs e=new GraphicTreeViewCancelEventArgs(
						this,false,GraphicTreeViewAction.Expand);
					this.TreeView.OnBeforeExpand(e);
					if (e.Cancel)
						return;
				}
				this.isExpanded=true;
				this.Refresh(true);
				if (this.TreeView!=null)
					this.TreeView.OnAfterExpand(
						new GraphicTreeViewEventArgs(this,GraphicTreeViewAction.Expand));
			}
		}
		public void ExpandAll() {
			// Children are still visited when this node's expand is cancelled, so descendants can
			// end up expanded under a collapsed parent.
			this.Expand();
			foreach (GraphicTreeNode node in this.Nodes) {
				node.ExpandAll();
			}
		}
		public int GetNodeCount(bool includeSubTrees) {
			int num1=this.Nodes.Count;
			if (includeSubTrees) {
				foreach (GraphicTreeNode node in this.Nodes) {
					num1+=node.GetNodeCount(true);
				}
			}
			return num1;
		}
		public int GetVisibleNodeCount(bool includeSubTrees) {
			// The root counts as open, so its direct children are always counted even though its
			// own flag is never set.
			if (this.IsExpanded || this.IsRoot) {
				int num1=this.Nodes.Count;
				if (includeSubTrees) {
					foreach (GraphicTreeNode node in this.Nodes) {
						num1+=node.GetVisibleNodeCount(true);
					}
				}
				return num1;
			}
			return 0;
		}
		public void Remove() {
			if (this.Parent!=null)
				this.Parent.Nodes.Remove(this);
		}

		public void Select() {
			this.Select(false);
		}
		public void Select(bool includeChildren) {
			if (this.TreeView==null)
				return;
			// The root is never put into the selection and fires no callbacks, but with
			// includeChildren it still passes the select down to its children.
			if (!this.IsRoot) {
				GraphicTreeViewCancelEventArgs e=new GraphicTreeViewCancelEventArgs(
					this,false,GraphicTreeViewAction.Select
					);
				this.TreeView.OnSelectionChanging(e);
				if (e.Cancel)
					return;
				if (!this.TreeView.Selection.Contains(this))
                    this.TreeView.Selection.innerList.Add(this);
			}
			if (includeChildren) {
				foreach (GraphicTreeNode node in this.Nodes) {
					node.Select(true);
				}
			}
			this.Refresh(false);
			if (!this.IsRoot)
				this.TreeView.OnSelectionChanged(
					new GraphicTreeViewEventArgs(this,GraphicTreeViewAction.Select));
		}
		public void Toggle() {
			// A childless node reports not expanded, so toggling it calls Expand, which does
			// nothing.
			if (this.IsExpanded)
				this.Collapse();
			else
				this.Expand();
		}

		public void ToggleSelection() {
			this.ToggleSelection(false);
		}
		public void ToggleSelection(bool includeChildren) {
			if (this.IsSelected)
				this.Deselect(includeChildren);
			else
				this.Select(includeChildren);
		}
		public override string ToString() {
			return "TreeNode: "+((this.Text!=null)?this.Text:string.Empty);
		}
		#endregion

		/// <summary>
		/// Recurses up to the topmost node first so names are written from the top down. The
		/// topmost node adds nothing, and no separator goes before its children: for R &gt; A &gt;
		/// B with separator "\", B gives "A\B".
		/// </summary>
		private void BuildFullPath(System.Text.StringBuilder path,string pathSeparator)
		{
			if(this.Parent!=null) 
			{
				this.Parent.BuildFullPath(path,pathSeparator);
				if(this.Parent.Parent!=null)
					path.Append(pathSeparator);
				path.Append(this.Text);
			}
		}
        private GraphicTreeNode GetNextNode(bool NextVisibleMode)
        {
            GraphicTreeNode me = this;
            // In visible mode only expanded nodes are entered; otherwise every branch is walked.
            if ((me.Nodes.Count > 0) && (me.IsExpanded || !NextVisibleMode))
                return me.Nodes[0];
            GraphicTreeNode nextnode = this.NextSibling;
            // With no next sibling, climbs ancestors until one has a next sibling; reaching a node
            // with no parent means this was the last node in depth-first order. For A(B), C,
            // calling this on B returns C.
            while (nextnode == null) {
                if (me.Parent == null)
                    return null;
                me = me.Parent;
                nextnode = me.NextSibling;
            }
            return nextnode;
        }
        private GraphicTreeNode GetPrevNode(bool VisibleOnly)
        {
            GraphicTreeNode result = null;
            if (PreviousSibling != null)
                result = PreviousSibling;
            else if (Parent != null) {
                // Children of the root have no visible predecessor above them, so the root itself
                // is never returned.
                if (Parent.IsRoot)
                    return null;
                else
                    return Parent;
            }
            if (result == null)
                return null;
            // Descends to the deepest last descendant of the previous sibling, stopping at
            // collapsed branches in visible mode: with sibling P holding Q holding R, all open,
            // the result is R.
            while (
                (result.IsExpanded || !VisibleOnly)
                && (result.Nodes.Count>0)
            )
            result = result.LastNode;

            return result;
        }

        /// <summary>
        /// Without a tree view there is nothing to draw, so detached nodes skip the redraw.
        /// </summary>
        internal void Refresh(bool refreshSubTree)
        {
            if (this.TreeView != null)
                this.TreeView.RefreshTree(refreshSubTree);
        }
	}
	public sealed class GraphicTreeNodeCollection : ICollection, IEnumerable {
		private List<GraphicTreeNode> innerList=new List<GraphicTreeNode>();
		private GraphicTreeNode owner;

		public GraphicTreeNodeCollection(GraphicTreeNode owner) {
			this.owner=owner;
		}

		public GraphicTreeNode Owner {
			get { return this.owner; }
		}

		public int Count {
			get { return this.innerList.Count; }
		}
		public bool IsSynchronized {
			get { return false; }
		}
		public object SyncRoot {
			get { return this; }
		}
		public GraphicTreeNode this[int index] {
			get { return this.innerList[index]; }
			// Attaches the new node and its whole subtree to this owner's tree view before placing
			// it.
			set {
				value.parent=this.Owner;
				SetTreeView(value,this.Owner.TreeView);
				this.innerList[index]=value;
			}
		}
		public GraphicTreeNode Add(string text) {
			GraphicTreeNode node=new GraphicTreeNode(text);
			this.Add(node);
			return node;
		}
		public int Add(GraphicTreeNode node) {
			// The node is added to the list before the expansion check, so adding a first child to
			// a node whose flag is set makes IsExpanded true and triggers the redraw.
			this.innerList.Add(node);
			node.parent=this.Owner;
			SetTreeView(node,this.Owner.TreeView);
			if ((node.parent!=null) && node.parent.IsExpanded)
				this.ForceRefresh();
			// Index looks the node up in this collection, so this returns its position here.
			return node.Index;
		}
		public void AddRange(GraphicTreeNode[] nodes) {
			foreach (GraphicTreeNode node in nodes) {
				this.Add(node);
			}
		}
		public void Clear() {
			// Each node and its subtree is deselected first so the tree view's selection keeps
			// none of the cleared nodes.
			foreach (GraphicTreeNode node in this.innerList) {
				node.Deselect(true);
			}
			this.innerList.Clear();
			this.ForceRefresh();
		}
		public bool Contains(GraphicTreeNode node) {
			return this.innerList.Contains(node);
		}
		public void CopyTo(Array array,int index) {
			for (int n=0;n<this.innerList.Count;n++) {
				// Writes each node at the same offset shifted by index, so the array needs room
				// for Count items from index.
				array.SetValue(this.innerList[n],n+index);
			}
		}
		public void CopyTo(GraphicTreeNode[] dest,int index) {
			// An empty list skips the copy and leaves dest untouched.
			if (this.innerList.Count>0)
				this.innerList.CopyTo(0,dest,index,this.innerList.Count);
		}
		public IEnumerator GetEnumerator() {
			return (IEnumerator)this.innerList.GetEnumerator();
		}
		public int IndexOf(GraphicTreeNode node) {
			return this.innerList.IndexOf(node);
		}
		public GraphicTreeNode Insert(int index,string text) {
			GraphicTreeNode node=new GraphicTreeNode(this.Owner,text);
			this.Insert(index,node);
			return node;
		}
		public void Insert(int index,GraphicTreeNode node) {
			node.parent=this.Owner;
			SetTreeView(node,this.Owner.TreeView);
			this.innerList.Insert(index,node);
			if ((node.parent!=null) && node.parent.IsExpanded)
				this.ForceRefresh();
		}
		public void Remove(GraphicTreeNode node) {
			this.Remove(node,false);
		}
		public void Remove(GraphicTreeNode node,bool includeChildren) {
			if (includeChildren) {
				// Works from the last child back so that each removal does not shift the index of
				// the children still to be visited.
				for (int i=node.Nodes.Count-1; i>=0; i--) {
					node.Nodes.Remove(node.Nodes[i],true);
				}
			}
			// Deselecting the node and its descendants keeps removed nodes out of the tree view's
			// selection.
			node.Deselect(true);
			// The parent's state is read before the removal, because removing its last child makes
			// IsExpanded false, and before the lines below clear the link.
			bool wasExpanded=(node.parent!=null) && node.parent.IsExpanded;
			this.innerList.Remove(node);
			if (wasExpanded)
				this.ForceRefresh();
			// The links are cleared after the redraw so that the redraw still reaches the tree
			// view through the parent.
			node.parent=null;
			node.treeView=null;
		}
		public void RemoveAt(int index) {
			if (index>this.innerList.Count)
				throw new ArgumentOutOfRangeException();

			GraphicTreeNode node=this.innerList[index];
			node.Deselect(true);
			// Read before the removal for the same reason as in Remove: removing the last child
			// would turn IsExpanded false.
			bool wasExpanded=(node.parent!=null) && node.parent.IsExpanded;
			this.innerList.RemoveAt(index);
			if (wasExpanded)
				this.ForceRefresh();
			node.parent=null;
			node.treeView=null;
		}

		internal void ForceRefresh() {
			this.owner.Refresh(true);
		}

		/// <summary>
		/// Pushes the tree view down the whole subtree, so nodes built while detached can answer
		/// TreeView, Bounds and IsSelected once attached.
		/// </summary>
		private static void SetTreeView(GraphicTreeNode node,GraphicTreeView treeView) {
			node.treeView=treeView;
			foreach (GraphicTreeNode child in node.Nodes) {
				SetTreeView(child,treeView);
			}
		}
	}
}
