using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Management;

using System.Runtime.InteropServices;

namespace Dranefen.Imaging
{
	public static class ImagingHelpers
	{
		public const ushort HLSMAX = 360;
		public const byte RGBMAX = 255;
		public const byte HUNDEFINED = 0;

		private static readonly Size GrayImageSize = new Size(320, 240);

		/// <summary>
		/// Gets codec information from an ImageFormat
		/// </summary>
		/// <param name="format">An ImageFormat enumeration defining the format to return</param>
		/// <returns>ImageCodecInfo of the format or null if not found</returns>
		public static ImageCodecInfo GetCodecFromFormat(ImageFormat format)
		{
			if(format == null)
				throw new ArgumentNullException("format");

			// Searches encoders only, so a format GDI+ can read but not write returns null.
			foreach(ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
				if(info.FormatID.Equals(format.Guid))
					return info;

			return null;
		}
		/// <summary>
		/// Gets codec information from a filename using the extension.
		/// </summary>
		/// <param name="filename">The file name (with or without a path) that should contain the extension to look for.</param>
		/// <returns>ImageCodecInfo of the format or null if not found</returns>
		public static ImageCodecInfo GetCodecFromFilename(string filename)
		{
			if(string.IsNullOrEmpty(filename))
				return null;

			string ext = null;

			try
			{
				ext = "*" + Path.GetExtension(filename).ToLower();

				if(string.IsNullOrEmpty(ext))
					return null;

				// Searches decoders. FilenameExtension is a semicolon-separated list of patterns.
				foreach(ImageCodecInfo info in ImageCodecInfo.GetImageDecoders())
					foreach(string infoExt in info.FilenameExtension.Split(";".ToCharArray()))
						if(infoExt.ToLower() == ext)
							return info;

				return null;
			}
			catch { return null; }
		}
		/// <summary>
		/// Gets a file extension for an ImageFormat
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public static string GetImageFormatExtension(ImageFormat format)
		{
			var info = GetCodecFromFormat(format);

			// Takes the first pattern in the list and strips the "*." prefix, so "*.JPG;*.JPEG"
			// gives "jpg".
			string ext = info.FilenameExtension.Split(";".ToCharArray())[0];
			ext = ext.Replace(@"*.", String.Empty).ToLower();

			return ext;
		}
		/// <summary>
		/// Gets the best quality EncoderParameters object for an ImageCodecInfo..
		/// </summary>
		/// <param name="codecInfo"></param>
		/// <returns></returns>
		public static EncoderParameters GetBestQualityParams(ImageCodecInfo codecInfo)
		{
			// JPEG Quality
			if(codecInfo.FormatID == ImageFormat.Jpeg.Guid)
			{
				// Only JPEG gets a quality parameter, set to 100. Every other codec gets null.
				EncoderParameters eps = new EncoderParameters(1);
				EncoderParameter ep = new EncoderParameter(Encoder.Quality, 100L);
				eps.Param[0] = ep;
				return eps;
			}
			return null;
		}
		/// <summary>
		/// Convert between from RGB to CIE 1931 XYZ space
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		public static void RGBtoXYZ(byte r, byte g, byte b, ref float x, ref float y, ref float z)
		{
			float r1 = ((float)r / 255);
			float g1 = ((float)g / 255);
			float b1 = ((float)b / 255);

			// Removes the sRGB gamma: the power curve above 0.04045, the linear segment below.
			// 128/255 = 0.502 becomes about 0.216.
			if(r1 > 0.04045)
				r1 = ((float)Math.Pow(((r1 + 0.055f) / (1.055)), 2.4));
			else
				r1 = r1 / 12.92f;

			if(g1 > 0.04045)
				g1 = ((float)Math.Pow(((g1 + 0.055f) / (1.055)), 2.4));
			else
				g1 = g1 / 12.92f;

			if(b1 > 0.04045)
				b1 = ((float)Math.Pow(((b1 + 0.055) / (1.055)), 2.4));
			else
				b1 = b1 / 12.92f;

			// Scaled to 0..100, so white gives Y = 100.
			r1 = r1 * 100;
			g1 = g1 * 100;
			b1 = b1 * 100;

			// Linear sRGB to XYZ matrix for D65. White (255,255,255) gives about X 95.05, Y 100
			// and Z 108.9.
			x = r1 * 0.4124f + g1 * 0.3576f + b1 * 0.1805f;
			y = r1 * 0.2126f + g1 * 0.7152f + b1 * 0.0722f;
			z = r1 * 0.0193f + g1 * 0.1192f + b1 * 0.9505f;
		}
		/// <summary>
		/// Convert from CIE 1931 XYZ to RGB space
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		public static void XYZtoRGB(float x, float y, float z, ref byte r, ref byte g, ref byte b)
		{
			float var_X = x / 100;	//X from 0 to 95.047
			float var_Y = y / 100;	//Y from 0 to 100.000
			float var_Z = z / 100;	//Z from 0 to 108.883
			
			// Inverse matrix. Colours outside the sRGB gamut produce channels below 0 or above 1
			// here.
			float var_R = var_X *  3.2406f + var_Y * -1.5372f + var_Z * -0.4986f;
			float var_G = var_X * -0.9689f + var_Y *  1.8758f + var_Z *  0.0415f;
			float var_B = var_X *  0.0557f + var_Y * -0.2040f + var_Z *  1.0570f;

			// Reapplies the gamma. The linear segment below 0.0031308 also takes every negative
			// value, so Math.Pow never receives one.
			if(var_R > 0.0031308f)
				var_R = (float)(1.055f * Math.Pow((double)var_R, (1f / 2.4f)) - 0.055f);
			else
				var_R = 12.92f * var_R;

			if(var_G > 0.0031308f)
				var_G = (float)(1.055f * Math.Pow((double)var_G, (1f / 2.4f)) - 0.055f);
			else
				var_G = 12.92f * var_G;

			if(var_B > 0.0031308f)
				var_B = (float)(1.055f * Math.Pow((double)var_B, (1f / 2.4f)) - 0.055f);
			else
				var_B = 12.92f * var_B;

			var_R = var_R * 255;
			var_G = var_G * 255;
			var_B = var_B * 255;

			// Clamped to 0..255 before the byte cast, so out-of-gamut values saturate instead of
			// being cast out of range.
			r = (byte)((var_R > 255) ? 255 : (((var_R < 0) ? 0 : var_R)));
			g = (byte)((var_G > 255) ? 255 : (((var_G < 0) ? 0 : var_G)));
			b = (byte)((var_B > 255) ? 255 : (((var_B < 0) ? 0 : var_B)));
		}
		/// <summary>
		/// Convert from CIELab to CIE XYZ space
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="l"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void CIELabtoXYZ(float l, float a, float b, ref float x, ref float y, ref float z)
		{
			// Recovers the intermediate f values. L=100, a=b=0 gives 1 for all three, which is the
			// D65 white point.
			float var_Y = (l + 16f) / 116;
			float var_X = a / 500 + var_Y;
			float var_Z = var_Y - b / 200;

			// Cubes the value above the 0.008856 threshold; below it, inverts the linear segment
			// used near black.
			if(Math.Pow((double)var_Y, (double)3) > 0.008856f)
				var_Y = (float)Math.Pow((double)var_Y, (double)3);
			else
				var_Y = (var_Y - 16f / 116f) / 7.787f;

			if(Math.Pow((double)var_X, (double)3) > 0.008856f)
				var_X = (float)Math.Pow((double)var_X, (double)3);
			else
				var_X = (var_X - 16f / 116f) / 7.787f;

			if(Math.Pow((double)var_Z, (double)3) > 0.008856f)
				var_Z = (float)Math.Pow((double)var_Z, (double)3);
			else
				var_Z = (var_Z - 16f / 116f) / 7.787f;

			x = 95.047f * var_X;
			y = 100f * var_Y;
			z = 108.883f * var_Z;
		}
		/// <summary>
		/// Convert from CIE XYZ to CIELab space
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="z"></param>
		/// <param name="l"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void XYZtoCIELab(float x, float y, float z, ref float l, ref float a, ref float b)
		{
			float var_X = x / 95.047f;	// Observer= 2°, Illuminant= D65
			float var_Y = y / 100f;
			float var_Z = z / 108.883f;

			// Cube root above 0.008856, linear segment below, so very dark values stay on a finite
			// slope. White gives 1 for all three and L = 100.
			if(var_X > 0.008856f)
				var_X = (float)Math.Pow((double)var_X, (1 / 3.0));
			else
				var_X = (7.787f * var_X) + (16f / 116f);

			if(var_Y > 0.008856f)
				var_Y = (float)Math.Pow((double)var_Y, (1 / 3.0));
			else
				var_Y = (7.787f * var_Y) + (16f / 116f);

			if(var_Z > 0.008856f)
				var_Z = (float)Math.Pow((double)var_Z, (1 / 3.0));
			else
				var_Z = (7.787f * var_Z) + (16f / 116f);

			l = (116 * var_Y) - 16f;
			a = 500 * (var_X - var_Y);
			b = 200 * (var_Y - var_Z);
		}
		/// <summary>
		/// Converts from RGB to CIELab
		/// </summary>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		/// <param name="l"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		public static void RGBtoCIELab(byte red, byte green, byte blue, ref float l, ref float a, ref float b)
		{
			float x = 0f;
			float y = 0f;
			float z = 0f;

			RGBtoXYZ(red, green, blue, ref x, ref y, ref z);
			XYZtoCIELab(x, y, z, ref l, ref a, ref b);
		}
		/// <summary>
		/// Converts from CIELab to RGB
		/// </summary>
		/// <param name="l"></param>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		public static void CIELabtoRGB(float l, float a, float b, ref byte red, ref byte green, ref byte blue)
		{
			float x = 0f;
			float y = 0f;
			float z = 0f;

			CIELabtoXYZ(l, a, b, ref x, ref y, ref z);
			XYZtoRGB(x, y, z, ref red, ref green, ref blue);
		}
		/// <summary>
		/// Convert from RGB to CMYK
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <param name="c"></param>
		/// <param name="m"></param>
		/// <param name="y"></param>
		/// <param name="k"></param>
		public static void RGBtoCMYK(float r, float g, float b, ref float c, ref float m, ref float y, ref float k)
		{
			// Inputs are 0..1 floats, not bytes. K is the smallest inverted channel. Pure black
			// gives k = 1, so the three divisions become 0/0 and yield NaN.
			float c1 = 1 - r;
			float m1 = 1 - g;
			float y1 = 1 - b;

			k = Math.Min(Math.Min(c1, m1), y1);
			c = (float)(1f - r - k) / (1f - k);
			m = (float)(1f - g - k) / (1f - k);
			y = (float)(1f - b - k) / (1f - k);
		}
		/// <summary>
		/// Convert from CMYK to RGB
		/// </summary>
		/// <param name="c"></param>
		/// <param name="m"></param>
		/// <param name="y"></param>
		/// <param name="k"></param>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		public static void CMYKtoRGB(float c, float m, float y, float k, ref float r, ref float g, ref float b)
		{
			// Math.Min keeps each channel at or above 0. For c = 0.5 and k = 0.5 the sum is 0.75,
			// so r = 0.25.
			float r1 = 1 - (Math.Min(1, c * (1 - k) + k));	// anomaly fix (or Math error).
			float g1 = 1 - (Math.Min(1, m * (1 - k) + k));	// anomaly fix (or Math error).
			float b1 = 1 - (Math.Min(1, y * (1 - k) + k));	// anomaly fix (or Math error).

			r = r1;
			g = g1;
			b = b1;
		}
		/// <summary>
		/// Convert from HSB to RGB
		/// </summary>
		/// <param name="h"></param>
		/// <param name="s"></param>
		/// <param name="v"></param>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		public static void HSVtoRGB(double h, double s, double v, ref byte red, ref byte green, ref byte blue)
		{
			double r = 0;
			double g = 0;
			double b = 0;

			// Only one wrap is applied, so the hue is expected in -360..720.
			if (h < 0)
				h = h + 360;
			else if (h >= 360)
				h = h - 360;

			// Zero saturation means grey, and the hue is ignored.
			if(s == 0.0)
			{
				r = v;
				b = v;
				g = v;
			}
			else
			{
				double p, q, t;

				// Turns the hue into a sector 0..5, with f the position inside the sector. h = 90
				// gives i = 1 and f = 0.5.
				h /= 60.0;

				int i = (int)Math.Floor(h);
				double f = h - i;

				// p, q and t are the low, falling and rising channel values for the current
				// sector.
				p = v * (1.0 - s);
				q = v * (1.0 - s * f);
				t = v * (1.0 - s * (1.0 - f));

				switch(i)
				{
					case 0: // yellow-red
						r = v;
						g = t;
						b = p;
						break;

					case 1: // green-yellow
						r = q;
						g = v;
						b = p;
						break;

					case 2: // cyan-green
						r = p;
						g = v;
						b = t;
						break;

					case 3: // blue-cyan
						r = p;
						g = q;
						b = v;
						break;

					case 4: // magenta-blue
						r = t;
						g = p;
						b = v;
						break;

					case 5: // red-mangeta
						r = v;
						g = p;
						b = q;
						break;
				}
			}

			// Channels are truncated, not rounded. v = 1 gives 255.
			red = (byte)(r * 255);
			green = (byte)(g * 255);
			blue = (byte)(b * 255);
		}
		/// <summary>
		/// Convert from RGB to HSV
		/// </summary>
		/// <param name="red"></param>
		/// <param name="green"></param>
		/// <param name="blue"></param>
		/// <param name="h"></param>
		/// <param name="s"></param>
		/// <param name="v"></param>
		public static void RGBtoHSV(byte red, byte green, byte blue, ref double h, ref double s, ref double v)
		{
			double r = (red / 255f);
			double g = (green / 255f);
			double b = (blue / 255f);

			double minimum = Math.Min(Math.Min(r, g), b);
			v = Math.Max(Math.Max(r, g), b);

			double delta = v - minimum;

			// Black or grey: hue and saturation are set to 0, which avoids dividing by v or delta.
			if(v == 0 || delta == 0)
			{
				h = s = 0;
				return;
			}

			s = delta / v;

			// Hue in sixths, relative to the largest channel. When red ties for the largest
			// channel, the red branch is taken.
			if(r == v)
				h = (g - b) / delta;		// between yellow & magenta
			else if(g == v)
				h = 2.0 + (b - r) / delta;	// between cyan & yellow
			else
				h = 4.0 + (r - g) / delta;	// between magenta & cyan

			h *= 60;	// degrees
			
			// Red-dominant colours leaning toward magenta give a negative hue, which is wrapped
			// into 0..360.
			if(h < 0)
				h += 360;
		}
		/// <summary>
		/// Converts from HSV color space to a .NET Color object
		/// </summary>
		/// <param name="h"></param>
		/// <param name="s"></param>
		/// <param name="v"></param>
		/// <returns></returns>
		public static Color HSVtoColor(double h, double s, double v)
		{
			byte r = 0;
			byte g = 0;
			byte b = 0;
			
			HSVtoRGB(h, s, v, ref r, ref g, ref b);
			
			return Color.FromArgb(r, g, b);
		}
		/// <summary>
		/// Converts from a .NET Color object to HSV color space
		/// </summary>
		/// <param name="color"></param>
		/// <param name="h"></param>
		/// <param name="s"></param>
		/// <param name="v"></param>
		public static void ColortoHSV(Color color, ref double h, ref double s, ref double v)
		{
			byte r = color.R;
			byte g = color.G;
			byte b = color.B;

			RGBtoHSV(r, g, b, ref h, ref s, ref v);
		}
		/// <summary>
		/// Gets the grayscale intensity (brightness) of an RGB pixel.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="g"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static float GetPixelIntensity(byte r, byte g, byte b)
		{
			// The weights sum to 1.0. The result is truncated to a byte before being returned as
			// float, so it is always a whole number from 0 to 255.
			return (byte)((0.3f * r) + (0.59f * g) + (0.11f * b));
		}
		/// <summary>
		/// Gets the grayscale intensity (brightness) of an pixel formated as Format32bppArgb.
		/// </summary>
		/// <param name="pixel"></param>
		/// <returns></returns>
		public static unsafe float GetPixelIntensity(byte* pixel32ARGB)
		{
			// Format32bppArgb stores bytes as B, G, R, A in memory, so index 2 is red.
			return (byte)((0.3f * pixel32ARGB[2]) + (0.59f * pixel32ARGB[1]) + (0.11f * pixel32ARGB[0]));
		}

		#region FastImageCopy
		/// <summary>
		/// Copies a 32bppARGB bitmap, quickly, by copying pixel data using pointers.
		/// </summary>
		/// <param name="source"></param>
		/// <returns></returns>
		public static unsafe Bitmap FastImageCopy(Bitmap source)
		{
			Bitmap ret = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);

			// Both bitmaps are locked as 32bppArgb, so GDI+ converts the source and every pixel is
			// one uint. Stride is used per row because rows may be padded.
			BitmapData sourceData = source.LockBits(new Rectangle(Point.Empty, source.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData destinationData = ret.LockBits(new Rectangle(Point.Empty, ret.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);

			byte* sourcePointer = (byte*)(void*)sourceData.Scan0;
			byte* destinationPointer = (byte*)(void*)destinationData.Scan0;
			uint* source32bppPointer, dest32bppPointer;

			int width = source.Width, height = source.Height;

			for(int x = 0; x < width; x++)
				for(int y = 0; y < height; y++)
				{
					source32bppPointer = (uint*)(sourcePointer + (y * sourceData.Stride) + (x * 4));
					dest32bppPointer = (uint*)(destinationPointer + (y * destinationData.Stride) + (x * 4));
					
					*dest32bppPointer = *source32bppPointer;
				}

			// Pointers from Scan0 are only valid while the bits stay locked, so both unlocks must
			// come after the loop.
			source.UnlockBits(sourceData);
			ret.UnlockBits(destinationData);

			// A new Bitmap gets a default resolution, so the source DPI is copied across (libgdiplus
			// gives bitmaps made in memory none, which SetResolution refuses).
			if (source.HorizontalResolution > 0)
				ret.SetResolution(source.HorizontalResolution, source.VerticalResolution);

			return ret;
		}
		#endregion

		#region RGB to HLS and back
		/// <summary>
		/// Converts from RGB to HLS color space.
		/// </summary>
		/// <param name="R"></param>
		/// <param name="G"></param>
		/// <param name="B"></param>
		/// <param name="H"></param>
		/// <param name="L"></param>
		/// <param name="S"></param>
		public static void RGBToHLS(byte R, byte G, byte B, out ushort H, out ushort L, out ushort S)
		{
			byte cMax, cMin;
			float Rdelta, Gdelta, Bdelta; /* intermediate value: % of spread from max */
			/* calculate lightness */

			cMax = (byte)(Math.Max(Math.Max(R, G), B));
			cMin = (byte)(Math.Min(Math.Min(R, G), B));

			// Maps lightness from 0..255 to 0..HLSMAX. Adding RGBMAX before dividing by 2*RGBMAX
			// rounds to the nearest value. Pure red gives (255*360 + 255) / 510 = 180.
			L = (ushort) (( ((cMax + cMin) * HLSMAX) + RGBMAX) / ( 2 * RGBMAX));
			if (cMax == cMin)
			{             /* r=g=b --> achromatic case */
				S = 0;               /* saturation */
				H = 0;
			}

			else
			{                       /* chromatic case */
				if (L <= (HLSMAX/2))
					S = (ushort) ((((cMax - cMin) * HLSMAX) + ((cMax + cMin) / 2) ) / (cMax + cMin));
				else
					S = (ushort) ((((cMax - cMin) * HLSMAX) + ((2*RGBMAX - cMax - cMin) / 2) ) / (2*RGBMAX - cMax - cMin));

				/* calculate hue */
				Rdelta = (((cMax - R) * (HLSMAX/6)) + ((cMax - cMin)/ 2)) / (cMax - cMin);
				Gdelta = (((cMax - G) * (HLSMAX/6)) + ((cMax - cMin)/ 2)) / (cMax - cMin);
				Bdelta = (((cMax - B) * (HLSMAX/6)) + ((cMax - cMin)/ 2)) / (cMax - cMin);

				// Each delta is that channel's distance from the maximum, in sixths of HLSMAX. The
				// hue starts at 0, HLSMAX/3 or 2*HLSMAX/3 for the dominant channel and is shifted
				// by the other two deltas. Pure red has Bdelta = Gdelta = 60, so H = 0.
				// The hue is wrapped into 0..HLSMAX before the cast, as it can be negative.
				float hue;
				if(R == cMax)
					hue = Bdelta - Gdelta;
				else if(G == cMax)
					hue = (HLSMAX / 3) + Rdelta - Bdelta;
				else
					hue = ((2 * HLSMAX) / 3) + Gdelta - Rdelta;

				if(hue < 0)
					hue = hue + HLSMAX;

				if(hue > HLSMAX)
					hue = hue - HLSMAX;
				H = (ushort) hue;
			}
		}
		/// <summary>
		/// Converts from HLS to RGB color space.
		/// </summary>
		/// <param name="R"></param>
		/// <param name="G"></param>
		/// <param name="B"></param>
		/// <param name="H"></param>
		/// <param name="L"></param>
		/// <param name="S"></param>
		public static void HLSToRGB(ushort H, ushort L, ushort S, out byte R, out byte G, out byte B)
		{
			if(S == 0)
			{
				// Achromatic case: lightness goes straight back to 0..255 with integer division.
				// L=180 gives 127.
				byte rgbL = (byte)(L * RGBMAX / HLSMAX);

				R = G = B = rgbL;
			}
			else
			{
				float Magic1, Magic2;  /* calculated magic numbers (really!) */

				// Magic2 and Magic1 are the upper and lower bounds, in HLSMAX units, of the ramp
				// that hue2rgb interpolates between. Their average is L.
				if (L <= (HLSMAX/2))
					Magic2 = ((L * (HLSMAX + S)) + (HLSMAX/2))/HLSMAX;
				else
					Magic2 = L + S - (((L * S) + (HLSMAX/2))/HLSMAX);

				Magic1 = 2 * L - Magic2;

				// Red samples the hue one third ahead and blue one third behind. Each result is
				// rescaled from HLSMAX units to 0..255, with HLSMAX/2 added to round.
				R = (byte) ((hue2rgb(Magic1, Magic2, H + (HLSMAX/3)) * RGBMAX + (HLSMAX/2))/HLSMAX);
				G = (byte) ((hue2rgb(Magic1, Magic2, H) * RGBMAX + (HLSMAX/2))/HLSMAX);
				B = (byte) ((hue2rgb(Magic1, Magic2, H - (HLSMAX/3)) * RGBMAX + (HLSMAX/2))/HLSMAX);
			}
		}
		/// <summary>
		/// Piecewise hue ramp: it rises from a to b over the first sixth, stays at b until half,
		/// falls back to a by two thirds, then stays at a. The hue is wrapped only once, so inputs
		/// from -HLSMAX to 2*HLSMAX land in range.
		/// </summary>
		private static float hue2rgb(float a, float b, float c)
		{
			if (c < 0)
				c += HLSMAX;                           /* normalize */

			if (c > HLSMAX)
				c -= HLSMAX;

			if (c < (HLSMAX/6))
				return (float) (a + (((b - a) * c + (HLSMAX/12)) / (HLSMAX/6)));
			if (c < (HLSMAX/2))
				return b;
			if (c < ((HLSMAX * 2)/3))
				return (float) (a + (((b - a) * (((HLSMAX * 2)/3) - c) + (HLSMAX/12)) / (HLSMAX/6)));
			else
				return a;
		}		
		#endregion

		/// <summary>
		/// Sets the hue (Red, Green, Blue) for a given color space (HSB) color.
		/// </summary>
		/// <param name="sourceColor">The source color to alter the hue for.</param>
		/// <param name="h">The new hue value (range:  0 - 360).</param>
		/// <returns></returns>
		public static Color SetHue(Color sourceColor, double h)
		{
			double sat = 0f;
			double val = 0f;
			double hue = 0f;

			ColortoHSV(sourceColor, ref hue, ref sat, ref val);

			return HSVtoColor(h, sat, val);
		}
		/// <summary>
		/// Sets the Saturation (Red, Green, Blue) for a given color space (HSB) color.
		/// </summary>
		/// <param name="sourceColor">The source color to alter the saturation for.</param>
		/// <param name="s">The new saturation value (range:  0 - 1).</param>
		/// <returns></returns>
		public static Color SetSaturation(Color sourceColor, double s)
		{
			double sat = 0f;
			double val = 0f;
			double hue = 0f;

			ColortoHSV(sourceColor, ref hue, ref sat, ref val);

			return HSVtoColor(hue, s, val);
		}
		/// <summary>
		/// Sets the value (Red, Green, Blue) for a given color space (HSB) color.
		/// </summary>
		/// <param name="sourceColor">The source color to alter the value for.</param>
		/// <param name="v">The new value value (range:  0 - 1).</param>
		/// <returns></returns>
		public static Color SetBrightness(Color sourceColor, double v)
		{
			double sat = 0f;
			double val = 0f;
			double hue = 0f;

			ColortoHSV(sourceColor, ref hue, ref sat, ref val);

			return HSVtoColor(hue, sat, v);
		}
		/// <summary>
		/// Gets the basic image statistics for a bitmap.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		public static ImageStats GetImageStats(Bitmap bitmap)
		{
			return GetImageStats(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
		}
		/// <summary>
		/// Gets the basic image statistics for a bitmap.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <returns></returns>
		public static unsafe ImageStats GetImageStats(Bitmap bitmap, Rectangle rect)
		{
			// Locked as 24bppRgb, so each pixel is 3 bytes in B, G, R memory order.
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			ImageStats stats = new ImageStats();

			long totalRed = 0, totalGreen = 0, totalBlue = 0;
			byte* bitmapPointer = (byte*)(void*)bitmapData.Scan0;
			byte* pixel;
			int scanSkipX, scanSkipY;
			int totalSamples = 0;

			// Sampling is thinned to roughly a 320x240 grid, with a step of at least 1. A region
			// 1920 pixels wide samples every 6th column.
			scanSkipX = Math.Max(bitmapData.Width / GrayImageSize.Width, 1);
			scanSkipY = Math.Max(bitmapData.Height / GrayImageSize.Height, 1);

			for(int y = rect.Top; y < rect.Bottom; y += scanSkipY)
				for(int x = rect.Left; x < rect.Right; x += scanSkipX)
				{
					// The locked data starts at the rectangle's corner.
					pixel = bitmapPointer + ((y - rect.Top) * bitmapData.Stride) + ((x - rect.Left) * 3);

					totalRed += (uint)pixel[2];
					totalGreen += (uint)pixel[1];
					totalBlue += (uint)pixel[0];

					totalSamples++;
				}

			bitmap.UnlockBits(bitmapData);

			Color avgColor = Color.FromArgb((int)((float)totalRed / (float)totalSamples),
				(int)((float)totalGreen / (float)totalSamples), (int)((float)totalBlue / (float)totalSamples));

			stats.AverageColorArgb = avgColor.ToArgb();

			#region Get RGB to HSV values
			double hue = 0.0, sat = 0.0, value = 0.0;

			// Brightness and saturation come from the averaged colour, not from an average of
			// per-pixel values.
			RGBtoHSV(avgColor.R, avgColor.G, avgColor.B, ref hue, ref sat, ref value);

			stats.BrightnessLevel = value;
			stats.SaturationLevel = sat;
			#endregion

			return stats;
		}
		/// <summary>
		/// Fills the specified bitmap with the specified color.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="fillColor"></param>
		/// <param name="affectAlpha"></param>
		public static void FillColor(Bitmap bitmap, Color fillColor, bool affectAlpha)
		{
			FillColor(bitmap, fillColor, affectAlpha, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
		}
		/// <summary>
		/// Fills the specified bitmap with the specified color.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="fillColor"></param>
		/// <param name="affectAlpha"></param>
		public static unsafe void FillColor(Bitmap bitmap, Color fillColor, bool affectAlpha, Rectangle rect)
		{
			// Locked as 32bppArgb: 4 bytes per pixel in B, G, R, A order.
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte* bitmapPointer = (byte*)(void*)bitmapData.Scan0;
			byte* pixel;
			int colorArgb = fillColor.ToArgb();

			for(int y = rect.Top; y < rect.Bottom; y++)
				for(int x = rect.Left; x < rect.Right; x++)
				{
					// With affectAlpha, the whole ARGB value is written in one int store.
					// Otherwise only B, G and R are written and the existing alpha stays.
					if(affectAlpha)
						*(int*)(bitmapPointer + ((y - rect.Top) * bitmapData.Stride) + ((x - rect.Left) * 4)) = colorArgb;
					else
					{
						pixel = bitmapPointer + ((y - rect.Top) * bitmapData.Stride) + ((x - rect.Left) * 4);

						pixel[2] = fillColor.R;
						pixel[1] = fillColor.G;
						pixel[0] = fillColor.B;
					}
				}

			bitmap.UnlockBits(bitmapData);
		}
		/// <summary>
		/// Applies the provided mask to the bitmap.  The mask color format expected is Alpha (0.255).
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="mask"></param>
		public static void ApplyMask(this Bitmap bitmap, Bitmap mask)
		{
			ApplyMask(bitmap, mask, new Rectangle(0, 0, bitmap.Width, bitmap.Height), Point.Empty);
		}
		/// <summary>
		/// Applies the provided mask to the bitmap at a specified starting point.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="mask"></param>
		/// <param name="maskStartPoint"></param>
		public static void ApplyMask(Bitmap bitmap, Bitmap mask, Point maskStartPoint)
		{
			ApplyMask(bitmap, mask, new Rectangle(0, 0, bitmap.Width, bitmap.Height), maskStartPoint);
		}
		/// <summary>
		/// Applies the provided mask to the bitmap.  The mask color format expected is Alpha (0.255).
		/// It applies the mask only if the mask color is > 0.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="mask"></param>
		/// <param name="rect">The area of the bitmap to apply to the mask to.</param>
		public static void ApplyMask(Bitmap bitmap, Bitmap mask, Rectangle rect)
		{
			ApplyMask(bitmap, mask, rect, Point.Empty);
		}
		/// <summary>
		/// Applies the provided mask to the bitmap.  The mask color format expected is Alpha (0.255).
		/// It applies the mask only if the mask color is > 0.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="mask"></param>
		/// <param name="rect">The area of the bitmap to apply to the mask to.</param>
		/// <param name="maskStartPoint">The starting point within the mask to take mask data from for which to apply to the bitmap.</param>
		public static unsafe void ApplyMask(Bitmap bitmap, Bitmap mask, Rectangle rect, Point maskStartPoint)
		{
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			BitmapData maskData = mask.LockBits(Rectangle.FromLTRB(0, 0, mask.Width, mask.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			// The zone is the target rectangle shifted by the mask start point and clipped to the
			// mask, so every mask read stays inside the mask bitmap.
			Rectangle zoneRect = new Rectangle(rect.X + maskStartPoint.X, rect.Y + maskStartPoint.Y, rect.Width, rect.Height);

			Rectangle maskRect = new Rectangle(0, 0, mask.Width, mask.Height);

			zoneRect.Intersect(maskRect);

			byte* bitmapPointer = (byte*)(void*)bitmapData.Scan0;
			byte* maskPointer = (byte*)(void*)maskData.Scan0;
			byte* bitmapPixel, maskPixel;
			int mpX = maskStartPoint.X;
			int mpY = maskStartPoint.Y;

			int x1 = zoneRect.Left;
			int y1 = zoneRect.Top;
			int x2 = zoneRect.Right;
			int y2 = zoneRect.Bottom;

			for(int y = y1; y < y2; y++)
				for(int x = x1; x < x2; x++)
				{
					maskPixel = maskPointer + (y * maskData.Stride) + (x * 4);
					// The locked bitmap data starts at the rectangle's corner.
					bitmapPixel = bitmapPointer + ((y - mpY - rect.Y) * bitmapData.Stride) + ((x - mpX - rect.X) * 4);

					// Only alpha changes: it is multiplied by the mask alpha / 255. Mask 255 keeps
					// the value, 0 clears it, and 128 turns 200 into 100. The result is truncated.
					bitmapPixel[3] = (byte)(((float)(bitmapPixel[3] * maskPixel[3]) / 255));
				}

			bitmap.UnlockBits(bitmapData);
			mask.UnlockBits(maskData);
		}
		/// <summary>
		/// Applies an emboss color to the image.
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="radius"></param>
		/// <param name="factor"></param>
		/// <param name="alpha"></param>
		/// <param name="inverted"></param>
		/// <param name="rect"></param>
		public static unsafe void ApplyEmboss(Bitmap bitmap, int radius, float factor, float alpha, bool inverted, Rectangle rect)
		{
			BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			byte* bitmapPointer = (byte*)(void*)bitmapData.Scan0;
			byte* pixel;

			for(int y = rect.Top; y < rect.Bottom; y++)
				for(int x = rect.Left; x < rect.Right; x++)
				{
					pixel = bitmapPointer + ((y - rect.Top) * bitmapData.Stride) + ((x - rect.Left) * 4);
					
					// Greyscale using 0.299/0.587/0.114 weights, truncated. Alpha is then scaled
					// by the alpha argument and also truncated.
					pixel[0] = pixel[1] = pixel[2] = (byte)(0.299 * pixel[2] + 0.587 * pixel[1] + 0.114 * pixel[0]);
					pixel[3] = (byte)(pixel[3] * alpha);
				}

			bitmap.UnlockBits(bitmapData);
		}

		#region Image Bounds-related functions
		/// <summary>
		/// Gets a bounding box rectangle for a provided array of rectangle bounds.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static Rectangle GetBoundingBox(Rectangle[] bounds)
		{
			if(bounds == null || bounds.Length == 0)
				return Rectangle.Empty;

			// A single rectangle is returned unchanged.
			if(bounds.Length == 1)
				return bounds[0];

			int minY = bounds[0].Top, minX = bounds[0].Left, maxY = bounds[0].Bottom, maxX = bounds[0].Right;

			for(int i = 1; i < bounds.Length; i++)
			{
				if(bounds[i].Top < minY) minY = bounds[i].Top;
				if(bounds[i].Left < minX) minX = bounds[i].Left;
				if(bounds[i].Bottom > maxY) maxY = bounds[i].Bottom;
				if(bounds[i].Right > maxX) maxX = bounds[i].Right;
			}

			return Rectangle.FromLTRB(minX, minY, maxX, maxY);
		}
		/// <summary>
		/// Gets a bounding box rectangle for a provided array of rectangle bounds.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static RectangleF GetBoundingBox(RectangleF[] bounds)
		{
			if(bounds == null || bounds.Length == 0)
				return RectangleF.Empty;

			if(bounds.Length == 1)
				return bounds[0];

			float minY = bounds[0].Top, minX = bounds[0].Left, maxY = bounds[0].Bottom, maxX = bounds[0].Right;

			for(int i = 1; i < bounds.Length; i++)
			{
				if(bounds[i].Top < minY) minY = bounds[i].Top;
				if(bounds[i].Left < minX) minX = bounds[i].Left;
				if(bounds[i].Bottom > maxY) maxY = bounds[i].Bottom;
				if(bounds[i].Right > maxX) maxX = bounds[i].Right;
			}

			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}
		/// <summary>
		/// Gets a bounding box rectangle for a provided array of rectangle bounds.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static RectangleF GetBoundingBox(PointF[] points)
		{
			if(points == null)
				return RectangleF.Empty;

			float minY = points[0].Y, minX = points[0].X, maxY = points[0].Y, maxX = points[0].X;

			for(int i = 1; i < points.Length; i++)
			{
				if(points[i].X < minX) minX = points[i].X;
				if(points[i].X > maxX) maxX = points[i].X;
				
				if(points[i].Y < minY) minY = points[i].Y;
				if(points[i].Y > maxY) maxY = points[i].Y;
			}

			return RectangleF.FromLTRB(minX, minY, maxX, maxY);
		}
		/// <summary>
		/// Gets a bounding box rectangle for a provided array of rectangle bounds.
		/// </summary>
		/// <param name="bounds"></param>
		/// <returns></returns>
		public static Rectangle GetBoundingBox(Point[] points)
		{
			if(points == null)
				return Rectangle.Empty;

			int minY = points[0].Y, minX = points[0].X, maxY = points[0].Y, maxX = points[0].X;

			for(int i = 1; i < points.Length; i++)
			{
				if(points[i].X < minX) minX = points[i].X;
				if(points[i].X > maxX) maxX = points[i].X;
				
				if(points[i].Y < minY) minY = points[i].Y;
				if(points[i].Y > maxY) maxY = points[i].Y;
			}

			return Rectangle.FromLTRB(minX, minY, maxX, maxY);
		}
		/// <summary>
		/// Normalizes a rectangle (keeps its size, but changes the starting X/Y points to 0)
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public static Rectangle NormalizeRectangle(Rectangle rect)
		{
			return new Rectangle(0, 0, rect.Width, rect.Height);
		}
		/// <summary>
		/// Normalizes a rectangle (keeps its size, but changes the starting X/Y points to 0)
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public static RectangleF NormalizeRectangle(RectangleF rect)
		{
			return new RectangleF(0, 0, rect.Width, rect.Height);
		}
		/// <summary>
		/// Normalizes a set of points, by changing the starting X/Y positions to 0.
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		public static PointF[] NormalizePoints(PointF[] points)
		{
			if(points == null)
				return null;

			// Points are shifted so their bounding box starts at 0,0. Their relative layout is
			// unchanged.
			RectangleF origBox = GetBoundingBox(points);
			PointF[] normalized = new PointF[points.Length];

			for(int i = 0; i < points.Length; i++)
				normalized[i] = new PointF(points[i].X - origBox.Left, points[i].Y - origBox.Top);

			return normalized;
		}
		/// <summary>
		/// Normalizes a set of points, by changing the starting X/Y positions to 0.
		/// </summary>
		/// <param name="points"></param>
		/// <returns></returns>
		public static Point[] NormalizePoints(Point[] points)
		{
			if(points == null)
				return null;

			Rectangle origBox = GetBoundingBox(points);
			Point[] normalized = new Point[points.Length];

			for(int i = 0; i < points.Length; i++)
				normalized[i] = new Point(points[i].X - origBox.Left, points[i].Y - origBox.Top);

			return normalized;
		}
		/// <summary>
		/// Gets a rectangle's starting point.
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public static Point GetRectangleStartPoint(Rectangle rect)
		{
			return new Point(rect.Left, rect.Top);
		}
		/// <summary>
		/// Gets a rectangle's starting point.
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public static PointF GetRectangleStartPoint(RectangleF rect)
		{
			return new PointF(rect.Left, rect.Top);
		}
		/// <summary>
		/// Ensures no rectangles are outside of the bitmap that has been passed (for cropping or mask operations).
		/// </summary>
		/// <param name="bitmap"></param>
		/// <param name="bounds"></param>
		public static void FixImageBoundries(Bitmap bitmap, Rectangle[] bounds)
		{
			// For some reason, if a image vertice is outside of the image height & width, an exception is thrown.
			// So, I'll just fix this check it beforehand here.
			for(int i = 0; i < bounds.Length; i++)
				bounds[i].Intersect(new Rectangle(Point.Empty, bitmap.Size));
		}
		#endregion

		/// <summary>
		/// Gets a friendly string for a provided PixelFormat enumerator.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public static string GetPixelFormatString(PixelFormat format)
		{
			const string BIT_FORMAT = "{0}bbp {1} ({2})";

			const string RGB = "RGB";
			const string ARGB = "ARGB";
			const string PARGB = "PARGB";
			const string INDEXED = "Indexed";
			const string GRAYSCALE = "Grayscale";

			switch(format)
			{
				case PixelFormat.Undefined:		return "Undefined";
				// Max shares the 64bpp PARGB description.
				case PixelFormat.Max:
				case PixelFormat.Format64bppPArgb: return String.Format(BIT_FORMAT, "64", PARGB, "16/16/16/16");
				case PixelFormat.Format16bppRgb555: return String.Format(BIT_FORMAT, "16", RGB, "5/5/5");
				case PixelFormat.Format16bppRgb565: return String.Format(BIT_FORMAT, "16", RGB, "5/6/5");
				case PixelFormat.Format1bppIndexed: return String.Format(BIT_FORMAT, "1", INDEXED, "Black/White");
				case PixelFormat.Format24bppRgb: return String.Format(BIT_FORMAT, "24", RGB, "8/8/8");
				case PixelFormat.Format32bppRgb: return String.Format(BIT_FORMAT, "32", RGB, "8/8/8");
				case PixelFormat.Format4bppIndexed: return String.Format(BIT_FORMAT, "4", INDEXED, "16 color palette");
				case PixelFormat.Format16bppArgb1555: return String.Format(BIT_FORMAT, "16", ARGB, "1/5/5/5");
				case PixelFormat.Format32bppArgb: return String.Format(BIT_FORMAT, "32", ARGB, "8/8/8/8");
				case PixelFormat.Format16bppGrayScale: return String.Format(BIT_FORMAT, "16", GRAYSCALE, "8");
				case PixelFormat.Format32bppPArgb: return String.Format(BIT_FORMAT, "32", PARGB, "8/8/8/8");
				case PixelFormat.Format48bppRgb: return String.Format(BIT_FORMAT, "48", RGB, "16/16/16");
				// Canonical is described as 32bpp ARGB.
				case PixelFormat.Canonical: return String.Format(BIT_FORMAT, "32", ARGB, "8/8/8/8");
				case PixelFormat.Format64bppArgb: return String.Format(BIT_FORMAT, "64", ARGB, "16/16/16/16"); // 16 bit on each channel
				case PixelFormat.Format8bppIndexed: return String.Format(BIT_FORMAT, "8", INDEXED, "256 color palette");
				case PixelFormat.PAlpha: return "Premultiplied Alpha";
				case PixelFormat.Alpha : return "Alpha";
				case PixelFormat.Extended: return "Extended";
				default: return format.ToString();
			}
		}
		/// <summary>
		/// Calculates the scaling factor for an image that is trying to fit/fill a specified target with no distortion
		/// (or as little distortion as possible).  A scaling factor of 1.0f indicates that the source size (sourceTargetSize)
		/// is large enough already.
		/// </summary>
		/// <param name="targetSurfaceSize"></param>
		/// <param name="sourceTargetSize"></param>
		/// <param name="forceScaling"></param>
		/// <returns></returns>
		public static double CalculateScalingFactor(Size targetSurfaceSize, Size sourceTargetSize, bool forceScaling)
		{
			double retFactor = 0d;
			bool landscape = (targetSurfaceSize.Width > targetSurfaceSize.Height),
				sourceLandscape = (sourceTargetSize.Width > sourceTargetSize.Height);

			int target1 = (landscape ? targetSurfaceSize.Width : targetSurfaceSize.Height);
			int target2 = (landscape ? targetSurfaceSize.Height : targetSurfaceSize.Width);

			int boxA = (sourceLandscape ? sourceTargetSize.Width : sourceTargetSize.Height);
			int boxB = (sourceLandscape ? sourceTargetSize.Height : sourceTargetSize.Width);

			Size scaleBox = Size.Empty;

			// scaled pixels v. total pixels
			double coverageA = (boxA / (double)target1);
			double coverageB = (boxB / (double)target2);

			// If the target is more elongated than the source, scaling is driven by the short
			// side; otherwise by the long side. Both sizes are first oriented long side first.
			if(((double)target1 / (double)target2) > ((double)boxA / (double)boxB))
				scaleBox = new Size((int)Math.Round((double)boxA / coverageB), (int)Math.Round((double)boxB / coverageB));
			else
				scaleBox = new Size((int)Math.Round((double)boxA / coverageA), (int)Math.Round((double)boxB / coverageA));

			// Fraction of area change between the source and the fitted box. For a 400x300 source
			// on an 800x600 target, the box is 800x600 and the value is 1 - 480000/120000 = -3.
			retFactor = 1 - ((scaleBox.Width * scaleBox.Height) / (double)(boxB * boxA));

			// We want the coverage percentage to be no more than 25% in all dimensions.  Otherwise we force
			// scaling to make it so.
			if(retFactor <= 0.25 && !forceScaling)
				return 1;

			// Ratio of the long sides. In the 400x300 on 800x600 example this is 2, returned only
			// when scaling is forced; otherwise -3 <= 0.25 and the method returns 1.
			return target1 / (double)boxA;
		}
		/// <summary>
		/// Distorts a provided source image based on a set of 4 PointF that represent a new area from the original
		/// image (e.g. crops an area quadratically from the original image).
		/// </summary>
		/// <param name="sourceImage">The image being distorted.</param>
		/// <param name="newPoints">The new points representing the coordinates of the original image.</param>
		/// <returns></returns>
		public static Bitmap DistortImage(Bitmap sourceImage, PointF[] newPoints, bool smooth)
		{
			return DistortImage(sourceImage, newPoints, sourceImage.Size, smooth);
		}
		/// <summary>
		/// Distorts a provided source image based on a set of 4 PointF that represent a new area from the original
		/// image (e.g. crops an area quadratically from the original image).
		/// </summary>
		/// <param name="sourceImage">The image being distorted.</param>
		/// <param name="newPoints">The new points representing the coordinates of the original image.</param>
		/// <param name="targetSize">The size of the resulting image.</param>
		/// <returns></returns>
		public static unsafe Bitmap DistortImage(Bitmap sourceImage, PointF[] newPoints, Size targetSize, bool smooth)
		{
			if(newPoints == null || newPoints.Length != 4)
				throw new ArgumentException("newPoints must be an array of 4 points.");

			PointF pA = newPoints[0];
			PointF pB = newPoints[1];
			PointF pC = newPoints[2];
			PointF pD = newPoints[3];

			int sourceW = sourceImage.Width, sourceH = sourceImage.Height;
			int finalW = targetSize.Width, finalH = targetSize.Height;

			Rectangle maskRect = new Rectangle(0, 0, sourceW, sourceH);

			QuadTransform maskQuad = new QuadTransform(maskRect, new PointF[] {pA, pB, pC, pD});
			Bitmap newBitmap = new Bitmap(finalW, finalH, PixelFormat.Format32bppArgb);
			BitmapData sourceData = sourceImage.LockBits(Rectangle.FromLTRB(0, 0, sourceImage.Width, sourceImage.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData newData = newBitmap.LockBits(Rectangle.FromLTRB(0, 0, newBitmap.Width, newBitmap.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
			byte* sourcePointer = (byte*)(void*)sourceData.Scan0;
			byte* newPointer = (byte*)(void*)newData.Scan0;
			uint* bitmapPixel32 = (uint*)0;
			float xPos = 0f, yPos = 0f;
			// newStride holds the source stride and finalStride the target stride, despite the
			// names.
			int newStride = sourceData.Stride, finalStride = newData.Stride;
			byte* pixel, pixelA = (byte*)0, pixelB = (byte*)0, pixelC = (byte*)0, pixelD = (byte*)0;

			for(int y = 0; y < finalH; y++)
				for(int x = 0; x < finalW; x++)
				{
					// Each target pixel is mapped back to a source position. Every output pixel is
					// then visited exactly once, whatever the shape of the quad.
					maskQuad.TransformPoint(x, y, ref xPos, ref yPos);
					
					if(smooth)
					{
						double xPosFraction = xPos - (int)xPos;
						double yPosFraction = yPos - (int)yPos;
						double xPosFractionInverse = 1.0 - xPosFraction;
						double yPosFractionInverse = 1.0 - yPosFraction;

						int xSource = (int)xPos, ySource = (int)yPos;

						// Target pixels that map outside the source are skipped and never written.
						if(xSource < 0 || ySource < 0 || xSource >= sourceW || ySource >= sourceH)
							continue;

						// The right and lower neighbours are clamped to the last column and row,
						// so edge pixels blend with themselves instead of reading past the locked
						// source.
						int xSourcePlusOne = xSource >= sourceW - 1 ? xSource : xSource + 1;
						int ySourcePlusOne = ySource >= sourceH - 1 ? ySource : ySource + 1;

						pixel = newPointer + (y * finalStride) + (x * 4);
						pixelA = sourcePointer + (ySource * newStride) + (xSource * 4);
						pixelB = sourcePointer + (ySource * newStride) + (xSourcePlusOne * 4);
						pixelC = sourcePointer + (ySourcePlusOne * newStride) + (xSource * 4);
						pixelD = sourcePointer + (ySourcePlusOne * newStride) + (xSourcePlusOne * 4);

						// Bilinear blend of the four neighbours. The weights always sum to 1, so a
						// uniform area stays unchanged. For example, with fractions x=0.25 and
						// y=0.5 the weights are A 0.375, B 0.125, C 0.375 and D 0.125.
						pixel[3] = (byte)(pixelA[3] * xPosFractionInverse * yPosFractionInverse +
							pixelB[3] * xPosFraction * yPosFractionInverse +
							pixelC[3] * xPosFractionInverse * yPosFraction +
							pixelD[3] * xPosFraction * yPosFraction);
						pixel[2] = (byte)(pixelA[2] * xPosFractionInverse * yPosFractionInverse +
							pixelB[2] * xPosFraction * yPosFractionInverse +
							pixelC[2] * xPosFractionInverse * yPosFraction +
							pixelD[2] * xPosFraction * yPosFraction);
						pixel[1] = (byte)(pixelA[1] * xPosFractionInverse * yPosFractionInverse +
							pixelB[1] * xPosFraction * yPosFractionInverse +
							pixelC[1] * xPosFractionInverse * yPosFraction +
							pixelD[1] * xPosFraction * yPosFraction);
						pixel[0] = (byte)(pixelA[0] * xPosFractionInverse * yPosFractionInverse +
							pixelB[0] * xPosFraction * yPosFractionInverse +
							pixelC[0] * xPosFractionInverse * yPosFraction +
							pixelD[0] * xPosFraction * yPosFraction);
					}
					else
					{
						// Without smoothing, the nearest source pixel is copied whole as one
						// 32-bit ARGB value.
						int xByte = (int)Math.Round(xPos);
						int yByte = (int)Math.Round(yPos);

						if(xByte < 0 || xByte >= sourceW || yByte < 0 || yByte >= sourceH)
							continue;

						bitmapPixel32 = (uint*)(newPointer + (y * newData.Stride) + (x * 4));
						*bitmapPixel32 = *(uint*)(sourcePointer + (yByte * sourceData.Stride) + (xByte * 4));
					}
				}

			sourceImage.UnlockBits(sourceData);
			newBitmap.UnlockBits(newData);

			return newBitmap;
		}
		/// <summary>
		/// Gets a combined RotateFlipType value based on the rotate and flip types.
		/// </summary>
		/// <param name="rotate"></param>
		/// <param name="flip"></param>
		/// <returns></returns>
		public static RotateFlipType ConvertToRotateFlipType(RotateType rotate, FlipType flip)
		{
			switch(rotate)
			{
				case RotateType.None:
					switch(flip)
					{
						case FlipType.None: return RotateFlipType.RotateNoneFlipNone;
						case FlipType.FlipHorizontal: return RotateFlipType.RotateNoneFlipX;
						// A vertical flip equals a 180 degree rotation plus a horizontal flip.
						case FlipType.FlipVertical: return RotateFlipType.Rotate180FlipX;
						case FlipType.FlipHorizontalVertical: return RotateFlipType.Rotate180FlipNone;
					}
				break;
				case RotateType.Rotate90:
					switch(flip)
					{
						case FlipType.None: return RotateFlipType.Rotate90FlipNone;
						case FlipType.FlipHorizontal: return RotateFlipType.Rotate90FlipX;
						case FlipType.FlipVertical: return RotateFlipType.Rotate270FlipX;
						case FlipType.FlipHorizontalVertical: return RotateFlipType.Rotate270FlipNone;
					}
				break;
				case RotateType.Rotate180:
					switch(flip)
					{
						case FlipType.None: return RotateFlipType.Rotate180FlipNone;
						case FlipType.FlipHorizontal: return RotateFlipType.Rotate180FlipX;
						case FlipType.FlipVertical: return RotateFlipType.RotateNoneFlipX;
						// A 180 degree rotation plus both flips cancels out to no change.
						case FlipType.FlipHorizontalVertical: return RotateFlipType.RotateNoneFlipNone;
					}
				break;
				case RotateType.Rotate270:
					switch(flip)
					{
						case FlipType.None: return RotateFlipType.Rotate270FlipNone;
						case FlipType.FlipHorizontal: return RotateFlipType.Rotate270FlipX;
						case FlipType.FlipVertical: return RotateFlipType.Rotate90FlipX;
						case FlipType.FlipHorizontalVertical: return RotateFlipType.Rotate90FlipNone;
					}
				break;
			}

			// Enum values not matched above fall back to no rotation and no flip.
			return RotateFlipType.RotateNoneFlipNone;
		}
	}
}
