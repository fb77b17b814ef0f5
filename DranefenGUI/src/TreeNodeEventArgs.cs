/*
 * Event argument types that carry a folder tree node and, for failures, the exception raised while
 * handling that node.
 */
using System;

namespace Dranefen.GUI {
	public class TreeNodeEventArgs : EventArgs
	{
		private BaseFolderTreeNode node;
		public TreeNodeEventArgs(BaseFolderTreeNode node)
		{
			this.node = node;
		}
		
		public BaseFolderTreeNode Node {
			get { return node; }
		}
	}
	
	public sealed class TreeNodeFailureEventArgs : TreeNodeEventArgs {
		/// <summary>
		/// Holds its own reference to the node, which the new Node property returns in place of the
		/// base class field.
		/// </summary>
		private BaseFolderTreeNode node;
		private Exception error;
		
		public TreeNodeFailureEventArgs(BaseFolderTreeNode node, Exception error) : base(node) {
			this.node = node;
			this.error = error;
		}
		
		public new BaseFolderTreeNode Node {
			get { return node; }
		}
		
		public Exception Error {
			get { return error; }
		}
	}
}
