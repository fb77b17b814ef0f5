using System.Drawing;

namespace Dranefen.PluginsInterface.Artwork
{
	/// <summary>
	/// Base for artwork effects, which are made of steps: filters applied through their plugins,
	/// and layer blocks that are blended back onto the image.
	/// </summary>
	public abstract class ArtworkPluginBase : ParameterizedPluginBase
	{
		public ArtworkPluginBase()
		{
		}
		public ArtworkPluginBase(PluginConfiguration configuration) : base(configuration)
		{
		}
		/// <summary>
		/// Adds the effect's steps to the container, in the order they run.
		/// </summary>
		public abstract void GenerateArtworkSteps(ArtworkStepsContainer stepsContainer, PluginParameters artworkParameters, GlobalArtworkParams globalParams);
		public abstract Bitmap PreviewImage { get; }
	}
}
