/*
 * Lays GraphicImages out in a grid of rows and handles their painting, hover, click selection and
 * context menus. The three GraphicImagesList objects are created with the panel as holder, and
 * their changes come back through OnAdd, OnRemove and OnClear, so the panel can drop stale
 * selection, focus and hover references and lay the grid out again. RepositionImages stores each
 * image's position in unscrolled coordinates; painting and hit testing add AutoScrollPosition to
 * it. Border bitmaps are built lazily on first access and freed together by DisposeBorderImages.
 * Between BeginInit and EndInit layout is skipped, and EndInit lays the grid out once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Dranefen.General;
using Dranefen.Thumbnails;

namespace Dranefen.GUI
{
	/// <summary>
	/// A skinned panel that lays its GraphicImages out in rows, with captions, hover, selection
	/// and context menus.
	/// </summary>
	[ToolboxItem(true)]
	public class ImagesFlowPanel : Panel, IGraphicImagesListHolder, ISupportInitialize
	{
		#region Delegates

		public delegate void ImageMouseHandler(object sender, ImageMouseEventArgs e);

		public delegate void ImageContextMenuShowHandler(object sender, ImageContextEventArgs e);

		public delegate void GeneralContextMenuShowingHandler(object sender, ContextEventArgs e);

		#endregion

		#region Fields

		/// <summary>
		/// All images, in list order; this order sets their grid slots and the index range of a
		/// Shift-click.
		/// </summary>
		private GraphicImagesList images;
		private GraphicImagesList selection;
		private GraphicImagesList currentSelection;
		private Size imageSize = new Size(100, 100);
		private int horizontalSpacing = 5;
		private int verticalSpacing = 5;
		private int imageCaptionHeight = 20;
		private int imageSeparatorHeight = 2;
		private bool showImageCaption = true;
		private bool selectionEnabled = true;
		private bool usePaintedBorder;
		private bool autoHeight;
		private bool autoHorizontalSpacing;
		private bool initializing;
		private Color imageBorderColor = Color.Gray;
		private Color imageCaptionColor = Color.Black;
		private StringFormat imageCaptionFormat = new StringFormat();
		private ThumbnailFitTypes imageFitType = ThumbnailFitTypes.ProportionalFit;
		private SelectionTypes selectionType = SelectionTypes.Single;
		/// <summary>
		/// Anchor for Shift-click ranges: set by plain and Control clicks, and cleared when its
		/// image is removed or the list is cleared.
		/// </summary>
		private GraphicImage keyboardFocusedImage;
		/// <summary>
		/// Kept so that only the previously hovered image has IsHover reset when the pointer moves
		/// on.
		/// </summary>
		private GraphicImage hoverImage;
		private Pen keyboardFocusPen = new Pen(Color.Gray);
		/// <summary>
		/// Each of the four bitmaps is created by its property on first access at ScaledImageSize,
		/// and set back to null by DisposeBorderImages.
		/// </summary>
		private Bitmap borderMaskImage;
		private Bitmap borderImage;
		private Bitmap selectedBorderImage;
		private Bitmap hoverBorderImage;

		#endregion

		#region Events

		public event ImageMouseHandler ImageMouseClick;

		public event ImageMouseHandler ImageMouseDoubleClick;

		public event ImageContextMenuShowHandler ImageContextShowing;

		public event GeneralContextMenuShowingHandler GeneralContextShowing;

		/// <summary>
		/// Raised when the selection changes.
		/// </summary>
		public event EventHandler SelectedIndexChanged;

		#endregion

		#region Constructors

		public ImagesFlowPanel()
		{
			images = new GraphicImagesList(this, false);
			selection = new GraphicImagesList(this, true);
			currentSelection = new GraphicImagesList(this, true);
			imageCaptionFormat.Alignment = StringAlignment.Center;
			imageCaptionFormat.Trimming = StringTrimming.EllipsisCharacter;
			keyboardFocusPen.DashStyle = DashStyle.Dot;
			AutoScroll = true;
			TabStop = true;
			AllowDragDrop = true;
			DragStartDistance = SystemInformation.DragSize;
		}

		#endregion

		#region Properties

		[Browsable(false)]
		public GraphicImagesList Images
		{
			get { return images; }
		}

		[Browsable(false)]
		public GraphicImagesList Selection
		{
			get { return selection; }
		}

		[Browsable(false)]
		public GraphicImagesList CurrentSelection
		{
			get { return currentSelection; }
		}

		public Size ImageSize
		{
			get { return imageSize; }
			// The cached border bitmaps have the old size, so they are freed here and rebuilt on
			// next access before the images refresh and the grid is laid out again.
			set
			{
				imageSize = value;
				DisposeBorderImages();
				foreach (GraphicImage image in images)
					image.UpdateImage();
				RepositionImages();
			}
		}

		/// <summary>
		/// Gets the factor the thumbnails are drawn at.
		/// </summary>
		[Browsable(false)]
		public float ScaleFactor
		{
			// Always 1, so ScaledImageSize equals ImageSize; 100x100 stays 100x100.
			get { return 1f; }
		}

		[Browsable(false)]
		public Size ScaledImageSize
		{
			get { return new Size((int)(imageSize.Width * ScaleFactor), (int)(imageSize.Height * ScaleFactor)); }
		}

		public int HorizontalSpacing
		{
			get { return horizontalSpacing; }
			set
			{
				horizontalSpacing = value;
				RepositionImages();
			}
		}

		public int VerticalSpacing
		{
			get { return verticalSpacing; }
			set
			{
				verticalSpacing = value;
				RepositionImages();
			}
		}

		/// <summary>
		/// Gets or sets whether the spare width of a row is shared out between the images.
		/// </summary>
		public bool AutoHorizontalSpacing
		{
			get { return autoHorizontalSpacing; }
			set
			{
				autoHorizontalSpacing = value;
				RepositionImages();
			}
		}

		/// <summary>
		/// Gets or sets whether the panel's height follows its rows.
		/// </summary>
		public bool AutoHeight
		{
			get { return autoHeight; }
			set
			{
				autoHeight = value;
				RepositionImages();
			}
		}

		public int ImageCaptionHeight
		{
			get { return imageCaptionHeight; }
			set
			{
				imageCaptionHeight = value;
				RepositionImages();
			}
		}

		public int ImageSeparatorHeight
		{
			get { return imageSeparatorHeight; }
			set
			{
				imageSeparatorHeight = value;
				RepositionImages();
			}
		}

		public bool ShowImageCaption
		{
			get { return showImageCaption; }
			set
			{
				showImageCaption = value;
				RepositionImages();
			}
		}

		public Color ImageBorderColor
		{
			get { return imageBorderColor; }
			set
			{
				imageBorderColor = value;
				Invalidate();
			}
		}

		public Color ImageCaptionColor
		{
			get { return imageCaptionColor; }
			set
			{
				imageCaptionColor = value;
				Invalidate();
			}
		}

		[Browsable(false)]
		public StringFormat ImageCaptionFormat
		{
			get { return imageCaptionFormat; }
		}

		public ThumbnailFitTypes ImageFitType
		{
			get { return imageFitType; }
			set
			{
				imageFitType = value;
				foreach (GraphicImage image in images)
					image.UpdateImage();
			}
		}

		/// <summary>
		/// Gets or sets whether images draw their border, selection and hover as images instead
		/// of lines.
		/// </summary>
		public bool UsePaintedBorder
		{
			get { return usePaintedBorder; }
			set
			{
				usePaintedBorder = value;
				foreach (GraphicImage image in images)
					image.UpdateImage();
			}
		}

		/// <summary>
		/// Turning selection off empties the current selection; turning it on leaves it empty.
		/// </summary>
		public bool SelectionEnabled
		{
			get { return selectionEnabled; }
			set
			{
				selectionEnabled = value;
				if (!value)
					selection.Clear();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets whether a click on the caption selects the image.
		/// </summary>
		public bool IncludeCaptionInSelection { get; set; }

		public bool AllowDragDrop { get; set; }

		public bool AllowDragOutside { get; set; }

		public bool AllowDropInside { get; set; }

		public Size DragStartDistance { get; set; }

		public ContextMenuStrip ImageContextMenu { get; set; }

		public ContextMenuStrip GeneralContextMenu { get; set; }

		[Browsable(false)]
		public SelectionTypes SelectionType
		{
			get { return selectionType; }
		}

		/// <summary>
		/// Gets whether a lasso selection is being drawn.
		/// </summary>
		[Browsable(false)]
		public bool IsLassoing
		{
			// Always false; no lasso is drawn by this panel.
			get { return false; }
		}

		[Browsable(false)]
		public GraphicImage KeyboardFocusedImage
		{
			get { return keyboardFocusedImage; }
		}

		[Browsable(false)]
		public Pen KeyboardFocusPen
		{
			get { return keyboardFocusPen; }
		}

		[Browsable(false)]
		public Bitmap BorderMaskImage
		{
			// The mask is white in both fill and outline; the other three use a translucent or
			// transparent fill with a coloured outline.
			get { return borderMaskImage ?? (borderMaskImage = CreateBorderImage(Color.White, Color.White)); }
		}

		[Browsable(false)]
		public Bitmap BorderImage
		{
			get { return borderImage ?? (borderImage = CreateBorderImage(Color.Transparent, ImageBorderColor)); }
		}

		[Browsable(false)]
		public Bitmap SelectedBorderImage
		{
			// The selected fill uses alpha 60 and the hover fill alpha 30, so a selected image is
			// tinted more strongly than a hovered one.
			get { return selectedBorderImage ?? (selectedBorderImage = CreateBorderImage(Color.FromArgb(60, BaseColor), BaseColor)); }
		}

		[Browsable(false)]
		public Bitmap HoverBorderImage
		{
			get { return hoverBorderImage ?? (hoverBorderImage = CreateBorderImage(Color.FromArgb(30, BaseColor), BaseColor)); }
		}

		#endregion

		#region Layout

		private Size ItemSize
		{
			get
			{
				// One grid cell: with 100x100 images, separator 2 and caption 20 shown, the cell
				// is 100x122; without captions it is 100x100.
				Size size = ScaledImageSize;
				if (showImageCaption)
					size.Height += imageSeparatorHeight + imageCaptionHeight;
				return size;
			}
		}

		/// <summary>
		/// Lays the visible images out in rows.
		/// </summary>
		public void RepositionImages()
		{
			// Skipped while initializing, so several property sets in designer code do not each
			// trigger a layout.
			if (initializing || images == null)
				return;
			Rectangle area = GetClientRectangle();
			Size item = ItemSize;
			// With client width 500, spacing 5 and cell width 100: (500 - 5) / 105 = 4 columns.
			// Math.Max keeps at least one column when the panel is narrower than a cell.
			int columns = Math.Max(1, (area.Width - horizontalSpacing) / (item.Width + horizontalSpacing));
			int spacing = horizontalSpacing;
			if (autoHorizontalSpacing)
				spacing = Math.Max(horizontalSpacing, (area.Width - columns * item.Width) / (columns + 1));
			int index = 0;
			foreach (GraphicImage image in images)
			{
				// Hidden images take no slot, so the visible ones close up.
				if (!image.Visible)
					continue;
				// Positions are in unscrolled client coordinates; GetImageRectangle and OnPaint
				// add AutoScrollPosition to them.
				image.Location = new Point(area.X + spacing + (index % columns) * (item.Width + spacing),
					area.Y + verticalSpacing + (index / columns) * (item.Height + verticalSpacing));
				index++;
			}
			// Ceiling division: 9 visible images in 4 columns give 3 rows, and a height of 5 + 3 *
			// (122 + 5) = 386.
			int rows = (index + columns - 1) / columns;
			int height = verticalSpacing + rows * (item.Height + verticalSpacing);
			// Height - area.Height is the space outside the client rectangle, so the client area
			// becomes exactly the rows' height; otherwise the rows set the scroll range.
			if (autoHeight)
				Height = height + Height - area.Height;
			else
				AutoScrollMinSize = new Size(0, height);
			Invalidate();
		}

		private Rectangle GetImageRectangle(GraphicImage image)
		{
			Point location = image.Location;
			location.Offset(AutoScrollPosition);
			// The caption strip counts for hit testing only when IncludeCaptionInSelection is set.
			Size size = IncludeCaptionInSelection ? ItemSize : ScaledImageSize;
			return new Rectangle(location, size);
		}

		private GraphicImage GetImageAt(Point point)
		{
			// Returns the first visible image in list order whose rectangle holds the point, or
			// null over empty space.
			foreach (GraphicImage image in images)
			{
				if (image.Visible && GetImageRectangle(image).Contains(point))
					return image;
			}
			return null;
		}

		private Bitmap CreateBorderImage(Color fill, Color line)
		{
			Size size = ScaledImageSize;
			// Math.Max keeps both sides at least 1 pixel, since a Bitmap cannot be created with
			// zero width or height. The path rectangle is one pixel smaller so the outline stays
			// inside the bitmap.
			Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
			using (Graphics g = Graphics.FromImage(bitmap))
			using (GraphicsPath path = Geometry.GetRoundedRectangle(new Rectangle(0, 0, bitmap.Width - 1, bitmap.Height - 1), 4))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				using (SolidBrush brush = new SolidBrush(fill))
					g.FillPath(brush, path);
				using (Pen pen = new Pen(line))
					g.DrawPath(pen, path);
			}
			return bitmap;
		}

		private void DisposeBorderImages()
		{
			Memory.DisposeObject(borderMaskImage);
			Memory.DisposeObject(borderImage);
			Memory.DisposeObject(selectedBorderImage);
			Memory.DisposeObject(hoverBorderImage);
			// Nulling the fields makes the properties build fresh bitmaps on next access.
			borderMaskImage = borderImage = selectedBorderImage = hoverBorderImage = null;
		}

		#endregion

		#region Selection

		/// <summary>
		/// Selects every image.
		/// </summary>
		public void SelectAll()
		{
			if (!selectionEnabled)
				return;
			// Hidden images are selected too; SelectedIndexChanged is raised once after the loop.
			selection.Clear();
			foreach (GraphicImage image in images)
				selection.Add(image);
			Box_SelectedIndexChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Repaints and raises SelectedIndexChanged after the selection changed.
		/// </summary>
		internal void Box_SelectedIndexChanged(object sender, EventArgs e)
		{
			Invalidate();
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(sender, e);
		}

		private void SelectOnClick(GraphicImage image)
		{
			if (!selectionEnabled)
				return;
			// Control toggles only the clicked image and leaves the rest of the selection.
			if ((ModifierKeys & Keys.Control) == Keys.Control)
			{
				if (image.Selected)
					image.Deselect();
				else
					image.Select();
			}
			else if ((ModifierKeys & Keys.Shift) == Keys.Shift && keyboardFocusedImage != null)
			{
				// Selects the inclusive index range between the anchor and the clicked image in
				// either direction: anchor 7 and click 3 select 3 to 7, hidden images included. It
				// returns before keyboardFocusedImage is set, so the anchor stays for the next
				// Shift-click.
				int from = images.IndexOf(keyboardFocusedImage), to = images.IndexOf(image);
				selection.Clear();
				for (int i = Math.Min(from, to); i <= Math.Max(from, to); i++)
					selection.Add(images[i]);
				Box_SelectedIndexChanged(this, EventArgs.Empty);
				return;
			}
			else
			{
				// A plain click replaces the selection with the clicked image.
				selection.Clear();
				image.Select();
			}
			keyboardFocusedImage = image;
		}

		#endregion

		#region IGraphicImagesListHolder

		public void OnAdd(GraphicImage image, bool reposition)
		{
			if (reposition)
				RepositionImages();
		}

		public void OnRemove(GraphicImage image, bool reposition)
		{
			// A removed image must not stay selected, focused or hovered.
			selection.Remove(image);
			if (image == keyboardFocusedImage)
				keyboardFocusedImage = null;
			if (image == hoverImage)
				hoverImage = null;
			if (reposition)
				RepositionImages();
		}

		/// <summary>
		/// Resets the same references for every image and always lays out again.
		/// </summary>
		public void OnClear()
		{
			selection.Clear();
			keyboardFocusedImage = null;
			hoverImage = null;
			RepositionImages();
		}

		#endregion

		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle clip = GetClientRectangle();
			// Clipping to the client rectangle keeps cell drawing from spilling outside it.
			e.Graphics.SetClip(clip);
			Size item = ItemSize;
			foreach (GraphicImage image in images)
			{
				if (!image.Visible || image.Image == null)
					continue;
				Point location = image.Location;
				location.Offset(AutoScrollPosition);
				// Cells outside the clip are skipped; images with no bitmap are never drawn.
				if (new Rectangle(location, item).IntersectsWith(clip))
					image.DrawImage(e, location, item);
			}
			e.Graphics.ResetClip();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// With AutoHeight on, RepositionImages sets Height itself, so laying out here as well
			// would run again on that resize.
			if (!autoHeight)
				RepositionImages();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			GraphicImage image = GetImageAt(e.Location);
			// The pointer still over the same image, or still over empty space, needs no repaint.
			if (image == hoverImage)
				return;
			if (hoverImage != null)
				hoverImage.IsHover = false;
			hoverImage = image;
			if (hoverImage != null)
				hoverImage.IsHover = true;
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (hoverImage != null)
			{
				hoverImage.IsHover = false;
				hoverImage = null;
				Invalidate();
			}
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			// Takes focus so the panel gets keyboard input after a click.
			Focus();
			GraphicImage image = GetImageAt(e.Location);
			// Right clicks only open a menu; they raise no ImageMouseClick.
			if (e.Button == MouseButtons.Right)
			{
				ShowContextMenu(image, e.Location);
				return;
			}
			if (image == null)
			{
				// A click on empty space clears the selection, raising SelectedIndexChanged only
				// when something was selected.
				if (selectionEnabled && selection.Count > 0)
				{
					selection.Clear();
					Box_SelectedIndexChanged(this, EventArgs.Empty);
				}
				return;
			}
			SelectOnClick(image);
			if (ImageMouseClick != null)
				ImageMouseClick(this, new ImageMouseEventArgs(image, e));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			GraphicImage image = GetImageAt(e.Location);
			if (image != null && ImageMouseDoubleClick != null)
				ImageMouseDoubleClick(this, new ImageMouseEventArgs(image, e));
		}

		private void ShowContextMenu(GraphicImage image, Point location)
		{
			if (image != null)
			{
				// An image that is not selected is selected first, following the held modifier
				// keys; a selected one keeps the current selection for the menu.
				if (!image.Selected)
					SelectOnClick(image);
				ImageContextEventArgs args = new ImageContextEventArgs(image, location);
				if (ImageContextShowing != null)
					ImageContextShowing(this, args);
				// A handler may set Cancel to stop the menu; with no menu assigned nothing is
				// shown.
				if (!args.Cancel && ImageContextMenu != null)
					ImageContextMenu.Show(this, location);
			}
			else
			{
				ContextEventArgs args = new ContextEventArgs(location);
				if (GeneralContextShowing != null)
					GeneralContextShowing(this, args);
				if (!args.Cancel && GeneralContextMenu != null)
					GeneralContextMenu.Show(this, location);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Frees the images, the cached border bitmaps, the caption format and the focus
				// pen that the panel holds.
				images.Clear(true);
				DisposeBorderImages();
				imageCaptionFormat.Dispose();
				keyboardFocusPen.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region ISupportInitialize

		public void BeginInit()
		{
			initializing = true;
		}

		public void EndInit()
		{
			initializing = false;
			// Lays out once with all values set during initialization.
			RepositionImages();
		}

		#endregion
	}
}
