/*
 * Holds nine bitmaps for the corners, edges and center of a frame, one public field each. Dispose
 * releases each bitmap that is set and then nulls all nine fields through Clear, while Clear alone
 * only drops the references.
 */
using System;
using System.Drawing;

namespace Dranefen.GUI
{
	public sealed class ImagesStructure: IDisposable
	{
		public Bitmap TopLeft;
		public Bitmap Top;
		public Bitmap TopRight;
		public Bitmap Left;
		public Bitmap Center;
		public Bitmap Right;
		public Bitmap BottomLeft;
		public Bitmap Bottom;
		public Bitmap BottomRight;

		/// <summary>
		/// Leaves the bitmaps undisposed, so any bitmaps still in use must be disposed elsewhere.
		/// </summary>
		public void Clear()
		{
			TopLeft = null;
			Top = null;
			TopRight = null;
			Left = null;
			Center = null;
			Right = null;
			BottomLeft = null;
			Bottom = null;
			BottomRight = null;
		}

		public void Dispose()
		{
			if (TopLeft != null) TopLeft.Dispose();
			if (Top != null) Top.Dispose();
			if (TopRight != null) TopRight.Dispose();
			if (Left != null) Left.Dispose();
			if (Center != null) Center.Dispose();
			if (Right != null) Right.Dispose();
			if (BottomLeft != null) BottomLeft.Dispose();
			if (Bottom != null) Bottom.Dispose();
			if (BottomRight != null) BottomRight.Dispose();
			Clear();
		}
	}
}
