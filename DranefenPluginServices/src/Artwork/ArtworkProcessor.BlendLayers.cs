using System.Drawing;
using Dranefen.Imaging;

namespace Dranefen.PluginServices.Artwork
{
	public sealed partial class ArtworkProcessor
	{
		/// <summary>
		/// Blends the source layer onto the target one region at a time, reporting
		/// LayerBlendingProgress before each region.
		/// </summary>
		private void BlendLayers(Bitmap source, Bitmap target, Rectangle[] bounds, BlendingParameters blendParams)
		{
			totalSteps = bounds.Length;
			currentStepCounter = 0;
			foreach (Rectangle bound in bounds)
			{
				OnIncrementFilterThreadsCounter(this);
				ImageBlender.Blend(source, target, new Rectangle[] { bound }, blendParams);
			}
		}
	}
}
