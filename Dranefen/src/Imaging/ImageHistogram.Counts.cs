/*
 * Builds a 256-level histogram of a bitmap region. It copies the region's pixels into a managed
 * array while holding syncRoot, which releases the bitmap quickly. It then counts red, green, blue
 * and intensity levels into arrays, but only for the channels requested. It also tracks the single
 * largest count across all included arrays.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
namespace Dranefen.Imaging
{
  public static partial class ImageHistogram
  {
    /// <summary>
    /// Counts the pixels of each level (0 to 255) per included channel inside sourceRectangle
    /// (Rectangle.Empty means the whole image). Counts of excluded channels stay null.
    /// </summary>
    public static ImageHistogramData GetImageHistogramData(Bitmap image, Rectangle sourceRectangle, Channels channel)
    {
      if(image==null) return null;
      // Intersecting clips a rectangle that lies partly outside the image. One that lies wholly
      // outside leaves an empty area, so nothing is counted and maximum stays 0.
      Rectangle area = sourceRectangle.IsEmpty ? new Rectangle(Point.Empty, image.Size) : Rectangle.Intersect(sourceRectangle, new Rectangle(Point.Empty, image.Size));
      uint[]
        countR = (channel & Channels.R)!=0 ? new uint[256] : null,
        countG = (channel & Channels.G)!=0 ? new uint[256] : null,
        countB = (channel & Channels.B)!=0 ? new uint[256] : null,
        countRGB = (channel & Channels.RGB)!=0 ? new uint[256] : null;
      uint maximum=0;
      if(area.Width>0 && area.Height>0)
      {
        byte[] pixels;
        int stride;
        lock(syncRoot)
        {
          // Asking for Format32bppArgb makes every pixel four bytes in blue, green, red, alpha
          // order, whatever the source format is. This is why the loop reads pixel bytes 0 to 2 as
          // b, g, r.
          BitmapData data = image.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
          stride = data.Stride;
          pixels = new byte[stride * area.Height];
          System.Runtime.InteropServices.Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
          image.UnlockBits(data);
        }
        for(int y=0; y<area.Height; y++)
          for(int x=0; x<area.Width; x++)
          {
            // Rows start at multiples of the stride, not of the width times four. With stride 400,
            // pixel (3, 2) starts at byte 812.
            int i = y*stride + x*4;
            byte b = pixels[i], g = pixels[i+1], r = pixels[i+2];
            if(countR!=null) maximum = Math.Max(maximum, ++countR[r]);
            if(countG!=null) maximum = Math.Max(maximum, ++countG[g]);
            if(countB!=null) maximum = Math.Max(maximum, ++countB[b]);
            // The intensity is clamped so that a value of 256 or more still lands in the last
            // bucket instead of indexing past the array.
            if(countRGB!=null) maximum = Math.Max(maximum, ++countRGB[Math.Min(255, (int)ImagingHelpers.GetPixelIntensity(r, g, b))]);
          }
      }
      return new ImageHistogramData(channel, countR, countG, countB, countRGB, maximum);
    }
  }
}
