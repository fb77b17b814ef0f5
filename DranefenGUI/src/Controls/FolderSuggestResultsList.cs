/*
 * Shows a drop-down of folder results under a FolderSuggestControl, driven by that control's
 * search events. Started, found, finished and stopped events may arrive off the UI thread and are
 * posted back to it. There they clear, add or summarise rows in resultsList and resize the list to
 * between MinItems and MaxItems rows. Picking a row or pressing the close button removes rows one
 * at a time, raising FolderClicked with each row's path. When a debugger is attached, a one-second
 * timer shows a cache hit rate in the status strip.
 */
namespace Dranefen.GUI.Controls {
	using System.Windows.Forms;
	using Dranefen.GUI.Components;
	using System.ComponentModel;
	using System.Threading;
	using System.Drawing;
	using System;

	/// <summary>
	/// Drop-down placed under a FolderSuggestControl. It mirrors that control's search events and
	/// raises FolderClicked when a result is picked or cleared.
	/// </summary>
	public class FolderSuggestResultsList : UserControl {

		/// <summary>
		/// Backing delegate for FolderClicked, written only through Interlocked.CompareExchange in
		/// the event accessors.
		/// </summary>
		private EventHandler<FolderSuggestEventArgs> folderClicked;
		/// <summary>
		/// Row cap for the height: with more results than this the list scrolls instead of growing.
		/// </summary>
		private int maxItems = 10;
		/// <summary>
		/// Row floor for the height, so the drop-down keeps this many rows of space even with fewer
		/// results.
		/// </summary>
		private int minItems = 5;
		/// <summary>
		/// Set in OnSearchStarted and cleared in OnSearchFinished; the close button reads it to
		/// decide whether to hide the whole list.
		/// </summary>
		private bool isSearching;
		/// <summary>
		/// Stays null unless a debugger was attached when the constructor ran.
		/// </summary>
		private System.Threading.Timer statsTimer;
		private FolderSuggestControl suggestControl;
		private IContainer components;
		private ControlsList resultsList;
		private Panel statusPanel;
		private Label statusLabel;
		private Panel closePanel;
		private Dranefen.GUI.Components.ToolTip toolTip;
		private System.Windows.Forms.Panel statusTextPanel;
		private System.Windows.Forms.Panel separatorPanel;
		private IconButton closeButton;
		private SimplePanel borderPanel;
		private System.Windows.Forms.Label cacheStatsLabel;
		private System.Windows.Forms.PictureBox loadingPictureBox;

		/// <summary>
		/// The list starts hidden and only becomes visible once the suggest control raises
		/// SearchStarted.
		/// </summary>
		public FolderSuggestResultsList(FolderSuggestControl suggestControl) {
			this.InitializeComponent();
			// The stats timer is only created under a debugger, so it is only disposed under the
			// same condition.
			this.Disposed += (s, e) => {
				if (System.Diagnostics.Debugger.IsAttached) {
					if (this.statsTimer != null) {
						this.statsTimer.Dispose();
					}
				}
			};
			this.suggestControl = suggestControl;
			this.suggestControl.LocationChanged += new EventHandler(this.OnSuggestLocationChanged);
			this.suggestControl.SearchStarted += new EventHandler<FolderSearchStartedEventArgs>(this.OnSuggestSearchStarted);
			this.suggestControl.FolderFound += new EventHandler<FolderSuggestEventArgs>(this.OnSuggestFolderFound);
			this.suggestControl.SearchFinished += new EventHandler<FolderSearchFinishedEventArgs>(this.OnSuggestSearchFinished);
			this.suggestControl.SearchStopped += new EventHandler(this.OnSuggestSearchStopped);
			// Size and position depend on suggestControl, which must be assigned before this call.
			this.RefreshLocation();
			this.UpdateSize();
			this.Visible = false;

			if (System.Diagnostics.Debugger.IsAttached) {
				this.statsTimer = new System.Threading.Timer(new TimerCallback(this.OnStatsTimerTick), null, 0, 1000);
				this.cacheStatsLabel.Visible = true;
			}
		}

		/// <summary>
		/// Lock-free subscribe with a CompareExchange retry, as in FolderSuggestResultControl.
		/// </summary>
		public event EventHandler<FolderSuggestEventArgs> FolderClicked {
			// If another thread changed the field after it was read, CompareExchange returns that
			// newer delegate, so the loop recombines from it until the swap succeeds.
			add {
				EventHandler<FolderSuggestEventArgs> handler2;
				EventHandler<FolderSuggestEventArgs> current = this.folderClicked;
				do {
					handler2 = current;
					EventHandler<FolderSuggestEventArgs> handler3 = (EventHandler<FolderSuggestEventArgs>) Delegate.Combine(handler2, value);
					current = Interlocked.CompareExchange<EventHandler<FolderSuggestEventArgs>>(ref this.folderClicked, handler3, handler2);
				} while (current != handler2);
			}
			// Removing a handler that was never added gives back the same delegate from
			// Delegate.Remove, so the swap succeeds on the first pass and nothing changes.
			remove {
				EventHandler<FolderSuggestEventArgs> handler2;
				EventHandler<FolderSuggestEventArgs> current = this.folderClicked;
				do {
					handler2 = current;
					EventHandler<FolderSuggestEventArgs> handler3 = (EventHandler<FolderSuggestEventArgs>) Delegate.Remove(handler2, value);
					current = Interlocked.CompareExchange<EventHandler<FolderSuggestEventArgs>>(ref this.folderClicked, handler3, handler2);
				} while (current != handler2);
			}
		}

		protected void OnFolderClicked(object sender, FolderSuggestEventArgs e) {
			// With no subscribers the pick is simply dropped.
			if (this.folderClicked != null) {
				this.folderClicked(sender, e);
			}
		}

		/// <summary>
		/// Rows dropped here raise no FolderClicked, unlike rows removed by the close button.
		/// </summary>
		private void OnSuggestSearchStopped(object sender, EventArgs e) {
			this.Visible = false;
			this.resultsList.Controls.Clear();
		}

		/// <summary>
		/// Converts through screen coordinates because the parent need not contain suggestControl.
		/// The list sits flush under its bottom edge. Before a parent is set, this does nothing.
		/// </summary>
		public void RefreshLocation() {
			if (this.Parent != null) {
				var suggestPoint = this.suggestControl.PointToScreen(Point.Empty);
				// For example, a suggest control at screen (100, 200) that is 24 px high gives
				// screen point (100, 224), which is then converted into the parent's client
				// coordinates.
				this.Location = this.Parent.PointToClient(new Point(suggestPoint.X, suggestPoint.Y + this.suggestControl.Height));
			}
		}

		private void OnSuggestLocationChanged(object sender, EventArgs e) {
			this.RefreshLocation();
		}

		/// <summary>
		/// Search events may come from a worker thread. They are marshalled asynchronously to the
		/// UI thread before any control is touched.
		/// </summary>
		private void OnSuggestSearchFinished(object sender, FolderSearchFinishedEventArgs e) {
			if (this.InvokeRequired) {
				// Re-posts this same handler with the same arguments; on the UI thread
				// InvokeRequired is false and the else branch runs.
				this.BeginInvoke(new EventHandler<FolderSearchFinishedEventArgs>(this.OnSuggestSearchFinished), new object[] { sender, e });
			} else {
				this.OnSearchFinished(e.TotalFound);
			}
		}

		private void OnSuggestSearchStarted(object sender, FolderSearchStartedEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke(new EventHandler<FolderSearchStartedEventArgs>(this.OnSuggestSearchStarted), new object[] { sender, e });
				return;
			}
			this.OnSearchStarted();
		}

		private void OnSuggestFolderFound(object sender, FolderSuggestEventArgs e) {
			if (this.InvokeRequired) {
				this.BeginInvoke(new EventHandler<FolderSuggestEventArgs>(this.OnSuggestFolderFound), new object[] { sender, e });
				return;
			}
			this.OnFolderFound(e.Folder);
		}

		/// <summary>
		/// Row height comes from the first result, or 20 px when the list is empty. Width always
		/// follows suggestControl.
		/// </summary>
		private void UpdateSize() {
			// Example: 3 rows of 20 px with min 5 and max 10 gives max(3,5)*20 = 100, capped at
			// 10*20 = 200, so 100. With 14 rows: 280 is capped to 200. The status panel height and
			// bottom margin are then added.
			int suggestHeight = 20;
			if (this.resultsList.Controls.Count > 0) {
				suggestHeight = this.resultsList.Controls[0].Height;
			}
			this.Width = this.suggestControl.Width;
			this.Height = this.statusPanel.Height + this.Margin.Bottom + Math.Min(Math.Max(this.resultsList.Controls.Count, this.minItems) * suggestHeight, this.maxItems * suggestHeight);
		}

		/// <summary>
		/// Layout is resumed before the event is raised, so handlers see the list already shrunk.
		/// </summary>
		private void RemoveResult(string path, FolderSuggestResultControl control) {
			// Batches the removal and resize into one layout pass.
			this.SuspendLayout();
			this.resultsList.Controls.Remove(control);
			this.UpdateSize();
			this.ResumeLayout(true);
			this.OnFolderClicked(control, new FolderSuggestEventArgs(path));
		}

		public int MaxItems {
			get {
				return this.maxItems;
			}
			set {
				// No range check. If MinItems exceeds MaxItems, MaxItems wins, because UpdateSize
				// applies Math.Min last.
				this.maxItems = value;
				this.UpdateSize();
			}
		}

		public int MinItems {
			get {
				return this.minItems;
			}
			set {
				this.minItems = value;
				this.UpdateSize();
			}
		}

		private void OnStopClicked(object sender, EventArgs e) {
			this.suggestControl.StopSearch();
		}

		/// <summary>
		/// No rows left while totalFound &gt; 0 means every found folder was already picked or
		/// cleared, so the list hides instead of reporting nothing found.
		/// </summary>
		protected virtual void OnSearchFinished(int totalFound) {
			this.SuspendLayout();
			this.isSearching = false;
			// Counts the rows still shown, which may be fewer than totalFound after picks or a
			// close.
			int numberOfResults = this.GetResultCount();
			// The close button is offered only while there are rows to clear.
			this.closePanel.Visible = numberOfResults > 0;

			this.loadingPictureBox.Visible = false;

			if (numberOfResults == 0) {
				if (totalFound > 0) {
					this.Hide();
				} else {
					this.statusLabel.Text = r.fs(988736866);
				}
			} else {
				// The second argument is a suffix used only when there is more than one result.
				this.statusLabel.Text = string.Format(r.fs(988736843), numberOfResults, (numberOfResults > 1) ? r.fs(988736808) : string.Empty);
			}
			this.UpdateSize();
			this.ResumeLayout(true);
		}

		private bool HasResults() {
			return (this.resultsList.Controls.Count > 0);
		}

		private int GetResultCount() {
			return this.resultsList.Controls.Count;
		}

		/// <summary>
		/// Clears previous results and shows the list again even if it was closed.
		/// </summary>
		protected virtual void OnSearchStarted() {
			this.SuspendLayout();
			this.isSearching = true;
			// Rows from the previous search are dropped without raising FolderClicked.
			this.resultsList.Controls.Clear();
			this.closePanel.Visible = false;

			this.loadingPictureBox.Visible = true;

			this.statusLabel.Text = r.fs(988736800);
			// Re-shows the list even if the close button hid it after the last search.
			this.Visible = true;
			this.UpdateSize();
			this.ResumeLayout(true);
		}

		protected virtual void OnFolderFound(string folder) {
			this.SuspendLayout();
			// The row comes from the overridable factory, and its Name is set to the folder path.
			FolderSuggestResultControl control = this.GetFolderResultControl(folder);
			control.Name = folder;
			this.closePanel.Visible = true;
			// Picking a row removes it from the list before the pick is passed on to this list's
			// subscribers.
			control.FolderClicked += delegate(object sender, FolderSuggestEventArgs e) {
				this.RemoveResult(e.Folder, sender as FolderSuggestResultControl);
			};
			this.resultsList.Controls.Add(control);
			this.UpdateSize();
			// The hook sees the row already added and sized, before layout resumes.
			this.OnFolderAdded(control);
			this.ResumeLayout(true);
		}

		/// <summary>
		/// Runs on a thread-pool thread every second. The disposal check avoids invoking into a
		/// destroyed control. Invoke blocks the timer thread until the UI thread has updated the
		/// label.
		/// </summary>
		private void OnStatsTimerTick(object state) {
			// The timer keeps firing after disposal, so each tick must bail out here.
			if ((this.Disposing || this.IsDisposed)) {
				return;
			}

			if (this.InvokeRequired) {
				// StatsCallback matches this method's signature so it can be re-posted to the UI
				// thread.
				this.Invoke(new StatsCallback(this.OnStatsTimerTick), new object[] { state });
			} else {
				var total = FolderCacheCollectionPart.HitCount + FolderCacheCollectionPart.MissCount;
				// Hit rate in percent, e.g. 30 hits and 10 misses give 30*100/40 = 75. A zero
				// total takes the first format to avoid dividing by zero.
				this.cacheStatsLabel.Text = total <= 0 ? r.fs(988736798) : string.Format(r.fs(988736781), (FolderCacheCollectionPart.HitCount * 100.0f) / total);
			}
		}

		/// <summary>
		/// Empty hook, called once for each row added by OnFolderFound.
		/// </summary>
		protected virtual void OnFolderAdded(FolderSuggestResultControl control) {
		}

		/// <summary>
		/// Override point for subclasses that need a customised row control.
		/// </summary>
		protected virtual FolderSuggestResultControl GetFolderResultControl(string folder) {
			return new FolderSuggestResultControl(folder);
		}

		/// <summary>
		/// Only components is disposed here; the debug timer is disposed in the Disposed handler
		/// set up in the constructor.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout: borderPanel fills the control, resultsList fills the space above a
		/// one-pixel separator and the status strip docked at the bottom, and the strip holds the
		/// close button, loading image and status labels. The close button's handler copies the
		/// rows into a separate list first, because RemoveResult changes resultsList.Controls while
		/// they are being walked. During a search it hides only the close panel, so later results
		/// still appear in the open list.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FolderSuggestResultsList));
			this.borderPanel = new SimplePanel();
			this.separatorPanel = new System.Windows.Forms.Panel();
			this.resultsList = new Dranefen.GUI.Controls.ControlsList();
			this.statusPanel = new System.Windows.Forms.Panel();
			this.statusTextPanel = new System.Windows.Forms.Panel();
			this.cacheStatsLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.loadingPictureBox = new System.Windows.Forms.PictureBox();
			this.closePanel = new System.Windows.Forms.Panel();
			this.closeButton = new IconButton();
			this.toolTip = new Dranefen.GUI.Components.ToolTip();
			this.borderPanel.SuspendLayout();
			this.statusPanel.SuspendLayout();
			this.statusTextPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).BeginInit();
			this.closePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// simplePanel1
			// 
			this.borderPanel.BottomBorderColor = System.Drawing.Color.LightGray;
			this.borderPanel.Controls.Add(this.separatorPanel);
			this.borderPanel.Controls.Add(this.resultsList);
			this.borderPanel.Controls.Add(this.statusPanel);
			this.borderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.borderPanel.LeftBorderColor = System.Drawing.Color.LightGray;
			this.borderPanel.Location = new System.Drawing.Point(0, 0);
			this.borderPanel.Name = "simplePanel1";
			this.borderPanel.Padding = new System.Windows.Forms.Padding(1, 0, 1, 1);
			this.borderPanel.RightBorderColor = System.Drawing.Color.LightGray;
			this.borderPanel.Size = new System.Drawing.Size(302, 202);
			this.borderPanel.TabIndex = 0;
			this.toolTip.SetToolTip(this.borderPanel, "");
			this.borderPanel.TopBorderColor = System.Drawing.Color.LightGray;
			this.separatorPanel.BackColor = System.Drawing.Color.LightGray;
			this.separatorPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.separatorPanel.Location = new System.Drawing.Point(1, 175);
			this.separatorPanel.Name = r.fs(988734866);
			this.separatorPanel.Size = new System.Drawing.Size(300, 1);
			this.separatorPanel.TabIndex = 2;
			this.toolTip.SetToolTip(this.separatorPanel, "");
			// 
			// controlsList1
			//   
			this.resultsList.AutoScroll = true;
			this.resultsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultsList.Location = new System.Drawing.Point(1, 0);
			this.resultsList.MouseWheelOn = true;
			this.resultsList.Name = "controlsList1";
			this.resultsList.Size = new System.Drawing.Size(300, 176);
			this.resultsList.TabIndex = 0;
			this.toolTip.SetToolTip(this.resultsList, "");
			this.resultsList.VerticalSpacing = 0;
			// 
			// panel5
			// 
			this.statusPanel.Controls.Add(this.statusTextPanel);
			this.statusPanel.Controls.Add(this.loadingPictureBox);
			this.statusPanel.Controls.Add(this.closePanel);
			this.statusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.statusPanel.Location = new System.Drawing.Point(1, 176);
			this.statusPanel.Name = "panel5";
			this.statusPanel.Size = new System.Drawing.Size(300, 25);
			this.statusPanel.TabIndex = 0;
			this.toolTip.SetToolTip(this.statusPanel, "");
			// 
			// panel1
			// 
			this.statusTextPanel.Controls.Add(this.cacheStatsLabel);
			this.statusTextPanel.Controls.Add(this.statusLabel);
			this.statusTextPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusTextPanel.Location = new System.Drawing.Point(46, 0);
			this.statusTextPanel.Name = "panel1";
			this.statusTextPanel.Size = new System.Drawing.Size(254, 25);
			this.statusTextPanel.TabIndex = 5;
			this.toolTip.SetToolTip(this.statusTextPanel, "");
			// 
			// label2
			// 
			this.cacheStatsLabel.Dock = System.Windows.Forms.DockStyle.Right;
			this.cacheStatsLabel.Location = new System.Drawing.Point(210, 0);
			this.cacheStatsLabel.Name = "label2";
			this.cacheStatsLabel.Size = new System.Drawing.Size(44, 25);
			this.cacheStatsLabel.TabIndex = 1;
			this.cacheStatsLabel.Text = "100%";
			this.cacheStatsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.cacheStatsLabel, "");
			this.cacheStatsLabel.Visible = false;
			// 
			// label1
			// 
			this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statusLabel.ForeColor = System.Drawing.Color.Gray;
			this.statusLabel.Location = new System.Drawing.Point(0, 0);
			this.statusLabel.Name = "label1";
			this.statusLabel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.statusLabel.Size = new System.Drawing.Size(254, 25);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = "Searching...";
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.statusLabel, "");
			// 
			// pictureBox1
			// 
			this.loadingPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this.loadingPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.loadingPictureBox.Location = new System.Drawing.Point(25, 0);
			this.loadingPictureBox.Name = "pictureBox1";
			this.loadingPictureBox.Padding = new System.Windows.Forms.Padding(4, 6, 3, 6);
			this.loadingPictureBox.Size = new System.Drawing.Size(21, 25);
			this.loadingPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.loadingPictureBox.TabIndex = 0;
			this.loadingPictureBox.TabStop = false;
			this.toolTip.SetToolTip(this.loadingPictureBox, "");
			this.loadingPictureBox.Visible = false;
			// 
			// panel4
			// 
			this.closePanel.Controls.Add(this.closeButton);
			this.closePanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.closePanel.Location = new System.Drawing.Point(0, 0);
			this.closePanel.Name = "panel4";
			this.closePanel.Size = new System.Drawing.Size(25, 25);
			this.closePanel.TabIndex = 4;
			this.toolTip.SetToolTip(this.closePanel, "");
			// 
			// IconButton1
			// 
			this.closeButton.BaseColor = System.Drawing.Color.Empty;
			this.closeButton.Image = p.bt();
			this.closeButton.Location = new System.Drawing.Point(1, 1);
			this.closeButton.Name = "IconButton1";
			this.closeButton.Size = new System.Drawing.Size(24, 24);
			this.closeButton.SkinPath = "Basic/IconButtons/imgbtn1";
			this.closeButton.TabIndex = 2;
			this.closeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.closeButton, "");
			this.closeButton.Click += delegate(object sender, EventArgs e) {
				if (this.isSearching) {
					this.closePanel.Visible = false;
				} else {
					this.Hide();
				}
				var list = new System.Collections.Generic.List<FolderSuggestResultControl>();
				foreach (FolderSuggestResultControl c in this.resultsList.Controls) {
					list.Add(c);
				}
				foreach (FolderSuggestResultControl control in list) {
					this.RemoveResult(control.Folder, control);
				}
			};
			// 
			// FolderSuggestResultsList
			//  
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.borderPanel);
			this.Name = "FolderSuggestResultsList";
			this.Size = new System.Drawing.Size(302, 202);
			this.toolTip.SetToolTip(this, "");
			this.borderPanel.ResumeLayout(false);
			this.statusPanel.ResumeLayout(false);
			this.statusPanel.PerformLayout();
			this.statusTextPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.loadingPictureBox)).EndInit();
			this.closePanel.ResumeLayout(false);
			this.closePanel.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Delegate used by OnStatsTimerTick to marshal itself onto the UI thread.
		/// </summary>
		private delegate void StatsCallback(object p0);
	}
}
