/*
 * Asks for a save filename on load, picks a merger from the typed extension or the selected
 * filter, then runs the merge on a worker thread. The worker loads each frame file, hands it to
 * the merger and reports percent progress back to the form through Invoke. The merger, filename,
 * frame list, start flag and lock are shared between the UI and worker threads. Merger calls must
 * run in order: Initialize with the first frame, AddImage for each later frame, Save, then Close
 * in the finally block.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.GUI;
using System.Drawing.Imaging;
using System.Threading;
using System.IO;

namespace Dranefen.Global.ImageMerging
{
	/// <summary>
	/// A dialog to show the progress of frames merging. The dialog will merge the pictures that are given, to the format that is given. If a file exists, it will be overwritten, and all the frames in it will be lost.
	/// </summary>
	public class ImageMergingDialog : SkinnedForm
	{
		#region Private fields

		private IContainer components;
		private Dranefen.GUI.ProgressBar progressBar;
		private Dranefen.GUI.Button cancelButton;
		private string filename;
		private IImageMerger merger;
		private IList<string> frames;
		private Thread workerThread;
		/// <summary>
		/// The worker holds this lock around each merger call, and askAbort holds it while its
		/// prompt is open. A cancel therefore runs between merger calls, never inside one.
		/// </summary>
		private object threadLock = new object();
		/// <summary>
		/// Set when the worker begins and cleared just before it closes the dialog with OK, so only
		/// a close during the merge asks for confirmation.
		/// </summary>
		private bool hasStarted;

		private IImageMerger[] possibleMergers;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageMergingDialog"/> class.
		/// </summary>
		/// <param name="outputFormat">The output format.</param>
		/// <param name="frames">The frames.</param>
		public ImageMergingDialog(ImageFormat outputFormat, IList<string> frames)
		{
			this.frames = frames;
			// The thread is created once per dialog, so startProcess can only start it once.
			this.workerThread = new Thread(new ParameterizedThreadStart(merge));
			this.hasStarted = false;

			this.InitializeComponent();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form"></see> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.progressBar = new Dranefen.GUI.ProgressBar();
			this.cancelButton = new Dranefen.GUI.Button();
			this.ContainerPanel.SuspendLayout();
			base.SuspendLayout();
			this.ContainerPanel.Controls.Add(this.cancelButton);
			this.ContainerPanel.Controls.Add(this.progressBar);
			this.ContainerPanel.Size = new Size(0x17d, 0x33);
			this.progressBar.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.progressBar.BaseColor = Color.FromArgb(20, 20, 20);
			this.progressBar.Location = new Point(3, 6);
			this.progressBar.Name = "progressBar";
			this.progressBar.ProgressWrap = TextureWrapMode.None;
			this.progressBar.Pushed = false;
			this.progressBar.Size = new Size(0x177, 14);
			this.progressBar.TabIndex = 1;
			this.progressBar.TabStop = false;
			this.progressBar.Text = "{0}%";
			this.progressBar.TextAlign = ContentAlignment.MiddleCenter;
			this.progressBar.TweenType = Dranefen.General.Tween.TweenType.EaseOutCubic;
			this.progressBar.Value = 0;
			this.progressBar.ValueFormat = "{0}%";
			this.cancelButton.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.cancelButton.BaseColor = Color.FromArgb(20, 20, 20);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Enabled = false;
			this.cancelButton.Image = (Image)null;
			this.cancelButton.Location = new Point(0x129, 0x18);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(80, 22);
			this.cancelButton.SkinPath = ".Ocean Orange";
			this.cancelButton.TabIndex = 0;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.TextAlign = ContentAlignment.MiddleCenter;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = (IButtonControl)this.cancelButton;
			base.CanSize = false;
			this.ClientSize = new Size(0x187, 0x53);
			this.Name = "ImageMergingDialog";
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Image Merging";
			this.FormClosing += new FormClosingEventHandler(this.dialog_FormClosing);
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Form.Load"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// With fewer than two frames the dialog closes as cancelled before any save dialog is
			// shown.
			if (this.frames == null || this.frames.Count < 2)
			{
				MsgBox.Show("The number of frames to be merged should be at least two or more.", "Cannot proceed frames merging.", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
				this.exit(DialogResult.Cancel);
				return;
			}

			try
			{
				this.selectSaveFilename(this.buildSaveDialog());
			}
			catch (Exception exc)
			{
				this.showException(exc);
			}
		}

		private void selectSaveFilename(SaveFileDialog dialog)
		{
			DialogResult res = dialog.ShowDialog(this);

			if (res == DialogResult.OK)
			{
				try
				{
					string ext = Path.GetExtension(dialog.FileName);
					try
					{
						this.merger = MergersFactory.FromExtension(ext);
					}
					catch
					{
						// FromExtension throws when no merger's Extensions string contains the
						// typed extension. FilterIndex is 1-based, so index 1 maps to
						// possibleMergers[0]. An index outside the array throws and is caught
						// below.
						this.merger = this.possibleMergers[dialog.FilterIndex - 1];
					}
					this.filename = dialog.FileName;

					this.startProcess();
				}
				catch (IndexOutOfRangeException)
				{
					MsgBox.Show("You must select a valid image format!", "Frames merging", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, this);
					// Reopens the same dialog after the error, until the user picks a valid format
					// or cancels.
					this.selectSaveFilename(dialog);
				}
			}
			else
			{
				this.exit(DialogResult.Cancel);
			}
		}

		private SaveFileDialog buildSaveDialog()
		{
			this.possibleMergers = MergersFactory.GetAll();
			SaveFileDialog res = new SaveFileDialog();
			res.AddExtension = true;

			string filter = null;
			for (int i = 0; i < this.possibleMergers.Length; i++)
			{
				if (i != 0)
					filter += '|';
				// For the TIFF merger this produces "Tagged Image File Format/ Picture Collection
				// (*.tiff;*.tif)|*.tiff;*.tif".
				filter += string.Format("{0} ({1})|{1}", this.possibleMergers[i].ExtensionsTitle, this.possibleMergers[i].Extensions);
			}

			res.Filter = filter;
			res.CheckPathExists = true;
			res.OverwritePrompt = true;
			res.DefaultExt = this.possibleMergers[0].DefaultExtension;
			res.FilterIndex = 0;
			// The default name comes from the folder of the first frame. For example, "a/b/p1.png"
			// gives "FramesMerger-b".
			res.FileName = string.Format("FramesMerger-{0}", Path.GetFileNameWithoutExtension(Path.GetDirectoryName(this.frames[0])));
			res.Title = "Select a merged image file to be saved ...";

			return res;
		}

		private void startProcess()
		{
			this.workerThread.Start();
		}

		private delegate void ChangeProgressDelegate(int value);

		delegate void ExitDelegate(DialogResult result);

		private delegate void ShowExceptionDelegate(Exception exc);

		private void merge(object obj)
		{
			this.hasStarted = true;
			try
			{
				this.changeProgress(0);
				lock (this.threadLock)
				{
					// The first frame starts the output file, so the loop below begins at index 1.
					this.merger.Initialize(this.filename, Image.FromFile(this.frames[0]) as Bitmap);
				}
				for (int i = 1; i < this.frames.Count; i++)
				{
					// With 4 frames this reports 25, 50 and 75 before each add, and 100 after
					// saving.
					this.changeProgress((i * 100) / this.frames.Count);
					lock (this.threadLock)
					{
						this.merger.AddImage(Image.FromFile(this.frames[i]) as Bitmap);
					}
				}

				lock (this.threadLock)
				{
					this.merger.Save();
				}
				this.changeProgress(100);
				this.hasStarted = false;
				this.exit(DialogResult.OK);
			}
			catch (Exception exc)
			{
				// An abort from askAbort or the closing handler surfaces here as
				// ThreadAbortException and is not reported to the user.
				if (!(exc is ThreadAbortException))
					this.showException(exc);
			}
			finally
			{
				// Runs on every exit path. When a merger method fails it has already cancelled and
				// deleted the file.
				this.merger.Close();
			}
		}

		private void changeProgress(int value)
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks the worker until the UI thread has applied the value.
				this.Invoke(new ChangeProgressDelegate(this.changeProgress), new object[] { value });
			}
			else
			{
				// Cancel is enabled only for values strictly between 0 and 100.
				bool working = value > 0 && value < 100;
				this.Cursor = working ? Cursors.AppStarting : Cursors.Default;
				this.cancelButton.Enabled = working;
				this.progressBar.Value = value;
			}
		}

		private void exit(DialogResult result)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ExitDelegate(this.exit), new object[] { result });
			}
			else
			{
				this.DialogResult = result;
				this.Close();
			}
		}

		private void showException(Exception exc)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new ShowExceptionDelegate(this.showException), new object[] { exc });
			}
			else
			{
				MsgBox.Show(string.Format("An error occured during merging frames:\n\n{0}", exc.Message), "Frames merging failed!", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
				this.exit(DialogResult.Cancel);
			}
		}

		private bool askAbort()
		{
			lock (this.threadLock)
			{
				this.cancelButton.Enabled = false;
				// While this prompt is open, the worker waits at its next merger call until the
				// user answers.
				DialogResultType res = MsgBox.Show("The process has not completed yet and it might be very slow.\nAre you sure you want to abort it?", "Aborting frames merging", MessageBoxButtons.YesNo, MessageBoxIcon.Question, this);
				if (res == DialogResultType.Yes)
				{
					this.merger.Cancel();
					if (this.workerThread != null)
						this.workerThread.Abort();
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		void dialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A close the user did not start aborts the worker without asking.
			if (e.CloseReason != CloseReason.UserClosing && this.workerThread != null)
			{
				this.workerThread.Abort();
				return;
			}
			// Before the merge starts or after it finishes, the form closes without asking.
			// Answering No keeps the form open.
			if (this.hasStarted)
			{
				if (!this.askAbort())
					e.Cancel = true;

			}
		}
	}
}
