using System.IO;

namespace Dranefen.ImagingManagement
{
	/// <summary>
	/// A managed image shared for reading among consumers.
	/// </summary>
	public sealed class ReadOnlyManagedImage : ManagedImage
	{
		public ReadOnlyManagedImage(string imagePath, IImageConsumer consumer)
			: base(consumer, imagePath, FileAccess.Read, FileShare.Read)
		{
		}
	}
}
