using System;
using System.Collections;
using System.Collections.Generic;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Container for artwork steps.
	/// </summary>
	public class ArtworkStepsContainer : IEnumerable
	{
		/// <summary>
		/// The list mixes plugin steps with LayerStartStep, LayerEndStep and SwitchActiveLayer
		/// objects, so whoever enumerates it has to check each item's type.
		/// </summary>
		private ArrayList steps = new ArrayList();
		/// <summary>
		/// Layer blocks cannot nest: at most one block is open at any time.
		/// </summary>
		private bool layerBlockOpen = false;

		#region CTORS

		/// <summary>
		/// Empty constructor.
		/// </summary>
		public ArtworkStepsContainer()
		{
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Adds artwork step to the container.
		/// </summary>
		/// <param name="step">Instance of the step to add to the container.</param>
		public void AddStep(ArtworkStepBase step)
		{
			// Plain steps are never checked against the block state, so they can be added inside
			// an open block or outside one.
			steps.Add(step);
		}

		/// <summary>
		/// Adds LayerStartStep to the container.
		/// </summary>
		/// <param name="copyFrom">Source of image data for the new rendering layer.</param>
		public void BeginLayerBlock(InputSurface copyFrom)
		{
			// If a second block is opened, the exception fires before anything changes, so the
			// container is left as it was.
			if (layerBlockOpen)
				throw new Exception("Attempt to open two layer block at once.");

			layerBlockOpen = true;
			steps.Add(new LayerStartStep(copyFrom));
		}

		/// <summary>
		/// Adds LayerEndStep to the container.
		/// </summary>
		/// <param name="blendParams">Blending parameters for two layers.</param>
		public void EndLayerBlock(BlendingParameters blendParams)
		{
			// Without an explicit target, blending goes to BelndingTargets.CurrentImage.
			this.EndLayerBlock(blendParams, BelndingTargets.CurrentImage);
		}

		/// <summary>
		/// Adds LayerEndStep to the container.
		/// </summary>
		/// <param name="blendParams">Blending parameters for two layers.</param>
		/// <param name="target">Specifies target image for blending two layers.</param>
		public void EndLayerBlock(BlendingParameters blendParams, BelndingTargets target)
		{
			// If the close is rejected, no LayerEndStep is added, so start and end steps always
			// come in pairs.
			if (!layerBlockOpen)
				throw new Exception("Attempt to close layer block, which was not opened.");

			layerBlockOpen = false;
			steps.Add(new LayerEndStep(blendParams, target));
		}

		/// <summary>
		/// Adds SwitchActiveLayer to the container.
		/// </summary>
		public void SwitchActiveLayer()
		{
			// This step is added no matter whether a layer block is open.
			steps.Add(new SwitchActiveLayer());
		}

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Checks whether all step blocks are closed (completed).
		/// </summary>
		public bool ArtworkValid
		{
			// True only when every started layer block has been closed; an empty container also
			// counts as valid.
			get { return !layerBlockOpen; }
		}

		/// <summary>
		/// Gets amount of steps in the container.
		/// </summary>
		public int Count
		{
			get { return steps.Count; }
		}

		#endregion

		#region INTERFACE: IEnumerable

		/// <summary>
		/// Gets generic enumerator to enumerate through artwork steps container.
		/// </summary>
		/// <returns>Generates enumerator.</returns>
		public IEnumerator GetEnumerator()
		{
			return steps.GetEnumerator();
		}

		#endregion
	}
}
