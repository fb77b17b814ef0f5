/*
 * Lazily builds one ResourceManager for the embedded Dranefen.Properties.Resources set and exposes
 * each image in it as a Bitmap property that looks up its key by a string equal to the property
 * name.
 */
using System.Drawing;
using System.Resources;

namespace Dranefen.Properties
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.Properties.Resources.resources.
	/// </summary>
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resource name, or the first lookup
					// throws MissingManifestResourceException.
					resourceMan = new ResourceManager("Dranefen.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap AspectRatioChain
		{
			// GetObject returns null for an unknown key, and a value that is not a Bitmap makes
			// the cast throw.
			get { return (Bitmap)ResourceManager.GetObject("AspectRatioChain"); }
		}

		internal static Bitmap ButtonCancel
		{
			get { return (Bitmap)ResourceManager.GetObject("ButtonCancel"); }
		}

		internal static Bitmap ButtonOk
		{
			get { return (Bitmap)ResourceManager.GetObject("ButtonOk"); }
		}

		internal static Bitmap Transparency
		{
			get { return (Bitmap)ResourceManager.GetObject("Transparency"); }
		}

		internal static Bitmap padded_add
		{
			get { return (Bitmap)ResourceManager.GetObject("padded_add"); }
		}

		internal static Bitmap padded_del
		{
			get { return (Bitmap)ResourceManager.GetObject("padded_del"); }
		}

		internal static Bitmap padded_save
		{
			get { return (Bitmap)ResourceManager.GetObject("padded_save"); }
		}

		internal static Bitmap updater
		{
			get { return (Bitmap)ResourceManager.GetObject("updater"); }
		}
	}
}
