using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Globalization;
using System.Collections;
using Microsoft.Win32;
using Dranefen.Thumbnails;
using Dranefen.GUI;
using Dranefen.General;
using Dranefen.General.Mail;
using Dranefen.Global.Mail;

namespace Dranefen.Global
{
	/// <summary>
	/// Class which handles the configuration information of the application.
	/// </summary>
	public sealed class GlobalConfiguration : Configuration
	{
		/// <summary>
		/// Indicates if the picture folders have changed.
		/// </summary>
		public static bool PictureFoldersChanged;

		/// <summary>
		/// Creates a new instance of configuration.
		/// </summary>
		public GlobalConfiguration()
			: base("Unimon.NET.Settings.xml")
		{
		}

		/// <summary>
		/// Loads the default configuration settings.
		/// </summary>
		public override void LoadDefaults()
		{
			// Check for updates at startup.
			this.Parameters.SetDefaultParameter("GlobalCheckForUpdates", true.ToString());

			// Check for non final versions at startup.
			this.Parameters.SetDefaultParameter("GlobalCheckForGlobalNonFinalVersions", true.ToString());

			// Last check for updates.
			this.Parameters.SetDefaultParameter("LastUpdateCheck", DateTime.MinValue.ToString());

			// Show update check errors.
			this.Parameters.SetDefaultParameter("ShowUpdateCheckErrors", true.ToString());

			// Days to wait till next update check.
			this.Parameters.SetDefaultParameter("DaysToWaitUpdateCheck", "7");

			// Threads option.
			this.Parameters.SetDefaultParameter("TotalProcessors", Environment.ProcessorCount.ToString());

			// First time.
			this.Parameters.SetDefaultParameter("FirstTime", true.ToString());

			// Skin base color.
			this.Parameters.SetDefaultParameter("SkinBaseColor", Color.FromArgb(20, 20, 20).ToArgb().ToString());

			// Folders order.
			this.Parameters.SetDefaultParameter("FoldersOrder", new string[] { System.Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) });

			// Thumbnails size.
			this.Parameters.SetDefaultEnumParameter("ThumbnailsSize", ThumbnailQuality.VeryHigh);

			// Use same folder for temp files.
			this.Parameters.SetDefaultParameter("UseSameFolderForTempFiles", bool.FalseString);

			// Approve exit application.
			this.Parameters.SetDefaultParameter("ApproveExitApplication", bool.FalseString);

			// Main form window state.
			this.Parameters.SetDefaultEnumParameter("MainFormWindowState", FormWindowState.Maximized);

			// Main form window width.
			this.Parameters.SetDefaultParameter("MainFormWindowWidth", "480");

			// Main form window height.
			this.Parameters.SetDefaultParameter("MainFormWindowHeight", "480");

			// Main form window location X.
			this.Parameters.SetDefaultParameter("MainFormWindowLocationX", "-1");

			// Main form window location Y.
			this.Parameters.SetDefaultParameter("MainFormWindowLocationY", "-1");

			// Don't show tips on startup.
			this.Parameters.SetDefaultParameter("DontShowTipsOnStartup", bool.FalseString);

			// Thumbnails generator cache folder.
			this.Parameters.SetDefaultParameter("ThumbnailsGeneratorCacheFolder", System.IO.Path.Combine(General.Globals.CustomLocalAppData, "ThumbnailsGeneratorCacheFolder"));

			// Print units
			this.Parameters.SetDefaultEnumParameter("PrintUnits", Units.mm);

			// Ask for JPEG quality.
			this.Parameters.SetDefaultParameter("AskForJpegQuality", bool.FalseString);

			// Default JPEG quality.
			this.Parameters.SetDefaultParameter("DefaultJPEGQuality", "90");

			// User colors.
			this.Parameters.SetDefaultParameter("UserColors", new string[0]);

			// Send anonymous usage data.
			this.Parameters.SetDefaultParameter("SendAnonymousUsageData", bool.TrueString);

			// Date to report usage.
			this.Parameters.SetDefaultParameter("DateToReportUsage", DateTime.Now.ToString(CultureInfo.InvariantCulture));

			// Usage information events.
			this.Parameters.SetDefaultParameter("UsageInformationEvents", string.Empty);

			// Usage information processes.
			this.Parameters.SetDefaultParameter("UsageInformationProcesses", string.Empty);

			// Unique ID.
			this.Parameters.SetDefaultParameter("UniqueID", string.Empty);

			// Default email account.
			this.Parameters.SetDefaultParameter("DefaultEmailAccount", string.Empty);

			// Email send method.
			this.Parameters.SetDefaultParameter("EmailSendMethod", EmailSendMethod.UseCustomSmtpServer.ToString());

			// Failover to MAPI.
			this.Parameters.SetDefaultParameter("FailoverToMapi", bool.TrueString);

			// Show upgrade now on close.
			this.Parameters.SetDefaultParameter("ShowUpgradeNowOnClose", bool.TrueString);

			// Show upgrade now on close for addons.
			this.Parameters.SetDefaultParameter("ShowUpgradeNowForAddons", bool.TrueString);

			// The recommender details are hidden by default. Name, e-mail and message start empty.
			this.Parameters.SetDefaultParameter("ShowRecommenderDetails", bool.FalseString);

			this.Parameters.SetDefaultParameter("RecommenderName", string.Empty);

			this.Parameters.SetDefaultParameter("RecommenderEmail", string.Empty);

			this.Parameters.SetDefaultParameter("RecommenderMessage", string.Empty);

			// An empty value marks that no install date has been recorded. InstallationDate fills
			// it on first read.
			this.Parameters.SetDefaultParameter("InstallationDate", string.Empty);

			// Undefined means no resize choice has been made yet.
			this.Parameters.SetDefaultParameter("ResizeOnSendChoice", Mail.CustomSizes.Undefined.ToString());

			this.Parameters.SetDefaultParameter("ShowRecommendationOnClose", bool.TrueString);

			// Stored as text and parsed by TotalApplicationLaunches without a culture argument.
			this.Parameters.SetDefaultParameter("TotalApplicationLaunches", "0");

			// DateTime.MinValue written with the current culture, which is the form LastPingTime
			// parses.
			this.Parameters.SetDefaultParameter("LastPingTime", DateTime.MinValue.ToString());
		}

		/// <summary>
		/// Static, so the session choice is shared across all configuration instances in the
		/// process.
		/// </summary>
		private static bool rememberSessionFlag = false;

		/// <summary>
		/// Creates the configuration folders.
		/// </summary>
		private void CreateConfigurationFolders()
		{
			// Set configuration directory.
			string actualRoamingAppData = General.Globals.CustomRoamingAppData;

			// This only builds the DirectoryInfo and does not create the folder on disk. The
			// result is cached by ConfigurationDirectory.
			this.configurationDirectory = new DirectoryInfo(actualRoamingAppData);
		}

		/// <summary>
		/// Creates the local configuration folders.
		/// </summary>
		private void CreateLocalConfigurationFolders()
		{
			// Set configuration directory.
			string actualLocalAppData = General.Globals.CustomLocalAppData;

			// This only builds the DirectoryInfo and is cached by LocalConfigurationDirectory. The
			// folder is not created here.
			this.localConfigurationDirectory = new DirectoryInfo(actualLocalAppData);
		}

		private DirectoryInfo configurationDirectory = null;

		/// <summary>
		/// Gets the configuration directory.
		/// </summary>
		/// <value>The configuration directory.</value>
		public DirectoryInfo ConfigurationDirectory
		{
			get
			{
				// Check if configuration directory is null.
				if (this.configurationDirectory == null)
				{
					this.CreateConfigurationFolders();
				}

				// Return the configuration directory.
				return this.configurationDirectory;
			}
		}

		private DirectoryInfo localConfigurationDirectory = null;

		/// <summary>
		/// Gets the configuration directory.
		/// </summary>
		/// <value>The configuration directory.</value>
		public DirectoryInfo LocalConfigurationDirectory
		{
			get
			{
				// Check if configuration directory is null.
				if (this.localConfigurationDirectory == null)
				{
					this.CreateLocalConfigurationFolders();
				}

				// Return the configuration directory.
				return this.localConfigurationDirectory;
			}
		}

		/// <summary>
		/// Gets or sets an boolean value which indicates if it's the first time.
		/// </summary>
		/// <value>The first time.</value>
		public bool FirstTime
		{
			get
			{
				// bool.Parse accepts the "True" and "False" text written by bool.ToString,
				// ignoring case. Any other stored text throws FormatException. The same applies to
				// every boolean property here.
				return bool.Parse(this.Parameters.GetParameter("FirstTime"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("FirstTime", value.ToString());
			}
		}
		/// <summary>
		/// Gets or sets the total threads. It's a number between 1 and 32. If the parameter valus is not between
		/// the bondaries, it will be adapted.
		/// </summary>
		/// <value>The total threads.</value>
		public int TotalThreads
		{
			get
			{
				// The getter does not clamp. The default, which comes from the processor count, is
				// returned as it is until the setter is used.
				return int.Parse(this.Parameters.GetParameter("TotalProcessors"), CultureInfo.InvariantCulture);
			}
			set
			{
				// Clamps to the range 1 to 32. For example, 0 becomes 1 and 64 becomes 32.
				int actualValue = Math.Max(Math.Min(value, 32), 1);

				this.Parameters.SetParameter("TotalProcessors", actualValue.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the skin base color.
		/// </summary>
		/// <value>The skin base color.</value>
		public Color SkinBaseColor
		{
			get
			{
				// Stored as the signed ARGB integer, so opaque colours are negative. The default
				// of 20, 20, 20 with alpha 255 is 0xFF141414, stored as -15461356.
				return Color.FromArgb(int.Parse(this.Parameters.GetParameter("SkinBaseColor"), CultureInfo.InvariantCulture));
			}
			set
			{
				this.Parameters.SetParameter("SkinBaseColor", value.ToArgb().ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the thumbnail quality.
		/// </summary>
		/// <value>The thumbnail quality.</value>
		public ThumbnailQuality ThumbnailsQuality
		{
			get
			{
				// The quality enum is stored under the key "ThumbnailsSize". Renaming the key
				// would lose values already saved.
				return this.Parameters.GetEnumParameter<ThumbnailQuality>("ThumbnailsSize");
			}
			set
			{
				bool success = this.Parameters.SetEnumParameter("ThumbnailsSize", value);
			}
		}

		/// <summary>
		/// A fixed 128 × 128 size that is not read from or written to the parameters.
		/// </summary>
		private Size thumbnailsSize = new Size(128, 128);

		/// <summary>
		/// Gets the thumbnail size.
		/// </summary>
		/// <value>The thumbnail size.</value>
		public Size ThumbnailsSize
		{
			get
			{
				return this.thumbnailsSize;
			}
		}

		/// <summary>
		/// Gets or sets the check for non final versions.
		/// </summary>
		/// <value>The check for non final versions.</value>
		public bool CheckForNonFinalVersions
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("GlobalCheckForGlobalNonFinalVersions"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("GlobalCheckForGlobalNonFinalVersions", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets an indication if the application should check for updates.
		/// </summary>
		/// <value>The check for updates.</value>
		public bool CheckForUpdates
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("GlobalCheckForUpdates"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("GlobalCheckForUpdates", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets an indication if the application should show the update check errors.
		/// </summary>
		/// <value>The show update check errors.</value>
		public bool ShowUpdateCheckErrors
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ShowUpdateCheckErrors"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ShowUpdateCheckErrors", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets an indication to use the same folder for temp file generation (both cut and RS).
		/// </summary>
		/// <value><c>true</c> if [use same folder for temp files]; otherwise, <c>false</c>.</value>
		public bool UseSameFolderForTempFiles
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("UseSameFolderForTempFiles"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("UseSameFolderForTempFiles", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets an indication which indicates if the user should approve the close operation.
		/// </summary>
		/// <value><c>true</c> if [approve exit application]; otherwise, <c>false</c>.</value>
		public bool ApproveExitApplication
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ApproveExitApplication"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ApproveExitApplication", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the state of the main form window.
		/// </summary>
		/// <value>The state of the main form window.</value>
		public FormWindowState MainFormWindowState
		{
			get
			{
				return this.Parameters.GetEnumParameter<FormWindowState>("MainFormWindowState");
			}
			set
			{
				bool success = this.Parameters.SetEnumParameter("MainFormWindowState", value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the main form window.
		/// </summary>
		/// <value>The width of the main form window.</value>
		public int MainFormWindowWidth
		{
			get
			{
				return int.Parse(this.Parameters.GetParameter("MainFormWindowWidth"), CultureInfo.InvariantCulture);
			}
			set
			{
				bool result = this.Parameters.SetParameter("MainFormWindowWidth", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the height of the main form window.
		/// </summary>
		/// <value>The height of the main form window.</value>
		public int MainFormWindowHeight
		{
			get
			{
				return int.Parse(this.Parameters.GetParameter("MainFormWindowHeight"), CultureInfo.InvariantCulture);
			}
			set
			{
				bool result = this.Parameters.SetParameter("MainFormWindowHeight", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the main form window location X.
		/// </summary>
		/// <value>The main form window location X.</value>
		public int MainFormWindowLocationX
		{
			get
			{
				return int.Parse(this.Parameters.GetParameter("MainFormWindowLocationX"), CultureInfo.InvariantCulture);
			}
			set
			{
				bool result = this.Parameters.SetParameter("MainFormWindowLocationX", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the main form window location Y.
		/// </summary>
		/// <value>The main form window location Y.</value>
		public int MainFormWindowLocationY
		{
			get
			{
				return int.Parse(this.Parameters.GetParameter("MainFormWindowLocationY"), CultureInfo.InvariantCulture);
			}
			set
			{
				bool result = this.Parameters.SetParameter("MainFormWindowLocationY", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets an indication which indicates if the application shouldn't show any tips when it starts up.
		/// </summary>
		/// <value><c>true</c> if [don't show tips on startup]; otherwise, <c>false</c>.</value>
		public bool DontShowTipsOnStartup
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("DontShowTipsOnStartup"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("DontShowTipsOnStartup", value.ToString());
			}
		}

		/// <summary>
		/// Gets the folders cache.
		/// </summary>
		/// <value>The folders cache.</value>
		public string FoldersCache
		{
			get
			{
				return this.Parameters.GetParameter("ThumbnailsGeneratorCacheFolder");
			}
		}

		/// <summary>
		/// Gets or sets the print units.
		/// </summary>
		/// <value>The print units.</value>
		public Units PrintUnits
		{
			get
			{
				return this.Parameters.GetEnumParameter<Units>("PrintUnits");
			}
			set
			{
				bool success = this.Parameters.SetEnumParameter("PrintUnits", value);
			}
		}

		/// <summary>
		/// Gets or sets an indication if the application should show the upgrade now on close.
		/// </summary>
		/// <value><c>true</c> if [show upgrade now on close]; otherwise, <c>false</c>.</value>
		public bool ShowUpgradeNowOnClose
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ShowUpgradeNowOnClose"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ShowUpgradeNowOnClose", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets an indication if the application should show the upgrade now for addons
		/// when new versions are there.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [show upgrade now for addons]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowUpgradeNowForAddons
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ShowUpgradeNowForAddons"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ShowUpgradeNowForAddons", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the JPEG quality is remembered for this session.
		/// </summary>
		public bool RememberJPEGQualityForThisSession
		{
			get
			{
				// A static field that is never persisted. It is shared by every instance and
				// starts as false in each new process.
				return rememberSessionFlag;
			}
			set
			{
				rememberSessionFlag = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the application should ask for the quality when saving JPEG (or JPEG thumbnails).
		/// </summary>
		/// <value><c>true</c> if [ask for JPEG quality]; otherwise, <c>false</c>.</value>
		public bool AskForJpegQuality
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("AskForJpegQuality"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("AskForJpegQuality", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the default JPEG quality.
		/// </summary>
		/// <value>The default JPEG quality.</value>
		public long DefaultJPEGQuality
		{
			get
			{
				return long.Parse(this.Parameters.GetParameter("DefaultJPEGQuality"), CultureInfo.InvariantCulture);
			}
			set
			{
				bool result = this.Parameters.SetParameter("DefaultJPEGQuality", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the user colors.
		/// </summary>
		/// <value>The user colors.</value>
		public List<Color> UserColors
		{
			get
			{
				// Each entry is an ARGB integer written as text. A missing parameter gives an
				// empty list.
				string[] foldersArray = this.Parameters.GetParameterValues("UserColors");

				if (foldersArray != null)
				{
					List<Color> userColors = new List<Color>(foldersArray.Length);

					for (int i = 0; i < foldersArray.Length; i++)
					{
						int value;
						// Entries that do not parse as an integer are dropped silently, so the
						// list can be shorter than the stored array.
						if (int.TryParse(foldersArray[i], out value))
						{
							userColors.Add(Color.FromArgb(value));
						}
					}

					return userColors;
				}

				return new List<Color>();
			}
			set
			{
				if (value != null)
				{
					string[] colorsArray = new string[value.Count];

					for (int i = 0; i < value.Count; i++)
					{
						// The same signed ARGB form that the getter reads back.
						colorsArray[i] = value[i].ToArgb().ToString();
					}

					this.Parameters.SetParameter("UserColors", colorsArray);
				}
				else
				{
					// Null is stored as an empty array, so the getter then returns an empty list.
					this.Parameters.SetParameter("UserColors", new string[0]);
				}
			}
		}

		/// <summary>
		/// Gets or sets an indication if the application is allowed to send anonymous usage data.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [send anonymous usage data]; otherwise, <c>false</c>.
		/// </value>
		public bool SendAnonymousUsageData
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("SendAnonymousUsageData"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("SendAnonymousUsageData", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the date to report usage.
		/// </summary>
		/// <value>The date to report usage.</value>
		public string DateToReportUsage
		{
			get
			{
				return this.Parameters.GetParameter("DateToReportUsage");
			}
			set
			{
				bool result = this.Parameters.SetParameter("DateToReportUsage", value);
			}
		}

		/// <summary>
		/// Gets or sets the usage information processes. It's a comma-separated list of the processes that have
		/// ran in the current period.
		/// </summary>
		/// <value>The usage information processes.</value>
		public string UsageInformationProcesses
		{
			get
			{
				return this.Parameters.GetParameter("UsageInformationProcesses");
			}
			set
			{
				bool result = this.Parameters.SetParameter("UsageInformationProcesses", value);
			}
		}

		/// <summary>
		/// Gets or sets the usage information events. It's a comma-separated list of the events that have
		/// ran in the current period.
		/// </summary>
		/// <value>The usage information events.</value>
		public string UsageInformationEvents
		{
			get
			{
				return this.Parameters.GetParameter("UsageInformationEvents");
			}
			set
			{
				bool result = this.Parameters.SetParameter("UsageInformationEvents", value);
			}
		}

		/// <summary>
		/// Gets the unique ID.
		/// </summary>
		/// <value>The unique ID.</value>
		public string UniqueID
		{
			get
			{
				string uniqueId = this.Parameters.GetParameter("UniqueID");

				// The ID is created on first read when none is stored. After that it stays the
				// same until RegenerateUniqueID replaces it.
				if (string.IsNullOrEmpty(uniqueId))
				{
					this.RegenerateUniqueID();
				}

				return this.Parameters.GetParameter("UniqueID");
			}
		}

		/// <summary>
		/// Regenerates the unique ID.
		/// </summary>
		public void RegenerateUniqueID()
		{
			bool result = this.Parameters.SetParameter("UniqueID", GenerateUniqueID());
		}

		/// <summary>
		/// Generates an unique ID.
		/// </summary>
		/// <returns></returns>
		private static string GenerateUniqueID()
		{
			// The "N" format gives 32 hexadecimal digits with no hyphens or braces.
			return Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets or sets a value indicating if the application will show the recommender details.
		/// </summary>
		/// <value><c>true</c> if [show recommender details]; otherwise, <c>false</c>.</value>
		public bool ShowRecommenderDetails
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ShowRecommenderDetails"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ShowRecommenderDetails", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the name of the recommender.
		/// </summary>
		/// <value>The name of the recommender.</value>
		public string RecommenderName
		{
			get
			{
				return this.Parameters.GetParameter("RecommenderName");
			}
			set
			{
				bool result = this.Parameters.SetParameter("RecommenderName", value);
			}
		}

		/// <summary>
		/// Gets or sets the recommender email.
		/// </summary>
		/// <value>The recommender email.</value>
		public string RecommenderEmail
		{
			get
			{
				return this.Parameters.GetParameter("RecommenderEmail");
			}
			set
			{
				bool result = this.Parameters.SetParameter("RecommenderEmail", value);
			}
		}

		/// <summary>
		/// Gets or sets the recommender message.
		/// </summary>
		/// <value>The recommender message.</value>
		public string RecommenderMessage
		{
			get
			{
				return this.Parameters.GetParameter("RecommenderMessage");
			}
			set
			{
				bool result = this.Parameters.SetParameter("RecommenderMessage", value);
			}
		}


		/// <summary>
		/// Gets or sets a value indicating if the application should failover to MAPI if SMTP fails.
		/// </summary>
		/// <value><c>true</c> if [failover to mapi]; otherwise, <c>false</c>.</value>
		public bool FailoverToMapi
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("FailoverToMapi"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("FailoverToMapi", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the email send method.
		/// </summary>
		/// <value>The email send method.</value>
		public EmailSendMethod EmailSendMethod
		{
			get
			{
				return this.Parameters.GetEnumParameter<EmailSendMethod>("EmailSendMethod");
			}
			set
			{
				bool success = this.Parameters.SetEnumParameter("EmailSendMethod", value);
			}
		}

		/// <summary>
		/// Gets or sets the email account.
		/// </summary>
		/// <value>The email account.</value>
		public SmtpAccount DefaultEmailAccount
		{
			get
			{
				string defaultEmailAccount = this.Parameters.GetParameter("DefaultEmailAccount");

				// Returns null when no name is stored or when the stored name no longer matches
				// any account.
				if (!string.IsNullOrEmpty(defaultEmailAccount))
				{
					if (this.EmailSettings.Accounts.ContainsName(defaultEmailAccount))
					{
						return this.EmailSettings.Accounts[defaultEmailAccount];
					}
				}
				return null;
			}
			set
			{
				if (value != null)
				{
					// A name is stored only if the account exists in EmailSettings at the time of
					// setting. A null value or an unknown account clears the stored name.
					if (this.EmailSettings.Accounts.ContainsName(value.AccountName))
					{
						this.Parameters.SetParameter("DefaultEmailAccount", value.AccountName);
						return;
					}
				}
				this.Parameters.SetParameter("DefaultEmailAccount", string.Empty);
			}
		}

		/// <summary>
		/// Gets the email config filename.
		/// </summary>
		/// <returns></returns>
		public static string GetEmailConfigFilename()
		{
			string result = Path.Combine(General.Globals.CustomRoamingAppData, "UnimonEmailSettings.xml");

			return result;
		}

		private TypedAddresses typedAddresses = null;

		/// <summary>
		/// Gets the typed addresses.
		/// </summary>
		/// <value>The typed addresses.</value>
		public TypedAddresses TypedAddresses
		{
			get
			{
				if (this.typedAddresses == null)
				{
					// A missing or unreadable file gives an empty collection. Nothing is written
					// back to disk here.
					bool success = false;
					string filename = GetTypedAddressesFilename();
					if (File.Exists(filename))
					{
						try
						{
							this.typedAddresses = TypedAddresses.Load(filename);
							success = true;
						}
						catch
						{
						}
					}
					if (!success)
					{
						this.typedAddresses = new TypedAddresses();
					}
				}
				return this.typedAddresses;
			}
		}

		/// <summary>
		/// Gets the typed addresses filename.
		/// </summary>
		/// <returns></returns>
		public static string GetTypedAddressesFilename()
		{
			string result = Path.Combine(General.Globals.CustomRoamingAppData, "TypedAddresses.bin");

			return result;
		}

		/// <summary>
		/// Updates the typed addresses.
		/// </summary>
		/// <param name="recipients">The recipients.</param>
		public static void UpdateTypedAddresses(ICollection<RecipientData> recipients)
		{
			if (recipients != null)
			{
				// Goes through the shared application configuration, not a particular instance,
				// because this method is static.
				TypedAddresses typedAddresses = MainApplication.Configuration.TypedAddresses;

				foreach (RecipientData recipient in recipients)
				{
					// Addresses already present are skipped, so each address is kept once. A null
					// collection does nothing.
					if (typedAddresses.Contains(recipient.Address))
					{
						continue;
					}

					typedAddresses.Add(recipient.Address);
				}
			}
		}

		private SmtpSettings emailSettings = null;

		/// <summary>
		/// Gets the email settings.
		/// </summary>
		/// <value>The email settings.</value>
		public SmtpSettings EmailSettings
		{
			get
			{
				if (this.emailSettings == null)
				{
					bool success = false;
					string filename = GetEmailConfigFilename();
					if (File.Exists(filename))
					{
						try
						{
							this.emailSettings = SmtpSettings.Load(filename, true);
							success = true;
						}
						catch
						{
						}
					}

					// A missing or unreadable settings file gives empty settings. The remembered
					// default account is then cleared, because no account name can match.
					if (!success)
					{
						this.emailSettings = new SmtpSettings();
						// emailSettings is assigned before this call. Setting null also skips the
						// lookup in EmailSettings, so this does not re-enter the getter.
						this.DefaultEmailAccount = null;
					}
				}
				return this.emailSettings;
			}
		}

		/// <summary>
		/// Gets or sets the days to wait  till next update check.
		/// </summary>
		/// <value>The days to wait  till next update check.</value>
		public int DaysToWaitTillNextUpdateCheck
		{
			get
			{
				return int.Parse(this.Parameters.GetParameter("DaysToWaitUpdateCheck"), CultureInfo.InvariantCulture);
			}
			set
			{
				// Written with the invariant culture. The default is "7" days.
				bool result = this.Parameters.SetParameter("DaysToWaitUpdateCheck", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets or sets the last update check date.
		/// </summary>
		/// <value>The last update check.</value>
		public DateTime LastUpdateCheck
		{
			get
			{
				DateTime result = DateTime.MinValue;

				// If the text does not parse, TryParse leaves result at DateTime.MinValue, so the
				// next update check is treated as overdue.
				DateTime.TryParse(this.Parameters.GetParameter("LastUpdateCheck"), CultureInfo.InvariantCulture, DateTimeStyles.None, out result);

				return result;
			}
			set
			{
				// Written with the invariant culture so the getter above can read it back on any
				// locale.
				bool success = this.Parameters.SetParameter("LastUpdateCheck", value.ToString(CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// Gets the configuration panel.
		/// </summary>
		/// <value>The configuration panel.</value>
		public override ConfigurationPanel ConfigurationPanel
		{
			get
			{
				// A new panel is created on every access, so callers should keep the instance they
				// use.
				return new GlobalConfigurationPanel(this);
			}
		}

		private bool actualInstallationDateChecked = false;

		private DateTime actualInstallationDate = DateTime.MinValue;

		/// <summary>
		/// Gets the installation date.
		/// </summary>
		/// <value>The installation date.</value>
		public DateTime InstallationDate
		{
			get
			{
				if (this.actualInstallationDateChecked)
				{
					return this.actualInstallationDate;
				}

				// The flag is set before the stored value is read. If parsing fails, every later
				// call on this instance returns DateTime.MinValue without trying again.
				this.actualInstallationDateChecked = true;

				string installationDateString = this.Parameters.GetParameter("InstallationDate");

				// An empty value means no date has been recorded yet. The date is then taken from
				// the registry once and stored, so later launches read the stored value and not
				// the registry.
				if (string.IsNullOrEmpty(installationDateString))
				{
					// First install.
					this.actualInstallationDate = this.GetInstallDate();

					// ToBinary keeps the ticks and the DateTime kind as one number, so the value
					// comes back exactly no matter what the culture is. A failed registry read
					// stores DateTime.MinValue, and that stored value is then used from then on.
					this.Parameters.SetParameter("InstallationDate", this.actualInstallationDate.ToBinary().ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					// Reverses the ToBinary encoding written on first install.
					this.actualInstallationDate = DateTime.FromBinary(long.Parse(installationDateString));
				}

				return this.actualInstallationDate;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is in trial mode.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is in trial mode; otherwise, <c>false</c>.
		/// </value>
		public bool InTrialMode
		{
			get
			{
				DateTime now = DateTime.Now;

				// The trial holds only while the install date is not in the future and at least
				// one day is left. When the install date is DateTime.MinValue, the days left are a
				// large negative number, so this is false.
				return this.InstallationDate <= now && this.DaysLeftForTrial >= 1;
			}
		}

		/// <summary>
		/// Gets the days left for trial.
		/// </summary>
		/// <value>The days left for trial.</value>
		public int DaysLeftForTrial
		{
			get
			{
				// Only calendar dates count, and the time of day is ignored. If the install was
				// recorded on day D at 23:00, a check on D+13 gives 14 − 13 = 1 day left and a
				// check on D+14 gives 0.
				return this.InstallationDate.Date.AddDays(14).Subtract(DateTime.Now.Date).Days;
			}
		}

		/// <summary>
		/// Gets the install date.
		/// </summary>
		/// <returns></returns>
		private DateTime GetInstallDate()
		{
			try
			{
				// Any failure in this block returns DateTime.MinValue. That includes a missing
				// key, a missing or non-string value, a value that is too short, a field that does
				// not parse, or an invalid date.
				RegistryKey rk = MainApplication.GetActiveVersionKey();

				string installDate = rk.GetValue("InstallDate") as string;

				string finalValue = string.Empty;
				for (int i = 0; i < installDate.Length; i++)
				{
					// Each character is shifted down by the code of '1' before the fields are
					// read. The offsets below apply to the shifted text.
					finalValue += (char)(installDate[i] - '1');
				}

				// Fixed character positions. A value shorter than 51 characters after shifting
				// throws and falls into the catch.
				int day = int.Parse(finalValue.Substring(8, 2));
				int month = int.Parse(finalValue.Substring(13, 2));
				int year = int.Parse(finalValue.Substring(20, 4));

				int hour = int.Parse(finalValue.Substring(30, 2));
				int minute = int.Parse(finalValue.Substring(39, 2));
				int second = int.Parse(finalValue.Substring(49, 2));

				return new DateTime(year, month, day, hour, minute, second);
			}
			catch
			{
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Gets or sets the resize on send choice.
		/// </summary>
		/// <value>The resize on send choice.</value>
		public Mail.CustomSizes ResizeOnSendChoice
		{
			get
			{
				// The enum is read back from the "ResizeOnSendChoice" key, which LoadDefaults sets
				// to Undefined.
				return this.Parameters.GetEnumParameter<Global.Mail.CustomSizes>("ResizeOnSendChoice");
			}
			set
			{
				// Stored under the enum's name through SetEnumParameter, while the default above
				// is written as the enum's ToString text.
				bool success = this.Parameters.SetEnumParameter("ResizeOnSendChoice", value);
			}
		}

		/// <summary>
		/// Gets or sets the show recommendation on close.
		/// </summary>
		/// <value>The show recommendation on close.</value>
		public bool ShowRecommendationOnClose
		{
			get
			{
				return bool.Parse(this.Parameters.GetParameter("ShowRecommendationOnClose"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("ShowRecommendationOnClose", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the total application launches.
		/// </summary>
		/// <value>The total application launches.</value>
		public int TotalApplicationLaunches
		{
			get
			{
				// Throws FormatException if the stored text is not an integer. The default is "0".
				return int.Parse(this.Parameters.GetParameter("TotalApplicationLaunches"));
			}
			set
			{
				// Written with the current culture, which is what the getter parses.
				bool result = this.Parameters.SetParameter("TotalApplicationLaunches", value.ToString());
			}
		}

		/// <summary>
		/// Gets or sets the last ping time.
		/// </summary>
		/// <value>The last ping time.</value>
		public DateTime LastPingTime
		{
			get
			{
				// Read and written with the current culture, like the default set in LoadDefaults.
				// A change of system locale between runs can make this throw.
				return DateTime.Parse(this.Parameters.GetParameter("LastPingTime"));
			}
			set
			{
				bool result = this.Parameters.SetParameter("LastPingTime", value.ToString());
			}
		}
	}
}
