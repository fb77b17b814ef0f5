/*
 * Runs a queue of photo transfers through DownloadTask panels, keeping at most a fixed number
 * running at once and collecting the finished items in a dictionary keyed by photo id. OnLoad
 * calls AttemptUpload, which resets the counters and starts the first batch through BeginUpload.
 * Each completion handler updates a counter, removes its task, frees a slot and calls BeginUpload
 * again to refill it. The queue, active list and running count are changed under lock(this), and
 * UI work is posted to the UI thread with BeginInvoke.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Dranefen.FlickrServices;
using System.Collections;
using Dranefen.GUI;
using Localisation = QuasaNo.VisionsAlbumCreator.Localisation;

public sealed class DownloadDialog : SkinnedForm
{
	#region Member Data

	private FlickrConnector _connector;

	/// <summary>
	/// _current counts tasks started and not yet completed; BeginUpload only starts another while
	/// it is below _maxConcurrentUploads.
	/// </summary>
	private int _successCount, _failCount, _dupeCount, _current;
	/// <summary>
	/// Number of photos given to the constructor; used as the progress divisor and in the title
	/// text.
	/// </summary>
	private readonly int _uploadCount;
	/// <summary>
	/// Set once the queue is empty and nothing is running, so the completion path skips its final
	/// UpdateProgress after UploadsDone has set the bar to 100.
	/// </summary>
	private bool _done;

	private System.ComponentModel.IContainer components;
	private System.Windows.Forms.Label feedback;
	private Dranefen.GUI.Button cancelClose;
	private Dranefen.GUI.ProgressBar progressBar;
	private System.Windows.Forms.Panel bottomPanel;
	private System.Windows.Forms.Panel _topPanel;
	private SimplePanel _itemsPanel;
	private FlowLayoutPanel layoutPanel;
	private System.Windows.Forms.Label _title;

	#endregion

	#region Constructors

	public DownloadDialog(LabelPair[] photos) : this(AppServices.Instance.GetFlickrConnector(), photos, 3)
	{
	}

	public DownloadDialog(LabelPair[] photos, int concurrentUploads)
		: this(AppServices.Instance.GetFlickrConnector(), photos, concurrentUploads)
	{
	}

	public DownloadDialog(FlickrConnector connector, LabelPair[] photos)
		: this(connector, photos, 3)
	{
	}

	/// <summary>
	/// Cap on simultaneous tasks, read by both AttemptUpload and BeginUpload.
	/// </summary>
	private readonly int _maxConcurrentUploads = 4;

	private readonly Queue<LabelPair> _uploadQueue = new Queue<LabelPair>();
	private readonly ArrayList _activeUploads = new ArrayList();
	/// <summary>
	/// Finished items keyed by photo id and returned by GetDownloadedItems; Dictionary.Add throws
	/// if the same id is added twice.
	/// </summary>
	private readonly Dictionary<string, LabelPair> _dict = new Dictionary<string, LabelPair>();

	public DownloadDialog(FlickrConnector connector, LabelPair[] photos, int concurrentUploads)
	{
		InitializeComponent();

		foreach (LabelPair photo in photos)
		{
			_uploadQueue.Enqueue(photo);
		}

		_connector = connector;
		// Read after enqueueing, so it equals photos.Length.
		_uploadCount = _uploadQueue.Count;
	}

	#endregion

	#region Form Overrides

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad (e);
        // start
		this.AttemptUpload();
	}

	#endregion

	#region Private Methods

	private void AttemptUpload()
	{
		if(_uploadQueue.Count > 0)
		{
			_done = false;
			_successCount = 0;
			_failCount = 0;
			_dupeCount = 0;

			this.progressBar.Value = 0;
			this._title.Text = string.Format(Localisation.Strings.Uploading_X_photos, _uploadCount.ToString());
			this.cancelClose.Text = Localisation.Strings.Cancel;
			this.cancelClose.Tag = "cancel";
			
			// With a cap of 4 and 10 queued this starts 4 tasks; with 2 queued it starts 2.
			int numUpload = System.Math.Min(_maxConcurrentUploads, _uploadQueue.Count);
			for(int i=0; i<numUpload; i++)
			{
				this.BeginUpload();
			}
		}
	}

	private void BeginUpload()
	{
		// if we're a diff thread then do a begininvoke instead
		if(this.InvokeRequired)
		{
			// Re-enters on the UI thread, because this method adds controls to layoutPanel.
			BeginInvoke(new RefreshCallback(BeginUpload));
			return;
		}

		lock(this)
		{
			// do we have anything to upload?
			DownloadTask uploadPanel = null;
			// A new task needs both a queued item and a free slot; when neither is running nor
			// queued, the run is finished.
			if(_uploadQueue.Count > 0 && _current < _maxConcurrentUploads)
			{
				_current++;
				LabelPair photo = _uploadQueue.Dequeue();

				// A non-null photo id selects the replacing constructor. Otherwise the three-part
				// constructor is used.
				if(photo.GetPhotoId() != null)
				{
					uploadPanel = new DownloadTask(_connector, photo.GetFile(), photo.GetPhotoId());
				}
				else
				{
					uploadPanel = new DownloadTask(_connector, photo.GetFile(), photo.GetTitle(), photo.GetDescription());
				}

				// Failure and skip events go to overloads that also free the slot, so every
				// finished task lets the next one start.
				uploadPanel.AttachHandler(new EventHandler<CompletionEventArgs>(this.uploadPanel_Complete));
				uploadPanel.AttachHandler(new EventHandler<FailureEventArgs>(this.uploadPanel_Complete));
				uploadPanel.AttachHandler(new EventHandler<TransferProgressEventArgs>(this.uploadPanel_Progress));
				uploadPanel.AttachHandler(new EventHandler<SkipEventArgs>(this.uploadPanel_Complete));

				this.layoutPanel.Controls.Add(uploadPanel);
				
				// Added to _activeUploads before it starts, so UpdateProgress and the cancel
				// button can already see it.
				_activeUploads.Add(uploadPanel);
				uploadPanel.BeginUpload();
			}
			else if(_current == 0 && _uploadQueue.Count == 0)
			{
				_done = true;
				this.UploadsDone();
			}
		}
	}

	private void uploadPanel_Progress(object sender, TransferProgressEventArgs e)
	{
		this.UpdateProgress();
	}

	private void uploadPanel_Complete(object sender, SkipEventArgs e)
	{
		this._failCount++;
		// Passes false for success, so nothing is stored in _dict, and false for disposal, so the
		// task is cancelled but not disposed.
		this.uploadPanel_Complete(sender as DownloadTask, false, false);
	}

	private void uploadPanel_Complete(object sender, FailureEventArgs e)
	{
		this._dupeCount++;
		this.uploadPanel_Complete(sender as DownloadTask, true);
	}

	private void uploadPanel_Complete(object sender, CompletionEventArgs e)
	{
		this._successCount++;
		this.uploadPanel_Complete(sender as DownloadTask, true);
	}

	private void uploadPanel_Complete(DownloadTask uploader, bool success)
	{
		this.uploadPanel_Complete (uploader, success, true);
	}

	private void uploadPanel_Complete(DownloadTask uploader, bool success, bool disposeUploader)
	{
		// Only successful tasks with a photo id are stored; a task that replaces a photo is stored
		// with the two-part LabelPair.
		if (success && uploader.GetPhotoId() != null)
		{
			if (uploader.ReplacesPhoto())
			{
				_dict.Add(uploader.GetPhotoId(), 
					new LabelPair(uploader.GetSource(), uploader.GetPhotoId()));
			}
			else
			{
				_dict.Add(uploader.GetPhotoId(), 
					new LabelPair(uploader.GetSource(), uploader.GetDescription(), uploader.GetTitle()));
			}
		}

		// remove and free up
		_activeUploads.Remove(uploader);
		uploader.Cancel();

		if (disposeUploader)
		{
			uploader.Dispose();
		}

		// The slot is freed before BeginUpload, so that call can start the next queued item or, at
		// zero with an empty queue, finish the run.
		_current--;
		this.BeginUpload();		

        // make progress!
		if(!_done)
		{
			this.UpdateProgress();
		}
	}

	private void UpdateProgress()
	{
		if (this.feedback.InvokeRequired)
		{
			this.feedback.BeginInvoke(new RefreshCallback(this.UpdateProgress));
			return;
		}

		float currentProgress = 0f;
		// Each task weighs 1/_uploadCount of the bar. For example, with 4 photos and two tasks at
		// a progress of 40 each, the active tasks add 20; with one success and one fail, (2/4)*100
		// adds 50, so the bar shows 70.
		float overall = 1f / _uploadCount;
		foreach(DownloadTask panel in _activeUploads)
		{
			currentProgress += (panel.GetProgress() * overall);
		}

		this.progressBar.Value  = (int)currentProgress + (int)((float)(_successCount + _failCount)/(float)_uploadCount * (float)100);
		this._title.Text = string.Format(Localisation.Strings.Uploading_X_photos, _uploadCount.ToString());
		this.feedback.Text = string.Format(Localisation.Strings.Upload_progress_info, _successCount.ToString(), _failCount.ToString(), _dupeCount.ToString());
	}

	private void UploadsDone()
	{
		if(this.feedback.InvokeRequired)
		{
			this.feedback.BeginInvoke(new RefreshCallback(this.UploadsDone));
			return;
		}

		this.cancelClose.Text = Localisation.Strings.Close;
		this.cancelClose.Tag = "close";

		this._title.Text = string.Format(Localisation.Strings.Uploaded_X_photos, _uploadCount.ToString());
		this.feedback.Text = string.Format(Localisation.Strings.Upload_progress_info, _successCount.ToString(), _failCount.ToString(), _dupeCount.ToString());
		this.progressBar.Value = 100;

		// When any failure was counted, the dialog stays open with the counts shown until Close is
		// pressed.
		if (_failCount == 0)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}

	private void cancelClose_Click(object sender, EventArgs e)
	{
		// The Tag, not the localised Text, tells the cancel mode from the close mode.
		if((this.cancelClose.Tag as string) == "cancel")
		{
			lock(this)
			{
				// Under the lock, clearing the queue keeps completion handlers from starting new
				// tasks while the running ones are cancelled.
				_uploadQueue.Clear();

				if (_activeUploads != null && _activeUploads.Count > 0)
				{
					foreach(DownloadTask uploader in _activeUploads)
					{
						uploader.Cancel();
					}
				}
			}
		}
		
		this.Close();
	}
	
	public Dictionary<string, LabelPair> GetDownloadedItems()
	{
		return _dict;
	}
	
	#endregion

	#region Component Designer generated code
	
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing && (components != null) )
		{
			components.Dispose();
		}
		base.Dispose( disposing );
	}
	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.feedback = new System.Windows.Forms.Label();
		this.cancelClose = new Dranefen.GUI.Button();
		this.progressBar = new Dranefen.GUI.ProgressBar();
		this.bottomPanel = new System.Windows.Forms.Panel();
		this._topPanel = new System.Windows.Forms.Panel();
		this._title = new System.Windows.Forms.Label();
		this._itemsPanel = new Dranefen.GUI.SimplePanel();
		this.layoutPanel = new System.Windows.Forms.FlowLayoutPanel();
		this.ContainerPanel.SuspendLayout();
		this.bottomPanel.SuspendLayout();
		this._topPanel.SuspendLayout();
		this._itemsPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// ContainerPanel
		// 
		this.ContainerPanel.Controls.Add(this._itemsPanel);
		this.ContainerPanel.Controls.Add(this._topPanel);
		this.ContainerPanel.Controls.Add(this.bottomPanel);
		this.ContainerPanel.Size = new System.Drawing.Size(364, 215);
		// 
		// feedback
		// 
		this.feedback.Dock = System.Windows.Forms.DockStyle.Fill;
		this.feedback.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
		this.feedback.Location = new System.Drawing.Point(0, 24);
		this.feedback.Name = "feedback";
		this.feedback.Size = new System.Drawing.Size(364, 21);
		this.feedback.TabIndex = 1;
		this.feedback.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// cancelClose
		// 
		this.cancelClose.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
		this.cancelClose.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
		this.cancelClose.Image = null;
		this.cancelClose.Location = new System.Drawing.Point(281, 5);
		this.cancelClose.Name = "cancelClose";
		this.cancelClose.Size = new System.Drawing.Size(80, 22);
		this.cancelClose.SkinPath = "Resources.skinnedbutton_mace03";
		this.cancelClose.TabIndex = 0;
		this.cancelClose.Text = "cancel";
		this.cancelClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.cancelClose.Click += new System.EventHandler(this.cancelClose_Click);
		// 
		// progressBar
		// 
		this.progressBar.Anchor = ((AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.progressBar.BaseColor = System.Drawing.Color.FromArgb(((System.Byte)(20)), ((System.Byte)(20)), ((System.Byte)(20)));
		this.progressBar.Location = new System.Drawing.Point(4, 8);
		this.progressBar.Name = "progressBar";
		this.progressBar.ProgressWrap = Dranefen.GUI.TextureWrapMode.Tile;
		this.progressBar.Pushed = false;
		this.progressBar.Size = new System.Drawing.Size(274, 14);
		this.progressBar.TabIndex = 1;
		this.progressBar.TabStop = false;
		this.progressBar.Text = "progressBar1";
		this.progressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.progressBar.TweenType = Dranefen.General.Tween.TweenType.Linear;
		this.progressBar.Value = 0;
		this.progressBar.ValueFormat = "";
		// 
		// bottomPanel
		// 
		this.bottomPanel.BackColor = System.Drawing.Color.WhiteSmoke;
		this.bottomPanel.Controls.Add(this.progressBar);
		this.bottomPanel.Controls.Add(this.cancelClose);
		this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.bottomPanel.Location = new System.Drawing.Point(0, 183);
		this.bottomPanel.Name = "bottomPanel";
		this.bottomPanel.Size = new System.Drawing.Size(364, 32);
		this.bottomPanel.TabIndex = 0;
		// 
		// _topPanel
		// 
		this._topPanel.Controls.Add(this.feedback);
		this._topPanel.Controls.Add(this._title);
		this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
		this._topPanel.Location = new System.Drawing.Point(0, 0);
		this._topPanel.Name = "_topPanel";
		this._topPanel.Size = new System.Drawing.Size(364, 45);
		this._topPanel.TabIndex = 1;
		// 
		// _title
		// 
		this._title.Dock = System.Windows.Forms.DockStyle.Top;
		this._title.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
		this._title.Location = new System.Drawing.Point(0, 0);
		this._title.Name = "_title";
		this._title.Size = new System.Drawing.Size(364, 24);
		this._title.TabIndex = 0;
		this._title.Text = "Uploading X photos";
		this._title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		// 
		// _itemsPanel
		// 
		this._itemsPanel.BottomBorderColor = System.Drawing.Color.Silver;
		this._itemsPanel.Controls.Add(this.layoutPanel);
		this._itemsPanel.DefaultBorderColor = System.Drawing.Color.Silver;
		this._itemsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this._itemsPanel.LeftBorderColor = System.Drawing.Color.Silver;
		this._itemsPanel.Location = new System.Drawing.Point(0, 45);
		this._itemsPanel.Name = "_itemsPanel";
		this._itemsPanel.RightBorderColor = System.Drawing.Color.Silver;
		this._itemsPanel.Size = new System.Drawing.Size(364, 138);
		this._itemsPanel.TabIndex = 2;
		this._itemsPanel.TopBorderColor = System.Drawing.Color.Silver;
		// 
		// layoutPanel
		// 
		this.layoutPanel.Anchor = ((AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
		this.layoutPanel.Location = new System.Drawing.Point(7, 6);
		this.layoutPanel.Name = "layoutPanel";
		this.layoutPanel.Size = new System.Drawing.Size(350, 127);
		this.layoutPanel.TabIndex = 0;
		// 
		// EntryForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CanSize = false;
		this.ClientSize = new System.Drawing.Size(374, 247);
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "EntryForm";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "EntryForm";
		this.ContainerPanel.ResumeLayout(false);
		this.bottomPanel.ResumeLayout(false);
		this.bottomPanel.PerformLayout();
		this._topPanel.ResumeLayout(false);
		this._itemsPanel.ResumeLayout(false);
		this.ResumeLayout(false);

	}
	#endregion


	#endregion

	/// <summary>
	/// Parameterless delegate used to re-post methods to the UI thread through BeginInvoke.
	/// </summary>
	private  delegate void RefreshCallback();
}
