/*
 * Surface wraps a bitmap whose whole area stays locked as 32bpp ARGB, so filters can read and
 * write pixels through raw pointers. The constructor clamps the bounding box, sets the size fields
 * and then locks. The pointer methods compute addresses from the lock's start pointer and stride,
 * and they are valid only while the bitmap is locked. The surface owns its bitmap, and Dispose
 * unlocks it and then disposes it.
 */
using Dranefen.PluginsInterface.Filtering;

namespace Dranefen.PluginsInterface.Filtering
{
	public sealed class Surface : System.ICloneable, System.IDisposable
	{
		private System.Drawing.Bitmap m_Bitmap;
		private System.Drawing.Imaging.BitmapData m_BitmapData;
		private int m_Width;
		private int m_Height;
		private System.Drawing.Size m_Size;
		private int m_Length;
		private unsafe byte* m_Scan0;
		private System.Drawing.Rectangle m_Bounds;
		private System.Drawing.Rectangle m_BoundingBox;
		private int m_PixelsCount;
		private bool m_ReadOnly;
		public Surface(System.Drawing.Bitmap bitmap, System.Drawing.Rectangle boundingBox) : this(bitmap, boundingBox, false)
		{
		}
		public Surface(System.Drawing.Bitmap bitmap, System.Drawing.Rectangle boundingBox, bool readOnly)
		{
			if (bitmap == null)
			{
				throw new System.ArgumentNullException(a.ag(2099788862));
			}
			// An Empty box means the whole bitmap; any other box is clipped to the bitmap, so
			// (-5,10,50,50) on a 40x40 bitmap becomes left 0, top 10, right 40, bottom 40.
			m_BoundingBox = boundingBox == System.Drawing.Rectangle.Empty ? new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height) : System.Drawing.Rectangle.FromLTRB(System.Math.Max(boundingBox.Left, 0), System.Math.Max(boundingBox.Top, 0), System.Math.Min(boundingBox.Right, bitmap.Width), System.Math.Min(boundingBox.Bottom, bitmap.Height));
			m_Bitmap = bitmap;
			m_ReadOnly = readOnly;
			// The dimensions must be set first because LockSurface locks m_Bounds.
			InitializeDimensions();
			LockSurface();
		}
		public static int BitsPerPixel = 4;
		public unsafe void GetPixelColors(int x, int y, out byte* alpha, out byte* red, out byte* green, out byte* blue)
		{
			// The address is start + y*Stride + x*4, computed in long arithmetic, and the memory
			// order is blue, green, red, alpha. For x 3, y 2 and stride 400 the offset is 812.
			// There is no range check.
			byte* pixel = m_Scan0 + (long)y * m_BitmapData.Stride + (long)x * BitsPerPixel;
			alpha = pixel + 3;
			red = pixel + 2;
			green = pixel + 1;
			blue = pixel;
		}
		public unsafe void GetPixelColors(int x, int y, out byte* red, out byte* green, out byte* blue)
		{
			byte* pixel = m_Scan0 + (long)y * m_BitmapData.Stride + (long)x * BitsPerPixel;
			red = pixel + 2;
			green = pixel + 1;
			blue = pixel;
		}
		public unsafe byte* GetPixelPointerAsByte(int x, int y)
		{
			return m_Scan0 + (long)y * m_BitmapData.Stride + (long)x * BitsPerPixel;
		}
		public unsafe int* GetPixelPointerAsInt(int x, int y)
		{
			// On little-endian hardware, reading this int gives the pixel as 0xAARRGGBB.
			return (int*)(m_Scan0 + (long)y * m_BitmapData.Stride + (long)x * BitsPerPixel);
		}
		public unsafe void DrawSurface(Surface source)
		{
			if (m_ReadOnly)
			{
				throw new System.Exception(a.ag(2099788845));
			}
			// Both surfaces must be locked and have the same bounding box and bounds; the copy
			// covers the whole bitmap, not only the bounding box.
			if (source.BoundingBox != m_BoundingBox || source.Bounds != m_Bounds)
			{
				throw new System.Exception(a.ag(2099788875));
			}
			System.Drawing.Rectangle bounds = source.Bounds;
			int right = bounds.Right;
			int bottom = bounds.Bottom;
			for (int x = bounds.Left; x < right; x++)
			{
				for (int y = bounds.Top; y < bottom; y++)
				{
					*GetPixelPointerAsInt(x, y) = *source.GetPixelPointerAsInt(x, y);
				}
			}
		}
		public int Length
		{
			get
			{
				return m_Length;
			}
		}
		public System.Drawing.Size Size
		{
			get
			{
				return m_Size;
			}
		}
		public int Width
		{
			get
			{
				return m_Width;
			}
		}
		public int Height
		{
			get
			{
				return m_Height;
			}
		}
		public System.Drawing.Rectangle Bounds
		{
			get
			{
				return m_Bounds;
			}
		}
		public System.Drawing.Imaging.PixelFormat PixelFormat
		{
			get
			{
				return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
			}
		}
		public System.Drawing.Rectangle BoundingBox
		{
			get
			{
				return m_BoundingBox;
			}
		}
		public bool Ready
		{
			get
			{
				// Returns false after ReleaseSurface or Dispose, since both of them clear the lock
				// data.
				return m_Bitmap != null && m_BitmapData != null;
			}
		}
		public int PixelsCount
		{
			get
			{
				return m_PixelsCount;
			}
		}
		object System.ICloneable.Clone()
		{
			return Clone();
		}
		public Surface CloneAsReadOnly()
		{
			return CreateClone(true);
		}
		public Surface Clone()
		{
			return CreateClone(false);
		}
		private Surface CreateClone(bool readOnly)
		{
			// The lock is released so GDI+ can draw from the bitmap, and it is restored
			// afterwards; the new Surface owns and locks its own copy of the bitmap.
			UnlockSurface();
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(m_Width, m_Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			graphics.DrawImage(m_Bitmap, m_Bounds, m_Bounds, System.Drawing.GraphicsUnit.Pixel);
			graphics.Dispose();
			Surface clone = new Surface(bitmap, m_BoundingBox, readOnly);
			LockSurface();
			return clone;
		}
		public void ReleaseSurface()
		{
			// Unlocks without disposing; LockSurface can lock the bitmap again later.
			UnlockSurface();
		}
		public void Dispose()
		{
			UnlockSurface();
			if (m_Bitmap != null)
			{
				m_Bitmap.Dispose();
			}
			m_Bitmap = null;
		}
		private void UnlockSurface()
		{
			if (m_Bitmap != null && m_BitmapData != null)
			{
				m_Bitmap.UnlockBits(m_BitmapData);
			}
			// Clearing the lock data turns a repeated unlock into a no-op.
			m_BitmapData = null;
		}
		public unsafe void LockSurface()
		{
			// Always locks the whole bitmap as 32bpp ARGB, read-only or read-write depending on
			// the flag.
			m_BitmapData = m_Bitmap.LockBits(m_Bounds, m_ReadOnly ? System.Drawing.Imaging.ImageLockMode.ReadOnly : System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			m_Scan0 = (byte*)m_BitmapData.Scan0.ToPointer();
		}
		private void InitializeDimensions()
		{
			m_Width = m_Bitmap.Width;
			m_Height = m_Bitmap.Height;
			m_Size = new System.Drawing.Size(m_Width, m_Height);
			m_Bounds = new System.Drawing.Rectangle(0, 0, m_Width, m_Height);
			// Stride padding is not counted: a 10x5 bitmap gives a Length of 200 bytes and 50
			// pixels.
			m_Length = m_Width * m_Height * BitsPerPixel;
			m_PixelsCount = m_Width * m_Height;
		}
	}
}
