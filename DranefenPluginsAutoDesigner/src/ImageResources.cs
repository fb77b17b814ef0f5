using System.Drawing;
using System.Resources;

namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// A strongly-typed resource class for the template previews of
	/// Dranefen.Plugins.AutoDesigner.ImageResources.resources.
	/// </summary>
	internal sealed class ImageResources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new ResourceManager("Dranefen.Plugins.AutoDesigner.ImageResources", typeof(ImageResources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// The preview of the calendar template.
		/// </summary>
		internal static Bitmap _2051AF1A_696A_46f6_9262_A9672BC5C72F_preview
		{
			get { return (Bitmap)ResourceManager.GetObject("_2051AF1A_696A_46f6_9262_A9672BC5C72F_preview"); }
		}
	}
}
