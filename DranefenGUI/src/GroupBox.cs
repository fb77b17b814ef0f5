using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// A group box whose caption is drawn in its own colour and font.
	/// </summary>
	[ToolboxItem(true)]
	public class GroupBox : System.Windows.Forms.GroupBox
	{
		private Color captionColor = Color.Black;
		private Font captionFont;

		public GroupBox()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Gets or sets the colour of the caption.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		public Color CaptionColor
		{
			get { return captionColor; }
			set
			{
				captionColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the font of the caption; by default the control's font.
		/// </summary>
		public Font CaptionFont
		{
			get { return captionFont ?? Font; }
			set
			{
				captionFont = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Size caption = TextRenderer.MeasureText(e.Graphics, Text, CaptionFont);
			int top = caption.Height / 2;
			Rectangle frame = new Rectangle(0, top, Width - 1, Height - top - 1);
			using (Pen pen = new Pen(SystemColors.ControlDark))
				e.Graphics.DrawRectangle(pen, frame);
			if (string.IsNullOrEmpty(Text))
				return;
			Rectangle captionRectangle = new Rectangle(6, 0, caption.Width, caption.Height);
			using (SolidBrush brush = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(brush, captionRectangle);
			TextRenderer.DrawText(e.Graphics, Text, CaptionFont, captionRectangle, Enabled ? CaptionColor : SystemColors.GrayText);
		}
	}
}
