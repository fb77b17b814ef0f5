/*
 * Event data for a drop, holding the dragged GraphicImage and the drop point in public, writable
 * fields.
 */
using System;
using System.Drawing;
using Dranefen.GUI;

namespace Dranefen.GUI
{
	public class ImageDropEventArgs : EventArgs 
	{
		public GraphicImage DraggedImage;
		public Point DropLocation;

		public ImageDropEventArgs(GraphicImage draggedImage, Point dropLocation) : base()
		{
			DraggedImage = draggedImage;
			DropLocation = dropLocation;
		}
	}
}
