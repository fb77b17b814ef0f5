/*
 * Loads an image from a file, stream or existing bitmap, edits it in place, and writes it back out
 * with refreshed EXIF metadata. Loading keeps the source stream open in m_OpenedBitmap, because a
 * GDI+ image read from a stream needs that stream for its lifetime. Editing calls either change
 * m_Bitmap in place or swap in a new bitmap. Each save first writes the current width, height,
 * embedded thumbnail and software tag into the bitmap's properties, then encodes it. Multi-frame
 * output follows the GDI+ sequence of Save, SaveAdd per frame, then a Flush.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Dranefen.Thumbnails;

namespace Dranefen.Imaging
{
	public class ImageEditor : IDisposable
	{
		private bool validateImageData;
		/// <summary>
		/// Set by the filename loader only; the stream and bitmap loaders leave it as it was.
		/// </summary>
		protected string m_SourceFilename;
		protected ImageFormat m_OriginalFormat;
		protected bool m_ReadOnly = false;
		protected Bitmap m_Bitmap;
		/// <summary>
		/// Stream backing m_Bitmap; it is closed when a new image is loaded or on Dispose.
		/// </summary>
		protected Stream m_OpenedBitmap;

		public ImageEditor(){}
		public ImageEditor(string filename, bool validateImageData, bool readOnly){ LoadImage(filename, validateImageData, readOnly); }
		public ImageEditor(string filename, bool validateImageData){ LoadImage(filename, validateImageData); }
		public ImageEditor(string filename){ LoadImage(filename); }
		public ImageEditor(Bitmap bitmap){ LoadImage(bitmap); }
		public ImageEditor(Stream bitmapStream){ LoadImage(bitmapStream); }
		
		#region Loading
		public void LoadImage(Stream bitmapStream)
		{
			LoadImage(bitmapStream, true, false);
		}
		
		public void LoadImage(string filename)
		{
			LoadImage(filename, true, false);
		}
		
		public void LoadImage(string filename, bool validateImageData)
		{
			LoadImage(filename, validateImageData, false);
		}
		
		public void LoadImage(string filename, bool validateImageData, bool readOnly)
		{
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();

			this.validateImageData = validateImageData;
			m_SourceFilename = filename;
			// FileShare.Read lets other readers open the file while it stays locked here against
			// writers; readOnly only picks the access mode requested.
			m_OpenedBitmap = new FileStream(filename, FileMode.Open, readOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.Read);
			m_Bitmap = Image.FromStream(m_OpenedBitmap, false, validateImageData) as Bitmap;
			// RawFormat is recorded now because bitmaps made later by Resize or Crop no longer
			// report the source format.
			m_OriginalFormat = m_Bitmap.RawFormat;
			m_ReadOnly = readOnly;
		}
		
		public void LoadImage(Stream bitmapStream, bool validateImageData, bool readOnly)
		{
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();

			// The caller's stream is adopted and will be closed by this editor on the next load or
			// Dispose.
			m_OpenedBitmap = bitmapStream;
			m_Bitmap = (Bitmap)Bitmap.FromStream(m_OpenedBitmap, false, validateImageData);
			m_OriginalFormat = m_Bitmap.RawFormat;
			m_ReadOnly = readOnly;
		}
		
		public void LoadImage(Bitmap bitmap)
		{
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();

			m_Bitmap = bitmap;
			m_OriginalFormat = bitmap.RawFormat;
		}
		#endregion
	
		#region Save
		/// <summary>
		/// Uses the format recorded at load, so a resized or cropped bitmap still saves in its
		/// source format.
		/// </summary>
		public void SaveImage(Stream stream)
		{
			SaveImage(stream, m_OriginalFormat);
		}
	
		public void SaveImage(Stream stream, ImageFormat format)
		{
			SaveImage(stream, format, (EncoderParameters)null);
		}
	
		public void SaveImage(Stream stream, ImageFormat format, EncoderParameters parameters)
		{
			SaveImage(stream, null, format, parameters);
		}

		public void SaveImage(Stream stream, Bitmap[] additionalFrames, ImageFormat format, EncoderParameters parameters)
		{
			// If no codec matches the format, JPEG is used.
			ImageCodecInfo im = ImagingHelpers.GetCodecFromFormat(format);
			if(im == null)
				im = ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg);
			SaveImage(stream, additionalFrames, im, parameters);
		}
		public void SaveImage(Stream stream, Bitmap[] additionalFrames, ImageCodecInfo codecInfo, EncoderParameters parameters)
		{
			if(m_Bitmap == null)
				throw new FileLoadException("Image is not loaded yet");
			if(stream == null)
				throw new ArgumentNullException("Stream is not specified");
		
			// Both a null array and an empty array mean a plain single-frame save.
			bool saveAddSupported = additionalFrames != null && additionalFrames.Length > 0;

			//Updating exif info
			SaveExifValue(EXIFIDCodes.ExifImageWidth, m_Bitmap.Width);
			SaveExifValue(EXIFIDCodes.ExifImageHeight, m_Bitmap.Height);

			// Metadata is refreshed before encoding so the written file carries the current size,
			// thumbnail and software tag.
			SaveThumb();
			SaveSoftwareVersion();
			
			//Saving with added frame support
			if(saveAddSupported)
				CreateSaveAddParameters(ref parameters);

			// With MultiFrame in the parameters this call writes the first frame and leaves the
			// encoder open for SaveAdd.
			m_Bitmap.Save(stream, codecInfo, parameters);

			//Adding additional frames
			if(saveAddSupported)
			{
				EncoderParameters ep = new EncoderParameters(1);
				// FrameDimensionPage makes each SaveAdd append a new page after the frames already
				// written.
				ep.Param = new EncoderParameter[] { new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage) };
			
				foreach(Image image in additionalFrames)
					m_Bitmap.SaveAdd(image, ep);
			
				// The Flush flag finishes the multi-frame file; the frames added above are not
				// complete in the output until this runs.
				ep.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
				m_Bitmap.SaveAdd(ep);
			}
		}
	
		public void SaveImage(string filename)
		{
			// Unlike the stream overload, this takes the bitmap's current RawFormat rather than
			// the format recorded at load.
			SaveImage(filename, m_Bitmap.RawFormat);
		}

		public void SaveImage(string filename, ImageFormat format)
		{
			SaveImage(filename, format, (EncoderParameters)null);
		}
		
		public void SaveImage(string filename, ImageFormat format, EncoderParameters parameters)
		{
			SaveImage(filename, format, true, parameters);
		}
		
		public void SaveImage(string filename, ImageFormat format, bool autoExtension, EncoderParameters parameters)
		{
			SaveImage(filename, null, format, autoExtension, parameters);
		}
		
		public void SaveImage(string filename, ImageCodecInfo codecInfo, bool autoExtension, EncoderParameters parameters)
		{
			SaveImage(filename, null, codecInfo, autoExtension, parameters);
		}
		
		public void SaveImage(string filename, Bitmap[] additionalFrames, ImageFormat format, bool autoExtension, EncoderParameters parameters)
		{
			// Codec lookup falls back in order: the given format, then the filename's extension,
			// then JPEG.
			ImageCodecInfo im = ImagingHelpers.GetCodecFromFormat(format);
			if(im == null)
				im = ImagingHelpers.GetCodecFromFilename(filename);
			if(im == null)
				im = ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg);
			
			SaveImage(filename, additionalFrames, im, autoExtension, parameters);
		}
		
		public void SaveImage(string filename, Bitmap[] additionalFrames, ImageCodecInfo codecInfo, bool autoExtension, EncoderParameters parameters)
		{
			if(m_Bitmap == null)
				throw new FileLoadException("Image is not loaded yet");
			if(filename == null)
				throw new ArgumentNullException("Filename is not specified");
		
			bool saveAddSupported = additionalFrames != null && additionalFrames.Length > 0;
			string filenameToSave = filename;

			FileStream fs = null;
			try
			{
				//Updating exif info
				SaveExifValue(EXIFIDCodes.ExifImageWidth, m_Bitmap.Width);
				SaveExifValue(EXIFIDCodes.ExifImageHeight, m_Bitmap.Height);

				SaveThumb();
				SaveSoftwareVersion();

				//Has to add extension
				if(autoExtension)
				{
					// FilenameExtension is a semicolon list of masks such as "*.JPG;*.JPEG"; the
					// first mask "*.JPG" becomes ".jpg", so "photo.png" is saved as "photo.jpg".
					string autoEx = codecInfo.FilenameExtension.Split(';')[0];		//get the extension mask
					filenameToSave = Path.ChangeExtension(filenameToSave, autoEx.Replace("*", String.Empty).ToLower());
				}

				// FileMode.Create truncates an existing file at the target path.
				fs = new FileStream(filenameToSave, FileMode.Create, FileAccess.Write, FileShare.Read);

				//Saving with added frame support
				if(saveAddSupported)
					CreateSaveAddParameters(ref parameters);
				
				m_Bitmap.Save(fs, codecInfo, parameters);

				//Adding additional frames
				if(saveAddSupported)
				{
					EncoderParameters ep = new EncoderParameters(1);
					ep.Param = new EncoderParameter[] { new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage) };
			
					foreach(Bitmap image in additionalFrames)
						m_Bitmap.SaveAdd(image, ep);
			
					ep.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
					m_Bitmap.SaveAdd(ep);
				}

				// Clearing fs after closing it means the finally block closes the stream only when
				// an exception left it open.
				fs.Close();
				fs = null;
			}
			finally
			{
				if(fs != null)
					fs.Close();
				fs = null;
			}
		}
		
		/// <summary>
		/// Copies any caller parameters into an array one longer and appends the MultiFrame save
		/// flag; two parameters in give three out. A null argument is replaced with a new one-slot
		/// EncoderParameters that receives the array.
		/// </summary>
		private void CreateSaveAddParameters(ref EncoderParameters parameters)
		{
			int originalLength = parameters != null ? parameters.Param.Length : 0;
			EncoderParameter[] newParameters = new EncoderParameter[originalLength + 1];
			
			for(int i = 0; i < originalLength; i++)
				newParameters[i] = parameters.Param[i];

			newParameters[originalLength] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
			
			if(parameters == null)
				parameters = new EncoderParameters(1);
			parameters.Param = newParameters;
		}

		/// <summary>
		/// Writes an integer EXIF tag as a four-byte LONG (type 4) in BitConverter byte order.
		/// GetPropertyItem throws when the tag is absent, so the inner catch leaves pi null and a
		/// new item is made. Any other failure is swallowed, so saving goes on without the tag.
		/// </summary>
		private void SaveExifValue(EXIFIDCodes c, int newValue)
		{
			PropertyItem pi = null;
			byte[] b = BitConverter.GetBytes(newValue);

			try
			{
				pi = null;
				try{pi = m_Bitmap.GetPropertyItem((int)c);}
				catch{}

				if(pi == null)
					pi = ExifEditor.CreatePropertyItem(4, (int)c, b.Length, b);
				else
				{
					pi.Value = b;
					pi.Len = b.Length;
				}

				m_Bitmap.SetPropertyItem(pi);
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Sets the EXIF software tag as an ASCII item (type 2), reusing the existing item when
		/// there is one; failures are ignored as in SaveExifValue.
		/// </summary>
		private void SaveSoftwareVersion()
		{
			PropertyItem pi = null;
			byte[] b = null;
			
			try
			{
				b = System.Text.Encoding.ASCII.GetBytes("Dranefen.Imaging 2.0");
				
				pi = null;
				try{pi = m_Bitmap.GetPropertyItem((int)EXIFIDCodes.ExifSoftwareUsed);}
				catch{}

				if(pi == null)
					pi = ExifEditor.CreatePropertyItem(2, (int)EXIFIDCodes.ExifSoftwareUsed, b.Length, b);
				else
				{
					pi.Value = b;
					pi.Len = b.Length;
				}

				m_Bitmap.SetPropertyItem(pi);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Rebuilds the embedded EXIF thumbnail from the current image. The old thumbnail's bytes
		/// are decoded only to learn its size, and a proportional fit of the full image at that
		/// size is JPEG-encoded back into the same property. An image with no such property throws
		/// at the first read, and the empty catch turns that into a no-op.
		/// </summary>
		private void SaveThumb()
		{
			MemoryStream ms1 = null, ms2 = null;
			Image img = null;

			try
			{
				PropertyItem pi = m_Bitmap.GetPropertyItem((int)EXIFIDCodes.ExifThumbnailOffset);
				if(pi != null)
				{
					byte[] b = pi.Value;
					// The bytes are copied into a stream because Image.FromStream needs a stream,
					// and ms1 stays open until img is disposed below.
					ms1 = new MemoryStream(b.Length);
					ms1.Write(b, 0, b.Length);
					ms1.Position = 0;
					img = Image.FromStream(ms1);

					ThumbnailAttributes attribs = new ThumbnailAttributes(
						img.Size, ThumbnailFitTypes.ProportionalFit);
					attribs.LeaveEmptyRegions = false;

					Bitmap bm = ThumbnailCreator.FromImage((Image)m_Bitmap, attribs);

					ms2 = new MemoryStream();
					bm.Save(ms2, ImageFormat.Jpeg);
					ms2.Position = 0;

					byte[] thumbnail = ms2.ToArray();
					pi.Value = thumbnail;
					pi.Len = thumbnail.Length;

					m_Bitmap.SetPropertyItem(pi);
				}
			}
			catch{}
			finally
			{
				if(ms1 != null)
					ms1.Dispose();
				ms1 = null;
				
				if(img != null)
					img.Dispose();
				img = null;

				if(ms2 != null)
					ms2.Dispose();
				ms2 = null;
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Closes the source stream and disposes the bitmap; afterwards Loaded is false.
		/// </summary>
		private void DisposeLoadedBitmaps()
		{
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();
			m_OpenedBitmap = null;
			
			m_Bitmap.Dispose();
			m_Bitmap = null;
		}
		#endregion

		#region Processing
		#region Resize
		public void Resize(ushort percents)
		{
			Resize(percents, percents);
		}
		
		/// <summary>
		/// Ratios are percentages and results are truncated: 50 and 150 on an 800x600 image give
		/// 400x900.
		/// </summary>
		public void Resize(ushort widthRatio, ushort heightRatio)
		{
			float w = ((float)widthRatio) / 100;
			float h = ((float)heightRatio) / 100;

			Resize(new Size((int)(w * m_Bitmap.Width), (int)(h * m_Bitmap.Height)));
		}
		
		public void Resize(Size newSize)
		{
			// Builds a scaled copy, so m_Bitmap no longer refers to the loaded stream's image.
			m_Bitmap = new Bitmap(m_Bitmap, newSize);
		}
		#endregion
		
		#region RotateFlip
		public void RotateFlip(RotateFlipType rotateFlipType)
		{
			RotateFlipImage(m_Bitmap, rotateFlipType);
		}

		public void Rotate(RotateType rotateType)
		{
			RotateImage(m_Bitmap, rotateType);
		}
		#endregion

		#region Crop
		public void Crop(Rectangle target)
		{
			// Passed by ref because CropImage disposes the old bitmap and hands back a new one.
			CropImage(ref m_Bitmap, target);
		}
		#endregion

		#region Flip
		public void Flip(FlipType flipType)
		{
			FlipImage(m_Bitmap, flipType);
		}
		#endregion

		#region Add text
		public void AddWatermark(string text, Point location, Font font, Color color, float rotateAngle, bool shadowed)
		{
			AddWatermarkToImage(m_Bitmap, text, location, font, color, rotateAngle, shadowed);
		}
		#endregion
		#endregion

		/// <summary>
		/// Closes only the source stream; the Bitmap property's instance is left to the caller.
		/// </summary>
		public void Dispose()
		{
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();
		}
		~ImageEditor()
		{
			//Cleaning up
			if(m_OpenedBitmap != null)
				m_OpenedBitmap.Close();
			m_OpenedBitmap = null;
			
			m_Bitmap = null;
		}

		#region Static methods
		public static Bitmap ConvertIndexedToARGB(Bitmap bitmap)
		{
			return ConvertIndexedToARGB(bitmap, false);
		}

		public static Bitmap ConvertIndexedToARGB(Bitmap bitmap, bool disposeOld)
		{
			// Only these two formats are converted; any other bitmap is returned as the same
			// instance, and disposeOld then has no effect.
			if(bitmap.PixelFormat == PixelFormat.Indexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
			{
				// Graphics.FromImage cannot draw onto indexed formats, so the copy is made in 32
				// bpp ARGB.
				Bitmap newBitmap = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format32bppArgb);
				Graphics g = Graphics.FromImage(newBitmap);

				g.PageUnit = GraphicsUnit.Pixel;
				g.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
				g.Dispose();

				if(disposeOld)
					bitmap.Dispose();
				
				return newBitmap;
			}
			return bitmap;	
		}

		public static Bitmap GetUnlockedCopy(string filename)
		{
			// Image.FromFile keeps the file locked until disposed; copying and then disposing the
			// source releases the lock.
			using(Image source = Image.FromFile(filename))
				return GetUnlockedCopy(source as Bitmap);
		}
		
		public static Bitmap GetUnlockedCopy(Bitmap i)
		{
			// The copy is drawn into a new bitmap, so it holds no reference to the source file or
			// stream. An indexed source is copied into 32 bpp, as Graphics.FromImage refuses indexed
			// pixel formats.
			Bitmap nb = new Bitmap(i.Width, i.Height, (i.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : i.PixelFormat);
            Graphics g = Graphics.FromImage(nb);

            g.DrawImage(i, 0, 0);
            g.Dispose();

			//image is now unlocked
            return nb;
		}

		/// <summary>
		/// Draws the cropTarget region of the source at the origin of a bitmap sized to the target:
		/// a target of (10, 20, 100, 50) yields a 100x50 image of source pixels x 10..109, y
		/// 20..69. The source is disposed and the ref argument is set to the new bitmap.
		/// </summary>
		public static void CropImage(ref Bitmap image, Rectangle cropTarget)
		{
			//Create the new image
			Bitmap dest = new Bitmap(cropTarget.Width, cropTarget.Height, (image.PixelFormat & PixelFormat.Indexed) != 0 ? PixelFormat.Format32bppArgb : image.PixelFormat);
			Graphics g = Graphics.FromImage(dest);

			// Use PageUnit govern units of measure used for rendering on the graphic surface
			g.PageUnit = GraphicsUnit.Pixel;

			g.DrawImage(image, new Rectangle(0, 0, cropTarget.Width, cropTarget.Height), cropTarget, GraphicsUnit.Pixel);
			g.Dispose();
			
			image.Dispose();
			image = dest;
		}
		
		public static void FlipImage(Bitmap image, FlipType flipType)
		{
			switch(flipType)
			{
				case FlipType.FlipHorizontal:
					RotateFlipImage(image, RotateFlipType.RotateNoneFlipX);
					break;
				case FlipType.FlipVertical:
					// Rotating 180 degrees and then mirroring horizontally gives a vertical
					// mirror.
					RotateFlipImage(image, RotateFlipType.Rotate180FlipX);
					break;
				case FlipType.FlipHorizontalVertical:
					// Mirroring on both axes equals a 180-degree rotation.
					RotateFlipImage(image, RotateFlipType.Rotate180FlipNone);
					break;
			}
		}
		
		public static void RotateImage(Bitmap image, RotateType rotateType)
		{
			switch(rotateType)
			{
				case RotateType.Rotate90:
					RotateFlipImage(image, RotateFlipType.Rotate90FlipNone);
					break;
				case RotateType.Rotate180:
					RotateFlipImage(image, RotateFlipType.Rotate180FlipNone);
					break;
				case RotateType.Rotate270:
					RotateFlipImage(image, RotateFlipType.Rotate270FlipNone);
					break;
			}
		}
		
		public static void AddWatermarkToImage(Bitmap image, string text, Point location, Font font, Color color, float rotateAngle, bool shadowed)
		{
			// The shadow offset is 5% of the font size, at least 1 pixel: size 40 gives 2, size 10
			// gives 0.5, truncated to 0 and raised to 1.
			int shadowOffset = (int)((float)font.Size * 0.05f);
			if(shadowOffset < 1)
				shadowOffset = 1;

			Graphics g = Graphics.FromImage(image);
			
			// Use PageUnit govern units of measure used for rendering on the graphic surface
			g.PageUnit = GraphicsUnit.Pixel;
			
			//Rotating
			if(rotateAngle != 0)
			{
				Matrix myMatrix = g.Transform;
				SizeF measure = g.MeasureString(text, font);
				// Rotates around the center of the measured text box: at location (10, 10) with a
				// 200x40 measure the pivot is (110, 30).
				myMatrix.RotateAt(rotateAngle, new PointF(location.X + measure.Width / 2, location.Y + measure.Height / 2));
				g.Transform = myMatrix;
			}
			//Drawing shadow
			if(shadowed)
				g.DrawString(text, font, new SolidBrush(Color.FromArgb(color.A, 0, 0, 0)), new Point(location.X + shadowOffset, location.Y + shadowOffset));
			//Drawing text
			g.DrawString(text, font, new SolidBrush(color), location);

			g.Dispose();
			g = null;
		}
		#endregion

		#region Useful function
		private static void RotateFlipImage(Bitmap image, RotateFlipType rotateFlipType)
		{
			image.RotateFlip(rotateFlipType);
		}

		private void DeindexImage()
		{
			// Reassigns m_Bitmap because the conversion may return a new bitmap; the old one is
			// not disposed here.
			m_Bitmap = ConvertIndexedToARGB(m_Bitmap);
		}
		#endregion

		#region Properties
		public bool ReadOnly
		{
			get
			{
				return m_ReadOnly;
			}
		}

		public System.Drawing.Bitmap Bitmap
		{
			get
			{
				return m_Bitmap;
			}
		}

		public int Width
		{
			get
			{
				// Reads m_Bitmap directly, so check Loaded before using Width or Height.
				return m_Bitmap.Width;
			}
		}

		public int Height
		{
			get
			{
				return m_Bitmap.Height;
			}
		}
		
		public bool Loaded
		{
			get
			{
				return m_Bitmap != null;
			}
		}
		#endregion
	}
}
