using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Represents a target surface which has non-zero point of invalidation.
	/// </summary>
	public sealed class TargetSurface
	{
		/// <summary>
		/// Creates a new object that represents a target surface where it will
		/// be drawn.
		/// </summary>
		/// <param name="surface">A graphical surface to draw on.</param>
		/// <param name="drawingPoint">The point where the surface must be invalidated.</param>
		public TargetSurface(Bitmap surface, Point drawingPoint)
		{
			// The bitmap is held by reference and is not disposed of here, so its owner stays
			// responsible for its lifetime.
			this.surface = surface;
			// DrawingPoint is the offset within a larger area, which is why the class describes
			// itself as having a non-zero invalidation point.
			this.drawingPoint = drawingPoint;
		}

		/// <summary>
		/// Gets a graphical surface to draw on.
		/// </summary>
		public Bitmap Surface
		{
			get { return surface; }
		}

		/// <summary>
		/// Gets the point where the surface must be invalidated.
		/// </summary>
		public Point DrawingPoint
		{
			get { return drawingPoint; }
		}
		
		private Bitmap surface;
		private Point drawingPoint;
	}
}
