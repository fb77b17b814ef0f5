namespace Dranefen.BoxNetServices
{
	#region Enumeration definition

	/// <summary>
	/// Permissies voor het Box.NET account
	/// </summary>
	public enum BoxNetPermissions
	{
		/// <summary>
		/// Geen of geen geldige permissie
		/// </summary>
		None = 0,
		/// <summary>
		/// Download
		/// </summary>
		Download = 1,
		/// <summary>
		/// Delete
		/// </summary>
		Delete = 2,
		/// <summary>
		/// Rename
		/// </summary>
		Rename = 4,
		/// <summary>
		/// Share
		/// </summary>
		Share = 8,
		/// <summary>
		/// Upload
		/// </summary>
		Upload = 16,
		/// <summary>
		/// View
		/// </summary>
		View = 32
	}

	public enum UploadMode
	{
		/// <summary>
		/// Later members take implicit values, so Overwrite is 1 and NewCopy is 2; inserting a
		/// member shifts any stored or exchanged numbers.
		/// </summary>
		Upload = 0,
		Overwrite,
		NewCopy
	}

	public enum BackupFolderNameStyle
	{
		Normal = 0,
		/// <summary>
		/// Implicitly 1.
		/// </summary>
		Extended
	}

	#endregion
}
