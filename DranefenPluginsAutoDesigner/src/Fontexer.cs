using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// Draws a list of texts, each in its own area, font and colour and with an optional shadow,
	/// onto an image.
	/// </summary>
	public class Fontexer
	{
		/// <summary>
		/// One text to draw and how to draw it.
		/// </summary>
		public class TextProperties
		{
			private string text;
			private Font font;
			private Color color;

			/// <summary>
			/// Initializes a new <see cref="TextProperties"/> instance with no area, no format and no
			/// shadow.
			/// </summary>
			/// <param name="text">the text to draw.</param>
			/// <param name="font">the font to draw it in.</param>
			/// <param name="color">the colour to draw it in.</param>
			public TextProperties(string text, Font font, Color color)
			{
				this.text = text;
				this.font = font;
				this.color = color;
			}

			public string Text { get { return text; } }

			public Font Font { get { return font; } }

			public Color Color { get { return color; } }

			/// <summary>
			/// Gets or sets the area of the image the text is laid out in.
			/// </summary>
			public RectangleF TextArea { get; set; }

			/// <summary>
			/// Gets or sets the alignment and direction of the text; null lays it out from the top
			/// left.
			/// </summary>
			public StringFormat TextFormat { get; set; }

			public bool Shadowed { get; set; }

			/// <summary>
			/// Gets or sets how far the shadow lies from the text; used only when shadowed.
			/// </summary>
			public Point ShadowOffset { get; set; }

			public Color ShadowColor { get; set; }
		}

		private List<TextProperties> texts = new List<TextProperties>();

		/// <summary>
		/// Gets the texts to draw, in drawing order.
		/// </summary>
		public List<TextProperties> Texts
		{
			get { return texts; }
		}

		/// <summary>
		/// Draws every text onto the image, each shadow under its own text.
		/// </summary>
		/// <param name="image">the image to draw on; it keeps what it already holds.</param>
		public void FillTextImage(Bitmap image)
		{
			using (Graphics g = Graphics.FromImage(image))
			{
				g.TextRenderingHint = TextRenderingHint.AntiAlias;
				foreach (TextProperties text in texts)
				{
					if (text.Shadowed)
					{
						RectangleF shadowArea = text.TextArea;
						shadowArea.Offset(text.ShadowOffset);
						using (Brush shadow = new SolidBrush(text.ShadowColor))
							g.DrawString(text.Text, text.Font, shadow, shadowArea, text.TextFormat);
					}
					using (Brush brush = new SolidBrush(text.Color))
						g.DrawString(text.Text, text.Font, brush, text.TextArea, text.TextFormat);
				}
			}
		}
	}
}
