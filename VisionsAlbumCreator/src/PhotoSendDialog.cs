using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Dranefen.FlickrServices;
using Dranefen.GUI;

/// <summary>
/// Saves photos of the account to a folder at their original size, one PhotoDownloadControl per
/// photo (which shows its thumbnail, kept in the temporary folder), and closes with OK once each
/// of them has been saved.
/// </summary>
internal sealed class PhotoSendDialog : SkinnedForm
{
	private readonly FlickrConnector connector;
	private readonly FullPhotoDetails[] photos;
	private readonly string folder;
	private readonly List<PhotoDownloadControl> pending = new List<PhotoDownloadControl>();
	private int failedCount;

	private FlowLayoutPanel itemsPanel;
	private Dranefen.GUI.Button cancelButton;

	public PhotoSendDialog(FlickrConnector connector, FullPhotoDetails[] photos, string folder)
	{
		this.connector = connector;
		this.photos = photos;
		this.folder = folder;

		itemsPanel = new FlowLayoutPanel();
		itemsPanel.AutoScroll = true;
		itemsPanel.Dock = DockStyle.Fill;
		cancelButton = new Dranefen.GUI.Button();
		cancelButton.Dock = DockStyle.Bottom;
		cancelButton.Height = 22;
		cancelButton.Text = "Cancel";
		cancelButton.Click += OnCancelClick;
		ContainerPanel.Controls.Add(itemsPanel);
		ContainerPanel.Controls.Add(cancelButton);
		CancelButton = cancelButton;
		ClientSize = new System.Drawing.Size(420, 300);
		ShowInTaskbar = false;
		Text = folder;
	}

	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		foreach (FullPhotoDetails photo in photos)
		{
			if (photo == null)
			{
				continue;
			}
			PhotoDownloadControl item = new PhotoDownloadControl(connector, photo, Path.GetTempPath());
			item.AddDownloadCompletedHandler(new EventHandler<DownloadCompletedEventArgs>(OnPhotoSaved));
			item.AddDownloadCompletedHandler(new EventHandler<DownloadFailedEventArgs>(OnPhotoFailed));
			pending.Add(item);
			itemsPanel.Controls.Add(item);
		}
		if (pending.Count == 0)
		{
			DialogResult = DialogResult.OK;
			Close();
			return;
		}
		foreach (PhotoDownloadControl item in pending.ToArray())
		{
			item.StartDownload();
		}
	}

	private void OnPhotoSaved(object sender, DownloadCompletedEventArgs e)
	{
		PhotoDownloadControl item = sender as PhotoDownloadControl;
		FullPhotoDetails photo = e.GetPhotoDetails();
		ThreadPool.QueueUserWorkItem(delegate { SaveOriginal(item, photo); });
	}

	/// <summary>
	/// Runs on a pool thread: writes the photo at its original size into the folder, named as the
	/// tile names its thumbnail ("title_id"), with the photo's own format.
	/// </summary>
	private void SaveOriginal(PhotoDownloadControl item, FullPhotoDetails photo)
	{
		Exception error = null;
		try
		{
			string path = Path.Combine(folder, PhotoDownloadControl.ToFileNamePart(photo.Title) + "_" + PhotoDownloadControl.ToFileNamePart(photo.ID) + "." + photo.OriginalFormat);
			using (Stream original = FlickrPhotoDownloader.DownloadPhotoStream(connector, photo.ID, FlickrConnector.GetPhotoSourceUrl(connector.Provider, photo, "Original"), CachingModes.None))
			using (Stream file = File.Create(path))
			{
				original.CopyTo(file);
			}
		}
		catch (Exception ex)
		{
			error = ex;
		}
		if (IsHandleCreated)
		{
			BeginInvoke(new Action<PhotoDownloadControl, FullPhotoDetails, Exception>(OnOriginalSaved), item, photo, error);
		}
	}

	private void OnOriginalSaved(PhotoDownloadControl item, FullPhotoDetails photo, Exception error)
	{
		// Cancel has given up on the photos still pending.
		if (!pending.Contains(item))
		{
			return;
		}
		if (error != null)
		{
			failedCount++;
			MsgBox.Show(string.Format("{0} was not saved.\nReason: {1}", photo.Title, error.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error, this);
		}
		Finish(item);
	}

	private void OnPhotoFailed(object sender, DownloadFailedEventArgs e)
	{
		failedCount++;
		Finish(sender as PhotoDownloadControl);
	}

	private void Finish(PhotoDownloadControl item)
	{
		if (InvokeRequired)
		{
			BeginInvoke(new Action<PhotoDownloadControl>(Finish), item);
			return;
		}
		pending.Remove(item);
		// Failures keep the dialog open so the user sees which photos were not saved.
		if (pending.Count == 0 && failedCount == 0)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
	}

	private void OnCancelClick(object sender, EventArgs e)
	{
		foreach (PhotoDownloadControl item in pending.ToArray())
		{
			item.CancelDownload();
		}
		pending.Clear();
		DialogResult = DialogResult.Cancel;
		Close();
	}
}
