/*
 * Builds fixed tables of image format titles, their file extensions and the matching ImageFormat
 * values once, in the static constructor, and then answers lookups against them. The
 * extension-to-title map and the file-dialog filter string are both built by walking the formats
 * table, so that table has to be filled first. Lookups by file name compare extensions without the
 * dot and ignore case, and return 0 or an empty string when nothing matches. Lookups by title or
 * extension index the dictionaries directly, so an unknown key throws. The properties hand out the
 * live dictionaries, so every caller shares that state.
 */
namespace Dranefen.General.Imaging
{
	using System;
	using System.Drawing.Imaging;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;

	public static class Extensions
	{
		public static string[] CommonFormatExtensions;
		public static string CommonFormatExtensionsString;
		private static Dictionary<string, string[]> formats;
		private static Dictionary<string, string> extensionTitles;
		private static string filter;
		private static Dictionary<string, ImageFormat> imageFormats;
		private static Dictionary<ImageFormat, string> imageTitles;

		static Extensions()
		{
			CommonFormatExtensions = new[]
                {
                    ".png",
                    ".jpg",
                    ".jpeg",
                    ".gif",
                    ".bmp",
                };
			CommonFormatExtensionsString = "PNG, JPEG, GIF, BMP";
			// This must run before the next two calls, because both of them enumerate formats; any
			// exception thrown here fails type initialization.
			formats = CreateFormats();
			extensionTitles = CreateExtensionTitles();
			filter = CreateFilter();
			imageFormats = CreateImageFormats();
			imageTitles = CreateImageTitles();
		}

		private static Dictionary<ImageFormat, string> CreateImageTitles()
		{
			var titles = new Dictionary<ImageFormat, string>(5);
			titles.Add(ImageFormat.Jpeg, "JPEG");
			titles.Add(ImageFormat.Png, "PNG");
			titles.Add(ImageFormat.Bmp, "BMP");
			titles.Add(ImageFormat.Tiff, "TIFF");
			titles.Add(ImageFormat.Gif, "GIF");
			return titles;
		}

		private static string CreateFilter()
		{
			string result = string.Empty;
			string allPatterns = string.Empty;
			foreach (var format in formats)
			{
				string patterns;
				string list;
				patterns = string.Empty;
				list = string.Empty;
				foreach (var ext in format.Value)
				{
					// The same extensions go into two lists: a ';'-separated list of patterns and
					// a ','-separated list for display. For PNG this gives "*.png;" and "*.png,";
					// after trimming, the entry is "|PNG (*.png)|*.png".
					patterns += string.Format("*.{0};", ext);
					list += string.Format("*.{0},", ext);
				}

				allPatterns += patterns;
				// Removes the trailing separator. A format with no extensions would make Length -
				// 1 equal -1, and Remove would throw.
				patterns = patterns.Remove(patterns.Length - 1, 1);
				list = list.Remove(list.Length - 1, 1);
				result += string.Format("|{0} ({1})|{2}", format.Key, list, patterns);
			}

			allPatterns = allPatterns.Remove(allPatterns.Length - 1, 1);
			// result starts with '|', so this removes that leading bar; the format below puts a
			// bar back to split the "All" entry from the first format.
			result = result.Remove(0, 1);
			// This puts the "All Supported Images" entry first, followed by one entry per format.
			// The result has the form "All Supported Images (*.jpeg;…)|*.jpeg;…|JPEG (…)|…".
			result = string.Format("{0} ({1})|{1}|", "All Supported Images", allPatterns) + result;
			return result;
		}

		private static Dictionary<string, ImageFormat> CreateImageFormats()
		{
			var result = new Dictionary<string, ImageFormat>(5);
			result.Add("JPEG", ImageFormat.Jpeg);
			result.Add("PNG", ImageFormat.Png);
			result.Add("BMP", ImageFormat.Bmp);
			result.Add("TIFF", ImageFormat.Tiff);
			result.Add("GIF", ImageFormat.Gif);
			return result;
		}

		private static Dictionary<string, string[]> CreateFormats()
		{
			var result = new Dictionary<string, string[]>(5);
			result.Add("JPEG", new[] {"jpeg", "jpg", "jpeg;jpg"});
			result.Add("PNG", new[] {"png"});
			result.Add("BMP", new[] {"bmp", "dib", "png;rle"});
			result.Add("TIFF", new[] {"tiff", "tif"});
			result.Add("GIF", new[] {"gif"});
			return result;
		}

		private static Dictionary<string, string> CreateExtensionTitles()
		{
			string extension;
			var result = new Dictionary<string, string>();
			foreach (var format in formats)
			{
				foreach (var ext in format.Value)
				{
					extension = ext;
					// Add throws if the same extension string appears under two titles. Keys are
					// stored as written: lowercase and without a dot.
					result.Add(extension, format.Key);
				}
			}

			return result;
		}

		/// <summary>
		/// This enumerates formats in the same order as CreateFilter. That makes the result the
		/// 1-based position of the file's entry in the filter string, where 1 is the "All" entry.
		/// For example, "a.PNG" becomes "png", JPEG does not match, and PNG does, so the result is
		/// 3.
		/// </summary>
		public static int GetSupportedImagesFormatIndex(string filename)
		{
			int index;
			FileInfo file;
			try
			{
				index = 2;
				file = new FileInfo(filename);
				foreach (var format in formats)
				{
					foreach (string ext in format.Value)
					{
						var fileExt = file.Extension.ToLower();
						// Strips the leading dot. For a name with no extension, Remove throws on
						// the empty string and the catch returns 0.
						fileExt = fileExt.Remove(0, 1);
						if (ext.ToLower() == fileExt.ToLower())
						{
							return index;
						}
					}

					index++;
				}
			}
			catch
			{
				return 0;
			}

			return 0;
		}

		public static string GetSupportedImagesFormatTitle(string filename)
		{
			FileInfo file;
			string ext;
			try
			{
				file = new FileInfo(filename);
				foreach (var format in formats)
				{
					foreach (string ext2 in format.Value)
					{
						ext = file.Extension.ToLower();
						ext = ext.Remove(0, 1);
						if (ext2.ToLower() == ext.ToLower())
						{
							return format.Key;
						}
					}
				}
			}
			catch
			{
			}

			// Also reached when no extension matches or when the name has no extension.
			return string.Empty;
		}

		public static string[] GetSupportedImageFilesExtensions()
		{
			return GetSupportedImageFilesExtensions("*.", string.Empty);
		}

		public static string[] GetSupportedImageFilesExtensions(string prefix, string suffix)
		{
			string[] result;
			int count;
			// A fixed buffer that is cut down to the real count below. More than 1000 extensions
			// would throw.
			result = new string[1000];
			count = 0;
			foreach (var format in formats)
			{
				foreach (string ext in format.Value)
				{
					result[count] = string.Format("{0}{1}{2}", prefix, ext, suffix);
					count++;
				}
			}

			Array.Resize(ref result, count);
			return result;
		}

		public static string[] GetSupportedImageFilesTitles()
		{
			return GetSupportedImageFilesTitles(string.Empty, string.Empty);
		}

		public static string[] GetSupportedImageFilesTitles(string prefix,
		                                                    string suffix)
		{
			string[] result;
			int count;
			result = new string[formats.Count];
			count = 0;
			foreach (var format in formats)
			{
				result[count] = string.Format("{0}{1}{2}", prefix, format.Key, suffix);
				count++;
			}

			return result;
		}

		public static string[] GetFormatExtensionsArray(string title)
		{
			return formats[title];
		}

		public static string GetFormatExtensions(string title)
		{
			return GetFormatExtensions(title, "*.", string.Empty, "{0}",
			                                      ";");
		}

		/// <summary>
		/// The prefix and suffix wrap the whole list once, and format is applied to each extension.
		/// With the defaults, "TIFF" gives "*.tiff;tif". An unknown title throws at the indexer
		/// before the null check runs.
		/// </summary>
		public static string GetFormatExtensions(string title, string prefix,
		                                         string suffix, string format,
		                                         string separator)
		{
			string[] arr;
			string str;
			arr = formats[title];
			str = string.Empty;
			if (arr != null)
			{
				if (arr.Length > 0)
				{
					str += prefix;
					for (int i = 0; i < arr.Length; i++)
					{
						str += string.Format(format, arr[i]);
						if (i < arr.Length - 1)
						{
							str += separator;
						}
					}

					str += suffix;
				}
			}

			return str;
		}

		public static string GetDefaultExtension(ImageCodecInfo codecInfo)
		{
			// Keeps the first pattern, drops its '*' and lowercases the rest. For example,
			// "*.BMP;*.DIB" gives ".bmp", with the dot kept.
			return codecInfo.FilenameExtension.Split(new[] {';'})[0].
			       Substring(1).ToLower();
		}

		public static string GetExtensionTitles(string extension)
		{
			// The match is exact and case-sensitive against dotless lowercase keys. An unknown
			// extension throws.
			return extensionTitles[extension];
		}

		public static Dictionary<string, string[]> SupportedFormats
		{
			get { return formats; }
		}

		public static string SupportedFormatsFilter
		{
			get { return filter; }
		}

		public static Dictionary<string, ImageFormat> SupportedImageFormats
		{
			get { return imageFormats; }
		}

		public static Dictionary<ImageFormat, string> SupportedImageTitles
		{
			get { return imageTitles; }
		}
	}
}
