using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// Specifies how thumbnails will be created
	/// </summary>
	public sealed class ThumbnailAttributes
	{
		/// <summary>
		/// The size of the generated thumbnail
		/// </summary>
		public Size Size = new Size(128, 128);

		/// <summary>
		/// Specifies the fit type of the generated thumbnail
		/// </summary>
		public ThumbnailFitTypes FitType = ThumbnailFitTypes.ProportionalFit;

		/// <summary>
		/// Specifies the way how the thumbnail matches the specified size of the bitmap. This has effect if the ThumbnailFitType
		/// value requires so
		/// </summary>
		public VerticalAlignmentTypes VerticalAlignment = VerticalAlignmentTypes.Center;

		/// <summary>
		/// Specifies the way how the thumbnail matches the specified size of the bitmap. This has effect if the ThumbnailFitType
		/// value requires so
		/// </summary>
		public HorizontalAlignmentTypes HorizontalAlignment = HorizontalAlignmentTypes.Center;

		/// <summary>
		/// The background brush
		/// </summary>
		public Brush BackgroundBrush = new SolidBrush(Color.White);

		/// <summary>
		/// Fetermines whether the generated thumbnail using FitType of StretchToFit will use the NearestNeighbor interpolation
		/// in in case the generated size is less than the source image
		/// </summary>
		public bool UseNearestNeighborIfSmaller = false;

		/// <summary>
		/// The interpolation mode that will be assigned to the Graphics object. (GDI+)
		/// </summary>
		public InterpolationMode InterpolationMode = InterpolationMode.High;

		/// <summary>
		/// A collection of patterns that will be drawn on the thumbnails that are created using these attributes
		/// </summary>
		public BitmapCollection Patterns = new BitmapCollection();

		/// <summary>
		/// If ThumbnailFitType &lt;> StretchToFit, this setting will determine the wether empty regions will be left there. If set to false and 
		/// ThumbnailFitType is ProportionalFit, then the size will be recalculated. If set to false and  ThumbnailFitType is FitWithoutStretch,
		/// then the remaining empty regions will be filled with BackgroundBrush.
		/// </summary>
		public bool LeaveEmptyRegions = true;

		/// <summary>
		/// Initializes the thumbnail attributes with default ctr. values
		/// </summary>
		public ThumbnailAttributes()
		{
		}

		/// <summary>
		/// Initializes the thumbnail attributes with the specified size and fitsettings
		/// </summary>
		public ThumbnailAttributes(Size size, ThumbnailFitTypes fitType)
		{
			this.Size = size;
			this.FitType = fitType;
		}

		/// <summary>
		/// Paths of patterns added from files, kept so the same file is not added twice.
		/// </summary>
		private string[] patternPaths = new string[0];
		public void FastAddPattern(string patternPath)
		{
			// A fresh default attribute set is used for the pattern; its size and brush are
			// overwritten in the overload.
			var attrs = new ThumbnailAttributes();
			 FastAddPattern(patternPath, attrs);
		}

		/// <summary>
		/// Adds a pattern wit specific settings. This is a fast process, bacause the pattern bitmap is assumed ot be the exact size
		/// that it will be drawn on the other thumbnails. BGbrush will not be taken into consideration
		/// </summary>
		public void FastAddPattern(string patternPath, ThumbnailAttributes patternAttributes)
		{
			// A path already added is ignored, so repeated calls with one file add one pattern.
			if (Array.IndexOf(this.patternPaths, patternPath) >= 0)
				return;
			// The pattern is rendered at this thumbnail's size so it can be drawn over it without
			// rescaling, and with no background so transparent areas stay clear.
			patternAttributes.Size = this.Size;
			patternAttributes.BackgroundBrush = null;
			// The array grows by one per new path, so each add copies it; fine for a handful of
			// patterns.
			Array.Resize(ref this.patternPaths, this.patternPaths.Length+1);
			patternPaths[this.patternPaths.Length-1] = patternPath;
			// FromFile returns null when the file can't be read, and that null is still added to
			// Patterns.
			this.Patterns.Add(ThumbnailCreator.FromFile(patternPath, patternAttributes));
		}

		/// <summary>
		/// Adds a bitmap pattern wit default settings. This is a fast process, bacause the pattern bitmap is assumed ot be the exact size
		/// that it will be drawn on the other thumbnails
		/// </summary>
		public void FastAddPattern(Bitmap patternBitmap)
		{
			var attrs = new ThumbnailAttributes();
			FastAddPattern(patternBitmap, attrs);
		}

		/// <summary>
		/// Adds a bitmap pattern wit specific settings. This is a fast process, bacause the pattern bitmap is assumed ot be the exact size
		/// that it will be drawn on the other thumbnails. BGbrush will not be taken into consideration
		/// </summary>
		public void FastAddPattern(Bitmap patternBitmap, ThumbnailAttributes patternAttributes)
		{
			// Bitmap patterns are not checked for duplicates, unlike path patterns.
			patternAttributes.Size = this.Size;
			patternAttributes.BackgroundBrush = null;
			this.Patterns.Add(ThumbnailCreator.FromImage(patternBitmap, patternAttributes));
		}

		public void ClearPatterns()
		{
			// The bitmaps are removed but not disposed.
			this.Patterns.Clear();
			// Resetting the path list lets the same files be added again after clearing.
			this.patternPaths = new string[0];
		}
	}
}
