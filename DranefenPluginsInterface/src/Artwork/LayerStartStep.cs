/*
 * Marks the start of a layer block and keeps the surface the new layer copies from.
 */
namespace Dranefen.PluginsInterface.Artwork
{
	public class LayerStartStep
	{
		private InputSurface copyFrom;

		public LayerStartStep(InputSurface copyFrom)
		{
			this.copyFrom = copyFrom;
		}

		public InputSurface CopyFrom
		{
			get { return this.copyFrom; }
		}
	}
}
