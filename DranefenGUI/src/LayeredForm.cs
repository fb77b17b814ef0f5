/*
 * Makes a form a per-pixel alpha layered window and draws it from a 32-bit ARGB bitmap.
 * CreateParams adds the layered extended style outside design mode. SetBitmap selects a GDI copy
 * of the bitmap into a memory device context compatible with the screen. It then passes that
 * context to UpdateLayeredWindow at the form's current position and releases every GDI object in a
 * finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Dranefen.General.Windows;

namespace Dranefen.GUI
{
	public class LayeredForm: Form
	{
		public void SetBitmap(Bitmap bitmap)
		{
			// A constant alpha of 255 leaves each pixel's own alpha unscaled.
			SetBitmap(bitmap, 255);
		}

		public void SetBitmap(Bitmap bitmap, Int32 opacity)
		{
			if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
				throw new ApplicationException("NetworkClient.Dranefen.GUI.LayeredForm.SetBitmap: The bitmap must be 32bpp with alpha-channel.");

			IntPtr screenDC = NativeMethods.GetDC(IntPtr.Zero);
			IntPtr memDC = NativeMethods.CreateCompatibleDC(screenDC);
			IntPtr hBitmap = IntPtr.Zero, oldBitmap = IntPtr.Zero;

			try
			{
				hBitmap = bitmap.GetHbitmap(Color.FromArgb(0));
				oldBitmap = NativeMethods.SelectObject(memDC, hBitmap);

				NativeMethods.Size size = new NativeMethods.Size(bitmap.Width, bitmap.Height);
				NativeMethods.winPoint sourceLocation = new NativeMethods.winPoint(0, 0);
				NativeMethods.winPoint topPos = new NativeMethods.winPoint(this.Left, this.Top);
				NativeMethods.BLENDFUNCTION blend = new NativeMethods.BLENDFUNCTION();
				blend.BlendOp = NativeMethods.AC_SRC_OVER;
				blend.BlendFlags = 0;
				// Opacity is cast to a byte, so values outside 0 to 255 wrap; for example, 300
				// becomes 44.
				blend.SourceConstantAlpha = (byte)opacity;
				// Makes each pixel's alpha take part in the blend along with the constant alpha.
				blend.AlphaFormat = NativeMethods.AC_SRC_ALPHA;

				NativeMethods.UpdateLayeredWindow(this.Handle, screenDC, ref topPos, ref size, memDC, ref sourceLocation, 0, ref blend, NativeMethods.ULW_ALPHA);
			}
			finally
			{
				NativeMethods.ReleaseDC(IntPtr.Zero, screenDC);
				// The old bitmap is selected back before DeleteObject, because GDI does not delete
				// a bitmap that is still selected into a device context.
				if (hBitmap != IntPtr.Zero)
				{
					NativeMethods.SelectObject(memDC, oldBitmap);
					NativeMethods.DeleteObject(hBitmap);
				}
				NativeMethods.DeleteDC(memDC);
			}
		}

		protected override CreateParams CreateParams
		{
			get
			{
				if (!this.DesignMode)
				{
					CreateParams cp = base.CreateParams;
					// The layered style is what lets UpdateLayeredWindow draw the window from
					// SetBitmap.
					cp.ExStyle |= NativeMethods.WS_EX_LAYERED;
					return cp;
				}

				return base.CreateParams;
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			NativeMethods.DisableProcessWindowsGhosting();
			NativeMethods.SetWindowTheme(this.Handle, string.Empty, string.Empty);
			base.OnHandleCreated(e);
		}
	}
}
