/*
 * Event data that pairs a GraphicImage with a mouse location; the location goes to the base
 * constructor.
 */
using System.Drawing;
using Dranefen.GUI;

namespace Dranefen.GUI
{
	public class ImageContextEventArgs : ContextEventArgs
	{
		private GraphicImage _image;

		public ImageContextEventArgs(GraphicImage image, Point mouseLocation) : base(mouseLocation)
		{
			_image = image;
		}

		public GraphicImage Image
		{
			get {return _image;}
		}
	}
}
