/*
 * Wraps a single bitmap in a settable Image property.
 */
using System.Drawing;

namespace Dranefen.GUI
{
	public sealed class ListedBitmap
	{
		Bitmap image;
		public Bitmap Image
		{
			get { return image; }
			set { image = value; }
		}
	}
}
