/*
 * Shows folder trees as rows with mosaic thumbnails, loading folders and images off the UI thread.
 * AddRoot creates a RootFolderTreeNode that loads in the background and wraps it in a
 * FolderTreeNode that mirrors it. Drawing drives the rest of the work. A row whose folder is not
 * fully loaded joins an idle list, which asks visible child folders to create their children. A
 * loaded row goes through RefreshImages, which shows a stored mosaic or a placeholder and queues a
 * build on the writer queue. The cache collection set through CacheFolder supplies folder data to
 * the nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Dranefen.General;
using Dranefen.General.Threading;
using Dranefen.Skin;
using Dranefen.Thumbnails;

namespace Dranefen.GUI
{
	/// <summary>
	/// Represents a folder tree view that loads its content asynchronously.
	/// </summary>
	public sealed class FolderTreeView : GraphicTreeView
	{
		// Fields
		private ExtendedCachedFoldersCollection _cache;
		/// <summary>
		/// Logical roots are kept alongside the visual Nodes so that Abort can stop each one's
		/// loading.
		/// </summary>
		private List<RootFolderTreeNode> _rootNodes = new List<RootFolderTreeNode>();
		// Writer
		private Dranefen.General.Threading.ThreadQueueManager _writer = new ThreadQueueManager(1);
		/// <summary>
		/// Holds rows drawn while their folder is still loading; the Update delegate set in the
		/// constructor handles them in batches.
		/// </summary>
		private OnIdleUpdateList<FolderTreeNode> _onIdleUpdateList = new OnIdleUpdateList<FolderTreeNode>();
		private string _cacheFolder = null;
		private Font _rootNodeFontName = null;
		private Font _rootNodeFontPath = null;
		private EventHandler<RootNodeLoadingFailedEventArgs> _rootNodeLoadingFailed;

		/// <summary>
		/// Creates a new instance of the FolderTreeView class.
		/// </summary>
		public FolderTreeView()
		{
			_onIdleUpdateList.Interval = 100;
			_onIdleUpdateList.Update += delegate
			{
				// Rows out of view are skipped, so children are only created for folders that can
				// be seen; logical nodes that are not ChildFolderTreeNode are left alone.
				foreach (FolderTreeNode node in _onIdleUpdateList)
				{
					if (!node.IsVisible)
					{
						continue;
					}
					if (node.LogicalNode.LoadingState != NodeLoadingState.Full &&
						node.LogicalNode is ChildFolderTreeNode)
					{
						(node.LogicalNode as ChildFolderTreeNode).PerformChildCreation();
					}
				}
			};
		}

		/// <summary>
		/// Gets or sets a cache folder used to cache this browser folder composition.
		/// </summary>
		/// <remarks>
		/// By providing this property, cache management is automatically assigned to this folder.
		/// All cache folders are thread-safe.
		/// </remarks>
		public string CacheFolder
		{
			get
			{
				return _cacheFolder;
			}
			set
			{
				_cacheFolder = value;
				// A null or empty value is only stored; any existing cache is kept.
				if (!String.IsNullOrEmpty(value))
				{
					if (!Directory.Exists(_cacheFolder))
					{
						Directory.CreateDirectory(_cacheFolder);
					}
					_cache = new ExtendedCachedFoldersCollection(value);
				}
			}
		}

		#region Node Manipulation

		internal ExtendedCachedFoldersCollection GetFoldersCollection()
		{
			// Returns null when CacheFolder has never been set to a non-empty value.
			return this._cache;
		}

		private void LoadNormalImage(FolderTreeNode node)
		{
			if (node._loadedSmall)
			{
				return;
			}
			// A 32x32 canvas with at most 1 file gives a single-thumbnail mosaic; the medium and
			// large versions use 64 with 4 and 128 with 9. A folder with no files gets the skin's
			// empty placeholder, which is not stored in the folder data.
			Bitmap image = new Bitmap(32, 32);
			LoadImage(node.LogicalNode.FolderData.Files, ref image, 1);

			if (image != null)
			{
				node._smallImage = image;
				// Keeping the bitmap in the folder data lets NodeCompletedLoadingChildren restore
				// it later without rebuilding it.
				ProduceData(node).SmallImage = node._smallImage;
			}
			else
			{
				node._smallImage = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_SmallEmpty;
			}

			node._loadedSmall = true;
			RefreshImages(node);
		}

		private void LoadMediumImage(FolderTreeNode node)
		{
			if (node._loadedMedium)
			{
				return;
			}
			Bitmap image = new Bitmap(64, 64);
			LoadImage(node.LogicalNode.FolderData.Files, ref image, 4);

			if (image != null)
			{
				node._mediumImage = image;
				ProduceData(node).MediumImage = node._mediumImage;
			}
			else
			{
				node._mediumImage = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_MediumEmpty;
			}


			node._loadedMedium = true;
			RefreshImages(node);
		}


		private void LoadLargeImage(FolderTreeNode node)
		{
			if (node._loadedLarge)
			{
				return;
			}
			Bitmap image = new Bitmap(128, 128);
			LoadImage(node.LogicalNode.FolderData.Files, ref image, 9);

			if (image != null)
			{
				node._largeImage = image;
				ProduceData(node).LargeImage = node._largeImage;
			}
			else
			{
				node._largeImage = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_LargeEmpty;
			}

			node._loadedLarge = true;
			RefreshImages(node);
		}

		private ExtendedFolderData ProduceData(FolderTreeNode node)
		{
			return node.LogicalNode.FolderData as ExtendedFolderData;
		}

		private void LoadImage(List<string> Files, ref Bitmap image, int max)
		{
			// Draws up to max thumbnails in a square grid over the skin background, inside a
			// padding frame of 3, 6 or 10 pixels chosen by canvas width. With no files, the canvas
			// is replaced by null so that callers fall back to a placeholder.
			Size imageSize = image.Size;
			int fileCount = Files.Count;


			Bitmap backgroundImage = null;
			int imagePadding = 0;
			if (imageSize.Width <= 32)
			{
				imagePadding = 3;
				backgroundImage = Skin.Skin.Skin_FolderTreeViewImageBackground_Small;
			}
			else if (imageSize.Width <= 64)
			{
				imagePadding = 6;
				backgroundImage = Skin.Skin.Skin_FolderTreeViewImageBackground_Medium;
			}
			else
			{
				imagePadding = 10;
				backgroundImage = Skin.Skin.Skin_FolderTreeViewImageBackground_Large;
			}


			imageSize.Width = imageSize.Width - (imagePadding * 2);
			imageSize.Height = imageSize.Height - (imagePadding * 2);


			//Adjust the arguments to fit our needs!
			//Specifies a maximum amount of files!
			fileCount = fileCount > max ? max : fileCount;
			// This gives the grid side as the floor of the square root of the capped count. With 4
			// files, sqrt is 2 and multiplier is 1; since 4 != 2 it becomes 2 (2x2). With 1 file,
			// 0 is raised to 1. With 5 files and max 9, the result is 2, so one file is unused.
			// With 9 files, it is 3.
			int multiplier = (int)Math.Sqrt(fileCount) - 1;
			if (fileCount != (int)Math.Sqrt(fileCount) || multiplier <= 0)
			{
				multiplier++;
			}


			//Create the Image!
			if (fileCount > 0)
			{
				using (Graphics drawer = Graphics.FromImage(image))
				{
					drawer.DrawImageUnscaled(backgroundImage, new Point(0, 0));
					for (int i = 0; i < multiplier * multiplier; i++)
					{
						// For example, a 64 canvas has 52 inner pixels, so a 2x2 grid uses
						// 26-pixel cells, and cell i=3 lands at (3%2*26+6, 3/2*26+6) = (32, 32).
						Size thumbSize = new Size(imageSize.Width / multiplier, imageSize.Height / multiplier);
						string thumbnailPath = ThumbnailsManager.GetThumbnail(Files[i], new Size(128, 128)).ThumbnailPath;
						Point thumbLocation = new Point(i % multiplier * thumbSize.Width + imagePadding,
													   i / multiplier * thumbSize.Height + imagePadding);

						// A thumbnail that fails to load or draw is skipped, and that cell keeps
						// showing the background.
						try
						{
							Bitmap thumb = ThumbnailCreator.FromFile(thumbnailPath, new ThumbnailAttributes(thumbSize, ThumbnailFitTypes.ExifThumbnailOrLazyResize), true);
							drawer.DrawImage(thumb, new Rectangle(thumbLocation, thumbSize));
							thumb.Dispose();
							thumb = null;
						}
						catch { }
					}
				}
			}
			else
			{
				image = null;
			}
		}

		private void LoadImage(QueuedThreadState e)
		{
			// Runs on the writer queue. The size is chosen from ItemHeight with the same bands as
			// RefreshImages, only when that size is still missing, and invisible rows are skipped.
			// The busy flag is cleared in every case so a later draw can queue again.
			FolderTreeNode node = ((object[])e.Parameters)[0] as FolderTreeNode;

			if (node.IsVisible)
			{
				if (base.ItemHeight <= 32 && node._smallImage == null)
				{
					LoadNormalImage(node);
				}
				else if (base.ItemHeight <= 64 && node._mediumImage == null)
				{
					LoadMediumImage(node);
				}
				else if (node._largeImage == null && node._largeImage == null)
				{
					LoadLargeImage(node);
				}
			}
			node._isLoadingImages = false;
			node.Refresh(false);
		}

		private void RefreshImages(FolderTreeNode node)
		{
			// Nothing is shown or queued until the node's folder data has finished loading.
			if (!node._hasLoadedImage)
			{
				return;
			}

			Bitmap image = null;
			if (base.ItemHeight <= 32)
			{
				image = node._smallImage;
			}
			else if (base.ItemHeight <= 64)
			{
				image = node._mediumImage;
			}
			else
			{
				image = node._largeImage;
			}

			// A present image ends the call; only a missing one leads to a placeholder and a
			// queued build.
			if (image != null)
			{
				node.Image = image;
				return;
			}
			else
			{
				if (base.ItemHeight <= 32)
				{
					node.Image = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_SmallEmpty;
				}
				else if (base.ItemHeight <= 64)
				{
					node.Image = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_MediumEmpty;
				}
				else
				{
					node.Image = Dranefen.Skin.Skin.Skin_FolderTreeViewImageBackground_LargeEmpty;
				}
			}
			// The flag keeps repeated draws from queuing several builds for one node; LoadImage
			// clears it.
			if (!node._isLoadingImages)
			{
				node._isLoadingImages = true;
				_writer.EnqueueThread(new QueuedThreadStart(LoadImage), node);
			}
		}

		public void AddRoot(string root, string[] patterns, int maxLoadingDepth, bool loadAll)
		{
			// lock(this) serialises changes to _rootNodes with RemoveRoot, ClearRoots and Abort.
			lock (this)
			{
				RootFolderTreeNode rootNode = null;
				rootNode = new RootFolderTreeNode(root, patterns, ThreadPriority.BelowNormal);
				rootNode.NodeLoadingFailed += new EventHandler<TreeNodeFailureEventArgs>(RootNode_NodeLoadingFailed);
				rootNode.MaxLoadingDepth = maxLoadingDepth;
				rootNode.LoadEmptyFolders = loadAll;
				_rootNodes.Add(rootNode);
				FolderTreeNode node = new FolderTreeNode(rootNode);
				this.Nodes.Add(node);
				// Roots may show images at once, while child nodes wait for
				// NodeCompletedLoadingChildren.
				node._hasLoadedImage = true;
				// Loading starts only after the wrapper is in Nodes, so its handlers find a
				// TreeView to invoke on.
				rootNode.BeginLoading();
			}
		}

		private void RootNode_NodeLoadingFailed(object sender, TreeNodeFailureEventArgs e)
		{
			RootFolderTreeNode node = e.Node as RootFolderTreeNode;
			// The failed root is removed before subscribers are told, so a handler sees the tree
			// without it.
			RemoveRoot(node.Path);
			OnRootsFailedToLoad(this, new RootNodeLoadingFailedEventArgs(node, e.Error));
		}

		public void RemoveRoot(string root)
		{
			lock (this)
			{
				DirectoryInfo rootInfo = new DirectoryInfo(root);
				foreach (FolderTreeNode node in this.Nodes)
				{
					// Both paths are normalised to full paths by DirectoryInfo, so relative and
					// absolute spellings of one folder match.
					if (new DirectoryInfo(node.LogicalNode.Path).FullName == rootInfo.FullName)
					{
						this.Nodes.Remove(node);
						_rootNodes.Remove(node.LogicalNode as RootFolderTreeNode);
						// Returning right after Remove ends the enumeration of the collection just
						// changed; only the first match is removed.
						return;
					}
				}
			}
		}

		public void ClearRoots()
		{
			lock (this)
			{
				_rootNodes.Clear();
				this.Nodes.Clear();
			}
		}

		public void Abort()
		{
			lock (this)
			{
				// Stops root loading, queued image builds and idle child creation; the rows stay
				// in place.
				foreach (RootFolderTreeNode rootNode in _rootNodes)
				{
					rootNode.AbortLoading();
				}
				this._writer.Abort(AbortMethods.AbortAllThreads, true);
				this._onIdleUpdateList.Cancel();
			}
		}

		public List<string> GetRoots()
		{
			List<string> roots = new List<string>();
			foreach (FolderTreeNode node in this.Nodes)
			{
				roots.Add(node.LogicalNode.Path);
			}
			return roots;
		}

		public List<string> GetFilesList()
		{
			List<string> files = new List<string>();
			foreach (FolderTreeNode node in this.Nodes)
			{
				files.AddRange(node.GetFilesList(true));
			}
			return files;
		}

		public List<string> GetSelectionFilesList()
		{
			List<string> files = new List<string>();
			// Each selected node adds its whole subtree, so a selected folder inside another
			// selected folder adds its files twice.
			foreach (FolderTreeNode node in this.Selection)
			{
				files.AddRange(node.GetFilesList(true));
			}
			return files;
		}

		public void FlushCacheChanges()
		{
			this._cache.Done();
		}

		public void CompactCacheFolder()
		{
			this._cache.ClearRedundant();
		}

		public event EventHandler<RootNodeLoadingFailedEventArgs> RootsFailedToLoad
		{
			add
			{
				_rootNodeLoadingFailed += value;
			}
			remove
			{
				_rootNodeLoadingFailed -= value;
			}
		}

		private void OnRootsFailedToLoad(object sender, RootNodeLoadingFailedEventArgs e)
		{
			if (_rootNodeLoadingFailed != null)
			{
				_rootNodeLoadingFailed(sender, e);
			}
		}

		private delegate void ErrorCallback(string message, Exception ex);
		#endregion

		#region Drawing

		protected override void Dispose(bool disposing)
		{
			// Background work is stopped before the base control is disposed.
			this.Abort();
			this._writer.Abort(AbortMethods.AbortAllThreads, true);
			this._onIdleUpdateList.Cancel();

			base.Dispose(disposing);
		}
		
		

		protected override void OnDrawNode(GraphicTreeDrawNodeEventArgs e)
		{
			
			FolderTreeNode node = e.Node as FolderTreeNode;

			// Drawing triggers the work: unloaded rows wait in the idle list, and loaded rows get
			// their mosaics refreshed.
			if (node.LogicalNode.LoadingState != NodeLoadingState.Full)
			{
				if (!this._onIdleUpdateList.Contains(node))
				{
					this._onIdleUpdateList.Add(node);
				}
			}
			else
			{
				RefreshImages(node);
			}

			//Draw load icon if any childs!
			if (node.LogicalNode.LoadingState != NodeLoadingState.Full || node._isLoadingImages)
			{
				// A square busy icon, as wide as the row is high, is drawn at the row's left edge
				// before the base drawing, while folders or images are still loading.
				e.Graphics.DrawImage(Skin.Skin.Skin_ImagesFolderTreeView_ProcessingSubFolders,
									 new Rectangle(e.Bounds.X,
												   e.Bounds.Y,
												   e.Bounds.Height,
												   e.Bounds.Height));
			}
			base.OnDrawNode(e);
		}

		protected override void OnShowNodeToolTip(GraphicTreeNode node)
		{
			FolderTreeNode n = node as FolderTreeNode;

			NodesToolTip.SetToolTip(this, n.LogicalNode.Path);

		}

		protected override void OnDrawNodeText(GraphicTreeNode node, PaintEventArgs e, Color foreColor, System.Drawing.Rectangle textBox)
		{
			// Top-level rows (whose parent is the tree's root) show two lines: the folder name in
			// the top half, bottom-aligned, at 1.1 times the control font, and the full path in
			// the bottom half at 0.8 times. Both fonts are made on first use and then reused.
			if (node.Parent.IsRoot)
			{
				if (this._rootNodeFontName == null)
				{
					this._rootNodeFontName = new Font(this.Font.FontFamily, this.Font.Size * 1.1f);
				}
				if (this._rootNodeFontPath == null)
				{
					this._rootNodeFontPath = new Font(node.Font == null ? this.Font.FontFamily : node.Font.FontFamily, this.Font.Size * 0.8f);
				}

				FolderTreeNode n = node as FolderTreeNode;

				TextFormatFlags flags = TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;
				Rectangle r1 = new Rectangle(
					textBox.X,
					textBox.Y,
					this.Width - textBox.X - SystemInformation.VerticalScrollBarWidth,
					textBox.Height / 2
					);
				Rectangle r2 = new Rectangle(
					textBox.X,
					textBox.Y + textBox.Height / 2,
					this.Width - textBox.X - SystemInformation.VerticalScrollBarWidth,
					textBox.Height / 2
					);
				TextRenderer.DrawText(e.Graphics, node.Text, _rootNodeFontName, r1, foreColor, flags);

				// This reads as (flags & ~Bottom) | Default, so bottom alignment is dropped and
				// the path sits at the top of its half.
				flags = flags & ~TextFormatFlags.Bottom | TextFormatFlags.Default;
				TextRenderer.DrawText(e.Graphics, n.LogicalNode.Path, _rootNodeFontPath, r2, foreColor, flags);
			}
			else
			{
				base.OnDrawNodeText(node, e, foreColor, textBox);
			}
		}

		protected override Size GetNodeTextBoxSize(GraphicTreeNode node, Graphics g)
		{
			// The two-line width applies only once OnDrawNodeText has created the fonts; until the
			// first top-level row is drawn, the base size is used. The width is the wider of name
			// and path.
			if (node.Parent.IsRoot &&
				this._rootNodeFontName != null &&
				this._rootNodeFontPath != null)
			{
				FolderTreeNode n = node as FolderTreeNode;
				int wn = TextRenderer.MeasureText(g, node.Text, this._rootNodeFontName).Width;
				int wp = TextRenderer.MeasureText(g, n.LogicalNode.Path, this._rootNodeFontPath).Width;
				return new Size(Math.Max(wn, wp), this.ItemHeight);
			}
			else
			{
				return base.GetNodeTextBoxSize(node, g);
			}
		}

		#endregion
	}

}
