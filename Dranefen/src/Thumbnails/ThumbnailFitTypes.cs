namespace Dranefen.Thumbnails
	{
	/// <summary>
	/// How an image is fitted into a thumbnail; the types ThumbnailCreator has no branch of its
	/// own for are fitted proportionally.
	/// </summary>
	public enum ThumbnailFitTypes
		{
		ProportionalFit,

		StretchToFit,

		FitWithoutStretch,

		NoResize,

		Fit,

		CropToFit,

		ClipCenter,

		Full,

		Inscribe,

		ExifThumbnailOrLazyResize,

		FitInsideFrame,

		ConstrainedToFill,

		FitByMinLength
		}
	}
