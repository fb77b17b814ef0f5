using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Builder for geometrical operations with flipping.
	/// </summary>
	public static class FlipFactory
	{
		#region POINTS

		/// <summary>
		/// Flip point in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="point">Point to be flipped.</param>
		/// <returns>Resultant point.</returns>
		public static PointF FlipPoint(bool flipHorizontally, bool flipVertically, Size surfaceSize, PointF point)
		{
			// Mirrors across the surface edge: with width 100, x = 30 becomes 70. A flip applied
			// twice gives back the original point.
			return new PointF(flipHorizontally ? surfaceSize.Width - point.X : point.X,
				flipVertically ? surfaceSize.Height - point.Y : point.Y);
		}

		/// <summary>
		/// Flip point in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="point">Point to be flipped.</param>
		/// <returns>Resultant point.</returns>
		public static Point FlipPoint(bool flipHorizontally, bool flipVertically, Size surfaceSize, Point point)
		{
			return new Point(flipHorizontally ? surfaceSize.Width - point.X : point.X,
				flipVertically ? surfaceSize.Height - point.Y : point.Y);
		}

		/// <summary>
		/// Flip points in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="points">Points collection to be flipped.</param>
		/// <returns>Resultant collection.</returns>
		public static Point[] FlipPoints(bool flipHorizontally, bool flipVertically, Size surfaceSize, Point[] points)
		{
			// Null or empty input comes back as the same reference, while other input always gets
			// a new array, so the caller's array is never changed.
			if (points == null || points.Length == 0)
				return points;

			Point[] result = new Point[points.Length];

			for (int i = 0; i < points.Length; i++)
				result[i] = new Point(flipHorizontally ? surfaceSize.Width - points[i].X : points[i].X, flipVertically ? surfaceSize.Height - points[i].Y : points[i].Y);

			return result;
		}

		/// <summary>
		/// Flip points in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="points">Points collection to be flipped.</param>
		/// <returns>Resultant collection.</returns>
		public static PointF[] FlipPoints(bool flipHorizontally, bool flipVertically, Size surfaceSize, params PointF[] points)
		{
			if (points == null || points.Length == 0)
				return points;

			PointF[] result = new PointF[points.Length];

			for (int i = 0; i < points.Length; i++)
				result[i] = new PointF(flipHorizontally ? surfaceSize.Width - points[i].X : points[i].X, flipVertically ? surfaceSize.Height - points[i].Y : points[i].Y);

			return result;
		}

		#endregion
		
		#region RECTANGLES

		/// <summary>
		/// Flip rectangle in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="rect">Rectangle to be flipped.</param>
		/// <returns>Resultant rectangle.</returns>
		public static Rectangle FlipRectangle(bool flipHorizontally, bool flipVertically, Size surfaceSize, Rectangle rect)
		{
			// The far edge becomes the new near edge, and the size stays the same: width 100, Left
			// 10, Width 20 gives Left 70.
			return new Rectangle(flipHorizontally ? surfaceSize.Width - rect.Left - rect.Width : rect.Left,
				flipVertically ? surfaceSize.Height - rect.Top - rect.Height : rect.Top, rect.Width, rect.Height);
		}

		/// <summary>
		/// Flip rectangle in horizontal and vertical directions according to specified flags, if flag is true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="rect">Rectangle to be flipped.</param>
		/// <returns>Resultant rectangle.</returns>
		public static RectangleF FlipRectangle(bool flipHorizontally, bool flipVertically, Size surfaceSize, RectangleF rect)
		{
			return new RectangleF(flipHorizontally ? surfaceSize.Width - rect.Left - rect.Width : rect.Left,
				flipVertically ? surfaceSize.Height - rect.Top - rect.Height : rect.Top, rect.Width, rect.Height);
		}
		#endregion

		#region BITMAP

		/// <summary>
		/// Flip bitmap in horizontal and vertical directions according to specified flags, if flags are true.
		/// </summary>
		/// <param name="flipHorizontally">Flip horizontally flag.</param>
		/// <param name="flipVertically">Flip vertically flag.</param>
		/// <param name="surfaceSize">Size of surface, on which flipping should be done.</param>
		/// <param name="image">Bitmaps to be flipped.</param>
		public static void FlipBitmap(bool flipHorizontally, bool flipVertically, Size surfaceSize, Bitmap image)
		{
			// Both flips together equal a 180° rotation. A vertical flip on its own is written as
			// a 180° rotation followed by an X flip.
			if (flipHorizontally && flipVertically)
				image.RotateFlip(RotateFlipType.Rotate180FlipNone);
			else if (flipHorizontally)
				image.RotateFlip(RotateFlipType.RotateNoneFlipX);
			else if (flipVertically)
				image.RotateFlip(RotateFlipType.Rotate180FlipX);
		}

		#endregion
		
	}
}
