/*
 * Holds a fixed pair of horizontal and vertical resolutions; the two may differ, and neither value
 * is range-checked.
 */
namespace Dranefen.PluginsInterface.AutoDesigner
{
	public sealed class DpiSettings
	{
		private float horizontalResolution;
		private float verticalResolution;

		public DpiSettings(float horizontalResolution, float verticalResolution)
		{
			this.horizontalResolution = horizontalResolution;
			this.verticalResolution = verticalResolution;
		}

		public float HorizontalResolution
		{
			get { return this.horizontalResolution; }
		}

		public float VerticalResolution
		{
			get { return this.verticalResolution; }
		}
	}
}
