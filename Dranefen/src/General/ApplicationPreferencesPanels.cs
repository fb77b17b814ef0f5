namespace Dranefen.General
	{
	#region NameSpaces


	#endregion

	/// <summary>
	/// An enumeration representing all types of application's preferences panels.
	/// </summary>
	public enum ApplicationPreferencesPanels
		{

		#region General
		/// <summary>
		/// Represents the default panel of preferences.
		/// </summary>
		Default,

		/// <summary>
		/// Represents the general panel of preferences, where many of its elements used along the application
		/// panels during runtime.
		/// </summary>
		General,
		#endregion

		#region View
		/// <summary>
		/// Represents the view panel of preferences.
		/// </summary>
		View, 
		#endregion

		#region Edit
		/// <summary>
		/// Represents the edit panel of preferences.
		/// </summary>
		Edit,
		#endregion

		#region Create
		/// <summary>
		/// Represents the create panel of preferences.
		/// </summary>
		Create, 
		#endregion

		#region Share
		/// <summary>
		/// Represents the share panel of preferences.
		/// </summary>
		Share,
		#endregion

		#region Themes
		/// <summary>
		/// Represents the themes panel of preferences.
		/// </summary>
		Themes,
		#endregion

		#region AddOn's
		/// <summary>
		/// Represents the add-ons panel of preferences.
		/// </summary>
		AddOns, 
		#endregion

		#region Backup
		/// <summary>
		/// Represents the backup panel of preferences.
		/// </summary>
		Backup
		#endregion

		};
	}
