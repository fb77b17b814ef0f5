using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Provides container to parameters to use during image processing.
	/// </summary>
	public class ProcessParameters
	{
		/// <summary>
		/// Initializes a new object with the given parameters.
		/// </summary>
		/// <param name="originalSurfaceSize">Pass <see cref="Template.TemplateSurfaceSize"/>.</param>
		/// <param name="scalingFactor">Pass <see cref="Template.ScalingFactor"/>.</param>
		public ProcessParameters(Size originalSurfaceSize, double scalingFactor)
		{
			this.scalingFactor = scalingFactor;
			// The size is scaled once, at construction. For example, 1000 × 600 at 0.5 becomes 500
			// × 300. Fractions are truncated toward zero.
			this.scaledSurfaceSize = ScaleFactory.ScaleSize(originalSurfaceSize, scalingFactor);
		}

		/// <summary>
		/// Gets the scaling factor.
		/// </summary>
		public double ScalingFactor
		{
			get { return scalingFactor; }
		}

		/// <summary>
		/// Gets the surface size (scaled).
		/// </summary>
		public Size ScaledSurfaceSize
		{
			get { return scaledSurfaceSize; }
		}

		private double scalingFactor;
		private Size scaledSurfaceSize;
	}
}
