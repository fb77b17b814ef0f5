/*
 * Parses comma-separated strings into drawing and layout values, and traces a bitmap into a
 * GraphicsPath. Integer fields use int.Parse under the current culture. Float fields use the
 * invariant culture, so "1.5" parses with a period on every locale. In the rectangle, size and
 * point parsers, missing parts throw IndexOutOfRangeException and extra parts are ignored.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dranefen.General
{
    public static class Conversions
    {
        public static Rectangle ParseRectangle(string rectString)
        {
            string[] sides = rectString.Split(new char[] { ',' });
            return new Rectangle(int.Parse(sides[0]), int.Parse(sides[1]), int.Parse(sides[2]), int.Parse(sides[3]));
        }

        public static RectangleF ParseRectangleF(string rectString)
        {
            string[] sides = rectString.Split(new char[] { ',' });
            return new RectangleF(float.Parse(sides[0], CultureInfo.InvariantCulture), float.Parse(sides[1], CultureInfo.InvariantCulture), float.Parse(sides[2], CultureInfo.InvariantCulture), float.Parse(sides[3], CultureInfo.InvariantCulture));
        }

        public static Size ParseSize(string sizeString)
        {
            string[] sides = sizeString.Split(new char[] { ',' });
            return new Size(int.Parse(sides[0]), int.Parse(sides[1]));
        }

        public static SizeF ParseSizeF(string sizeString)
        {
            string[] sides = sizeString.Split(new char[] { ',' });
            return new SizeF(float.Parse(sides[0], CultureInfo.InvariantCulture), float.Parse(sides[1], CultureInfo.InvariantCulture));
        }

        public static Point ParsePoint(string pointString)
        {
            PointF p = ParsePointF(pointString);
            // Casting truncates toward zero, so "3.7,-2.9" gives (3, -2).
            return new Point((int)p.X, (int)p.Y);
        }

        public static PointF ParsePointF(string pointString)
        {
            string[] sides = pointString.Split(new char[] { ',' });
            return new PointF(float.Parse(sides[0], CultureInfo.InvariantCulture), float.Parse(sides[1], CultureInfo.InvariantCulture));
        }

        public static Color ParseColor(string colorString)
        {
            return ParseColor(colorString, false);
        }

        public static Color ParseColor(string colorString, bool fromName)
        {
            if (string.IsNullOrEmpty(colorString))
            {
                return Color.Empty;
            }
            if (fromName)
            {
                return Color.FromName(colorString);
            }
            // Three parts are R,G,B with alpha 255, and four parts are A,R,G,B, so "128,255,0,0"
            // is half-transparent red. Any other count gives Color.Empty, and values outside 0–255
            // make FromArgb throw.
            string[] sides = colorString.Split(new char[] { ',' });
            if (sides.Length == 3)
            {
                return Color.FromArgb(int.Parse(sides[0]), int.Parse(sides[1]), int.Parse(sides[2]));
            }
            if (sides.Length == 4)
            {
                return Color.FromArgb(int.Parse(sides[0]), int.Parse(sides[1]), int.Parse(sides[2]), int.Parse(sides[3]));
            }
            return Color.Empty;
        }

        public static Padding ParsePadding(string padString)
        {
            Padding pad = new Padding();
            string[] sides = padString.Split(new char[] { ',' });
            // A single value sets all four sides. Otherwise the order is left,top,right,bottom,
            // and two or three parts throw IndexOutOfRangeException.
            if (sides.Length == 1)
            {
                return new Padding(int.Parse(sides[0]));
            }
            pad.Left = int.Parse(sides[0]);
            pad.Top = int.Parse(sides[1]);
            pad.Right = int.Parse(sides[2]);
            pad.Bottom = int.Parse(sides[3]);
            return pad;
        }

        public static unsafe GraphicsPath BitmapToRegion(Bitmap bitmap, Color transparencyKey, TransparencyMode mode, Point translation)
        {
            // With ColorKeyOpaque, pixels equal to the key go into the path; with any other mode,
            // pixels that differ from the key do. The XOR tests below are true exactly for those
            // pixels.
            bool ColorKeyTransparent = mode == TransparencyMode.ColorKeyOpaque;
            GraphicsUnit units = GraphicsUnit.Pixel;
            RectangleF boundsF = bitmap.GetBounds(ref units);
            Rectangle bounds = new Rectangle((int)boundsF.Left, (int)boundsF.Top, (int)boundsF.Width, (int)boundsF.Height);
            // Packs the key as 0xAARRGGBB, which is how a Format32bppArgb pixel reads as a
            // little-endian uint, so opaque red becomes 0xFFFF0000.
            uint transparencyKeyValue = (((uint)transparencyKey.A) << 24) | (((uint)transparencyKey.R) << 16) | (((uint)transparencyKey.G) << 8) | (((uint)transparencyKey.B) << 0);
            System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(bounds, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            uint* pixels = (uint*)bitmapData.Scan0.ToPointer();

            int height = (int)boundsF.Height;
            int width = (int)boundsF.Width;
            GraphicsPath pool = new GraphicsPath();
            for (int y = 0; y < height; ++y)
            {
                byte* rowStart = (byte*)pixels;
                int x = 0;
                while (x < width)
                {
                    // For a row K,A,A,K in a mode other than ColorKeyOpaque, the run starts at x0
                    // = 1 and stops at x = 3, which adds a rectangle of width 2.
                    if (!(ColorKeyTransparent ^ (*pixels == transparencyKeyValue)))
                    {
                        int x0 = x;
                        while (x < width && !(ColorKeyTransparent ^ (*pixels == transparencyKeyValue)))
                        {
                            ++x;
                            ++pixels;
                        }
                        pool.AddRectangle(new Rectangle(x0 + translation.X, y + translation.Y, x - x0, 1));
                    }
                    // Steps past the pixel that ended the run or failed the test. x may then
                    // exceed width, which only ends the row.
                    ++x;
                    ++pixels;
                }
                // Rows are Stride bytes apart, and Stride can exceed width * 4, so the next row
                // starts from the saved row start.
                pixels = (uint*)(rowStart + bitmapData.Stride);
            }
            // Unlocking releases the bitmap. The returned path holds separate one-pixel-high
            // rectangles and belongs to the caller.
            bitmap.UnlockBits(bitmapData);
            return pool;
        }
    }
}
