/*
 * Runs a wizard that finds a newer product version, downloads its installer, saves it, checks its
 * MD5 hash and starts it, then exits the application. With both versions given, the update details
 * are filled in as soon as the form loads. With only a product name and a minimum version, both
 * versions are looked up on the update server when panelDirectDownload is selected. Selecting a
 * panel drives the flow: panelDirectDownload runs FillUpdateInformation and updatingPanel runs
 * BeginDownloading. The downloader's handlers re-invoke themselves on the UI thread when needed,
 * and the finished handler hands off to SaveAndRun.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dranefen.Global.UsageStatistics;

using Dranefen.General;
using Dranefen.General.Networking;
using Dranefen.General.Forms;
using Dranefen.General.Threading;

using Dranefen.GUI;

using Dranefen.Global;

namespace Dranefen.Update
{
	public sealed class UpdateWizard : WizardBase
	{
		#region Fields

		ThreadQueueManager threadManager = new ThreadQueueManager(1);
		/// <summary>
		/// Null in minimum-version mode until FillUpdateInformation fills it from the server, and
		/// it stays null if the server returns none.
		/// </summary>
		ProductVersion targetVersion;
		ProductVersion currentVersion;
		/// <summary>
		/// Holds the version shown as current. In the first constructor it is copied from
		/// currentVersion.Version; in the second it is the caller's minimum version and is also the
		/// key for the server lookup.
		/// </summary>
		SerializableVersion minimumVersion;
		ReleaseStage stage;
		string productName;
		ApplicationLocations appLocations;
		bool restartApplication;
		UpdateServerDetails serverDetails;
		/// <summary>
		/// True when both versions are known up front. It decides whether OnLoad fills the details
		/// page at once and whether FillUpdateInformation skips the server lookups.
		/// </summary>
		bool checkingForManualUpdate = true;
		/// <summary>
		/// Replaced on every BeginDownloading call, so a retry after a failure or a hash mismatch
		/// gets a new instance. OnFormClosing aborts this instance.
		/// </summary>
		StreamDownloader downloader;

		#endregion

		#region Constructors

		/// <summary>
		/// Used when the exact current and target versions are already known, so no server lookup
		/// is needed to pick a target.
		/// </summary>
		public UpdateWizard(ApplicationLocations applicationLocations, UpdateServerDetails serverDetails, ProductVersion currentVersion, ProductVersion targetVersion, bool restartAfterUpdate)
		{
			this.InitializeComponent();

			// Restores the saved non-final preference. In minimum-version mode it decides which
			// stage the latest-version lookup asks for.
			this.checkBoxNonFinalSearch.Checked = MainApplication.Configuration.CheckForNonFinalVersions;

			// Equal versions leave nothing to download, so they are rejected before any version
			// field is stored.
			if (currentVersion.Equals(targetVersion)) {
				throw new Exception(Strings.SameVersion);	// if targetVersion==currentVersion then why did you use this overload?
			}
			this.restartApplication = restartAfterUpdate;
			this.appLocations = applicationLocations;

			// updating by targetVersion : current version and target version are specified
			this.currentVersion = currentVersion;
			this.targetVersion = targetVersion;
			this.serverDetails = serverDetails;

			this.productName = this.currentVersion.ProductName;
			// Copying the version and stage out of currentVersion lets both constructors feed the
			// same label formatting.
			this.minimumVersion = this.currentVersion.Version;
			this.stage = this.currentVersion.Stage;

			this.checkingForManualUpdate = true;

			// set the main form caption
			this.SetFormCaption( currentVersion.ProductName );

			// set the current version label
			this.labelCurrentVersion.Text = GetVersionString(this.minimumVersion, this.stage);
		}

		/// <summary>
		/// Used when only a product name and a minimum compatible version are known. Both version
		/// objects are resolved later from the server.
		/// </summary>
		public UpdateWizard(ApplicationLocations applicationLocations, UpdateServerDetails serverDetails, string productName, SerializableVersion currentVersion, ReleaseStage currentStage, bool restartAfterUpdate)
		{
			this.InitializeComponent();

			this.checkBoxNonFinalSearch.Checked = MainApplication.Configuration.CheckForNonFinalVersions;

			this.restartApplication = restartAfterUpdate;
			this.appLocations = applicationLocations;

			// updating by minimum version : only product name and minimum compatible version are given
			this.currentVersion = null;
			this.targetVersion = null;
			this.serverDetails = serverDetails;

			// product name
			this.productName = productName;
			// Removes every occurrence of " Updater", so "Foo Updater" becomes "Foo" for the
			// server lookups. The caption below still uses the parameter as passed.
			this.productName = this.productName.Replace(" Updater", string.Empty);

			// minimum version
			this.minimumVersion = currentVersion;

			// release stage
			this.stage = currentStage;

			this.checkingForManualUpdate = false;

			// set the main form caption
			this.SetFormCaption( productName );

			// store version information to display
			this.labelCurrentVersion.Text = GetVersionString(currentVersion, this.stage);
		}
		#endregion

		#region Private methods

		#region GUI

		private string GetVersionString(SerializableVersion version, ReleaseStage stage)
		{
			return string.Format(Strings.CurrentAppVersionIs, version, stage);
		}

		private void SetFormCaption(string productName)
		{
			this.Text = string.Format(Strings.UpdatingApp, productName);
		}

		/// <summary>
		/// Navigation stays disabled for the whole transfer, since the next step is decided by the
		/// downloader's events rather than by the user.
		/// </summary>
		private void BeginDownloading()
		{
			this.NavigationEnabled = false;
			
			// The installer is fetched from the target's DirectDownloadUrl, which GetTargetPath
			// also uses to name the saved file.
			this.downloader = new StreamDownloader(this.targetVersion.DirectDownloadUrl);

			this.downloader.DownloadAborted += new EventHandler(this.Downloader_DownloadAborted);
			this.downloader.DownloadFailed += new EventHandler<TransferFailedEventArgs>(this.Downloader_DownloadFailed);
			this.downloader.DownloadFinished += new EventHandler(this.Downloader_DownloadFinished);
			this.downloader.DownloadProgress += new EventHandler<TransferProgressEventArgs>(this.Downloader_DownloadProgress);
			this.downloader.DownloadStarted += new EventHandler(this.Downloader_DownloadStarted);
			
			// go

			this.downloader.BeginDownload();
		}

		private void Downloader_DownloadStarted(object sender, EventArgs e)
		{
			if (this.labelInstaller.InvokeRequired)
			{
				// Invoke runs this same handler again on the UI thread; the return keeps the body
				// from running a second time on the worker thread.
				this.labelInstaller.Invoke(new EventHandler(this.Downloader_DownloadStarted), new object[] { sender, e });
				return;
			}

			this.labelSpeed.Text = Strings.Unknown;
			this.labelTimeRemaining.Text = Strings.Unknown;

			this.progressBar.Value = 0;
			this.labelInstaller.Text = Strings.FetchingInstaller;
		}

		private void Downloader_DownloadProgress(object sender, TransferProgressEventArgs e)
		{
			if (this.progressBar.InvokeRequired)
			{
				this.progressBar.Invoke(new EventHandler<TransferProgressEventArgs>(this.Downloader_DownloadProgress), new object[] { sender, e });
				return;
			}

			this.progressBar.Value = (int)e.ProgressPercents;
			// Speed is divided by 1000 and truncated, so a Speed of 153600 shows as "153 kB/s".
			this.labelSpeed.Text = string.Format("{0} kB/s", (int)(e.Speed / 1000d));
			// The remaining seconds become ticks of a DateTime and only minutes and seconds are
			// printed. 125 seconds shows "02:05", and 3725 seconds also shows "02:05" because the
			// hour is dropped.
			this.labelTimeRemaining.Text = new DateTime(e.SecondsLeft * TimeSpan.TicksPerSecond).ToString("mm:ss");

			// informing the user of what we're doing
			this.labelInstaller.Text = Strings.FetchingInstaller;
		}

		private void Downloader_DownloadFinished(object sender, EventArgs e)
		{
			if (this.labelInstaller.InvokeRequired)
			{
				this.labelInstaller.Invoke(new EventHandler(this.Downloader_DownloadFinished), new object[] { sender, e });
				return;
			}

			this.progressBar.Value = 100;

			this.labelSpeed.Text = Strings.Unknown;
			this.labelTimeRemaining.Text = Strings.Unknown;

			this.labelInstaller.Text = Strings.UpdateWillProceed;

			// Runs on the UI thread after marshaling, so the message boxes in SaveAndRun are owned
			// by this form.
			this.SaveAndRun();
		}

		private void Downloader_DownloadFailed(object sender, TransferFailedEventArgs e)
		{
			if (this.labelInstaller.InvokeRequired)
			{
				this.labelInstaller.Invoke(new EventHandler<TransferFailedEventArgs>(this.Downloader_DownloadFailed), new object[] { sender, e });
				return;
			}

			this.progressBar.Value = 0;
			this.labelInstaller.Text = Strings.DownloadFailed;
			this.labelSpeed.Text = Strings.Unknown;
			this.labelTimeRemaining.Text = Strings.Unknown;

			string exceptionMessage = string.Format(Strings.DownloadFailedWithException, e.Exception, e.Exception.Message);

			DialogResult result = MessageBox.Show(
				this, exceptionMessage,
				Strings.DownloadingUpdate_DownloadFailedTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Error );

			// Yes starts a whole new download with a new downloader. No closes the form, and
			// because updatingPanel is still selected, OnFormClosing then calls BeginAbort on this
			// downloader.
			if (result == DialogResult.Yes)
				this.BeginDownloading();
			else
				this.Close();
		}

		private void Downloader_DownloadAborted(object sender, EventArgs e)
		{
			if (this.labelInstaller.InvokeRequired)
			{
				this.labelInstaller.Invoke(new EventHandler(this.Downloader_DownloadAborted), new object[] { sender, e });
				return;
			}

			this.progressBar.Value = 0;
			this.labelSpeed.Text = Strings.Unknown;
			this.labelTimeRemaining.Text = Strings.Unknown;
			this.labelInstaller.Text = Strings.AbortedUpdate;

			this.Close();
		}

		/// <summary>
		/// Writes the downloaded bytes to a local file, verifies the hash if one was published, and
		/// only then records statistics, saves the configuration, starts the installer and exits.
		/// </summary>
		private void SaveAndRun()
		{
			string tempDownload = this.GetTargetPath();
			Stream fileSave = null;
			try
			{
				if (File.Exists(tempDownload))
					File.Delete(tempDownload);
				
				fileSave = new FileStream(tempDownload, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

				// just serialize the buffer
				int size = (int)this.downloader.DownloadedStream.Length;
				byte[] binContent = new byte[size];
				this.downloader.DownloadedStream.Position = 0;
				this.downloader.DownloadedStream.Read(binContent, 0, size);

				fileSave.Write(binContent, 0, size);
				// The file is closed and the reference cleared before hashing. The stream was
				// opened with FileShare.None, so the hash routine could not reopen it while it
				// stayed open. Clearing the reference also stops the finally block from closing it
				// again.
				fileSave.Close();
				fileSave = null;
				
				bool saveAndRunCanceled = false;
				
				// The hash is checked only when the target publishes one, and the comparison
				// ignores case, so "AB12" matches "ab12".
				if (!string.IsNullOrEmpty(this.targetVersion.InstallerMD5Hash) &&
					(this.targetVersion.InstallerMD5Hash.ToLower() != Cryptography.GetMD5HashFromFile(tempDownload).ToLower()))
				{
					saveAndRunCanceled = true;
					DialogResultType result = MsgBox.Show(
						Strings.InvalidUpdaterMD5,
						Strings.InvalidUpdaterDownloaded,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Error,
						this);

					// Yes downloads again into the same path, which is deleted first; No closes
					// the wizard without running anything.
					if (result == DialogResultType.Yes)
					{
						this.BeginDownloading();
					}
					else
					{
						this.Close();
					}
				}

				// In minimum-version mode, currentVersion here is the server's record found for
				// the minimum version, not an object the caller passed in.
				if (saveAndRunCanceled == false)
				{
					// Send usage statistics
					UsageStatisticsManager.AddUsageInformation(
						Event.SystemInformation,
						(int)SystemInformationEvent.SystemInfoEvents.UpdatedFrom,
						(int)SystemInformationEvent.SystemInfoEvents.UpdatedTo,
						new UsageParameter("UpgradeVersionFrom", this.currentVersion.Version.ToString()),
						new UsageParameter("UpgradeVersionTo", this.targetVersion.Version.ToString()));
					
					// Sending usage statistics, we don't care if this fails -> updating is more important
					UsageStatisticsManager.SendUsageInformation(true);
					
					// Save configuration changes
					MainApplication.Configuration.SaveConfiguration();
					
					// tell the user when the new app will be ready
					MsgBox.Show(
						Strings.UpdateDownloaded, Strings.PleaseWait,
						MessageBoxButtons.OK, MessageBoxIcon.Information, this);

					// launch the file
					Process.Start(tempDownload, this.targetVersion.InstallerArguments);
					
					// close the app
					Application.Exit();
				}
			}
			finally
			{
				// we need to release the file first !!!
				if (fileSave != null)
					fileSave.Close();
			}
		}

		/// <summary>
		/// Builds the save path as the "Downloaded" folder under the local configuration directory
		/// plus the last segment of the download URL. For example, ".../files/setup.exe" gives
		/// "Downloaded\setup.exe". The folder is created if it is missing.
		/// </summary>
		private string GetTargetPath()
		{
			string targetFolder = Path.Combine(MainApplication.Configuration.LocalConfigurationDirectory.FullName, "Downloaded");
			string targetFilePath = Path.Combine(targetFolder, Path.GetFileName(this.targetVersion.DirectDownloadUrl));

			if (!Directory.Exists(targetFolder))
				Directory.CreateDirectory(targetFolder);

			return targetFilePath;
		}
		#endregion

		#region Checking for update details

		private void FillUpdateInformation()
		{
			bool allowUpdate;

			this.NavigationEnabled = false;
			this.Cursor = Cursors.AppStarting;
			// Lets the busy cursor and the disabled navigation repaint before the server calls
			// block the UI thread.
			Application.DoEvents();
			
			try
			{
				if (!this.checkingForManualUpdate)
				{
					// we did not have target version (updating by minimum required version information)
					this.currentVersion = UpdateInfoManager.GetProductVersionDetails(this.serverDetails, this.productName, this.minimumVersion);
					// When the non-final checkbox is ticked, the lookup asks for
					// ReleaseStage.Alpha; otherwise it asks for Final.
					this.targetVersion = UpdateInfoManager.GetLatestVersionDetails(this.serverDetails, this.productName,
						this.checkBoxNonFinalSearch.Checked ? ReleaseStage.Alpha : ReleaseStage.Final);
				}

				//
				// Whatever we were doing before (updating by minimum required version (1) or by current version and target version(2)),
				// here we are going to update our application to specified version.
				// if (1) was performed than we just found the latest version to update to
				// if (2) was performed than we know it from the beginning
				//
				if (this.targetVersion == null || this.targetVersion.Equals(this.currentVersion))
				{
					// A missing target, or a target equal to the current version, goes to the info
					// page with Next enabled instead of the details page.
					this.UndateNotAvailable(Strings.NoUpdatesFound, Strings.UnableToFindUpdates);
					return;
				}

				this.UpdatePageUpdate();

				// The update may run in place only if the current version is at least the target's
				// MinimumVersionRequired. For example, current 0.9 against a required 1.0 hides
				// the warning, shows the manual-download source panel and disables Next.
				allowUpdate = this.currentVersion.Version.CompareTo(this.targetVersion.MinimumVersionRequired) >= 0;
				this.labelSourceFile.Text = this.targetVersion.DirectDownloadUrl;
				this.panelSource.Visible = !allowUpdate;
				this.labelWarning.Visible = allowUpdate;
				this.NextEnabled = allowUpdate;

				this.PanelsHost.SelectedPanel = this.defaultPanel2;
				this.NavigationEnabled = true;
			}
			catch (Exception ex)
			{
				// Any failure during the lookup or while filling the page, including a null from
				// the server, is shown on the not-available page with the exception message.
				string sMessage = string.Format(Strings.CouldnTGetInfo, ex.Message);
				this.UndateNotAvailable(Strings.UnableToFindUpdates, sMessage);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Fills the details page with one list row per published change, showing its type and
		/// description, and opens the change log.
		/// </summary>
		private void UpdatePageUpdate()
		{
			this.labelNewVersion.Text = this.GetVersionString(this.targetVersion.Version, this.targetVersion.Stage);
			
			this.listViewNews.Items.Clear();
				
			if (this.targetVersion.Meta != null && this.targetVersion.Meta.Changes != null)
			{
				foreach (VersionChange vc in this.targetVersion.Meta.Changes)
				{
					ListViewItem lvi = new ListViewItem(vc.ChangeType.ToString());
					lvi.SubItems.Add(vc.Description);

					this.listViewNews.Items.Add(lvi);
				}
			}

			this.ToggleChangeLog(true);
		}

		/// <summary>
		/// Shows the info page with the given header and text. Previous and Close are disabled, so
		/// Next is the only way onward.
		/// </summary>
		private void UndateNotAvailable(string header, string info)
		{
			this.panelsHostInfo.SelectedPanel = this.updateNotAvailablePanel;
			this.labelUpdateNotAvailableInfo.Text = info;

			this.hostedPanelInfo.Text = header;

			this.PanelsHost.SelectedPanel = this.hostedPanelInfo;
			this.PreviousEnabled = false;
			this.NextEnabled = true;
			this.CloseEnabled = false;
		}

		/// <summary>
		/// Same page switch as UndateNotAvailable, but with a caller-chosen inner panel and without
		/// setting any info text.
		/// </summary>
		private void DirectDownloadAborted(string header, HostedPanel panel)
		{
			this.panelsHostInfo.SelectedPanel = panel;
			this.hostedPanelInfo.Text = header;

			this.PanelsHost.SelectedPanel = this.hostedPanelInfo;
			this.PreviousEnabled = false;
			this.NextEnabled = true;
			this.CloseEnabled = false;
		}

		private void ShowErrorNotification()
		{
			// The link shows the target's DownloadPageUrl, while clicking it opens
			// DirectDownloadUrl through LinkLabelErrorNotificationUrl_LinkClicked.
			this.linkLabelErrorNotificationUrl.Text = this.targetVersion.DownloadPageUrl;

			string info = Strings.ErrorNotificationInfo;

			this.UndateNotAvailable( Strings.ErrorNotificationTitle, info );
		}

		private void ToggleChangeLog(bool visible)
		{
			// The link text names the opposite action, so it reads "hide" while the change list is
			// visible.
			this.linkLabelShowChanges.Text = visible
				? Strings.HideChanges
				: Strings.ShowChanges;

			this.panelChanges.Visible = visible;
		}
		#endregion

		#endregion

		#region Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// wanna direct update?
			if (this.checkingForManualUpdate)
			{
				// Only the known-versions mode fills the details page on load. Minimum-version
				// mode waits until panelDirectDownload is selected.
				this.FillUpdateInformation();
				this.PreviousEnabled = false;
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// the user manually closed form while downloading new version - abort update
			if (this.PanelsHost.SelectedPanel == this.updatingPanel)
				this.downloader.BeginAbort();
		}

		/// <summary>
		/// Selecting a panel is the trigger for the work: panelDirectDownload starts the lookup,
		/// updatingPanel starts the download, and defaultPanel1 re-enables Next.
		/// </summary>
		private void PanelsHost_SelectedPanelChanged(object sender, PanelsHost.HostedPanelEventArgs e)
		{
			if (this.PanelsHost.SelectedPanel == this.defaultPanel1)
				this.NextEnabled = true;

			if (this.PanelsHost.SelectedPanel == this.panelDirectDownload)
				this.FillUpdateInformation();

			if (this.PanelsHost.SelectedPanel == this.updatingPanel)
				this.BeginDownloading();
		}

		private void CheckBoxNonFinalSearch_CheckedChanged(object sender, EventArgs e)
		{
			this.panelNonFinalWarning.Visible = this.checkBoxNonFinalSearch.Checked;

			// The preference is written to the configuration right away, and SaveAndRun calls
			// SaveConfiguration before the installer starts.
			MainApplication.Configuration.CheckForNonFinalVersions = this.checkBoxNonFinalSearch.Checked;
		}

		private void LinkLabelShowChanges_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.ToggleChangeLog( !this.panelChanges.Visible );
		}

		private void LinkLabelErrorNotificationUrl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Also wired to labelSourceFile. It hands the download URL to the shell and
				// discards any failure so the wizard stays open.
				Process p = Process.Start(this.targetVersion.DirectDownloadUrl);
			}
			catch { }
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private IContainer components = null;
		private Label descriptionLabel1;
		private Label descriptionLabelNewVersion;
		private System.Windows.Forms.Panel panelChanges;
		private LinkLabel linkLabelShowChanges;
		private Label labelNewVersion;
		private Label labelWarning;
		private Label infoLabel;
		private HostedPanel updatingPanel;
		private HostedPanel hostedPanelInfo;
		private Label descriptionLabelErrorInfo;
		private Dranefen.GUI.ProgressBar progressBar;
		private Label labelInstaller;
		private System.Windows.Forms.Panel panelUpdating;
		private Dranefen.GUI.CheckBox checkBoxNonFinalSearch;
		private ListView listViewNews;
		private ColumnHeader colChange;
		private ColumnHeader colDescription;
		private Label descriptionLabelNonFinalSearch;
		private Label labelCurrentVersion;
		private Label descriptionLabelCurrentVersion;
		private System.Windows.Forms.Panel panelNonFinalWarning;
		private Label labelNonFinalWarning;
		private Label descriptionLabelNonFinalWarning;
		private Label labelSourceInfo;
		private System.Windows.Forms.Panel panelSource;
		private Label descriptionLabelSource;
		private LinkLabel labelSourceFile;
		private PanelsHost panelsHostInfo;
		private HostedPanel panelErrorNotification;
		private HostedPanel updateNotAvailablePanel;
		private Label labelUpdateNotAvailableInfo;
		private Label descriptionLabelErrorNotification;
		private LinkLabel linkLabelErrorNotificationUrl;
		private HostedPanel panelDirectDownload;
		private Label labelUpdateInfoTop;
		private Label labelTimeRemaining;
		private Label labelSpeed;
		private Label labelTimeRemainingMeasure;
		private Label labelSpeedMeasure;
		private System.Windows.Forms.Panel panel4;
		private Label labelSourceHint;
		#endregion

		/// <summary>
		/// Builds the designer layout. SetChildIndex sets the stacking of defaultPanel1,
		/// panelDirectDownload, defaultPanel2, updatingPanel and hostedPanelInfo in PanelsHost, and
		/// hostedPanelInfo nests panelsHostInfo, which switches between the error and not-available
		/// panels.
		/// </summary>
		private void InitializeComponent()
		{
            this.descriptionLabel1 = new System.Windows.Forms.Label();
            this.panelChanges = new System.Windows.Forms.Panel();
            this.listViewNews = new System.Windows.Forms.ListView();
            this.colChange = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.colDescription = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.linkLabelShowChanges = new System.Windows.Forms.LinkLabel();
            this.labelNewVersion = new System.Windows.Forms.Label();
            this.descriptionLabelNewVersion = new System.Windows.Forms.Label();
            this.labelWarning = new System.Windows.Forms.Label();
            this.updatingPanel = new Dranefen.GUI.HostedPanel();
            this.panelUpdating = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelSpeedMeasure = new System.Windows.Forms.Label();
            this.labelTimeRemainingMeasure = new System.Windows.Forms.Label();
            this.labelTimeRemaining = new System.Windows.Forms.Label();
            this.progressBar = new Dranefen.GUI.ProgressBar();
            this.labelInstaller = new System.Windows.Forms.Label();
            this.panelDirectDownload = new Dranefen.GUI.HostedPanel();
            this.labelUpdateInfoTop = new System.Windows.Forms.Label();
            this.hostedPanelInfo = new Dranefen.GUI.HostedPanel();
            this.panelsHostInfo = new Dranefen.GUI.PanelsHost();
            this.panelErrorNotification = new Dranefen.GUI.HostedPanel();
            this.linkLabelErrorNotificationUrl = new System.Windows.Forms.LinkLabel();
            this.descriptionLabelErrorInfo = new System.Windows.Forms.Label();
            this.updateNotAvailablePanel = new Dranefen.GUI.HostedPanel();
            this.labelUpdateNotAvailableInfo = new System.Windows.Forms.Label();
            this.descriptionLabelErrorNotification = new System.Windows.Forms.Label();
            this.infoLabel = new System.Windows.Forms.Label();
            this.checkBoxNonFinalSearch = new Dranefen.GUI.CheckBox();
            this.descriptionLabelCurrentVersion = new System.Windows.Forms.Label();
            this.descriptionLabelNonFinalSearch = new System.Windows.Forms.Label();
            this.labelCurrentVersion = new System.Windows.Forms.Label();
            this.panelNonFinalWarning = new System.Windows.Forms.Panel();
            this.labelNonFinalWarning = new System.Windows.Forms.Label();
            this.descriptionLabelNonFinalWarning = new System.Windows.Forms.Label();
            this.labelSourceInfo = new System.Windows.Forms.Label();
            this.panelSource = new System.Windows.Forms.Panel();
            this.labelSourceHint = new System.Windows.Forms.Label();
            this.labelSourceFile = new System.Windows.Forms.LinkLabel();
            this.descriptionLabelSource = new System.Windows.Forms.Label();
            this.PanelsHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxStep)).BeginInit();
            this.defaultPanel1.SuspendLayout();
            this.defaultPanel2.SuspendLayout();
            this.ContainerPanel.SuspendLayout();
            this.panelChanges.SuspendLayout();
            this.updatingPanel.SuspendLayout();
            this.panelUpdating.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panelDirectDownload.SuspendLayout();
            this.hostedPanelInfo.SuspendLayout();
            this.panelsHostInfo.SuspendLayout();
            this.panelErrorNotification.SuspendLayout();
            this.updateNotAvailablePanel.SuspendLayout();
            this.panelNonFinalWarning.SuspendLayout();
            this.panelSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelsHost
            // 
            this.PanelsHost.Controls.Add(this.panelDirectDownload);
            this.PanelsHost.Controls.Add(this.updatingPanel);
            this.PanelsHost.Controls.Add(this.hostedPanelInfo);
            this.PanelsHost.Location = new System.Drawing.Point(160, 38);
            this.PanelsHost.Size = new System.Drawing.Size(380, 310);
            this.PanelsHost.SelectedPanelChanged += new Dranefen.GUI.PanelsHost.SelectedPanelChangedHandler(this.PanelsHost_SelectedPanelChanged);
            this.PanelsHost.Controls.SetChildIndex(this.hostedPanelInfo, 0);
            this.PanelsHost.Controls.SetChildIndex(this.updatingPanel, 0);
            this.PanelsHost.Controls.SetChildIndex(this.defaultPanel2, 0);
            this.PanelsHost.Controls.SetChildIndex(this.panelDirectDownload, 0);
            this.PanelsHost.Controls.SetChildIndex(this.defaultPanel1, 0);
            // 
            // picturebox
            // 
            this.pictureboxStep.Image = Properties.Resources.updater;
            this.pictureboxStep.Size = new System.Drawing.Size(150, 348);
            this.pictureboxStep.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            // 
            // defaultPanel1
            // 
            this.defaultPanel1.Controls.Add(this.panelNonFinalWarning);
            this.defaultPanel1.Controls.Add(this.checkBoxNonFinalSearch);
            this.defaultPanel1.Controls.Add(this.descriptionLabelNonFinalSearch);
            this.defaultPanel1.Controls.Add(this.labelCurrentVersion);
            this.defaultPanel1.Controls.Add(this.descriptionLabelCurrentVersion);
            this.defaultPanel1.Controls.Add(this.descriptionLabel1);
            this.defaultPanel1.Controls.Add(this.infoLabel);
            this.defaultPanel1.Size = new System.Drawing.Size(380, 310);
            this.defaultPanel1.Text = "Check for updates";
            // 
            // defaultPanel2
            // 
            this.defaultPanel2.Controls.Add(this.panelChanges);
            this.defaultPanel2.Controls.Add(this.linkLabelShowChanges);
            this.defaultPanel2.Controls.Add(this.panelSource);
            this.defaultPanel2.Controls.Add(this.labelWarning);
            this.defaultPanel2.Controls.Add(this.labelNewVersion);
            this.defaultPanel2.Controls.Add(this.descriptionLabelNewVersion);
            this.defaultPanel2.Size = new System.Drawing.Size(380, 310);
            this.defaultPanel2.Text = "Update process details";
            // 
            // ContainerPanel
            // 
            this.ContainerPanel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ContainerPanel.Size = new System.Drawing.Size(540, 380);
            // 
            // descriptionLabel1
            // 
            this.descriptionLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionLabel1.Location = new System.Drawing.Point(0, 0);
            this.descriptionLabel1.Name = "descriptionLabel1";
            this.descriptionLabel1.Size = new System.Drawing.Size(380, 40);
            this.descriptionLabel1.TabIndex = 0;
            this.descriptionLabel1.Text = "Please check if any update packages were not found. Also, updates for non-final " +
    "(beta, alpha) versions may be found.";
            // 
            // panelChanges
            // 
            this.panelChanges.Controls.Add(this.listViewNews);
            this.panelChanges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelChanges.Location = new System.Drawing.Point(0, 69);
            this.panelChanges.Name = "panelChanges";
            this.panelChanges.Size = new System.Drawing.Size(380, 144);
            this.panelChanges.TabIndex = 3;
            // 
            // listViewNews
            // 
            this.listViewNews.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colChange,
            this.colDescription});
            this.listViewNews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewNews.Location = new System.Drawing.Point(0, 0);
            this.listViewNews.Name = "listViewNews";
            this.listViewNews.Size = new System.Drawing.Size(380, 144);
            this.listViewNews.TabIndex = 0;
            this.listViewNews.UseCompatibleStateImageBehavior = false;
            this.listViewNews.View = System.Windows.Forms.View.Details;
            // 
            // colChange
            // 
            this.colChange.Text = "Type";
            // 
            // colDescription
            // 
            this.colDescription.Text = "Description";
            this.colDescription.Width = 222;
            // 
            // linkLabelShowChanges
            // 
            this.linkLabelShowChanges.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelShowChanges.Location = new System.Drawing.Point(0, 46);
            this.linkLabelShowChanges.Name = "linkLabelShowChanges";
            this.linkLabelShowChanges.Size = new System.Drawing.Size(380, 23);
            this.linkLabelShowChanges.TabIndex = 0;
            this.linkLabelShowChanges.TabStop = true;
            this.linkLabelShowChanges.Text = "Hide changes";
            this.linkLabelShowChanges.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkLabelShowChanges.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelShowChanges_LinkClicked);
            // 
            // labelNewVersion
            // 
            this.labelNewVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelNewVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelNewVersion.Location = new System.Drawing.Point(0, 23);
            this.labelNewVersion.Name = "labelNewVersion";
            this.labelNewVersion.Size = new System.Drawing.Size(380, 23);
            this.labelNewVersion.TabIndex = 1;
            this.labelNewVersion.Text = "1.0 alpha 1";
            this.labelNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // descriptionLabelNewVersion
            // 
            this.descriptionLabelNewVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionLabelNewVersion.Location = new System.Drawing.Point(0, 0);
            this.descriptionLabelNewVersion.Name = "descriptionLabelNewVersion";
            this.descriptionLabelNewVersion.Size = new System.Drawing.Size(380, 23);
            this.descriptionLabelNewVersion.TabIndex = 0;
            this.descriptionLabelNewVersion.Text = "New version:";
            this.descriptionLabelNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelWarning
            // 
            this.labelWarning.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelWarning.Location = new System.Drawing.Point(0, 287);
            this.labelWarning.Name = "labelWarning";
            this.labelWarning.Size = new System.Drawing.Size(380, 23);
            this.labelWarning.TabIndex = 1;
            this.labelWarning.Text = "If the update proceeds, Dranefen application will be closed before the newer version" +
    " will be installed.";
            this.labelWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // updatingPanel
            // 
            this.updatingPanel.Controls.Add(this.panelUpdating);
            this.updatingPanel.Image = null;
            this.updatingPanel.Location = new System.Drawing.Point(0, 0);
            this.updatingPanel.Name = "updatingPanel";
            this.updatingPanel.Size = new System.Drawing.Size(380, 310);
            this.updatingPanel.TabFontColor = System.Drawing.Color.Empty;
            this.updatingPanel.Text = "Updating application";
            // 
            // panelUpdating
            // 
            this.panelUpdating.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.panelUpdating.Controls.Add(this.panel4);
            this.panelUpdating.Controls.Add(this.progressBar);
            this.panelUpdating.Controls.Add(this.labelInstaller);
            this.panelUpdating.Location = new System.Drawing.Point(6, 129);
            this.panelUpdating.Name = "panelUpdating";
            this.panelUpdating.Size = new System.Drawing.Size(367, 51);
            this.panelUpdating.TabIndex = 16;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.labelSpeed);
            this.panel4.Controls.Add(this.labelSpeedMeasure);
            this.panel4.Controls.Add(this.labelTimeRemainingMeasure);
            this.panel4.Controls.Add(this.labelTimeRemaining);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 32);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(367, 19);
            this.panel4.TabIndex = 17;
            // 
            // labelSpeed
            // 
            this.labelSpeed.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelSpeed.Location = new System.Drawing.Point(41, 0);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(144, 19);
            this.labelSpeed.TabIndex = 16;
            this.labelSpeed.Text = "Unknown";
            // 
            // labelSpeedMeasure
            // 
            this.labelSpeedMeasure.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelSpeedMeasure.Location = new System.Drawing.Point(0, 0);
            this.labelSpeedMeasure.Name = "labelSpeedMeasure";
            this.labelSpeedMeasure.Size = new System.Drawing.Size(41, 19);
            this.labelSpeedMeasure.TabIndex = 16;
            this.labelSpeedMeasure.Text = "Speed:";
            // 
            // labelTimeRemainingMeasure
            // 
            this.labelTimeRemainingMeasure.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelTimeRemainingMeasure.Location = new System.Drawing.Point(256, 0);
            this.labelTimeRemainingMeasure.Name = "labelTimeRemainingMeasure";
            this.labelTimeRemainingMeasure.Size = new System.Drawing.Size(60, 19);
            this.labelTimeRemainingMeasure.TabIndex = 16;
            this.labelTimeRemainingMeasure.Text = "ETA:";
            // 
            // labelTimeRemaining
            // 
            this.labelTimeRemaining.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelTimeRemaining.Location = new System.Drawing.Point(316, 0);
            this.labelTimeRemaining.Name = "labelTimeRemaining";
            this.labelTimeRemaining.Size = new System.Drawing.Size(51, 19);
            this.labelTimeRemaining.TabIndex = 16;
            this.labelTimeRemaining.Text = "Unknown";
            // 
            // progressBar
            // 
            this.progressBar.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20))))); this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressBar.Location = new System.Drawing.Point(0, 15);
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressWrap = Dranefen.GUI.TextureWrapMode.Tile;
            this.progressBar.Pushed = false;
            this.progressBar.Size = new System.Drawing.Size(367, 14);
            this.progressBar.TabIndex = 13;
            this.progressBar.TabStop = false;
            this.progressBar.Text = "0%";
            this.progressBar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressBar.TweenType = Dranefen.General.Tween.TweenType.SmoothOut;
            this.progressBar.Value = 0;
            this.progressBar.ValueFormat = "{0}%";
            // 
            // labelInstaller
            // 
            this.labelInstaller.AutoEllipsis = true;
            this.labelInstaller.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelInstaller.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelInstaller.Location = new System.Drawing.Point(0, 0);
            this.labelInstaller.Name = "labelInstaller";
            this.labelInstaller.Size = new System.Drawing.Size(367, 15);
            this.labelInstaller.TabIndex = 11;
            this.labelInstaller.Text = "Downloading...";
            // 
            // panelDirectDownload
            // 
            this.panelDirectDownload.Controls.Add(this.labelUpdateInfoTop);
            this.panelDirectDownload.Image = null;
            this.panelDirectDownload.Location = new System.Drawing.Point(0, 0);
            this.panelDirectDownload.Name = "panelDirectDownload";
            this.panelDirectDownload.Size = new System.Drawing.Size(380, 310);
            this.panelDirectDownload.TabFontColor = System.Drawing.Color.Empty;
            this.panelDirectDownload.Text = "Direct downloading ...";
            // 
            // labelUpdateInfoTop
            // 
            this.labelUpdateInfoTop.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelUpdateInfoTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelUpdateInfoTop.Location = new System.Drawing.Point(0, 0);
            this.labelUpdateInfoTop.Name = "labelUpdateInfoTop";
            this.labelUpdateInfoTop.Size = new System.Drawing.Size(380, 310);
            this.labelUpdateInfoTop.TabIndex = 0;
            this.labelUpdateInfoTop.Text = "It is always a good idea to check our notification forum for updates and news.";
            this.labelUpdateInfoTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // hostedPanelInfo
            // 
            this.hostedPanelInfo.Controls.Add(this.panelsHostInfo);
            this.hostedPanelInfo.Controls.Add(this.descriptionLabelErrorNotification);
            this.hostedPanelInfo.Image = null;
            this.hostedPanelInfo.Location = new System.Drawing.Point(0, 0);
            this.hostedPanelInfo.Name = "hostedPanelInfo";
            this.hostedPanelInfo.Size = new System.Drawing.Size(380, 310);
            this.hostedPanelInfo.TabFontColor = System.Drawing.Color.Empty;
            this.hostedPanelInfo.Text = "Process was aborted";
            // 
            // panelsHostInfo
            // 
            this.panelsHostInfo.Controls.Add(this.panelErrorNotification);
            this.panelsHostInfo.Controls.Add(this.updateNotAvailablePanel);
            this.panelsHostInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelsHostInfo.Location = new System.Drawing.Point(0, 0);
            this.panelsHostInfo.Name = "panelsHostInfo";
            this.panelsHostInfo.SelectedIndex = 0;
            this.panelsHostInfo.SelectedPanel = this.panelErrorNotification;
            this.panelsHostInfo.Size = new System.Drawing.Size(380, 288);
            this.panelsHostInfo.TabIndex = 1;
            // 
            // panelErrorNotification
            // 
            this.panelErrorNotification.Controls.Add(this.linkLabelErrorNotificationUrl);
            this.panelErrorNotification.Controls.Add(this.descriptionLabelErrorInfo);
            this.panelErrorNotification.Image = null;
            this.panelErrorNotification.Location = new System.Drawing.Point(0, 0);
            this.panelErrorNotification.Name = "panelErrorNotification";
            this.panelErrorNotification.Size = new System.Drawing.Size(380, 288);
            this.panelErrorNotification.TabFontColor = System.Drawing.Color.Empty;
            this.panelErrorNotification.Text = "Update process details";
            // 
            // linkLabelErrorNotificationUrl
            // 
            this.linkLabelErrorNotificationUrl.AutoSize = true;
            this.linkLabelErrorNotificationUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkLabelErrorNotificationUrl.Location = new System.Drawing.Point(0, 97);
            this.linkLabelErrorNotificationUrl.Name = "linkLabelErrorNotificationUrl";
            this.linkLabelErrorNotificationUrl.Size = new System.Drawing.Size(176, 13);
            this.linkLabelErrorNotificationUrl.TabIndex = 0;
            this.linkLabelErrorNotificationUrl.TabStop = true;
            this.linkLabelErrorNotificationUrl.Text = "[ NotificationsUrl ]";
            this.linkLabelErrorNotificationUrl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelErrorNotificationUrl_LinkClicked);
            // 
            // descriptionLabelErrorInfo
            // 
            this.descriptionLabelErrorInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionLabelErrorInfo.Location = new System.Drawing.Point(0, 0);
            this.descriptionLabelErrorInfo.Name = "descriptionLabelErrorInfo";
            this.descriptionLabelErrorInfo.Size = new System.Drawing.Size(380, 97);
            this.descriptionLabelErrorInfo.TabIndex = 0;
            this.descriptionLabelErrorInfo.Text = "The update process could not be completed. More information about this problem " +
    "may be found at:";
            // 
            // updateNotAvailablePanel
            // 
            this.updateNotAvailablePanel.Controls.Add(this.labelUpdateNotAvailableInfo);
            this.updateNotAvailablePanel.Image = null;
            this.updateNotAvailablePanel.Location = new System.Drawing.Point(0, 0);
            this.updateNotAvailablePanel.Name = "updateNotAvailablePanel";
            this.updateNotAvailablePanel.Size = new System.Drawing.Size(380, 288);
            this.updateNotAvailablePanel.TabFontColor = System.Drawing.Color.Empty;
            this.updateNotAvailablePanel.Text = "Update process details";
            // 
            // labelUpdateNotAvailableInfo
            // 
            this.labelUpdateNotAvailableInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelUpdateNotAvailableInfo.Location = new System.Drawing.Point(0, 0);
            this.labelUpdateNotAvailableInfo.Name = "labelUpdateNotAvailableInfo";
            this.labelUpdateNotAvailableInfo.Size = new System.Drawing.Size(380, 288);
            this.labelUpdateNotAvailableInfo.TabIndex = 2;
            this.labelUpdateNotAvailableInfo.Text = "Try check this option for enabling search of unfinished versions. After pressing " +
    "next, the search will continue.";
            this.labelUpdateNotAvailableInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // descriptionLabelErrorNotification
            // 
            this.descriptionLabelErrorNotification.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.descriptionLabelErrorNotification.Location = new System.Drawing.Point(0, 288);
            this.descriptionLabelErrorNotification.Name = "descriptionLabelErrorNotification";
            this.descriptionLabelErrorNotification.Size = new System.Drawing.Size(380, 22);
            this.descriptionLabelErrorNotification.TabIndex = 3;
            this.descriptionLabelErrorNotification.Text = "View more info about this error by clicking the notifications URL: ";
            this.descriptionLabelErrorNotification.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoLabel
            // 
            this.infoLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.infoLabel.Location = new System.Drawing.Point(0, 287);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(380, 23);
            this.infoLabel.TabIndex = 5;
            this.infoLabel.Text = "Click next to proceed or back to return back to the update process.";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBoxNonFinalSearch
            // 
            this.checkBoxNonFinalSearch.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20))))); this.checkBoxNonFinalSearch.Checked = true;
            this.checkBoxNonFinalSearch.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxNonFinalSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxNonFinalSearch.Location = new System.Drawing.Point(0, 120);
            this.checkBoxNonFinalSearch.Name = "checkBoxNonFinalSearch";
            this.checkBoxNonFinalSearch.Pushed = false;
            this.checkBoxNonFinalSearch.Size = new System.Drawing.Size(185, 17);
            this.checkBoxNonFinalSearch.SkinPath = "Dranefen.GUI.DranefenGray.Buttons.LightButton.png";
            this.checkBoxNonFinalSearch.TabIndex = 0;
            this.checkBoxNonFinalSearch.Text = "Search for non-final versions...";
            this.checkBoxNonFinalSearch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBoxNonFinalSearch.ThreeState = false;
            this.checkBoxNonFinalSearch.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.CheckBoxNonFinalSearch_CheckedChanged);
            // 
            // descriptionLabelCurrentVersion
            // 
            this.descriptionLabelCurrentVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionLabelCurrentVersion.Location = new System.Drawing.Point(0, 40);
            this.descriptionLabelCurrentVersion.Name = "descriptionLabelCurrentVersion";
            this.descriptionLabelCurrentVersion.Size = new System.Drawing.Size(380, 17);
            this.descriptionLabelCurrentVersion.TabIndex = 7;
            this.descriptionLabelCurrentVersion.Text = "Current version:";
            // 
            // descriptionLabelNonFinalSearch
            // 
            this.descriptionLabelNonFinalSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.descriptionLabelNonFinalSearch.Location = new System.Drawing.Point(0, 88);
            this.descriptionLabelNonFinalSearch.Name = "descriptionLabelNonFinalSearch";
            this.descriptionLabelNonFinalSearch.Size = new System.Drawing.Size(380, 32);
            this.descriptionLabelNonFinalSearch.TabIndex = 8;
            this.descriptionLabelNonFinalSearch.Text = "Enable search for non-final versions:";
            this.descriptionLabelNonFinalSearch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelCurrentVersion
            // 
            this.labelCurrentVersion.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelCurrentVersion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelCurrentVersion.Location = new System.Drawing.Point(0, 57);
            this.labelCurrentVersion.Name = "labelCurrentVersion";
            this.labelCurrentVersion.Size = new System.Drawing.Size(380, 31);
            this.labelCurrentVersion.TabIndex = 9;
            this.labelCurrentVersion.Text = "0.99 alpha 9";
            this.labelCurrentVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelNonFinalWarning
            // 
            this.panelNonFinalWarning.Controls.Add(this.labelNonFinalWarning);
            this.panelNonFinalWarning.Controls.Add(this.descriptionLabelNonFinalWarning);
            this.panelNonFinalWarning.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelNonFinalWarning.Location = new System.Drawing.Point(0, 137);
            this.panelNonFinalWarning.Name = "panelNonFinalWarning";
            this.panelNonFinalWarning.Size = new System.Drawing.Size(380, 41);
            this.panelNonFinalWarning.TabIndex = 11;
            this.panelNonFinalWarning.Visible = false;
            // 
            // labelNonFinalWarning
            // 
            this.labelNonFinalWarning.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNonFinalWarning.Location = new System.Drawing.Point(58, 0);
            this.labelNonFinalWarning.Name = "labelNonFinalWarning";
            this.labelNonFinalWarning.Size = new System.Drawing.Size(322, 41);
            this.labelNonFinalWarning.TabIndex = 11;
            this.labelNonFinalWarning.Text = "Non-final versions may be unstable and are not recommended for everyday use.";
            this.labelNonFinalWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // descriptionLabelNonFinalWarning
            // 
            this.descriptionLabelNonFinalWarning.Dock = System.Windows.Forms.DockStyle.Left;
            this.descriptionLabelNonFinalWarning.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.descriptionLabelNonFinalWarning.ForeColor = System.Drawing.Color.Red;
            this.descriptionLabelNonFinalWarning.Location = new System.Drawing.Point(0, 0);
            this.descriptionLabelNonFinalWarning.Name = "descriptionLabelNonFinalWarning";
            this.descriptionLabelNonFinalWarning.Size = new System.Drawing.Size(58, 41);
            this.descriptionLabelNonFinalWarning.TabIndex = 12;
            this.descriptionLabelNonFinalWarning.Text = "Warning:";
            this.descriptionLabelNonFinalWarning.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSourceInfo
            // 
            this.labelSourceInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSourceInfo.Location = new System.Drawing.Point(69, 0);
            this.labelSourceInfo.Name = "labelSourceInfo";
            this.labelSourceInfo.Size = new System.Drawing.Size(311, 28);
            this.labelSourceInfo.TabIndex = 5;
            this.labelSourceInfo.Text = "The new version can not be installed over the current one. Please download it " +
    "manually:";
            // 
            // panelSource
            // 
            this.panelSource.Controls.Add(this.labelSourceHint);
            this.panelSource.Controls.Add(this.labelSourceFile);
            this.panelSource.Controls.Add(this.labelSourceInfo);
            this.panelSource.Controls.Add(this.descriptionLabelSource);
            this.panelSource.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelSource.Location = new System.Drawing.Point(0, 213);
            this.panelSource.Name = "panelSource";
            this.panelSource.Size = new System.Drawing.Size(380, 74);
            this.panelSource.TabIndex = 6;
            // 
            // labelSourceHint
            // 
            this.labelSourceHint.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSourceHint.Location = new System.Drawing.Point(69, 45);
            this.labelSourceHint.Name = "labelSourceHint";
            this.labelSourceHint.Size = new System.Drawing.Size(311, 27);
            this.labelSourceHint.TabIndex = 8;
            this.labelSourceHint.Text = "If you would like to proceed with updating, restart this application and launch i" +
    "t using file above.";
            // 
            // labelSourceFile
            // 
            this.labelSourceFile.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSourceFile.Location = new System.Drawing.Point(69, 28);
            this.labelSourceFile.Name = "labelSourceFile";
            this.labelSourceFile.Size = new System.Drawing.Size(311, 17);
            this.labelSourceFile.TabIndex = 0;
            this.labelSourceFile.TabStop = true;
            this.labelSourceFile.Text = "[ NotificationsUrl ]";
            this.labelSourceFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelSourceFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabelErrorNotificationUrl_LinkClicked);
            // 
            // descriptionLabelSource
            // 
            this.descriptionLabelSource.Dock = System.Windows.Forms.DockStyle.Left;
            this.descriptionLabelSource.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.descriptionLabelSource.ForeColor = System.Drawing.Color.Red;
            this.descriptionLabelSource.Location = new System.Drawing.Point(0, 0);
            this.descriptionLabelSource.Name = "descriptionLabelSource";
            this.descriptionLabelSource.Size = new System.Drawing.Size(69, 74);
            this.descriptionLabelSource.TabIndex = 6;
            this.descriptionLabelSource.Text = "Source:";
            // 
            // UpdateWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 412);
            this.Name = "UpdateWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updating ";
            this.PanelsHost.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureboxStep)).EndInit();
            this.defaultPanel1.ResumeLayout(false);
            this.defaultPanel1.PerformLayout();
            this.defaultPanel2.ResumeLayout(false);
            this.ContainerPanel.ResumeLayout(false);
            this.ContainerPanel.PerformLayout();
            this.panelChanges.ResumeLayout(false);
            this.updatingPanel.ResumeLayout(false);
            this.panelUpdating.ResumeLayout(false);
            this.panelUpdating.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panelDirectDownload.ResumeLayout(false);
            this.hostedPanelInfo.ResumeLayout(false);
            this.panelsHostInfo.ResumeLayout(false);
            this.panelErrorNotification.ResumeLayout(false);
            this.panelErrorNotification.PerformLayout();
            this.updateNotAvailablePanel.ResumeLayout(false);
            this.panelNonFinalWarning.ResumeLayout(false);
            this.panelSource.ResumeLayout(false);
            this.ResumeLayout(false);
		}
		#endregion
	}
}
