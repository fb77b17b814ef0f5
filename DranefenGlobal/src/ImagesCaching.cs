/*
 * Shows a fixed-size dialog with two progress bars while a background thread creates thumbnails
 * for every supported image found under each given folder. ShowAndStart starts the worker before
 * the modal dialog opens, and the worker waits until the form exists before touching any control.
 * Work first lists all files of every folder to get a total. It then requests one thumbnail per
 * selected quality flag for each file, pushing text and bar values to the UI thread through
 * InvokeManager. The form closes itself when the loop ends, or the Cancel button aborts the thread
 * and closes it.
 */
namespace Dranefen.Global
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using General;
	using GUI;
	using Thumbnails;
	using Dranefen.General.Imaging;

	public sealed class ImagesCaching : SkinnedForm
	{
		#region Variables

		private System.ComponentModel.IContainer components = null;

		private Dranefen.GUI.Button btnCancel;
		private Dranefen.GUI.ProgressBar pbProcessCompletion;
		private System.Windows.Forms.Label lbPath;
		private Dranefen.GUI.ProgressBar pbFilesCompletion;
		private System.Windows.Forms.Label lbTimeLeft;

		/// <summary>
		/// Created in BeginWork. The Cancel handler reads it, so Cancel relies on BeginWork having
		/// run first.
		/// </summary>
		private Thread workerThread;
		private List<string> imagesPaths;
		/// <summary>
		/// Flag set: by default thumbnails are made at both the low and normal sizes.
		/// </summary>
		private CacheQualities cacheQuality = CacheQualities.Low | CacheQualities.Normal;

		#endregion

		#region Constructor

		public ImagesCaching(List<string> imagesPaths)
		{
			this.InitializeComponent();

			this.imagesPaths = imagesPaths;
		}

		#endregion

		#region Methods

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
				this.components.Dispose();

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
			this.btnCancel = new Dranefen.GUI.Button();
			this.pbProcessCompletion = new Dranefen.GUI.ProgressBar();
			this.lbPath = new System.Windows.Forms.Label();
			this.pbFilesCompletion = new Dranefen.GUI.ProgressBar();
			this.lbTimeLeft = new System.Windows.Forms.Label();
			this.ContainerPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// ContainerPanel
			//
			this.ContainerPanel.Controls.Add(this.lbTimeLeft);
			this.ContainerPanel.Controls.Add(this.lbPath);
			this.ContainerPanel.Controls.Add(this.pbFilesCompletion);
			this.ContainerPanel.Controls.Add(this.pbProcessCompletion);
			this.ContainerPanel.Controls.Add(this.btnCancel);
			this.ContainerPanel.Size = new System.Drawing.Size(384, 88);
			//
			// btnCancel
			//
			this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnCancel.Image = null;
			this.btnCancel.Location = new System.Drawing.Point(297, 59);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 22);
			this.btnCancel.SkinPath = "Skins/MessageBox/Buttons";
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.btnCancel.Click += delegate(object sender, EventArgs e)
			{
				if (this.workerThread.IsAlive)
					this.workerThread.Abort();
				
				this.Close();
			};
			//
			// pbProcessCompletion
			//
			this.pbProcessCompletion.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.pbProcessCompletion.EffectsEnabled = ExpandedBoolean.True;
			this.pbProcessCompletion.Location = new System.Drawing.Point(7, 25);
			this.pbProcessCompletion.Name = "pbProcessCompletion";
			this.pbProcessCompletion.ProgressWrap = Dranefen.GUI.TextureWrapMode.Stretch;
			this.pbProcessCompletion.Pushed = false;
			this.pbProcessCompletion.Size = new System.Drawing.Size(370, 14);
			this.pbProcessCompletion.TabIndex = 2;
			this.pbProcessCompletion.TabStop = false;
			this.pbProcessCompletion.Text = "Progressbar 1";
			this.pbProcessCompletion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.pbProcessCompletion.TweenType = Dranefen.General.Tween.TweenType.Linear;
			this.pbProcessCompletion.Value = 0;
			this.pbProcessCompletion.ValueFormat = "{0}%";
			//
			// lbPath
			//
			this.lbPath.Location = new System.Drawing.Point(7, 9);
			this.lbPath.Name = "lbPath";
			this.lbPath.Size = new System.Drawing.Size(370, 13);
			this.lbPath.TabIndex = 2;
			this.lbPath.Text = "Path";
			//
			// pbFilesCompletion
			//
			this.pbFilesCompletion.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.pbFilesCompletion.EffectsEnabled = ExpandedBoolean.True;
			this.pbFilesCompletion.Location = new System.Drawing.Point(7, 41);
			this.pbFilesCompletion.Name = "pbFilesCompletion";
			this.pbFilesCompletion.ProgressWrap = Dranefen.GUI.TextureWrapMode.Stretch;
			this.pbFilesCompletion.Pushed = false;
			this.pbFilesCompletion.Size = new System.Drawing.Size(370, 14);
			this.pbFilesCompletion.TabIndex = 1;
			this.pbFilesCompletion.TabStop = false;
			this.pbFilesCompletion.Text = "Progressbar 1";
			this.pbFilesCompletion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.pbFilesCompletion.TweenType = Dranefen.General.Tween.TweenType.Linear;
			this.pbFilesCompletion.Value = 0;
			this.pbFilesCompletion.ValueFormat = "{0}%";
			//
			// lbTimeLeft
			//
			this.lbTimeLeft.Location = new System.Drawing.Point(7, 58);
			this.lbTimeLeft.Name = "lbTimeLeft";
			this.lbTimeLeft.Size = new System.Drawing.Size(268, 13);
			this.lbTimeLeft.TabIndex = 2;
			this.lbTimeLeft.Text = "Working...";
			//
			// ImagesCaching
			//
			this.CanClose = false;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(394, 120);
			this.Name = "ImagesCaching";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Caching images...";
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		#region ShowAndStart

		public void ShowAndStart(Control owner)
		{
			// The worker must start before ShowDialog, because ShowDialog blocks until the form
			// closes.
			this.BeginWork();

			this.ShowDialog(owner);
		}

		#endregion

		#region BeginWork

		private void BeginWork()
		{
			this.workerThread = new Thread(Work);
			this.workerThread.Priority = ThreadPriority.AboveNormal;
			this.workerThread.Start();
		}

		#endregion

		#region InvokeProgressBar

		/// <summary>
		/// Runs on the UI thread through InvokeManager; args holds the target bar first and the
		/// integer percentage second.
		/// </summary>
		private void InvokeProgressBar(object[] args)
		{
			Dranefen.GUI.ProgressBar bar = (Dranefen.GUI.ProgressBar)args[0];
			bar.Value = (int)args[1];
		}

		#endregion

		#region Work

		private void Work()
		{
			// With no quality selected nothing is cached, and the worker returns without updating
			// or closing the form.
			if (this.CacheQuality == CacheQualities.None)
				return;

			// Polls every 100 ms until ShowDialog has created the window, so no invoke targets a
			// form that does not exist yet.
			while (!this.Created)
			{
				Thread.Sleep(100);
			}

			Size veryLow = GetSize(ThumbnailSize.VeryLow);
			Size low = GetSize(ThumbnailSize.Low);
			Size normal = GetSize(ThumbnailSize.Normal);
			Size high = GetSize(ThumbnailSize.High);
			Size veryHigh = GetSize(ThumbnailSize.VeryHigh);

			List<List<string>> folders = new List<List<string>>();

			int totalCount = 0;

			string currentDirectory;
			List<string> imageFiles;

			// First pass: recursively lists supported image files under each path, so totalCount
			// is known before any progress is shown.
			foreach (string file in this.imagesPaths)
			{
				currentDirectory = file;

				InvokeManager.SetText(this.lbPath, string.Format("Getting list of files in {0}", currentDirectory));

				imageFiles = Dranefen.General.Files.ListFilesRaw(currentDirectory, Extensions.GetSupportedImageFilesExtensions("*.", string.Empty), SearchOption.AllDirectories);

				totalCount += imageFiles.Count;

				folders.Add(imageFiles);
			}

			long lastTimelength = 0;
			int processCount = 0;
			// Starts at 1 and is incremented after each timed file, so sumTimes / count is the
			// average over timed files.
			long count = 1;
			bool processed = false;

			long sumTimes = 0;
			Stopwatch sw = new Stopwatch();

			int folderCount = 0;
			foreach (List<string> images in folders)
			{
				int fileCount = 1;

				foreach (string image in images)
				{
					processed = false;

					sw.Reset();
					sw.Start();

					InvokeManager.SetText(this, string.Format("{0} / {1} [{2}%]", processCount, totalCount, this.pbFilesCompletion.Value), true);
					InvokeManager.SetText(this.lbPath, string.Format("\"{0}\"", image), true);

					// Each selected flag requests its own size. processed turns true if any call
					// reports ProcessedNow.
					if ((this.CacheQuality & CacheQualities.VeryLow) > 0)
						processed |= ThumbnailsManager.GetThumbnail(image, veryLow).ProcessedNow;

					if ((this.CacheQuality & CacheQualities.Low) > 0)
						processed |= ThumbnailsManager.GetThumbnail(image, low).ProcessedNow;

					if ((this.CacheQuality & CacheQualities.Normal) > 0)
						processed |= ThumbnailsManager.GetThumbnail(image, normal).ProcessedNow;

					if ((this.CacheQuality & CacheQualities.High) > 0)
						processed |= ThumbnailsManager.GetThumbnail(image, high).ProcessedNow;

					if ((this.CacheQuality & CacheQualities.VeryHigh) > 0)
						processed |= ThumbnailsManager.GetThumbnail(image, veryHigh).ProcessedNow;

					// Progress within the current folder: with 40 files, the 10th gives 25%.
					float progressLocal = ((float)fileCount / (float)images.Count) * 100.0f;

					InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(InvokeProgressBar), new object[] { this.pbProcessCompletion, (int)progressLocal });

					fileCount++;

					// Computed before processCount is incremented, so the overall bar counts only
					// files finished before this one.
					float progressGlobal = ((float)processCount / (float)totalCount) * 100.0f;

					InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(InvokeProgressBar), new object[] { this.pbFilesCompletion, (int)progressGlobal });

					processCount++;

					#region Update time

					// Only processed files add to the average; the others leave the estimate
					// unchanged.
					if (processed)
					{
						sw.Stop();

						lastTimelength = sw.Elapsed.Ticks;

						sumTimes += lastTimelength;

						// Example: three timed files totalling 30 s with 97 files left gives 97 ×
						// 10 s, about 16 minutes.
						long ticksLeft = (totalCount - processCount) * (sumTimes / count);

						// Keeps the value inside the range the DateTime constructor accepts, and
						// skips the label when nothing is left.
						if (ticksLeft > DateTime.MinValue.Ticks && ticksLeft < DateTime.MaxValue.Ticks)
						{
							DateTime left = new DateTime(ticksLeft);

							if (left.Hour < 1 && left.Minute < 1)
								InvokeManager.SetText(this.lbTimeLeft, "Less than 1 minute left");
							else if (left.Hour < 1)
								InvokeManager.SetText(this.lbTimeLeft, string.Format("Approx. {0}m left", left.Minute));
							else
								InvokeManager.SetText(this.lbTimeLeft, string.Format("Approx. {0}h+{1}m left", left.Hour, left.Minute));
						}

						count++;
					}

					#endregion
				}
				folderCount++;

				// After each folder the overall bar is set to the share of folders done; 1 of 4
				// folders gives 25%.
				float progressFoldersLocal = ((float)folderCount / (float)this.imagesPaths.Count) * 100.0f;

				InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(InvokeProgressBar), new object[] { this.pbFilesCompletion, (int)progressFoldersLocal });
			}

			#region Update UI

			InvokeManager.SetText(this.lbPath, "Finished!");

			InvokeManager.SetText(this.btnCancel, "OK");
			
			#endregion

			// Closes the dialog from the worker thread, which lets ShowDialog in ShowAndStart
			// return.
			InvokeManager.CloseForm(this);
		}

		#endregion

		#region GetSize

		private Size GetSize(ThumbnailSize size)
		{
			// The enum's numeric value is used as both width and height.
			return new Size((int)size, (int)size);
		}

		#endregion

		#endregion

		#region Properties

		public List<string> ImagesPaths
		{
			get
			{
				return this.imagesPaths;
			}
		}

		#endregion

		#region CacheQuality

		/// <summary>
		/// Values are powers of two, so they can be combined with | and tested with &amp;.
		/// </summary>
		public enum CacheQualities : int
		{
			None = 0,
			VeryLow = 2,
			Low = 4,
			Normal = 8,
			High = 16,
			VeryHigh = 32
		}

		public CacheQualities CacheQuality
		{
			get
			{
				return this.cacheQuality;
			}
			set
			{
				this.cacheQuality = value;
			}
		}

		#endregion
	}
}
