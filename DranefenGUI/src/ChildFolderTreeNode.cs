using System.Threading;

namespace Dranefen.GUI
{
	public sealed class ChildFolderTreeNode : BaseFolderTreeNode
	{
		#region Initialisation

		/// <summary>
		/// New child node with root node and parent node of tree, and file name with path. 
		/// </summary>
		public ChildFolderTreeNode(RootFolderTreeNode rootFolder, BaseFolderTreeNode parentFolder, string path, string[] patterns)
			: base(path, patterns)
		{
			this.rootFolder = rootFolder;
			this.parentFolder = parentFolder;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the root node.
		/// </summary>
		internal RootFolderTreeNode GetRootFolder()
		{
			return rootFolder;
		}

		/// <summary>
		/// Gets the parent folder node (which has to be the node this instance is a child of).
		/// </summary>
		internal BaseFolderTreeNode GetParentFolder()
		{
			return parentFolder;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the children of this instance in its own thread. That way the main thread isn't blocked.
		/// To avoid collisions the LoadingState of the root node is set accordingly.
		/// </summary>
		internal void PerformChildCreation()
		{
			// if in stage for starting childnodes loading, set state indicator and start thread for creating subdirectories
			bool create = false;
			lock(this)
			{
				// Only the first caller moving from ClosestChildrenLoaded starts loading; the lock
				// stops two threads from both starting.
				if (LoadingState == NodeLoadingState.ClosestChildrenLoaded)
				{
					LoadingState = NodeLoadingState.StartedLoadingChildren;
					create = true;
				}
			}
	
			if (create)
			{
				// Stops any earlier loader for this node and for its children before a new one is
				// started.
				AbortChildCreation();
				createThread = new Thread((arg) =>
				                          	{
				                          		object[] param = arg as object[];
				                          		CreateChildren(param[0] as ChildFolderTreeNode, (int) param[1]);
				                          	});
				createThread.Priority = rootFolder.LoadingPriority;
				// Depth is read here on the calling thread and handed to the worker with the node.
				createThread.Start(new object[] {this, Depth});
			}
		}

		/// <summary>
		/// Aborts the creation of the children that has possibly been started by PerformChildCreation,
		/// and the child creation of all existing child nodes as well.
		/// This function is used when PerformChildCreation is started a second time while the last
		/// CreateChildren function has not finished yet.
		/// </summary>
		internal void AbortChildCreation()
		{
			if (createThread != null)
			{
				// Thread.Abort raises ThreadAbortException in the worker; Join then waits up to 3
				// seconds and carries on even if it has not ended.
				createThread.Abort();
				createThread.Join(3000);
				createThread = null;
			}
			// Locks this node while walking ChildNodes so the loop runs under the same lock used
			// above; each child then aborts its own loader recursively.
			lock (this)
			{
				if (ChildNodes != null)
				{
					foreach (var node in ChildNodes)
					{
						node.AbortChildCreation();
					}
				}
			}
		}

		#endregion

		#region Data

		private RootFolderTreeNode rootFolder;
		private BaseFolderTreeNode parentFolder;
		private Thread createThread;

		#endregion
	}
}
