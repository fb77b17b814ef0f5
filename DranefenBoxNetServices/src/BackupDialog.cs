/*
 * Backs a file list up to an online box on a worker thread, started once the form is shown and
 * after a sign-in if no auth key is stored. The worker finds or creates the backup folder and
 * uploads the files one at a time. It posts progress to the UI with BeginInvoke and hands the
 * failures and the success count to BackupDone with Invoke. Closing the form while the worker runs
 * only raises cancelRequested; the worker stops before the next file, and BackupDone then closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Dranefen.GUI;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Backs the given files up to the online box: signs in when no account is stored, makes the
	/// backup folder (named by <see cref="BoxNetConfiguration.BackupFolderNameStyle"/> under
	/// <see cref="BoxNetConfiguration.VisionsBackupRoot"/>), uploads each file with progress and
	/// reports the files that failed.
	/// </summary>
	public class BackupDialog : SkinnedForm
	{
		// Fields
		private IContainer components = null;
		private Label statusLabel;
		private Dranefen.GUI.ProgressBar progressBar;
		private Dranefen.GUI.Button closeButton;
		private string[] files;
		private Thread backupThread;
		/// <summary>
		/// Volatile because the UI thread sets it and the worker reads it between files.
		/// </summary>
		private volatile bool cancelRequested;

		/// <summary>
		/// Creates the dialog for the given files; the backup starts when it is shown.
		/// </summary>
		/// <param name="files">Paths of the files to back up (null backs up nothing).</param>
		public BackupDialog(string[] files)
		{
			this.files = files ?? new string[0];

			this.InitializeComponent();
		}

		private bool IsRunning
		{
			get { return this.backupThread != null && this.backupThread.IsAlive; }
		}

		private void BackupDialog_Shown(object sender, EventArgs e)
		{
			// Nothing to back up: the caller has already said so.
			if (this.files.Length == 0)
			{
				this.Close();
				return;
			}

			BoxNetConfiguration config = BoxNetConfiguration.Instance;
			if (string.IsNullOrEmpty(config.CurrentAuthKey))
			{
				// Sign in (or create an account) first, and keep the account for next time.
				AuthenticationDialog login = new AuthenticationDialog();
				// A cancelled sign-in, or one that gave no token, closes the dialog without
				// backing anything up.
				if (login.ShowDialog(this) != DialogResult.OK || login.AuthToken == null)
				{
					login.Dispose();
					this.Close();
					return;
				}
				config.CurrentAuthKey = login.AuthToken.AuthTokenString;
				config.CurrentAccountTitle = login.AuthToken.User.Email;
				// The settings are saved before the worker starts, so the next backup skips the
				// sign-in.
				config.SaveConfiguration();
				login.Dispose();
			}

			this.backupThread = new Thread(new ThreadStart(this.Backup));
			this.backupThread.IsBackground = true;
			this.backupThread.Start();
		}

		/// <summary>
		/// Runs on the backup thread.
		/// </summary>
		private void Backup()
		{
			List<string> failed = new List<string>();
			int backedUp = 0;
			try
			{
				BoxNetConfiguration config = BoxNetConfiguration.Instance;
				BoxNetConnector connector = new BoxNetConnector("YOUR_BOXNET_API_KEY", config.CurrentAuthKey);

				this.SetStatus("Creating the backup folder...", 0);
				// With the Extended style this path becomes "Visions Backup/2008/01/17", which
				// GetBackupFolder walks as three nested folders.
				string folderId = GetBackupFolder(connector, config.VisionsBackupRoot + "/" + config.FormatName(config.BackupFolderNameStyle, DateTime.Now));

				for (int i = 0; i < this.files.Length && !this.cancelRequested; i++)
				{
					string file = this.files[i];
					string name = Path.GetFileName(file);
					// This per-iteration copy lets the progress handler use this file's index
					// rather than the shared loop variable.
					int index = i;
					this.SetStatus(string.Format("Uploading {0} ({1} of {2})...", name, i + 1, this.files.Length), i * 100 / this.files.Length);
					try
					{
						BoxNetFileUploader uploader = new BoxNetFileUploader(connector, File.OpenRead(file), name, UploadMode.Upload, folderId, false);
						uploader.UploadProgress += delegate(object sender, TransferProgressEventArgs e)
						{
							// Overall progress counts finished files plus the current file's
							// fraction. With file index 1 of 4 at 50%, the value is (1 + 0.5) *
							// 100 / 4 = 37.5, stored as 37.
							this.SetStatus(null, (int)((index + e.ProgressPercents / 100f) * 100f / this.files.Length));
						};
						uploader.UploadFinished += delegate(object sender, UploadFinishedEventArgs e)
						{
							backedUp++;
						};
						uploader.UploadFailed += delegate(object sender, UploadFinishedEventArgs e)
						{
							failed.Add(string.Format("{0}: {1}", file, e.UploadResult.Status));
						};
						uploader.UploadPhotoAndWait();
					}
					catch (Exception ex)
					{
						failed.Add(string.Format("{0}: {1}", file, ex.Message));
					}
				}
			}
			catch (Exception ex)
			{
				failed.Add(ex.Message);
			}
			// Invoke blocks until BackupDone has run on the UI thread, and it runs even when the
			// setup step threw.
			this.Invoke(new MethodInvoker(delegate { this.BackupDone(failed, backedUp); }));
		}

		/// <summary>
		/// Returns the id of the folder at the given path ("root/a/b") in the account, making the
		/// folders that are missing.
		/// </summary>
		private static string GetBackupFolder(BoxNetConnector connector, string path)
		{
			FolderTree tree = connector.GetAccountTree(0, new string[] { "nozip" });
			Folder current = tree.Folder;
			// This id is the parent used for the first CreateFolder when the tree has no root
			// folder.
			string currentId = current != null ? current.Id : "0";
			foreach (string name in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				Folder next = current != null ? current.GetFolder(name, false) : null;
				if (next != null)
				{
					current = next;
					currentId = next.Id;
				}
				else
				{
					// The fetched tree does not contain the new folder, so every deeper name is
					// created rather than looked up.
					current = null;
					currentId = connector.CreateFolder(currentId, name, 0).FolderId;
				}
			}
			return currentId;
		}

		private void SetStatus(string text, int progress)
		{
			this.BeginInvoke(new MethodInvoker(delegate
			{
				if (text != null)
					this.statusLabel.Text = text;
				// Clamped to 0 to 100 for the progress bar.
				this.progressBar.Value = Math.Max(0, Math.Min(100, progress));
			}));
		}

		private void BackupDone(List<string> failed, int backedUp)
		{
			this.backupThread = null;
			this.closeButton.Text = "Close";
			if (this.cancelRequested)
			{
				this.Close();
				return;
			}
			if (failed.Count == 0)
			{
				this.progressBar.Value = 100;
				this.statusLabel.Text = string.Format("{0} file(s) backed up.", this.files.Length);
			}
			else
			{
				// Files never reached, such as those skipped after an early exception, also count
				// as not backed up. With 5 files and 3 finished, the label reads "2 of 5".
				this.statusLabel.Text = string.Format("{0} of {1} file(s) could not be backed up.", this.files.Length - backedUp, this.files.Length);
				MsgBox.Show("The backup failed for:\r\n" + string.Join("\r\n", failed.ToArray()), "Backup", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
			}
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void BackupDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The upload under way ends first; the dialog closes once it has.
			if (this.IsRunning)
			{
				this.cancelRequested = true;
				this.statusLabel.Text = "Cancelling...";
				// Keeps the form open. BackupDone then sees cancelRequested and calls Close again,
				// which goes through because backupThread is null by then.
				e.Cancel = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.statusLabel = new System.Windows.Forms.Label();
			this.progressBar = new Dranefen.GUI.ProgressBar();
			this.closeButton = new Dranefen.GUI.Button();
			this.ContainerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.closeButton);
			this.ContainerPanel.Controls.Add(this.progressBar);
			this.ContainerPanel.Controls.Add(this.statusLabel);
			this.ContainerPanel.Size = new System.Drawing.Size(384, 72);
			// 
			// statusLabel
			// 
			this.statusLabel.AutoEllipsis = true;
			this.statusLabel.Location = new System.Drawing.Point(4, 3);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(374, 13);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = "Preparing the backup...";
			// 
			// progressBar
			// 
			this.progressBar.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.progressBar.Location = new System.Drawing.Point(3, 19);
			this.progressBar.Name = "progressBar";
			this.progressBar.ProgressWrap = Dranefen.GUI.TextureWrapMode.None;
			this.progressBar.Size = new System.Drawing.Size(374, 14);
			this.progressBar.TabIndex = 1;
			this.progressBar.TabStop = false;
			this.progressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.progressBar.TweenType = Dranefen.General.Tween.TweenType.Linear;
			this.progressBar.Value = 0;
			this.progressBar.ValueFormat = "{0}%";
			// 
			// closeButton
			// 
			this.closeButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.closeButton.Image = null;
			this.closeButton.Location = new System.Drawing.Point(297, 43);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(80, 22);
			this.closeButton.SkinPath = "Theme/skin";
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Cancel";
			this.closeButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// BackupDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(394, 104);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackupDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Backup";
			this.Shown += new System.EventHandler(this.BackupDialog_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BackupDialog_FormClosing);
			this.ContainerPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
