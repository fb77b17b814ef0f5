using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Dranefen.GUI
{
	/// <summary>
	/// A node in a tree of files and folders that belong logically/physically to
	/// a given root folder. The node may have zero or many child nodes.
	/// </summary>
	public abstract class BaseFolderTreeNode
	{
		// All file search patterns within this node
		private string[] patterns;

		// The absolute path of this node
		private string path;

		// Tracks whether the node has been loaded or not
		private NodeLoadingState loadingState;

		// How many levels deep in tree this node has been loaded - used to determine whether
		// child should be loaded before/not loaded at all
		private int depth;

		// Holds all the meta details about this node (name, sub folders, files etc.)
		private FolderData folderData;

		// List of child folders that host subfolders of their own and/or files to be "found"
		private List<ChildFolderTreeNode> childNodes = new List<ChildFolderTreeNode>();

		/// <summary>
		/// Initializes a new instance of <see cref="BaseFolderTreeNode"/> class.
		/// </summary>
		/// <param name="path">The full path of where this node represents.</param>
		/// <param name="patterns">The file search patterns to find files with (allowing multiple wildcards too).</param>
		public BaseFolderTreeNode(string path, string[] patterns)
		{
			this.path = path;
			this.patterns = patterns;
		}


		#region Properties

		/// <summary>
		/// Gets an array of search patterns to be used when searching for files. Supports multiple
		/// wildcards e.g. '*' and '?'.
		/// </summary>
		public string[] Patterns
		{
			get { return this.patterns; }
		}


		/// <summary>
		/// Gets the corresponding file system path for this node.
		/// </summary>
		public string Path
		{
			get { return this.path; }
		}


		/// <summary>
		/// Gets or sets the current loading state of this node.
		/// </summary>
		public NodeLoadingState LoadingState
		{
			get { return this.loadingState; }
			protected set { this.loadingState = value; }
		}


		/// <summary>
		/// Gets the current list of child nodes contained within this node. Be sure
		/// to only call within thread safe blocks.
		/// </summary>
		public List<ChildFolderTreeNode> ChildNodes
		{
			// Callers that enumerate or change this list should lock on the owning node, as the
			// loading code does.
			get { return this.childNodes; }
			protected set { this.childNodes = value; }
		}


		/// <summary>
		/// Gets or sets how many levels deep in the tree this node is positioned at.
		/// </summary>
		public int Depth
		{
			get { return this.depth; }
			protected set { this.depth = value; }
		}


		/// <summary>
		/// Gets the meta details for this node.
		/// </summary>
		public FolderData FolderData
		{
			get { return this.folderData; }
		}


		/// <summary>
		/// Sets the <see cref="FolderData"/> object associated with this node.
		/// </summary>
		/// <param name="folderData">The folder meta data object to set.</param>
		internal void SetFolderData(FolderData folderData)
		{
			// This is internal so that only the loading code sets the data. LoadNodeDetails treats
			// a null value as a failed load.
			this.folderData = folderData;
		}

		#endregion


		#region Methods

		/// <summary>
		/// Removes this node and possibly all its children.
		/// </summary>
		protected void Remove(bool removedChildren)
		{
			// A child node removes itself from its parent's ChildNodes list. The root has no
			// parent list to leave.
			lock (this) {
				// Remove this node from its parent (only if it's a child node)
				if (this is ChildFolderTreeNode) {
					((this as ChildFolderTreeNode).GetParentFolder() as BaseFolderTreeNode).ChildNodes.Remove(this as ChildFolderTreeNode);
				}

				// Remove all children if requested
				if (removedChildren) {
					foreach (ChildFolderTreeNode node in ChildNodes.ToArray()) {
						node.Remove(true);
					}
				}
			}

			// Indicate this node has been removed
			OnNodeRemoved(this, new TreeNodeEventArgs(this));
		}


		/// <summary>
		/// Refreshes all nodes recursively - but only when certain conditions [DateTime and existing] are met.
		/// </summary>
		/// <param name="startNode">The node to start refreshing from (typically the root of the tree)</param>
		protected void RefreshNode(BaseFolderTreeNode startNode)
		{
			// Only refresh if the folder was written to since its data was loaded
			DirectoryInfo folderInfo = null;
			if (Directory.Exists(startNode.Path)) {
				folderInfo = new DirectoryInfo(startNode.Path);
			}

			// Nodes without FolderData are neither reloaded nor descended into. When the folder no
			// longer exists, folderInfo is null and the else branch runs, so only its children are
			// checked.
			if (startNode.FolderData != null) {
				// Check if Data has changed
				if (folderInfo != null && folderInfo.LastWriteTime != startNode.FolderData.LastSavedWriteTime) {
					// Load child node meta details (e.g. files)
					if (startNode.LoadNodeDetails(startNode)) {
						// Create all possible children and indicate that data has changed
						// No need to clear the child nodes first since this is performed within CreateChildren()
						startNode.CreateChildren(startNode, startNode.Depth);
						// CreateChildren clears and rebuilds all children of the changed node. The
						// unchanged subtrees below it are loaded again rather than refreshed.
						startNode.OnContentChanged(this, new TreeNodeEventArgs(startNode));
					}
				} else {
					// An unchanged folder still needs its children checked, because writes inside
					// deeper sub folders do not change the parent's LastWriteTime.
					lock (this) {
						// Already up-to-date, so process any child nodes
						foreach (ChildFolderTreeNode childNode in startNode.ChildNodes) {
							// This enumerates ChildNodes, so no other code may add or remove
							// children of this node until the loop ends.
							childNode.RefreshNode(childNode);
						}
					}
				}
			}
		}


		/// <summary>
		/// Checks the existence of folders matching the specified search pattern(s).
		/// Child nodes are not added unless they have files contained in them,
		/// or empty folders are to be loaded.
		/// </summary>
		/// <param name="currentParent">The node considered the parent of the node currently being processed.</param>
		/// <param name="baseDepth">
		///		The depth this call of CreateChildren began in the tree. Used to determine
		///		how much to load before stopping.
		/// </param>
		protected void CreateChildren(BaseFolderTreeNode currentParent, int baseDepth)
		{
			// Indicate activity so the GUI can know about it
			OnStartedLoadingChildren(this, new TreeNodeEventArgs(this));

			// Clearing nodes before new load attempt
			lock (this) {
				// Clearing before loading means a repeated call replaces the children instead of
				// adding duplicates. Listeners of StartedLoadingChildren can see an empty list at
				// this point.
				ChildNodes.Clear();
			}

			// Enumerate each sub folder and create tree node for it
			foreach (string subFolder in FolderData.SubFolders) {
				// Create child node
				RootFolderTreeNode root = (currentParent is RootFolderTreeNode) ? (currentParent as RootFolderTreeNode) : ((currentParent as ChildFolderTreeNode).GetRootFolder() as RootFolderTreeNode);
				// When a folder without files is skipped, its own sub folders are created with the
				// same currentParent, so they attach to the nearest kept ancestor and the tree
				// skips that level. The root is found either directly or through TopParent, and
				// its LoadEmptyFolders and MaxLoadingDepth settings apply to every node below it.
				// The same Patterns array is handed to every child.
				ChildFolderTreeNode childNode = new ChildFolderTreeNode(root, currentParent, subFolder, Patterns);

				// Try to load folder and files
				childNode.Depth = currentParent.Depth + 1;
				// The details are loaded through currentParent, so the RequestingChildNodeDetails
				// and ChildNodeMetaDetailsLoaded handlers of the parent are raised. A failure
				// raises NodeLoadingFailed on the child instead.
				bool result = currentParent.LoadNodeDetails(childNode);

				// A true result already implies FolderData was set. The extra null check keeps the
				// Files access below from failing.
				if (result && childNode.FolderData != null) {
					// Only process further if the sub folder has files or loadEmptyFolders is true
					if (childNode.FolderData.Files.Count > 0 || root.LoadEmptyFolders) {
						// Add childnode
						lock (currentParent) {
							// The lock is on currentParent rather than this, because after skipped
							// folders the list being changed can belong to an ancestor.
							currentParent.ChildNodes.Add(childNode);
						}

						// Indicate the created node (and the name of the folder)
						currentParent.OnNodeSubFolderAdded(this, new TreeNodeEventArgs(childNode));

						// Check sub folders if we can go beyond current depth
						if ((childNode.Depth - baseDepth) < root.MaxLoadingDepth) {
							// Load info etc. for this node (at child level now)
							childNode.LoadingState = NodeLoadingState.Full;
							// baseDepth stays fixed through the whole recursion, so the depth
							// limit is measured from the node where loading began, not from each
							// child. For example, with a start depth of 0 and MaxLoadingDepth 2, a
							// child at depth 1 (1 - 0 < 2) loads its own children, but a
							// grandchild at depth 2 stops here.
							childNode.CreateChildren(childNode, baseDepth);
						} else {
							// Indicate that all children should have been loaded (at least the closest ones)
							childNode.LoadingState = NodeLoadingState.ClosestChildrenLoaded;
							// Nodes at the depth limit still have their own FolderData and are in
							// the tree, but their sub folders have not been turned into nodes yet.
							childNode.OnNodeLoadedClosestChildren(this, new TreeNodeEventArgs(childNode));
						}
					} else {
						// No files in it, so go on to this candidates sub folders
						childNode.CreateChildren(currentParent, baseDepth);
					}
				}

				// Clean up memory
				childNode = null;
			}

			// Loaded all about this node and created all possible children
			LoadingState = NodeLoadingState.Full;
			// This is raised once per CreateChildren call, after all nested calls have finished,
			// so it marks the end of the whole subtree below this node.
			OnNodeCompletedLoadingChildren(this, new TreeNodeEventArgs(this));
		}


		/// <summary>
		/// Refreshes this node so new/updated folder contents are displayed. Nodes whose
		/// content has not changed will not be updated.
		/// </summary>
		internal void RefreshTreeData()
		{
			// Refreshing starts at this node and only reaches nodes whose parents have FolderData.
			RefreshNode(this);
		}


		/// <summary>
		/// Loads the meta details of the given node.
		/// </summary>
		/// <param name="node">The node whose meta details are loaded.</param>
		internal bool LoadNodeDetails(BaseFolderTreeNode node)
		{
			// Every exception is caught here, so a folder that cannot be read fails only itself.
			// The caller gets false and loading of its siblings continues.
			try
			{
				// Indicate request for child node details (meta) and allow setting via client coder
				FolderDataEventArgs eventArgs = new FolderDataEventArgs(node);
				// A handler may supply FolderData itself. In that case Directory.Exists is not
				// checked and the folder is not read from disk.
				OnRequestingChildNodeDetails(this, eventArgs);

				if (eventArgs.FolderData != null) {
					// Client side set the data
					node.SetFolderData(eventArgs.FolderData);
				} else {
					// Load the meta data of the node now
					if (Directory.Exists(node.Path)) {
						node.SetFolderData(new FolderData(node.Path, node.Patterns));
					}
				}

				// Check again - we may have tried to load folder data but failed
				if (node.FolderData != null) {
					// The current node is considered fully loaded (not child nodes though!)
					if (node.LoadingState < NodeLoadingState.MetaOnly) {
						node.LoadingState = NodeLoadingState.MetaOnly;
						OnChildNodeMetaDetailsLoaded(this, new TreeNodeEventArgs(node));
					}
				} else {
					// A missing folder, or a handler that supplied nothing, ends up here. Throwing
					// sends the failure through the same catch and event as a real exception.
					throw new Exception(Strings.Loading_Failed_No_Data_Returned);
				}

				return true;
			}
			catch (ThreadAbortException) { }
			catch (Exception exc) {
				// Wrap-up of this check only, so don't let the
				// exception throw any further up - ie indicate process part failed
				node.OnNodeLoadingFailed(this, new TreeNodeFailureEventArgs(node, exc));
			}

			// This is reached only after a caught exception. A ThreadAbortException is raised
			// again by the runtime when its catch block ends, so it does not return false.
			return false;
		}



		#region Events - Removed

		/// <summary>
		/// This event is fired when one or more nodes has been removed.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> NodeRemoved;


		/// <summary>
		/// Raises the <see cref="NodeRemoved"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected void OnNodeRemoved(object sender, TreeNodeEventArgs e)
		{
			// Raising the event does nothing when no handler is attached. The same pattern is used
			// for every event below.
			if (this.NodeRemoved != null) {
				this.NodeRemoved(sender, e);
			}
		}

		#endregion


		#region Events - ContentChanged

		/// <summary>
		/// This event is fired when any/all of the node(s) content has updated.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> ContentChanged;


		/// <summary>
		/// Raises the <see cref="ContentChanged"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected void OnContentChanged(object sender, TreeNodeEventArgs e)
		{
			if (this.ContentChanged != null) {
				this.ContentChanged(sender, e);
			}
		}

		#endregion


		#region Events - StartedLoadingChildren

		/// <summary>
		/// This event indicates the processing of child nodes has begun.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> StartedLoadingChildren;


		/// <summary>
		/// Raises the <see cref="StartedLoadingChildren"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected virtual void OnStartedLoadingChildren(object sender, TreeNodeEventArgs e)
		{
			if (this.StartedLoadingChildren != null) {
				this.StartedLoadingChildren(sender, e);
			}
		}

		#endregion


		#region Events - ChildNodeMetaDetailsLoaded

		/// <summary>
		/// This event indicates that child node(s) meta details have loaded.
		/// </summary>
		/// <remarks>
		/// This event occurs for each child node as it is processed.
		/// </remarks>
		public event EventHandler<TreeNodeEventArgs> ChildNodeMetaDetailsLoaded;


		/// <summary>
		/// Raises the <see cref="ChildNodeMetaDetailsLoaded"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected virtual void OnChildNodeMetaDetailsLoaded(object sender, TreeNodeEventArgs e)
		{
			if (this.ChildNodeMetaDetailsLoaded != null) {
				this.ChildNodeMetaDetailsLoaded(sender, e);
			}
		}

		#endregion


		#region Events - NodeLoadedClosestChildren

		/// <summary>
		/// This event indicates some or all children have finished loading. The 'closest' depths have
		/// been loaded, in the case where the max load depth is lower than the end of the tree.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> NodeLoadedClosestChildren;


		/// <summary>
		/// Raises the <see cref="NodeLoadedClosestChildren"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected virtual void OnNodeLoadedClosestChildren(object sender, TreeNodeEventArgs e)
		{
			if (this.NodeLoadedClosestChildren != null) {
				this.NodeLoadedClosestChildren(sender, e);
			}
		}

		#endregion


		#region Events - NodeCompletedLoadingChildren

		/// <summary>
		/// This event indicates some or all children have finished loading.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> NodeCompletedLoadingChildren;


		/// <summary>
		/// Raises the <see cref="NodeCompletedLoadingChildren"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected virtual void OnNodeCompletedLoadingChildren(object sender, TreeNodeEventArgs e)
		{
			if (this.NodeCompletedLoadingChildren != null) {
				this.NodeCompletedLoadingChildren(sender, e);
			}
		}

		#endregion


		#region Events - NodeSubFolderAdded

		/// <summary>
		/// This event indicates a sub folder node has been found and added.
		/// </summary>
		public event EventHandler<TreeNodeEventArgs> NodeSubFolderAdded;


		/// <summary>
		/// Raises the <see cref="NodeSubFolderAdded"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeEventArgs"/> object containing the event data.</param>
		protected virtual void OnNodeSubFolderAdded(object sender, TreeNodeEventArgs e)
		{
			if (this.NodeSubFolderAdded != null) {
				this.NodeSubFolderAdded(sender, e);
			}
		}

		#endregion


		#region Events - RequestingChildNodeDetails

		/// <summary>
		/// This event is fired when a child node is about to retrieve its meta-details [FolderData].
		/// </summary>
		public event EventHandler<FolderDataEventArgs> RequestingChildNodeDetails;


		/// <summary>
		/// Raises the <see cref="RequestingChildNodeDetails"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="FolderDataEventArgs"/> object containing the event data.</param>
		protected virtual void OnRequestingChildNodeDetails(object sender, FolderDataEventArgs e)
		{
			if (this.RequestingChildNodeDetails != null) {
				this.RequestingChildNodeDetails(sender, e);
			}
		}

		#endregion


		#region Events - NodeLoadingFailed

		/// <summary>
		/// This event is fired when a node - of any kind, fails to load. 
		/// Exceptions are wrapped and don't propagate higher than the BaseFolderTreeNode
		/// class.
		/// </summary>
		public event EventHandler<TreeNodeFailureEventArgs> NodeLoadingFailed;


		/// <summary>
		/// Raises the <see cref="NodeLoadingFailed"/> event.
		/// </summary>
		/// <param name="sender">The object that raised the event (usually 'this').</param>
		/// <param name="e">The <see cref="TreeNodeFailureEventArgs"/> object containing the event data.</param>
		private void OnNodeLoadingFailed(object sender, TreeNodeFailureEventArgs e)
		{
			// This is private and is always raised on the node that failed. Subscribers must
			// therefore attach to each node whose failures they want to hear about.
			if (this.NodeLoadingFailed != null) {
				this.NodeLoadingFailed(sender, e);
			}
		}

		#endregion

		#endregion
	}
}
