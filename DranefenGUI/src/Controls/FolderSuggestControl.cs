/*
 * Searches every logical drive, after any library folders from Win7Libraries.GetLibraries, for
 * folders whose last name segment contains the typed text and that hold a file with one of
 * Extensions.CommonFormatExtensions, reporting each match as it is found. Typing restarts a
 * one-shot timer. When the timer fires, a dedicated thread loads the folder cache if needed,
 * raises SearchStarted, walks each drive breadth-first through SearchFolders, then raises
 * SearchFinished and resets the busy cursor on the UI thread. The cache of subfolder lists and
 * per-folder file checks is kept across searches and is written back only by Unload.
 */
namespace Dranefen.GUI.Controls
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Threading;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Collections.Generic;

	using Dranefen.General;
	using Dranefen.General.Imaging;


	public class FolderSuggestControl : UserControl
	{
		/// <summary>
		/// FindFirstFileEx and FindNextFile report these self and parent entries; both scan loops
		/// skip them.
		/// </summary>
		private const string CurrentDirectoryEntry = ".";
		private const string ParentDirectoryEntry = "..";
		private const uint FILE_ATTRIBUTE_DIRECTORY = 0x10;
		/// <summary>
		/// Passed as the additional-flags argument of every FindFirstFileEx call in this class.
		/// </summary>
		private const int ExtLargeFetchFlags = 2;

		private string placeHolder = "Type a folder name here to search...";
		private Color placeholderColor = Color.DimGray;

		/// <summary>
		/// Read once in the constructor, so a drive attached later is not searched by this control.
		/// </summary>
		private string[] logicalDrives = null;
		private System.Threading.Timer searchTimer = null;
		private System.Threading.Thread searchThread = null;

		/// <summary>
		/// True from StartSearch until ResetSearchState; the key and clear handlers only stop a
		/// search while it is set.
		/// </summary>
		private bool isSearching = false;
		private string cachePath = null;
		/// <summary>
		/// Created by the first search thread and kept for the control's lifetime; its entries hold
		/// subfolder lists and file-check flags that later searches reuse.
		/// </summary>
		private FolderCacheCollection cache = null;
		/// <summary>
		/// Folders already reported in the current search, cleared at each start, so a folder
		/// reached twice (from a library and from its drive) is reported once.
		/// </summary>
		private Dictionary<string, bool> foundFolders = new Dictionary<string, bool>();
		/// <summary>
		/// Full paths that are never descended into; only the keys are used.
		/// </summary>
		private Dictionary<string, bool> systemFolders = null;

		private IContainer components = null;
		private TextBox textBox1; 
		private SimplePanel simplePanel1; 
		private Label label1;
		private FolderSuggestResultsList resultsList;


		public FolderSuggestControl()
		{
			InitializeComponent();
			InitializeSystemFolders();
			InitializeLogicalDrives();
			InitializePlaceHolder();
			
			this.Disposed += new EventHandler(FolderSearch_Disposed);
		}


		public FolderSuggestResultsList ResultsList
		{
			get { return resultsList; }
			set { resultsList = value; }
		}


		/// <summary>
		/// Started, FolderFound and Finished are raised on the search thread, so handlers that
		/// touch controls must marshal to the UI thread; SearchStopped is raised on the caller's
		/// thread.
		/// </summary>
		public event EventHandler<FolderSearchStartedEventArgs> SearchStarted;
		public event EventHandler SearchStopped;
		public event EventHandler<FolderSearchFinishedEventArgs> SearchFinished;
		public event EventHandler<FolderSuggestEventArgs> FolderFound;


		protected void OnSearchStarted(object sender, FolderSearchStartedEventArgs e)
		{
			if (SearchStarted != null)
			{
				SearchStarted(sender, e);
			}
		}


		protected void OnSearchFinished(object sender, FolderSearchFinishedEventArgs e)
		{
			if (SearchFinished != null)
			{
				SearchFinished(sender, e);
			}
		}


		protected void OnSearchStopped(object sender, EventArgs e)
		{
			if (SearchStopped != null)
			{
				SearchStopped(sender, e);
			}
		}


		protected void OnFolderFound(object sender, FolderSuggestEventArgs e)
		{
			if (FolderFound != null)
			{
				FolderFound(sender, e);
			}
		}


		private void FolderSearch_Disposed(object sender, EventArgs e)
		{
			// Passes false so no SearchStopped event is raised while the control is being torn
			// down.
			StopSearchInternal(false);
		}


		public void Search()
		{
			// Zero delay, unlike the 500 ms wait used while typing; the three-character rule in
			// StartSearch still applies.
			StartSearch(0);
		}


		public void StopSearch()
		{
			StopSearchInternal(true);
			ResetSearchState();
		}


		/// <summary>
		/// Only read when the cache is first created, so setting it after the first search has no
		/// effect.
		/// </summary>
		public void SetCachePath(string cachePath)
		{
			this.cachePath = cachePath;
		}


		/// <summary>
		/// Does nothing before the first search has created the cache.
		/// </summary>
		public void Unload()
		{
			if (cache != null)
			{
				cache.Save();
			}
		}


		private void StopSearchInternal(bool stopped)
		{
			if (searchTimer != null)
			{
				// Cancels a pending timer so a debounced search that has not started yet never
				// runs.
				searchTimer.Dispose();
				searchTimer = null;
			}

			// The search thread clears the field when it finishes, so it is read once.
			Thread thread = searchThread;
			if (thread != null)
			{
				// Abort raises ThreadAbortException in the search thread, which the scan helpers
				// rethrow; Join waits until the thread has ended, so the old search raises no
				// further events.
				thread.Abort();
				thread.Join();
				searchThread = null;
			}

			if (stopped)
			{
				OnSearchStopped(this, EventArgs.Empty);
			}
		}


		private void InitializeSystemFolders()
		{
			systemFolders = new Dictionary<string, bool>(13);

			foreach (string folderPath in Files.SystemFolders)
			{
				// Add throws on a duplicate key, so Files.SystemFolders must not list a path
				// twice.
				systemFolders.Add(folderPath, false);
			}
		}


		private void InitializeLogicalDrives()
		{
			logicalDrives = Environment.GetLogicalDrives();
		}


		private void TextBox1_TextChanged(object sender, EventArgs e)
		{
			// Each keystroke replaces the timer, so only a 500 ms pause after the last change
			// starts a search.
			StartSearch(500);
		}


		private void SearchInternal(int timeout)
		{
			// A period of -1 makes the timer fire once; the text is captured now as the callback
			// state, not read when it fires.
			searchTimer = new System.Threading.Timer(new TimerCallback(OnFolderSearchTimerElapsed), textBox1.Text, timeout, -1);
		}


		private void OnFolderSearchTimerElapsed(object state)
		{
			// Runs on a thread-pool thread and hands the long scan to a dedicated thread.
			searchThread = new Thread(new ParameterizedThreadStart(
				(_state) =>
				{
					// Convert the query to lower-case to speed up all case-insensitive string searches in this method.
					string criteria = (_state as string).ToLower();

					// Notify everyone who is interested that a new search has begun.
					FolderSearchStartedEventArgs e = new FolderSearchStartedEventArgs() { PinnedFolders = new string[0] };
					// Handlers run synchronously and may replace PinnedFolders, which is read
					// afterwards; left unchanged, the array is empty and the pinned loop adds
					// nothing.
					OnSearchStarted(this, e);

					if (cache == null)
					{
						if (!string.IsNullOrEmpty(cachePath))
						{
							cache = FolderCacheCollection.Load(cachePath);
						}
						else
						{
							cache = new FolderCacheCollection();
						}
					}

					int num = 0;
					foundFolders.Clear();

					// Pinned folders match on the whole lower-cased path rather than the last
					// segment, and skip the file check.
					foreach (string folder in e.PinnedFolders)
					{
						if (!IsMatch(folder, criteria))
							continue;

						foundFolders.Add(folder, true);
						OnFolderFound(this, new FolderSuggestEventArgs(folder));
						num++;
					}

					if (logicalDrives != null && logicalDrives.Length > 0)
					{
						foreach (string logicalDrive in logicalDrives)
						{
							// num sums pinned hits and each drive's count, e.g. 2 pinned plus 3
							// under C:\ gives 5.
							num += SearchFolders(logicalDrive, Extensions.CommonFormatExtensions, criteria, SearchOption.AllDirectories);
						}
					}

					OnSearchFinished(this, new FolderSearchFinishedEventArgs(num));
					// Cleared before ResetSearchState so a later StopSearchInternal finds no
					// thread to abort.
					searchThread = null;

					ResetSearchState();
				}
			));

			searchThread.Start(state);
		}


		private bool IsSearching()
		{
			return isSearching;
		}


		private void StartSearch(int timeout)
		{
			// Needs at least three characters that are not the placeholder: "ab" stops any search,
			// "abc" starts one.
			bool hasText = (textBox1.Text.Length >= 3 && textBox1.Text != placeHolder);

			// label1 serves as the clear button and shows only while there is searchable text.
			this.label1.Visible = hasText;

			if (hasText == false)
			{
				StopSearch();
				return;
			}

			this.Cursor = Cursors.AppStarting;
			this.textBox1.Cursor = Cursors.AppStarting;
			isSearching = true;

			// Cancels the previous timer and thread before arming a new timer, so at most one
			// search runs.
			StopSearchInternal(false);
			SearchInternal(timeout);
		}


		private void ResetSearchState()
		{
			// Called from both the UI thread and the search thread; control properties must be set
			// on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new SearchStoppedHandler(ResetSearchState));
				return;
			}

			this.Cursor = Cursors.Default;
			this.textBox1.Cursor = Cursors.Default;
			isSearching = false;
		}


		private static void InitializeLibraries(Queue<string> searchQueue)
		{
			try
			{
				List<Win7Library> libraries = Win7Libraries.GetLibraries();
				foreach (Win7Library library in libraries)
				{
					foreach (string path in library.Folders)
					{
						if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
						{
							searchQueue.Enqueue(path);
						}
					}
				}
			}
			catch (Exception)
			{
				// On any failure, drops the library folders already added and falls back to
				// Pictures, Documents and Desktop.
				searchQueue.Clear();
				searchQueue.Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
				searchQueue.Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
				searchQueue.Enqueue(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
			}
		}


		private int SearchFolders(string rootFolder, string[] extensions, string criteria, SearchOption so)
		{
			int found = 0;
			Queue<string> queue = new Queue<string>();

			// Where to search.
			InitializeLibraries(queue);

			// Local to this call, so a folder is visited again in another drive's walk, but
			// foundFolders keeps it from being reported twice.
			Dictionary<string, bool> seenFolders = new Dictionary<string, bool>();
			// Enqueued after the library folders, which are therefore visited first.
			queue.Enqueue(rootFolder);

			// To pretend the search is recursive, we can use a queue and keep searching it until it's empty
			// while (and only while) the search option is recursive.
			while (queue.Count > 0)
			{
				string folder = queue.Dequeue();
				if (seenFolders.ContainsKey(folder))
					continue;

				seenFolders.Add(folder, true);

				bool val = IsFolderOfType(folder, criteria, extensions);

				if (val == true)
				{
					found++;
				}

				// Once an entry's Folders list is filled, it is reused instead of listing the
				// directory again.
				FolderCacheItem cachedFolder = cache.Get(folder);

				if (so == SearchOption.AllDirectories)
				{
					// Null means not yet listed; TryEnqueueSubfolders only fills the list, and the
					// loop below does the enqueuing.
					if (cachedFolder.Folders == null)
					{
						TryEnqueueSubfolders(folder, cachedFolder);
					}

					if (cachedFolder.Folders != null)
					{
						foreach (string subfolder in cachedFolder.Folders)
						{
							// Stops at the first null entry; entries after it are not enqueued.
							if (subfolder == null)
								break;

							queue.Enqueue(subfolder);
						}
					}
				}
			}

			return found;
		}



		private bool IsFolderOfType(string folder, string criteria, string[] extensions)
		{
			// Only the last segment is matched: C:\Photos\Beach matches "bea" but not "pho", and a
			// drive root yields an empty name, so it never matches.
			string folderName = Path.GetFileName(folder);
			if (!IsMatch(folderName, criteria))
				return false;

			FolderCacheItem cache = this.cache.Get(folder);
			// Checked after the name match and before any file lookup, so a folder already
			// reported costs no disk access.
			if (foundFolders.ContainsKey(folder))
				return false;

			// If we haven't looked for files with these extensions inside it yet, then look now,
			// and if we find any, then this folder contains an image of the above extensions.
			if (cache.DetectedPatterns == false && cache.HasPhotos == false)
			{
				// Set before the lookup, so a folder whose check fails or finds nothing is not
				// checked again while the cache lives.
				cache.DetectedPatterns = true;

				if (SearchFilesInFolder(folder, extensions))
					cache.HasPhotos = true;
			}

			// If, after all of that fiddling, we determined the folder has an image of one of the above extensions,
			// then add it to the shortlist.
			if (cache.HasPhotos)
			{
				foundFolders.Add(folder, true);
				OnFolderFound(this, new FolderSuggestEventArgs(folder));
				return true;
			}

			return false;
		}


		private static bool IsMatch(string folderPath, string criteria)
		{
			// criteria is already lower-case, so only the path needs converting for this substring
			// test.
			return folderPath.ToLower().Contains(criteria);
		}


		private void TryEnqueueSubfolders(string folderPath, FolderCacheItem cache)
		{
			IntPtr hFind = Win32Helpers.INVALID_HANDLE_VALUE;

			try
			{
				// Assigned before enumerating, so an unreadable folder keeps an empty or partial
				// list and is not listed again.
				cache.Folders = new List<string>();

				hFind = Win32Helpers.FindFirstFileEx(Path.Combine(folderPath, "*.*"), FINDEX_INFO_LEVELS.FindExInfoBasic, out WIN32_FIND_DATA findData, FINDEX_SEARCH_OPS.FindExSearchLimitToDirectories, IntPtr.Zero, ExtLargeFetchFlags);

				if (hFind != Win32Helpers.INVALID_HANDLE_VALUE)
				{
					do
					{
						if (findData.cFileName != CurrentDirectoryEntry && findData.cFileName != ParentDirectoryEntry)
						{
							string newFolderPath = Path.Combine(folderPath, findData.cFileName);
							// The attribute test keeps only directories; system folders are
							// excluded by exact full path.
							if ((findData.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) != 0 && !systemFolders.ContainsKey(newFolderPath))
							{
								cache.Folders.Add(newFolderPath);
							}
						}
					}
					while (Win32Helpers.FindNextFile(hFind, out findData));
				}
			}
			catch (ThreadAbortException)
			{
				// Rethrown so an abort from StopSearchInternal passes through; other errors, such
				// as access denied, are ignored below.
				throw;
			}
			catch
			{
			}
			finally
			{
				if (hFind != Win32Helpers.INVALID_HANDLE_VALUE)
				{
					// Runs on every exit, including an abort, so the find handle is always closed.
					Win32Helpers.FindClose(hFind);
				}
			}
		}


		private static bool SearchFilesInFolder(string folderPath, string[] extensions)
		{
			bool found = false;
			IntPtr hFind;
			WIN32_FIND_DATA findData;

			// The folder qualifies if any extension yields a non-directory entry.
			foreach (string extension in extensions)
			{
				hFind = Win32Helpers.INVALID_HANDLE_VALUE;

				try
				{
					// Each extension entry (".png") becomes the search pattern "*.png".
					hFind = Win32Helpers.FindFirstFileEx(Path.Combine(folderPath, "*" + extension), FINDEX_INFO_LEVELS.FindExInfoBasic, out findData, FINDEX_SEARCH_OPS.FindExSearchNameMatch, IntPtr.Zero, ExtLargeFetchFlags);

					if (hFind != Win32Helpers.INVALID_HANDLE_VALUE)
					{
						do
						{
							if (findData.cFileName != CurrentDirectoryEntry && findData.cFileName != ParentDirectoryEntry)
							{
								// If we find a matching file, mark it as found.
								if ((findData.dwFileAttributes & FILE_ATTRIBUTE_DIRECTORY) == 0)
								{
									found = true;
									// Leaves only the inner loop; the remaining extensions are
									// still queried, but found stays true.
									break;
								}
							}
						}
						while (Win32Helpers.FindNextFile(hFind, out findData));
					}
				}
				catch (ThreadAbortException)
				{
					throw;
				}
				catch
				{
				}
				finally
				{
					if (hFind != Win32Helpers.INVALID_HANDLE_VALUE)
					{
						Win32Helpers.FindClose(hFind);
					}
				}
			}

			return found;
		}


		/// <summary>
		/// Move focus to the results list when the down arrow key is pressed.
		/// </summary>
		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			Keys keys = e.KeyCode;
			switch (keys)
			{
				case Keys.Down:
					{
						resultsList.Focus();
						break;
					}
			}

			// Any key press cancels the pending timer and the running search and ends the search
			// state, as the clear button does; the TextChanged that follows, if any, starts a fresh
			// one.
			if (IsSearching())
			{
				StopSearchInternal(true);
				ResetSearchState();
			}
		}


		/// <summary>
		/// Handle behavior of placeholder text (emulate HTML textbox placeholder behavior for this textbox).
		/// </summary>
		private void textBox1_Enter(object sender, EventArgs e)
		{
			if (textBox1.Text == placeHolder)
			{
				this.textBox1.Text = string.Empty;
			}

			textBox1.ForeColor = Color.Black;
		}


		private void textBox1_Leave(object sender, EventArgs e)
		{
			if (textBox1.Text == string.Empty)
			{
				// An empty box gets the placeholder back, shown in the placeholder colour.
				this.textBox1.Text = placeHolder;
			}

			if (textBox1.Text == placeHolder)
			{
				textBox1.ForeColor = placeholderColor;
				return;
			}

			textBox1.ForeColor = Color.Black;
		}


		/// <summary>
		/// Handle behavior of clear button.
		/// </summary>
		private void label1_Click(object sender, EventArgs e)
		{
			if (IsSearching() == true)
			{
				StopSearchInternal(true);
				ResetSearchState();
			}

			// When the text changes, TextChanged fires; StartSearch then sees the placeholder and
			// calls StopSearch, which raises SearchStopped.
			InitializePlaceHolder();
		}


		private void InitializePlaceHolder()
		{
			this.textBox1.Text = placeHolder;
			this.textBox1.ForeColor = placeholderColor;
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}


		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>

		private void InitializeComponent()
		{
			this.simplePanel1 = new SimplePanel();
			this.label1 = new Label();
			this.textBox1 = new TextBox();
			this.simplePanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// simplePanel1
			// 
			this.simplePanel1.BackColor = Color.White;
			this.simplePanel1.BottomBorderColor = Color.Gainsboro;
			this.simplePanel1.Controls.Add(this.label1);
			this.simplePanel1.Controls.Add(this.textBox1);
			this.simplePanel1.DefaultBorderColor = Color.DarkGray;
			this.simplePanel1.Dock = DockStyle.Fill;
			this.simplePanel1.LeftBorderColor = Color.Silver;
			this.simplePanel1.Location = new Point(0, 0);
			this.simplePanel1.Name = "simplePanel1";
			this.simplePanel1.Padding = new Padding(1);
			this.simplePanel1.RightBorderColor = Color.Gainsboro;
			this.simplePanel1.Size = new Size(306, 25);
			this.simplePanel1.TabIndex = 3;
			this.simplePanel1.TopBorderColor = Color.Silver;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
			this.label1.Font = new Font("Wingdings", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = Color.Gray;
			this.label1.Location = new Point(288, 4);
			this.label1.Margin = new Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(14, 14);
			this.label1.TabIndex = 3;
			this.label1.Text = "L";
			this.label1.Click += new EventHandler(label1_Click);
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
									| AnchorStyles.Right))));
			this.textBox1.BorderStyle = BorderStyle.None;
			this.textBox1.Font = new Font("Microsoft Sans Serif", 8F);
			this.textBox1.Location = new Point(6, 6);
			this.textBox1.Margin = new Padding(0);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(282, 13);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = "Type a folder name here to search...";
			this.textBox1.TextChanged += new EventHandler(TextBox1_TextChanged);
			this.textBox1.Enter += new EventHandler(textBox1_Enter);
			this.textBox1.KeyDown += new KeyEventHandler(textBox1_KeyDown);
			this.textBox1.Leave += new EventHandler(textBox1_Leave);
			// 
			// FolderSearch
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.simplePanel1);
			this.Name = "FolderSearch";
			this.Size = new Size(306, 25);
			this.simplePanel1.ResumeLayout(false);
			this.simplePanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion


		/// <summary>
		/// Lets ResetSearchState re-invoke itself on the UI thread.
		/// </summary>
		private delegate void SearchStoppedHandler();
	}
}
