namespace Dranefen.Global
{
	/// <summary>
	/// Разделы справки
	/// </summary>
	public enum ApplicationHelpTopics 
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Introduction
		/// </summary>
		Introduction = 1,

		#region Main

		/// <summary>
		/// View
		/// </summary>
		View = 2,

		/// <summary>
		/// Edit
		/// </summary>
		Edit = 3,

		/// <summary>
		/// Create
		/// </summary>
		Create = 4,

		/// <summary>
		/// Share
		/// </summary>
		Share = 5,

		#endregion

		#region Edit

		/// <summary>
		/// EditFiltersArtwork
		/// </summary>
		EditFiltersArtwork = 6,

		/// <summary>
		/// EditMeta
		/// </summary>
		EditMeta = 7,

		/// <summary>
		/// EditHistory
		/// </summary>
		EditHistory = 8,

		/// <summary>
		/// EditCanvasResize
		/// </summary>
		EditCanvasResize = 9,

		/// <summary>
		/// EditCanvasRotate
		/// </summary>
		EditCanvasRotate = 10,

		/// <summary>
		/// EditCanvasCrop
		/// </summary>
		EditCanvasCrop = 11,

		#endregion

		#region Share

		/// <summary>
		/// ShareConnectToAccount
		/// </summary>
		ShareConnectToAccount = 12,

		/// <summary>
		/// ShareExploreCategories
		/// </summary>
		ShareExploreCategories = 13,

		/// <summary>
		/// ShareShowDetails
		/// </summary>
		ShareShowDetails = 14,

		/// <summary>
		/// ShareSearchDatabase
		/// </summary>
		ShareSearchDatabase = 15,

		#endregion

		#region Create

		/// <summary>
		/// CreateStartProject
		/// </summary>
		CreateStartProject = 16,

		/// <summary>
		/// CreateManagePages
		/// </summary>
		CreateManagePages = 17,

		/// <summary>
		/// CreateManageLayers
		/// </summary>
		CreateManageLayers = 18,

		/// <summary>
		/// CreatePreviewPanel
		/// </summary>
		CreatePreviewPanel = 19,

		#endregion

		#region View

		/// <summary>
		/// ViewLocal
		/// </summary>
		ViewLocal = 20,

		/// <summary>
		/// ViewAlbums
		/// </summary>
		ViewAlbums = 21,

		/// <summary>
		/// ViewSearch
		/// </summary>
		ViewSearch = 22,

		/// <summary>
		/// ViewShowroom
		/// </summary>
		ViewShowroom = 23,

		/// <summary>
		/// ViewImageViewer
		/// </summary>
		ViewImageViewer = 24,

		/// <summary>
		/// ViewSlideshow
		/// </summary>
		ViewSlideshow = 25,

		#endregion

		/// <summary>
		/// ApplicationPreferences
		/// </summary>
		ApplicationPreferences = 26
	}
}
