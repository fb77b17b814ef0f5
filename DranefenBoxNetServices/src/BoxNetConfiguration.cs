using System;
using System.Globalization;
using Dranefen.General;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Settings of the online backup: the signed-in account and where and how the backup folders
	/// are made. Its page in the preferences is <see cref="BoxNetConfigurationPanel"/>.
	/// </summary>
	public sealed class BoxNetConfiguration : Configuration
	{
		private const string CurrentAuthKeyParameter = "CurrentAuthKey";
		private const string CurrentAccountTitleParameter = "CurrentAccountTitle";
		private const string VisionsBackupRootParameter = "VisionsBackupRoot";
		private const string BackupFolderNameStyleParameter = "BackupFolderNameStyle";

		private static BoxNetConfiguration instance;

		/// <summary>
		/// The configuration of the program, loaded on first use.
		/// </summary>
		public static BoxNetConfiguration Instance
		{
			get
			{
				if (instance == null)
					instance = new BoxNetConfiguration();
				return instance;
			}
		}

		public override void LoadDefaults()
		{
			Parameters.SetDefaultParameter(CurrentAuthKeyParameter, string.Empty);
			Parameters.SetDefaultParameter(CurrentAccountTitleParameter, string.Empty);
			Parameters.SetDefaultParameter(VisionsBackupRootParameter, "Visions Backup");
			Parameters.SetDefaultEnumParameter(BackupFolderNameStyleParameter, BackupFolderNameStyle.Normal);
		}

		public override ConfigurationPanel ConfigurationPanel
		{
			get
			{
				return new BoxNetConfigurationPanel(this);
			}
		}

		/// <summary>
		/// Auth token of the signed-in account; empty when no account is stored.
		/// </summary>
		public string CurrentAuthKey
		{
			get { return Parameters.GetParameter(CurrentAuthKeyParameter); }
			set { Parameters.SetParameter(CurrentAuthKeyParameter, value ?? string.Empty); }
		}

		/// <summary>
		/// Name shown for the signed-in account.
		/// </summary>
		public string CurrentAccountTitle
		{
			get { return Parameters.GetParameter(CurrentAccountTitleParameter); }
			set { Parameters.SetParameter(CurrentAccountTitleParameter, value ?? string.Empty); }
		}

		/// <summary>
		/// Name of the folder, under the account's root, that holds the backups.
		/// </summary>
		public string VisionsBackupRoot
		{
			get { return Parameters.GetParameter(VisionsBackupRootParameter); }
			set { Parameters.SetParameter(VisionsBackupRootParameter, value); }
		}

		/// <summary>
		/// How the folder of each backup is named (see <see cref="FormatName"/>).
		/// </summary>
		public BackupFolderNameStyle BackupFolderNameStyle
		{
			get { return Parameters.GetEnumParameter<BackupFolderNameStyle>(BackupFolderNameStyleParameter); }
			set { Parameters.SetEnumParameter(BackupFolderNameStyleParameter, value); }
		}

		/// <summary>
		/// The folder name of a backup made at the given time: "2008-01-17" (Normal), or the
		/// folder path "2008/01/17", a folder for each year with its months and days under it
		/// (Extended).
		/// </summary>
		public string FormatName(BackupFolderNameStyle style, DateTime date)
		{
			if (style == BackupFolderNameStyle.Extended)
				return date.ToString("yyyy'/'MM'/'dd", CultureInfo.InvariantCulture);
			return date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
	}
}
