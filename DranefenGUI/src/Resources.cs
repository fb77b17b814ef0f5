using System.Drawing;
using System.Resources;

namespace Dranefen.GUI
{
	/// <summary>
	/// A strongly-typed resource class for the images of Dranefen.GUI.Resources.resources.
	/// </summary>
	internal sealed class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new ResourceManager("Dranefen.GUI.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static Bitmap Search_Close_Button
		{
			get { return (Bitmap)ResourceManager.GetObject("Search_Close_Button"); }
		}

		internal static Bitmap Zoom_Actual
		{
			get { return (Bitmap)ResourceManager.GetObject("Zoom_Actual"); }
		}

		internal static Bitmap Zoom_Fit
		{
			get { return (Bitmap)ResourceManager.GetObject("Zoom_Fit"); }
		}

		internal static Bitmap Zoom_In
		{
			get { return (Bitmap)ResourceManager.GetObject("Zoom_In"); }
		}

		internal static Bitmap Zoom_Out
		{
			get { return (Bitmap)ResourceManager.GetObject("Zoom_Out"); }
		}

		internal static Bitmap downtri()
		{
			return (Bitmap)ResourceManager.GetObject("downtri");
		}

		/// <summary>
		/// The folder of the skin data in the skin set: a skin is found under this name, "/" and
		/// the control's name.
		/// </summary>
		internal static string SkinData
		{
			get { return "Skin_Data"; }
		}
	}
}
