using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Artwork plugin step which will be started using plugin access key.
	/// </summary>
	public class KeyBasedArtworkStep : ArtworkStepBase
	{
		private string key;

		/// <summary>
		/// The key is stored as given; no check for null or empty is made here.
		/// </summary>
		public KeyBasedArtworkStep(string key, PluginParameters parameters, string title, bool autoScaleParameters)
			: base(parameters, title, autoScaleParameters)
		{
			this.key = key;
		}

		public string Key
		{
			get { return this.key; }
		}
	}
}
