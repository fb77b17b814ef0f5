/*
 * Shows one folder, loaded elsewhere, as a drawable tree node. The constructor subscribes to the
 * events of the wrapped BaseFolderTreeNode. When an event that touches the tree arrives off the UI
 * thread, its handler re-enters itself through TreeView.Invoke, so child wrappers are added on the
 * UI thread. The node keeps three folder mosaics (small, medium, large) with loaded flags;
 * FolderTreeView fills them from a background queue and this class resets them on refresh.
 * Expanded state is written into the ExtendedFolderData so it can be restored when the folder data
 * finishes loading.
 */
using System;
using System.Drawing;
using System.IO;

namespace Dranefen.GUI
{
	/// <summary>
	/// Represents a file system folder inside a <see cref="FolderTreeView"/>.
	/// </summary>
	public sealed class FolderTreeNode : GraphicTreeNode, IDisposable
	{
		private BaseFolderTreeNode _logicalNode;
		/// <summary>
		/// Set by FolderTreeView once a mosaic of that size has been built or replaced by an empty
		/// placeholder, so it is not rebuilt until RefreshNodeImpl clears the flag.
		/// </summary>
		internal bool _loadedSmall;
		internal bool _loadedMedium;
		internal bool _loadedLarge;
		/// <summary>
		/// True while a mosaic build for this node waits in the view's queue; this stops a second
		/// one being queued.
		/// </summary>
		internal bool _isLoadingImages;
		/// <summary>
		/// Gates RefreshImages: no mosaic is requested until the logical node finishes loading its
		/// children, or at once for roots added through AddRoot.
		/// </summary>
		internal bool _hasLoadedImage;
		internal Bitmap _smallImage;
		internal Bitmap _mediumImage;
		internal Bitmap _largeImage;

		/// <summary>
		/// Creates a new instance of the <see cref="FolderTreeNode"/> class with specified path.
		/// </summary>
		public FolderTreeNode(BaseFolderTreeNode folderNode) :
			base(new DirectoryInfo(folderNode.Path).Name)
		{
			// The text is only the last path segment; for example, a path ending in
			// \Pictures\Trips shows as Trips, while the full path stays on the logical node.
			_logicalNode = folderNode;
			_logicalNode.ChildNodeMetaDetailsLoaded += new EventHandler<TreeNodeEventArgs>(_logicalNode_ChildNodeMetaDetailsLoaded);
			_logicalNode.NodeLoadedClosestChildren += _logicalNode_NodeLoadedClosestChildren;
			_logicalNode.NodeSubFolderAdded += new EventHandler<TreeNodeEventArgs>(_logicalNode_SubFolderAdded);
			_logicalNode.RequestingChildNodeDetails += _logicalNode_RequestingChildNodeDetails;
			_logicalNode.NodeCompletedLoadingChildren += _logicalNode_FolderTreeNode_NodeCompletedLoadingChildren;
			_logicalNode.StartedLoadingChildren += new EventHandler<TreeNodeEventArgs>(_logicalNode_FolderTreeNode_NodeStartedLoadingChildren);
			_logicalNode.ContentChanged += new EventHandler<TreeNodeEventArgs>(_logicalNode_FolderTreeNode_ContentChanged);
			_logicalNode.NodeRemoved += new EventHandler<TreeNodeEventArgs>(_logicalNode_FolderTreeNode_NodeRemoved);

			BackColor = Color.FromArgb(0xf8, 0xf8, 0xf8);

		}

		private void _logicalNode_NodeLoadedClosestChildren(object sender, TreeNodeEventArgs e)
		{
		}

		private void _logicalNode_RequestingChildNodeDetails(object sender, FolderDataEventArgs e)
		{
			// Runs on whatever thread raises the event and reads the view's cache directly, so the
			// node must already sit inside a FolderTreeView whose CacheFolder was set.
			FolderTreeView view = this.TreeView as FolderTreeView;
			e.FolderData = view.GetFoldersCollection().GetFolder(e.Node.Path, e.Node.Patterns);
		}

		private void _logicalNode_FolderTreeNode_NodeCompletedLoadingChildren(object sender, TreeNodeEventArgs e)
		{
			// Off the UI thread, the handler re-runs itself synchronously through Invoke and
			// returns, so the body below only runs on the UI thread.
			if (this.TreeView.InvokeRequired)
			{
				this.TreeView.Invoke(
					new EventHandler<TreeNodeEventArgs>(_logicalNode_FolderTreeNode_NodeCompletedLoadingChildren),
					new object[] { sender, e });
				return;
			}
			ExtendedFolderData data = e.Node.FolderData as ExtendedFolderData;
			// Only non-null mosaics are copied, so images already kept in the folder data are
			// reused rather than rebuilt.
			if (data.SmallImage != null)
			{
				_smallImage = data.SmallImage;
			}
			if (data.MediumImage != null)
			{
				_mediumImage = data.MediumImage;
			}
			if (data.LargeImage != null)
			{
				_largeImage = data.LargeImage;
			}
			if (data.IsExpanded)
			{
				this.Expand();
			}
			// Set after the images are copied, so the refresh that follows lets RefreshImages show
			// them or queue a build for the missing size.
			_hasLoadedImage = true;
			this.Refresh(false);
		}

		private void _logicalNode_FolderTreeNode_NodeStartedLoadingChildren(object sender, TreeNodeEventArgs e)
		{
			if (this.TreeView.InvokeRequired)
			{
				this.TreeView.Invoke(
					new EventHandler<TreeNodeEventArgs>(_logicalNode_FolderTreeNode_NodeStartedLoadingChildren),
					new object[] { sender, e });
			}
			else
			{
				// Drops earlier child wrappers before a reload; subfolders come back one by one
				// through NodeSubFolderAdded.
				if (Nodes != null)
				{
					Nodes.Clear();
				}
			}
		}

		private void _logicalNode_SubFolderAdded(object sender, TreeNodeEventArgs e)
		{
			if (this.TreeView.InvokeRequired)
			{
				this.TreeView.Invoke(
					new EventHandler<TreeNodeEventArgs>(_logicalNode_SubFolderAdded),
					new object[] { sender, e });
			}
			else
			{
				// Each reported subfolder gets its own wrapper, which subscribes to that child's
				// events in turn, so the visual tree grows as the logical tree loads.
				FolderTreeNode node = new FolderTreeNode(e.Node);
				this.Nodes.Add(node);
			}
		}

		private void _logicalNode_ChildNodeMetaDetailsLoaded(object sender, TreeNodeEventArgs e)
		{
		}

		private void _logicalNode_FolderTreeNode_NodeRemoved(object sender, TreeNodeEventArgs e)
		{
			if (this.Parent != null)
			{
				this.Parent.Nodes.Remove(this);
			}
		}

		private void _logicalNode_FolderTreeNode_ContentChanged(object sender, TreeNodeEventArgs e)
		{
			// A content change only drops the mosaics; unlike RefreshNode, it does not ask the
			// logical node to reload its data.
			RefreshNodeImpl(false);
		}

		public void RefreshNode()
		{
			RefreshNodeImpl(true);
		}

		private void RefreshNodeImpl(bool user)
		{
			if (user) { this._logicalNode.RefreshTreeData(); }
			// Clearing flags and images makes the next RefreshImages call show a placeholder and
			// queue new mosaics; the old bitmaps are dropped here, not disposed.
			_loadedSmall = false;
			_loadedMedium = false;
			_loadedLarge = false;
			_smallImage = null;
			_mediumImage = null;
			_largeImage = null;
			this.Refresh(false);
		}

		/// <summary>
		/// Expands a node and subnodes.
		/// </summary>
		public override void Expand()
		{
			base.Expand();
			// The state is recorded after the base call; while the folder has no
			// ExtendedFolderData yet, nothing is stored.
			ExtendedFolderData d = this.GetData(this);
			if (d != null) { d.IsExpanded = true; }
		}

		/// <summary>
		/// Collapses a node and subnodes.
		/// </summary>
		/// <param name="ignoreChildren">Indicates whether child nodes should be collapsed too.</param>
		public override void Collapse(bool ignoreChildren)
		{
			base.Collapse(ignoreChildren);
			ExtendedFolderData d = this.GetData(this);
			if (d != null) { d.IsExpanded = false; }
		}

		private ExtendedFolderData GetData(FolderTreeNode node)
		{
			return node.LogicalNode.FolderData as ExtendedFolderData;
		}

		private void PerformInvalidate()
		{
			if (this.TreeView != null)
			{
				this.TreeView.Invalidate();
			}
		}

		/// <summary>
		/// Gets the logical node associated with this node.
		/// </summary>
		public BaseFolderTreeNode LogicalNode
		{
			get
			{
				return _logicalNode;
			}
		}

		/// <summary>
		/// Disposes the mosaics this node holds alone; those also stored in the folder data stay
		/// with the folder data, which the tree view's cache shares.
		/// </summary>
		public void Dispose()
		{
			ExtendedFolderData data = _logicalNode.FolderData as ExtendedFolderData;
			if (_smallImage != null && (data == null || _smallImage != data.SmallImage))
			{
				_smallImage.Dispose();
			}
			_smallImage = null;
			if (_mediumImage != null && (data == null || _mediumImage != data.MediumImage))
			{
				_mediumImage.Dispose();
			}
			_mediumImage = null;
			if (_largeImage != null && (data == null || _largeImage != data.LargeImage))
			{
				_largeImage.Dispose();
			}
			_largeImage = null;
		}

		public System.Collections.Generic.List<string> GetFilesList(bool includeChildren)
		{
			System.Collections.Generic.List<string> s = Dranefen.General.Files.ListFilesRaw(
				this.LogicalNode.Path,
				this.LogicalNode.Patterns,
				SearchOption.TopDirectoryOnly);
			// Recursion goes through the child wrappers already in Nodes, so only subfolders the
			// tree has created so far are included, after this folder's own files.
			if (includeChildren)
			{
				foreach (FolderTreeNode node in this.Nodes)
				{
					s.AddRange(node.GetFilesList(true));
				}
			}
			return s;
		}

		internal ExtendedFolderData GetData()
		{
			return this.LogicalNode.FolderData as ExtendedFolderData;
		}
	}
}
