/*
 * Shows a tabbed settings panel for the application's general options: thumbnail cache, JPEG
 * quality, print units, threads, updates, e-mail, file associations and the skin base colour.
 * UpdateConfigurationPanel copies values from the configuration into the controls. The user then
 * edits them, and when the configuration raises SavingConfiguration the handler copies the control
 * values back. A background thread measures the thumbnail cache and posts its results to labels.
 * The colour editor keeps one shared Color, originalBaseColor, and keeps the pickers, numerics,
 * hex box and preview in step with it. Each edit is previewed live on the parent skinned form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;

using Microsoft.Win32;

using Dranefen.GUI;
using Dranefen.General;
using Dranefen.Mail;
using Dranefen.Imaging;
using Dranefen.Thumbnails;
using Dranefen.GUI.Components;
using Dranefen.Global.Mail;
using Dranefen.Global.UsageStatistics;
using Dranefen.General.Mail;

namespace Dranefen.Global
{
	/// <summary>
	/// InitializeComponent hosts five tabs in one tab host: General, Appearance, Updates, E-mail
	/// and SMTP accounts. The rest of the class moves values between these tabs and the
	/// configuration objects.
	/// </summary>
	public sealed class GlobalConfigurationPanel : ConfigurationPanel
	{
		#region Constructors

		/// <summary>
		/// The object passed in is read by UpdateConfigurationPanel and written by the save
		/// handler. Subscribing here makes each save of that object pull the current control values
		/// from this panel.
		/// </summary>
		public GlobalConfigurationPanel( GlobalConfiguration configurationSource )
		{
			// Must run first, because the event handlers and every later method reach the controls
			// it creates.
			InitializeComponent();

			this.configurationSource = configurationSource;
			this.configurationSource.SavingConfiguration += new EventHandler( configurationSource_SavingConfiguration );
			this.configurationSource.ChangesUndone += new EventHandler( configurationSource_ChangesUndone );
			// On disposal, stop the calculation thread, put the configured skin colour back in
			// place of the preview, and stop receiving save events.
			this.Disposed += delegate
			{
				if( ( thumbnailsDataCalculationThread != null ) && ( thumbnailsDataCalculationThread.IsAlive == true ) )
					thumbnailsDataCalculationThread.Abort();

				SetDesignColors( MainApplication.Configuration.SkinBaseColor );

				this.configurationSource.SavingConfiguration -= new EventHandler( configurationSource_SavingConfiguration );
			};
		}
		#endregion

		#region Instance methods

		/// <summary>
		/// base.Dispose is called last. The Disposed handler attached in the constructor is raised
		/// from inside it, so it runs after the thread abort here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing == true )
			{
				if( components != null )
					components.Dispose();

				// Dispose also aborts the thread, without checking whether it is alive.
				if( disposing && ( thumbnailsDataCalculationThread != null ) )
					thumbnailsDataCalculationThread.Abort();
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Resets only the skin preview. The control values themselves are not refilled here.
		/// </summary>
		private void configurationSource_ChangesUndone( object sender, EventArgs e )
		{
			// Undo drops the previewed colour and shows the configured one again.
			SetDesignColors( MainApplication.Configuration.SkinBaseColor );
		}
		#endregion

		#region Instance properties and events

		public override string Title
		{
			get
			{
				return base.Title;
			}
		}

		/// <summary>
		/// Fixed text shown as the panel's description.
		/// </summary>
		public override string Description
		{
			get
			{
				return "Edit the general configuration settings";
			}
		}
		#endregion

		#region Instance methods

		/// <summary>
		/// Fills every control from the configuration and restarts the cache size calculation.
		/// </summary>
		public override void UpdateConfigurationPanel()
		{
			// The base class runs first, then every control below is filled from the
			// configuration.
			base.UpdateConfigurationPanel();

			txtTotalThreads.Text = configurationSource.TotalThreads.ToString();
			// Starts the cache measurement before the other controls are filled, so the file scan
			// runs while this method continues. The thread touches the labels only through
			// InvokeManager.
			StartThumbnailsQualityCheckThread();

			// The combo holds enum names as plain strings, so both the selection code and the save
			// handler can turn them back with Enum.Parse.
			string[] thumbnailQualityTypes = Enum.GetNames( typeof( ThumbnailQuality ) );
			foreach( string currentQualityType in thumbnailQualityTypes )
				cboThumbnailsQuality.Items.Add( currentQualityType );

			string[] units = Enum.GetNames( typeof( Units ) );
			// The loop starts at 1, so the lowest-valued Units name is never offered as a print
			// unit.
			for( int i = 1 ; i < units.Length ; i++ )
				cboUnits.Items.Add( units[ i ] );

			cboThumbnailsQuality.SelectedItem = configurationSource.ThumbnailsQuality.ToString();

			chkDontShowTipsOnStartup.Checked = configurationSource.DontShowTipsOnStartup;

			// Snapshot used to show the warning when the user picks a different quality.
			thumbnailsQualityOnFormShow = configurationSource.ThumbnailsQuality;
			// Setting SelectedItem above raises SelectedIndexChanged before the snapshot is taken,
			// which can show the warning. Hiding it after the snapshot puts the panel in its
			// unchanged state.
			lblThumbnailsQualityWarning.Visible = false;

			chkCheckForUpdates.Checked = configurationSource.CheckForUpdates;
			chkShowUpdateCheckErrors.Checked = configurationSource.ShowUpdateCheckErrors;
			// NumericUpDown.Value must lie within the control's range of 1 to 90, or the setter
			// throws. A change here also raises ValueChanged, which refreshes the next-check
			// label.
			numDaysToWaitTillNextUpdateCheck.Value = configurationSource.DaysToWaitTillNextUpdateCheck;
			chkCheckForNonFinalVersions.Checked = configurationSource.CheckForNonFinalVersions;

			cboUnits.SelectedItem = configurationSource.PrintUnits.ToString();

			chkAskForJpegQuality.Checked = configurationSource.AskForJpegQuality;
			// The reset link is shown only while asking for quality and while a session quality is
			// remembered.
			if( configurationSource.AskForJpegQuality == true )
				lnkResetJpegQualities.Visible = configurationSource.RememberJPEGQualityForThisSession;
			else
				lnkResetJpegQualities.Visible = false;
			// Called directly because assigning an unchanged Value raises no ValueChanged, so the
			// label would otherwise keep its designer text.
			UpdateUpdateCheckTimeout();

			chkApproveExitApplication.Checked = configurationSource.ApproveExitApplication;
			chkSendAnonymousUsageData.Checked = configurationSource.SendAnonymousUsageData;

			// Fills the SMTP accounts tab. The save handler writes them back with SaveAll.
			smtpAccountsManager.LoadAccounts();

			// Checked means SMTP. The save handler applies the reverse mapping, so change both
			// together.
			chkSendByCurrentMailClient.Checked = MainApplication.Configuration.EmailSendMethod == EmailSendMethod.Smtp;

			chkFailoverToMapi.Checked = MainApplication.Configuration.FailoverToMapi;

			// Invariant culture keeps the count free of locale grouping.
			lblTypedAddressesCount.Text = MainApplication.Configuration.TypedAddresses.Count.ToString( System.Globalization.CultureInfo.InvariantCulture );

			// Shown only when UAC is on, which is also the only case in which
			// StartElevatedFileTypeDialog asks for elevation.
			lblAdminRightsRequired.Visible = IsUacEnabled();

			// originalBaseColor holds the colour being edited, not the saved one. A null sender
			// refreshes every control from it.
			originalBaseColor = MainApplication.Configuration.SkinBaseColor;
			UpdateColorControls( null );
		}

		/// <summary>
		/// Abort any running calculation first, so only one thread writes the labels.
		/// </summary>
		private void StartThumbnailsQualityCheckThread()
		{
			if( thumbnailsDataCalculationThread != null )
				if( thumbnailsDataCalculationThread.IsAlive == true )
					thumbnailsDataCalculationThread.Abort();

			// A new thread is made on each call. BelowNormal priority lets the file scan give way
			// to the UI thread.
			thumbnailsDataCalculationThread = new Thread( new ThreadStart( CalculateThumbnailsData ) );
			thumbnailsDataCalculationThread.Priority = ThreadPriority.BelowNormal;
			thumbnailsDataCalculationThread.Start();
		}

		/// <summary>
		/// Runs on a background thread and updates labels through InvokeManager. Any failure, such
		/// as a missing folder, is swallowed and leaves "Calculating..." on screen.
		/// </summary>
		private void CalculateThumbnailsData()
		{
			try
			{
				InvokeManager.SetText( lblThumbnailsQualityInfo, "Calculating..." );
				InvokeManager.SetText( lblThumbnailsCachePath, ThumbnailsManager.ThumbnailsFolder );

				DirectoryInfo directory = new DirectoryInfo( ThumbnailsManager.ThumbnailsFolder );
				// Only files with the thumbnail extension in the folder itself are counted.
				// Subfolders are not searched.
				FileInfo[] files = directory.GetFiles( "*" + ThumbnailsManager.ThumbnailExtension, SearchOption.TopDirectoryOnly );
				long totalFileSize = 0;

				// Sizes are summed into a long, so a cache larger than 2 GB does not overflow the
				// total.
				for( int i = 0 ; i < files.Length ; i++ )
					totalFileSize += files[ i ].Length;

				InvokeManager.SetText( lblCachedThumbnailsCount, files.Length.ToString() );
				// Float division, e.g. 5,242,880 bytes gives "5.0 MB".
				float sizeInMegabytes = ( totalFileSize / ( 1024 * 1024f ) );
				InvokeManager.SetText( lblThumbnailsQualityInfo, String.Format( "{0:0.0} MB", sizeInMegabytes ) );
			}
			catch
			{
			}
		}

		/// <summary>
		/// Fires both on user selection and on the assignment in UpdateConfigurationPanel.
		/// </summary>
		private void cboThumbnailsQuality_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Combo items are enum names, so they parse straight back.
			ThumbnailQuality selectedQuality = ( ThumbnailQuality )Enum.Parse( typeof( ThumbnailQuality ), cboThumbnailsQuality.SelectedItem.ToString() );
			// Compares with the quality captured when the panel was filled, not with the saved
			// value. Picking the original quality again hides the warning.
			lblThumbnailsQualityWarning.Visible = selectedQuality != thumbnailsQualityOnFormShow;
		}

		private void chkAskForJpegQuality_CheckedChanged( object sender, EventArgs e )
		{
			// The default-quality panel is disabled while a quality is asked for on each save.
			jpegQualityParamsPanel.Enabled = !chkAskForJpegQuality.Checked;
		}

		/// <summary>
		/// Takes effect on the configuration at once, not at save time, and hides the link so it
		/// cannot be used twice.
		/// </summary>
		private void lnkResetJpegQualities_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
		{
			configurationSource.RememberJPEGQualityForThisSession = false;
			lnkResetJpegQualities.Visible = false;
		}

		private void btnGetTotalCores_Click( object sender, EventArgs e )
		{
			this.Cursor = Cursors.WaitCursor;
			// Lets the wait cursor paint before the count is read.
			Application.DoEvents();
			// The control's range is 1 to 32.
			txtTotalThreads.Value = Environment.ProcessorCount;
			this.Cursor = Cursors.Default;
		}

		private void configurationSource_SavingConfiguration( object sender, EventArgs e )
		{
			// Some values in this handler go to MainApplication.Configuration and others to
			// configurationSource. Adding a setting means choosing the same target that the
			// loading code reads.
			MainApplication.Configuration.TotalThreads = ( int )txtTotalThreads.Value;
			configurationSource.DontShowTipsOnStartup = chkDontShowTipsOnStartup.Checked;
			configurationSource.CheckForUpdates = chkCheckForUpdates.Checked;
			configurationSource.ShowUpdateCheckErrors = chkShowUpdateCheckErrors.Checked;
			configurationSource.DaysToWaitTillNextUpdateCheck = ( int )numDaysToWaitTillNextUpdateCheck.Value;
			configurationSource.CheckForNonFinalVersions = chkCheckForNonFinalVersions.Checked;

			// Parses the enum name placed in the combo by UpdateConfigurationPanel.
			ThumbnailQuality currentQuality = ( ThumbnailQuality )Enum.Parse( typeof( ThumbnailQuality ), cboThumbnailsQuality.SelectedItem.ToString() );
			MainApplication.Configuration.ThumbnailsQuality = currentQuality;
			// The manager is updated too, so new thumbnails use the quality without a restart.
			ThumbnailsManager.ThumbnailsQuality = currentQuality;

			configurationSource.ApproveExitApplication = chkApproveExitApplication.Checked;

			// The combo never contains the lowest Units name, so the saved print unit is always
			// one of the other values.
			configurationSource.PrintUnits = ( Units )Enum.Parse( typeof( Units ), cboUnits.SelectedItem.ToString() );

			// The default quality is stored even while asking is on and the panel is disabled, so
			// it is kept for when asking is turned off.
			configurationSource.DefaultJPEGQuality = jpegQualityParamsPanel.QualityFactor;
			configurationSource.AskForJpegQuality = chkAskForJpegQuality.Checked;
			// Turning off asking also drops any quality remembered for the session.
			if( configurationSource.AskForJpegQuality == false )
				configurationSource.RememberJPEGQualityForThisSession = false;

			// Acts only when the choice changed. On opting out, a send is made while the flag is
			// still true, and then the flag is cleared.
			if( configurationSource.SendAnonymousUsageData != chkSendAnonymousUsageData.Checked )
			{
				if( chkSendAnonymousUsageData.Checked == true )
					configurationSource.SendAnonymousUsageData = true;
				else
				{
					UsageStatisticsManager.SendUsageInformation( true );
					configurationSource.SendAnonymousUsageData = false;
				}
			}

			// Writes the accounts edited on the SMTP tab, then the send method chosen by the check
			// box on the E-mail tab.
			smtpAccountsManager.SaveAll();
			configurationSource.EmailSendMethod = chkSendByCurrentMailClient.Checked ? EmailSendMethod.Smtp : EmailSendMethod.EmailClient;

			configurationSource.FailoverToMapi = chkFailoverToMapi.Checked;

			// Saving is the only place the edited colour becomes the configured one.
			configurationSource.SkinBaseColor = originalBaseColor;
		}

		private void hmGlobal_SelectedPanelChanged( object sender, PanelsHost.HostedPanelEventArgs e )
		{
		}

		/// <summary>
		/// Clearing deletes every cached thumbnail, so the user confirms first. Any answer but Yes
		/// leaves the cache untouched.
		/// </summary>
		private void btnClearThumbnailsData_Click( object sender, EventArgs e )
		{
			DialogResultType result = MsgBox.Show( "Are you sure you want to delete all the cached thumbnails?", "Clear thumbnails data", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, this );
			if( result == DialogResultType.Yes )
				ClearThumbnailsData();
		}

		/// <summary>
		/// After a successful clear the measurement thread is restarted, so the labels show the
		/// emptied cache.
		/// </summary>
		private void ClearThumbnailsData()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				ThumbnailsManager.ClearThumbnailsData();
				StartThumbnailsQualityCheckThread();
			}
			catch( Exception ex )
			{
				DialogResultType result = MsgBox.Show( String.Format( "There was an error clearing the thumbnails data.\r\n\r\nError message: {0}", ex.Message ), "Clear thumbnails data error", MessageBoxButtons.YesNo, MessageBoxIcon.Error, this );
				// "Yes" retries by recursion, and each failure asks again until "No".
				if( result == DialogResultType.Yes )
					ClearThumbnailsData();
			}
			this.Cursor = Cursors.Default;
		}

		private void btnCleanThumbnailsData_Click( object sender, EventArgs e )
		{
			CleanThumbnailsData();
		}

		/// <summary>
		/// Cleaning removes only some entries. The count returned by the manager is shown, and the
		/// labels are then recalculated.
		/// </summary>
		private void CleanThumbnailsData()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				int removedFilesCount = ThumbnailsManager.CleanThumbnailsData();
				MsgBox.Show( String.Format( "{0} thumbnails were deleted from the cache.", removedFilesCount ), "Clear thumbnails data", MessageBoxIcon.Information, this );
				StartThumbnailsQualityCheckThread();
			}
			catch( Exception ex )
			{
				DialogResultType result = MsgBox.Show( String.Format( "There was an error cleaning the thumbnails data.\r\n\r\nError message: {0}", ex.Message ), "Clean thumbnails data error", MessageBoxButtons.YesNo, MessageBoxIcon.Error, this );
				// "Yes" retries by recursion. The finally block restores the cursor at each level.
				if( result == DialogResultType.Yes )
					CleanThumbnailsData();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// The list is cleared in the live configuration at once. The label is set to "0" directly
		/// rather than recounted.
		/// </summary>
		private void btnClearTypedAddresses_Click( object sender, EventArgs e )
		{
			DialogResultType result = MsgBox.Show( "Are you sure you want to clear the remembered e-mail addresses?", "Clear typed addresses", MessageBoxButtons.YesNo, MessageBoxIcon.Question, this );
			if( result == DialogResultType.Yes )
			{
				MainApplication.Configuration.TypedAddresses.Clear();
				lblTypedAddressesCount.Text = "0";
			}
		}

		private void numDaysToWaitTillNextUpdateCheck_ValueChanged( object sender, EventArgs e )
		{
			UpdateUpdateCheckTimeout();
		}

		private void UpdateUpdateCheckTimeout()
		{
			// LastUpdateCheck is only read here. The label follows the numeric as it changes,
			// before anything is saved.
			DateTime lastDay = configurationSource.LastUpdateCheck;
			string nextCheck;
			// MinValue means no check has run. Otherwise the next check is the last check plus the
			// chosen days, e.g. last check at noon plus 7 days shows noon a week later.
			if( lastDay == DateTime.MinValue )
				nextCheck = "Not started yet";
			else
				nextCheck = lastDay.AddDays( ( int )numDaysToWaitTillNextUpdateCheck.Value ).ToString();
			lblNextUpdateCheck.Text = nextCheck;
		}

		/// <summary>
		/// Resets the remembered choice immediately, then disables the button so the reset is not
		/// repeated.
		/// </summary>
		private void btnResetResizeOnSendChoice_Click( object sender, EventArgs e )
		{
			configurationSource.ResizeOnSendChoice = CustomSizes.Undefined;
			btnResetResizeOnSendChoice.Enabled = false;
		}

		private void btnFileAssociations_Click( object sender, EventArgs e )
		{
			StartElevatedFileTypeDialog( this );
		}

		/// <summary>
		/// Static so that other code can open the same dialog. owner is used only as the parent of
		/// the cancel message. The in-process dialog below is shown without it.
		/// </summary>
		public static void StartElevatedFileTypeDialog( Control owner )
		{
			if( IsUacEnabled() )
			{
				try
				{
					ProcessStartInfo startInfo = new ProcessStartInfo();
					// The "runas" verb asks for elevation. The elevated copy of the executable
					// opens the dialog from its argument, and this process does not wait for it.
					startInfo.Verb = "runas";
					startInfo.FileName = Application.ExecutablePath;
					startInfo.Arguments = "ShowFileTypeWindow";
					Process.Start( startInfo );
					return;
				}
				catch( System.ComponentModel.Win32Exception awin32Ex )
				{
					// Native error 1223 is what Windows returns when the user cancels the
					// elevation prompt. Other Win32 failures close silently.
					if( awin32Ex.NativeErrorCode == 1223 )
						MsgBox.Show( "The dialog needs administrator rights to be displayed. Operation aborted.", "Insufficient rights", MessageBoxButtons.OK, MessageBoxIcon.Information, owner );
					return;
				}
				catch( Exception )
				{
					return;
				}
			}

			// Without UAC the dialog runs modally in this process.
			FileAssociationDialog dialog = new FileAssociationDialog();
			dialog.ShowDialog();
		}

		/// <summary>
		/// Reports true only on Windows 6 or later with the policy value EnableLUA equal to 1. A
		/// value of 0, or of 2, gives false.
		/// </summary>
		private static bool IsUacEnabled()
		{
			// Windows versions before 6 have no UAC.
			if( Environment.OSVersion.Version.Major < 6 )
				return false;

			try
			{
				RegistryKey policiesKey = Registry.LocalMachine.OpenSubKey( @"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System" );
				// A missing key or value throws, and the catch then reports UAC as off.
				return int.Parse( policiesKey.GetValue( "EnableLUA" ).ToString() ) == 1;
			}
			catch
			{
				// A value that is not a whole number also ends here, because int.Parse throws.
				return false;
			}
		}

		/// <summary>
		/// While the lookup gives null, it is repeated on every read. A panel attached to a skinned
		/// form after its first use therefore still finds the form.
		/// </summary>
		private SkinnedForm ParentSkinnedForm
		{
			get
			{
				// Cached on first use. It stays null when the panel is not hosted in a
				// SkinnedForm, and then SetDesignColors does nothing.
				if( parentSkinnedForm == null )
					parentSkinnedForm = this.ParentForm as SkinnedForm;

				return parentSkinnedForm;
			}
		}

		/// <summary>
		/// The colour is applied to the whole skin design before the children are refreshed, so
		/// they repaint with the new colour.
		/// </summary>
		private void SetDesignColors( Color color )
		{
			if( ParentSkinnedForm != null )
			{
				ParentSkinnedForm.SkinDesign.ApplyColorToAll( color );
				ParentSkinnedForm.UpdateChildrenSkin();
			}
		}

		#region RGB picker controls events

		/// <summary>
		/// The sender's type picks which control is the source of the new colour. That control is
		/// not written back to, and all the others are refreshed from originalBaseColor.
		/// </summary>
		private void UpdateColorControls( object sender )
		{
			// Guard against re-entry. Setting the numerics and picker locations below raises their
			// change events, which call back into this method. The flag makes those nested calls
			// return at once, and it is set again only at the end.
			if( singleProcessingRequired == false )
				return;

			// Each flag starts true and is cleared only for the control that raised the change.
			bool updatePickers = true;
			bool updateNumerics = true;
			bool updateHexText = true;
			double hue = 0d;
			double saturation = 0d;
			double brightness = 0d;
			byte red = 0;
			byte green = 0;
			byte blue = 0;

			if( sender != null )
			{
				if( sender is System.Windows.Forms.NumericUpDown )
				{
					// Rebuild the colour from the three numerics with full alpha. Skip rewriting
					// them so the value being typed is not reset.
					originalBaseColor = Color.FromArgb( 255, ( int )numRed.Value, ( int )numGreen.Value, ( int )numBlue.Value );
					updateNumerics = false;
				}
				else if( sender is System.Windows.Forms.Panel )
				{
					// The preview panel's BackColor was set by the colour dialog just before this
					// call.
					originalBaseColor = pnlColorPreview.BackColor;
				}
				else if( sender is System.Windows.Forms.TextBox )
				{
					// The hex handler has already set the colour, so only the text box is left
					// alone.
					updateHexText = false;
				}
				else if( sender is ColorPicker )
				{
					// The hue picker supplies hue and saturation only. Its brightness is replaced
					// by the value taken from the brightness picker below.
					Color pickedColor = huePicker.PickedColor;
					ImagingHelpers.RGBtoHSV( pickedColor.R, pickedColor.G, pickedColor.B, ref hue, ref saturation, ref brightness );
					// Hue and saturation come from the hue picker. Brightness is the brightness
					// picker's red channel scaled to 0..1, e.g. R = 128 gives about 0.502.
					ImagingHelpers.HSVtoRGB( hue, saturation, brightnessPicker.PickedColor.R / 255f, ref red, ref green, ref blue );
					originalBaseColor = Color.FromArgb( 255, red, green, blue );
					updatePickers = false;
				}
			}

			singleProcessingRequired = false;

			if( updatePickers == true )
			{
				ImagingHelpers.RGBtoHSV( originalBaseColor.R, originalBaseColor.G, originalBaseColor.B, ref hue, ref saturation, ref brightness );
				// Map HSV back to picker positions. With brightness 0.5 and width 210 this gives x
				// = 106. With hue 180 and width 210, x = (int)(180 / 359 × 210) + 1 = 106. With
				// saturation 0.25 and height 60, y = (int)(0.75 × 60) = 45.
				brightnessPicker.PickedLocation = new Point( ( int )( brightness * brightnessPicker.Width ) + 1, 0 );
				huePicker.PickedLocation = new Point( ( int )( hue / 359d * huePicker.Width ) + 1, ( int )( ( 1d - saturation ) * huePicker.Height ) );
			}

			if( updateNumerics == true )
			{
				// Only changed components are assigned, so each assignment raises ValueChanged
				// just once.
				if( numRed.Value != originalBaseColor.R )
					numRed.Value = originalBaseColor.R;
				if( numGreen.Value != originalBaseColor.G )
					numGreen.Value = originalBaseColor.G;
				if( numBlue.Value != originalBaseColor.B )
					numBlue.Value = originalBaseColor.B;
			}

			// The alpha byte is dropped from the text. For example, opaque red has ARGB FFFF0000,
			// which gives "FFFF0000" and then "FF0000". Color.Empty is skipped, so the box keeps
			// its text until a colour is set.
			if( ( updateHexText == true ) && ( originalBaseColor != Color.Empty ) )
				txtHexColor.Text = originalBaseColor.ToArgb().ToString( "X8" ).Remove( 0, 2 );

			// The preview panel always shows the colour being edited, whichever control changed
			// it.
			pnlColorPreview.BackColor = originalBaseColor;
			// Every edit previews the colour live on the parent form. Disposal and undo reapply
			// the configured colour, and only saving stores the edited one.
			SetDesignColors( originalBaseColor );

			singleProcessingRequired = true;
		}

		private void pnlColorPreview_Click( object sender, EventArgs e )
		{
			// An Empty result is ignored, which leaves the colour and all controls as they were.
			Color selectedColor = MainApplication.ShowColorDialog( pnlColorPreview.BackColor, false, this );
			if( selectedColor != Color.Empty )
			{
				pnlColorPreview.BackColor = selectedColor;
				UpdateColorControls( sender );
			}
		}

		private void txtHexColor_Leave( object sender, EventArgs e )
		{
			try
			{
				string hexColor = txtHexColor.Text;
				// Only the full six-digit form is accepted, so a short form such as "FFF" is
				// rejected and the text is restored.
				if( hexColor.Length != 6 )
					throw new FormatException();

				// The "FF" prefix gives full alpha. HexNumber parsing keeps the bit pattern, so
				// FF123456 becomes a negative int without overflow. Non-hex characters throw here.
				hexColor = "FF" + hexColor;
				// For example, "123456" becomes "FF123456", which parses to -15584170.
				// Color.FromArgb then gives A=255, R=18, G=52, B=86.
				int argb = int.Parse( hexColor, NumberStyles.HexNumber );
				originalBaseColor = Color.FromArgb( argb );
				UpdateColorControls( sender );
			}
			catch
			{
				// Any bad input restores the text from the current colour instead of keeping it.
				txtHexColor.Text = originalBaseColor.ToArgb().ToString( "X8" ).Remove( 0, 2 );
			}
		}

		/// <summary>
		/// Shared by numRed, numGreen and numBlue, so the sender is a NumericUpDown and the colour
		/// is rebuilt from all three.
		/// </summary>
		private void colorComponent_ValueChanged( object sender, EventArgs e )
		{
			UpdateColorControls( sender );
		}

		private void huePicker_PickedColorChanged( object sender, EventArgs e )
		{
			UpdateColorControls( sender );
		}

		private void brightnessPicker_PickedColorChanged( object sender, EventArgs e )
		{
			UpdateColorControls( sender );
		}

		/// <summary>
		/// Reverts the editor and the live preview to the configured colour. Nothing is stored
		/// until the configuration is saved.
		/// </summary>
		private void btnResetBaseColor_Click( object sender, EventArgs e )
		{
			originalBaseColor = MainApplication.Configuration.SkinBaseColor;
			UpdateColorControls( null );
		}

		/// <summary>
		/// True while no update is running. UpdateColorControls clears it while it writes to the
		/// controls.
		/// </summary>
		private bool singleProcessingRequired = true;
		/// <summary>
		/// Empty until UpdateConfigurationPanel loads the configured colour.
		/// </summary>
		private Color originalBaseColor = Color.Empty;
		#endregion
		#endregion

		#region Designer

		/// <summary>
		/// Group boxes docked Top are laid out in reverse order of adding. grpGeneral is added last
		/// to hpGeneral and so sits at y=0, while grpFileAssociations, added first, ends at y=289.
		/// Changing the Add order moves the groups.
		/// </summary>
		private void InitializeComponent()
		{
			hmGlobal = new Dranefen.GUI.TabbedPanelsHost();
			hpGeneral = new Dranefen.GUI.HostedPanel();
			grpFileAssociations = new Dranefen.GUI.GroupBox();
			lblAdminRightsRequired = new System.Windows.Forms.Label();
			btnFileAssociations = new Dranefen.GUI.Button();
			lblFileAssociations = new System.Windows.Forms.Label();
			grpJpegQuality = new Dranefen.GUI.GroupBox();
			lnkResetJpegQualities = new System.Windows.Forms.LinkLabel();
			chkAskForJpegQuality = new Dranefen.GUI.CheckBox();
			grpThumbnails = new Dranefen.GUI.GroupBox();
			lblThumbnailsQualityInfo = new System.Windows.Forms.Label();
			cboThumbnailsQuality = new System.Windows.Forms.ComboBox();
			lblCachedThumbnailsUnit = new System.Windows.Forms.Label();
			lblCachedThumbnailsCount = new System.Windows.Forms.Label();
			lblThumbnailsQualityWarning = new System.Windows.Forms.Label();
			lblCachedThumbnails = new System.Windows.Forms.Label();
			lblThumbnailsQuality = new System.Windows.Forms.Label();
			lblThumbnailsCacheFolder = new System.Windows.Forms.Label();
			lblThumbnailsCachePath = new System.Windows.Forms.TextBox();
			btnCleanThumbnailsData = new Dranefen.GUI.Button();
			btnClearThumbnailsData = new Dranefen.GUI.Button();
			grpGeneral = new Dranefen.GUI.GroupBox();
			cboUnits = new System.Windows.Forms.ComboBox();
			btnGetTotalCores = new Dranefen.GUI.Button();
			lblTotalThreads = new System.Windows.Forms.Label();
			txtTotalThreads = new System.Windows.Forms.NumericUpDown();
			lblPrintUnits = new System.Windows.Forms.Label();
			chkDontShowTipsOnStartup = new Dranefen.GUI.CheckBox();
			chkSendAnonymousUsageData = new Dranefen.GUI.CheckBox();
			chkApproveExitApplication = new Dranefen.GUI.CheckBox();
			hpAppearance = new Dranefen.GUI.HostedPanel();
			grpBaseColor = new Dranefen.GUI.GroupBox();
			lblRed = new System.Windows.Forms.Label();
			pnlColorPreviewFrame = new Dranefen.GUI.Panel();
			pnlColorPreview = new System.Windows.Forms.Panel();
			lblBlue = new System.Windows.Forms.Label();
			txtHexColor = new System.Windows.Forms.TextBox();
			lblGreen = new System.Windows.Forms.Label();
			lblBaseColor = new System.Windows.Forms.Label();
			numRed = new System.Windows.Forms.NumericUpDown();
			pnlBrightnessPickerFrame = new Dranefen.GUI.Panel();
			brightnessPicker = new Dranefen.GUI.ColorPicker();
			numGreen = new System.Windows.Forms.NumericUpDown();
			lblHexPrefix = new System.Windows.Forms.Label();
			numBlue = new System.Windows.Forms.NumericUpDown();
			lblPreview = new System.Windows.Forms.Label();
			lblBrightness = new System.Windows.Forms.Label();
			pnlHuePickerFrame = new Dranefen.GUI.Panel();
			huePicker = new Dranefen.GUI.ColorPicker();
			btnResetBaseColor = new Dranefen.GUI.Button();
			hpUpdates = new Dranefen.GUI.HostedPanel();
			grpUpdates = new Dranefen.GUI.GroupBox();
			chkShowUpdateCheckErrors = new Dranefen.GUI.CheckBox();
			numDaysToWaitTillNextUpdateCheck = new System.Windows.Forms.NumericUpDown();
			lblDays = new System.Windows.Forms.Label();
			chkCheckForUpdates = new Dranefen.GUI.CheckBox();
			chkCheckForNonFinalVersions = new Dranefen.GUI.CheckBox();
			lblNextUpdateCheck = new System.Windows.Forms.Label();
			lblNextUpdateCheckCaption = new System.Windows.Forms.Label();
			hpEmail = new Dranefen.GUI.HostedPanel();
			grpTypedAddresses = new Dranefen.GUI.GroupBox();
			lblTypedAddressesCount = new System.Windows.Forms.Label();
			btnClearTypedAddresses = new Dranefen.GUI.Button();
			lblTypedAddresses = new System.Windows.Forms.Label();
			grpEmailSending = new Dranefen.GUI.GroupBox();
			btnResetResizeOnSendChoice = new Dranefen.GUI.Button();
			lblEmailSendingDescription = new System.Windows.Forms.Label();
			lblResetResizeOnSendChoice = new System.Windows.Forms.Label();
			chkFailoverToMapi = new Dranefen.GUI.CheckBox();
			chkSendByCurrentMailClient = new Dranefen.GUI.CheckBox();
			hpSmtpAccounts = new Dranefen.GUI.HostedPanel();
			toolTip = new Dranefen.GUI.Components.ToolTip();
			jpegQualityParamsPanel = new JPEGQualityParamsPanel();
			smtpAccountsManager = new Dranefen.Mail.SmtpAccountManager();
			( ( ISupportInitialize )hmGlobal ).BeginInit();
			hmGlobal.SuspendLayout();
			hpGeneral.SuspendLayout();
			grpFileAssociations.SuspendLayout();
			grpJpegQuality.SuspendLayout();
			grpThumbnails.SuspendLayout();
			grpGeneral.SuspendLayout();
			( ( ISupportInitialize )txtTotalThreads ).BeginInit();
			hpAppearance.SuspendLayout();
			grpBaseColor.SuspendLayout();
			pnlColorPreviewFrame.SuspendLayout();
			( ( ISupportInitialize )numRed ).BeginInit();
			pnlBrightnessPickerFrame.SuspendLayout();
			( ( ISupportInitialize )brightnessPicker ).BeginInit();
			( ( ISupportInitialize )numGreen ).BeginInit();
			( ( ISupportInitialize )numBlue ).BeginInit();
			pnlHuePickerFrame.SuspendLayout();
			( ( ISupportInitialize )huePicker ).BeginInit();
			hpUpdates.SuspendLayout();
			grpUpdates.SuspendLayout();
			( ( ISupportInitialize )numDaysToWaitTillNextUpdateCheck ).BeginInit();
			hpEmail.SuspendLayout();
			grpTypedAddresses.SuspendLayout();
			grpEmailSending.SuspendLayout();
			hpSmtpAccounts.SuspendLayout();
			this.SuspendLayout();
			// 
			// hmGlobal
			// 
			hmGlobal.Controls.Add( hpGeneral );
			hmGlobal.Controls.Add( hpAppearance );
			hmGlobal.Controls.Add( hpUpdates );
			hmGlobal.Controls.Add( hpEmail );
			hmGlobal.Controls.Add( hpSmtpAccounts );
			hmGlobal.Dock = DockStyle.Fill;
			hmGlobal.ItemSize = new Size( 120, 30 );
			hmGlobal.ItemsSizeMode = Dranefen.GUI.TabbedPanelsHost.ItemsSizeModes.Fixed;
			hmGlobal.Location = new Point( 0, 0 );
			hmGlobal.Name = "hmGlobal";
			hmGlobal.SelectedIndex = 0;
			hmGlobal.SelectedPanel = hpGeneral;
			hmGlobal.Size = new Size( 490, 433 );
			hmGlobal.TabIndex = 26;
			toolTip.SetToolTip( hmGlobal, string.Empty );
			hmGlobal.SelectedPanelChanged += new PanelsHost.SelectedPanelChangedHandler( hmGlobal_SelectedPanelChanged );
			// 
			// hpGeneral
			// 
			hpGeneral.Controls.Add( grpFileAssociations );
			hpGeneral.Controls.Add( grpJpegQuality );
			hpGeneral.Controls.Add( grpThumbnails );
			hpGeneral.Controls.Add( grpGeneral );
			hpGeneral.Image = null;
			hpGeneral.Location = new Point( 4, 34 );
			hpGeneral.Name = "hpGeneral";
			hpGeneral.Size = new Size( 482, 395 );
			hpGeneral.TabFontColor = Color.Empty;
			hpGeneral.Text = "General";
			toolTip.SetToolTip( hpGeneral, string.Empty );
			// 
			// grpFileAssociations
			// 
			grpFileAssociations.CaptionColor = Color.Black;
			grpFileAssociations.Controls.Add( lblAdminRightsRequired );
			grpFileAssociations.Controls.Add( btnFileAssociations );
			grpFileAssociations.Controls.Add( lblFileAssociations );
			grpFileAssociations.Dock = DockStyle.Top;
			grpFileAssociations.Location = new Point( 0, 289 );
			grpFileAssociations.Name = "grpFileAssociations";
			grpFileAssociations.Size = new Size( 482, 56 );
			grpFileAssociations.TabIndex = 4;
			grpFileAssociations.Text = "File associations";
			toolTip.SetToolTip( grpFileAssociations, string.Empty );
			// 
			// lblAdminRightsRequired
			// 
			lblAdminRightsRequired.AutoSize = true;
			lblAdminRightsRequired.ForeColor = Color.Green;
			lblAdminRightsRequired.Location = new Point( 10, 35 );
			lblAdminRightsRequired.Name = "lblAdminRightsRequired";
			lblAdminRightsRequired.Size = new Size( 313, 13 );
			lblAdminRightsRequired.TabIndex = 36;
			lblAdminRightsRequired.Text = "Changing the file associations requires administrator rights.";
			toolTip.SetToolTip( lblAdminRightsRequired, string.Empty );
			lblAdminRightsRequired.Visible = false;
			// 
			// btnFileAssociations
			// 
			btnFileAssociations.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnFileAssociations.Image = null;
			btnFileAssociations.Location = new Point( 371, 18 );
			btnFileAssociations.Name = "btnFileAssociations";
			btnFileAssociations.Size = new Size( 100, 22 );
			btnFileAssociations.SkinPath = "Button";
			btnFileAssociations.TabIndex = 1;
			btnFileAssociations.Text = "File types...";
			btnFileAssociations.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnFileAssociations, string.Empty );
			btnFileAssociations.Click += new EventHandler( btnFileAssociations_Click );
			// 
			// lblFileAssociations
			// 
			lblFileAssociations.AutoSize = true;
			lblFileAssociations.Location = new Point( 10, 18 );
			lblFileAssociations.Name = "lblFileAssociations";
			lblFileAssociations.Size = new Size( 293, 13 );
			lblFileAssociations.TabIndex = 0;
			lblFileAssociations.Text = "Select the file types that are opened by this application:";
			toolTip.SetToolTip( lblFileAssociations, string.Empty );
			// 
			// grpJpegQuality
			// 
			grpJpegQuality.CaptionColor = Color.Black;
			grpJpegQuality.Controls.Add( lnkResetJpegQualities );
			grpJpegQuality.Controls.Add( chkAskForJpegQuality );
			grpJpegQuality.Controls.Add( jpegQualityParamsPanel );
			grpJpegQuality.Dock = DockStyle.Top;
			grpJpegQuality.Location = new Point( 0, 177 );
			grpJpegQuality.Name = "grpJpegQuality";
			grpJpegQuality.Size = new Size( 482, 112 );
			grpJpegQuality.TabIndex = 3;
			grpJpegQuality.Text = "JPEG quality";
			toolTip.SetToolTip( grpJpegQuality, string.Empty );
			// 
			// lnkResetJpegQualities
			// 
			lnkResetJpegQualities.AutoSize = true;
			lnkResetJpegQualities.LinkArea = new LinkArea( 63, 4 );
			lnkResetJpegQualities.Location = new Point( 9, 82 );
			lnkResetJpegQualities.Name = "lnkResetJpegQualities";
			lnkResetJpegQualities.Size = new Size( 382, 17 );
			lnkResetJpegQualities.TabIndex = 2;
			lnkResetJpegQualities.TabStop = true;
			lnkResetJpegQualities.Text = "Your JPEG quality is remembered for the current session. Click here to reset it.";
			toolTip.SetToolTip( lnkResetJpegQualities, string.Empty );
			lnkResetJpegQualities.UseCompatibleTextRendering = true;
			lnkResetJpegQualities.LinkClicked += new LinkLabelLinkClickedEventHandler( lnkResetJpegQualities_LinkClicked );
			// 
			// chkAskForJpegQuality
			// 
			chkAskForJpegQuality.Checked = false;
			chkAskForJpegQuality.CheckState = CheckState.Unchecked;
			chkAskForJpegQuality.Location = new Point( 12, 17 );
			chkAskForJpegQuality.Name = "chkAskForJpegQuality";
			chkAskForJpegQuality.Pushed = false;
			chkAskForJpegQuality.Size = new Size( 145, 17 );
			chkAskForJpegQuality.SkinPath = "CheckBox";
			chkAskForJpegQuality.TabIndex = 0;
			chkAskForJpegQuality.Text = "Ask for the JPEG quality";
			chkAskForJpegQuality.TextAlign = ContentAlignment.MiddleLeft;
			chkAskForJpegQuality.ThreeState = false;
			toolTip.SetToolTip( chkAskForJpegQuality, string.Empty );
			chkAskForJpegQuality.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler( chkAskForJpegQuality_CheckedChanged );
			// 
			// grpThumbnails
			// 
			grpThumbnails.CaptionColor = Color.Black;
			grpThumbnails.CaptionFont = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )0 );
			grpThumbnails.Controls.Add( lblThumbnailsQualityInfo );
			grpThumbnails.Controls.Add( cboThumbnailsQuality );
			grpThumbnails.Controls.Add( lblCachedThumbnailsUnit );
			grpThumbnails.Controls.Add( lblCachedThumbnailsCount );
			grpThumbnails.Controls.Add( lblThumbnailsQualityWarning );
			grpThumbnails.Controls.Add( lblCachedThumbnails );
			grpThumbnails.Controls.Add( lblThumbnailsQuality );
			grpThumbnails.Controls.Add( lblThumbnailsCacheFolder );
			grpThumbnails.Controls.Add( lblThumbnailsCachePath );
			grpThumbnails.Controls.Add( btnCleanThumbnailsData );
			grpThumbnails.Controls.Add( btnClearThumbnailsData );
			grpThumbnails.Dock = DockStyle.Top;
			grpThumbnails.Location = new Point( 0, 86 );
			grpThumbnails.Name = "grpThumbnails";
			grpThumbnails.Size = new Size( 482, 91 );
			grpThumbnails.TabIndex = 1;
			grpThumbnails.Text = "Thumbnails";
			toolTip.SetToolTip( grpThumbnails, string.Empty );
			// 
			// lblThumbnailsQualityInfo
			// 
			lblThumbnailsQualityInfo.AutoSize = true;
			lblThumbnailsQualityInfo.BackColor = Color.FromArgb( 255, 255, 255 );
			lblThumbnailsQualityInfo.Location = new Point( 192, 65 );
			lblThumbnailsQualityInfo.Name = "lblThumbnailsQualityInfo";
			lblThumbnailsQualityInfo.Size = new Size( 38, 13 );
			lblThumbnailsQualityInfo.TabIndex = 6;
			lblThumbnailsQualityInfo.Text = "0.0 MB";
			toolTip.SetToolTip( lblThumbnailsQualityInfo, string.Empty );
			// 
			// cboThumbnailsQuality
			// 
			cboThumbnailsQuality.BackColor = Color.FromArgb( 255, 255, 255 );
			cboThumbnailsQuality.DropDownStyle = ComboBoxStyle.DropDownList;
			cboThumbnailsQuality.Location = new Point( 53, 40 );
			cboThumbnailsQuality.Name = "cboThumbnailsQuality";
			cboThumbnailsQuality.Size = new Size( 113, 21 );
			cboThumbnailsQuality.TabIndex = 2;
			toolTip.SetToolTip( cboThumbnailsQuality, string.Empty );
			cboThumbnailsQuality.SelectedIndexChanged += new EventHandler( cboThumbnailsQuality_SelectedIndexChanged );
			// 
			// lblCachedThumbnailsUnit
			// 
			lblCachedThumbnailsUnit.AutoSize = true;
			lblCachedThumbnailsUnit.BackColor = Color.FromArgb( 255, 255, 255 );
			lblCachedThumbnailsUnit.Location = new Point( 138, 65 );
			lblCachedThumbnailsUnit.Name = "lblCachedThumbnailsUnit";
			lblCachedThumbnailsUnit.Size = new Size( 56, 13 );
			lblCachedThumbnailsUnit.TabIndex = 5;
			lblCachedThumbnailsUnit.Text = "thumbnails";
			toolTip.SetToolTip( lblCachedThumbnailsUnit, string.Empty );
			// 
			// lblCachedThumbnailsCount
			// 
			lblCachedThumbnailsCount.AutoSize = true;
			lblCachedThumbnailsCount.BackColor = Color.FromArgb( 255, 255, 255 );
			lblCachedThumbnailsCount.Location = new Point( 103, 65 );
			lblCachedThumbnailsCount.Name = "lblCachedThumbnailsCount";
			lblCachedThumbnailsCount.Size = new Size( 13, 13 );
			lblCachedThumbnailsCount.TabIndex = 4;
			lblCachedThumbnailsCount.Text = "0";
			toolTip.SetToolTip( lblCachedThumbnailsCount, string.Empty );
			// 
			// lblThumbnailsQualityWarning
			// 
			lblThumbnailsQualityWarning.AutoSize = true;
			lblThumbnailsQualityWarning.ForeColor = Color.FromArgb( 192, 0, 0 );
			lblThumbnailsQualityWarning.Location = new Point( 168, 44 );
			lblThumbnailsQualityWarning.Name = "lblThumbnailsQualityWarning";
			lblThumbnailsQualityWarning.Size = new Size( 203, 13 );
			lblThumbnailsQualityWarning.TabIndex = 35;
			lblThumbnailsQualityWarning.Text = "The new quality applies to new thumbnails";
			toolTip.SetToolTip( lblThumbnailsQualityWarning, string.Empty );
			lblThumbnailsQualityWarning.Visible = false;
			// 
			// lblCachedThumbnails
			// 
			lblCachedThumbnails.AutoSize = true;
			lblCachedThumbnails.BackColor = Color.FromArgb( 255, 255, 255 );
			lblCachedThumbnails.Location = new Point( 10, 65 );
			lblCachedThumbnails.Name = "lblCachedThumbnails";
			lblCachedThumbnails.Size = new Size( 95, 13 );
			lblCachedThumbnails.TabIndex = 3;
			lblCachedThumbnails.Text = "Cached thumbnails:";
			toolTip.SetToolTip( lblCachedThumbnails, string.Empty );
			// 
			// lblThumbnailsQuality
			// 
			lblThumbnailsQuality.AutoSize = true;
			lblThumbnailsQuality.BackColor = Color.FromArgb( 255, 255, 255 );
			lblThumbnailsQuality.Location = new Point( 10, 43 );
			lblThumbnailsQuality.Name = "lblThumbnailsQuality";
			lblThumbnailsQuality.Size = new Size( 42, 13 );
			lblThumbnailsQuality.TabIndex = 34;
			lblThumbnailsQuality.Text = "Quality:";
			toolTip.SetToolTip( lblThumbnailsQuality, string.Empty );
			// 
			// lblThumbnailsCacheFolder
			// 
			lblThumbnailsCacheFolder.AutoSize = true;
			lblThumbnailsCacheFolder.BackColor = Color.FromArgb( 255, 255, 255 );
			lblThumbnailsCacheFolder.Location = new Point( 10, 20 );
			lblThumbnailsCacheFolder.Name = "lblThumbnailsCacheFolder";
			lblThumbnailsCacheFolder.Size = new Size( 77, 13 );
			lblThumbnailsCacheFolder.TabIndex = 26;
			lblThumbnailsCacheFolder.Text = "Cache folder:";
			toolTip.SetToolTip( lblThumbnailsCacheFolder, string.Empty );
			// 
			// lblThumbnailsCachePath
			// 
			lblThumbnailsCachePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			lblThumbnailsCachePath.BackColor = Color.FromArgb( 255, 255, 255 );
			lblThumbnailsCachePath.Location = new Point( 89, 17 );
			lblThumbnailsCachePath.Name = "lblThumbnailsCachePath";
			lblThumbnailsCachePath.ReadOnly = true;
			lblThumbnailsCachePath.Size = new Size( 287, 20 );
			lblThumbnailsCachePath.TabIndex = 0;
			lblThumbnailsCachePath.Text = string.Empty;
			toolTip.SetToolTip( lblThumbnailsCachePath, string.Empty );
			// 
			// btnCleanThumbnailsData
			// 
			btnCleanThumbnailsData.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnCleanThumbnailsData.BackColor = Color.FromArgb( 255, 255, 255 );
			btnCleanThumbnailsData.Image = null;
			btnCleanThumbnailsData.Location = new Point( 391, 17 );
			btnCleanThumbnailsData.Name = "btnCleanThumbnailsData";
			btnCleanThumbnailsData.Size = new Size( 80, 22 );
			btnCleanThumbnailsData.SkinPath = "Button";
			btnCleanThumbnailsData.TabIndex = 1;
			btnCleanThumbnailsData.Text = "Clean";
			btnCleanThumbnailsData.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnCleanThumbnailsData, "Delete the thumbnails of files that no longer exist" );
			btnCleanThumbnailsData.Click += new EventHandler( btnCleanThumbnailsData_Click );
			// 
			// btnClearThumbnailsData
			// 
			btnClearThumbnailsData.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnClearThumbnailsData.BackColor = Color.FromArgb( 255, 255, 255 );
			btnClearThumbnailsData.Image = null;
			btnClearThumbnailsData.Location = new Point( 391, 42 );
			btnClearThumbnailsData.Name = "btnClearThumbnailsData";
			btnClearThumbnailsData.Size = new Size( 80, 22 );
			btnClearThumbnailsData.SkinPath = "Button";
			btnClearThumbnailsData.TabIndex = 3;
			btnClearThumbnailsData.Text = "Clear";
			btnClearThumbnailsData.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnClearThumbnailsData, "Delete all the cached thumbnails" );
			btnClearThumbnailsData.Click += new EventHandler( btnClearThumbnailsData_Click );
			// 
			// grpGeneral
			// 
			grpGeneral.CaptionColor = Color.Black;
			grpGeneral.CaptionFont = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )0 );
			grpGeneral.Controls.Add( cboUnits );
			grpGeneral.Controls.Add( btnGetTotalCores );
			grpGeneral.Controls.Add( lblTotalThreads );
			grpGeneral.Controls.Add( txtTotalThreads );
			grpGeneral.Controls.Add( lblPrintUnits );
			grpGeneral.Controls.Add( chkDontShowTipsOnStartup );
			grpGeneral.Controls.Add( chkSendAnonymousUsageData );
			grpGeneral.Controls.Add( chkApproveExitApplication );
			grpGeneral.Dock = DockStyle.Top;
			grpGeneral.Location = new Point( 0, 0 );
			grpGeneral.Name = "grpGeneral";
			grpGeneral.Size = new Size( 482, 86 );
			grpGeneral.TabIndex = 0;
			grpGeneral.Text = "General";
			toolTip.SetToolTip( grpGeneral, string.Empty );
			// 
			// cboUnits
			// 
			cboUnits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cboUnits.BackColor = Color.FromArgb( 255, 255, 255 );
			cboUnits.DropDownStyle = ComboBoxStyle.DropDownList;
			cboUnits.Location = new Point( 391, 17 );
			cboUnits.Name = "cboUnits";
			cboUnits.Size = new Size( 80, 21 );
			cboUnits.TabIndex = 3;
			toolTip.SetToolTip( cboUnits, string.Empty );
			// 
			// btnGetTotalCores
			// 
			btnGetTotalCores.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnGetTotalCores.Image = null;
			btnGetTotalCores.Location = new Point( 391, 53 );
			btnGetTotalCores.Name = "btnGetTotalCores";
			btnGetTotalCores.Size = new Size( 80, 22 );
			btnGetTotalCores.SkinPath = "Button";
			btnGetTotalCores.TabIndex = 5;
			btnGetTotalCores.Text = "Detect";
			btnGetTotalCores.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnGetTotalCores, "Use the number of processor cores of this computer" );
			btnGetTotalCores.Click += new EventHandler( btnGetTotalCores_Click );
			// 
			// lblTotalThreads
			// 
			lblTotalThreads.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblTotalThreads.BackColor = Color.FromArgb( 255, 255, 255 );
			lblTotalThreads.Location = new Point( 278, 58 );
			lblTotalThreads.Name = "lblTotalThreads";
			lblTotalThreads.Size = new Size( 64, 13 );
			lblTotalThreads.TabIndex = 0;
			lblTotalThreads.Text = "Threads:";
			toolTip.SetToolTip( lblTotalThreads, string.Empty );
			// 
			// txtTotalThreads
			// 
			txtTotalThreads.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			txtTotalThreads.Location = new Point( 342, 54 );
			txtTotalThreads.Maximum = new decimal( new int[] { 32, 0, 0, 0 } );
			txtTotalThreads.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
			txtTotalThreads.Name = "txtTotalThreads";
			txtTotalThreads.Size = new Size( 43, 20 );
			txtTotalThreads.TabIndex = 4;
			toolTip.SetToolTip( txtTotalThreads, string.Empty );
			txtTotalThreads.Value = new decimal( new int[] { 1, 0, 0, 0 } );
			// 
			// lblPrintUnits
			// 
			lblPrintUnits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			lblPrintUnits.AutoSize = true;
			lblPrintUnits.BackColor = Color.FromArgb( 255, 255, 255 );
			lblPrintUnits.Font = new Font( "Tahoma", 8F );
			lblPrintUnits.Location = new Point( 266, 19 );
			lblPrintUnits.Name = "lblPrintUnits";
			lblPrintUnits.Size = new Size( 123, 14 );
			lblPrintUnits.TabIndex = 36;
			lblPrintUnits.Text = "Print measurement units:";
			toolTip.SetToolTip( lblPrintUnits, string.Empty );
			// 
			// chkDontShowTipsOnStartup
			// 
			chkDontShowTipsOnStartup.Checked = false;
			chkDontShowTipsOnStartup.CheckState = CheckState.Unchecked;
			chkDontShowTipsOnStartup.Location = new Point( 12, 37 );
			chkDontShowTipsOnStartup.Name = "chkDontShowTipsOnStartup";
			chkDontShowTipsOnStartup.Pushed = false;
			chkDontShowTipsOnStartup.Size = new Size( 147, 17 );
			chkDontShowTipsOnStartup.SkinPath = "CheckBox";
			chkDontShowTipsOnStartup.TabIndex = 1;
			chkDontShowTipsOnStartup.Text = "Don't show tips on startup";
			chkDontShowTipsOnStartup.TextAlign = ContentAlignment.MiddleLeft;
			chkDontShowTipsOnStartup.ThreeState = false;
			toolTip.SetToolTip( chkDontShowTipsOnStartup, string.Empty );
			// 
			// chkSendAnonymousUsageData
			// 
			chkSendAnonymousUsageData.Checked = false;
			chkSendAnonymousUsageData.CheckState = CheckState.Unchecked;
			chkSendAnonymousUsageData.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ( byte )0 );
			chkSendAnonymousUsageData.Location = new Point( 12, 56 );
			chkSendAnonymousUsageData.Name = "chkSendAnonymousUsageData";
			chkSendAnonymousUsageData.Pushed = false;
			chkSendAnonymousUsageData.Size = new Size( 196, 17 );
			chkSendAnonymousUsageData.SkinPath = "CheckBox";
			chkSendAnonymousUsageData.TabIndex = 2;
			chkSendAnonymousUsageData.Text = "Send anonymous usage information";
			chkSendAnonymousUsageData.TextAlign = ContentAlignment.MiddleLeft;
			chkSendAnonymousUsageData.ThreeState = false;
			toolTip.SetToolTip( chkSendAnonymousUsageData, string.Empty );
			// 
			// chkApproveExitApplication
			// 
			chkApproveExitApplication.Checked = false;
			chkApproveExitApplication.CheckState = CheckState.Unchecked;
			chkApproveExitApplication.Location = new Point( 12, 18 );
			chkApproveExitApplication.Name = "chkApproveExitApplication";
			chkApproveExitApplication.Pushed = false;
			chkApproveExitApplication.Size = new Size( 219, 17 );
			chkApproveExitApplication.SkinPath = "CheckBox";
			chkApproveExitApplication.TabIndex = 0;
			chkApproveExitApplication.Text = "Ask for approval before exiting";
			chkApproveExitApplication.TextAlign = ContentAlignment.MiddleLeft;
			chkApproveExitApplication.ThreeState = false;
			toolTip.SetToolTip( chkApproveExitApplication, string.Empty );
			// 
			// hpAppearance
			// 
			hpAppearance.Controls.Add( grpBaseColor );
			hpAppearance.Image = null;
			hpAppearance.Location = new Point( 4, 34 );
			hpAppearance.Name = "hpAppearance";
			hpAppearance.Size = new Size( 482, 395 );
			hpAppearance.TabFontColor = Color.Empty;
			hpAppearance.Text = "Appearance";
			toolTip.SetToolTip( hpAppearance, string.Empty );
			// 
			// grpBaseColor
			// 
			grpBaseColor.CaptionColor = Color.Black;
			grpBaseColor.CaptionFont = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )0 );
			grpBaseColor.Controls.Add( lblRed );
			grpBaseColor.Controls.Add( pnlColorPreviewFrame );
			grpBaseColor.Controls.Add( lblBlue );
			grpBaseColor.Controls.Add( txtHexColor );
			grpBaseColor.Controls.Add( lblGreen );
			grpBaseColor.Controls.Add( lblBaseColor );
			grpBaseColor.Controls.Add( numRed );
			grpBaseColor.Controls.Add( pnlBrightnessPickerFrame );
			grpBaseColor.Controls.Add( numGreen );
			grpBaseColor.Controls.Add( lblHexPrefix );
			grpBaseColor.Controls.Add( numBlue );
			grpBaseColor.Controls.Add( lblPreview );
			grpBaseColor.Controls.Add( lblBrightness );
			grpBaseColor.Controls.Add( pnlHuePickerFrame );
			grpBaseColor.Controls.Add( btnResetBaseColor );
			grpBaseColor.Dock = DockStyle.Top;
			grpBaseColor.Location = new Point( 0, 0 );
			grpBaseColor.Name = "grpBaseColor";
			grpBaseColor.Size = new Size( 482, 147 );
			grpBaseColor.TabIndex = 1;
			grpBaseColor.Text = "Base color";
			toolTip.SetToolTip( grpBaseColor, string.Empty );
			// 
			// lblRed
			// 
			lblRed.AutoSize = true;
			lblRed.BackColor = Color.FromArgb( 255, 255, 255 );
			lblRed.Font = new Font( "Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )177 );
			lblRed.Location = new Point( 348, 19 );
			lblRed.Name = "lblRed";
			lblRed.Size = new Size( 16, 13 );
			lblRed.TabIndex = 23;
			lblRed.Text = "R";
			toolTip.SetToolTip( lblRed, string.Empty );
			// 
			// pnlColorPreviewFrame
			// 
			pnlColorPreviewFrame.BaseColor = Color.White;
			pnlColorPreviewFrame.BaseColorType = SkinType.Custom;
			pnlColorPreviewFrame.Controls.Add( pnlColorPreview );
			pnlColorPreviewFrame.Location = new Point( 431, 68 );
			pnlColorPreviewFrame.Name = "pnlColorPreviewFrame";
			pnlColorPreviewFrame.Size = new Size( 40, 40 );
			pnlColorPreviewFrame.TabIndex = 8;
			pnlColorPreviewFrame.TabStop = false;
			pnlColorPreviewFrame.Text = string.Empty;
			pnlColorPreviewFrame.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( pnlColorPreviewFrame, string.Empty );
			// 
			// pnlColorPreview
			// 
			pnlColorPreview.BackColor = Color.FromArgb( 255, 255, 255 );
			pnlColorPreview.Dock = DockStyle.Fill;
			pnlColorPreview.Location = new Point( 0, 0 );
			pnlColorPreview.Name = "pnlColorPreview";
			pnlColorPreview.Size = new Size( 30, 30 );
			pnlColorPreview.TabIndex = 0;
			toolTip.SetToolTip( pnlColorPreview, string.Empty );
			pnlColorPreview.Click += new EventHandler( pnlColorPreview_Click );
			// 
			// lblBlue
			// 
			lblBlue.AutoSize = true;
			lblBlue.BackColor = Color.FromArgb( 255, 255, 255 );
			lblBlue.Font = new Font( "Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )177 );
			lblBlue.Location = new Point( 432, 19 );
			lblBlue.Name = "lblBlue";
			lblBlue.Size = new Size( 15, 13 );
			lblBlue.TabIndex = 25;
			lblBlue.Text = "B";
			toolTip.SetToolTip( lblBlue, string.Empty );
			// 
			// txtHexColor
			// 
			txtHexColor.BackColor = Color.FromArgb( 255, 255, 255 );
			txtHexColor.CharacterCasing = CharacterCasing.Upper;
			txtHexColor.Location = new Point( 344, 84 );
			txtHexColor.MaxLength = 6;
			txtHexColor.Name = "txtHexColor";
			txtHexColor.Size = new Size( 82, 20 );
			txtHexColor.TabIndex = 7;
			txtHexColor.Text = "FFFFFF";
			toolTip.SetToolTip( txtHexColor, string.Empty );
			txtHexColor.Leave += new EventHandler( txtHexColor_Leave );
			// 
			// lblGreen
			// 
			lblGreen.AutoSize = true;
			lblGreen.BackColor = Color.FromArgb( 255, 255, 255 );
			lblGreen.Font = new Font( "Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )177 );
			lblGreen.Location = new Point( 390, 19 );
			lblGreen.Name = "lblGreen";
			lblGreen.Size = new Size( 16, 13 );
			lblGreen.TabIndex = 24;
			lblGreen.Text = "G";
			toolTip.SetToolTip( lblGreen, string.Empty );
			// 
			// lblBaseColor
			// 
			lblBaseColor.AutoSize = true;
			lblBaseColor.BackColor = Color.FromArgb( 255, 255, 255 );
			lblBaseColor.Location = new Point( 19, 20 );
			lblBaseColor.Name = "lblBaseColor";
			lblBaseColor.Size = new Size( 86, 13 );
			lblBaseColor.TabIndex = 0;
			lblBaseColor.Text = "Hue && saturation:";
			toolTip.SetToolTip( lblBaseColor, string.Empty );
			// 
			// numRed
			// 
			numRed.BackColor = Color.FromArgb( 255, 255, 255 );
			numRed.Location = new Point( 345, 35 );
			numRed.Maximum = new decimal( new int[] { 255, 0, 0, 0 } );
			numRed.Name = "numRed";
			numRed.Size = new Size( 39, 20 );
			numRed.TabIndex = 2;
			toolTip.SetToolTip( numRed, string.Empty );
			numRed.Value = new decimal( new int[] { 255, 0, 0, 0 } );
			numRed.ValueChanged += new EventHandler( colorComponent_ValueChanged );
			// 
			// pnlBrightnessPickerFrame
			// 
			pnlBrightnessPickerFrame.BaseColor = Color.White;
			pnlBrightnessPickerFrame.BaseColorType = SkinType.Custom;
			pnlBrightnessPickerFrame.Controls.Add( brightnessPicker );
			pnlBrightnessPickerFrame.Location = new Point( 105, 84 );
			pnlBrightnessPickerFrame.Name = "pnlBrightnessPickerFrame";
			pnlBrightnessPickerFrame.Size = new Size( 220, 26 );
			pnlBrightnessPickerFrame.TabIndex = 10;
			pnlBrightnessPickerFrame.TabStop = false;
			pnlBrightnessPickerFrame.Text = string.Empty;
			pnlBrightnessPickerFrame.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( pnlBrightnessPickerFrame, string.Empty );
			// 
			// brightnessPicker
			// 
			brightnessPicker.BackColor = Color.FromArgb( 255, 255, 255 );
			brightnessPicker.CustomPalette = null;
			brightnessPicker.Dock = DockStyle.Fill;
			brightnessPicker.Location = new Point( 0, 0 );
			brightnessPicker.Name = "brightnessPicker";
			brightnessPicker.Palette = ColorPicker.PaletteTypes.Brightness;
			brightnessPicker.PickedLocation = new Point( 50, 0 );
			brightnessPicker.PickerType = ColorPicker.PickerTypes.Line;
			brightnessPicker.Size = new Size( 210, 16 );
			brightnessPicker.TabIndex = 0;
			toolTip.SetToolTip( brightnessPicker, string.Empty );
			brightnessPicker.PickedColorChanged += new ColorPicker.EventHandler( brightnessPicker_PickedColorChanged );
			// 
			// numGreen
			// 
			numGreen.BackColor = Color.FromArgb( 255, 255, 255 );
			numGreen.Location = new Point( 387, 35 );
			numGreen.Maximum = new decimal( new int[] { 255, 0, 0, 0 } );
			numGreen.Name = "numGreen";
			numGreen.Size = new Size( 39, 20 );
			numGreen.TabIndex = 3;
			toolTip.SetToolTip( numGreen, string.Empty );
			numGreen.Value = new decimal( new int[] { 255, 0, 0, 0 } );
			numGreen.ValueChanged += new EventHandler( colorComponent_ValueChanged );
			// 
			// lblHexPrefix
			// 
			lblHexPrefix.AutoSize = true;
			lblHexPrefix.BackColor = Color.FromArgb( 255, 255, 255 );
			lblHexPrefix.Location = new Point( 331, 88 );
			lblHexPrefix.Name = "lblHexPrefix";
			lblHexPrefix.Size = new Size( 14, 13 );
			lblHexPrefix.TabIndex = 6;
			lblHexPrefix.Text = "#";
			toolTip.SetToolTip( lblHexPrefix, string.Empty );
			// 
			// numBlue
			// 
			numBlue.BackColor = Color.FromArgb( 255, 255, 255 );
			numBlue.Location = new Point( 429, 35 );
			numBlue.Maximum = new decimal( new int[] { 255, 0, 0, 0 } );
			numBlue.Name = "numBlue";
			numBlue.Size = new Size( 39, 20 );
			numBlue.TabIndex = 4;
			toolTip.SetToolTip( numBlue, string.Empty );
			numBlue.Value = new decimal( new int[] { 255, 0, 0, 0 } );
			numBlue.ValueChanged += new EventHandler( colorComponent_ValueChanged );
			// 
			// lblPreview
			// 
			lblPreview.AutoSize = true;
			lblPreview.BackColor = Color.FromArgb( 255, 255, 255 );
			lblPreview.Location = new Point( 342, 68 );
			lblPreview.Name = "lblPreview";
			lblPreview.Size = new Size( 63, 13 );
			lblPreview.TabIndex = 5;
			lblPreview.Text = "Hex value:";
			toolTip.SetToolTip( lblPreview, string.Empty );
			// 
			// lblBrightness
			// 
			lblBrightness.AutoSize = true;
			lblBrightness.BackColor = Color.FromArgb( 255, 255, 255 );
			lblBrightness.Location = new Point( 19, 90 );
			lblBrightness.Name = "lblBrightness";
			lblBrightness.Size = new Size( 56, 13 );
			lblBrightness.TabIndex = 9;
			lblBrightness.Text = "Brightness:";
			toolTip.SetToolTip( lblBrightness, string.Empty );
			// 
			// pnlHuePickerFrame
			// 
			pnlHuePickerFrame.BaseColor = Color.White;
			pnlHuePickerFrame.BaseColorType = SkinType.Custom;
			pnlHuePickerFrame.Controls.Add( huePicker );
			pnlHuePickerFrame.Location = new Point( 105, 17 );
			pnlHuePickerFrame.Name = "pnlHuePickerFrame";
			pnlHuePickerFrame.Size = new Size( 220, 70 );
			pnlHuePickerFrame.TabIndex = 1;
			pnlHuePickerFrame.TabStop = false;
			pnlHuePickerFrame.Text = string.Empty;
			pnlHuePickerFrame.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( pnlHuePickerFrame, string.Empty );
			// 
			// huePicker
			// 
			huePicker.BackColor = Color.FromArgb( 255, 255, 255 );
			huePicker.CustomPalette = null;
			huePicker.Dock = DockStyle.Fill;
			huePicker.Location = new Point( 0, 0 );
			huePicker.Name = "huePicker";
			huePicker.Palette = ColorPicker.PaletteTypes.ColorAndSaturation;
			huePicker.Size = new Size( 210, 60 );
			huePicker.TabIndex = 0;
			toolTip.SetToolTip( huePicker, string.Empty );
			huePicker.PickedColorChanged += new ColorPicker.EventHandler( huePicker_PickedColorChanged );
			// 
			// btnResetBaseColor
			// 
			btnResetBaseColor.BackColor = Color.FromArgb( 255, 255, 255 );
			btnResetBaseColor.Image = null;
			btnResetBaseColor.Location = new Point( 109, 112 );
			btnResetBaseColor.Name = "btnResetBaseColor";
			btnResetBaseColor.Size = new Size( 80, 22 );
			btnResetBaseColor.SkinPath = "Button";
			btnResetBaseColor.TabIndex = 11;
			btnResetBaseColor.Text = "Reset";
			btnResetBaseColor.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnResetBaseColor, string.Empty );
			btnResetBaseColor.Click += new EventHandler( btnResetBaseColor_Click );
			// 
			// hpUpdates
			// 
			hpUpdates.Controls.Add( grpUpdates );
			hpUpdates.Image = null;
			hpUpdates.Location = new Point( 4, 34 );
			hpUpdates.Name = "hpUpdates";
			hpUpdates.Size = new Size( 482, 395 );
			hpUpdates.TabFontColor = Color.Empty;
			hpUpdates.Text = "Updates";
			toolTip.SetToolTip( hpUpdates, string.Empty );
			// 
			// grpUpdates
			// 
			grpUpdates.CaptionColor = Color.Black;
			grpUpdates.Controls.Add( chkShowUpdateCheckErrors );
			grpUpdates.Controls.Add( numDaysToWaitTillNextUpdateCheck );
			grpUpdates.Controls.Add( lblDays );
			grpUpdates.Controls.Add( chkCheckForUpdates );
			grpUpdates.Controls.Add( chkCheckForNonFinalVersions );
			grpUpdates.Controls.Add( lblNextUpdateCheck );
			grpUpdates.Controls.Add( lblNextUpdateCheckCaption );
			grpUpdates.Dock = DockStyle.Top;
			grpUpdates.Location = new Point( 0, 0 );
			grpUpdates.Name = "grpUpdates";
			grpUpdates.Size = new Size( 482, 103 );
			grpUpdates.TabIndex = 6;
			grpUpdates.Text = "Automatic updates";
			toolTip.SetToolTip( grpUpdates, string.Empty );
			// 
			// chkShowUpdateCheckErrors
			// 
			chkShowUpdateCheckErrors.Checked = false;
			chkShowUpdateCheckErrors.CheckState = CheckState.Unchecked;
			chkShowUpdateCheckErrors.Location = new Point( 12, 57 );
			chkShowUpdateCheckErrors.Name = "chkShowUpdateCheckErrors";
			chkShowUpdateCheckErrors.Pushed = false;
			chkShowUpdateCheckErrors.Size = new Size( 150, 17 );
			chkShowUpdateCheckErrors.SkinPath = "CheckBox";
			chkShowUpdateCheckErrors.TabIndex = 3;
			chkShowUpdateCheckErrors.Text = "Show update check errors";
			chkShowUpdateCheckErrors.TextAlign = ContentAlignment.MiddleLeft;
			chkShowUpdateCheckErrors.ThreeState = false;
			toolTip.SetToolTip( chkShowUpdateCheckErrors, string.Empty );
			// 
			// numDaysToWaitTillNextUpdateCheck
			// 
			numDaysToWaitTillNextUpdateCheck.Location = new Point( 156, 18 );
			numDaysToWaitTillNextUpdateCheck.Maximum = new decimal( new int[] { 90, 0, 0, 0 } );
			numDaysToWaitTillNextUpdateCheck.Minimum = new decimal( new int[] { 1, 0, 0, 0 } );
			numDaysToWaitTillNextUpdateCheck.Name = "numDaysToWaitTillNextUpdateCheck";
			numDaysToWaitTillNextUpdateCheck.Size = new Size( 49, 20 );
			numDaysToWaitTillNextUpdateCheck.TabIndex = 1;
			toolTip.SetToolTip( numDaysToWaitTillNextUpdateCheck, string.Empty );
			numDaysToWaitTillNextUpdateCheck.Value = new decimal( new int[] { 1, 0, 0, 0 } );
			numDaysToWaitTillNextUpdateCheck.ValueChanged += new EventHandler( numDaysToWaitTillNextUpdateCheck_ValueChanged );
			// 
			// lblDays
			// 
			lblDays.AutoSize = true;
			lblDays.Location = new Point( 208, 20 );
			lblDays.Name = "lblDays";
			lblDays.Size = new Size( 29, 13 );
			lblDays.TabIndex = 2;
			lblDays.Text = "days";
			toolTip.SetToolTip( lblDays, string.Empty );
			// 
			// chkCheckForUpdates
			// 
			chkCheckForUpdates.Checked = false;
			chkCheckForUpdates.CheckState = CheckState.Unchecked;
			chkCheckForUpdates.Location = new Point( 12, 18 );
			chkCheckForUpdates.Name = "chkCheckForUpdates";
			chkCheckForUpdates.Pushed = false;
			chkCheckForUpdates.Size = new Size( 141, 17 );
			chkCheckForUpdates.SkinPath = "CheckBox";
			chkCheckForUpdates.TabIndex = 0;
			chkCheckForUpdates.Text = "Check for updates every";
			chkCheckForUpdates.TextAlign = ContentAlignment.MiddleLeft;
			chkCheckForUpdates.ThreeState = false;
			toolTip.SetToolTip( chkCheckForUpdates, string.Empty );
			// 
			// chkCheckForNonFinalVersions
			// 
			chkCheckForNonFinalVersions.Checked = false;
			chkCheckForNonFinalVersions.CheckState = CheckState.Unchecked;
			chkCheckForNonFinalVersions.Location = new Point( 12, 37 );
			chkCheckForNonFinalVersions.Name = "chkCheckForNonFinalVersions";
			chkCheckForNonFinalVersions.Pushed = false;
			chkCheckForNonFinalVersions.Size = new Size( 213, 17 );
			chkCheckForNonFinalVersions.SkinPath = "CheckBox";
			chkCheckForNonFinalVersions.TabIndex = 2;
			chkCheckForNonFinalVersions.Text = "Include beta versions in the check";
			chkCheckForNonFinalVersions.TextAlign = ContentAlignment.MiddleLeft;
			chkCheckForNonFinalVersions.ThreeState = false;
			toolTip.SetToolTip( chkCheckForNonFinalVersions, string.Empty );
			// 
			// lblNextUpdateCheck
			// 
			lblNextUpdateCheck.AutoSize = true;
			lblNextUpdateCheck.Location = new Point( 149, 79 );
			lblNextUpdateCheck.Name = "lblNextUpdateCheck";
			lblNextUpdateCheck.Size = new Size( 36, 13 );
			lblNextUpdateCheck.TabIndex = 4;
			lblNextUpdateCheck.Text = "Never";
			toolTip.SetToolTip( lblNextUpdateCheck, string.Empty );
			// 
			// lblNextUpdateCheckCaption
			// 
			lblNextUpdateCheckCaption.AutoSize = true;
			lblNextUpdateCheckCaption.Font = new Font( "Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ( byte )177 );
			lblNextUpdateCheckCaption.Location = new Point( 31, 79 );
			lblNextUpdateCheckCaption.Name = "lblNextUpdateCheckCaption";
			lblNextUpdateCheckCaption.Size = new Size( 117, 13 );
			lblNextUpdateCheckCaption.TabIndex = 3;
			lblNextUpdateCheckCaption.Text = "Next update check:";
			toolTip.SetToolTip( lblNextUpdateCheckCaption, string.Empty );
			// 
			// hpEmail
			// 
			hpEmail.Controls.Add( grpTypedAddresses );
			hpEmail.Controls.Add( grpEmailSending );
			hpEmail.Image = null;
			hpEmail.Location = new Point( 4, 34 );
			hpEmail.Name = "hpEmail";
			hpEmail.Size = new Size( 482, 395 );
			hpEmail.TabFontColor = Color.Empty;
			hpEmail.Text = "E-mail";
			toolTip.SetToolTip( hpEmail, string.Empty );
			// 
			// grpTypedAddresses
			// 
			grpTypedAddresses.CaptionColor = Color.Black;
			grpTypedAddresses.Controls.Add( lblTypedAddressesCount );
			grpTypedAddresses.Controls.Add( btnClearTypedAddresses );
			grpTypedAddresses.Controls.Add( lblTypedAddresses );
			grpTypedAddresses.Dock = DockStyle.Top;
			grpTypedAddresses.Location = new Point( 0, 125 );
			grpTypedAddresses.Name = "grpTypedAddresses";
			grpTypedAddresses.Size = new Size( 482, 50 );
			grpTypedAddresses.TabIndex = 1;
			grpTypedAddresses.Text = "Typed addresses";
			toolTip.SetToolTip( grpTypedAddresses, string.Empty );
			// 
			// lblTypedAddressesCount
			// 
			lblTypedAddressesCount.AutoSize = true;
			lblTypedAddressesCount.Location = new Point( 134, 22 );
			lblTypedAddressesCount.Name = "lblTypedAddressesCount";
			lblTypedAddressesCount.Size = new Size( 13, 13 );
			lblTypedAddressesCount.TabIndex = 1;
			lblTypedAddressesCount.Text = "0";
			toolTip.SetToolTip( lblTypedAddressesCount, string.Empty );
			// 
			// btnClearTypedAddresses
			// 
			btnClearTypedAddresses.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnClearTypedAddresses.Image = null;
			btnClearTypedAddresses.Location = new Point( 391, 16 );
			btnClearTypedAddresses.Name = "btnClearTypedAddresses";
			btnClearTypedAddresses.Size = new Size( 80, 22 );
			btnClearTypedAddresses.SkinPath = "Button";
			btnClearTypedAddresses.TabIndex = 0;
			btnClearTypedAddresses.Text = "Clear";
			btnClearTypedAddresses.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnClearTypedAddresses, string.Empty );
			btnClearTypedAddresses.Click += new EventHandler( btnClearTypedAddresses_Click );
			// 
			// lblTypedAddresses
			// 
			lblTypedAddresses.AutoSize = true;
			lblTypedAddresses.Location = new Point( 11, 22 );
			lblTypedAddresses.Name = "lblTypedAddresses";
			lblTypedAddresses.Size = new Size( 125, 13 );
			lblTypedAddresses.TabIndex = 0;
			lblTypedAddresses.Text = "Remembered addresses:";
			toolTip.SetToolTip( lblTypedAddresses, string.Empty );
			// 
			// grpEmailSending
			// 
			grpEmailSending.CaptionColor = Color.Black;
			grpEmailSending.Controls.Add( btnResetResizeOnSendChoice );
			grpEmailSending.Controls.Add( lblEmailSendingDescription );
			grpEmailSending.Controls.Add( lblResetResizeOnSendChoice );
			grpEmailSending.Controls.Add( chkFailoverToMapi );
			grpEmailSending.Controls.Add( chkSendByCurrentMailClient );
			grpEmailSending.Dock = DockStyle.Top;
			grpEmailSending.Location = new Point( 0, 0 );
			grpEmailSending.Name = "grpEmailSending";
			grpEmailSending.Size = new Size( 482, 125 );
			grpEmailSending.TabIndex = 0;
			grpEmailSending.Text = "General";
			toolTip.SetToolTip( grpEmailSending, string.Empty );
			// 
			// btnResetResizeOnSendChoice
			// 
			btnResetResizeOnSendChoice.Image = null;
			btnResetResizeOnSendChoice.Location = new Point( 282, 92 );
			btnResetResizeOnSendChoice.Name = "btnResetResizeOnSendChoice";
			btnResetResizeOnSendChoice.Size = new Size( 80, 22 );
			btnResetResizeOnSendChoice.SkinPath = "Button";
			btnResetResizeOnSendChoice.TabIndex = 2;
			btnResetResizeOnSendChoice.Text = "Reset";
			btnResetResizeOnSendChoice.TextAlign = ContentAlignment.MiddleCenter;
			toolTip.SetToolTip( btnResetResizeOnSendChoice, string.Empty );
			btnResetResizeOnSendChoice.Click += new EventHandler( btnResetResizeOnSendChoice_Click );
			// 
			// lblEmailSendingDescription
			// 
			lblEmailSendingDescription.ForeColor = Color.Gray;
			lblEmailSendingDescription.Location = new Point( 43, 38 );
			lblEmailSendingDescription.Name = "lblEmailSendingDescription";
			lblEmailSendingDescription.Size = new Size( 428, 28 );
			lblEmailSendingDescription.TabIndex = 4;
			lblEmailSendingDescription.Text = "The SMTP accounts are configured in the SMTP accounts tab.";
			toolTip.SetToolTip( lblEmailSendingDescription, string.Empty );
			// 
			// lblResetResizeOnSendChoice
			// 
			lblResetResizeOnSendChoice.AutoSize = true;
			lblResetResizeOnSendChoice.Location = new Point( 30, 97 );
			lblResetResizeOnSendChoice.Name = "lblResetResizeOnSendChoice";
			lblResetResizeOnSendChoice.Size = new Size( 240, 13 );
			lblResetResizeOnSendChoice.TabIndex = 0;
			lblResetResizeOnSendChoice.Text = "Forget the remembered image resize choice:";
			toolTip.SetToolTip( lblResetResizeOnSendChoice, string.Empty );
			// 
			// chkFailoverToMapi
			// 
			chkFailoverToMapi.Checked = false;
			chkFailoverToMapi.CheckState = CheckState.Unchecked;
			chkFailoverToMapi.Location = new Point( 12, 69 );
			chkFailoverToMapi.Name = "chkFailoverToMapi";
			chkFailoverToMapi.Pushed = false;
			chkFailoverToMapi.Size = new Size( 376, 17 );
			chkFailoverToMapi.SkinPath = "CheckBox";
			chkFailoverToMapi.TabIndex = 1;
			chkFailoverToMapi.Text = "Use the default mail client when sending by SMTP fails";
			chkFailoverToMapi.TextAlign = ContentAlignment.MiddleLeft;
			chkFailoverToMapi.ThreeState = false;
			toolTip.SetToolTip( chkFailoverToMapi, string.Empty );
			// 
			// chkSendByCurrentMailClient
			// 
			chkSendByCurrentMailClient.Checked = false;
			chkSendByCurrentMailClient.CheckState = CheckState.Unchecked;
			chkSendByCurrentMailClient.Location = new Point( 12, 18 );
			chkSendByCurrentMailClient.Name = "chkSendByCurrentMailClient";
			chkSendByCurrentMailClient.Pushed = false;
			chkSendByCurrentMailClient.Size = new Size( 232, 17 );
			chkSendByCurrentMailClient.SkinPath = "CheckBox";
			chkSendByCurrentMailClient.TabIndex = 0;
			chkSendByCurrentMailClient.Text = "Send e-mails using the SMTP accounts";
			chkSendByCurrentMailClient.TextAlign = ContentAlignment.MiddleLeft;
			chkSendByCurrentMailClient.ThreeState = false;
			toolTip.SetToolTip( chkSendByCurrentMailClient, string.Empty );
			// 
			// hpSmtpAccounts
			// 
			hpSmtpAccounts.Controls.Add( smtpAccountsManager );
			hpSmtpAccounts.Image = null;
			hpSmtpAccounts.Location = new Point( 4, 34 );
			hpSmtpAccounts.Name = "hpSmtpAccounts";
			hpSmtpAccounts.Size = new Size( 482, 395 );
			hpSmtpAccounts.TabFontColor = Color.Empty;
			hpSmtpAccounts.Text = "SMTP accounts";
			toolTip.SetToolTip( hpSmtpAccounts, string.Empty );
			// 
			// jpegQualityParamsPanel
			// 
			jpegQualityParamsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			jpegQualityParamsPanel.Location = new Point( 9, 33 );
			jpegQualityParamsPanel.Name = "jpegQualityParamsPanel";
			jpegQualityParamsPanel.SettingsEventDelay = 250;
			jpegQualityParamsPanel.Size = new Size( 462, 57 );
			jpegQualityParamsPanel.TabIndex = 1;
			toolTip.SetToolTip( jpegQualityParamsPanel, string.Empty );
			// 
			// smtpAccountsManager
			// 
			smtpAccountsManager.Dock = DockStyle.Fill;
			smtpAccountsManager.Location = new Point( 0, 0 );
			smtpAccountsManager.Name = "smtpAccountsManager";
			smtpAccountsManager.Size = new Size( 482, 395 );
			smtpAccountsManager.TabIndex = 0;
			toolTip.SetToolTip( smtpAccountsManager, string.Empty );
			// 
			// GlobalConfigurationPanel
			// 
			this.Controls.Add( hmGlobal );
			this.Name = "GlobalConfigurationPanel";
			this.Size = new Size( 490, 433 );
			toolTip.SetToolTip( this, string.Empty );
			( ( ISupportInitialize )hmGlobal ).EndInit();
			hmGlobal.ResumeLayout( false );
			hmGlobal.PerformLayout();
			hpGeneral.ResumeLayout( false );
			grpFileAssociations.ResumeLayout( false );
			grpFileAssociations.PerformLayout();
			grpJpegQuality.ResumeLayout( false );
			grpJpegQuality.PerformLayout();
			grpThumbnails.ResumeLayout( false );
			grpThumbnails.PerformLayout();
			grpGeneral.ResumeLayout( false );
			grpGeneral.PerformLayout();
			( ( ISupportInitialize )txtTotalThreads ).EndInit();
			hpAppearance.ResumeLayout( false );
			grpBaseColor.ResumeLayout( false );
			grpBaseColor.PerformLayout();
			pnlColorPreviewFrame.ResumeLayout( false );
			( ( ISupportInitialize )numRed ).EndInit();
			pnlBrightnessPickerFrame.ResumeLayout( false );
			( ( ISupportInitialize )brightnessPicker ).EndInit();
			( ( ISupportInitialize )numGreen ).EndInit();
			( ( ISupportInitialize )numBlue ).EndInit();
			pnlHuePickerFrame.ResumeLayout( false );
			( ( ISupportInitialize )huePicker ).EndInit();
			hpUpdates.ResumeLayout( false );
			grpUpdates.ResumeLayout( false );
			grpUpdates.PerformLayout();
			( ( ISupportInitialize )numDaysToWaitTillNextUpdateCheck ).EndInit();
			hpEmail.ResumeLayout( false );
			grpTypedAddresses.ResumeLayout( false );
			grpTypedAddresses.PerformLayout();
			grpEmailSending.ResumeLayout( false );
			grpEmailSending.PerformLayout();
			hpSmtpAccounts.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		/// <summary>
		/// Disposed in Dispose only when it is not null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Dranefen.GUI.TabbedPanelsHost hmGlobal;
		private Dranefen.GUI.HostedPanel hpGeneral;
		private Dranefen.GUI.GroupBox grpThumbnails;
		private Dranefen.GUI.Components.ToolTip toolTip;
		private System.Windows.Forms.Label lblTotalThreads;
		private Dranefen.GUI.Button btnGetTotalCores;
		private System.Windows.Forms.NumericUpDown txtTotalThreads;
		private System.Windows.Forms.ComboBox cboThumbnailsQuality;
		private System.Windows.Forms.Label lblThumbnailsQualityWarning;
		private System.Windows.Forms.Label lblThumbnailsQuality;
		private System.Windows.Forms.Label lblThumbnailsCacheFolder;
		/// <summary>
		/// A read-only TextBox rather than a Label, so the cache path can be selected and copied.
		/// </summary>
		private System.Windows.Forms.TextBox lblThumbnailsCachePath;
		private System.Windows.Forms.Label lblThumbnailsQualityInfo;
		private System.Windows.Forms.Label lblCachedThumbnailsUnit;
		private System.Windows.Forms.Label lblCachedThumbnailsCount;
		private System.Windows.Forms.Label lblCachedThumbnails;
		private Dranefen.GUI.Button btnCleanThumbnailsData;
		private Dranefen.GUI.Button btnClearThumbnailsData;
		private Dranefen.GUI.HostedPanel hpUpdates;
		private Dranefen.GUI.CheckBox chkCheckForUpdates;
		private System.Windows.Forms.Label lblNextUpdateCheck;
		private System.Windows.Forms.Label lblNextUpdateCheckCaption;
		private System.Windows.Forms.Label lblDays;
		private System.Windows.Forms.NumericUpDown numDaysToWaitTillNextUpdateCheck;
		private Dranefen.GUI.CheckBox chkCheckForNonFinalVersions;
		private Dranefen.GUI.GroupBox grpUpdates;
		private Dranefen.GUI.GroupBox grpGeneral;
		private Dranefen.GUI.CheckBox chkApproveExitApplication;
		private Dranefen.GUI.CheckBox chkDontShowTipsOnStartup;
		private System.Windows.Forms.ComboBox cboUnits;
		private System.Windows.Forms.Label lblPrintUnits;
		private Dranefen.GUI.GroupBox grpJpegQuality;
		private Dranefen.GUI.CheckBox chkAskForJpegQuality;
		private JPEGQualityParamsPanel jpegQualityParamsPanel;
		private Dranefen.GUI.CheckBox chkSendAnonymousUsageData;
		private Dranefen.GUI.HostedPanel hpSmtpAccounts;
		private Dranefen.Mail.SmtpAccountManager smtpAccountsManager;
		private Dranefen.GUI.HostedPanel hpEmail;
		private Dranefen.GUI.GroupBox grpEmailSending;
		private Dranefen.GUI.GroupBox grpTypedAddresses;
		private Dranefen.GUI.Button btnClearTypedAddresses;
		private System.Windows.Forms.Label lblTypedAddressesCount;
		private System.Windows.Forms.Label lblTypedAddresses;
		private Dranefen.GUI.CheckBox chkFailoverToMapi;
		private Dranefen.GUI.CheckBox chkSendByCurrentMailClient;
		private System.Windows.Forms.Label lblEmailSendingDescription;
		private Dranefen.GUI.CheckBox chkShowUpdateCheckErrors;
		private System.Windows.Forms.LinkLabel lnkResetJpegQualities;
		private Dranefen.GUI.Button btnResetResizeOnSendChoice;
		private System.Windows.Forms.Label lblResetResizeOnSendChoice;
		private Dranefen.GUI.GroupBox grpFileAssociations;
		private System.Windows.Forms.Label lblFileAssociations;
		private Dranefen.GUI.Button btnFileAssociations;
		private System.Windows.Forms.Label lblAdminRightsRequired;
		private Dranefen.GUI.HostedPanel hpAppearance;
		private Dranefen.GUI.GroupBox grpBaseColor;
		private System.Windows.Forms.Label lblRed;
		private Dranefen.GUI.Panel pnlColorPreviewFrame;
		private System.Windows.Forms.Panel pnlColorPreview;
		private System.Windows.Forms.Label lblBlue;
		private System.Windows.Forms.TextBox txtHexColor;
		private System.Windows.Forms.Label lblGreen;
		private System.Windows.Forms.Label lblBaseColor;
		private System.Windows.Forms.NumericUpDown numRed;
		private Dranefen.GUI.Panel pnlBrightnessPickerFrame;
		private Dranefen.GUI.ColorPicker brightnessPicker;
		private System.Windows.Forms.NumericUpDown numGreen;
		private System.Windows.Forms.Label lblHexPrefix;
		private System.Windows.Forms.NumericUpDown numBlue;
		private System.Windows.Forms.Label lblPreview;
		private System.Windows.Forms.Label lblBrightness;
		private Dranefen.GUI.Panel pnlHuePickerFrame;
		private Dranefen.GUI.ColorPicker huePicker;
		private Dranefen.GUI.Button btnResetBaseColor;

		/// <summary>
		/// Holds the current cache measurement thread. StartThumbnailsQualityCheckThread replaces
		/// it, and both Dispose and the Disposed handler abort it.
		/// </summary>
		private Thread thumbnailsDataCalculationThread;
		/// <summary>
		/// The quality loaded when the panel was filled. The warning label compares the selected
		/// quality against it.
		/// </summary>
		private ThumbnailQuality thumbnailsQualityOnFormShow;
		/// <summary>
		/// Set once in the constructor. Most control values are loaded from it and saved back to
		/// it.
		/// </summary>
		private GlobalConfiguration configurationSource;
		/// <summary>
		/// Backing field for ParentSkinnedForm.
		/// </summary>
		private SkinnedForm parentSkinnedForm;
		#endregion
	}
}
