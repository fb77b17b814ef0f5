using System.Drawing;
using System.Resources;

namespace Dranefen.BoxNetServices.Properties
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.BoxNetServices.Properties.Resources.resources.
	/// </summary>
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new ResourceManager("Dranefen.BoxNetServices.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap BoxNetLogo2
		{
			get { return (Bitmap)ResourceManager.GetObject("BoxNetLogo2"); }
		}
	}
}
