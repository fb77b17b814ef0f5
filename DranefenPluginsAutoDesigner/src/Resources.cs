namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// The ids, categories and titles of the calendar template's layers, and its default text.
	/// </summary>
	internal static class Resources
	{
		internal const string BackgroundLayerId = "Background";
		internal const string PhotoLayerId = "Photo";
		internal const string PhotosLayerType = "Photos";
		internal const string PhotoLayerName = "Photo";
		internal const string YearTextLayerId = "YearText";
		internal const string YearTextLayerName = "Year";
		internal const string TextsLayerType = "Texts";
		internal const string MonthLayerId = "MonthText";
		internal const string MonthLayerName = "Month";
		internal const string DefaultText = "Your text here";

		/// <summary>
		/// The descriptions of the built-in templates.
		/// </summary>
		internal static class Templates
		{
			internal const string CalendarsPopularPhotoSetTemplateTitle = "Photo Set Calendar";
			internal const string CalendarsPopularPhotoSetTemplateAuthor = "Example Studio";
			internal const string CalendarsPopularPhotoSetTemplateWeb = "www.vendor.example";
			internal const string CalendarsPopularPhotoSetTemplateType = "Calendars";
			internal const string CalendarsPopularPhotoSetTemplateCategory = "Popular";
		}
	}

	/// <summary>
	/// Texts shared by the built-in templates' layers.
	/// </summary>
	internal static class Templates_Builtin_AutoDesigner_Resources
	{
		internal const string CalendarsPopularPhotoSetTemplateText = "Click to change the text.";
	}
}
