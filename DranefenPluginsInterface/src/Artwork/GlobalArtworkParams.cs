using System.Drawing;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Transfers global artwork parameters.
	/// </summary>
	public sealed class GlobalArtworkParams
	{
		/// <summary>
		/// Fixed once in the constructor; the class offers no way to change it later.
		/// </summary>
		Size sourceImageSize;
		/// <summary>
		/// The constructor takes this value as given; it is not range-checked here.
		/// </summary>
		double scalingFactor;

		/// <summary>
		/// Initializes global artwork parameters.
		/// </summary>
		/// <param name="sourceImageSize">Size of current image.</param>
		/// <param name="scalingFactor">Current image scaling factor.</param>
		public GlobalArtworkParams(Size sourceImageSize, double scalingFactor)
		{
			this.scalingFactor = scalingFactor;
			this.sourceImageSize = sourceImageSize;
		}

		/// <summary>
		/// Gets size of the current image.
		/// </summary>
		public Size SourceImageSize
		{
			get { return this.sourceImageSize; }
		}

		/// <summary>
		/// Gets current image scaling factor.
		/// </summary>
		public double ScalingFactor
		{
			get { return this.scalingFactor; }
		}
	}
}
