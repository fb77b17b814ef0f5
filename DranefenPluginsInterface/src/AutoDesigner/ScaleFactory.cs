using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Provides static scaling methods. All scaling calculations 
	/// use the <see cref="double"/> type.
	/// </summary>
	public static class ScaleFactory
	{
		/// <summary>
		/// Scales a rectangle (its location and size).
		/// </summary>
		/// <param name="rect">The original rectangle to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		public static Rectangle ScaleRectangle(Rectangle rect, double scalingFactor)
		{
			// Each component is truncated on its own. For example, X 3 and Width 3 at 0.5 give 1
			// and 1, so the right edge moves from 6 to 2 rather than 3.
			return new Rectangle((int)(rect.X * scalingFactor), (int)(rect.Y * scalingFactor),
				(int)(rect.Width * scalingFactor), (int)(rect.Height * scalingFactor));
		}

		/// <summary>
		/// Scales a rectangle (its location and size).
		/// </summary>
		/// <param name="rect">The original rectangle to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		public static RectangleF ScaleRectangle(RectangleF rect, double scalingFactor)
		{
			// Arithmetic is done in double, then narrowed to float, which can lose precision for
			// large coordinates.
			return new RectangleF((float)(rect.X * scalingFactor), (float)(rect.Y * scalingFactor),
				(float)(rect.Width * scalingFactor), (float)(rect.Height * scalingFactor));
		}

		/// <summary>
		/// Scales a point.
		/// </summary>
		/// <param name="p">The original point to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		/// <returns>The scaled point.</returns>
		public static Point ScalePoint(Point p, double scalingFactor)
		{
			// The cast truncates toward zero, so -1.5 becomes -1 and 1.5 becomes 1, which is not
			// symmetric around the origin.
			return new Point((int)(p.X * scalingFactor), (int)(p.Y * scalingFactor));
		}

		/// <summary>
		/// Scales a point.
		/// </summary>
		/// <param name="p">The original point to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		/// <returns>The scaled point.</returns>
		public static PointF ScalePoint(PointF p, double scalingFactor)
		{
			return new PointF((float)(p.X * scalingFactor), (float)(p.Y * scalingFactor));
		}

		/// <summary>
		/// Scales an array of points.
		/// </summary>
		/// <param name="points">The original point array to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		/// <returns>The scaled points.</returns>
		public static Point[] ScalePoints(Point[] points, double scalingFactor)
		{
			// A null or empty array is returned as the same reference, not a copy.
			if (points == null || points.Length == 0)
				return points;

			// Non-empty input always gets a fresh array, so the caller's points are never changed.
			Point[] newPoints = new Point[points.Length];
			for (int i = 0; i < points.Length; ++i)
				newPoints[i] = ScalePoint(points[i], scalingFactor);

			return newPoints;
		}

		/// <summary>
		/// Scales an array of points.
		/// </summary>
		/// <param name="points">The original point array to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		/// <returns>The scaled points.</returns>
		public static PointF[] ScalePoints(PointF[] points, double scalingFactor)
		{
			if (points == null || points.Length == 0)
				return points;

			// The same rules apply as in the integer overload: a new array, with each point scaled
			// through ScalePoint.
			PointF[] newPoints = new PointF[points.Length];
			for (int i = 0; i < points.Length; ++i)
				newPoints[i] = ScalePoint(points[i], scalingFactor);
			return newPoints;
		}

		/// <summary>
		/// Scales a size.
		/// </summary>
		/// <param name="size">The original size to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		public static Size ScaleSize(Size size, double scalingFactor)
		{
			// The result is truncated. For example, a width of 99 at 0.5 becomes 49, and a factor
			// of 0 gives an empty size.
			return new Size((int)(size.Width * scalingFactor), (int)(size.Height * scalingFactor));
		}

		/// <summary>
		/// Scales a size.
		/// </summary>
		/// <param name="size">The original size to scale.</param>
		/// <param name="scalingFactor">The scaling factor to use.</param>
		public static SizeF ScaleSize(SizeF size, double scalingFactor)
		{
			return new SizeF((float)(size.Width * scalingFactor), (float)(size.Height * scalingFactor));
		}
	}
}
