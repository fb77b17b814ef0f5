/*
 * Shows a small modal progress form that downloads a SlimDX runtime setup package, writes it to
 * the temp folder and runs it silently through msiexec, then closes with OK or Cancel. The Shown
 * event starts the download, and the downloader's events re-enter their handlers on the UI thread;
 * when the download finishes, control passes to a worker thread that waits for the installer. A
 * first download failure swaps in a second downloader for a fixed address and wires the same
 * handlers to it; a second failure sends usage statistics, opens that address in the shell and
 * cancels. The fromCode flag blocks user closing while work runs, and Exit clears it and closes
 * the form from any thread. IsSlimDxInstalled is a static registry check that uses none of the
 * dialog's instance state.
 */
namespace Dranefen.Global
{
	#region - Using directives -

	#region .NET
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	#endregion

	#region Project
	using Dranefen.Global.UsageStatistics;
	using Dranefen.General.Networking;
	using Dranefen.GUI;
	#endregion

	#endregion

	#region - SlimDXDownloadDialog class -
	/// <summary>
	/// The SlimDX dialog.
	/// </summary>
	public class SlimDXDownloadDialog : SkinnedForm
	{
		#region - Private fields -
		/// <summary>
		/// The components container.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The downloading label.
		/// </summary>
		private Label ancDownloadingLabel;

		/// <summary>
		/// The progress bar.
		/// </summary>
		private Dranefen.GUI.ProgressBar ancProgressBar;

		/// <summary>
		/// Prevents the user from closing the dialog while working.
		/// </summary>
		private bool fromCode;

		/// <summary>
		/// The installing thread.
		/// </summary>
		private Thread installThread;

		/// <summary>
		/// Whether the fallback download was already tried.
		/// </summary>
		private bool fallback;

		/// <summary>
		/// The setup package downloader, from the SlimDXDownloadUrl setting of the application
		/// configuration, or from the vendor's own address when it is not set.
		/// </summary>
		private StreamDownloader _dlDownload = new StreamDownloader(MainApplication.GetSetting("SlimDXDownloadUrl") ?? @"http://downloads.example/SlimDX.msi");
		#endregion

		#region - Constructors -
		/// <summary>
		/// The constructor.
		/// </summary>
		public SlimDXDownloadDialog()
		{
			#region Initialize
			// Field initializers, including the first downloader in _dlDownload, run before this
			// body, so InitializeEvents below has an object to attach to.
			InitializeControl();

			InitializeEvents();
			#endregion
		}
		#endregion

		#region - Private static readonly fields -
		/// <summary>
		/// Temporary file name to save.
		/// </summary>
		private static readonly string downloadFile = Path.Combine(Path.GetTempPath(), @"SlimDX.msi");
		#endregion

		#region - Dispose control -
		/// <summary>
		/// The dispose control.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only when disposing is true; the finalizer path goes
			// straight to the base class.
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region - Private auto generated code -

		#region - Initialize control -
		/// <summary>
		/// The initialize control.
		/// </summary>
		private void InitializeControl()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SlimDXDownloadDialog));
			this.ancDownloadingLabel = new Label();
			this.ancProgressBar = new Dranefen.GUI.ProgressBar();
			this.ContainerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.ancProgressBar);
			this.ContainerPanel.Controls.Add(this.ancDownloadingLabel);
			this.ContainerPanel.Size = new System.Drawing.Size(384, 38);
			// 
			// ancDownloadingLabel
			// 
			this.ancDownloadingLabel.AutoSize = true;
			this.ancDownloadingLabel.Location = new System.Drawing.Point(4, 3);
			this.ancDownloadingLabel.Name = "ancDownloadingLabel";
			this.ancDownloadingLabel.Size = new System.Drawing.Size(227, 13);
			this.ancDownloadingLabel.TabIndex = 0;
			this.ancDownloadingLabel.Text = "Downloading SlimDX Runtime setup package...";
			// 
			// ancProgressBar
			// 
			this.ancProgressBar.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.ancProgressBar.Location = new System.Drawing.Point(3, 19);
			this.ancProgressBar.Name = "ancProgressBar";
			this.ancProgressBar.ProgressWrap = Dranefen.GUI.TextureWrapMode.None;
			this.ancProgressBar.Pushed = false;
			this.ancProgressBar.Size = new System.Drawing.Size(374, 14);
			this.ancProgressBar.TabIndex = 3;
			this.ancProgressBar.TabStop = false;
			this.ancProgressBar.Text = "progressBar1";
			this.ancProgressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.ancProgressBar.TweenType = Dranefen.General.Tween.TweenType.Linear;
			this.ancProgressBar.Value = 0;
			this.ancProgressBar.ValueFormat = " ";
			// 
			// SlimDXDownloadDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CanClose = false;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(394, 70);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SlimDXDownloadDialog";
			this.ShowIcon = true;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SlimDX runtime isn\'t installed!";
			// Close() called from code also reports CloseReason.UserClosing, so this handler
			// cancels those closes too while fromCode is true; Exit clears the flag before closing
			// for that reason.
			this.FormClosing += delegate(Object sender, FormClosingEventArgs e)
			{
				if ((e.CloseReason == CloseReason.UserClosing) && fromCode)
				{
					e.Cancel = true;
				}
			};
			// Starting the download from Shown rather than from the constructor lets the form
			// appear before any downloader event updates its controls.
			this.Shown += new EventHandler(Form_Shown);
			this.ContainerPanel.ResumeLayout(false);
			this.ContainerPanel.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
		
		#region - Initialize events -
		/// <summary>
		/// The initialize events.
		/// </summary>
		private void InitializeEvents()
		{
			this._dlDownload.DownloadStarted += new EventHandler(WebClientStreamDownloader_DownloadStarted);
			this._dlDownload.DownloadProgress += new EventHandler<TransferProgressEventArgs>(WebClientStreamDownloader_DownloadProgress);

			this._dlDownload.DownloadFinished += new EventHandler(WebClientStreamDownloader_DownloadFinished);
			this._dlDownload.DownloadFailed += new EventHandler<TransferFailedEventArgs>(WebClientStreamDownloader_DownloadFailed);
		}
		#endregion

		#region - Download failed -
		/// <summary>
		/// The download failed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebClientStreamDownloader_DownloadFailed(object sender, TransferFailedEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// Downloader events can come from another thread; Invoke re-enters this method on
				// the UI thread and blocks the caller until the handler ends.
				this.Invoke(new EventHandler<TransferFailedEventArgs>(WebClientStreamDownloader_DownloadFailed), new object[] { sender, e });
				return;
			}

			try
			{
				// The first failure retries once from a fixed address; fallback stays true
				// afterwards, so any later failure takes the else branch.
				if (!fallback)
				{
					UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.DownloadingSlimDXSetupPackageFailed);

					fallback = true;
					this._dlDownload = new StreamDownloader(@"http://download.slimdx.org/SlimDX-net20-x86.msi");

					// The new downloader starts with no subscribers, so the four handlers are
					// attached again before BeginDownload.
					this.InitializeEvents();
					this._dlDownload.BeginDownload();
				}
				else
				{
					UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.WholeDownloadingFailed);
					// Passing true takes the blocking send path instead of BeginSend, so the post
					// completes on this thread before the message box and the close.
					UsageStatisticsManager.SendUsageInformation(true);

					MessageBox.Show(this, "SlimDX downloading failed.\r\nYou'll be redirected to official SlimDX download page.", "Downloading Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
					Process.Start(@"http://download.slimdx.org/SlimDX-net20-x86.msi");
					this.Exit(DialogResult.Cancel);
				}
			}
			catch
			{
				// An exception in either branch cancels the dialog instead of leaving it open.
				this.Exit(DialogResult.Cancel);
			}
		}
		#endregion

		#region - Download finished -
		/// <summary>
		/// The download finished.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebClientStreamDownloader_DownloadFinished(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(WebClientStreamDownloader_DownloadFinished), new object[] { sender, e });
				return;
			}

			UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.SlimDXSetupPackageDownloadingCompleted);

			// Update GUI.
			this.ancDownloadingLabel.Text = @"Configuring SlimDX Runtime...";
			this.ancProgressBar.Value = 100;

			// Write file.
			FileStream fsFile = new FileStream(downloadFile, FileMode.Create, FileAccess.Write, FileShare.Read);
			// The whole stream is copied through one buffer sized from its Length; Position is
			// reset so the read starts at the first byte rather than where the downloader left it.
			int length = (int)this._dlDownload.DownloadedStream.Length;
			byte[] buffer = new byte[length];
			this._dlDownload.DownloadedStream.Position = 0;
			this._dlDownload.DownloadedStream.Read(buffer, 0, length);
			fsFile.Write(buffer, 0, length);
			fsFile.Close();
			// FileMode.Create overwrites any earlier package at the same temp path.
			fsFile = null;

			// Installing.
			this.SetupSlimDX();
		}
		#endregion

		#region - Download progress -
		/// <summary>
		/// The download progress.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebClientStreamDownloader_DownloadProgress(object sender, TransferProgressEventArgs e)
		{
			if (this.InvokeRequired)
			{
				// BeginInvoke does not wait, so frequent progress events never block the
				// downloader thread; the other handlers use the blocking Invoke.
				this.BeginInvoke(new EventHandler<TransferProgressEventArgs>(WebClientStreamDownloader_DownloadProgress), new object[] { sender, e });
				return;
			}

			this.ancDownloadingLabel.Text = String.Format("Downloading SlimDX Runtime setup package... ({0} seconds left)", e.SecondsLeft);
			// The cast to int drops any fraction of the percentage.
			this.ancProgressBar.Value = (int)e.ProgressPercents;
		}
		#endregion

		#region - Download started -
		/// <summary>
		/// The download started.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void WebClientStreamDownloader_DownloadStarted(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(WebClientStreamDownloader_DownloadStarted), new object[] { sender, e });
				return;
			}

			this.ancDownloadingLabel.Text = @"Downloading SlimDX Runtime setup package...";
			// A fallback download raises this event again, so the bar restarts at 0 instead of
			// keeping the failed attempt's progress.
			this.ancProgressBar.Value = 0;

			UsageStatisticsManager.AddUsageInformation(0, 0, (int)Usage.SlimDXSetupPackageDownloadingStarted);
		}
		#endregion

		#region - Setup SlimDX -
		/// <summary>
		/// The setup SlimDX.
		/// </summary>
		private void SetupSlimDX()
		{
			this.ancDownloadingLabel.Text = @"Installing SlimDX Runtime...";
			this.ancProgressBar.Value = 100;

			// msiexec is awaited with WaitForExit, so the install runs on its own thread to keep
			// the form responsive; this method itself updates controls and must run on the UI
			// thread.
			this.installThread = new Thread(new ThreadStart(this.InstallSlimDX));
			this.installThread.Start();
		}
		#endregion

		#region - Install SlimDX -
		/// <summary>
		/// The install SlimDX.
		/// </summary>
		private void InstallSlimDX()
		{
			try
			{
				string fileName = "msiexec.exe";
				// With the package at <temp>\SlimDX.msi the command line becomes /i
				// "<temp>\SlimDX.msi" ADDLOCAL=ALL REINSTALL=ALL /qn, where /i installs the
				// package and /qn suppresses the installer's UI.
				string arguments = String.Format("/i \"{0}\" {1}", downloadFile, "ADDLOCAL=ALL REINSTALL=ALL /qn");

				ProcessStartInfo psiInfo = new ProcessStartInfo(fileName, arguments);
				// The runas verb asks Windows for elevation on Vista or newer; a null verb starts
				// msiexec normally on older systems.
				psiInfo.Verb = (WindowsVistaOrNewOS() ? "runas" : null);

				Process prc = Process.Start(psiInfo);
				prc.WaitForExit();

				// The temporary package is removed only after msiexec has exited.
				if (File.Exists(downloadFile)) File.Delete(downloadFile);
				
				this.Exit(DialogResult.OK);
			}
			catch
			{
				this.fromCode = false;
				// This runs on the worker thread; Yes marshals SetupSlimDX to the UI thread, which
				// starts a fresh install thread, and No cancels the dialog.
				DialogResult result = MessageBox.Show("Installing SlimDX runtime failed.\r\nDo you want to run installer again?", "SlimDX Installation Failed", MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				if (result == DialogResult.Yes)         // <= Yes
				{
					this.Invoke(new MethodInvoker(this.SetupSlimDX));
				}
				else
				{
					this.Exit(DialogResult.Cancel);
				}
			}
			finally
			{
				// Runs after either branch, leaving fromCode false once this install thread ends.
				this.fromCode = false;
			}
		}
		#endregion

		#region - On form closed -
		/// <summary>
		/// The on form closed.
		/// </summary>
		/// <param name="dialogResult"></param>
		private delegate void OnFormClosed(DialogResult dialogResult);

		/// <summary>
		/// The on form closed.
		/// </summary>
		/// <param name="dialogResult"></param>
		private void Exit(DialogResult dialogResult)
		{
			if (this.InvokeRequired)
			{
				// When called from the install thread, Exit re-enters itself on the UI thread
				// through the OnFormClosed delegate, because the form must be closed there.
				OnFormClosed onFormClosed = new OnFormClosed(this.Exit);
				this.Invoke(onFormClosed, new object[] { dialogResult });
				return;
			}

			this.fromCode = false;

			// Assigning DialogResult lets the caller of ShowDialog read OK or Cancel after the
			// close.
			this.DialogResult = dialogResult;
			this.Close();
		}
		#endregion

		#region - Form shown -
		/// <summary>
		/// The form shown.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form_Shown(object sender, EventArgs e)
		{
			// DoEvents processes pending messages so the form finishes painting before fromCode
			// blocks closing and the download begins.
			Application.DoEvents();
			this.fromCode = true;

			this._dlDownload.BeginDownload();
		}
		#endregion

		#region - Windows Vista OS check up -
		/// <summary>
		/// The Windows Vista OS check up.
		/// </summary>
		/// <returns></returns>
		private static bool WindowsVistaOrNewOS()
		{
			// Below major version 6 the answer is false at once; for example, version 5.1 returns
			// false without touching the registry.
			if (Environment.OSVersion.Version.Major < 6)
			{
				return false;
			}

			try
			{
				Microsoft.Win32.RegistryKey regAux = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
				// The registry value decides when it is present; a missing key or value makes
				// GetValue or ToString throw, which lands in the catch and returns true, since the
				// major version is already at least 6.
				int value = Int32.Parse(regAux.GetValue("CurrentMajorVersionNumber").ToString());
				return (value >= 6);
			}
			catch
			{
				return true;
			}
		}
		#endregion

		#region - SlimDX is installed -
		/// <summary>
		/// The SlimDX is installed.
		/// </summary>
		/// <returns></returns>
		public static bool IsSlimDxInstalled()
		{
			// The key is opened read-only; the runtime counts as installed only when this class ID
			// key exists and has a default value.
			Microsoft.Win32.RegistryKey regAux = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID\\{EBA11CD5-C588-48BE-BE05-1FAE833EDD18}", false);
			return (regAux != null && regAux.GetValue(null) != null);
		}
		#endregion

		#endregion
	}
	#endregion
}
