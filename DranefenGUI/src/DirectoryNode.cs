using System.Windows.Forms;

using System.IO;



namespace Dranefen.GUI

{

	/// <summary>Tree node which represents a directory.</summary>

	public sealed class DirectoryNode : TreeNode

	{

		/// <summary>Creates a directory node.</summary>

		/// <param name="info">The directory information object.</param>

		public DirectoryNode(DirectoryInfo info)

		{

			this.info = info;

			this.Text = info.Name;

			try

			{

				// The placeholder child makes the tree show an expand mark without loading the
				// subdirectories now. Errors such as access being denied leave the node without
				// children.
				if (info.GetDirectories().Length > 0)

					this.Nodes.Add(new TempDirectoryNode());

			}

			catch{}

		}



		#region Properties



		/// <summary>Gets the directory information object.</summary>

		public DirectoryInfo Info

		{

      get { return this.info; }

    }



		/// <summary>Gets a boolean value indicating whether the node has no child node or just one temporary node.</summary>

		public bool IsEmpty

		{

			get

			{

				// A lone placeholder means the children were never loaded. It counts as empty,
				// just like a node with no children at all.
				if (this.Nodes.Count == 1 && Nodes[0] is TempDirectoryNode)

					return true;

				if (this.Nodes.Count == 0)

					return true;

				return false;

			}

		}



		#endregion



		#region Methods



		/// <summary>Removes the temporary node if present.</summary>

		public void ClearTempNodes()

		{

			// The placeholder is removed only when it is the sole child, so real children that are
			// already loaded stay in place.
			if (this.Nodes.Count == 1 && Nodes[0] is TempDirectoryNode)

				this.Nodes.Clear();

		}



		#endregion



		#region Fields



		/// <summary>Directory information object.</summary>

		private DirectoryInfo info;



		#endregion

	}



	/// <summary>Event data that refers to a directory node.</summary>

	public sealed class DirectoryNodeEventArgs : System.EventArgs

	{

		/// <summary>Creates the event data.</summary>

		/// <param name="node">The directory node.</param>

		public DirectoryNodeEventArgs(DirectoryNode node)

		{

			this.node = node;

		}



		/// <summary>Gets the directory node.</summary>

		public DirectoryNode Node

		{

      get { return this.node; }

    }



		/// <summary>Directory node.</summary>

		private DirectoryNode node;

	}



	/// <summary>Mouse click event data that refers to a directory node.</summary>

	public sealed class DirectoryNodeMouseClickEventArgs : MouseEventArgs

	{

		/// <summary>Creates the event data.</summary>

		/// <param name="node">The directory node.</param>

		/// <param name="button">The mouse button pressed.</param>

		/// <param name="clicks">The number of clicks.</param>

		/// <param name="x">The x coordinate.</param>

		/// <param name="y">The y coordinate.</param>

		/// <param name="delta">The wheel delta.</param>

		public DirectoryNodeMouseClickEventArgs(DirectoryNode node, MouseButtons button, int clicks, int x, int y, int delta)

			: base(button, clicks, x, y, delta)

		{

			this.node = node;

		}



		/// <summary>Gets the directory node.</summary>

		public DirectoryNode Node

		{

      get { return this.node; }

    }



		/// <summary>Directory node.</summary>

		private DirectoryNode node;

	}

}
