/*
 * Records the blending parameters and target that close a layer block;
 * ArtworkStepsContainer.EndLayerBlock creates it after a matching LayerStartStep.
 */
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.Artwork
{
	public class LayerEndStep
	{
		private BlendingParameters blendParams;
		private BelndingTargets target;

		public LayerEndStep(BlendingParameters blendParams, BelndingTargets target)
		{
			this.blendParams = blendParams;
			this.target = target;
		}

		public BlendingParameters BlendParams
		{
			get { return this.blendParams; }
		}

		public BelndingTargets Target
		{
			get { return this.target; }
		}
	}
}
