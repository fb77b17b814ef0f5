/*
 * Holds an array of listed bitmaps as a designer component, exposing the array itself and its
 * length as Count.
 */
using System;
using System.ComponentModel;

namespace Dranefen.GUI
{
	public sealed class ImagesList: Component
	{
		ListedBitmap[] images = new ListedBitmap[0];

		public ImagesList()
		{
		}

		public ListedBitmap[] Images
		{
			get
			{
				return images;
			}
			set
			{
				images = value;
			}
		}

		public Int32 Count
		{
			get
			{
				return images.Length;
			}
		}

		/// <summary>
		/// Clears each slot and then drops the array without disposing any bitmap, so Count must
		/// not be read after disposal.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing)
			{
				if (images != null)
				{
					for (Int32 i = 0; i < images.Length; i++)
						images[i] = null;
				}
				images = null;
			}
			base.Dispose(disposing);
		}
	}
}
