/*
 * Event data carrying a rendered bitmap and its title, both stored as given and returned
 * unchanged.
 */
using System;
using System.Drawing;

namespace VisionsAlbumCreator
{
	public sealed class RenderedImageEventArgs :
		EventArgs
	{

		private Bitmap image;

		private string title;

		public RenderedImageEventArgs(Bitmap image, string title)
		{
			this.image = image;
			this.title = title;
		}

		public Bitmap GetImage()
		{
			return image;
		}

		public string GetTitle()
		{
			return title;
		}
	}
}
