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
	}
}
