/*
 * Gives the update wizard its image from the assembly's embedded resources, through one resource
 * manager built on first access and reused afterwards.
 */
using System.Drawing;
using System.Resources;

namespace Dranefen.Update.Properties
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.Update.Properties.Resources.resources.
	/// </summary>
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resource's name, or lookups fail.
					resourceMan = new ResourceManager("Dranefen.Update.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap updater
		{
			// Returns null when no "updater" resource exists.
			get { return (Bitmap)ResourceManager.GetObject("updater"); }
		}
	}
}
