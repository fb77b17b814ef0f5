using System.Drawing;
using System.Drawing.Imaging;


namespace Dranefen.ImagingManagement
{
	/// <summary>
	/// A managed image that owns its image and permits modification of its content
	/// </summary>
	public sealed class ReadWriteManagedImage : ManagedImage 
	{
		public ReadWriteManagedImage(string imagePath, IImageConsumer consumer)
			: base(consumer, imagePath, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read)
		{
		}

		/// <summary>
		/// Overriden to release the image of the first registered consumer (through TryReleaseImage and Release)
		/// when more than one consumer is registered, before registering a new consumer.
		/// </summary>
		/// <param name="consumer">Consumer to register with the object. Must implement IImageConsumer</param>
		public override void Attach(IImageConsumer consumer)
		{
			// With more than one consumer registered, the first one is asked to give up the image
			// and is released before the new one joins, so at most two stay attached.
			if (this.Consumers.Count > 1)
			{
				this.Consumers[0].TryReleaseImage(false);
				Release(this.Consumers[0], true, false);
			}
			base.Attach (consumer);
		}

		/// <summary>
		/// Sets the content of the owned image to a raw bitmap
		/// </summary>
		public void Update(Bitmap newImage)
		{
			// Replaces the content of the owned image; the bitmap passed in goes to LoadFromBitmap
			// as it stands.
			LoadFromBitmap(newImage);
		}


	}
}
