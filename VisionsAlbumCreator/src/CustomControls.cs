/*
 * Provides two WinForms controls and the event-argument types they raise while fetching photo
 * thumbnails through the Flickr service wrapper. IconLinkLabel pairs an icon with a link label,
 * re-raises link clicks with itself as sender, and sets its own height from the measured text.
 * PhotoDownloadControl runs each download on its own worker thread: it fetches details and sizes,
 * reuses or refreshes a cached JPEG, and marshals start, progress, completion, failure and abort
 * notices back to the GUI thread before raising its own events. Every handler list in both
 * controls is a delegate field updated by compare-exchange loops, so handlers can be added or
 * removed from any thread. Callers construct the control, register handlers, then call
 * StartDownload, and may call CancelDownload at any time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using FlickrServices = Dranefen.FlickrServices;


// LinkLabel with icon in front of it.
[ToolboxItem(false)]
internal sealed class IconLinkLabel : UserControl
{
	/// <summary>
	/// Same signature as LinkLabelLinkClickedEventHandler, so subscribers never need a reference to
	/// the inner LinkLabel.
	/// </summary>
	public delegate void LinkClickedHandler(object sender, LinkLabelLinkClickedEventArgs e);


	// Occurs when link is clicked
	private LinkClickedHandler linkClicked;

	// designer variables
	private IContainer components;
	/// <summary>
	/// Docked Fill, so it takes whatever width PicBox (docked Left) leaves over.
	/// </summary>
	private LinkLabel LblText;
	private PictureBox PicBox;

	// label size mode
	private AutoSizeMode2 mode = AutoSizeMode2.Ellipsis;



	#region .ctor

	// constructors
	public IconLinkLabel(string text, LinkArea linkArea)
	{
		// InitializeComponent must run first because SetText and SetLinkArea dereference LblText
		// and PicBox; SetText also resizes using the default Ellipsis mode, since the mode can't
		// be changed before construction ends.
		InitializeComponent();
		SetText(text);
		SetLinkArea(linkArea);
	}

	public IconLinkLabel()
	{
		InitializeComponent();
	}

	#endregion
	

	#region events

	// adds new LinkClicked event handler
	public void AddLinkClickedHandler(LinkClickedHandler handler)
	{
		// Lock-free add: build a combined delegate from the value read, then swap it in only if
		// the field still holds that value; if another thread changed it meanwhile, retry with the
		// new value. Delegates are immutable, so a list being invoked elsewhere is never altered.
		LinkClickedHandler current = linkClicked;
		LinkClickedHandler previous;

		do
		{
			previous = current;
			// Combine with a null previous simply yields handler, so the first registration needs
			// no special case.
			LinkClickedHandler multi = (LinkClickedHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref linkClicked, multi, previous);
		} while (current != previous);
	}


	// Removes LinkClicked handler method supplied
	public void RemoveLinkClickedHandler(LinkClickedHandler handler)
	{
		LinkClickedHandler current = linkClicked;
		LinkClickedHandler previous;

		do
		{
			previous = current;
			// Remove drops the last occurrence of handler; if it isn't registered the same list
			// comes back and the swap succeeds at once, and removing the only handler leaves null.
			LinkClickedHandler multi = (LinkClickedHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref linkClicked, multi, previous);
		} while (current != previous);
	}


	// OnLinkClicked helper
	private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		// Does nothing while no handler is registered.
		if (linkClicked != null) linkClicked(sender, e);
	}

	#endregion

	// image getter and setter
	public Image GetImage()
	{
		return PicBox.Image;
	}

	public void SetImage(Image image)
	{
		PicBox.Image = image;
	}

	// text getter and setter
	public string GetText()
	{
		return LblText.Text;
	}

	public void SetText(string text)
	{
		LblText.Text = text;
		// Height is recomputed only here, after each text change.
		ResizeLabel();
	}

	// link area getter and setter
	public LinkArea GetLinkArea()
	{
		return LblText.LinkArea;
	}

	public void SetLinkArea(LinkArea linkArea)
	{
		LblText.LinkArea = linkArea;
	}


	// size mode getter and setter
	public AutoSizeMode2 GetAutoSizeMode()
	{
		return mode;
	}

	public void SetAutoSizeMode(AutoSizeMode2 sizeMode)
	{
		// The new mode takes effect at the next SetText, since this setter doesn't call
		// ResizeLabel.
		mode = sizeMode;
	}


	// resizes label to autosize if necessary
	private void ResizeLabel()
	{
		// Measures with the label's own font on a Graphics that is disposed straight away, as it
		// holds a GDI handle.
		Graphics formGraphics = this.CreateGraphics();
		SizeF sizeOfText = formGraphics.MeasureString(LblText.Text, LblText.Font);
		formGraphics.Dispose();

		switch (mode)
		{
			// A mode value outside the three cases leaves height and AutoEllipsis as they are.
			default:
				break;

				// ellipsis
			case AutoSizeMode2.Ellipsis:
				LblText.AutoEllipsis = true;
				// Single-line height, truncated by the cast (13.8 becomes 13); overflowing text
				// ends in an ellipsis.
				this.Height = (int)(sizeOfText.Height);
				break;


				// typewriter style (no wrap)
			case AutoSizeMode2.NoWrap:
				// Same height as Ellipsis, but overflowing text is clipped without an ellipsis.
				LblText.AutoEllipsis = false;
				this.Height = (int)(sizeOfText.Height);
				break;


				// word wrap mode
			case AutoSizeMode2.Wrap:
				LblText.AutoEllipsis = false;
				// Example: text 250 px plus a 16 px icon gives 266; with client width 150, 266/150
				// truncates to 1, so height is 2 times the truncated line height.
				float totalWidth = sizeOfText.Width + PicBox.Width;
				Size clientSize = this.ClientSize;
				int numLines = (int)(totalWidth / clientSize.Width);
				this.Height = (int)sizeOfText.Height * (numLines + 1);
				break;
		}
	}


	// LinkClicked handler of contained LinkLabel
	private void LblText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
	{
		// Re-raises with this control as sender instead of the inner LinkLabel.
		OnLinkClicked(this, e);
	}


	// releases designer components
	protected override void Dispose(bool disposing)
	{
		// Disposes the designer container if one exists; the base call then disposes the child
		// controls.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	#region designer

	/// <summary>
	/// PicBox is added after LblText, so it docks first along the left edge and the Fill label gets
	/// the rest; MinimumSize keeps the control at least 100x16.
	/// </summary>
	private void InitializeComponent()
	{
		this.LblText = new LinkLabel();
		this.PicBox = new PictureBox();
		((ISupportInitialize)(this.PicBox)).BeginInit();
		this.SuspendLayout();
		// 
		// LblText
		// 
		this.LblText.AutoEllipsis = true;
		this.LblText.Dock = DockStyle.Fill;
		this.LblText.Location = new Point(16, 0);
		this.LblText.Name = StringTable.bha(-1677506023);
		this.LblText.Size = new Size(134, 16);
		this.LblText.TabIndex = 0;
		this.LblText.TabStop = true;
		this.LblText.Text = StringTable.bha(-1677506070);
		this.LblText.TextAlign = ContentAlignment.MiddleLeft;
		this.LblText.UseCompatibleTextRendering = true;
		this.LblText.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LblText_LinkClicked);
		// 
		// PicBox
		// 
		this.PicBox.Dock = DockStyle.Left;
		this.PicBox.Image = ImageResources.bas();
		this.PicBox.Location = new Point(0, 0);
		this.PicBox.Name = StringTable.bha(-1677506061);
		this.PicBox.Size = new Size(16, 16);
		this.PicBox.SizeMode = PictureBoxSizeMode.CenterImage;
		this.PicBox.TabIndex = 1;
		this.PicBox.TabStop = false;
		// 
		// IconLinkLabel
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.LblText);
		this.Controls.Add(this.PicBox);
		this.Font = new Font(StringTable.bha(-1677513510), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
		this.MinimumSize = new Size(100, 16);
		this.Name = StringTable.bha(-1677506109);
		this.Size = new Size(150, 16);
		((ISupportInitialize)(this.PicBox)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion
}


// this is only an exception which should never occur
public sealed class LookupException : Exception
{
	/// <summary>
	/// Carries a fixed message and no inner exception.
	/// </summary>
	public LookupException()
		: base("Item does not belong to any TreeView")
	{ }
}


// event (base) arguments - full photo details object
public class PhotoDetailsEventArgs : EventArgs
{
	private FlickrServices.FullPhotoDetails details;
	private string photoID;

	
	//ctor
	public PhotoDetailsEventArgs(FlickrServices.FullPhotoDetails photoInfo)
	{
		// A null photoInfo is allowed and leaves both the ID and the details null, for example
		// when an abort happens before details were fetched.
		photoID = photoInfo != null ? photoInfo.ID : null;
		details = photoInfo;
	}


	// getter for photoID
	public string GetPhotoId()
	{
		return photoID;
	}

	// getter for fullPhotoDetails
	public FlickrServices.FullPhotoDetails GetPhotoDetails()
	{
		return details;
	}
}


// Picture thumbnail with text and border.
[ToolboxItem(false)]
internal sealed class PhotoDownloadControl : UserControl
{

	#region variables

	// event handlers
	private EventHandler<DownloadCompletedEventArgs> thumbnailDownloaded;
	/// <summary>
	/// Each event is stored as a plain delegate field, swapped by the compare-exchange loops below.
	/// </summary>
	private EventHandler<FlickrServices.TransferProgressEventArgs> thumbDownloadProgress;
	private EventHandler<PhotoDetailsEventArgs> thumbnailDownloadAborted;
	private EventHandler<DownloadFailedEventArgs> thumbnailDownloadingFailed;
	
	// downloading thread
	private Thread downloadingThread;

	// Flickr service
	private FlickrServices.FlickrConnector flickrService;

	// Flickr photo ID
	private string photoID;

	// path where to save downloaded thumbnails
	private string targetDir;
	
	// copy of last path of downloaded file
	private string lastDwnldPath;

	// copy of last downloaded file
	private Bitmap thumbnail;

	// flags that downloading process has been aborted
	private bool wasAborted;

	// Full Flickr photo details (id, title, tags)
	private FlickrServices.FullPhotoDetails photoDetails;

	// downloader of the current thumbnail (aborted together with the thread)
	private FlickrServices.FlickrPhotoDownloader downloader;

	// Downloaded percentage
	private int downloadedPercent;

	// designer variables
	private IContainer components;
	/// <summary>
	/// Shows both the bitmap and status text such as "Downloading 42%".
	/// </summary>
	private Dranefen.GUI.PictureBox PicThumbnailBox;
	/// <summary>
	/// Its Tag decides what a click does; it is enabled when the transfer starts and disabled on
	/// completion or abort.
	/// </summary>
	private Dranefen.GUI.Button BtnDone;

	#endregion


	#region .ctors

	/// <summary>
	/// photoInfo must not be null (its ID is read here); with details known, the worker skips
	/// Photos_GetInfo.
	/// </summary>
	public PhotoDownloadControl(FlickrServices.FlickrConnector flrService, FlickrServices.FullPhotoDetails photoInfo, string tmpDir)
	{
		// data
		this.flickrService = flrService;
		this.photoDetails = photoInfo;
		this.photoID = photoInfo.ID;
		this.targetDir = tmpDir;

		// gui
		InitializeComponent();
	}

	/// <summary>
	/// Details stay null until the worker thread fetches them with Photos_GetInfo.
	/// </summary>
	public PhotoDownloadControl(FlickrServices.FlickrConnector flrService, string photoID, string tmpDir)
	{
		// data
		this.flickrService = flrService;
		this.photoID = photoID;
		this.targetDir = tmpDir;


		// gui
		InitializeComponent();
	}

	#endregion


	#region handler registration

	// Registers ThumbnailDownloaded event handler
	public void AddDownloadCompletedHandler(EventHandler<DownloadCompletedEventArgs> handler)
	{
		// Same retry-until-unchanged swap as in IconLinkLabel.
		EventHandler<DownloadCompletedEventArgs> current = thumbnailDownloaded;
		EventHandler<DownloadCompletedEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<DownloadCompletedEventArgs> multi = (EventHandler<DownloadCompletedEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloaded, multi, previous);
		} while (current != previous);
	}

	// Unregisters ThumbnailDownloaded event handler
	public void RemoveDownloadCompletedHandler(EventHandler<DownloadCompletedEventArgs> handler)
	{
		EventHandler<DownloadCompletedEventArgs> current = thumbnailDownloaded;
		EventHandler<DownloadCompletedEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<DownloadCompletedEventArgs> multi = (EventHandler<DownloadCompletedEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloaded, multi, previous);
		} while (current != previous);
	}

	// registers download progress event handler
	public void AddDownloadCompletedHandler(EventHandler<FlickrServices.TransferProgressEventArgs> handler)
	{
		// The handler's type selects which event this overload registers: here, progress.
		EventHandler<FlickrServices.TransferProgressEventArgs> current = thumbDownloadProgress;
		EventHandler<FlickrServices.TransferProgressEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<FlickrServices.TransferProgressEventArgs> multi = (EventHandler<FlickrServices.TransferProgressEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref thumbDownloadProgress, multi, previous);
		} while (current != previous);
	}

	// unregisters download progress event handler
	public void RemoveDownloadCompletedHandler(EventHandler<FlickrServices.TransferProgressEventArgs> handler)
	{
		EventHandler<FlickrServices.TransferProgressEventArgs> current = thumbDownloadProgress;
		EventHandler<FlickrServices.TransferProgressEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<FlickrServices.TransferProgressEventArgs> multi = (EventHandler<FlickrServices.TransferProgressEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref thumbDownloadProgress, multi, previous);
		} while (current != previous);
	}

	// registers download aborted event handler
	public void AddDownloadCompletedHandler(EventHandler<PhotoDetailsEventArgs> handler)
	{
		// Registers for the abort event, chosen by the PhotoDetailsEventArgs handler type.
		EventHandler<PhotoDetailsEventArgs> current = thumbnailDownloadAborted;
		EventHandler<PhotoDetailsEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<PhotoDetailsEventArgs> multi = (EventHandler<PhotoDetailsEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloadAborted, multi, previous);
		} while (current != previous);
	}

	// unregisters download aborted event handler
	public void RemoveDownloadCompletedHandler(EventHandler<PhotoDetailsEventArgs> handler)
	{
		EventHandler<PhotoDetailsEventArgs> current = thumbnailDownloadAborted;
		EventHandler<PhotoDetailsEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<PhotoDetailsEventArgs> multi = (EventHandler<PhotoDetailsEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloadAborted, multi, previous);
		} while (current != previous);
	}

	// registers thumbnailDownloadingFailed event
	public void AddDownloadCompletedHandler(EventHandler<DownloadFailedEventArgs> handler)
	{
		// Registers for the failure event, chosen by the DownloadFailedEventArgs handler type.
		EventHandler<DownloadFailedEventArgs> current = thumbnailDownloadingFailed;
		EventHandler<DownloadFailedEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<DownloadFailedEventArgs> multi = (EventHandler<DownloadFailedEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloadingFailed, multi, previous);
		} while (current != previous);
	}

	// unregisters thumbnailDownloadingFailed event
	public void RemoveDownloadCompletedHandler(EventHandler<DownloadFailedEventArgs> handler)
	{
		EventHandler<DownloadFailedEventArgs> current = thumbnailDownloadingFailed;
		EventHandler<DownloadFailedEventArgs> previous;

		do
		{
			previous = current;
			EventHandler<DownloadFailedEventArgs> multi = (EventHandler<DownloadFailedEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref thumbnailDownloadingFailed, multi, previous);
		} while (current != previous);
	}

	#endregion


	#region event invocators

	// Invokes registered ThumbnailDownloaded handlers
	private void RaiseThumbnailDownloaded(object sender, DownloadCompletedEventArgs e)
	{
		// Every caller of these Raise methods reaches them only after its InvokeRequired check, so
		// handlers run on the GUI thread.
		if (thumbnailDownloaded != null)
			thumbnailDownloaded(sender, e);
	}

	// "broadcasts" for listeners that download has been aborted
	private void RaiseThumbnailDownloadAborted(object sender, PhotoDetailsEventArgs e)
	{
		if (thumbnailDownloadAborted != null)
			thumbnailDownloadAborted(sender, e);
	}

	// "broadcasts" thumbnail download progress notifications
	private void RaiseThumbnailDownloadProgress(object sender, FlickrServices.TransferProgressEventArgs e)
	{
		if (thumbDownloadProgress != null)
			thumbDownloadProgress(sender, e);
	}

	// "broadcasts" for listeners that thumbnail downloading failed
	private void RaiseThumbnailDownloadingFailed(object sender, DownloadFailedEventArgs e)
	{
		if (thumbnailDownloadingFailed != null)
			thumbnailDownloadingFailed(sender, e);
	}

	#endregion


	#region downloader notifications

	// updates progress on GUI thread and forwards it to listeners
	private void OnThumbnailDownloadProgress(object sender, FlickrServices.TransferProgressEventArgs e)
	{
		// Invoke is synchronous, so the worker waits until the GUI has shown each progress step.
		if (this.InvokeRequired)
		{
			this.Invoke(new EventHandler<FlickrServices.TransferProgressEventArgs>(OnThumbnailDownloadProgress), new object[] { sender, e });
			return;
		}

		// Ignores notices after an abort or failure and those carrying a different PhotoID; the
		// cast truncates, so 42.9 percent shows as 42.
		if (!wasAborted && e.PhotoID == this.photoID)
		{
			this.downloadedPercent = (int)e.ProgressPercents;
			this.PicThumbnailBox.Text = string.Format("Downloading {0}%", this.downloadedPercent);
			RaiseThumbnailDownloadProgress(this, e);
		}
	}

	// shows on GUI thread that downloading has started
	private void OnThumbnailDownloadingStarted(object sender, FlickrServices.FlickrPhotoEventArgs e)
	{
		if (this.InvokeRequired)
		{
			this.Invoke(new EventHandler<FlickrServices.FlickrPhotoEventArgs>(OnThumbnailDownloadingStarted), new object[] { sender, e });
			return;
		}

		// Only notices for this control's photo enable the button.
		if (e.PhotoID == this.photoID)
		{
			this.PicThumbnailBox.Text = StringTable.bha(-1677506149);
			this.BtnDone.Enabled = true;
		}
	}

	#endregion


	// downloads thumbnail.
	// Creates new thread, then exits
	public void StartDownload()
	{
		// Cancelling first keeps at most one worker per control.
		CancelDownload();
		this.downloadingThread = new Thread(new ThreadStart(StartDownloading));
		this.downloadingThread.Start();
	}

	// aborts downloading process (if found).
	public void CancelDownload()
	{
		if (downloadingThread != null)
		{
			// The downloader is aborted before the thread so a transfer blocking inside
			// DownloadPhotoAndWait stops too; Thread.Abort then raises ThreadAbortException in
			// StartDownloading, which calls OnWasAborted.
			if (this.downloader != null)
			{
				this.downloader.Abort();
			}
			downloadingThread.Abort();
			// Waits at most 3 seconds and continues whether or not the worker ended.
			downloadingThread.Join(3000);
		}
	}



	// invoked on main thread after downloadingThread has been aborted.
	private void OnWasAborted()
	{
		if (this.InvokeRequired)
		{
			// BeginInvoke rather than Invoke. The GUI thread may be blocked in Join inside
			// CancelDownload, and a synchronous Invoke would then wait on it.
			// The notice is dropped if another download thread has replaced this one meanwhile.
			Thread aborted = Thread.CurrentThread;
			this.BeginInvoke(new CancelHandler(delegate
			{
				// The delegate runs on the GUI thread, so the nested call goes straight to the UI
				// updates below.
				if (this.downloadingThread == aborted)
					OnWasAborted();
			}));
			return;
		}


		// Set so that late progress notices from the aborted transfer are ignored; photoDetails
		// may still be null here.
		this.wasAborted = true;
		this.PicThumbnailBox.Text = "Download Aborted";
		this.BtnDone.Enabled = false;

		RaiseThumbnailDownloadAborted(this, new PhotoDetailsEventArgs(photoDetails));
	}

	// "broadcasts" on GUI thread for listeners that downloading failed
	private void OnThumbnailDownloadingFailed(Exception ex)
	{
		if (this.InvokeRequired)
		{
			// BeginInvoke lets the worker finish without waiting on the GUI.
			this.BeginInvoke(new ErrorHandler(OnThumbnailDownloadingFailed), new object[] { ex });
			return;
		}
		this.wasAborted = true;
		// Falls back to the photo ID when details never loaded, for example because Photos_GetInfo
		// itself threw.
		string title = this.photoDetails != null ? this.photoDetails.Title : this.photoID;
		this.PicThumbnailBox.Text = string.Format("Download {0} failed.\nReason: {1}", title, ex.Message);
		// GetProgressPercent then reports 100 for a failed download just as for a completed one.
		this.downloadedPercent = 100;
		// Restores the "Close" tag so a later click cancels rather than disposing.
		this.BtnDone.Tag = "Close";
		this.BtnDone.Text = "Close";

		RaiseThumbnailDownloadingFailed(this, new DownloadFailedEventArgs(this.photoDetails, ex));
	}

	// Fires Downloaded Event on GUI thread
	private void OnThumbnailDownloaded(object sender, DownloadCompletedEventArgs e)
	{
		if (this.InvokeRequired)
		{
			this.BeginInvoke(new EventHandler<DownloadCompletedEventArgs>(OnThumbnailDownloaded), new object[] { sender, e });
			return;
		}

		// flag that it is completed
		this.downloadedPercent = 100;


		this.PicThumbnailBox.Text = "Download Completed";
		this.BtnDone.Enabled = false;

		// sender is the control itself, as passed by StartDownloading.
		RaiseThumbnailDownloaded(sender, e);
	}

	// makes GUI waiting/normal
	private void OnThreadStateChanged(bool isStarting)
	{
		if (this.InvokeRequired)
		{
			this.BeginInvoke(new BusyCursorHandler(OnThreadStateChanged), new object[] { isStarting });
			return;
		}
		// AppStarting cursor while the worker runs; the finally block in StartDownloading restores
		// Default on every exit.
		if (isStarting)
			this.Cursor = Cursors.AppStarting;
		else
			this.Cursor = Cursors.Default;
	}


	// downloads thumbnail synchronously.
	// Is invoked by new downloading thread.
	private void StartDownloading()
	{
		try
		{
			// Reset at the start of every run so getters never return a previous run's results.
			this.wasAborted = false;
			this.lastDwnldPath = null;
			this.thumbnail = null;
			this.downloadedPercent = 0;

			// flag that this thread is doing something
			this.OnThreadStateChanged(true);

			if (this.photoDetails == null)
			{
				// Blocking service call on the worker thread; any exception it throws ends in the
				// failure event.
				this.photoDetails = this.flickrService.Photos_GetInfo(this.photoID);
			}

			FlickrServices.PhotoSizes photoSizes = flickrService.Photos_GetSizes(this.photoID);
			// Example: title "a/b:c" and ID "123" give "a_b_c_123.jpg" in targetDir; a null title
			// formats as empty, giving "_123.jpg".
			string tmpFilePath = string.Format(@"{0}\{1}_{2}.jpg", this.targetDir, ToFileNamePart(this.photoDetails.Title), ToFileNamePart(this.photoDetails.ID.ToString()));

			// declare photo urls
			string sizeSquareUrl = null;
			string sizeThumbUrl = null;
			string sizeSmallUrl = null;
			string sizeFallbackUrl = null;

			if (photoSizes != null)
			{
				if (photoSizes.Sizes != null)
				{
					for (int i = 0; i < photoSizes.Sizes.Length; i++)
					{
						// If a label appears more than once, the later entry wins.
						switch (photoSizes.Sizes[i].Label)
						{
							case "Square":
								sizeSquareUrl = photoSizes.Sizes[i].Source;
								break;
							case "Thumbnail":
								sizeThumbUrl = photoSizes.Sizes[i].Source;
								break;
							case "Small":
								sizeSmallUrl = photoSizes.Sizes[i].Source;
								break;
							default:
								// Any other label is compared with one string-table entry to pick
								// a last-resort size.
								if (photoSizes.Sizes[i].Label == StringTable.bha(-1677506292))
								{
									sizeFallbackUrl = photoSizes.Sizes[i].Source;
								}
								break;
						}
					}
				}
			}

			// check whether existing tmppic downloaded before this time
			bool needDownload = false;

			// The cached file is reused unless the photo's LastUpdate is later than the file's UTC
			// write time.
			if (File.Exists(tmpFilePath))
			{
				FileInfo file = new FileInfo(tmpFilePath);
				if (photoDetails.Dates.LastUpdate > file.LastWriteTimeUtc)
				{
					needDownload = true;
				}
			}
			else
			{
				needDownload = true;
			}

			Bitmap curBmp = null;
			if (needDownload)
			{
				// download square thumb from Flickr
				Bitmap tmp = curBmp = FlickrServices.FlickrPhotoDownloader.DownloadPhoto(flickrService, photoDetails.ID, FlickrServices.FlickrConnector.GetPhotoSourceUrl(flickrService.Provider,photoDetails,"Square"));
				if (tmp != null)
				{
					this.BeginInvoke(new MethodInvoker(delegate { PicThumbnailBox.Image = tmp; }));
				}


				// start thumbnail downloader
				string sizeToTake = !string.IsNullOrEmpty(sizeSquareUrl) ? sizeSquareUrl : !string.IsNullOrEmpty(sizeThumbUrl) ? sizeThumbUrl : !string.IsNullOrEmpty(sizeSmallUrl) ? sizeSmallUrl : !string.IsNullOrEmpty(sizeFallbackUrl) ? sizeFallbackUrl : null;
				if (!string.IsNullOrEmpty(sizeToTake))
				{
					downloader = new FlickrServices.FlickrPhotoDownloader(flickrService, this.photoID, sizeToTake);
					downloader.DownloadStarted += new FlickrServices.TransferStartedHandler(OnThumbnailDownloadingStarted);
					downloader.DownloadProgress += new FlickrServices.TransferProgressHandler(OnThumbnailDownloadProgress);
					// Blocks until the transfer ends, raising start and progress notices that are
					// marshalled to the GUI above.
					downloader.DownloadPhotoAndWait();
					curBmp = downloader.DownloadedPhoto;
				}
				// save picture to disk
				curBmp.Save(tmpFilePath, System.Drawing.Imaging.ImageFormat.Jpeg);
			}
			else
			{
				// Cache hit: loads the saved JPEG instead of downloading.
				curBmp = Image.FromFile(tmpFilePath) as Bitmap;
			}

			// Path and bitmap are remembered only when a bitmap exists, but the completion event
			// fires either way.
			if (curBmp != null)
			{
				this.thumbnail = curBmp;
				this.lastDwnldPath = tmpFilePath;
			}

			OnThumbnailDownloaded(this, new DownloadCompletedEventArgs(this.photoDetails, tmpFilePath, curBmp));
			// Clearing the field after success makes a later CancelDownload a no-op.
			this.downloadingThread = null;
		}
		catch (ThreadAbortException)
		{
			// Reached through CancelDownload; the runtime re-raises the abort after this block,
			// but the finally still runs.
			OnWasAborted();
		}
		catch (Exception ex)
		{
			// Covers service, network and file-save failures alike.
			OnThumbnailDownloadingFailed(ex);
		}
		// always exit by flagging that this thread is doing nothing
		finally
		{
			OnThreadStateChanged(false);
		}
	}


	// replaces characters that cannot appear in a file name (including path separators)
	internal static string ToFileNamePart(string value)
	{
		// Null or empty input is returned unchanged.
		if (string.IsNullOrEmpty(value))
			return value;

		char[] invalid = Path.GetInvalidFileNameChars();
		char[] chars = value.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			// Each invalid character, path separators included, becomes one underscore, so the
			// length never changes.
			if (Array.IndexOf(invalid, chars[i]) >= 0)
				chars[i] = '_';
		}
		return new string(chars);
	}


	// public Getter for last downloaded thumbnail picture path
	public string GetSavedPath()
	{
		// Null until a run succeeds and reset at the start of each run.
		return lastDwnldPath;
	}

	public Bitmap GetSavedBitmap()
	{
		return thumbnail;
	}

	// getter for photo ID
	public string GetPhotoId()
	{
		return this.photoID;
	}

	// getter for current percentage of download completed
	public int GetProgressPercent()
	{
		// Ranges from 0 to 100.
		return this.downloadedPercent;
	}



	// handles DONE/CANCEL button
	private void BtnDone_Click(object sender, EventArgs e)
	{
		if (this.InvokeRequired)
		{
			// Re-enters on the GUI thread so the tag check and Dispose happen there.
			this.Invoke(new EventHandler(BtnDone_Click), sender, e);
			return;
		}


		// The as-cast is null-safe, so a missing or non-string Tag goes to the else branch.
		if (this.BtnDone.Tag as string == "Close")
		{
			CancelDownload();
		}
		else
		{
			// Disposing removes the control from its parent.
			this.Dispose();
		}
	}


	// releases designer components
	protected override void Dispose(bool disposing)
	{
		// Disposes the designer container if present; the base call disposes the child controls.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	#region designer

	/// <summary>
	/// Lays out an 80x98 thumbnail with a 74x20 button beneath it at y 98, inside an 81x121
	/// control; the button starts tagged "Close".
	/// </summary>
	private void InitializeComponent()
	{
		this.PicThumbnailBox = new Dranefen.GUI.PictureBox();
		this.BtnDone = new Dranefen.GUI.Button();
		this.SuspendLayout();
		// 
		// PicThumbnailBox
		// 
		this.PicThumbnailBox.Font = new Font(StringTable.bha(-1677513510), 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.PicThumbnailBox.Image = null;
		this.PicThumbnailBox.Location = new Point(0, 0);
		this.PicThumbnailBox.Name = StringTable.bha(-1677506280);
		this.PicThumbnailBox.PictureHorizontalAlignment = Dranefen.Thumbnails.HorizontalAlignmentTypes.Center;
		this.PicThumbnailBox.PictureVerticalAlignment = Dranefen.Thumbnails.VerticalAlignmentTypes.Center;
		this.PicThumbnailBox.PictureWrap = Dranefen.GUI.PictureBox.ImageFitTypes.ProportionalFit;
		this.PicThumbnailBox.Pushed = false;
		this.PicThumbnailBox.SeparatorHeight = 5;
		this.PicThumbnailBox.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
		this.PicThumbnailBox.Size = new Size(80, 98);
		this.PicThumbnailBox.TabIndex = 1;
		this.PicThumbnailBox.TabStop = false;
		this.PicThumbnailBox.Text = StringTable.bha(-1677506323);
		this.PicThumbnailBox.TextAlign = ContentAlignment.MiddleCenter;
		this.PicThumbnailBox.TextBoxSize = new Size(64, 13);
		// 
		// BtnDone
		// 
		this.BtnDone.Font = new Font(StringTable.bha(-1677513510), 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.BtnDone.Image = null;
		this.BtnDone.Location = new Point(3, 98);
		this.BtnDone.Name = StringTable.bha(-1677513078);
		this.BtnDone.Size = new Size(74, 20);
		this.BtnDone.SkinPath = StringTable.bha(-1677513046);
		this.BtnDone.TabIndex = 0;
		this.BtnDone.Tag = "Close";
		this.BtnDone.Text = "Close";
		this.BtnDone.TextAlign = ContentAlignment.MiddleCenter;
		this.BtnDone.Click += new EventHandler(this.BtnDone_Click);
		// 
		// PhotoDownloadControl
		// 
		this.AutoScaleDimensions = new SizeF(6F, 13F);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.Controls.Add(this.BtnDone);
		this.Controls.Add(this.PicThumbnailBox);
		this.Font = new Font(StringTable.bha(-1677513510), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
		this.Name = StringTable.bha(-1677506318);
		this.Size = new Size(81, 121);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion


	/// <summary>
	/// Delegate types whose signatures match the handlers marshalled through BeginInvoke.
	/// </summary>
	private delegate void BusyCursorHandler(bool isStarting);
	private delegate void CancelHandler();
	private delegate void ErrorHandler(Exception ex);
}


// downloading failed event's arguments
public sealed class DownloadFailedEventArgs : PhotoDetailsEventArgs
{
	/// <summary>
	/// The failure that ended the download, as passed by OnThumbnailDownloadingFailed.
	/// </summary>
	private Exception ex;

	// standard ctor
	public DownloadFailedEventArgs(FlickrServices.FullPhotoDetails photoInfo, Exception exception)
		: base(photoInfo)
	{
		ex = exception;
	}

	// exception getter
	public Exception GetError()
	{
		return ex;
	}
}


// thumbnailDownloaded event's arguments - photo details + temp photo location
public sealed class DownloadCompletedEventArgs : PhotoDetailsEventArgs
{
	/// <summary>
	/// May be null when no bitmap was obtained; filePath is set even then.
	/// </summary>
	private Bitmap bmp;
	private string filePath;


	// ctor
	public DownloadCompletedEventArgs(FlickrServices.FullPhotoDetails photoInfo, string path, Bitmap image)
		: base(photoInfo)
	{
		filePath = path;
		bmp = image;
	}


	// getter for photo local path
	public string GetPath()
	{
		return filePath;
	}

	// getter for photo bitmap
	public Bitmap GetBitmap()
	{
		return bmp;
	}
}


// Informs that photo was clicked.
// Holds Flickr photo and mouse event args that accompanied it
// when it was clicked
internal sealed class PhotoMouseEventArgs : EventArgs
{
	// photo ID (copy of photo.ID)
	private string photoID;
	// associated photo info
	private FlickrServices.FullPhotoDetails photo;
	// contains mouse button pressed and number of times button was clicked.
	private MouseEventArgs e;


	// ctors
	public PhotoMouseEventArgs(FlickrServices.FullPhotoDetails photoInfo, MouseEventArgs mouseArgs)
	{
		// photoInfo must not be null, since its ID is read here.
		this.photo = photoInfo;
		this.photoID = photoInfo.ID;
		this.e = mouseArgs;
	}

	// getters
	public string GetPhotoId()
	{
		return photoID;
	}

	public FlickrServices.FullPhotoDetails GetPhotoDetails()
	{
		return photo;
	}

	public MouseEventArgs GetMouseArgs()
	{
		return e;
	}
}


// Carries a text and a cancel flag.
public sealed class TextEventArgs : EventArgs
{
	private string text;
	// "Cancel" flag
	public bool Cancelled;

	// ctors
	public TextEventArgs(string text)
	{
		// Cancelled starts false; handlers set it to ask the raiser to cancel.
		this.text = text;
	}


	// getter
	public string GetText()
	{
		return text;
	}
}
