using System.Drawing;
using System.Drawing.Imaging;

namespace Dranefen.Imaging
{
	/// <summary>
	/// Provides image blending function for merging different images
	/// into single image. Source and target images must be fully or
	/// semitransparent. Otherwise exception will be thrown.
	/// </summary>
    public static class ImageBlender
	{
		/// <summary>
		/// Blends two images along parameters defined in blend
		/// parameters structure. <para/>
		/// Source and target images must be fully or
		/// semitransparent. Otherwise exception will be thrown.
		/// </summary>
		/// <param name="source">Image to blend. Can be transparent.</param>
		/// <param name="target">Image to blend to. Can be transparent.</param>
		/// <param name="bounds">Array of rectangles to blend between, considered as areas of corners.</param>
		/// <param name="blendParams">Parameters of blending.</param>
		public static void Blend(Bitmap source, Bitmap target, Rectangle[] bounds, BlendingParameters blendParams)
		{
			// Point.Empty passes the origin (0, 0) as the offset, so this overload is the same as
			// calling the offset overload with no shift.
			ImageBlender.Blend(source, target, Point.Empty, bounds, blendParams);
		}

		/// <summary>
		/// Blends the source onto the target, the source's origin placed at offset in the target.
		/// Only the parts of the source inside bounds are blended; null bounds blend the whole source.
		/// </summary>
		/// <param name="source">Image to blend. Can be transparent.</param>
		/// <param name="target">Image to blend to. Can be transparent.</param>
		/// <param name="offset">Position of the source in the target.</param>
		/// <param name="bounds">Areas of the source to blend, or null for all of it.</param>
		/// <param name="blendParams">Parameters of blending.</param>
		public static void Blend(Bitmap source, Bitmap target, Point offset, Rectangle[] bounds, BlendingParameters blendParams)
		{
			Rectangle sourceRect = new Rectangle(Point.Empty, source.Size);
			if (bounds == null)
				bounds = new Rectangle[] { sourceRect };
			Rectangle targetRect = new Rectangle(Point.Empty, target.Size);
			BitmapData sourceData = source.LockBits(sourceRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			BitmapData targetData = target.LockBits(targetRect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
			try
			{
				byte[] src = new byte[sourceData.Stride * source.Height];
				byte[] dst = new byte[targetData.Stride * target.Height];
				System.Runtime.InteropServices.Marshal.Copy(sourceData.Scan0, src, 0, src.Length);
				System.Runtime.InteropServices.Marshal.Copy(targetData.Scan0, dst, 0, dst.Length);
				foreach (Rectangle bound in bounds)
				{
					Rectangle area = Rectangle.Intersect(bound, sourceRect);
					area.Intersect(new Rectangle(-offset.X, -offset.Y, target.Width, target.Height));
					for (int y = area.Top; y < area.Bottom; y++)
					{
						for (int x = area.Left; x < area.Right; x++)
						{
							int s = y * sourceData.Stride + x * 4;
							int t = (y + offset.Y) * targetData.Stride + (x + offset.X) * 4;
							blendParams.Blender(src[s + 3], src[s + 2], src[s + 1], src[s], ref dst[t + 3], ref dst[t + 2], ref dst[t + 1], ref dst[t], blendParams.Factor);
						}
					}
				}
				System.Runtime.InteropServices.Marshal.Copy(dst, 0, targetData.Scan0, dst.Length);
			}
			finally
			{
				source.UnlockBits(sourceData);
				target.UnlockBits(targetData);
			}
		}
	}
}
