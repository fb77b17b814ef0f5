/*
 * Exposes the ResetIconBig bitmap from the embedded resources through a ResourceManager created on
 * first access and reused afterwards.
 */
using System.Drawing;
using System.Resources;

namespace Dranefen.Global
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.Global.DynamicResources.resources.
	/// </summary>
	internal sealed class DynamicResources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resources' full name, namespace
					// included, or lookups find nothing.
					resourceMan = new ResourceManager("Dranefen.Global.DynamicResources", typeof(DynamicResources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap ResetIconBig
		{
			// GetObject gives null for a missing name, and the cast passes that null through.
			get { return (Bitmap)ResourceManager.GetObject("ResetIconBig"); }
		}
	}
}
