using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Runtime.InteropServices;

using Dranefen.General;
using Dranefen.General.Windows;

namespace Dranefen.GUI {
	/// <summary>
	/// The ChameleonForm class provides a windows-skinnable base form. It is
	/// capable of drawing its own non-client area (borders, title bar and caption
	/// buttons). To use alternative results inherit from ChameleonForm and
	/// override the methods OnNonClientAreaPaintBackground and
	/// OnNonClientAreaPaintForeground. In these methods the NonClientPaintEventArgs
	/// provides the window's bounds, and a Graphics object which has been buffered
	/// into the window's nonclient DC.
	/// </summary>
	public class ChameleonForm : Form {
		/// <summary>
		/// Carries the off-screen Graphics, the whole-window bounds starting at (0,0), and an
		/// optional clip region. The clip is null when the whole frame is being repainted.
		/// </summary>
		protected class NonClientPaintEventArgs : EventArgs
        {
            private Rectangle bounds;
            private Region clipRegion;
            private Graphics graphics;
            public NonClientPaintEventArgs(Graphics graphics, Rectangle bounds, Region clipRegion)
            {
                this.graphics = graphics;
                this.bounds = bounds;
                this.clipRegion = clipRegion;
            }
            public Rectangle Bounds { get { return this.bounds; } }
            public Region ClipRegion { get { return this.clipRegion; } }
            public Graphics Graphics { get { return this.graphics; } }
            
        }

		private Region clientRegion = new Region();
		/// <summary>
		/// HitTest holds the raw wParam hit code. Handled keeps the message from reaching default
		/// processing.
		/// </summary>
		public class NonClientMouseEventArgs : MouseEventArgs
        {

            private int hitTest;
            private bool handled;

            public NonClientMouseEventArgs(
                MouseButtons button,
                int clicks,
                int x,
                int y,
                int delta,
                int hitTest)
                : base(button, clicks, x, y, delta)
            {

                this.hitTest = hitTest;
            }

            public int HitTest { get { return this.hitTest; } }
            public bool Handled { get { return this.handled; } set { this.handled = value; } }

        }

		#region External methods
		protected enum MouseButtonEvents : int {
			Up, Down, Move, Click, DoubleClick
		}
		private const int WM_SETTEXT = 0x000C;
		private const int WM_WINDOWPOSCHANGING = 0x0046;
		private const int WM_SYSCOMMAND = 0x0112;
		private const int HTMINBUTTON = 8;
		private const int HTMAXBUTTON = 9;
		private const int HTCLOSE = 20;
		private const int HTHELP = 21;
		private NativeMethods.TRACKMOUSEEVENT tme;
		#endregion External methods

		#region Fields
		private bool ncMouseOver = false;
		#endregion Fields

		private int CaptionButtonsWidth = 0;
		protected int CaptionButtonsPadding = 0;
		protected TextureBrush BorderTopBrush;
		protected TextureBrush BorderLeftBrush;
		protected TextureBrush BorderRightBrush;
		protected TextureBrush BorderBottomBrush;

		#region Skin Items
		protected ImageCoords ImageCoords = new  Dranefen.GUI.ImageCoords();
		protected ImagesStructure SkinImages = new ImagesStructure();
		protected FormDesignRectanglesStructure FormDesignRectangles = new FormDesignRectanglesStructure();

		/// <summary>
		/// This is the height of the top-edge strip that resizes. Below it, down to the top slice
		/// height, the area is a draggable caption.
		/// </summary>
		protected int BorderTopResizeHeight = 5;

		protected class FormDesignRectanglesStructure {
			public Rectangle TopLeft;
			public Rectangle Top;
			public Rectangle TopRight;
			public Rectangle Left;
			public Rectangle Center;
			public Rectangle Right;
			public Rectangle BottomLeft;
			public Rectangle Bottom;
			public Rectangle BottomRight;
		}
		
		[Serializable]
		public class SkinDesignStructure {
			public Color BasicBaseColor = Color.FromArgb(255, 20, 20, 20);
			public ControlSkinStructure Button = new ControlSkinStructure();
			public ControlSkinStructure IconButton = new ControlSkinStructure();
			public ControlSkinStructure TabButton = new ControlSkinStructure();
			public ControlSkinStructure CheckBox = new ControlSkinStructure();
			public ControlSkinStructure HorizontalTrackBar = new ControlSkinStructure();
			public ControlSkinStructure Panel = new ControlSkinStructure();
			public ControlSkinStructure PictureBox = new ControlSkinStructure();
			public ControlSkinStructure ProgressBar = new ControlSkinStructure();
			public ControlSkinStructure RadioButton = new ControlSkinStructure();
			public ControlSkinStructure TaskPanel = new ControlSkinStructure();
			public ControlSkinStructure VerticalTrackBar = new ControlSkinStructure();
			public ControlSkinStructure Menu = new ControlSkinStructure();
			public ControlSkinStructure Header = new ControlSkinStructure();
			public void Clear()
			{
				this.Button.Clear();
				this.IconButton.Clear();
				this.TabButton.Clear();
				this.CheckBox.Clear();
				this.HorizontalTrackBar.Clear();
				this.Panel.Clear();
				this.PictureBox.Clear();
				this.ProgressBar.Clear();
				this.RadioButton.Clear();
				this.TaskPanel.Clear();
				this.VerticalTrackBar.Clear();
				this.Menu.Clear();
			}
			/// <summary>
			/// ApplyColorToAll sets one colour on the base and on every control entry, including
			/// Header.
			/// </summary>
			public void ApplyColorToAll(Color color)
			{
				this.BasicBaseColor			= color;
				this.Button.BaseColor		= color;
				this.IconButton.BaseColor	= color;
				this.TabButton.BaseColor	= color;
				this.CheckBox.BaseColor		= color;
				this.HorizontalTrackBar.BaseColor = color;
				this.Panel.BaseColor		= color;
				this.PictureBox.BaseColor	= color;
				this.ProgressBar.BaseColor	= color;
				this.RadioButton.BaseColor	= color;
				this.TaskPanel.BaseColor	= color;
				this.VerticalTrackBar.BaseColor = color;
				this.Menu.BaseColor			= color;
				this.Header.BaseColor		= color;
			}

		}
		[Serializable]
		public class ControlSkinStructure {
			public string Path = string.Empty;
			public Color BaseColor = Color.FromArgb(255, 20, 20, 20);
			public ControlSkinStructure()
			{
			}
			public ControlSkinStructure(string path, Color baseColor)
			{
				this.Path = path;
				this.BaseColor = baseColor;
			}
			/// <summary>
			/// Clear sets BaseColor to Color.Empty, not to the default dark grey used by new
			/// instances.
			/// </summary>
			public void Clear()
			{
				this.Path = string.Empty;
				this.BaseColor = Color.Empty;
			}
		}
		SkinDesignStructure skinDesign = new SkinDesignStructure();
		#endregion Skin Items

		#region Custom Non-Client Area

		#region Button Class
		
		protected enum ChameleonButtonStates {
			Normal,
			Hover,
			Active,
			Disabled,
			Restore
		}

		protected class ChameleonCaptionButton {
			private Bitmap normal;

			public string Name;
			public Bitmap Hover;
			public Bitmap Active;
			public Bitmap Disabled;
			public Bitmap Restore;
			public bool Visible = true;
			public Size Size;
			public ChameleonButtonStates State;
			public Point Location = Point.Empty;
			public ChameleonCaptionButton()
			{
			}
			public Bitmap Normal
			{
				get
				{
					return this.normal;
				}
				set
				{
					this.normal = value;
					// Assigning Normal also sets Size, which layout and the width totals rely on.
					// Normal must be set before the button is laid out or hit-tested.
					this.Size = this.normal.Size;
				}
			}
		}

		protected class CaptionButtonsCollection : CollectionBase {
			public void Add(ChameleonCaptionButton Button)
			{
				this.List.Add(Button);
			}
		}
		#endregion Button Class

		// Form caption buttons
		protected ChameleonCaptionButton CloseCaptionButton		= new ChameleonCaptionButton();
		protected ChameleonCaptionButton MaximizeCaptionButton	= new ChameleonCaptionButton();
		protected ChameleonCaptionButton RestoreCaptionButton	= new ChameleonCaptionButton();
		protected ChameleonCaptionButton MinimizeCaptionButton	= new ChameleonCaptionButton();		
		protected ChameleonCaptionButton HelpCaptionButton		= new ChameleonCaptionButton();
		protected CaptionButtonsCollection CaptionButtons		= new CaptionButtonsCollection();

		[Browsable(false)]
		public SkinDesignStructure SkinDesign {
			get {
				// With InheritDesign on, the design comes from a ChameleonForm owner, recursively
				// up the chain of owners.
				if(this.Owner != null && this.InheritDesign && this.Owner is ChameleonForm) {
					return (this.Owner as ChameleonForm).SkinDesign;
				} else {
					return this.skinDesign;
				}
			}
			// The setter always writes the local design, so an assigned value is only seen once
			// the form is not inheriting.
			set {
				skinDesign = value;
			}
		}

		new public bool HelpButton {
			get {
				return base.HelpButton;
			}
			// Setting HelpButton updates the system flag and the skinned button's visibility, then
			// repaints at once.
			set {
				base.HelpButton = value;
				this.HelpCaptionButton.Visible = value;
				this.InvalidateNonClient();
			}
		}

		#endregion Custom Non-Client Area

		private string ControlText = string.Empty;
		private bool inheritDesign = true;
		private GraphicsPath formRegionTL = null;
		private GraphicsPath formRegionTR = null;
		private GraphicsPath formRegionBL = null;
		private GraphicsPath formRegionBR = null;
		StringFormat StringFormat = new StringFormat();
		private Color backColor = Color.White;
		private bool canSize = true;
		private bool canClose = true;
		private Font captionFont = new Font("Arial", 8, FontStyle.Bold);
		public ChameleonForm()
		{
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

			this.SetSkinImageCoords();
			this.SetSkinRectangles();
			// Corner paths and rectangles are built from SkinImages, so the image coordinates must
			// be set first. InitializeChameleonComponent then reads ImageCoords for the minimum
			// size.
			this.SetFormCornerPaths();
			this.InitializeChameleonComponent();
		}

		[DefaultValue(typeof(Color), "White")]
		public override Color BackColor {
			get { // Transfer Colours from Owner
				// When inheriting, the colour comes from a SkinnedForm owner. Otherwise it is the
				// white field.
				if(this.Owner != null && this.InheritDesign && this.Owner is Dranefen.GUI.SkinnedForm) {
					return (this.Owner as SkinnedForm).BackColor;
				} else {
					return this.backColor;
				}
			}
			// Assignments are ignored, so BackColor can only come from an owner or the default
			// white.
			set {
			}
		}

		[DefaultValue(true)]
		public bool InheritDesign {
			get {
				return this.inheritDesign;
			}
			set {
				this.inheritDesign = value;
			}
		}

		public bool CanClose {
			get {
				return this.canClose;
			}
			set {
				this.canClose = value;
			}
		}
		
		public bool CanSize {
			get {
				return this.canSize;
			}
			set {
				this.canSize = value;
				if(!value) {
					this.FormBorderStyle = FormBorderStyle.FixedSingle;
				} else {
					this.FormBorderStyle = FormBorderStyle.Sizable;
				}
				// CanSize controls the border style and both the system and skinned maximise and
				// minimise buttons together.
				this.MaximizeBox = this.MinimizeBox = this.MaximizeCaptionButton.Visible = this.MinimizeCaptionButton.Visible = value;					
				this.InvalidateNonClient();
			}
		}

		public Font CaptionFont {
			get {
				return this.captionFont;
			}
			set {
				this.captionFont = value;
				this.Invalidate();
			}
		}
		public void InitializeChameleonComponent()
		{
			Bitmap skinImages = Dranefen.Skin.Skin.Skin_Graphics_Form_Buttons;

			// Create close caption button
			this.CloseCaptionButton.Name = "Close";
			this.CloseCaptionButton.Normal = GetSubImage(skinImages, new Rectangle(36, 0, 18, 20));
			this.CloseCaptionButton.Hover = GetSubImage(skinImages, new Rectangle(36, 20, 18, 20));
			this.CloseCaptionButton.Disabled = GetSubImage(skinImages, new Rectangle(36, 40, 18, 20));
			this.CloseCaptionButton.Active = GetSubImage(skinImages, new Rectangle(36, 60, 18, 20));
			// The order of Add calls sets the layout from the right edge inward: close, then
			// maximise, then minimise, then help.
			this.CaptionButtons.Add(this.CloseCaptionButton);

			// Create maximize caption button
			this.MaximizeCaptionButton.Name = "Maximize";
			this.MaximizeCaptionButton.Normal = GetSubImage(skinImages, new Rectangle(18, 0, 18, 20));
			this.MaximizeCaptionButton.Hover = GetSubImage(skinImages, new Rectangle(18, 20, 18, 20));
			this.MaximizeCaptionButton.Disabled = GetSubImage(skinImages, new Rectangle(18, 40, 18, 20));
			this.MaximizeCaptionButton.Active = GetSubImage(skinImages, new Rectangle(18, 60, 18, 20));
			this.MaximizeCaptionButton.Restore = GetSubImage(skinImages, new Rectangle(18, 0, 18, 20));
			this.CaptionButtons.Add(this.MaximizeCaptionButton);

			// Create minimize caption button
			this.MinimizeCaptionButton.Name = "Minimize";
			this.MinimizeCaptionButton.Normal = GetSubImage(skinImages, new Rectangle(0, 0, 18, 20));
			this.MinimizeCaptionButton.Hover = GetSubImage(skinImages, new Rectangle(0, 20, 18, 20));
			this.MinimizeCaptionButton.Disabled = GetSubImage(skinImages, new Rectangle(0, 40, 18, 20));
			this.MinimizeCaptionButton.Active = GetSubImage(skinImages, new Rectangle(0, 60, 18, 20));
			this.CaptionButtons.Add(this.MinimizeCaptionButton);

			// Create help caption button
			this.HelpCaptionButton.Name = "Help";
			this.HelpCaptionButton.Normal = GetSubImage(skinImages, new Rectangle(54, 0, 18, 20));
			this.HelpCaptionButton.Hover = GetSubImage(skinImages, new Rectangle(54, 20, 18, 20));
			this.HelpCaptionButton.Disabled = GetSubImage(skinImages, new Rectangle(54, 40, 18, 20));
			this.HelpCaptionButton.Active = GetSubImage(skinImages, new Rectangle(54, 60, 18, 20));
			this.HelpCaptionButton.Visible = false;
			this.CaptionButtons.Add(this.HelpCaptionButton);
			
			// CaptionButtonsWidth is summed once here. Changing CaptionButtonsPadding or button
			// visibility later does not update it or the minimum size.
			foreach (ChameleonCaptionButton b in this.CaptionButtons) {
				this.CaptionButtonsWidth += (b.Size.Width + this.CaptionButtonsPadding);
			}

			this.DoubleBuffered = true;

			// With an 8-point caption font, 5-pixel corners and four 18-pixel buttons with no
			// padding, this gives 24 + 5 + 5 + 72 = 106 wide and 27 + 5 = 32 high. The hidden help
			// button is still counted.
			this.MinimumSize = new Size((int)this.captionFont.Size*3 + this.ImageCoords.TopLeft.Width + this.ImageCoords.TopRight.Width + this.CaptionButtonsWidth, this.ImageCoords.Top.Height + this.ImageCoords.Bottom.Height);

			this.StringFormat.Trimming = StringTrimming.EllipsisCharacter;
			this.StringFormat.FormatFlags = StringFormatFlags.NoWrap;
		}
		protected Region GetRegion()
		{
			if(this.formRegionTL != null) {
				Matrix matrix = new Matrix();
				GraphicsPath p1 = new GraphicsPath();
				GraphicsPath p2 = new GraphicsPath();
				GraphicsPath p3 = new GraphicsPath();

				p1.AddPath(this.formRegionTR, true);
				p2.AddPath(this.formRegionBL, true);
				p3.AddPath(this.formRegionBR, true);

				GraphicsPath outlinePath = new GraphicsPath();
				
				// The matrix is never reset, so each Translate adds to the previous one. TR is
				// moved by (W - TRw, 0). BR is then moved by (W - TRw, H - BRh). BL is moved by
				// (BRw - TRw, H - BRh). For a 400x300 window with 5-pixel corners, that puts TR at
				// (395,0), BR at (395,295) and BL at (0,295). Reordering these three steps moves
				// the corners.
				matrix.Translate(this.Width - this.SkinImages.TopRight.Width, 0);
				p1.Transform(matrix);

				matrix.Translate(0, this.Height - this.SkinImages.BottomRight.Height);
				p3.Transform(matrix);

				matrix.Translate(- this.Width + this.SkinImages.BottomRight.Width, 0);
				p2.Transform(matrix);

				outlinePath.AddPath(this.formRegionTL, true);
				outlinePath.AddPath(p1, true);
				outlinePath.AddPath(p2, true);
				outlinePath.AddPath(p3, true);

				// The straight edges and the centre are added as plain rectangles, so only the
				// corner bitmaps' keyed pixels can cut the window shape. These rectangles must
				// already be computed for the current size.
				outlinePath.AddRectangle(this.FormDesignRectangles.Top);
				outlinePath.AddRectangle(this.FormDesignRectangles.Left);
				outlinePath.AddRectangle(this.FormDesignRectangles.Center);
				outlinePath.AddRectangle(this.FormDesignRectangles.Right);
				outlinePath.AddRectangle(this.FormDesignRectangles.Bottom);

				Region region = new Region(outlinePath);
				matrix.Dispose();
				outlinePath.Dispose();
				p1.Dispose();
				p2.Dispose();
				p3.Dispose();

				return region;
			}
			// Without corner paths the window gets an unbounded region, so no shaping is applied.
			return new Region();
		}
		protected override void OnResize(EventArgs e)
		{
			// This must run before GetRegion and before Center is read, because both use the
			// rectangles for the new size.
			this.SetSkinRectangles();

			System.Drawing.Rectangle oldClientRectangle = this.FormDesignRectangles.Center;
			
			Region region = this.GetRegion();
			// When maximised, the shape is clipped to the primary screen's bounds, shifted right
			// by the left border width.
			if(this.WindowState == FormWindowState.Maximized) {
				System.Drawing.Rectangle maximizedBounds = Screen.PrimaryScreen.Bounds;
				maximizedBounds.Location = new Point(this.FormDesignRectangles.Left.Width, maximizedBounds.Y);
				region.Intersect(maximizedBounds);
			}			
			// The previous region is disposed before it is replaced, so each resize leaves only
			// one live region.
			Memory.DisposeObject(this.Region);
			this.Region = region;
			// clientRegion is the whole window minus the client rectangle, which is the area the
			// background fill paints. The Exclude failure is rethrown with the rectangle in its
			// message.
			clientRegion = new Region(new Rectangle(Point.Empty, this.Size));
			try {
				clientRegion.Exclude(oldClientRectangle);
			} catch(Exception ex) {
				throw new Exception(string.Format("{0}: {1}", ex.Message, oldClientRectangle));
			}
			base.OnResize (e);
			// The frame is redrawn immediately after the base resize handling, not queued.
			this.InvalidateNonClient();
		}		
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			switch (m.Msg) {
				case WM_SETTEXT : // - Window text changed, redraw the caption
					this.WmSetText(ref m);
					break;
				case NativeMethods.WM_NCCALCSIZE : // - Calculate non-client area
					this.WmNcCalcSize(ref m);
					break;
				case NativeMethods.WM_NCMOUSEMOVE : // - Move on non-client area
					this.ControlNcMouseMove(ref m);
					break;
				case NativeMethods.WM_NCLBUTTONDOWN : // - Click on the left button of the mouse, on the non-client area
					this.ControlNcMouseDown(ref m, MouseButtonEvents.Down);
					break;
				case NativeMethods.WM_NCLBUTTONUP : // - Release the left button of the mouse, on the non-client area
					this.ControlNcMouseDown(ref m, MouseButtonEvents.Up);
					break;
				case NativeMethods.WM_NCMOUSELEAVE: //- Left the mouse of the non-client area
					// A leave is acted on only while tracking was started, which avoids a redraw
					// for leaves outside a hover.
					if(ncMouseOver) {
						this.ControlNcMouseLeave(ref m);
						this.EndNcMouseTracking();
					}
					break;
				case NativeMethods.WM_NCHITTEST : // - Return where the mouse is on the client or non-client area
					this.WmNcMouseHitTestHooliganLayout(ref m);
					break;
				case NativeMethods.WM_NCACTIVATE : // - Change the form to activated / deactivated
					this.WmNcActivate(ref m);
					break;
				case NativeMethods.WM_NCPAINT : // - Paint the non-client area
					this.WmNcPaint(ref m);
					break;
				// Background erase is swallowed. Painting covers the whole surface because of
				// AllPaintingInWmPaint and double buffering.
				case NativeMethods.WM_ERASEBKGND: // - Erase the backgorund of the window
					break;
				// WM_WINDOWPOSCHANGING is consumed here and never reaches the base Form.
				case WM_WINDOWPOSCHANGING :
					break;
				// System commands go straight to the default window procedure, bypassing the
				// Form's own handling of them.
				case WM_SYSCOMMAND :
					this.DefWndProc (ref m);
					break;
				default :
					base.WndProc (ref m);
					break;
			}
		}

		#region Custom Skinning methods
		protected void SetFormCornerPaths()
		{
			// Pure green pixels (0,255,0) in each corner bitmap are treated as transparent when
			// building the corner shape.
			this.formRegionTL = Conversions.BitmapToRegion(this.SkinImages.TopLeft, Color.FromArgb(0,255,0), TransparencyMode.ColorTransparent, Point.Empty);
			this.formRegionTR = Conversions.BitmapToRegion(this.SkinImages.TopRight, Color.FromArgb(0,255,0), TransparencyMode.ColorTransparent, Point.Empty);
			this.formRegionBL = Conversions.BitmapToRegion(this.SkinImages.BottomLeft, Color.FromArgb(0,255,0), TransparencyMode.ColorTransparent, Point.Empty);
			this.formRegionBR = Conversions.BitmapToRegion(this.SkinImages.BottomRight, Color.FromArgb(0,255,0), TransparencyMode.ColorTransparent, Point.Empty);
		}
		private void SetSkinRectangles()
		{
			// The rectangles are computed only once the skin images exist; otherwise the previous
			// values stay.
			if(SkinImages.TopLeft != null) {
				this.FormDesignRectangles.TopLeft = new Rectangle(0, 0, SkinImages.TopLeft.Width, SkinImages.TopLeft.Height);
				this.FormDesignRectangles.Top = new Rectangle(SkinImages.TopLeft.Width, 0, this.Width - SkinImages.TopLeft.Width - SkinImages.TopRight.Width, this.SkinImages.Top.Height);
				this.FormDesignRectangles.TopRight = new Rectangle(this.Width - SkinImages.TopRight.Width, 0, SkinImages.TopRight.Width, SkinImages.TopRight.Height);

				this.FormDesignRectangles.Left = new Rectangle(0, SkinImages.TopLeft.Height, SkinImages.Left.Width, this.Height - SkinImages.TopLeft.Height - SkinImages.BottomLeft.Height);
				// Center is the client area in window coordinates. OnResize excludes it from the
				// background fill region.
				this.FormDesignRectangles.Center = new Rectangle(SkinImages.TopLeft.Width, SkinImages.TopLeft.Height, this.Width - SkinImages.Left.Width - SkinImages.Right.Width, this.Height - SkinImages.Top.Height - SkinImages.Bottom.Height);
				this.FormDesignRectangles.Right = new Rectangle(this.Width - SkinImages.Right.Width, SkinImages.TopRight.Height, SkinImages.Right.Width, this.Height - SkinImages.TopRight.Height - SkinImages.BottomRight.Height);
				
				this.FormDesignRectangles.BottomLeft = new Rectangle(0, this.Height - SkinImages.BottomLeft.Height, SkinImages.BottomLeft.Width, SkinImages.BottomLeft.Height);
				this.FormDesignRectangles.Bottom = new Rectangle(SkinImages.BottomLeft.Width, this.Height - SkinImages.BottomLeft.Height, this.Width - SkinImages.BottomLeft.Width - SkinImages.BottomRight.Width, this.SkinImages.Bottom.Height);
				this.FormDesignRectangles.BottomRight = new Rectangle(this.Width - SkinImages.BottomRight.Width, this.Height - SkinImages.BottomLeft.Height, SkinImages.BottomRight.Width, SkinImages.BottomRight.Height);
			}
		}
		/// <summary>
		/// The nine skin slices are cut from the form bitmap by a fixed body rectangle inside a
		/// fixed whole rectangle. With body (5,27,108,43) and whole (0,0,118,75), TopLeft is
		/// (0,0,5,27), Top is (5,0,108,27), TopRight is (113,0,5,27), Left and Right are 5 wide and
		/// 43 high, and the bottom row is 5 high. These widths and heights become the border
		/// thickness used by hit testing and by the client inset.
		/// </summary>
		private void SetSkinImageCoords()
		{
			Rectangle body = new Rectangle(5, 27, 108, 43);
			Rectangle whole = new Rectangle(0, 0, 118, 75);

			this.ImageCoords.TopLeft = new Rectangle(whole.X, whole.Y, body.X - whole.X, body.Y - whole.Y);
			this.ImageCoords.Top = new Rectangle(whole.X + body.X - whole.X, whole.Y, body.Width, body.Y - whole.Y);
			this.ImageCoords.TopRight = new Rectangle(body.X + body.Width, whole.Y, (whole.X + whole.Width) - (body.X + body.Width), body.Y - whole.Y);

			this.ImageCoords.Left = new Rectangle(whole.X, body.Y, body.X - whole.X, body.Height);
			this.ImageCoords.Center = body;
			this.ImageCoords.Right = new Rectangle(body.X + body.Width, body.Y, (whole.X + whole.Width) - (body.X + body.Width), body.Height);

			this.ImageCoords.BottomLeft = new Rectangle(whole.X, body.Y + body.Height, body.X - whole.X, (whole.Y + whole.Height) - (body.Y + body.Height));
			this.ImageCoords.Bottom = new Rectangle(whole.X + body.X - whole.X, body.Y + body.Height, body.Width, (whole.Y + whole.Height) - (body.Y + body.Height));
			this.ImageCoords.BottomRight = new Rectangle(body.X + body.Width, body.Y + body.Height, (whole.X + whole.Width) - (body.X + body.Width), (whole.Y + whole.Height) - (body.Y + body.Height));
			Bitmap skinImage = Dranefen.Skin.Skin.Skin_Graphics_Form;
			this.SkinImages.TopLeft = GetSubImage(skinImage, this.ImageCoords.TopLeft);
			this.SkinImages.Top = GetSubImage(skinImage, this.ImageCoords.Top);
			this.SkinImages.TopRight = GetSubImage(skinImage, this.ImageCoords.TopRight);

			this.SkinImages.Left = GetSubImage(skinImage, this.ImageCoords.Left);
			this.SkinImages.Center = GetSubImage(skinImage, this.ImageCoords.Center);
			this.SkinImages.Right = GetSubImage(skinImage, this.ImageCoords.Right);

			this.SkinImages.BottomLeft = GetSubImage(skinImage, this.ImageCoords.BottomLeft);
			this.SkinImages.Bottom = GetSubImage(skinImage, this.ImageCoords.Bottom);
			this.SkinImages.BottomRight = GetSubImage(skinImage, this.ImageCoords.BottomRight);

			this.BorderTopBrush = new TextureBrush(this.SkinImages.Top);
			this.BorderLeftBrush = new TextureBrush(this.SkinImages.Left);
			this.BorderRightBrush = new TextureBrush(this.SkinImages.Right);
			this.BorderBottomBrush = new TextureBrush(this.SkinImages.Bottom);
		}
		#endregion Custom Skinning methods
		#region Event Handlers

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// WM_ERASEBKGND is sent when the system or an application makes a request to paint the window's background.
		/// lParam: [in] lParam is not used
		/// wParam: [in] Specifies NULL.
		/// Returns: See msdn.
		private void WmEraseBkgnd(ref Message m)
		{
			m.Result = IntPtr.Zero;
		}

		/// <summary>
		/// WM_NCCALCSIZE is sent when the size and position of a window's client area must be calculated.  By processing this message, an application can control the content of the windows client area when the size or position changes.  If the wParam is FALSE, the application should return 0.  If wParam is TRUE, the application should return 0 and set the rectangle pointed to by lParam.rgrc to a new client area for the Window.
		/// lParam: [in] Specifies a pointer to a RECT structure, or to an NCCALCSIZE_PARAMS structure.
		/// wParam: [in] Specifies whether the entire client area is needed. If wParam is TRUE, Windows assumes that the entire client area is invalid and determines content accordingly. If wParam is FALSE, the content of the client area is determined from the lParam parameter. If the lParam parameter points to a RECT structure, the determination is based on the original window size and position.
		/// Returns: This message is trapped so that we can manually deal with the window structure, and calculate the client area size.  This is used to overwrite non-client area functions.
		private void WmNcCalcSize(ref Message m)
		{
			// Both branches report the same inset, so the client area stays consistent whether
			// Windows sends a plain RECT or NCCALCSIZE_PARAMS. The result is always zero.
			if (m.WParam == NativeMethods.FALSE) {
				// wParam is FALSE, lParam points to a RECT structure.  When the
				// window procedure receives WM_NCCALCSIZE with FALSE, we should
				// return a client rectangle that takes all the non-client stuff into
				// account
				NativeMethods.RECT rect = (NativeMethods.RECT)m.GetLParam(typeof(NativeMethods.RECT));
				Rectangle outRect = rect.Rect;

				// Convert the GDI+ rectangle to a RECT structure allocated by Marshal
				outRect = Rectangle.FromLTRB(outRect.Left + this.ImageCoords.Left.Width, outRect.Top + this.ImageCoords.Top.Height, outRect.Right - this.ImageCoords.Right.Width, outRect.Bottom - this.ImageCoords.Bottom.Height);
				rect = NativeMethods.RECT.FromRectangle(outRect);
				
				// And copy it to the LPARAM this wndproc should return
				Marshal.StructureToPtr(rect, m.LParam, false);
			}
			else if (m.WParam == NativeMethods.TRUE) {
				// wParam is TRUE, lParam points to a NCCALCSIZE_PARAMS structure
				NativeMethods.NCCALCSIZE_PARAMS parms = (NativeMethods.NCCALCSIZE_PARAMS)m.GetLParam(typeof(NativeMethods.NCCALCSIZE_PARAMS));

				Rectangle outRect = parms.rectProposed.Rect;
				// Convert the GDI+ rectangle to a RECT structure allocated by Marshal
				outRect = Rectangle.FromLTRB(outRect.Left + this.ImageCoords.Left.Width, outRect.Top + this.ImageCoords.Top.Height, outRect.Right - this.ImageCoords.Right.Width, outRect.Bottom - this.ImageCoords.Bottom.Height);
				parms.rectProposed = NativeMethods.RECT.FromRectangle(outRect);
				
				// And copy it to the LPARAM this wndproc should return
				Marshal.StructureToPtr(parms, m.LParam, true);
			}
			m.Result = IntPtr.Zero;
		}

		/// <summary>
		/// WM_NCACTIVATE is sent when the window changes its "Active" state.
		/// lParam: [inout] lParam is not used.
		/// wParam: [in] TRUE to indicate an active title bar, FALSE to indicate otherwise.
		/// Returns: See msdn.
		private void WmNcActivate(ref Message m)
		{
			// When minimised, the default handler paints the activation change, because the
			// skinned frame is not visible.
			if (this.WindowState == FormWindowState.Minimized) {
				this.DefWndProc (ref m);
				return;
			}
			// Any value other than 1 would be read as a clip region, so 1 requests a full-frame
			// repaint. Returning TRUE tells Windows to accept the change of activation state.
			this.RedrawNonClientArea(m.HWnd, (IntPtr)1);
			m.Result = NativeMethods.TRUE;
		}

		/// <summary>
		/// WM_NCPAINT is sent when the non-client area of a window must be painted. As a hook into the Windows GUI we can direct
		/// Windows to paint our caption title bar and buttons as well as border.
		/// lParam: [in] lParam is not used and should be zero.
		/// wParam: [in] Handle of the update region of the window.
		private void WmNcPaint(ref Message m)
		{
			this.RedrawNonClientArea(m.HWnd, m.WParam);
			m.Result = NativeMethods.TRUE;
		}

		/// <summary>
		/// WM_SETTEXT is sent when the window text changes; the caption is redrawn afterwards.
		/// </summary>
		private void WmSetText(ref Message m)
		{
			// The default handler runs first so that Text already holds the new value when the
			// caption is redrawn.
			this.DefWndProc(ref m);
			this.RedrawNonClientArea(m.HWnd, (IntPtr)1);
		}
		/// <summary>
		/// Use a better nonclient draw than WM_NCPAINT because of the limited buffer
		/// of the WM_NCPAINT message.
		/// </summary>
		/// <param name="hWnd">Window handle</param>
		/// <param name="clip">Clip region to draw within</param>
		private void RedrawNonClientArea(IntPtr hWnd, IntPtr clip)
		{
			// Get the size of the window
			NativeMethods.RECT windowRect = new NativeMethods.RECT();
			// If the window rectangle cannot be read, or the window has zero width or height,
			// nothing is drawn. This avoids creating a zero-size bitmap.
			if (NativeMethods.GetWindowRect(hWnd, ref windowRect) == 0) {
				return;
			}
			Rectangle rc = new Rectangle(0, 0, windowRect.right - windowRect.left, windowRect.bottom - windowRect.top);

			if(rc.Width == 0 || rc.Height == 0) {
				return;
			}
			Region clipRegion = null;
			// A clip value of 1 means the whole frame should be painted with no clip region. Any
			// other value is treated as an HRGN and copied into a managed Region.
			if(clip != (IntPtr)1) {
				// Copy the clip region as we're going to mangle it.
				clipRegion = Region.FromHrgn(clip);
			}

			// Get the DC for the window
			IntPtr hRealDC = NativeMethods.GetWindowDC(hWnd);
			if(hRealDC == IntPtr.Zero) {
				return;
			}
			
			// Create a graphics object from the window's DC
			using(Graphics realGraphics = Graphics.FromHdc(hRealDC)) {			
				// Create a compatible DC to double buffer with
				IntPtr hPaintDC = NativeMethods.CreateCompatibleDC(hRealDC);
				IntPtr hBitmap = NativeMethods.CreateCompatibleBitmap(hRealDC, rc.Width, rc.Height);
				try {
					NativeMethods.SelectObject(hPaintDC, hBitmap);

					// Bitblit the current window contents into hPaintDC
					NativeMethods.BitBlt(hPaintDC, 0, 0, rc.Width, rc.Height, hRealDC, 0, 0, NativeMethods.TernaryRasterOperations.SRCCOPY);
					using(Graphics target = Graphics.FromHdc(hPaintDC)) {
						// Paint the non-client area
						this.OnNonClientAreaPaint(new NonClientPaintEventArgs(target, rc, clipRegion));
					}
					// Bitblit the data back to the actual window
					NativeMethods.BitBlt(hRealDC, 0, 0, rc.Width, rc.Height, hPaintDC, 0, 0, NativeMethods.TernaryRasterOperations.SRCCOPY);
				} finally {
					// The compatible bitmap and DC are released even if painting throws.
					NativeMethods.DeleteObject(hBitmap);
					NativeMethods.DeleteDC(hPaintDC);
				}
			}
			// The window DC is released once the graphics made from it is disposed.
			NativeMethods.ReleaseDC(hWnd, hRealDC);
		}

		/// <summary>
		/// Paint the non-client area; this is a subset of the future double-buffering
		/// paint mechanism and is possibly temporary at best.
		/// </summary>
		/// <param name="e">Data for the paint event -- this is created in RedrawNonClientArea</param>
		protected virtual void OnNonClientAreaPaint(NonClientPaintEventArgs e)
		{
			// Background is painted before foreground so the caption buttons appear over the
			// border tiles.
			this.OnNonClientAreaPaintBackground(e);
			this.OnNonClientAreaPaintForeground(e);
		}
		/// <summary>
		/// Paint the non-client area background.
		/// </summary>
		/// <param name="e">Data for the paint event</param>
		protected virtual void OnNonClientAreaPaintBackground(NonClientPaintEventArgs e)
		{
			// Only the frame area outside the client rectangle is filled, because clientRegion
			// excludes Center.
			e.Graphics.FillRegion(new SolidBrush(this.SkinDesign.BasicBaseColor), this.clientRegion);

			e.Graphics.DrawImageUnscaled(this.SkinImages.TopLeft, Point.Empty);
			e.Graphics.DrawImage(this.SkinImages.TopRight, e.Bounds.Width - this.SkinImages.TopRight.Width, 0);
			e.Graphics.DrawImage(this.SkinImages.BottomLeft, 0, e.Bounds.Height - this.SkinImages.BottomLeft.Height);
			e.Graphics.DrawImage(this.SkinImages.BottomRight, e.Bounds.Width - this.SkinImages.BottomRight.Width, e.Bounds.Height - this.SkinImages.BottomLeft.Height);

			e.Graphics.FillRectangle(this.BorderTopBrush, new Rectangle(this.SkinImages.TopLeft.Width, 0, e.Bounds.Width - this.SkinImages.TopLeft.Width - this.SkinImages.TopRight.Width, this.SkinImages.TopLeft.Height));
			e.Graphics.FillRectangle(this.BorderLeftBrush, new Rectangle(0, this.SkinImages.TopLeft.Height, this.SkinImages.Left.Width, e.Bounds.Height - this.SkinImages.TopLeft.Height - this.SkinImages.BottomLeft.Height));

			Rectangle bodyRightBounds = new Rectangle(e.Bounds.Width - this.SkinImages.Right.Width, this.SkinImages.TopRight.Height, this.SkinImages.Right.Width, e.Bounds.Height - this.SkinImages.TopRight.Height - this.SkinImages.BottomRight.Height);
			// A texture brush tiles from its own origin, so the right and bottom brushes are moved
			// to the strip's corner. Without this, the right and bottom tiles would be offset from
			// the strips they fill.
			this.BorderRightBrush.ResetTransform();	// Having to do this is lame.
			this.BorderRightBrush.TranslateTransform(bodyRightBounds.Left, bodyRightBounds.Top);
			e.Graphics.FillRectangle(this.BorderRightBrush, bodyRightBounds);

			Rectangle bodyBottomBounds = new Rectangle(this.SkinImages.BottomLeft.Width, e.Bounds.Height - this.SkinImages.Bottom.Height, e.Bounds.Width - this.SkinImages.BottomLeft.Width - this.SkinImages.BottomRight.Width, this.SkinImages.BottomRight.Height);
			this.BorderBottomBrush.ResetTransform(); // Having to do this is lame.
			this.BorderBottomBrush.TranslateTransform(bodyBottomBounds.Left, bodyBottomBounds.Top);
			e.Graphics.FillRectangle(this.BorderBottomBrush, bodyBottomBounds);

			// Draw window caption text
			string textCaption = this.Text;
			if(textCaption != string.Empty)
			{
				// The caption text box starts at (10,8) and stops before the caption buttons. With
				// a 27-pixel top slice it is 17 pixels high. The StringFormat trims with an
				// ellipsis and never wraps.
				Rectangle bounds = new Rectangle(10, 8, this.Width - this.CaptionButtonsWidth - 25, this.SkinImages.Top.Height - 10);

				SizeF sizeText = e.Graphics.MeasureString(this.Text, this.captionFont);
				// The text is drawn in black, then in white one pixel up and to the left, so the
				// black copy shows as a shadow.
				e.Graphics.DrawString(this.Text, this.captionFont, new SolidBrush(Color.Black), bounds, this.StringFormat);
				bounds.Offset(new Point(-1, -1));
				e.Graphics.DrawString(this.Text, this.captionFont, new SolidBrush(Color.White), bounds, this.StringFormat);
			}
		}

		/// <summary>
		/// Paint the non-client area foreground (caption buttons).
		/// </summary>
		/// <param name="e">Data for the paint event.</param>
		protected virtual void OnNonClientAreaPaintForeground(NonClientPaintEventArgs e)
		{
			// X starts at 5 and grows by each visible button's width plus padding before the
			// button is drawn. The stored Location.X is therefore a distance from the right edge.
			// With 18-pixel buttons, close is drawn at width - 23, maximise at width - 41 and
			// minimise at width - 59. Y is centred in the 27-pixel top slice: (27 - 20) / 2 = 3.
			Point buttonLocation = new Point(5, 0);
			if (this.ControlBox) {
				foreach (ChameleonCaptionButton button in this.CaptionButtons) {
					// Draw buttons
					if (!button.Visible) continue;
					// Y is taken from the first visible button only, so all buttons share one row.
					if (buttonLocation.Y == 0)
						buttonLocation.Y = (this.SkinImages.Top.Height - button.Size.Height) / 2;

					buttonLocation.X += + button.Size.Width + this.CaptionButtonsPadding;
					this.DrawCaptionButton(e, button, button.State, buttonLocation);
					// Location is saved only while painting, so hit tests for a button use where
					// it was last drawn. A button that has never been painted keeps Location
					// (0,0).
					button.Location = buttonLocation;
				}    
			}
		}
		private void DrawCaptionButton(NonClientPaintEventArgs e, ChameleonCaptionButton button, ChameleonButtonStates state, Point loc)
		{
			switch (state) {
				case ChameleonButtonStates.Active:
					e.Graphics.DrawImage(button.Active, e.Bounds.Width - loc.X, loc.Y);
					break;
				case ChameleonButtonStates.Hover:
					e.Graphics.DrawImage(button.Hover, e.Bounds.Width - loc.X, loc.Y);
					break;
				case ChameleonButtonStates.Normal:
					e.Graphics.DrawImage(button.Normal, e.Bounds.Width - loc.X, loc.Y);
					break;

				case ChameleonButtonStates.Restore:
					e.Graphics.DrawImage(button.Restore, e.Bounds.Width - loc.X, loc.Y);
					break;
				// A Disabled button draws nothing, so the border tile underneath shows through.
				case ChameleonButtonStates.Disabled:
					break;
			}
		}
		/// <summary>
		/// Start tracking the mouse so that a WM_NCMOUSELEAVE is received.
		/// </summary>
		private void BeginNcMouseTracking()
		{
			// TrackMouseEvent reports a leave only once per call, so it is armed only on the
			// transition into the hover state. The ncMouseOver flag prevents re-arming it on every
			// move.
			if (!this.ncMouseOver) {
				this.ncMouseOver = true;
				if (this.tme == null) {
					this.tme = new NativeMethods.TRACKMOUSEEVENT();
					this.tme.dwFlags = 19; // TME_HOVER | TME_LEAVE | TME_NONCLIENT
					this.tme.hwndTrack = this.Handle;
				}
				NativeMethods.TrackMouseEvent(this.tme);
			}
		}
		private void EndNcMouseTracking()
		{
			this.ncMouseOver = false;
		}
		#region Complex Event Handlers
		/// <summary>
		/// WM_NCHITTEST is sent to gain information about what the mouse was over during a mouse message.
		/// lParam: [in] Specifies the x and y coordinate (point) of the cursor. MAKEPOINTS macro is used to convert this value to a POINTS structure.
		/// wParam: [in] Specifies which key should have been pressed at the time the mouse message was generated.
		/// Returns: This method is overloaded to handle non-client area messages, capitalizes on the hooligan layout for the non-client area.
		private void WmNcMouseHitTestHooliganLayout(ref Message m)
		{
			IntPtr lp = m.LParam;
			// new Point(int) splits the packed lParam: the low 16 bits are X and the high 16 bits
			// are Y.
			Point clientPoint = new Point(unchecked((int)lp.ToInt64()));
			Point clientPointConverted = this.ClientPointToGraphicsPointConverter(clientPoint);

			// The order of these tests matters. Corners are checked before edges so that a corner
			// pixel resizes diagonally, and the top resize strip is checked before the caption
			// band.
			if((clientPointConverted.X <= this.ImageCoords.TopLeft.Width) && (clientPointConverted.Y <= this.ImageCoords.TopLeft.Height)) {
				m.Result = new IntPtr(NativeMethods.HTTOPLEFT);
				return;
			} else if((clientPointConverted.X <= this.ImageCoords.BottomLeft.Width) && (clientPointConverted.Y >= this.Height - this.ImageCoords.BottomLeft.Height)) {
				m.Result = new IntPtr(NativeMethods.HTBOTTOMLEFT);
				return;
			} else if((clientPointConverted.X >= this.Width - this.ImageCoords.TopRight.Width) && (clientPointConverted.Y <= this.ImageCoords.TopRight.Height)) {
				m.Result = new IntPtr(NativeMethods.HTTOPRIGHT);
				return;
			} else if((clientPointConverted.X >= this.Width - this.ImageCoords.BottomRight.Width) && (clientPointConverted.Y >= this.Height - this.ImageCoords.BottomRight.Height)) {
				m.Result = new IntPtr(NativeMethods.HTBOTTOMRIGHT);
				return;
			} else if((clientPointConverted.X > this.ImageCoords.TopLeft.Width) && (clientPointConverted.X < this.Width - this.ImageCoords.TopRight.Width) && (clientPointConverted.Y <= this.BorderTopResizeHeight)) {
				m.Result = new IntPtr(NativeMethods.HTTOP);
				return;
			} else if((clientPointConverted.X > this.ImageCoords.TopLeft.Width) && (clientPointConverted.X < this.Width - this.ImageCoords.TopRight.Width) && (clientPointConverted.Y > this.BorderTopResizeHeight) && (clientPointConverted.Y <= this.ImageCoords.Top.Height)) {
				m.Result = new IntPtr(NativeMethods.HTCAPTION);
				return;
			} else if((clientPointConverted.X < this.ImageCoords.Left.Width) && (clientPointConverted.Y > this.ImageCoords.TopLeft.Height) && (clientPointConverted.Y < this.Height - this.ImageCoords.BottomLeft.Height)) {
				m.Result = new IntPtr(NativeMethods.HTLEFT);
				return;
			} else if((clientPointConverted.X > this.Width - this.ImageCoords.Right.Width) && (clientPointConverted.Y > this.ImageCoords.TopRight.Height) && (clientPointConverted.Y < this.Height - this.ImageCoords.BottomRight.Height)) {
				m.Result = new IntPtr(NativeMethods.HTRIGHT);
				return;
			} else if((clientPointConverted.X > this.ImageCoords.BottomLeft.Width) && (clientPointConverted.X < this.Width - this.ImageCoords.BottomRight.Width) && (clientPointConverted.Y > this.Height - this.ImageCoords.Bottom.Height)) {
				m.Result = new IntPtr(NativeMethods.HTBOTTOM);
				return;
			} else {
				// Everything outside the border bands, including the client rectangle, is reported
				// as client. CalcNonClientAreaHitTest is not used by this routine.
				m.Result = new IntPtr(NativeMethods.HTCLIENT);
				return;
			}
		}
		/// <summary>
		/// WM_NCMOUSEMOVE is sent to a window when the mouse is in the non-client area.
		/// lParam: [in] Specifies the x and y coordinate (point) of the cursor. MAKEPOINTS macro is used to convert this value to a POINTS structure.
		/// wParam: [in] Specifies which key should have been pressed at the time the mouse message was generated.
		/// Returns: This method updates the hover state of the caption buttons.
		private void ControlNcMouseMove(ref Message m)
		{
			IntPtr lp = m.LParam;
			Point clientPoint = new Point(unchecked((int)lp.ToInt64()));
			Point clientPointConverted = this.ClientPointToGraphicsPointConverter(clientPoint);

			if(this.ProcessCaptionButtons(this.CloseCaptionButton, clientPointConverted, MouseButtonEvents.Move) ||
				this.ProcessCaptionButtons(this.MaximizeCaptionButton, clientPointConverted, MouseButtonEvents.Move) ||
				this.ProcessCaptionButtons(this.MinimizeCaptionButton, clientPointConverted, MouseButtonEvents.Move) ||
				this.ProcessCaptionButtons(this.HelpCaptionButton, clientPointConverted, MouseButtonEvents.Move)) {
				// over a caption button: redraw and track the mouse leaving
				this.InvalidateNonClient();
				this.BeginNcMouseTracking();
			}
			else {
				// not over any button: reset the button states
				this.ControlNcMouseLeave(ref m);
				this.EndNcMouseTracking();
			}
			m.Result = IntPtr.Zero;
		}
		private void ControlNcMouseLeave(ref Message m)
		{
			bool changed = false;
			foreach (ChameleonCaptionButton Button in this.CaptionButtons) {
				if (Button.State == ChameleonButtonStates.Normal) continue;
				Button.State = ChameleonButtonStates.Normal;
				changed = true;
			}
			// The frame is repainted only when some button actually left a non-Normal state, so
			// plain moves over the border cause no redraw.
			if (changed) {
				this.RedrawNonClientArea(m.HWnd, (IntPtr)1);
			}
		}
		#endregion Complex Event Handlers
		/// <summary>
		/// Get a subimage from the specified image
		/// </summary>
		/// <param name="bmp">Source image</param>
		/// <param name="picRect">Rectangle to extract from the source image</param>
		/// <returns>Newly created image containing the source's subimage.
		/// <para>Note: Caller must deal with memory management cleanup for this image</para></returns>
		private Bitmap GetSubImage(Bitmap bmp, Rectangle picRect)
		{
			// The slice is copied into a new 32bpp premultiplied bitmap of the rectangle's size.
			// The caller owns it.
			Bitmap newImage = new Bitmap(picRect.Width, picRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
			using (Graphics outputGraphics = Graphics.FromImage(newImage))
			{
				outputGraphics.DrawImage(bmp, new Rectangle(new Point(), picRect.Size), picRect, GraphicsUnit.Pixel);
			}
			return newImage;
		}
		private Point ClientPointToGraphicsPointConverter(Point pt)
		{
			Point first = this.Location;
			Point second = this.Location;

			// The screen coordinates from lParam are turned into window-relative coordinates by
			// subtracting the form's Location. That matches window coordinates only while Location
			// is in screen space, as it is for a top-level form.
			return new Point(((pt.X - first.X)), pt.Y - second.Y);
		}
		/// <summary>
		/// Default action on the caption buttons in the mock window caption
		/// bar.  Called internally on a WM_NCMOUSEMOVE.
		/// </summary>
		/// <param name="button">The caption button</param>
		/// <param name="clientPoint">The mouse position</param>
		/// <param name="clickEvent">The click event</param>
		/// <returns>True if the mouse is over the button, false otherwise</returns>
		private bool ProcessCaptionButtons(ChameleonCaptionButton button, Point clientPoint, MouseButtonEvents clickEvent)
		{
			bool retVal = false;
			if (this.MouseOverCaptionButton(clientPoint, button) == true) {
				#region Mouse Event Handling
				switch (clickEvent) {
					case MouseButtonEvents.Down :
						button.State = ChameleonButtonStates.Active;
						retVal = true;
						break;

					case MouseButtonEvents.Move :
						// Every button is reset before the hovered one is set, so moving straight
						// from one button to another leaves only one in Hover. A pressed button
						// keeps Active while the mouse stays over it.
						foreach (ChameleonCaptionButton nonClickButtons in this.CaptionButtons) {
							nonClickButtons.State = ChameleonButtonStates.Normal;
						}

						if(button.State != ChameleonButtonStates.Active) button.State = ChameleonButtonStates.Hover;
						retVal = true;
						break;

					case MouseButtonEvents.Up :
						// The action is chosen by Name, so these strings must match the names
						// given in InitializeChameleonComponent.
						switch (button.Name) {
							case "Close" :
								// Close may dispose the form; the state is set afterwards only on
								// the button object, not on the window.
								this.Close();
								button.State = ChameleonButtonStates.Hover;
								break;
							case "Maximize" :
								// Maximise swaps to the Restore image and toggles between Normal
								// and Maximized window states.
								button.State = ChameleonButtonStates.Restore;
								if(this.WindowState == FormWindowState.Maximized) {
									this.WindowState = FormWindowState.Normal;
								} else {
									this.WindowState = FormWindowState.Maximized;
								}
								break;
							case "Minimize" :
								this.WindowState = FormWindowState.Minimized;
								button.State = ChameleonButtonStates.Hover;
								break;
							case "Help" :
								this.OnHelpRequested(new System.Windows.Forms.HelpEventArgs(clientPoint));
								button.State = ChameleonButtonStates.Hover;
								break;
						}
						retVal = true;
						break;

					default :
						button.State = ChameleonButtonStates.Normal;
						retVal = true;
						break;
				}
				#endregion Mouse Event Handling
			} else {
				retVal = false;
			}
			return retVal;
		}
		/// <summary>
		/// WM_NCLBUTTONDOWN and WM_NCLBUTTONUP are sent when the left mouse button is pressed or released on the non-client area.
		/// lParam: [in] Specifies the x and y coordinate (point) of the cursor. MAKEPOINTS macro is used to convert this value to a POINTS structure.
		/// wParam: [in] Specifies values of HTCAPTION or one of the Non client values.
		/// Returns: This method handles left click events - these can close the form.
		private void ControlNcMouseDown(ref Message m, MouseButtonEvents e)
		{
			IntPtr lp = m.LParam;
			Point clientPoint = this.ClientPointToGraphicsPointConverter(new Point(unchecked((int)lp.ToInt64())));
			NonClientMouseEventArgs args = new NonClientMouseEventArgs(MouseButtons.Left, 1, clientPoint.X, clientPoint.Y, 0, (int)m.WParam);
			// If a caption button took the click, the message never reaches DefWndProc, so Windows
			// does not start a caption drag from the button. Other frame clicks fall through to
			// default handling, which carries out the move or resize chosen by the hit test.
			if(this.OnNonClientMouseButton(args, e)) {
				// The close button may have disposed the form, which then has no frame to repaint.
				if(!this.IsDisposed) this.InvalidateNonClient();
			} else if(!args.Handled) {
				this.DefWndProc(ref m);
			}
			// return true so that the form style (active/inactive) plays nicely
			m.Result = NativeMethods.TRUE;
		}
		protected bool OnNonClientMouseButton(NonClientMouseEventArgs args, MouseButtonEvents e)
		{
			// System button hit codes are marked handled, so they are never passed to default
			// processing, even when no skinned button is under the mouse.
			switch (args.HitTest) {
				case HTMINBUTTON:
				case HTMAXBUTTON:
				case HTCLOSE:
				case HTHELP:
					args.Handled = true;
					break;
			}
			// The only caller passes MouseButtons.Left, so this check passes for every message
			// routed here.
			if (args.Button != MouseButtons.Left) {
				return false;
			}
			Point clientPoint = new Point(args.X, args.Y);
			// The short-circuit stops at the first button under the point, so only one button
			// changes state per event.
			return this.ProcessCaptionButtons(this.CloseCaptionButton, clientPoint, e) ||
				this.ProcessCaptionButtons(this.MaximizeCaptionButton, clientPoint, e) ||
				this.ProcessCaptionButtons(this.MinimizeCaptionButton, clientPoint, e) ||
				this.ProcessCaptionButtons(this.HelpCaptionButton, clientPoint, e);
		}
		protected virtual int CalcNonClientAreaHitTest(Point clientPoint)
		{
			return NativeMethods.HTCLIENT;
		}
		/// <summary>
		/// Invalidate the non-client area, forcing an immediate repaint of it.
		/// </summary>
		public void InvalidateNonClient()
		{
			// Reading Handle creates the window handle if it does not exist yet. The repaint
			// happens synchronously rather than being queued.
			this.RedrawNonClientArea(this.Handle, (IntPtr)1);
		}

		#region Validator methods
		private bool MouseOverCaptionButton(Point clientPoint, ChameleonCaptionButton cButton)
		{
			ChameleonCaptionButton button = cButton;
			if (!button.Visible) return false;
			// Location.X is measured from the right edge (see OnNonClientAreaPaintForeground), so
			// the button's left edge is Width - Location.X. The bounds are strict, so the edge
			// pixels do not count as over the button. Normal must be set, because its size is read
			// here.
			if (
				clientPoint.X > this.Width - button.Location.X
				&&
				clientPoint.X < this.Width - button.Location.X + button.Normal.Width
				&&
				clientPoint.Y > button.Location.Y
				&&
				clientPoint.Y < button.Location.Y + button.Normal.Height
				)
				return true;

			return false;
		}
		#endregion Validator methods

		#endregion Event Handlers
	}
}
