using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// Static class offering functionality for thumbnail creation
	/// </summary>
	public static class ThumbnailCreator
	{
		/// <summary>
		/// Creates a thumbnail of the specified image using default settings
		/// </summary>
		/// <param name="sourceImage">Image to be used for the thumbnail creation</param>
		/// <returns></returns>
		public static Bitmap FromImage(Image sourceImage)
		{
			return FromImage(sourceImage,new ThumbnailAttributes(), 0);
		}

		/// <summary>
		/// Creates a thumbnail of the specidied image using default settings
		/// </summary>
		/// <param name="sourceImage">Image to be used for the thumbnail creation</param>
		/// <param name="frame">Depends on TIF. If image is animated, frame can be picked</param>
		/// <returns>A thumbnail of the specified source image and frame size and settings</returns>
		public static Bitmap FromImage(Image sourceImage, int frame)
		{
			return FromImage(sourceImage, new ThumbnailAttributes(), frame);
		}

		/// <summary>
		/// Creates a thumbnail of the specified image using a set of specified settings
		/// </summary>
		/// <param name="sourceImage">Image to be used for the thumbnail creation</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
		public static Bitmap FromImage(Image sourceImage, ThumbnailAttributes thumbnailAttributes)
		{
			return FromImage(sourceImage, thumbnailAttributes, 0);
		}

		/// <summary>
		/// Creates a thumbnail of the specidied image and frame size using the specified settings
		/// </summary>
		/// <param name="sourceImage">Image to be used for the thumbnail creation</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
		/// <param name="frame">Depends on TIF. If image is animated, frame can be picked</param>
		/// <returns>A thumbnail of the specified source image and frame size and settings</returns>
		public static Bitmap FromImage(Image sourceImage, ThumbnailAttributes thumbnailAttributes, int frame)
		{
			// A null source yields a null thumbnail rather than an exception.
			if (sourceImage == null) return null;

			FrameDimension dimension;
			// Frame 0 keeps the active frame; a frame past the last page is ignored silently, and
			// the first frame dimension of the image is used.
			if (frame > 0)
			{
				dimension = new FrameDimension(sourceImage.FrameDimensionsList[0]);
				int frameCount = sourceImage.GetFrameCount(dimension);
				if (frame < frameCount)
					sourceImage.SelectActiveFrame(dimension, frame);
			}

			Size targetSize = thumbnailAttributes.Size;

			// A zero or negative target size yields a 1x1 bitmap instead of a division by zero
			// below.
			if (targetSize.Width <= 0 || targetSize.Height <= 0) return new Bitmap(1,1);
			Bitmap thumbnail = null;
			float knownDimension;
			float whRatio = (float)sourceImage.Width / (float)targetSize.Width;
			float hwRatio = (float)sourceImage.Height / (float)targetSize.Height;
			// With empty regions disallowed, a proportional fit shrinks the target to the image
			// aspect. Example: a 400x200 source into 128x128 gives whRatio 3.125, so height
			// becomes 64 and the result is 128x64.
			if (!thumbnailAttributes.LeaveEmptyRegions)
			{
				if (thumbnailAttributes.FitType == ThumbnailFitTypes.ProportionalFit)
				{
					if ((float)sourceImage.Width/ (float)sourceImage.Height > (float)targetSize.Width / (float)targetSize.Height)
					{
						targetSize.Height = (int)(sourceImage.Height/whRatio);
					}
					else
					{
						targetSize.Width = (int)(sourceImage.Width/hwRatio);
					}
				}
			}

			// Ratios are recomputed because the target size may have just changed.
			whRatio = (float)sourceImage.Width / (float)targetSize.Width;
			hwRatio = (float)sourceImage.Height / (float)targetSize.Height;

			// Checked again since shrinking a very wide or tall image can round one side down to
			// 0.
			if (targetSize.Width <= 0 || targetSize.Height <= 0) return new Bitmap(1,1);
			thumbnail = new Bitmap(targetSize.Width, targetSize.Height);
			// The source resolution is kept while drawing so DrawImageUnscaled places pixels one
			// to one; it is reset to 96 dpi before returning.
			// libgdiplus gives bitmaps made in memory no resolution, which SetResolution refuses.
			if (sourceImage.HorizontalResolution > 0)
				thumbnail.SetResolution(sourceImage.HorizontalResolution,sourceImage.VerticalResolution);

			Graphics g = Graphics.FromImage(thumbnail);
			g.InterpolationMode = thumbnailAttributes.InterpolationMode;
			// A null brush leaves the bitmap transparent, which patterns rely on.
			if (thumbnailAttributes.BackgroundBrush != null)
				g.FillRectangle(thumbnailAttributes.BackgroundBrush, new Rectangle(new Point(0,0), targetSize));

			int x = 0;
			int y = 0;
			ImageAttributes imgAttr = new ImageAttributes();
			// Tiling with flips stops the edge pixels from blending with the empty space outside
			// the source when scaling.
			imgAttr.SetWrapMode(WrapMode.TileFlipXY);

			if (thumbnailAttributes.UseNearestNeighborIfSmaller)
			{
				Size s = sourceImage.Size;
				// Compares against the requested size, not the adjusted target size.
				if (s.Width < thumbnailAttributes.Size.Width || sourceImage.Size.Height < thumbnailAttributes.Size.Height)
					g.InterpolationMode = InterpolationMode.NearestNeighbor;
			}
			// When sizes match the image is drawn unscaled here, and then drawn again by the fit
			// case below.
			if (sourceImage.Size == targetSize)
				g.DrawImageUnscaled(sourceImage, Point.Empty);

			switch (thumbnailAttributes.FitType)
			{
				case ThumbnailFitTypes.StretchToFit:
					g.DrawImage(sourceImage,
										  new Rectangle(new Point(0,0), targetSize),
										  0,0,sourceImage.Width,sourceImage.Height,
										  GraphicsUnit.Pixel,
										  imgAttr);
				break;

				case ThumbnailFitTypes.FitWithoutStretch:
					Rectangle cropRectangle = Rectangle.Empty;
					// Which dimension is known - width or height?
					if ((float)targetSize.Width / (float)targetSize.Height < (float)sourceImage.Width / (float)sourceImage.Height)
					{
						cropRectangle.Size = new Size(
							(int)Math.Ceiling(targetSize.Width * hwRatio),
							(int)Math.Ceiling(targetSize.Height * hwRatio));
					}
					else
					{
						cropRectangle.Size = new Size(
							(int)Math.Ceiling(targetSize.Width * whRatio),
							(int)Math.Ceiling(targetSize.Height * whRatio));
					}
					switch (thumbnailAttributes.VerticalAlignment)
					{
						case VerticalAlignmentTypes.Center:
							y = (sourceImage.Height-cropRectangle.Height)/2;
							break;
						case VerticalAlignmentTypes.Bottom:
							y = sourceImage.Height - cropRectangle.Height;
							break;
					}
					switch (thumbnailAttributes.HorizontalAlignment)
					{
						case HorizontalAlignmentTypes.Center:
							x = (sourceImage.Width-cropRectangle.Width) / 2;
							break;
						case HorizontalAlignmentTypes.Right:
							x = sourceImage.Width - cropRectangle.Width;
							break;
					}
					cropRectangle.Location = new Point(x,y);

					// The destination uses the requested size, not targetSize.
					g.DrawImage(sourceImage,
						new Rectangle(Point.Empty, thumbnailAttributes.Size),
						cropRectangle.X, cropRectangle.Y, cropRectangle.Width, cropRectangle.Height,
						GraphicsUnit.Pixel,
						imgAttr);
				break;

				case ThumbnailFitTypes.NoResize:
					// The image is placed at its own size; offsets go negative when it is larger
					// than the target, clipping it.
					switch (thumbnailAttributes.HorizontalAlignment)
					{
						case HorizontalAlignmentTypes.Center:
							x = (targetSize.Width-sourceImage.Width)/2;
							break;
						case HorizontalAlignmentTypes.Right:
							x = targetSize.Width-sourceImage.Width;
							break;
					}
					switch (thumbnailAttributes.VerticalAlignment)
					{
						case VerticalAlignmentTypes.Center:
							y = (targetSize.Height-sourceImage.Height)/2;
							break;
						case VerticalAlignmentTypes.Bottom:
							y = targetSize.Height-sourceImage.Height;
							break;
					}
					g.DrawImageUnscaled(sourceImage, new Point(x,y));
				break;

				// ProportionalFit and any other value: scales to fit inside the target keeping
				// aspect. Example: 400x200 into 128x128 gives 128x64, centered at y 32.
				default:
					Size newSize = Size.Empty;
					// Which dimension is known - width or height?
					if ((float)targetSize.Width / (float)targetSize.Height > (float)sourceImage.Width / (float)sourceImage.Height)
					{
						newSize = new Size(
							(int)Math.Ceiling(sourceImage.Width / hwRatio),
							(int)Math.Ceiling(sourceImage.Height / hwRatio));
					}
					else
					{
						newSize = new Size(
							(int)Math.Ceiling(sourceImage.Width / whRatio),
							(int)Math.Ceiling(sourceImage.Height / whRatio));
					}
					switch (thumbnailAttributes.VerticalAlignment)
					{
						case VerticalAlignmentTypes.Center:
							// Here x holds the vertical offset and y the horizontal one; they are
							// swapped back when drawPoint is built.
							x = (targetSize.Height-newSize.Height)/2;
							break;
						case VerticalAlignmentTypes.Bottom:
							x = targetSize.Height-newSize.Height;
							break;
					}
					switch (thumbnailAttributes.HorizontalAlignment)
					{
						case HorizontalAlignmentTypes.Center:
							y = (targetSize.Width-newSize.Width)/2;
							break;
						case HorizontalAlignmentTypes.Right:
							y = targetSize.Width-newSize.Width;
							break;
					}

					Point drawPoint = new Point(y,x);
					g.DrawImage(sourceImage,
											new Rectangle(drawPoint, newSize),
											0,0,sourceImage.Width,sourceImage.Height,
											GraphicsUnit.Pixel,
											imgAttr);
				break;
			}

			// Each pattern is stretched over the whole thumbnail in list order, so later patterns
			// draw on top.
			if (thumbnailAttributes.Patterns.Count > 0)
			{
				foreach (Bitmap pattern in thumbnailAttributes.Patterns)
				{
					g.DrawImage(pattern, new Rectangle(0,0,targetSize.Width, targetSize.Height),
						0,0,pattern.Width,pattern.Height, GraphicsUnit.Pixel, imgAttr);
				}
			}

			// Reset to 96 dpi so the thumbnail shows at its pixel size whatever the source
			// resolution was.
			thumbnail.SetResolution(96,96);
			return thumbnail;
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using default settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <returns>the created thumbnail image If exceptions are thrown, returns null</returns>
		public static Bitmap FromFile(string imagePath)
		{
			return FromFile(imagePath, new ThumbnailAttributes(), 0, true);
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using default settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <param name="frame">For TIF or other multipaged images. Defines which page is taken for thumbnail generation.</param>
		/// <returns>the created thumbnail image</returns>
		public static Bitmap FromFile(string imagePath, int frame)
		{
			return FromFile(imagePath, new ThumbnailAttributes(), frame, true);
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using the specified settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
		/// <returns>the created thumbnail image</returns>
		public static Bitmap FromFile(string imagePath, ThumbnailAttributes thumbnailAttributes)
		{
			return FromFile(imagePath, thumbnailAttributes, 0, true);
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using the specified settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <param name="frame">For TIF or other multipaged images. Defines which page is taken for thumbnail generation.</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
		/// <returns>the created thumbnail image</returns>
		public static Bitmap FromFile(string imagePath, ThumbnailAttributes thumbnailAttributes, int frame)
		{
			return FromFile(imagePath, thumbnailAttributes, frame, true);
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using the specified settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
		/// <param name="fast">(This argument is for internal use only). It is only used by the <see cref="ThumbnailIOHandler"/> while deserializing thumbnails</param>
		/// <returns>the created thumbnail image</returns>
		public static Bitmap FromFile(string imagePath, ThumbnailAttributes thumbnailAttributes, bool fast)
		{
			return FromFile(imagePath, thumbnailAttributes, 0, fast);
		}

		/// <summary>
		/// Creates a thumbnail of the image on the specified location using the specified settings.
		/// </summary>
		/// <param name="imagePath">path to the image</param>
		/// <param name="thumbnailAttributes">Settings specifying details of the generation process</param>
    /// <param name="frame">For TIF or other multipaged images. Defines which page is taken for thumbnail generation.</param>
		/// <param name="fast">(This argument is for internal use only). It is only used by the <see cref="ThumbnailIOHandler"/> while deserializing thumbnails</param>
		/// <returns>the created thumbnail image</returns>
		public static Bitmap FromFile(string imagePath, ThumbnailAttributes thumbnailAttributes, int frame, bool fast)
		{
			FileStream fs = null;
			Bitmap sourceImage = null;
			Bitmap thumbnail = null;
			try 
			{
				// Any failure while opening, decoding or scaling is swallowed, and the method
				// returns null.
				fs = File.OpenRead(imagePath);
        // With fast set, image data validation is skipped. The cast gives null for a non-Bitmap
        // image, which FromImage turns into a null result.
        sourceImage = Image.FromStream(fs, true, !fast) as Bitmap;
				thumbnail = ThumbnailCreator.FromImage(sourceImage, thumbnailAttributes, frame);
			}
			catch
			{
			}
			finally
			{
				// The stream must stay open until the thumbnail is drawn, because a GDI+ image
				// reads from it lazily.
				if (fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
        Dranefen.General.Memory.DisposeObject(sourceImage);
      }
      if(thumbnail != null) return thumbnail;
      return null;
    }
	}
}
