namespace Dranefen.GUI
{
	/// <summary>
	/// Texts of the library. The resource texts are not part of the project: each text is its
	/// resource name.
	/// </summary>
	internal static class Strings
	{
		internal const string ApplyThisSettingsToAllImages = nameof(ApplyThisSettingsToAllImages);
		internal const string DesignTime = nameof(DesignTime);
		internal const string Failure = nameof(Failure);
		internal const string GeneratingPreview = nameof(GeneratingPreview);
		internal const string GeneratingPreviews = nameof(GeneratingPreviews);
		internal const string Loading_Failed_No_Data_Returned = nameof(Loading_Failed_No_Data_Returned);
		internal const string NoPreviewsInCollectionOnPrintPreviewDialog = nameof(NoPreviewsInCollectionOnPrintPreviewDialog);
		internal const string Pages = nameof(Pages);
		internal const string PleaseLoadImagesFirst = nameof(PleaseLoadImagesFirst);
		internal const string Preview = nameof(Preview);
		internal const string PreviewsGenerated = nameof(PreviewsGenerated);
		internal const string SelectionOfPagesMessage = nameof(SelectionOfPagesMessage);
		internal const string UnableToPaintImage = nameof(UnableToPaintImage);
		internal const string Warning = nameof(Warning);

		// Hidden names (XML tags of the folder cache): each is its own resource name.
		internal const string _000154 = nameof(_000154);
		internal const string _000155 = nameof(_000155);
		internal const string _000156 = nameof(_000156);
		internal const string _000157 = nameof(_000157);
		internal const string _000158 = nameof(_000158);
		internal const string _000159 = nameof(_000159);
		internal const string _000160 = nameof(_000160);
		internal const string _000161 = nameof(_000161);
		internal const string _000162 = nameof(_000162);
	}
}
