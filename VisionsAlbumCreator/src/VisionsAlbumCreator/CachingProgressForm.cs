/*
 * Runs the auto-designer over every page that is not a CopyPage, one page at a time, inside a
 * modal progress dialog. It collects the rendered bitmap for each page, and the caller reads them
 * through GetResults once the dialog returns OK. OnLoad builds the pending list and
 * StartProcessing wires up the processor's events. The finish handler removes each finished page
 * and starts the next one, so pages run strictly in sequence. Processor events that arrive off the
 * UI thread are re-posted with BeginInvoke before any control is touched. Rendered layers are read
 * from and written to the shared cache under the current scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using Dranefen.GUI;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginServices.AutoDesigner;

namespace VisionsAlbumCreator
{
	internal sealed class CachingProgressForm :
		SkinnedForm
	{

		private AutoDesignerPluginBase plugin;

		private PagesContainer pages;

		private PluginParameters parameters;

		private AutoDesignerProcessor processor;

		private List<Page> pendingPages;

		/// <summary>
		/// Finished bitmaps keyed by page; filled by OnProcessFinished and emptied, with its
		/// bitmaps disposed, when the user cancels.
		/// </summary>
		private Dictionary<Page, Bitmap> results
			= new Dictionary<Page, Bitmap>();

		private int processedCount;

		private int totalCount;

		private double scale;

		private bool optionFlag;

		/// <summary>
		/// Set by OnCancelClick before the processor is aborted, so that a failure raised by the
		/// abort is reported as a cancellation.
		/// </summary>
		private bool aborted;

		private Dranefen.GUI.Button cancelButton;

		private System.Windows.Forms.Label statusLabel;

		private Dranefen.GUI.ProgressBar layerProgressBar;

		private Dranefen.GUI.ProgressBar pageProgressBar;

		private System.ComponentModel.IContainer components;

		private PageLayerCache cache;

		public CachingProgressForm(AutoDesignerPluginBase plugin, PagesContainer pages, PluginParameters parameters,
			double scale, PageLayerCache cache, bool optionFlag)
		{
				InitializeComponent();
				this.plugin = plugin;
				this.pages = pages;
				this.parameters = parameters;
				this.cache = cache;
				this.scale = scale;
				this.optionFlag = optionFlag;
				// The per-page bar is shown only when the container holds more than one page;
				// counting here includes copy pages.
				pageProgressBar.Visible = (this.pages!=null && this.pages.Count>1);
		}

		protected override void OnLoad(EventArgs e)
		{
				base.OnLoad(e);
				scale = AdjustScale(scale);
				pendingPages = GetPagesToProcess();

				// When every page is a CopyPage or there are no pages, the dialog closes at once
				// with OK and GetResults returns an empty dictionary.
				if (pendingPages.Count > 0) {
						StartProcessing();
				} else {
						DialogResult = DialogResult.OK;
						Close();
				}
		}

		private void StartProcessing()
		{
				aborted = false;
				processedCount = 0;
				totalCount = pendingPages.Count;

				processor = new AutoDesignerProcessor();
				// Handlers must be attached before ProcessNextPage below, or the first page's
				// events would be missed.
				processor.CachingThreshold = AutoDesignerPanel.Settings.CachingThreshold();

				processor.ProcessStarted += this.OnProcessStarted;
				processor.LayerProcessStarted += this.OnLayerProcessStarted;
				processor.LayerProcessFinished += this.OnLayerProcessFinished;
				processor.ProcessFinished += this.OnProcessFinished;
				processor.ProcessFailed += this.OnProcessFailed;
				processor.RequestLayerFromCache += this.OnRequestLayerFromCache;
				processor.TrySavingLayerToCache += this.OnTrySavingLayerToCache;

				statusLabel.Text = StringTable.bha(-1677510787);
				layerProgressBar.Value = 0;
				pageProgressBar.Value = 0;

				ProcessNextPage();
		}

		private double AdjustScale(double value)
		{
				return value;
		}

		private void ProcessNextPage()
		{
				// Always takes index 0, which advances only because OnProcessFinished removes each
				// finished page from pendingPages.
				processor.ProcessPage(plugin, pendingPages[0], parameters, scale);
		}

		private List<Page> GetPagesToProcess()
		{
				List<Page> result = new List<Page>();

				foreach (Page page in pages) {
						if (! (page is CopyPage)) {
								result.Add(page);
						}
				}

				return result;
		}

		private void OnProcessFailed(object sender,
			AutoDesignerProcessFailedEventArgs e)
		{

				// The processor may raise this from a worker thread; the call is posted back to
				// the UI thread and this invocation returns.
				if (InvokeRequired) {
						EventHandler<AutoDesignerProcessFailedEventArgs> handler =
							new EventHandler<AutoDesignerProcessFailedEventArgs>(
							this.OnProcessFailed);
						BeginInvoke(handler, new object[] { sender, e });
						return;
				}

				if (this.aborted) {
						MsgBox.Show(StringTable.bha(-1677510841),
							StringTable.bha(-1677510873),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error,
							this);
				} else {
						string message = string.Format(StringTable.bha(-1677510903),
							e.Exception.Message);
						MsgBox.Show(message,
							StringTable.bha(-1677510938),
							MessageBoxButtons.OK,
							MessageBoxIcon.Error,
							this);
				}

				DialogResult = DialogResult.Cancel;

				Close();
		}

		private void OnProcessFinished(object sender,
			AutoDesignerProcessEventArgs e)
		{

				if (InvokeRequired) {
						EventHandler<AutoDesignerProcessEventArgs> handler =
							new EventHandler<AutoDesignerProcessEventArgs>(
							this.OnProcessFinished);
						BeginInvoke(handler, new object[] { sender, e });
						return;
				}

				processedCount++;
				// Overall percentage over the pages counted at start, e.g. 1 of 3 gives 1 / 3 ×
				// 100 = 33.3, truncated to 33.
				pageProgressBar.Value = (int)((float)processedCount / totalCount * 100);
				foreach (KeyValuePair<Page, Bitmap> result in e.Result) {
						// Dictionary.Add throws if the same page is delivered twice.
						results.Add(result.Key, result.Value);
						pendingPages.Remove(result.Key);
						statusLabel.Text = string.Format(
							StringTable.bha(-1677510967),
							result.Key.Title);
				}

				if (pendingPages.Count == 0) {
						DialogResult = DialogResult.OK;
						Close();
				} else {
						ProcessNextPage();
				}
		}

		private void OnProcessStarted(object sender, EventArgs e)
		{

				if (InvokeRequired) {
						EventHandler handler =
							new EventHandler(this.OnProcessStarted);
						BeginInvoke(handler, new object[] { sender, e });
						return;
				}

				statusLabel.Text = StringTable.bha(-1677510996);
				layerProgressBar.Value = 0;
		}

		private void OnLayerProcessFinished(object sender,
			LayerProcessEventArgs e)
		{

				if (InvokeRequired) {
						EventHandler<LayerProcessEventArgs> handler =
							new EventHandler<LayerProcessEventArgs>(this.OnLayerProcessFinished);
						BeginInvoke(handler, new object[] { sender, e });
						return;
				}

				// Percentage of layers done, measured by zero-based index: with 5 layers lastIndex
				// is 4, so index 2 shows 50. A single-layer page has lastIndex 0 and shows 100,
				// which avoids a division by zero.
				int lastIndex = e.Page.Layers.Count - 1;
				layerProgressBar.Value = lastIndex > 0
					? (int)(e.Index / ((float)lastIndex) * 100)
					: 100;
		}

		private void OnLayerProcessStarted(object sender,
			LayerProcessEventArgs e)
		{

				if (InvokeRequired) {
						EventHandler<LayerProcessEventArgs> handler =
							new EventHandler<LayerProcessEventArgs>(this.OnLayerProcessStarted);
						BeginInvoke(handler, new object[] { sender, e });
						return;
				}

				statusLabel.Text = string.Format(StringTable.bha(-1677511039), e.Page.Title);
		}

		private void OnRequestLayerFromCache(object sender, CachedLayerEventArgs e)
		{

				// The cache handlers are not marshalled to the UI thread and touch no controls,
				// only the cache and the scale chosen in OnLoad.
				if (cache != null && cache.Contains(e.Layer, scale)) {
						e.CachedResult = cache.Get(e.Layer, scale);
				}
		}

		private void OnTrySavingLayerToCache(object sender, SaveLayerCacheEventArgs e)
		{

				if (cache != null) {
						cache.Put(e.Layer, scale, e.ResultSurface);
						// Saved is reported only when a cache was supplied; with no cache the
						// processor gets no confirmation.
						e.Saved = true;
				}
		}

		public Dictionary<Page, Bitmap> GetResults()
		{
				return results;
		}

		private void OnCancelClick(object sender, EventArgs e)
		{

				// aborted must be set before Abort so that any failure event raised by the abort
				// shows the cancellation message.
				aborted = true;
				processor.Abort();

				if (results != null) {
						// Bitmaps already collected are disposed and the map is emptied, so a
						// cancelled dialog hands back no images.
						foreach (KeyValuePair<Page, Bitmap> entry in results) {
								if (entry.Value != null) {
										entry.Value.Dispose();
								}
						}
						results.Clear();
				}

				DialogResult = DialogResult.Cancel;

				Close();
		}

		protected override void Dispose(bool disposing)
		{
				if (disposing && components != null) {
						components.Dispose();
				}
				base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the status label, the two progress bars and the cancel button. CancelButton makes
		/// Escape trigger the same click handler.
		/// </summary>
		private void InitializeComponent()
		{
				this.cancelButton = new Dranefen.GUI.Button();
				this.layerProgressBar = new Dranefen.GUI.ProgressBar();
				this.statusLabel = new System.Windows.Forms.Label();
				this.pageProgressBar = new Dranefen.GUI.ProgressBar();
				this.ContainerPanel.SuspendLayout();
				this.SuspendLayout();

				this.ContainerPanel.Controls.Add((Control)this.statusLabel);
				this.ContainerPanel.Controls.Add((Control)this.pageProgressBar);
				this.ContainerPanel.Controls.Add((Control)this.layerProgressBar);
				this.ContainerPanel.Controls.Add((Control)this.cancelButton);
				this.ContainerPanel.Size = new System.Drawing.Size(352, 76);

				this.cancelButton.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
				this.cancelButton.DialogResult = DialogResult.Cancel;
				this.cancelButton.Image = null;
				this.cancelButton.Location = new System.Drawing.Point(269, 51);
				this.cancelButton.Name = StringTable.bha(-1677513078);
				this.cancelButton.Size = new System.Drawing.Size(80, 22);
				this.cancelButton.SkinPath = StringTable.bha(-1677513046);
				this.cancelButton.TabIndex = 0;
				this.cancelButton.Text = StringTable.bha(-1677511070);
				this.cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.cancelButton.Click += this.OnCancelClick;

				this.layerProgressBar.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left |
					AnchorStyles.Right);
				this.layerProgressBar.Location = new System.Drawing.Point(3, 18);
				this.layerProgressBar.Name = StringTable.bha(-1677511044);
				this.layerProgressBar.ProgressWrap = TextureWrapMode.Tile;
				this.layerProgressBar.Pushed = false;
				this.layerProgressBar.Size = new System.Drawing.Size(346, 14);
				this.layerProgressBar.TabIndex = 1;
				this.layerProgressBar.TabStop = false;
				this.layerProgressBar.Text = StringTable.bha(-1677516493);
				this.layerProgressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.layerProgressBar.TweenType = Dranefen.General.Tween.TweenType.OutElastic;
				this.layerProgressBar.Value = 0;
				this.layerProgressBar.ValueFormat = StringTable.bha(-1677516534);

				this.statusLabel.AutoSize = true;
				this.statusLabel.Location = new System.Drawing.Point(2, 3);
				this.statusLabel.Name = StringTable.bha(-1677511104);
				this.statusLabel.Size = new System.Drawing.Size(61, 13);
				this.statusLabel.TabIndex = 2;
				this.statusLabel.Text = StringTable.bha(-1677511088);

				this.pageProgressBar.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left |
					AnchorStyles.Right);
				this.pageProgressBar.Location = new System.Drawing.Point(3, 34);
				this.pageProgressBar.Name = StringTable.bha(-1677511131);
				this.pageProgressBar.ProgressWrap = TextureWrapMode.Tile;
				this.pageProgressBar.Pushed = false;
				this.pageProgressBar.Size = new System.Drawing.Size(346, 14);
				this.pageProgressBar.TabIndex = 1;
				this.pageProgressBar.TabStop = false;
				this.pageProgressBar.Text = StringTable.bha(-1677516493);
				this.pageProgressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
				this.pageProgressBar.TweenType = Dranefen.General.Tween.TweenType.OutElastic;
				this.pageProgressBar.Value = 0;
				this.pageProgressBar.ValueFormat = StringTable.bha(-1677516534);

				this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
				this.AutoScaleMode = AutoScaleMode.Font;
				this.CancelButton = this.cancelButton;
				this.CanSize = false;
				this.ClientSize = new System.Drawing.Size(362, 108);
				this.Cursor = Cursors.AppStarting;
				this.MaximumSize = new System.Drawing.Size(1290, 745);
				this.Name = StringTable.bha(-1677511116);
				this.ShowInTaskbar = false;
				this.StartPosition = FormStartPosition.CenterParent;
				this.Text = StringTable.bha(-1677511151);
				this.ContainerPanel.ResumeLayout(false);
				this.ContainerPanel.PerformLayout();
				this.ResumeLayout(false);
		}
	}
}
