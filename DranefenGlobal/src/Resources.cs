/*
 * Exposes four bitmaps, the logo and three device images, from embedded resources through a single
 * ResourceManager created on first access and reused by each property.
 */
using System.Drawing;
using System.Resources;

namespace Dranefen.Global
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.Global.Resources.resources.
	/// </summary>
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must equal the embedded resources' full name including
					// namespace; a mismatch makes each lookup fail.
					resourceMan = new ResourceManager("Dranefen.Global.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// The resource name is matched by string, so renaming a resource without changing this
		/// literal breaks the property.
		/// </summary>
		internal static Bitmap Logo
		{
			get { return (Bitmap)ResourceManager.GetObject("Logo"); }
		}

		internal static Bitmap PhotosDevice
		{
			get { return (Bitmap)ResourceManager.GetObject("PhotosDevice"); }
		}

		internal static Bitmap MusicDevice
		{
			get { return (Bitmap)ResourceManager.GetObject("MusicDevice"); }
		}

		internal static Bitmap VideoDevice
		{
			get { return (Bitmap)ResourceManager.GetObject("VideoDevice"); }
		}
	}
}
