/*
 * Holds the parameters, title and auto-scale flag shared by every artwork step; subclasses add how
 * the step's plugin is found, and no values change after construction.
 */
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Abstract class that is base for all artwork steps.
	/// </summary>
	public abstract class ArtworkStepBase
	{
		private PluginParameters parameters;
		private string title;
		private bool autoScaleParameters;

		/// <summary>
		/// Stores the arguments as given, with no null checks.
		/// </summary>
		public ArtworkStepBase(PluginParameters parameters, string title, bool autoScaleParameters)
		{
			this.autoScaleParameters = autoScaleParameters;
			this.parameters = parameters;
			this.title = title;
		}

		public PluginParameters Parameters
		{
			get { return parameters; }
		}

		public string Title
		{
			get { return title; }
		}

		public bool AutoScaleParameters
		{
			get { return autoScaleParameters; }
		}
	}
}
