using System;

namespace Dranefen.GUI
{
	/// <summary>
	/// Instance of this class is passed to RootNodeLoadingFailed event
	/// </summary>
	public sealed class RootNodeLoadingFailedEventArgs : EventArgs
	{
		/// <summary>
		/// Both values are set only in the constructor and exposed read-only, so handlers all see
		/// the same root and error.
		/// </summary>
		private RootFolderTreeNode _root;
		private Exception _error;

		/// <summary>
		/// Creates instance of event arguments class
		/// </summary>
		/// <param name="root">root where build failed</param>
		/// <param name="error">build error</param>
		public RootNodeLoadingFailedEventArgs(RootFolderTreeNode root, Exception error)
		{
			_root = root;
			_error = error;
		}
    
		/// <summary>
		/// Build error
		/// </summary>
		public Exception Error { get{ return _error; }}
		
		/// <summary>
		/// Root where build failed
		/// </summary>
		public RootFolderTreeNode Root { get{ return _root;}}
	}
}
