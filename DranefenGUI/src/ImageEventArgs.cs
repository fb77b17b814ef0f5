/*
 * Event data carrying one GraphicImage, set at construction and exposed through the get-only Image
 * property.
 */
using System;

namespace Dranefen.GUI
{
	public class ImageEventArgs : EventArgs
	{
		private GraphicImage _image;

		public ImageEventArgs(GraphicImage image) : base()
		{
			_image = image;
		}

		public GraphicImage Image
		{
			get {return _image;}
		}
	}
}
