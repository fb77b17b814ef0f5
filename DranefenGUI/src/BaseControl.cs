using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;

using Dranefen.General;
using Dranefen.Imaging;

namespace Dranefen.GUI
{
	/// <summary>
	/// The root of every skinned control. It loads its skin through the SkinDataManager, draws the
	/// nine pieces of the skin for the current state, its text and its shadow. The border pieces
	/// are drawn inside the control's own bounds, so no native non-client area is needed.
	/// </summary>
	[ToolboxItem(false)]
	public class BaseControl : ScrollableControl
	{
		#region SolidImageStructure

		/// <summary>
		/// Three images of one skin element: the base (recoloured with the base colour), the
		/// normal and the disabled image.
		/// </summary>
		public sealed class SolidImageStructure : IDisposable
		{
			public Bitmap Base;
			public Bitmap Normal;
			public Bitmap Disabled;

			public void Dispose()
			{
				Memory.DisposeObject(Base);
				Memory.DisposeObject(Normal);
				Memory.DisposeObject(Disabled);
				Base = null;
				Normal = null;
				Disabled = null;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Set in the field initialiser, so the structure exists before any virtual member is
		/// called by the Control constructor.
		/// </summary>
		private SkinDataStructure currentStructure = new SkinDataStructure();
		private string skinPath;
		private SkinType skinType = SkinType.Inherit;
		private SkinType baseColorType = SkinType.Inherit;
		private Color baseColor = Color.Empty;
		private bool pushed;
		private ControlStates uiState = ControlStates.Normal;
		private ExpandedBoolean effectsEnabled = ExpandedBoolean.Default;
		private ExpandedBoolean shadowEnabled = ExpandedBoolean.Default;
		private Point? shadowOffset;
		private Color shadowColor = Color.Empty;
		private ContentAlignment? textAlign;
		private bool showText = true;
		private bool supportsAutoSize;
		private bool transparentBackground;
		private float effectLevel = 1f;
		private TextFormatFlags textFormatFlags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;

		/// <summary>
		/// The timer that fades the state images in.
		/// </summary>
		protected Timer EffectTimer = new Timer();

		/// <summary>
		/// The base colour the skin images were last coloured with.
		/// </summary>
		protected Color CurrentlyLoadedBaseColor = Color.Empty;

		/// <summary>
		/// Whether a skin has been loaded.
		/// </summary>
		protected bool InitialSkinLoaded;

		/// <summary>
		/// The format the text is drawn with.
		/// </summary>
		protected StringFormat TextFormat = new StringFormat();

		#endregion

		#region Constructors

		public BaseControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
				ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
			EffectTimer.Interval = 1000 / 24;
			EffectTimer.Tick += new EventHandler(EffectTimerTick);
			LoadSkin();
		}

		#endregion

		#region Skin properties

		/// <summary>
		/// Gets or sets the skin path, file name or resource ID. An empty path means the default
		/// skin.
		/// </summary>
		public virtual string SkinPath
		{
			get { return string.IsNullOrEmpty(skinPath) ? DefaultSkinPath : skinPath; }
			set
			{
				skinPath = value;
				UpdateSkin();
			}
		}

		/// <summary>
		/// Gets the skin path used when none is set.
		/// </summary>
		protected virtual string DefaultSkinPath
		{
			get { return Locations.ButtonSkinPath; }
		}

		/// <summary>
		/// Gets or sets whether the default skin is taken from the form's skin design.
		/// </summary>
		[DefaultValue(SkinType.Inherit)]
		public virtual SkinType SkinType
		{
			get { return skinType; }
			set
			{
				skinType = value;
				UpdateSkin();
			}
		}

		/// <summary>
		/// Gets or sets whether the base colour is taken from the form's skin design.
		/// </summary>
		[DefaultValue(SkinType.Inherit)]
		public SkinType BaseColorType
		{
			get { return baseColorType; }
			set
			{
				baseColorType = value;
				ApplyBaseColor();
			}
		}

		/// <summary>
		/// Gets or sets the colour the skin's base images are filled with.
		/// </summary>
		public virtual Color BaseColor
		{
			get { return BaseColorType == SkinType.Inherit || baseColor == Color.Empty ? DefaultBaseColor : baseColor; }
			set
			{
				baseColor = value;
				ApplyBaseColor();
			}
		}

		/// <summary>
		/// Gets the base colour of the loaded skin.
		/// </summary>
		protected virtual Color DefaultBaseColor
		{
			get { return CurrentStructure.DefaultBaseColor; }
		}

		/// <summary>
		/// Gets whether the skin colours its base images.
		/// </summary>
		[Browsable(false)]
		public bool UseBaseColor
		{
			get { return CurrentStructure.UseBaseColor; }
		}

		/// <summary>
		/// Gets the loaded skin.
		/// </summary>
		[Browsable(false)]
		protected SkinDataStructure CurrentStructure
		{
			get { return currentStructure; }
		}

		/// <summary>
		/// Gets whether the control is hosted in a designer.
		/// </summary>
		[Browsable(false)]
		public bool IsDesignMode
		{
			get { return DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
		}

		/// <summary>
		/// Gets the form the control is on.
		/// </summary>
		[Browsable(false)]
		public Form ParentForm
		{
			get { return FindForm(); }
		}

		/// <summary>
		/// Gets or sets whether the parent shows through the control's background.
		/// </summary>
		[DefaultValue(false)]
		public bool TransparentBackground
		{
			get { return transparentBackground; }
			set
			{
				transparentBackground = value;
				if (value)
					BackColor = Color.Transparent;
				Invalidate();
			}
		}

		#endregion

		#region State properties

		/// <summary>
		/// Gets or sets whether the control is pushed down.
		/// </summary>
		[DefaultValue(false)]
		public virtual bool Pushed
		{
			get { return pushed; }
			set
			{
				pushed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the state the control is drawn in.
		/// </summary>
		protected ControlStates UIState
		{
			get { return uiState; }
			set
			{
				if (uiState == value)
					return;
				uiState = value;
				// A new state fades in when effects are on.
				if (EffectsEnabled == ExpandedBoolean.True && value != ControlStates.Normal)
				{
					effectLevel = 0f;
					EffectTimer.Start();
				}
				else
					effectLevel = 1f;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether state changes fade. Default takes the skin's setting.
		/// </summary>
		[DefaultValue(ExpandedBoolean.Default)]
		public virtual ExpandedBoolean EffectsEnabled
		{
			get { return effectsEnabled == ExpandedBoolean.Default ? CurrentStructure.DefaultShowEffects : effectsEnabled; }
			set { effectsEnabled = value; }
		}

		#endregion

		#region Text properties

		/// <summary>
		/// Gets or sets whether the control draws its text.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowText
		{
			get { return showText; }
			set
			{
				showText = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text. The skin gives the default.
		/// </summary>
		public virtual ContentAlignment TextAlign
		{
			get { return textAlign ?? CurrentStructure.DefaultTextAlign; }
			set
			{
				textAlign = value;
				ApplyTextAlign(value, TextFormat);
				SetTextFormatFlags();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets the flags that match TextFormat, for TextRenderer.
		/// </summary>
		[Browsable(false)]
		public TextFormatFlags TextFormatFlags
		{
			get { return textFormatFlags; }
		}

		/// <summary>
		/// Gets or sets whether the text has a shadow. Default takes the skin's setting.
		/// </summary>
		public virtual ExpandedBoolean ShadowEnabled
		{
			get { return shadowEnabled == ExpandedBoolean.Default ? CurrentStructure.DefaultShadowEnabled : shadowEnabled; }
			set
			{
				shadowEnabled = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the offset of the text shadow.
		/// </summary>
		public virtual Point ShadowOffset
		{
			get { return shadowOffset ?? CurrentStructure.DefaultShadowOffset; }
			set
			{
				shadowOffset = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the colour of the text shadow.
		/// </summary>
		public virtual Color ShadowColor
		{
			get { return shadowColor == Color.Empty ? CurrentStructure.DefaultShadowColor : shadowColor; }
			set
			{
				shadowColor = value;
				Invalidate();
			}
		}

		#endregion

		#region Size

		/// <summary>
		/// Gets or sets whether the control takes the size GetAutoSize gives.
		/// </summary>
		protected bool SupportsAutoSize
		{
			get { return supportsAutoSize; }
			set
			{
				supportsAutoSize = value;
				ApplyAutoSize();
			}
		}

		/// <summary>
		/// Returns the size the control should take. A zero side is left as it is.
		/// </summary>
		protected virtual Size GetAutoSize()
		{
			return GetImageSize();
		}

		/// <summary>
		/// Returns the size of the skin's normal image.
		/// </summary>
		public Size GetImageSize()
		{
			ImageCoords coords = CurrentStructure.ImageCoords;
			if (coords == null)
				return Size.Empty;
			if (!CurrentStructure.HasNCArea)
				return coords.Center.Size;
			return new Size(coords.Left.Width + coords.Center.Width + coords.Right.Width,
				coords.Top.Height + coords.Center.Height + coords.Bottom.Height);
		}

		/// <summary>
		/// Returns the area inside the skin's border.
		/// </summary>
		public Rectangle GetClientRectangle()
		{
			Padding border = GetBorder();
			return new Rectangle(border.Left, border.Top,
				Math.Max(0, Width - border.Horizontal), Math.Max(0, Height - border.Vertical));
		}

		/// <summary>
		/// Sizes the control so that the area inside the skin's border has the given size.
		/// </summary>
		public void SetClientSize(Size size)
		{
			Padding border = GetBorder();
			Size = new Size(size.Width + border.Horizontal, size.Height + border.Vertical);
		}

		/// <summary>
		/// Child controls are laid out inside the skin's border.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				Rectangle rect = base.DisplayRectangle;
				Padding border = GetBorder();
				return new Rectangle(rect.X + border.Left, rect.Y + border.Top,
					Math.Max(0, rect.Width - border.Horizontal), Math.Max(0, rect.Height - border.Vertical));
			}
		}

		private Padding GetBorder()
		{
			ImageCoords coords = CurrentStructure.ImageCoords;
			if (coords == null || !CurrentStructure.HasNCArea)
				return Padding.Empty;
			return new Padding(coords.Left.Width, coords.Top.Height, coords.Right.Width, coords.Bottom.Height);
		}

		private void ApplyAutoSize()
		{
			if (!SupportsAutoSize)
				return;
			Size size = GetAutoSize();
			Size = new Size(size.Width > 0 ? size.Width : Width, size.Height > 0 ? size.Height : Height);
		}

		#endregion

		#region Skin loading

		/// <summary>
		/// Loads the skin at SkinPath. A skin that can't be found gives way to the default skin.
		/// </summary>
		public virtual void LoadSkin()
		{
			SkinDataStructure structure = null;
			try
			{
				SkinDataManager.GetStructure(ref structure, this, SkinPath);
			}
			catch (Exception)
			{
				// The control's own default, not the form's design, is the last resort.
				SkinType type = skinType;
				skinType = SkinType.Default;
				string path = DefaultSkinPath;
				skinType = type;
				SkinDataManager.GetStructure(ref structure, this, path);
			}
			currentStructure = structure;
			InitialSkinLoaded = true;

			SetEffectFPS(structure.EffectFPS);
			ApplyTextAlign(TextAlign, TextFormat);
			SetTextFormatFlags();
			if (structure.TypeData != null)
				ReadTypeData(structure.TypeData);
			ApplyBaseColor(true);
			ApplyAutoSize();
			Invalidate();
		}

		/// <summary>
		/// Loads the skin again, e.g. after the skin path or the form's design changed.
		/// </summary>
		public virtual void UpdateSkin()
		{
			LoadSkin();
		}

		/// <summary>
		/// Reads the control's own data from the General node of the skin.
		/// </summary>
		/// <param name="typeData">The General node.</param>
		protected virtual void ReadTypeData(XmlNode typeData)
		{
		}

		/// <summary>
		/// Applies the base colour if it differs from the one loaded, or always when forced.
		/// </summary>
		protected virtual void ApplyBaseColor(bool force)
		{
			if (force || BaseColor != CurrentlyLoadedBaseColor)
			{
				CurrentlyLoadedBaseColor = BaseColor;
				Invalidate();
			}
		}

		/// <summary>
		/// Applies a changed base colour.
		/// </summary>
		protected virtual void ApplyBaseColor()
		{
			ApplyBaseColor(false);
		}

		/// <summary>
		/// Fills a base image with a colour, keeping its alpha.
		/// </summary>
		protected void ApplyColorToBase(Bitmap image, Color color)
		{
			if (image != null)
				ImagingHelpers.FillColor(image, color, false);
		}

		/// <summary>
		/// Sets the number of frames per second of the state effects.
		/// </summary>
		public virtual void SetEffectFPS(byte fps)
		{
			EffectTimer.Interval = Math.Max(1, 1000 / Math.Max((int)fps, 1));
		}

		#endregion

		#region Skin readers

		/// <summary>
		/// Reads the Normal, Hover, Active and Disabled rectangles of a button in the skin bitmap.
		/// </summary>
		protected void ReadGraphicButtonData(XmlNode node, ref GraphicButton button)
		{
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				Bitmap image = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(subNode.InnerText), Point.Empty);
				switch (subNode.Name)
				{
					case "Normal":
						button.Normal = image;
						break;
					case "Hover":
						button.Hover = image;
						break;
					case "Active":
						button.Active = image;
						break;
					case "Disabled":
						button.Disabled = image;
						break;
				}
			}
		}

		/// <summary>
		/// Reads the Base, Normal and Disabled rectangles of an element in the skin bitmap.
		/// </summary>
		protected void ReadSolidImageData(XmlNode node, SolidImageStructure images)
		{
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				if (subNode.NodeType != XmlNodeType.Element)
					continue;
				Bitmap image = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(subNode.InnerText), Point.Empty);
				switch (subNode.Name)
				{
					case "Base":
						images.Base = image;
						break;
					case "Normal":
						images.Normal = image;
						break;
					case "Disabled":
						images.Disabled = image;
						break;
				}
			}
		}

		/// <summary>
		/// Reads the nine piece rectangles of an image in the skin bitmap.
		/// </summary>
		protected void ReadImageBitmapData(XmlNode node, ImagesStructure images)
		{
			for (XmlNode subNode = node.FirstChild; subNode != null; subNode = subNode.NextSibling)
			{
				if (subNode.NodeType != XmlNodeType.Element)
					continue;
				Bitmap image = CropImage(CurrentStructure.SkinBitmap, Conversions.ParseRectangle(subNode.InnerText), Point.Empty);
				switch (subNode.Name)
				{
					case "TopLeft": images.TopLeft = image; break;
					case "Top": images.Top = image; break;
					case "TopRight": images.TopRight = image; break;
					case "Left": images.Left = image; break;
					case "Center": images.Center = image; break;
					case "Right": images.Right = image; break;
					case "BottomLeft": images.BottomLeft = image; break;
					case "Bottom": images.Bottom = image; break;
					case "BottomRight": images.BottomRight = image; break;
				}
			}
		}

		/// <summary>
		/// Reads a font node of the skin.
		/// </summary>
		protected void ReadFontData(XmlNode node, ref Font font, ref Color color)
		{
			SkinDataManager.TranslateFontInfo(this, node, ref font, ref color);
		}

		/// <summary>
		/// Reads a texture wrap mode of the skin.
		/// </summary>
		protected void ReadWrapMode(ref TextureWrapMode wrapMode, string value)
		{
			SkinDataManager.TranslateWrapMode(ref wrapMode, value);
		}

		/// <summary>
		/// Copies an area of the skin bitmap, moved by start. Returns null for an empty area.
		/// </summary>
		protected Bitmap CropImage(Bitmap source, Rectangle area, Point start)
		{
			return SkinDataManager.CutImage(source, area, start);
		}

		#endregion

		#region Text

		/// <summary>
		/// Sets the alignment of a string format from a content alignment.
		/// </summary>
		protected void ApplyTextAlign(ContentAlignment align, StringFormat format)
		{
			SkinDataManager.TranslateAlignment(align, format);
		}

		/// <summary>
		/// Sets TextFormatFlags to match TextFormat.
		/// </summary>
		protected void SetTextFormatFlags()
		{
			TextFormatFlags flags = TextFormatFlags.WordBreak;
			switch (TextFormat.Alignment)
			{
				case StringAlignment.Center: flags |= TextFormatFlags.HorizontalCenter; break;
				case StringAlignment.Far: flags |= TextFormatFlags.Right; break;
			}
			switch (TextFormat.LineAlignment)
			{
				case StringAlignment.Center: flags |= TextFormatFlags.VerticalCenter; break;
				case StringAlignment.Far: flags |= TextFormatFlags.Bottom; break;
			}
			textFormatFlags = flags;
		}

		protected virtual void DrawText(PaintEventArgs pevent)
		{
			DrawText(Text, pevent, ClientRectangle);
		}

		protected virtual void DrawText(PaintEventArgs pevent, Rectangle location)
		{
			DrawText(Text, pevent, location);
		}

		protected void DrawText(string text, PaintEventArgs pevent, Rectangle location)
		{
			DrawText(text, pevent, location, ForeColor, Font);
		}

		protected virtual void DrawText(string text, PaintEventArgs pevent, Rectangle location, Color textColor, Font font)
		{
			DrawText(text, pevent, location, textColor, font, TextFormat);
		}

		/// <summary>
		/// Draws the text, with its shadow first when shadows are on.
		/// </summary>
		protected void DrawText(string text, PaintEventArgs pevent, Rectangle location, Color textColor, Font font, StringFormat format)
		{
			if (string.IsNullOrEmpty(text) || location.Width <= 0 || location.Height <= 0)
				return;
			if (ShadowEnabled == ExpandedBoolean.True)
			{
				Rectangle shadow = location;
				shadow.Offset(ShadowOffset);
				using (SolidBrush brush = new SolidBrush(ShadowColor))
					pevent.Graphics.DrawString(text, font, brush, shadow, format);
			}
			using (SolidBrush brush = new SolidBrush(textColor))
				pevent.Graphics.DrawString(text, font, brush, location, format);
		}

		#endregion

		#region Painting

		/// <summary>
		/// Returns the images of the state the control is in.
		/// </summary>
		private ImagesStructure GetStateImages()
		{
			SkinDataStructure s = CurrentStructure;
			if (!Enabled)
				return s.Disabled.Center != null ? s.Disabled : s.Normal;
			if (Pushed && s.Pushed.Center != null)
				return s.Pushed;
			switch (UIState)
			{
				case ControlStates.Active:
				case ControlStates.Pushed:
					if (s.ActiveAvailable) return s.Active;
					break;
				case ControlStates.Hover:
					if (s.HoverAvailable) return s.Hover;
					break;
				case ControlStates.Focused:
					if (s.FocusAvailable) return s.Focus;
					break;
			}
			return s.Normal;
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			ImagesStructure images = GetStateImages();
			if (CurrentStructure.HasNCArea)
				OnNonClientPaint(pevent);
			if (UseBaseColor && CurrentStructure.Base.Center != null)
				DrawControl(pevent, CurrentStructure.GetColoredBase(BaseColor), 1f);
			if (images != CurrentStructure.Normal && CurrentStructure.DefaultNormalAlwaysOn == ExpandedBoolean.True)
				DrawControl(pevent, CurrentStructure.Normal, 1f);
			DrawControl(pevent, images, effectLevel);
			if (ShowText)
				DrawText(pevent);
			base.OnPaint(pevent);
		}

		/// <summary>
		/// Paints the skin's border around the client area.
		/// </summary>
		protected virtual void OnNonClientPaint(PaintEventArgs pevent)
		{
			ImagesStructure images = GetStateImages();
			ClearNonClientBackground(pevent);
			if (UseBaseColor && CurrentStructure.Base.Top != null)
				DrawControlNonClient(pevent, CurrentStructure.GetColoredBase(BaseColor), 1f);
			DrawControlNonClient(pevent, images, images == CurrentStructure.Normal ? 1f : effectLevel);
		}

		protected virtual void ClearNonClientBackground(PaintEventArgs pevent)
		{
			ClearNonClientBackground(pevent, BackColor);
		}

		/// <summary>
		/// Fills the border area with a colour; a transparent colour leaves it as it is.
		/// </summary>
		protected void ClearNonClientBackground(PaintEventArgs pevent, Color color)
		{
			if (color.A == 0 || TransparentBackground)
				return;
			using (Region region = new Region(new Rectangle(Point.Empty, Size)))
			using (SolidBrush brush = new SolidBrush(color))
			{
				region.Exclude(GetClientRectangle());
				pevent.Graphics.FillRegion(brush, region);
			}
		}

		/// <summary>
		/// Draws the centre piece over the client area.
		/// </summary>
		protected virtual void DrawControl(PaintEventArgs pevent, ImagesStructure images, float transparency)
		{
			DrawPiece(pevent.Graphics, images.Center, GetClientRectangle(), CurrentStructure.CenterWrap, transparency);
		}

		/// <summary>
		/// Draws the corner and edge pieces around the client area.
		/// </summary>
		protected virtual void DrawControlNonClient(PaintEventArgs pevent, ImagesStructure images, float transparency)
		{
			Graphics g = pevent.Graphics;
			Padding b = GetBorder();
			int w = Width, h = Height;
			DrawPiece(g, images.TopLeft, new Rectangle(0, 0, b.Left, b.Top), TextureWrapMode.None, transparency);
			DrawPiece(g, images.Top, new Rectangle(b.Left, 0, w - b.Horizontal, b.Top), CurrentStructure.HorizontalWrap, transparency);
			DrawPiece(g, images.TopRight, new Rectangle(w - b.Right, 0, b.Right, b.Top), TextureWrapMode.None, transparency);
			DrawPiece(g, images.Left, new Rectangle(0, b.Top, b.Left, h - b.Vertical), CurrentStructure.VerticalWrap, transparency);
			DrawPiece(g, images.Right, new Rectangle(w - b.Right, b.Top, b.Right, h - b.Vertical), CurrentStructure.VerticalWrap, transparency);
			DrawPiece(g, images.BottomLeft, new Rectangle(0, h - b.Bottom, b.Left, b.Bottom), TextureWrapMode.None, transparency);
			DrawPiece(g, images.Bottom, new Rectangle(b.Left, h - b.Bottom, w - b.Horizontal, b.Bottom), CurrentStructure.HorizontalWrap, transparency);
			DrawPiece(g, images.BottomRight, new Rectangle(w - b.Right, h - b.Bottom, b.Right, b.Bottom), TextureWrapMode.None, transparency);
		}

		private static void DrawPiece(Graphics g, Bitmap image, Rectangle rect, TextureWrapMode wrap, float transparency)
		{
			if (image == null || rect.Width <= 0 || rect.Height <= 0 || transparency <= 0f)
				return;
			using (ImageAttributes attributes = new ImageAttributes())
			{
				if (transparency < 1f)
				{
					ColorMatrix matrix = new ColorMatrix();
					matrix.Matrix33 = transparency;
					attributes.SetColorMatrix(matrix);
				}
				switch (wrap)
				{
					case TextureWrapMode.Tile:
						using (TextureBrush brush = new TextureBrush(image, new Rectangle(Point.Empty, image.Size), attributes))
						{
							brush.TranslateTransform(rect.X, rect.Y);
							g.FillRectangle(brush, rect);
						}
						break;
					case TextureWrapMode.None:
						g.DrawImage(image, new Rectangle(rect.Location, image.Size), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
						break;
					default:
						// Flipped tiling keeps the stretched edges from blurring into the background.
						attributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
						g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
						break;
				}
			}
		}

		private void EffectTimerTick(object sender, EventArgs e)
		{
			FadeTime time;
			switch (UIState)
			{
				case ControlStates.Active:
				case ControlStates.Pushed:
					time = CurrentStructure.ActiveTime;
					break;
				case ControlStates.Focused:
					time = CurrentStructure.FocusTime;
					break;
				default:
					time = CurrentStructure.HoverTime;
					break;
			}
			time.Interval = EffectTimer.Interval;
			effectLevel += time.InStep / 100f;
			if (effectLevel >= 1f || time.InStep <= 0f)
			{
				effectLevel = 1f;
				EffectTimer.Stop();
			}
			Invalidate();
		}

		#endregion

		#region Messages and events

		/// <summary>
		/// Lets a control change the hit test result after the default one.
		/// </summary>
		protected virtual void OnWMNonClientHitTest(ref Message m)
		{
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// WM_NCHITTEST
			if (m.Msg == Dranefen.General.Windows.NativeMethods.WM_NCHITTEST)
				OnWMNonClientHitTest(ref m);
		}

		/// <summary>
		/// Called when the mouse button is released over the control.
		/// </summary>
		protected virtual void ButtonReleased()
		{
			UIState = ClientRectangle.Contains(PointToClient(MousePosition)) ? ControlStates.Hover : ControlStates.Normal;
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			UIState = ControlStates.Hover;
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			UIState = Focused ? ControlStates.Focused : ControlStates.Normal;
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
				UIState = ControlStates.Active;
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Button raises Click before this: a Click that closed the form has disposed the control.
			if (e.Button == MouseButtons.Left && !IsDisposed)
				ButtonReleased();
			base.OnMouseUp(e);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			if (UIState == ControlStates.Normal)
				UIState = ControlStates.Focused;
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			if (UIState == ControlStates.Focused)
				UIState = ControlStates.Normal;
			base.OnLostFocus(e);
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			// An inherited skin or colour depends on the form the control is now on.
			if (SkinType == SkinType.Inherit && string.IsNullOrEmpty(skinPath))
				LoadSkin();
			else if (BaseColorType == SkinType.Inherit)
				ApplyBaseColor();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			ApplyAutoSize();
			Invalidate();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			ApplyAutoSize();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				EffectTimer.Dispose();
				TextFormat.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
