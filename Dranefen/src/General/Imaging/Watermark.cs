namespace Dranefen.General.Imaging
{
	using System;
	using System.Drawing;
	using System.Drawing.Text;

	/// <summary>
	/// Draws a credit line down the right edge of an image, rotated 90 degrees, with a drop shadow.
	/// </summary>
	public static class Watermark
	{
		public static string LongText;
		public static string ShortText;
		public static FontFamily FontFamily;
		public static FontStyle FontStyle;
		public static SolidBrush Brush;
		public static SolidBrush ShadowBrush;
		public static StringFormat StringFormat;

		static Watermark()
		{
			Initialize();
		}

		/// <summary>
		///   Initializes the watermark settings.
		/// </summary>
		private static void Initialize()
		{
			LongText = "Created with http://www.pelvifen.example";
			ShortText = "pelvifen.example";
			try
			{
				// The FontFamily constructor throws when the font is not installed; the fallback
				// turns bold.
				var family = new FontFamily("Lucida Console");
				FontStyle = FontStyle.Regular;
				FontFamily = family;
			}
			catch (Exception)
			{
				FontFamily = new FontFamily(GenericFontFamilies.SansSerif);
				FontStyle = FontStyle.Bold;
			}

			Brush = new SolidBrush(Color.FromArgb(150, Color.White));
			ShadowBrush = new SolidBrush(Color.FromArgb(100, Color.Black));
			// GenericTypographic leaves out GDI+'s extra padding. Far alignment puts the text at
			// the far end of the rotated line, and NoWrap keeps it on one line.
			StringFormat = new StringFormat(StringFormat.GenericTypographic);
			StringFormat.Alignment = StringAlignment.Far;
			StringFormat.Trimming = StringTrimming.Character;
			StringFormat.FormatFlags = StringFormatFlags.NoWrap |
			                           StringFormatFlags.LineLimit;
		}

		/// <summary>
		///   Renders the watermark on an image.
		/// </summary>
		/// <param name="image"> The image to apply watermark. </param>
		public static Bitmap Set(Bitmap image)
		{
			using (var g = Graphics.FromImage(image))
			{
				Set(g);
			}

			return image;
		}

		/// <summary>
		///   Renders the watermark.
		/// </summary>
		/// <param name="g"> The Graphics object. </param>
		public static void Set(Graphics g)
		{
			var size = g.VisibleClipBounds.Size;
			// Font size scales with image height, with a floor of 1000/DpiY. Example: at 96 dpi
			// and 1000 px tall, max(10.4, 15.6) = 15.6.
			var fontSize =
				(float)
				Math.Max(1000f / g.DpiY,
				         size.Height / g.DpiY * 1.5f);
			// Shadow offset is 1 px for each started 1000 px of height, e.g. 2 px for 1500 px.
			var offset = (int) Math.Ceiling(size.Height / 1000f);
			var shadowOffset = new PointF(offset, offset);
			var padding = new SizeF((size.Width / 50.0f),
			                         (size.Height / 50.0f));
			Font font = null;
			try
			{
				font = new Font(FontFamily, fontSize, FontStyle);
			}
			catch
			{
				font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle);
			}


			Set(g, LongText, font, Brush, ShadowBrush, StringFormat,
			    shadowOffset, padding, TextRenderingHint.AntiAlias);
			font.Dispose();
		}

		/// <summary>
		///   Renders a watermark.
		/// </summary>
		/// <param name="g"> The Graphics object. </param>
		/// <param name="text"> The text. </param>
		/// <param name="font"> The font. </param>
		/// <param name="textBrush"> The text brush. </param>
		/// <param name="shadowBrush"> The shadow brush. </param>
		/// <param name="stringFormat"> The string format. </param>
		/// <param name="shadowOffset"> The shadow offset. </param>
		/// <param name="padding"> The padding. </param>
		/// <param name="textRenderingHint"> The text rendering hint. </param>
		public static void Set(Graphics g, string text, Font font,
		                       Brush textBrush, Brush shadowBrush,
		                       StringFormat stringFormat,
		                       PointF shadowOffset, SizeF padding,
		                       TextRenderingHint textRenderingHint)
		{
			if (font != null)
			{
				var size = g.VisibleClipBounds.Size;
				// Width and height are swapped because the text is drawn after a 90-degree
				// rotation.
				var rectangle = new RectangleF(0, 0, size.Height, size.Width);
				rectangle.Inflate(-padding.Width, -padding.Height);
				var type = g.TextRenderingHint;
				g.TextRenderingHint = textRenderingHint;
				// Moving to the right edge and then rotating makes x run downward along that edge.
				g.TranslateTransform(size.Width, 0);
				g.RotateTransform(90);
				// Falls back to the short text when the long one is longer than the image height.
				var str = text == LongText &&
				          g.MeasureString(text, font).Width > size.Height
				          	? ShortText
				          	: text;
				g.DrawString(str, font, shadowBrush, rectangle,
				             stringFormat);
				// The shadow is drawn first at the unshifted spot, then the text moves back by the
				// offset so that the shadow shows below it.
				rectangle.Offset(-shadowOffset.X, -shadowOffset.Y);
				g.DrawString(str, font, textBrush, rectangle,
				             stringFormat);
				// Undoes the transform and the rendering hint so the caller's Graphics is left as
				// it was found.
				g.ResetTransform();
				g.TextRenderingHint = type;
			}
		}
	}
}
