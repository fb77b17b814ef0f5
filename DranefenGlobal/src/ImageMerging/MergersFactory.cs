using System;
using System.Drawing.Imaging;

namespace Dranefen.Global.ImageMerging
{
	/// <summary>
	/// This class will return the default ImageMerger for the ImageFormats supported by One. Currently One supports TIFF only.
	/// </summary>
	public static class MergersFactory
	{
		private static IImageMerger tiffMerger;

		private static IImageMerger[] mergers;

		/// <summary>
		/// Gets the default IImageMerger for the specified image format.
		/// </summary>
		/// <param name="format">The format that you want an image merger for.</param>
		/// <returns>A IImageMerger for the specified image format.</returns>
		public static IImageMerger FromFormat(ImageFormat format)
		{
			if (format == System.Drawing.Imaging.ImageFormat.Tiff)
			{
				// Created once and cached, so every caller shares this one instance and its open
				// file; two merges must not run at the same time.
				if (tiffMerger == null)
					tiffMerger = new TiffMerger();

				return tiffMerger;
			}

			throw new ArgumentException("The specified image format is not supported.");
		}

		/// <summary>
		/// Gets the default IImageMerger for the specified file extension.
		/// </summary>
		/// <param name="extension">The file extension that you want an image merger for.</param>
		/// <returns>A IImageMerger for the specified file extension.</returns>
		public static IImageMerger FromExtension(string extension)
		{
			GetAll();
			for (int i = 0; i < mergers.Length; i++)
			{
				// Extensions is a single string such as "*.tiff;*.tif", so this is a substring test
				// and ".tif" also matches.
				if (mergers[i].Extensions.Contains(extension))
					return mergers[i];
			}
			throw new ArgumentException("The specified image format is not supported.");
		}

		public static IImageMerger[] GetAll()
		{
			if (mergers == null)
			{
				mergers = new IImageMerger[] {
					FromFormat(System.Drawing.Imaging.ImageFormat.Tiff)
				};
			}
			return mergers;
		}
	}
}
