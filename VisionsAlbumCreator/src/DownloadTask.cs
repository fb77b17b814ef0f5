using System;
using System.IO;
using System.Windows.Forms;
using Dranefen.FlickrServices;

/// <summary>
/// One photo of a DownloadDialog batch: sends a file to the account, shows its progress and tells
/// the dialog how it ended.
/// </summary>
public sealed class DownloadTask : UserControl
{
	private readonly FlickrConnector connector;
	private readonly string source;
	private readonly string replacePhotoId;
	private readonly string title;
	private readonly string description;
	private readonly bool replacesPhoto;
	private FlickrPhotoUploader uploader;
	private Stream stream;
	private string photoId;
	private float progress;

	private EventHandler<CompletionEventArgs> completed;
	private EventHandler<FailureEventArgs> failed;
	private EventHandler<TransferProgressEventArgs> progressChanged;
	private EventHandler<SkipEventArgs> skipped;

	private Label nameLabel;
	private System.Windows.Forms.ProgressBar progressBar;

	/// <summary>
	/// Sends the file in place of the photo with the given id
	/// </summary>
	public DownloadTask(FlickrConnector connector, string file, string replacePhotoId)
		: this(connector, file, null, null, replacePhotoId, true)
	{
	}

	/// <summary>
	/// Sends the file as a new photo with the given title and description
	/// </summary>
	public DownloadTask(FlickrConnector connector, string file, string title, string description)
		: this(connector, file, title, description, null, false)
	{
	}

	private DownloadTask(FlickrConnector connector, string file, string title, string description, string replacePhotoId, bool replacesPhoto)
	{
		this.connector = connector;
		this.source = file;
		this.title = title;
		this.description = description;
		this.replacePhotoId = replacePhotoId;
		this.replacesPhoto = replacesPhoto;

		nameLabel = new Label();
		nameLabel.AutoEllipsis = true;
		nameLabel.Dock = DockStyle.Top;
		nameLabel.Text = Path.GetFileName(file);
		progressBar = new System.Windows.Forms.ProgressBar();
		progressBar.Dock = DockStyle.Bottom;
		progressBar.Height = 12;
		Controls.Add(nameLabel);
		Controls.Add(progressBar);
		Size = new System.Drawing.Size(300, 36);
	}

	public void AttachHandler(EventHandler<CompletionEventArgs> handler)
	{
		completed += handler;
	}

	public void AttachHandler(EventHandler<FailureEventArgs> handler)
	{
		failed += handler;
	}

	public void AttachHandler(EventHandler<TransferProgressEventArgs> handler)
	{
		progressChanged += handler;
	}

	public void AttachHandler(EventHandler<SkipEventArgs> handler)
	{
		skipped += handler;
	}

	/// <summary>
	/// Starts sending on a background thread; a photo that can't be read or sent is skipped.
	/// </summary>
	public void BeginUpload()
	{
		try
		{
			stream = File.OpenRead(source);
		}
		catch (Exception)
		{
			if (skipped != null)
			{
				skipped(this, new SkipEventArgs());
			}
			return;
		}

		uploader = replacesPhoto
			? new FlickrPhotoUploader(connector, stream, replacePhotoId)
			: new FlickrPhotoUploader(connector, stream, title, description, string.Empty, 0, 0, 0);
		uploader.UploadProgress += OnUploadProgress;
		uploader.UploadFinished += OnUploadFinished;
		uploader.UploadFailed += OnUploadFailed;
		uploader.BeginPhotoUpload();
	}

	private void OnUploadProgress(object sender, TransferProgressEventArgs e)
	{
		progress = e.ProgressPercents;
		SetProgressBar((int)progress);
		if (progressChanged != null)
		{
			progressChanged(this, e);
		}
	}

	/// <summary>
	/// The dialog handles the end of a task on its own thread: it disposes the task there.
	/// </summary>
	private void OnUploadFinished(object sender, FlickrPhotoEventArgs e)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler<FlickrPhotoEventArgs>(OnUploadFinished), sender, e);
			return;
		}
		photoId = e.PhotoID ?? uploader.ReturnedPhotoId;
		progress = 100;
		SetProgressBar(100);
		CloseStream();
		if (completed != null)
		{
			completed(this, new CompletionEventArgs());
		}
	}

	private void OnUploadFailed(object sender, FlickrPhotoTransferFailed e)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new EventHandler<FlickrPhotoTransferFailed>(OnUploadFailed), sender, e);
			return;
		}
		CloseStream();
		if (skipped != null)
		{
			skipped(this, new SkipEventArgs());
		}
	}

	private void SetProgressBar(int value)
	{
		if (IsDisposed)
		{
			return;
		}
		if (InvokeRequired)
		{
			BeginInvoke(new Action<int>(SetProgressBar), value);
			return;
		}
		progressBar.Value = Math.Max(0, Math.Min(100, value));
	}

	private void CloseStream()
	{
		if (stream != null)
		{
			stream.Close();
			stream = null;
		}
	}

	/// <summary>
	/// Stops sending; does nothing once the photo is sent.
	/// </summary>
	public void Cancel()
	{
		if (uploader != null && photoId == null)
		{
			uploader.Abort();
		}
		CloseStream();
	}

	public string GetPhotoId()
	{
		return photoId;
	}

	public float GetProgress()
	{
		return progress;
	}

	public bool ReplacesPhoto()
	{
		return replacesPhoto;
	}

	public string GetSource()
	{
		return source;
	}

	public string GetDescription()
	{
		return description;
	}

	public string GetTitle()
	{
		return title;
	}
}
