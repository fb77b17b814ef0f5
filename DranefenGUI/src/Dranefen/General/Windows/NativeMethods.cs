/*
 * Declares the Win32 message values, hit-test codes, native structures and user32, gdi32, uxtheme
 * and shell32 imports used through P/Invoke, plus one managed helper, Wallpaper.Set. The
 * structures are laid out sequentially, so their field order must stay that of the native types
 * they are passed as, by ref or, for TRACKMOUSEEVENT, as a class. Wallpaper.Set downloads, saves
 * as BMP, writes the registry and then calls SystemParametersInfo, in that order, so the system
 * reads a file and style that already exist.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Dranefen.General.Windows
{
	/// <summary>
	/// Windows API declarations (user32, gdi32, uxtheme, shell32) used by the skinned forms and
	/// controls.
	/// </summary>
	public static class NativeMethods
	{
		#region Constants
		/// <summary>
		/// Message.Result is an IntPtr, so these give the 1 and 0 answers in the form a window
		/// procedure returns.
		/// </summary>
		public static readonly IntPtr TRUE = new IntPtr(1);
		public static readonly IntPtr FALSE = IntPtr.Zero;

		/// <summary>
		/// Standard Win32 message identifiers, compared against Message.Msg in window procedures.
		/// </summary>
		public const int WM_ERASEBKGND = 0x0014;
		public const int WM_GETMINMAXINFO = 0x0024;
		public const int WM_NCCALCSIZE = 0x0083;
		public const int WM_NCHITTEST = 0x0084;
		public const int WM_NCPAINT = 0x0085;
		public const int WM_NCACTIVATE = 0x0086;
		public const int WM_NCMOUSEMOVE = 0x00A0;
		public const int WM_NCLBUTTONDOWN = 0x00A1;
		public const int WM_NCLBUTTONUP = 0x00A2;
		public const int WM_NCLBUTTONDBLCLK = 0x00A3;
		public const int WM_NCMOUSELEAVE = 0x02A2;

		/// <summary>
		/// Values returned from WM_NCHITTEST to tell Windows which part of the window lies under
		/// the cursor.
		/// </summary>
		public const int HTCLIENT = 1;
		public const int HTCAPTION = 2;
		public const int HTLEFT = 10;
		public const int HTRIGHT = 11;
		public const int HTTOP = 12;
		public const int HTTOPLEFT = 13;
		public const int HTTOPRIGHT = 14;
		public const int HTBOTTOM = 15;
		public const int HTBOTTOMLEFT = 16;
		public const int HTBOTTOMRIGHT = 17;
		/// <summary>
		/// Aliases with the same values as HTCAPTION, HTBOTTOM and HTBOTTOMRIGHT; either name gives
		/// the same result.
		/// </summary>
		public const int HT_CAPTION = HTCAPTION;
		public const int HT_BOTTOM = HTBOTTOM;
		public const int HT_BRCORNER = HTBOTTOMRIGHT;

		/// <summary>
		/// Used together for per-pixel alpha: the window needs the WS_EX_LAYERED style before
		/// UpdateLayeredWindow with ULW_ALPHA and a BLENDFUNCTION of AC_SRC_OVER and AC_SRC_ALPHA
		/// takes effect.
		/// </summary>
		public const int WS_EX_LAYERED = 0x00080000;
		public const int ULW_ALPHA = 0x00000002;
		public const byte AC_SRC_OVER = 0x00;
		public const byte AC_SRC_ALPHA = 0x01;
		#endregion Constants

		#region Structures
		public enum TernaryRasterOperations : uint
		{
			/// <summary>
			/// Raster operation for BitBlt that copies the source pixels to the destination
			/// unchanged.
			/// </summary>
			SRCCOPY = 0x00CC0020
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			/// <summary>
			/// Converts the edges back to a Rectangle: left 10, top 20, right 110, bottom 70 give X
			/// 10, Y 20, width 100, height 50.
			/// </summary>
			public Rectangle Rect
			{
				get { return Rectangle.FromLTRB(this.left, this.top, this.right, this.bottom); }
			}

			/// <summary>
			/// Right and Bottom are exclusive edges in both types, so Rect returns the same
			/// rectangle that went in.
			/// </summary>
			public static RECT FromRectangle(Rectangle rectangle)
			{
				RECT rect = new RECT();
				rect.left = rectangle.Left;
				rect.top = rectangle.Top;
				rect.right = rectangle.Right;
				rect.bottom = rectangle.Bottom;
				return rect;
			}
		}

		/// <summary>
		/// Field order follows the native structure that WM_NCCALCSIZE points to in LParam when
		/// WParam is nonzero; the handler rewrites the first rectangle to set the client area.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct NCCALCSIZE_PARAMS
		{
			public RECT rectProposed;
			public RECT rectBeforeMove;
			public RECT rectClientBeforeMove;
			public IntPtr lppos;
		}

		/// <summary>
		/// System.Drawing.Point is two sequential ints, the layout of the native POINT, so it can
		/// fill these fields directly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public Point ptReserved;
			public Point ptMaxSize;
			public Point ptMaxPosition;
			public Point ptMinTrackSize;
			public Point ptMaxTrackSize;
		}

		/// <summary>
		/// Inside NativeMethods this name hides System.Drawing.Size, so code here that wants the
		/// drawing type must write it out in full.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Size
		{
			public int cx;
			public int cy;

			public Size(int cx, int cy)
			{
				this.cx = cx;
				this.cy = cy;
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct winPoint
		{
			public int x;
			public int y;

			public winPoint(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}

		/// <summary>
		/// Pack = 1 keeps the four bytes next to each other with no padding, as UpdateLayeredWindow
		/// reads them.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct BLENDFUNCTION
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		/// <summary>
		/// A class, so that it is passed by reference and can be kept between calls.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class TRACKMOUSEEVENT
		{
			/// <summary>
			/// The API needs this size set, so every new instance starts with the marshalled size
			/// of the class.
			/// </summary>
			public int cbSize = Marshal.SizeOf(typeof(TRACKMOUSEEVENT));
			public int dwFlags;
			public IntPtr hwndTrack;
			public int dwHoverTime;
		}

		/// <summary>
		/// CharSet.Auto must match the one on SHGetFileInfo so both sides use the same character
		/// width for the fixed 260- and 80-character buffers.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}
		#endregion Structures

		#region user32
		/// <summary>
		/// A DC from GetDC or GetWindowDC has to be handed back with ReleaseDC for the same window.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern IntPtr GetWindowDC(IntPtr hWnd);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

		[DllImport("user32.dll")]
		public static extern int GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		/// <summary>
		/// Copies hdcSrc to the layered window at pptDst with size psize; the window must carry
		/// WS_EX_LAYERED.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref winPoint pptDst, ref Size psize, IntPtr hdcSrc, ref winPoint pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

		[DllImport("user32.dll")]
		public static extern bool TrackMouseEvent([In, Out] TRACKMOUSEEVENT lpEventTrack);

		[DllImport("user32.dll")]
		public static extern void DisableProcessWindowsGhosting();

		[DllImport("user32.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);
		#endregion user32

		#region gdi32
		/// <summary>
		/// Memory DCs and bitmaps made here are freed with DeleteDC and DeleteObject; SelectObject
		/// returns the object it replaced, which is selected back before the bitmap is deleted.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int nWidth, int nHeight);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern bool BitBlt(IntPtr hdc, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteDC(IntPtr hdc);
		#endregion gdi32

		#region uxtheme
		/// <summary>
		/// Sets which visual-style class a window draws with; returns an HRESULT, zero on success.
		/// </summary>
		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		public static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);
		#endregion uxtheme

		#region shell32
		/// <summary>
		/// When the flags ask for an icon, the returned hIcon belongs to the caller and is freed
		/// with DestroyIcon.
		/// </summary>
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
		#endregion shell32

		/// <summary>
		/// Sets the desktop wallpaper.
		/// </summary>
		public static class Wallpaper
		{
			/// <summary>
			/// Action and flags for SystemParametersInfo: set the wallpaper, write the change to
			/// the user profile and broadcast it to other windows.
			/// </summary>
			private const int SPI_SETDESKWALLPAPER = 20;
			private const int SPIF_UPDATEINIFILE = 0x01;
			private const int SPIF_SENDWININICHANGE = 0x02;

			public enum Style : int
			{
				Tiled,
				Centered,
				Stretched
			}

			/// <summary>
			/// Loads the image at the address, saves it as a bitmap in the temporary folder and
			/// makes it the desktop wallpaper with the given style.
			/// </summary>
			public static void Set(Uri uri, Style style)
			{
				// The same temporary file is overwritten on each call.
				string tempPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
				// A download or decode error throws here, before the registry or the wallpaper is
				// touched.
				using (Stream stream = new WebClient().OpenRead(uri.ToString()))
				using (Image image = Image.FromStream(stream)) {
					image.Save(tempPath, ImageFormat.Bmp);
				}

				// Trace: Stretched writes "2" and "0", Tiled writes "1" and "1", Centered writes
				// "1" and "0".
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop")) {
					key.SetValue(@"WallpaperStyle", style == Style.Stretched ? "2" : "1");
					key.SetValue(@"TileWallpaper", style == Style.Tiled ? "1" : "0");
				}

				// Runs after the image is saved and the style written, so the system applies both
				// together.
				SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, tempPath, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
			}
		}
	}
}
