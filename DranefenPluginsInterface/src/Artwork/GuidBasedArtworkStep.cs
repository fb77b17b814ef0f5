using System;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Artwork plugin step which will be started using plugin guid.
	/// </summary>
	public class GuidBasedArtworkStep : ArtworkStepBase
	{
		private Guid pluginGuid;

		/// <summary>
		/// The plugin is identified by GUID; KeyBasedArtworkStep does the same job with a string
		/// key.
		/// </summary>
		public GuidBasedArtworkStep(Guid pluginGuid, PluginParameters parameters, string title, bool autoScaleParameters)
			: base(parameters, title, autoScaleParameters)
		{
			this.pluginGuid = pluginGuid;
		}

		public Guid PluginGuid
		{
			get { return this.pluginGuid; }
		}
	}
}
