using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// A CollectionBase of Bitmaps
	/// </summary>
	public sealed class BitmapCollection : System.Collections.CollectionBase, IDisposable
	{
		/// <summary>
		/// Gets or sets a Bitmap at a specified index
		/// </summary>
		public Bitmap this[int index] 
		{
			// The cast throws if the stored item is not a Bitmap.
			get { return (Bitmap)this.List[index]; }
			set { this.List[index] = value; }
		}

		/// <summary>
		/// Adds a Bitmap to the end of the collection
		/// </summary>
		public void Add(Bitmap bitmap) {this.List.Add(bitmap);}

		/// <summary>
		/// Removes a Bitmap from the collection
		/// </summary>
		public void Remove(Bitmap bitmap) {this.List.Remove(bitmap);}

		/// <summary>
		/// Disposes Bitmaps in this collection
		/// </summary>
		public void Dispose()
		{
			// Disposes every stored bitmap but leaves them in the list, so the collection must not
			// be used for drawing afterwards.
			Bitmap b = null;
			foreach(object o in this)
			{
				b = (Bitmap)o;
				// Null entries are allowed in the list and are skipped.
				if (b != null)
					b.Dispose();
			}
		}
	}
}
