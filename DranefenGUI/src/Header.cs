using System;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;

using Dranefen.General;
using Dranefen.GUI.Editors;

namespace Dranefen.GUI
{
	/// <summary>
	/// Custom skinned header control.
	/// </summary>
	[ToolboxItem(true)]
	[DefaultProperty("Text")]
	public sealed class Header : BaseControl
	{
		#region Fields
		private Orientation _orientation;
		private bool _flipText;
		private string _style = string.Empty;
		private string _defaultSkinPath = "Header\\";
		private TextRenderingHint _textRenderingHint = TextRenderingHint.ClearTypeGridFit;
		
		/// <summary>
		/// The fallback format uses the shared default font. Its Dispose skips that font.
		/// </summary>
		private HeaderFormat _defaultHeader = new HeaderFormat("Default", Control.DefaultFont, true);
		public Dictionary<string, HeaderFormat> Headers = new Dictionary<string, HeaderFormat>();
		#endregion
		
		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		public Header() {}
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the default skin location of the bitmapped structure.
		/// </summary>
		protected override string DefaultSkinPath
		{
			get
			{
				// Only an inherit skin type on a SkinnedForm parent uses the form's header path.
				// An empty path falls back to the local default.
				if (SkinType == Dranefen.GUI.SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm skin = (SkinnedForm)this.FindForm();
					if (!String.IsNullOrEmpty(skin.SkinDesign.Header.Path))
						return skin.SkinDesign.Header.Path;
				}
				return _defaultSkinPath;
			}
		}
		
		/// <summary>
		/// Gets the default base color.
		/// </summary>
		protected override Color DefaultBaseColor
		{
			get
			{
				// The base colour is inherited only from a SkinnedForm, and only when that skin
				// sets a non-empty colour.
				if (BaseColorType == Dranefen.GUI.SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm skin = (SkinnedForm)this.FindForm();
					if (skin.SkinDesign.Header.BaseColor != Color.Empty)
						return skin.SkinDesign.Header.BaseColor;
				}
				return base.DefaultBaseColor;
			}
		}
		
		/// <summary>
		/// Gets or sets the style of the header control.
		/// </summary>
		[DefaultValue("Default")]
		[Editor(typeof(HeaderStyleEditor), typeof(UITypeEditor))]
		public string Style
		{
			// A null or empty style reads back as "Default", which matches the name of the
			// built-in fallback format.
			get {return _style == null || _style.Length == 0 ? "Default" : _style;}
			set
			{
				_style = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets the text of the header.
		/// </summary>
		public override string Text
		{
			get {return base.Text;}
			set
			{
				base.Text = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets whether the text is drawn from top to bottom or bottom to top.
		/// </summary>
		[DefaultValue(false)]
		public bool FlipText
		{
			get {return _flipText;}
			set
			{
				_flipText = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Gets or sets the orientation of the header control
		/// </summary>
		[DefaultValue(typeof(Orientation), "Horizontal")]
		public Orientation Orientation
		{
			get {return _orientation;}
			set
			{
				_orientation = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the currently used header class.
		/// </summary>
		[Browsable(false)]
		public HeaderFormat CurrentHeader
		{
			get {return GetHeader(Style);}
		}

		/// <summary>
		/// Gets or sets whether the shadows are enabled.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override ExpandedBoolean ShadowEnabled
		{
			get {return base.ShadowEnabled;}
			set {base.ShadowEnabled = value;}
		}

		/// <summary>
		/// Gets or sets the RenderingHint for text drawing. 
		/// </summary>
		[DefaultValue(typeof(TextRenderingHint), "ClearTypeGridFit")]
		public TextRenderingHint TextRenderingHint
		{
			get {return _textRenderingHint;}
			set
			{
				_textRenderingHint = value;
				Invalidate();
			}
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// An unknown style falls back to the built-in default format, so drawing always has a
		/// format to use.
		/// </summary>
		private HeaderFormat GetHeader(string style)
		{
			if (Headers.ContainsKey(style))
				return Headers[style];
			return _defaultHeader;
		}
		#endregion
		
		#region Public Overrides
		/// <summary>
		/// Paints the control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.TextRenderingHint = _textRenderingHint;

			if (CurrentStructure.Normal.Center != null)
				base.OnPaint(e);
				
			// Padding is subtracted from the full client size, so an oversized padding gives a
			// zero or negative rectangle; the check before the text is drawn skips drawing in that
			// case.
			Rectangle textRectangle = new Rectangle(CurrentHeader.Padding.Left, CurrentHeader.Padding.Top, Width - CurrentHeader.Padding.Horizontal, Height - CurrentHeader.Padding.Vertical);
			using (Matrix matrix = new Matrix())
			{
				if (Orientation == Orientation.Vertical)
				{
					// The rectangle is laid out in rotated space, so width and height swap; a
					// 30x200 vertical header yields a 200x30 text area.
					int temporaryValue = textRectangle.Width;
					textRectangle.Width = textRectangle.Height;
					textRectangle.Height = temporaryValue;
						
					if (FlipText)
					{
						// Rotating by 90 turns x into y, which pushes content off to negative x;
						// translating by Width afterwards brings it back into view. Append order
						// means the rotation is applied first.
						matrix.Rotate(90, MatrixOrder.Append);
						matrix.Translate(Width, 0, MatrixOrder.Append);
						e.Graphics.Transform = matrix;
						// A one pixel nudge offsets the rounding of the rotated coordinates.
						textRectangle.Y += 1;
					}
					else
					{
						// Rotating by -90 maps y to negative x, so the translate by Height moves
						// the drawing back into the visible area.
						matrix.Rotate(-90, MatrixOrder.Append);
						matrix.Translate(0, Height, MatrixOrder.Append);
						e.Graphics.Transform = matrix;
						textRectangle.X += 1;
					}
				}
				else
				{
					if (FlipText)
					{
						// A 180 degree rotation sends both axes negative, so both Width and Height
						// are added back.
						matrix.Rotate(180, MatrixOrder.Append);
						matrix.Translate(Width, Height, MatrixOrder.Append);
						e.Graphics.Transform = matrix;
						textRectangle.X += 1;
						textRectangle.Y += 1;
					}
				}
			}
			
			// The border pen is centred on the path, so the outline is inset by half the border
			// width to keep the whole stroke inside the text rectangle. With a width of 4 the
			// outline moves in by 2 on each side and shrinks by 4.
			Rectangle borderRectangle = textRectangle;
			borderRectangle.X += CurrentHeader.BorderWidth / 2;
			borderRectangle.Y += CurrentHeader.BorderWidth / 2;
			borderRectangle.Width -= CurrentHeader.BorderWidth;
			borderRectangle.Height -= CurrentHeader.BorderWidth;

			// This path is reused for the fill and the border, and it is disposed only after both
			// have been drawn.
			GraphicsPath path = Geometry.GetRoundedRectangle(borderRectangle, CurrentHeader.BorderRadius);
			if (CurrentHeader.BackColor != Color.Empty)
			{
				// With UseBaseColor the base color is filled first, so a translucent BackColor
				// drawn on top tints it.
				if (CurrentHeader.UseBaseColor)
					e.Graphics.FillPath(new SolidBrush(BaseColor), path);

				if (CurrentHeader.BackColor2 != Color.Empty)
				{
					// In vertical mode the gradient bounds are swapped to match the rotated
					// drawing space.
					if (Orientation == Orientation.Horizontal)
						e.Graphics.FillPath(new LinearGradientBrush(ClientRectangle, CurrentHeader.BackColor, CurrentHeader.BackColor2, CurrentHeader.GradientAngle, true), path);
					else
						e.Graphics.FillPath(new LinearGradientBrush(new Rectangle(0, 0, Height, Width), CurrentHeader.BackColor, CurrentHeader.BackColor2, CurrentHeader.GradientAngle, true), path);
				}
				else
					e.Graphics.FillPath(new SolidBrush(CurrentHeader.BackColor), path);
			}
			
			if (CurrentHeader.BorderWidth > 0)
			{
				// The base colour border is drawn under BorderColor, so a translucent BorderColor
				// blends with the base colour.
				if (CurrentHeader.UseBaseColor)
				{
					using (Pen pen = new Pen(new SolidBrush(BaseColor), CurrentHeader.BorderWidth))
						e.Graphics.DrawPath(pen, path);
				}
				using (Pen pen = new Pen(new SolidBrush(CurrentHeader.BorderColor), CurrentHeader.BorderWidth))
					e.Graphics.DrawPath(pen, path);

			}

			// The text is kept clear of the rounded corners by the radius on each side. A radius
			// of 5 shrinks each dimension by 10.
			textRectangle.Width -= CurrentHeader.BorderRadius * 2;
			textRectangle.Height -= CurrentHeader.BorderRadius * 2;
			textRectangle.X += CurrentHeader.BorderRadius;
			textRectangle.Y += CurrentHeader.BorderRadius;
			
			path.Dispose();
			
			// there's no point in drawing if there's no Width or Height
			if (textRectangle.Width <= 0 || textRectangle.Height <= 0)
				return;
			
			// draw the shadow text
			if (CurrentHeader.ShadowEnabled)
			{
				// The shadow is drawn first at an offset, then the rectangle is restored, so the
				// real text lands on top at the unshifted position.
				textRectangle.X += CurrentHeader.ShadowOffset.X;
				textRectangle.Y += CurrentHeader.ShadowOffset.Y;
				e.Graphics.DrawString(Text, CurrentHeader.Font, new SolidBrush(CurrentHeader.ShadowColor), textRectangle, TextFormat);
				// undo the changes
				textRectangle.X -= CurrentHeader.ShadowOffset.X;
				textRectangle.Y -= CurrentHeader.ShadowOffset.Y;
			}

			// draw the text first with the base color
			if (CurrentHeader.UseBaseColor)
				using (SolidBrush brush = new SolidBrush(BaseColor))
					e.Graphics.DrawString(Text, CurrentHeader.Font, brush, textRectangle, TextFormat);
		
			using (SolidBrush brush = new SolidBrush(CurrentHeader.ForeColor != Color.Empty ? CurrentHeader.ForeColor : ForeColor))
				e.Graphics.DrawString(Text, CurrentHeader.Font, brush, textRectangle, TextFormat);
		}

		/// <summary>
		/// Updates the skin.
		/// </summary>
		public override void UpdateSkin()
		{
			base.UpdateSkin();
			Invalidate();
		}
			
		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Headers is set to null once disposed, so a second Dispose call skips the loop.
			if (disposing && Headers != null)
			{
				foreach (KeyValuePair<string, HeaderFormat> item in Headers)
				{
					if (item.Value != null)
						item.Value.Dispose();
				}
				
				Headers = null;
			}
			
			base.Dispose(disposing);
		}
		#endregion

		#region Skin loader
		/// <summary>
		/// Reads the TypeData part of the Twin Framework Skin format.
		/// </summary>
		/// <param name="typeData">The XML node containing the TypeData.</param>
		protected override void ReadTypeData(XmlNode typeData)
		{
			for (XmlNode node = typeData.FirstChild; node != null; node = node.NextSibling)
			{
				string name = node.Name;
				switch (name)
				{
					case "Headers":
						ReadHeaders(node);
						break;
				}
			}
		}

		private void ReadHeaders(XmlNode node)
		{
			// Loading a skin replaces all formats. The cleared formats are not disposed here.
			Headers.Clear();
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "Header":
						// A Header element without a name attribute throws. A repeated name makes
						// Add throw.
						string headerName = subNode.Attributes["name"].InnerText;
						
						HeaderFormat header = new HeaderFormat(headerName);
						ReadHeader(subNode, header);
						Headers.Add(headerName, header);
						break;
				}
			}
		}

		private void ReadHeader(XmlNode node, HeaderFormat header)
		{
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "backColor":
						header.BackColor = Conversions.ParseColor(subNode.InnerText);
						break;
					case "backColor2":
						header.BackColor2 = Conversions.ParseColor(subNode.InnerText);
						break;
					case "borderColor":
						header.BorderColor = Conversions.ParseColor(subNode.InnerText);
						break;
					case "borderWidth":
						// int.Parse throws on text that is not a number, which aborts the skin
						// read.
						header.BorderWidth = int.Parse(subNode.InnerText);
						break;
					case "font":
						// Font and ForeColor are public fields, so they can be passed by ref and
						// assigned in place.
						ReadFontData(subNode, ref header.Font, ref header.ForeColor);
						break;
					case "gradientAngle":
						// The angle is read with the invariant culture, so a decimal point is
						// understood under every locale.
						header.GradientAngle = float.Parse(subNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
						break;
					case "padding":
						header.Padding = Conversions.ParsePadding(subNode.InnerText);
						break;
					case "roundedcorners":
						header.BorderRadius = int.Parse(subNode.InnerText);
						break;
					case "shadow":
						ReadHeaderShadow(subNode, header);
						break;
					case "useBaseColor":
						// Only the exact lowercase text "true" enables the flag. Any other value,
						// including "True", disables it.
						header.UseBaseColor = subNode.InnerText == "true" ? true : false;
						break;
				}
			}
		}

		private void ReadHeaderShadow(XmlNode node, HeaderFormat header)
		{
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				string name = subNode.Name;
				switch (name)
				{
					case "isEnabled":
						header.ShadowEnabled = subNode.InnerText == "true" ? true : false;
						break;
					case "shadowOffset":
						header.ShadowOffset = Conversions.ParsePoint(subNode.InnerText);
						break;
					case "shadowColor":
						header.ShadowColor = Conversions.ParseColor(subNode.InnerText);
						break;
				}
			}
		}
		#endregion

		#region HeaderFormat class
		/// <summary>
		/// Represents a skin for a <see cref="Header"/> control.
		/// </summary>
		[Serializable]
		public sealed class HeaderFormat : IDisposable
		{
			/// <summary>
			/// Name of the header.
			/// </summary>
			public string Name = "Default";
			/// <summary>
			/// The backcolor of the header.
			/// </summary>
			public Color BackColor = Color.Empty;
			/// <summary>
			/// The second gradient color of the header. Only used if BackColor is set.
			/// </summary>
			public Color BackColor2 = Color.Empty;
			/// <summary>
			/// The angle in degrees in which the gradient should be drawn.
			/// </summary>
			public float GradientAngle;
			/// <summary>
			/// The width of the border to draw around the header.
			/// </summary>
			public int BorderWidth;
			/// <summary>
			/// The color of the border around the header.
			/// </summary>
			public Color BorderColor = Color.FromArgb(100, Color.Black);
			/// <summary>
			/// The radius of the corner around the edge of the header.
			/// </summary>
			public int BorderRadius;
			/// <summary>
			/// The font.
			/// </summary>
			public Font Font = Control.DefaultFont;
			/// <summary>
			/// The forecolor of the header text.
			/// </summary>
			public Color ForeColor = Color.Empty;
			/// <summary>
			/// Whether to use the base color of the skin to colorize the control.
			/// </summary>
			public bool UseBaseColor = true;
			/// <summary>
			/// The padding of the header.
			/// </summary>
			public Padding Padding = new Padding(0);
			/// <summary>
			/// Whether the shadow is enabled or not.
			/// </summary>
			public bool ShadowEnabled = true;
			/// <summary>
			/// The color of the shadow.
			/// </summary>
			public Color ShadowColor = Color.FromArgb(50, Color.Black);
			/// <summary>
			/// The shadow offset.
			/// </summary>
			public Point ShadowOffset	= new Point(1, 1);

			/// <summary>
			/// Constructor
			/// </summary>
			public HeaderFormat() {}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="name">The name of the <see cref="HeaderFormat"/>.</param>
			public HeaderFormat(string name) {this.Name = name;}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="name">The name of the <see cref="HeaderFormat"/>.</param>
			/// <param name="font">The font.</param>
			/// <param name="useBaseColor">Whether the forecolor should use the base color.</param>
			public HeaderFormat(string name, Font font, bool useBaseColor) : this(name)
			{
				UseBaseColor = useBaseColor;
				Font = font;
			}
			
			/// <summary>
			/// Returns the name of the HeaderFormat.
			/// </summary>
			/// <returns></returns>
			public override string ToString() {return Name;}
			
			/// <summary>
			/// Gets rid of the resources.
			/// </summary>
			public void Dispose()
			{
				// The shared Control.DefaultFont is never disposed, because other controls use the
				// same instance.
				if (Font != null && Font != Control.DefaultFont)
					Font.Dispose();
			}
		}
		#endregion
	}
}
