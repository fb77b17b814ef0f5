/*
 * Gives artwork plugins default overrides: they are browsable, typed as image filters, and have no
 * preview or default parameters, while generating artwork steps throws.
 */
using System;
using System.Drawing;

namespace Dranefen.PluginsInterface.Artwork
{
	public abstract class CommonArtworkPlugin : ArtworkPluginBase
	{
		/// <summary>
		/// Throws every time, so a subclass that takes part in artwork step generation has to
		/// override it.
		/// </summary>
		public override void GenerateArtworkSteps(ArtworkStepsContainer stepsContainer, PluginParameters artworkParameters, GlobalArtworkParams globalParams)
		{
			throw new Exception("This plugin does not support Artwork Framework.");
		}

		public override Bitmap PreviewImage
		{
			get
			{
				return null;
			}
		}

		public override bool Browsable
		{
			get
			{
				return true;
			}
		}

		public override PluginParameters DefaultParameters
		{
			get
			{
				return null;
			}
		}

		public override string Type
		{
			get
			{
				return PluginTypesIdentifier.ImageFilter;
			}
		}
	}
}
