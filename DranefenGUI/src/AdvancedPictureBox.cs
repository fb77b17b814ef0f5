/*
 * Shows a bitmap in a Windows Forms control with zoom, scrolling, a draggable thumbnail navigator
 * and a region selection that can be drawn, combined, moved and scaled. Zoom and ScrollOffset
 * drive the view: their setters recompute scroll ranges, the navigator's zoom box, the on-screen
 * selection outline and the page shadow bitmaps, then invalidate so OnPaint draws image, selection
 * and navigator in that order. On button down the mouse handlers set one of the IsSelecting,
 * IsImageMoving and similar flags, OnMouseMove calls the matching helper while that flag is set,
 * and OnMouseUp commits the result and clears the flags. The selection is a Region in image pixels
 * plus a list of recorded path steps that can be replayed at another scale, and ImageToScreen and
 * ScreenToImage convert between image and control coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Dranefen.General;

namespace Dranefen.GUI
{
    /// <summary>
    /// Picture box built on ZoomableControl that holds all view state (zoom, scroll offset,
    /// navigator position, selection) and caches GDI+ objects derived from it, which must be
    /// rebuilt whenever that state changes.
    /// </summary>
    [ToolboxItem(true)]
    public class AdvancedPictureBox : ZoomableControl
    {
        #region private declarations
        /// <summary>
        /// Assigned only through the Image setter and read under ImageLockObject while drawing;
        /// this class does not dispose it, and Dispose only drops the reference.
        /// </summary>
        private Bitmap image = null; //Image to show stored here
        /// <summary>
        /// Rebuilt by SetImageTracker. Hit tests and zoom box maths use this bitmap's actual size,
        /// not imageTrackerSize.
        /// </summary>
        private Bitmap imageTracker; //Thumbnail shown in the image tracker
        private Bitmap bgTracker; //Frame drawn around the image tracker
        /// <summary>
        /// Holds a different start value for each kind of drag: the mouse location when a selection
        /// is moved or transformed, the navigator location when the navigator is dragged, and the
        /// scroll offset when the zoom box is dragged.
        /// </summary>
        private Point dragOrigin; //Where the current drag operation started
        /// <summary>
        /// Also the anchor corner of a shape being dragged out and the reference point for every
        /// drag delta. OnMouseUp compares it with the release point to detect a click without
        /// movement.
        /// </summary>
        private Point lastPoint; //Location of the last left mouse button press
        private Point lastScrollOffset; //Scroll offset when the image drag started
        /// <summary>
        /// 1 means one screen pixel per image pixel. The Zoom setter keeps it a multiple of
        /// zoomSteps and within MinimumZoom and MaximumZoom.
        /// </summary>
        private float zoom = 1; //Zoom
        private float zoomSteps = 0.02F; //Zoom amount to increase/decrease per step
        /// <summary>
        /// Control coordinates of the image's top-left corner. It is zero or negative on an axis
        /// where the image overflows, and positive where the image is centred in a larger control.
        /// </summary>
        private Point scrollOffset = new Point(); //Where the image is

        //Horizontal scrollbar, only visible if image width is bigger than the width of the control
        private HScrollBar hScrollBar = new HScrollBar();

        //Vertical scrollbar, only visible if image height is bigger than the height of the control
        private VScrollBar vScrollBar = new VScrollBar();

        private int imageTrackerSize = 150; //Image tracker size
        private Point imageTrackerLocation = new Point(10, 10); //Where the image tracker is
        /// <summary>
        /// Given in image pixels, and left empty while zoomed out below 100%.
        /// </summary>
        private Rectangle visibleArea = new Rectangle(); //Visible area to user - calculated on runtime
        /// <summary>
        /// Given in control coordinates over the thumbnail; SetZoomBox computes it.
        /// </summary>
        private Rectangle zoomBox = new Rectangle(); //Zoombox - calculated on runtime
        private bool showImageTracker = true; //Show or hide the image tracker

        private Color zoomBoxBorderColor = Color.White; //Zoombox border color
        private float zoomBoxBorderWidth = 1; //Zoombox border width

        private Color imageTrackerBorderColor = Color.White; //Image tracker border color
        private float imageTrackerBorderWidth = 2; //Image tracker border width
        /// <summary>
        /// Alpha multiplier applied to both the thumbnail and its frame, from 0 (invisible) to 1
        /// (opaque).
        /// </summary>
        private float imageTrackerTransparency = 0.8F; //Image tracker transparency
        private FitTypes fitOnResize = FitTypes.None; //Fit on image resize

        private bool keepImageTrackerInBounds = true; //Keep image tracker in control bounds

        private ContextMenuStrip imageContextMenu;
        private ContextMenuStrip imageTrackerContextMenu;

        private bool allowSelection = true;
        /// <summary>
        /// Rebuilt on every timer tick with the hatch colours swapped, so the outline appears to
        /// move.
        /// </summary>
        private Pen selectionPen;
        private bool allowComplexSelection = true;
        private TextureBrush transparencyBrush;
        private HatchBrush selectionBrush;
        /// <summary>
        /// One-pixel band along the selection's edges in control coordinates, built by
        /// UpdateSelectionClip and used to place the transform handles.
        /// </summary>
        private Region selectionClip;
        /// <summary>
        /// Shape being dragged out, in image pixels. OnMouseUp merges it into selection and then
        /// resets it.
        /// </summary>
        private GraphicsPath selectionPath = new GraphicsPath();
        /// <summary>
        /// Committed selection in image pixels. emptySelection must be kept in step with it,
        /// because IsSelectionEmpty reads that flag and not the region.
        /// </summary>
        private Region selection = new Region();
        /// <summary>
        /// Toggled by the selection timer to choose which of black and white is the hatch
        /// foreground.
        /// </summary>
        private bool textureColorFlag;
        private HatchStyle selectionHatchStyle = HatchStyle.LargeCheckerBoard;
        /// <summary>
        /// Fires every 200 ms to animate the outline; AnimateSelection starts and stops it.
        /// </summary>
        private Timer selectionTimer = new Timer();
        private SelectionShapes selectionShape = SelectionShapes.Rectangle;
        private bool emptySelection = true;
        /// <summary>
        /// Upper and lower limits applied by the Zoom setter after step rounding.
        /// </summary>
        private float maximumZoom = 40;
        private float minimumZoom = 0.1F;
        /// <summary>
        /// Scan rectangles of the selection clipped to the image, in image pixels.
        /// OnSelectionChanged caches them for cursor hit tests, mouse-down hit tests and
        /// SelectionBounds.
        /// </summary>
        private RectangleF[] selectionRectangles = new RectangleF[0];
        private float selectionAspectRatio = 1;
        private Size selectionFixedSize = new Size(100, 100);
        private SelectionTypes selectionType = SelectionTypes.Normal;
        private bool showPageMargins = true;
        /// <summary>
        /// Shadow thickness in image pixels; it is multiplied by zoom when the shadow bitmaps are
        /// built and reserved as a margin by Fit.
        /// </summary>
        private int shadowOffset = 20;
        private Color pageBorderColor = Color.FromArgb(255, 50, 50, 50);
        private Color pageShadowColor = Color.FromArgb(50, 0, 0, 0);
        private float outlineWidth = 1;
        private Pen pageBorderPen;
        private Brush pageShadowBrush;
        /// <summary>
        /// Set by SetWasBlendableBitmap from the pixel format. When true, PaintImage draws the
        /// checkerboard texture under the image.
        /// </summary>
        private bool wasBlendableBitmap;
        /// <summary>
        /// Scroll position as a fraction of the scroll range on each axis; for example offset -200
        /// with range -400 gives 0.5. The Zoom setter multiplies it by the new range so the view
        /// keeps its relative position.
        /// </summary>
        private PointF zoomOffset = PointF.Empty;
        private Bitmap pageShadowSq;
        private Bitmap pageShadow;
        /// <summary>
        /// Ordered history of paths and combine modes from which GetScaledSelection rebuilds the
        /// selection. Moves and transforms are applied to each stored path, so replaying the
        /// history reproduces the current selection.
        /// </summary>
        private List<SelectionState> savedSelectionStates = new List<SelectionState>();
        /// <summary>
        /// Eight handle squares in control coordinates, ordered TopLeft, Top, TopRight, Left,
        /// Right, BottomLeft, Bottom, BottomRight, so index + 1 equals the SelectionBoundingBoxes
        /// value.
        /// </summary>
        private RectangleF[] selectionTransBarRects;
        /// <summary>
        /// Bounds of the on-screen outline in control coordinates. Handles are placed on it, and
        /// its width and height are the reference when a handle drag is turned into a scale factor.
        /// </summary>
        private RectangleF selectionBoundingBox;
        /// <summary>
        /// Bounds of the selection in image pixels, refreshed by OnSelectionChanged.
        /// </summary>
        private RectangleF selectionBounds;
        /// <summary>
        /// Side length in pixels of each transform handle square.
        /// </summary>
        private float selectionTransformSize = 6;
        private bool allowSelectionTransform;
        /// <summary>
        /// Snapshots taken at mouse down, so each mouse move scales from the same starting geometry
        /// and the scale does not compound.
        /// </summary>
        private RectangleF transformStartBoundingBox;
        private RectangleF transformStartBounds;
        /// <summary>
        /// Copy of the selection taken when a handle drag starts. transformSelection clones it on
        /// every move, and OnMouseUp disposes it.
        /// </summary>
        private Region selectionBeforeTransform;
        private Color boundingBoxColor1;
        private Color boundingBoxColor2;
        private SolidBrush boundingBoxBrush1;
        private SolidBrush boundingBoxBrush2;
        private Pen boundingBoxPen1;
        private Pen boundingBoxPen2;
        /// <summary>
        /// Lets the AllowSelectionTransform setter create the handle brushes and pens once, on
        /// first enable.
        /// </summary>
        private bool boundingBoxPensSet;
        /// <summary>
        /// selectionClip clipped to the image's screen rectangle. This is the band that is actually
        /// filled with the hatch brush.
        /// </summary>
        private Region invSelectionClip;
        private bool relativeSelectionTransform;
        private bool drawSelection = true;
        private bool allowDraggingOutside;
        /// <summary>
        /// Locked around assignment of the bitmap and around each draw from it, so code that locks
        /// ImageLockObject can change the bitmap without overlapping a paint or thumbnail rebuild.
        /// </summary>
        private object imageLockObject = new object();
        /// <summary>
        /// Chooses the brush setBackground builds for the area not covered by the image.
        /// </summary>
        private BackgroundTypes backgroundType = BackgroundTypes.Reflected;
        private Brush backgroundBrush;
        private Color backgroundColor1 = Color.White;
        private Color backgroundColor2 = Color.LightGray;
        private float backgroundAngle = 90;
        private bool zoomEnabled = true;
        private bool allowScrollBars = true;
        /// <summary>
        /// Scale and translation last computed by transformSelection; OnMouseUp applies them to the
        /// saved path history.
        /// </summary>
        private SizeF selectionTransScale;
        private PointF selectionTransTranslate;
        #endregion

        #region protected declarations
        //Is the user selecting a region
        protected bool IsSelecting = false;

        //Is the user moving the selection
        protected bool IsSelectionMoving = false;

        //Is the user scaling the selection
        protected bool IsSelectionTransforming = false;

        /// <summary>
        /// Handle being dragged during a transform, or None when no transform is running.
        /// </summary>
        protected SelectionBoundingBoxes SelectionBoundingBox = SelectionBoundingBoxes.None;

        //Is the user moving the image
        protected bool IsImageMoving = false;

        //Is the user moving the image tracker
        protected bool IsImageTrackerMoving = false;

        //Is the user moving the zoombox
        protected bool IsZoomBoxMoving = false;

        /// <summary>
        /// Created by SetResampledImage only when zoom is below 1, and released and rebuilt on each
        /// zoom change.
        /// </summary>
        protected Bitmap ResampledImage; //Resampled image - used only when image is zoomed out less than 100%

        protected bool ResetSelectionOnSameLocation = true; //Resets the selection if the user clicked without dragging
        /// <summary>
        /// Computed in the Zoom setter as client size minus scaled image size minus scrollbar
        /// thickness. When negative, it is the lowest ScrollOffset allowed on that axis.
        /// </summary>
        internal int scrollBarHMax; //Max horizontal scrollbar value
        internal int scrollBarVMax; //Max vertical scrollbar value
        /// <summary>
        /// Screen-pixel offset of a selection move in progress. UpdateSelectionClip adds it to the
        /// outline until OnMouseUp converts it to image pixels and applies it to the region.
        /// </summary>
        protected Point SelectionOffset = new Point(); //Used when moving the selection
        #endregion

        #region public events
        //Occurs when the user changes the selection region
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Caches the selection's scan rectangles and image-space bounds before raising
        /// SelectionChanged, so handlers and later hit tests read current values. With no image, or
        /// an empty selection, it clears the scans and the handle rectangles instead.
        /// </summary>
        protected virtual void OnSelectionChanged(object sender, EventArgs e)
        {
            if ((this.image != null) && !this.IsSelectionEmpty)
            {
                this.selectionRectangles = GetRectanglesFromSelection(this.selection);
                // Region.GetBounds needs a Graphics for its coordinate space, so a clone of the
                // selection is measured here and disposed straight after.
                using (Graphics g = CreateGraphics())
                using (Region r = this.selection.Clone())
                {
                    this.selectionBounds = r.GetBounds(g);
                }
            }
            else
            {
                // The empty array keeps loops over the scans valid, and the null handles make
                // PaintSelection and OnMouseDown skip handle drawing and hit tests.
                this.selectionRectangles = new RectangleF[0];
                this.selectionTransBarRects = null;
            }
            if (SelectionChanged != null)
            {
                SelectionChanged(sender, e);
            }
        }

        // Occurs when AllowSelectionTransform changes
        public event EventHandler AllowSelectionTransformChanged;

        protected virtual void OnAllowSelectionTransformChanged(object sender, EventArgs e)
        {
            if (this.AllowSelectionTransformChanged != null)
            {
                this.AllowSelectionTransformChanged(sender, e);
            }
        }

        // Occurs when the user moves the image tracker
        public event EventHandler ImageTrackerMoved;

        protected virtual void OnImageTrackerMoved(object sender, EventArgs e)
        {
            if (this.ImageTrackerMoved != null)
            {
                this.ImageTrackerMoved(sender, e);
            }
        }

        // Occurs when the user moves the image
        public event EventHandler ImageMoved;

        protected virtual void OnImageMoved(object sender, EventArgs e)
        {
            if (this.ImageMoved != null)
            {
                this.ImageMoved(sender, e);
            }
        }

        // Occurs when the user zooms
        public override event EventHandler ZoomChanged;

        /// <summary>
        /// Called only when the rounded and clamped zoom differs from the previous one, after the
        /// downscaled copy has been rebuilt.
        /// </summary>
        protected virtual void OnZoomChanged(object sender, EventArgs e)
        {
            if (this.ZoomChanged != null)
            {
                this.ZoomChanged(sender, e);
            }
        }

        // Use this event to track the control's scrollbars' value
        public event EventHandler ScrollOffsetChanged;

        /// <summary>
        /// Called by the ScrollOffset setter when the assigned value differs from the stored one;
        /// the test uses the value before clamping.
        /// </summary>
        protected virtual void OnScrollOffsetChanged(object sender, EventArgs e)
        {
            if (this.ScrollOffsetChanged != null)
            {
                this.ScrollOffsetChanged(sender, e);
            }
        }

        /// <summary>
        /// Raised by the Image setter only when a different bitmap is assigned, after the
        /// thumbnail, zoom and downscaled copy have been rebuilt.
        /// </summary>
        public event EventHandler ImageChanged;

        protected virtual void OnImageChanged(object sender, EventArgs e)
        {
            if (this.ImageChanged != null)
            {
                this.ImageChanged(sender, e);
            }
        }

        /// <summary>
        /// Raised from OnMouseUp before ImageContextMenu is shown; setting Cancel on the arguments
        /// keeps the menu closed.
        /// </summary>
        public event EventHandler<ContextEventArgs> ImageContextMenuShowing;

        protected virtual void OnImageContextMenuShowing(object sender, ContextEventArgs e)
        {
            if (this.ImageContextMenuShowing != null)
            {
                this.ImageContextMenuShowing(sender, e);
            }
        }

        /// <summary>
        /// Raised from OnMouseUp before ImageTrackerContextMenu is shown; setting Cancel on the
        /// arguments keeps the menu closed.
        /// </summary>
        public event EventHandler<ContextEventArgs> ImageTrackerContextMenuShowing;

        protected virtual void OnImageTrackerContextMenuShowing(object sender, ContextEventArgs e)
        {
            if (this.ImageTrackerContextMenuShowing != null)
            {
                this.ImageTrackerContextMenuShowing(sender, e);
            }
        }

        /// <summary>
        /// Raised when a pan drag leaves the control while AllowDraggingOutside is on. Handlers may
        /// replace DragData and Effect before DoDragDrop starts.
        /// </summary>
        public event EventHandler<DragOutsideEventArgs> DraggingImageOutside;

        protected virtual void OnDraggingImageOutside(object sender, DragOutsideEventArgs e)
        {
            if (this.DraggingImageOutside != null)
            {
                this.DraggingImageOutside(sender, e);
            }
        }
        #endregion

        /* Constructor */

        public AdvancedPictureBox()
        {
            // With user painting and Opaque, the base class never erases the background, so
            // OnPaint fills it itself. Double buffering keeps repeated repaints during drags from
            // flickering.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw |
                          ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // Scrollbars initialization
            this.hScrollBar.ValueChanged += this.HScrollBar_ValueChanged;
            // Maximum stays 0 and the ScrollOffset setter sets Minimum to the negative scroll
            // range, so Value runs from that range up to 0.
            this.hScrollBar.Maximum = 0;
            this.hScrollBar.Visible = false;
            this.vScrollBar.ValueChanged += this.VScrollBar_ValueChanged;
            this.vScrollBar.Maximum = 0;
            this.vScrollBar.Visible = false;
            // Sized and placed before being added, so the bars sit on the bottom and right edges
            // from the start.
            FitScrollBars();
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.vScrollBar);
            // Creates the brushes, pens and clip regions that UpdateSelectionClip and painting
            // read, so this call must come before them.
            initSelection();
            // A new Region is infinite, so it is emptied here to start with nothing selected.
            Selection.MakeEmpty();
            UpdateSelectionClip();

            // Animate the selection outline
            this.selectionTimer.Interval = 200;
            // Every 200 ms, while there is a selection and the control is visible, swaps the hatch
            // colours and repaints only the outline band, giving a moving dashed border.
            this.selectionTimer.Tick += delegate(object sender, EventArgs args)
            {
                if (!IsSelectionEmpty && Visible)
                {
                    textureColorFlag = !textureColorFlag;
                    if (textureColorFlag)
                    {
                        this.selectionBrush = new HatchBrush(this.selectionHatchStyle, Color.Black, Color.White);
                    }
                    else
                    {
                        this.selectionBrush = new HatchBrush(this.selectionHatchStyle, Color.White, Color.Black);
                    }
                    this.selectionPen = new Pen(this.selectionBrush);
                    // Paints straight onto the control instead of invalidating, so the image is
                    // not redrawn on every tick.
                    InvalidateSelection();
                }
            };
            this.selectionTimer.Start();
        }

        /// <summary>
        /// Image size in screen pixels at the current zoom, truncated; for example 1001x500 at zoom
        /// 0.5 gives 500x250.
        /// </summary>
        private Size FinalImageSize()
        {
            Size imgSz = ImageSize;
            return new Size((int)(imgSz.Width * Zoom), (int)(imgSz.Height * Zoom));
        }

        private bool ScrollBarsVisible()
        {
            return hScrollBarVisible() || vScrollBarVisible();
        }

        private bool hScrollBarVisible()
        {
            // An image taller than the client needs a vertical bar, which takes width. For
            // example, with a client 600 wide, a 17-pixel bar and a tall image 590 wide, 590 >
            // 583, so the horizontal bar is needed as well.
            int reserved = (FinalImageSize().Height > ClientRectangle.Height && AllowScrollBars)
                               ? SystemInformation.VerticalScrollBarWidth
                               : 0;
            return FinalImageSize().Width > ClientRectangle.Width - reserved;
        }

        private bool vScrollBarVisible()
        {
            // Mirror of hScrollBarVisible: an image wider than the client needs a horizontal bar,
            // which reduces the height available.
            int reserved = (FinalImageSize().Width > ClientRectangle.Width && AllowScrollBars)
                               ? SystemInformation.HorizontalScrollBarHeight
                               : 0;
            return FinalImageSize().Height > ClientRectangle.Height - reserved;
        }

        /* Public properties */

        [DefaultValue(1F)]
        public float SelectionAspectRatio
        {
            // Width divided by height for SelectionTypes.Ratio; zero or negative values fall back
            // to 1.
            get { return this.selectionAspectRatio; }
            set
            {
                if (value > 0)
                {
                    this.selectionAspectRatio = value;
                }
                else
                {
                    this.selectionAspectRatio = 1;
                }
            }
        }

        [DefaultValue(typeof (Size), "100,100")]
        public Size SelectionFixedSize
        {
            get { return this.selectionFixedSize; }
            set
            {
                // Size.Empty falls back to the 100x100 default.
                if (value != Size.Empty)
                {
                    this.selectionFixedSize = value;
                }
                else
                {
                    this.selectionFixedSize = new Size(100, 100);
                }
            }
        }

        [DefaultValue(typeof (SelectionTypes), "Normal")]
        public SelectionTypes SelectionType
        {
            get { return this.selectionType; }
            set { this.selectionType = value; }
        }

        [DefaultValue(typeof (SelectionShapes), "Rectangle")]
        public SelectionShapes SelectionShape
        {
            get { return this.selectionShape; }
            set { this.selectionShape = value; }
        }

        /// <summary>
        /// When true, Ratio selections stop at the image edges and selection moves stop at the
        /// image's left edge.
        /// </summary>
        [DefaultValue(false)]
        public bool LimitSelectionToBounds { get; set; }

        [DefaultValue(1F)]
        public override float Zoom
        {
            get { return this.zoom; }
            set
            {
                // Zoom is not changed while a handle is dragged, because the transform maths
                // relies on screen sizes captured at mouse down.
                if (this.IsSelectionTransforming)
                {
                    return;
                }
                // Apply the zoom step
                float tempZoom = Math.Max(Math.Min((float) Math.Round(value/this.zoomSteps)*this.zoomSteps, this.MaximumZoom),
                                          this.MinimumZoom);
                // With steps of 0.02, a request of 1.234 rounds to 62 steps, which is 1.24, and is
                // then clamped to the zoom limits. The flag records whether that differs from the
                // current zoom.
                bool zoomFlag = !(this.zoom == tempZoom);
                this.zoom = tempZoom;

                // By this point the new zoom is already stored. If the image would shrink below
                // one pixel (for example a 5-pixel-wide image at 0.1), returning skips the
                // offsets, outline, shadows and the event.
                if (this.image != null)
                {
                    // Do not zoom out so far that the image shrinks below one pixel
                    if ((this.zoom*ImageSize.Width < 1f) || (this.zoom*ImageSize.Height < 1f))
                    {
                        return;
                    }
                }
                // Limit the zoom
                if (this.zoom > this.maximumZoom)
                {
                    this.zoom = this.maximumZoom;
                }
                if (this.zoom < this.minimumZoom)
                {
                    this.zoom = this.minimumZoom;
                }

                // Scroll range on each axis. For example a client 600 wide, an image 1000 wide at
                // this zoom and a 17-pixel bar give -417.
                if (this.image != null)
                {
                    // Calculate new scrollbar and scroll offset maximum values
                    this.scrollBarHMax = -FinalImageSize().Width + this.ClientRectangle.Width -
                                         (AllowScrollBars ? SystemInformation.VerticalScrollBarWidth : 0);
                    this.scrollBarVMax = -FinalImageSize().Height + this.ClientRectangle.Height -
                                         (AllowScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0);

                    // Fit the image inside the control, keeping the offset percent
                    if (hScrollBarVisible() || vScrollBarVisible())
                    {
                        ScrollOffset = new Point((int) Math.Round(this.scrollBarHMax*this.zoomOffset.X),
                                                 (int) Math.Round(this.scrollBarVMax*this.zoomOffset.Y));
                    }
                        // But if the image fits, center it
                    else
                    {
                        // A rough centre; the ScrollOffset setter then centres exactly on each
                        // axis that has no scrollbar.
                        ScrollOffset = new Point((int) (this.scrollBarHMax*0.5F), (int) (this.scrollBarVMax*0.5F));
                    }
                }
                // The outline and shadow bitmaps depend on zoom, so they are rebuilt even when the
                // rounded zoom did not change.
                UpdateSelectionClip();
                SetPageShadowImages();

                // The downscaled copy and the event only follow a real change of zoom.
                if (zoomFlag)
                {
                    SetResampledImage();
                    OnZoomChanged(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue(0.02F)]
        public override float ZoomSteps
        {
            get { return this.zoomSteps; }
            set
            {
                if (this.zoomSteps != value)
                {
                    this.zoomSteps = value;
                    // Reassigning the current zoom rounds it again to the new step size.
                    Zoom = zoom;
                }
            }
        }

        [DefaultValue(null)]
        public Bitmap Image
        {
            get { return this.image; }
            set
            {
                // Assigning the same bitmap skips every rebuild, but the control still repaints.
                if (this.image != value)
                {
                    // Bitmap and ImageSize change together under the lock, so code that locks
                    // ImageLockObject never sees the new bitmap with the old size.
                    lock (ImageLockObject)
                    {
                        this.image = value;
                        if (this.image != null)
                        {
                            this.ImageSize = this.image.Size;
                        }
                        else
                        {
                            ImageSize = Size.Empty;
                        }
                    }

                    // Order matters: ImageSize is set first because the thumbnail, scroll ranges
                    // and downscaled copy are built from it. Zoom = Zoom recomputes scroll ranges
                    // and centring for the new size.
                    SetImageTracker();
                    Zoom = Zoom;
                    SetWasBlendableBitmap(this.image);
                    SetResampledImage();

                    OnImageChanged(this, EventArgs.Empty);
                }
                Invalidate();
            }
        }

        [DefaultValue(typeof (Point), "0,0")]
        public Point ScrollOffset
        {
            get { return this.scrollOffset; }
            set
            {
                // Whether the event fires depends on the requested value, before any clamping
                // below.
                bool flag;
                // Check if the scrollOffset has changed, so we wouldn't fire the ScrollOffsetChanged event
                flag = this.scrollOffset != value;

                // The raw value is stored first and then clamped or centred per axis.
                this.scrollOffset = value;

                // Without an image the value is stored as given and nothing else is updated.
                if (this.image != null)
                {
                    // Handle horizontal scrollbar visibility
                    if (hScrollBarVisible())
                    {
                        // Set scrollBar visibility
                        this.hScrollBar.Visible = AllowScrollBars;

                        // Don't allow offsets outside scrollBar maximum/minimum values
                        if (this.scrollOffset.X >= 0)
                        {
                            // Clamps into [scrollBarHMax, 0]; with range -417, an offset of 30
                            // becomes 0 and -500 becomes -417.
                            this.scrollOffset.X = 0;
                        }
                        if (this.scrollOffset.X <= this.scrollBarHMax)
                        {
                            this.scrollOffset.X = this.scrollBarHMax;
                        }

                        this.hScrollBar.Minimum = this.scrollBarHMax;
                        // Inverted mapping: offset 0 gives Value = Minimum (bar at the start), and
                        // offset equal to the range gives Value 0 (bar at the end). Setting Value
                        // raises ValueChanged, which calls this setter again with the same offset,
                        // so that second call raises no event.
                        this.hScrollBar.Value = this.scrollBarHMax - this.scrollOffset.X;
                    }
                    else // Else, if scrollbar is not needed center the image
                    {
                        // No horizontal scrolling, so the image is centred; a client 600 wide and
                        // an image 400 wide give offset 100.
                        this.scrollOffset.X = (this.ClientRectangle.Width - FinalImageSize().Width)/2;

                        this.hScrollBar.Visible = false;
                    }

                    // Handle vertical scrollbar visibility
                    if (vScrollBarVisible())
                    {
                        // Set scrollBar visibility
                        this.vScrollBar.Visible = AllowScrollBars;

                        // Don't allow offsets outside scrollBar maximum/minimum values
                        if (this.scrollOffset.Y >= 0)
                        {
                            // Vertical clamp into [scrollBarVMax, 0], the same as the horizontal
                            // one.
                            this.scrollOffset.Y = 0;
                        }
                        if (this.scrollOffset.Y <= this.scrollBarVMax)
                        {
                            this.scrollOffset.Y = this.scrollBarVMax;
                        }

                        this.vScrollBar.Minimum = this.scrollBarVMax;
                        // Same inverted mapping as the horizontal bar: offset 0 puts the bar at
                        // its start.
                        this.vScrollBar.Value = this.scrollBarVMax - this.scrollOffset.Y;
                    }
                    else // Else, if scrollbar is not needed center the image
                    {
                        // No vertical scrolling, so the image is centred vertically.
                        this.scrollOffset.Y = (this.ClientRectangle.Height - FinalImageSize().Height)/2;

                        this.vScrollBar.Visible = false;
                    }

                    // Calculate zoom offset percents
                    this.zoomOffset = new PointF((float) this.scrollOffset.X/this.scrollBarHMax,
                                                 (float) this.scrollOffset.Y/this.scrollBarVMax);

                    // The outline, zoom box and repaint follow the new offset.
                    UpdateSelectionClip();

                    // Prepare for drawing
                    SetZoomBox();
                    Invalidate();
                }

                // Fire the event
                if (flag)
                {
                    OnScrollOffsetChanged(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue(true)]
        public Boolean AllowScrollBars
        {
            // The setter recomputes nothing; the new value takes effect the next time
            // FitScrollBars, Zoom or ScrollOffset runs.
            get { return this.allowScrollBars; }
            set { this.allowScrollBars = value; }
        }

        [DefaultValue(true)]
        public Boolean ShowImageTracker
        {
            get { return this.showImageTracker; }
            set
            {
                this.showImageTracker = value;
                Invalidate();
            }
        }

        [DefaultValue(typeof (Color), "White")]
        public Color ZoomBoxBorderColor
        {
            get { return this.zoomBoxBorderColor; }
            set
            {
                this.zoomBoxBorderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(1F)]
        public float ZoomBoxBorderWidth
        {
            get { return this.zoomBoxBorderWidth; }
            set
            {
                this.zoomBoxBorderWidth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Part of the image, in image pixels, that fills the control as last computed by
        /// SetZoomBox; empty below 100% zoom.
        /// </summary>
        [DefaultValue(true)]
        public Rectangle VisibleArea
        {
            get { return this.visibleArea; }
        }

        public PointF ZoomOffset
        {
            // Fractions of the scroll range; see zoomOffset.
            get { return this.zoomOffset; }
        }

        public bool ZoomEnabled
        {
            get { return this.zoomEnabled; }
            set
            {
                // Resets zoom to 1 whatever value is assigned. The flag itself only controls
                // mouse-wheel zooming.
                Zoom = 1f;
                this.zoomEnabled = value;
            }
        }

        [DefaultValue(typeof (Color), "White")]
        public Color ImageTrackerBorderColor
        {
            get { return this.imageTrackerBorderColor; }
            set
            {
                this.imageTrackerBorderColor = value;
                Invalidate();
            }
        }

        [DefaultValue(2F)]
        public float ImageTrackerBorderWidth
        {
            get { return this.imageTrackerBorderWidth; }
            set
            {
                this.imageTrackerBorderWidth = value;
                Invalidate();
            }
        }

        [DefaultValue(0.8F)]
        public float ImageTrackerTransparency
        {
            get { return this.imageTrackerTransparency; }
            set
            {
                // Values outside 0 to 1 are ignored, not clamped.
                if ((value >= 0) && (value <= 1))
                {
                    this.imageTrackerTransparency = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (Point), "10,10")]
        public Point ImageTrackerLocation
        {
            get { return this.imageTrackerLocation; }
            set
            {
                this.imageTrackerLocation = value;

                // Without an image the location is stored unclamped, because there is no thumbnail
                // size to clamp against.
                if (this.image != null)
                {
                    // Keep the image tracker inside the control
                    if (KeepImageTrackerInBounds)
                    {
                        // Keeps the thumbnail and its right frame piece inside the client area,
                        // with room for the vertical scrollbar when scroll bars are allowed.
                        if (this.imageTrackerLocation.X + this.imageTracker.Width + Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_R.Width
                            > ClientRectangle.Width - (AllowScrollBars ? SystemInformation.VerticalScrollBarWidth : 0))
                        {
                            this.imageTrackerLocation.X = ClientRectangle.Width -
                                                          SystemInformation.VerticalScrollBarWidth -
                                                          this.imageTracker.Width - Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_R.Width;
                        }
                        // Keeps the thumbnail and its bottom frame piece above the bottom edge,
                        // with room for the horizontal scrollbar.
                        if (this.imageTrackerLocation.Y + this.imageTracker.Height + Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_B.Height
                            > this.ClientRectangle.Height - (AllowScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0))
                        {
                            this.imageTrackerLocation.Y = this.ClientRectangle.Height -
                                                          SystemInformation.HorizontalScrollBarHeight - this.imageTracker.Height -
                                                          Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_B.Height;
                        }
                        // The left and top checks run last, so in a control too small for the
                        // navigator, the frame's left and top pieces stay visible.
                        if (this.imageTrackerLocation.X < Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_L.Width)
                        {
                            this.imageTrackerLocation.X = Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_L.Width;
                        }
                        if (this.imageTrackerLocation.Y < Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_T.Height)
                        {
                            this.imageTrackerLocation.Y = Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_T.Height;
                        }
                    }
                    // The zoom box moves with the navigator.
                    SetZoomBox();
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (FitTypes), "None")]
        public FitTypes FitOnResize
        {
            get { return this.fitOnResize; }
            set
            {
                this.fitOnResize = value;
                // Calling OnResize applies the chosen fit now as well as on later resizes.
                OnResize(EventArgs.Empty);
            }
        }

        [DefaultValue(true)]
        public bool KeepImageTrackerInBounds
        {
            get { return this.keepImageTrackerInBounds; }
            set
            {
                this.keepImageTrackerInBounds = value;
                // Reassigning the location reruns the clamping with the new setting.
                ImageTrackerLocation = ImageTrackerLocation;
            }
        }

        [DefaultValue(150)]
        public int ImageTrackerSize
        {
            get { return this.imageTrackerSize; }
            set
            {
                // Length of the thumbnail's longer side in pixels; the thumbnail and zoom box are
                // rebuilt straight away.
                this.imageTrackerSize = value;
                SetImageTracker();
                SetZoomBox();
                Invalidate();
            }
        }

        [DefaultValue(null)]
        public ContextMenuStrip ImageContextMenu
        {
            get { return this.imageContextMenu; }
            set { this.imageContextMenu = value; }
        }

        [DefaultValue(null)]
        public ContextMenuStrip ImageTrackerContextMenu
        {
            get { return this.imageTrackerContextMenu; }
            set { this.imageTrackerContextMenu = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override ContextMenuStrip ContextMenuStrip
        {
            // The base context menu properties are disabled, so a right click only shows
            // ImageContextMenu or ImageTrackerContextMenu from OnMouseUp.
            get { return null; }
            set { base.ContextMenuStrip = null; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override ContextMenu ContextMenu
        {
            get { return null; }
            // Same as ContextMenuStrip: the legacy ContextMenu is kept null.
            set { base.ContextMenu = null; }
        }

        [DefaultValue(true)]
        public bool AllowSelection
        {
            get { return this.allowSelection; }
            set { this.allowSelection = value; }
        }

        [Browsable(false)]
        public Region Selection
        {
            // Returns the live region, not a copy.
            get { return this.selection; }
            set
            {
                // Stores the given region itself, not a copy. An infinite region, such as a new
                // Region(), or an empty region is made empty and marks the selection empty.
                if (this.selection != value)
                {
                    this.selection = value;
                    using (Graphics g = CreateGraphics())
                    {
                        if (this.selection.IsInfinite(g) || this.selection.IsEmpty(g))
                        {
                            if (this.selection != null)
                            {
                                this.selection.MakeEmpty();
                            }
                            this.emptySelection = true;
                        }
                        else
                        {
                            this.emptySelection = false;
                        }
                    }
                    // The outline is rebuilt before handlers run, and the change is raised even
                    // for an empty region.
                    UpdateSelectionClip();
                    OnSelectionChanged(this, EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        [DefaultValue(true)]
        public bool AllowComplexSelection
        {
            get { return this.allowComplexSelection; }
            set { this.allowComplexSelection = value; }
        }

        [Browsable(false)]
        public Pen SelectionPen
        {
            get { return this.selectionPen; }
            set
            {
                this.selectionPen = value;
                Invalidate();
            }
        }

        [Browsable(false)]
        public HatchBrush SelectionBrush
        {
            get { return this.selectionBrush; }
            set
            {
                this.selectionBrush = value;
                Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool AnimateSelection
        {
            // Starts or stops the timer that swaps the outline's hatch colours.
            get { return this.selectionTimer.Enabled; }
            set { this.selectionTimer.Enabled = value; }
        }

        [Browsable(false)]
        public bool IsSelectionEmpty
        {
            // Reads the flag kept by the Selection setter, the mouse handlers and the constructor,
            // not the region itself.
            get { return this.emptySelection; }
        }

        [DefaultValue(40F)]
        public override float MaximumZoom
        {
            get { return this.maximumZoom; }
            set
            {
                this.maximumZoom = value;
                // Reapplying the zoom clamps it to the new maximum.
                Zoom = Zoom;
            }
        }

        [DefaultValue(0.1F)]
        public override float MinimumZoom
        {
            get { return this.minimumZoom; }
            // Unlike MaximumZoom, the current zoom is not reapplied, so a new minimum takes effect
            // on the next zoom change.
            set { this.minimumZoom = value; }
        }

        [DefaultValue(typeof (CustomCursors), "Default")]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }

        [DefaultValue(true)]
        public bool ShowPageMargins
        {
            get { return this.showPageMargins; }
            set
            {
                // Turning margins off keeps the old shadow bitmaps; PaintImage checks this flag
                // and skips them.
                this.showPageMargins = value;
                SetPageShadowImages();
                Invalidate();
            }
        }

        [DefaultValue(20)]
        public int PageShadowOffset
        {
            get { return this.shadowOffset; }
            set
            {
                // Rebuilds the shadow bitmaps for the new thickness; Fit also reserves this many
                // pixels.
                this.shadowOffset = value;
                SetPageShadowImages();
                Invalidate();
            }
        }

        [DefaultValue(typeof (Color), "255, 50, 50, 50")]
        public Color PageBorderColor
        {
            get { return this.pageBorderColor; }
            set
            {
                if (this.pageBorderColor != value)
                {
                    this.pageBorderColor = value;
                    // setOutlinePen rebuilds both the border pen and the shadow brush.
                    setOutlinePen();
                    Invalidate();
                }
            }
        }

        [DefaultValue(1F)]
        public float PageBorderWidth
        {
            get { return this.outlineWidth; }
            set
            {
                if (this.outlineWidth != value)
                {
                    this.outlineWidth = value;
                    setOutlinePen();
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (Color), "50, 0, 0, 0")]
        public Color PageShadowColor
        {
            get { return this.pageShadowColor; }
            set
            {
                if (this.pageShadowColor != value)
                {
                    this.pageShadowColor = value;
                    setOutlinePen();
                    Invalidate();
                }
            }
        }

        [DefaultValue(false)]
        public bool AllowSelectionTransform
        {
            get { return this.allowSelectionTransform; }
            set
            {
                if (this.allowSelectionTransform != value)
                {
                    this.allowSelectionTransform = value;
                    if (value)
                    {
                        // The handle brushes and pens are created on first enable, and enabling
                        // also computes handle rectangles for the current selection.
                        if (!this.boundingBoxPensSet)
                        {
                            initBoundingPens();
                        }
                        UpdateSelectionTransform();
                    }
                    Invalidate();
                    OnAllowSelectionTransformChanged(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue(false)]
        public bool RelativeSelectionTransform
        {
            // When true, only the four corner handles are shown and active, and they scale both
            // axes by the same factor.
            get { return this.relativeSelectionTransform; }
            set
            {
                if (this.relativeSelectionTransform != value)
                {
                    this.relativeSelectionTransform = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(true)]
        public bool DrawSelection
        {
            get { return this.drawSelection; }
            set
            {
                if (this.drawSelection != value)
                {
                    this.drawSelection = value;
                    Invalidate();
                }
            }
        }

        [DefaultValue(false)]
        public bool AllowDraggingOutside
        {
            // Only consulted while the image is being panned, which happens when AllowSelection is
            // off.
            get { return this.allowDraggingOutside; }
            set
            {
                if (this.allowDraggingOutside != value)
                {
                    this.allowDraggingOutside = value;
                }
            }
        }

        [DefaultValue(typeof (BackgroundTypes), "Reflected")]
        public BackgroundTypes BackgroundType
        {
            get { return this.backgroundType; }
            set
            {
                if (this.backgroundType != value)
                {
                    this.backgroundType = value;
                    // setBackground rebuilds the brush for the new type.
                    setBackground();
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (Color), "White")]
        public Color BackgroundColor1
        {
            get { return this.backgroundColor1; }
            set
            {
                if (this.backgroundColor1 != value)
                {
                    this.backgroundColor1 = value;
                    setBackground();
                    Invalidate();
                }
            }
        }

        [DefaultValue(typeof (Color), "LightGray")]
        public Color BackgroundColor2
        {
            get { return this.backgroundColor2; }
            set
            {
                if (this.backgroundColor2 != value)
                {
                    this.backgroundColor2 = value;
                    setBackground();
                    Invalidate();
                }
            }
        }

        [DefaultValue(90F)]
        public float BackgroundAngle
        {
            // Gradient angle in degrees, used by the Linear and Reflected backgrounds.
            get { return this.backgroundAngle; }
            set
            {
                if (this.backgroundAngle != value)
                {
                    this.backgroundAngle = value;
                    setBackground();
                    Invalidate();
                }
            }
        }

        [Browsable(false)]
        public GraphicsPath LastSelection
        {
            // The shape being dragged out. It is reset after each mouse up, so it is empty outside
            // a drag.
            get { return this.selectionPath; }
        }

        [Browsable(false)]
        public Rectangle SelectionBounds
        {
            get
            {
                // Union of the cached scans, truncated to integers, or Rectangle.Empty when
                // nothing is selected. For example, scans (10,10,20,5) and (10,15,30,5) give
                // (10,10,30,10).
                RectangleF[] rects = SelectionRectangles;
                if (rects.Length > 0)
                {
                    RectangleF finalSelectionBounds = rects[0];
                    for (int i = 1; i < rects.Length; i++)
                    {
                        finalSelectionBounds = RectangleF.Union(finalSelectionBounds, rects[i]);
                    }
                    Rectangle strBounds = new Rectangle((int) finalSelectionBounds.X, (int) finalSelectionBounds.Y,
                                                        (int) finalSelectionBounds.Width,
                                                        (int) finalSelectionBounds.Height);
                    return strBounds;
                }
                return Rectangle.Empty;
            }
        }

        [Browsable(false)]
        public RectangleF[] SelectionRectangles
        {
            get { return this.selectionRectangles; }
        }

        [Browsable(false)]
        public object ImageLockObject
        {
            // Lock this object when reading or changing the displayed bitmap from outside, to stay
            // in step with painting, thumbnail building and resampling.
            get { return this.imageLockObject; }
        }

        /// <summary>
        /// Size of the current image; empty while no image is set.
        /// </summary>
        [Browsable(false)]
        public Size ImageSize { get; private set; }

        [Browsable(false)]
        public Rectangle CurrentImageBounds
        {
            get
            {
                // Screen rectangle of the image from scroll offset and zoom, without the
                // half-pixel shift PaintImage applies.
                Point offs = ScrollOffset;
                Size ims = ImageSize;
                return new Rectangle(offs.X, offs.Y, (int)(ims.Width * Zoom), (int)(ims.Height * Zoom));
            }
        }

        /// <summary>
        /// Builds the page border pen and the brush for the page shadow colour from the current
        /// settings.
        /// </summary>
        private void setOutlinePen()
        {
            this.pageBorderPen = new Pen(this.pageBorderColor, this.outlineWidth);
            this.pageShadowBrush = new SolidBrush(this.pageShadowColor);
        }

        /// <summary>
        /// Creates the default hatch brush and pen for the outline, empty clip regions, and the
        /// checkerboard texture drawn under images with transparency.
        /// </summary>
        private void initSelection()
        {
            this.selectionBrush = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.Black, Color.White);
            this.selectionPen = new Pen(this.selectionBrush);
            this.selectionClip = new Region();
            this.selectionClip.MakeEmpty();
            this.invSelectionClip = new Region();
            this.invSelectionClip.MakeEmpty();
            this.transparencyBrush = new TextureBrush(Properties.Resources.Transparency);
            setOutlinePen();
        }

        /// <summary>
        /// Handles are drawn twice: first in semi-transparent black one pixel down and right as a
        /// shadow, then in white. These are the brushes and dotted pens for the two passes.
        /// </summary>
        private void initBoundingPens()
        {
            this.boundingBoxColor1 = Color.White;
            this.boundingBoxColor2 = Color.FromArgb(150, Color.Black);
            this.boundingBoxBrush1 = new SolidBrush(this.boundingBoxColor1);
            this.boundingBoxBrush2 = new SolidBrush(this.boundingBoxColor2);

            this.boundingBoxPen1 = new Pen(this.boundingBoxColor1, 1);
            this.boundingBoxPen1.DashStyle = DashStyle.Dot;
            this.boundingBoxPen2 = new Pen(this.boundingBoxColor2, 1);
            this.boundingBoxPen2.DashStyle = DashStyle.Dot;

            this.boundingBoxPensSet = true;
        }

        /// <summary>
        /// Fills only the outline band, directly on the control's surface; the timer uses it so the
        /// image is not repainted.
        /// </summary>
        private void InvalidateSelection()
        {
            using (Graphics g = CreateGraphics())
            {
                if (DrawSelection)
                {
                    g.FillRegion(this.selectionBrush, this.invSelectionClip);
                }
            }
        }

        /// <summary>
        /// Builds the on-screen outline. The image-space selection is scaled by zoom, moved to the
        /// screen position of image pixel (0,0) plus any pending move offset, and then one-pixel
        /// edge strips are cut from it.
        /// </summary>
        private void UpdateSelectionClip()
        {
            if (this.image != null)
            {
                if (IsSelectionEmpty)
                {
                    this.selectionClip.MakeEmpty();
                    this.invSelectionClip.MakeEmpty();
                    return;
                }
                Region selectionT = this.selection.Clone();
                Point nulpoint = ImageToScreen(new Point(0, 0));
                Matrix matrix3 = new Matrix();
                matrix3.Scale(Zoom, Zoom);
                selectionT.Transform(matrix3);
                selectionT.Translate(nulpoint.X + SelectionOffset.X, nulpoint.Y + SelectionOffset.Y);
                // Each copy shifted by one pixel, minus the original, leaves a one-pixel strip
                // along one side. The left and top strips are shifted back onto the selection's
                // first column and row; the right and bottom strips stay just outside. For a
                // rectangle covering columns 10 to 19, the strips are columns 10 and 20.
                Region selLeft = selectionT.Clone();
                selLeft.Translate(-1, 0);
                selLeft.Exclude(selectionT);
                selLeft.Translate(1, 0);
                Region selRight = selectionT.Clone();
                selRight.Translate(1, 0);
                selRight.Exclude(selectionT);
                Region selTop = selectionT.Clone();
                selTop.Translate(0, -1);
                selTop.Exclude(selectionT);
                selTop.Translate(0, 1);
                Region selBottom = selectionT.Clone();
                selBottom.Translate(0, 1);
                selBottom.Exclude(selectionT);

                selLeft.Union(selRight);
                selLeft.Union(selTop);
                selLeft.Union(selBottom);

                this.selectionClip = selLeft;

                // Clipped to the image, so no hatch is drawn over the background where the
                // selection extends past the image.
                Region clip2 = selLeft.Clone();
                clip2.Intersect(this.ImageToScreen(new Rectangle(0, 0, ImageSize.Width, ImageSize.Height)));

                this.invSelectionClip = clip2;

                selectionT.Dispose();
                matrix3.Dispose();
                selRight.Dispose();
                selTop.Dispose();
                selBottom.Dispose();
                // The handle positions follow the new outline.
                this.UpdateSelectionTransform();
            }
        }

        /// <summary>
        /// Places eight squares of selectionTransformSize pixels, centred on the corners and edge
        /// midpoints of the outline bounds. For example, bounds (100,50,40,20) put TopLeft at
        /// (97,47,6,6) and Right at (137,57,6,6).
        /// </summary>
        private void UpdateSelectionTransform()
        {
            if (!AllowSelectionTransform)
            {
                return;
            }

            using (Graphics g = CreateGraphics())
            {
                this.selectionBoundingBox = selectionClip.GetBounds(g);

                float hSqr = selectionTransformSize/2;
                this.selectionTransBarRects = new[]
                                              {
                                                  new RectangleF(selectionBoundingBox.Left - hSqr,
                                                                 selectionBoundingBox.Top - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Left + selectionBoundingBox.Width/2 - hSqr,
                                                                 selectionBoundingBox.Top - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Right - hSqr,
                                                                 selectionBoundingBox.Top - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Left - hSqr,
                                                                 selectionBoundingBox.Top + selectionBoundingBox.Height/2 -
                                                                 hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Right - hSqr,
                                                                 selectionBoundingBox.Top + selectionBoundingBox.Height/2 -
                                                                 hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Left - hSqr,
                                                                 selectionBoundingBox.Bottom - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Left + selectionBoundingBox.Width/2 - hSqr,
                                                                 selectionBoundingBox.Bottom - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),

                                                  new RectangleF(selectionBoundingBox.Right - hSqr,
                                                                 selectionBoundingBox.Bottom - hSqr,
                                                                 selectionTransformSize,
                                                                 selectionTransformSize),
                                              };
            }
        }

        /// <summary>
        /// Sets wasBlendableBitmap when the pixel format is one of those listed and clears it for
        /// any other format; a null bitmap leaves the flag as it was.
        /// </summary>
        private void SetWasBlendableBitmap(Bitmap bigImg)
        {
            if (bigImg != null)
            {
                lock (ImageLockObject)
                {
                    switch (bigImg.PixelFormat)
                    {
                        case PixelFormat.Alpha:
                        case PixelFormat.Canonical:
                        case PixelFormat.Format16bppArgb1555:
                        case PixelFormat.Format32bppArgb:
                        case PixelFormat.Format32bppPArgb:
                        case PixelFormat.Format4bppIndexed:
                        case PixelFormat.Format64bppArgb:
                        case PixelFormat.Format64bppPArgb:
                        case PixelFormat.Format8bppIndexed:
                        case PixelFormat.Gdi:
                        case PixelFormat.Indexed:
                        case PixelFormat.Max:
                        case PixelFormat.PAlpha:
                        case PixelFormat.Undefined:
                        {
                            this.wasBlendableBitmap = true;
                            return;
                        }
                    }
                    this.wasBlendableBitmap = false;
                }
            }
        }

        /// <summary>
        /// Builds the soft shadows drawn below and to the right of the page. Nothing happens when
        /// margins are off or there is no image. Otherwise the old bitmaps are released, and no new
        /// ones are made if the image is smaller than the offset, the scaled shadow is under one
        /// pixel, or the image overflows the client in both directions.
        /// </summary>
        protected virtual void SetPageShadowImages()
        {
            if (!this.showPageMargins || (this.image == null))
            {
                return;
            }
            Dranefen.General.Memory.DisposeObject(this.pageShadow);
            Dranefen.General.Memory.DisposeObject(this.pageShadowSq);
            this.pageShadow = null;
            this.pageShadowSq = null;
            if ((this.ImageSize.Width < this.shadowOffset) || (this.ImageSize.Height < this.shadowOffset))
            {
                return;
            }
            // For example, offset 20 at zoom 0.5 with a 400x300 image gives shadowW 10, a bottom
            // bitmap of 210x10 and a right bitmap of 10x150.
            float shadowW = this.shadowOffset*Zoom;
            float imgWzoom = this.ImageSize.Width*Zoom;
            float imgHzoom = this.ImageSize.Height*Zoom;
            if (shadowW < 1)
            {
                return;
            }
            if ((imgWzoom > this.ClientRectangle.Width) && (imgHzoom > this.ClientRectangle.Height))
            {
                return;
            }

            Size hsh = new Size((int) Math.Round(imgWzoom + shadowW), (int) shadowW);
            Size vsh = new Size((int) shadowW, (int)Math.Round(imgHzoom));
            // Skips sizes where the bottom shadow's middle strip, or the right shadow's vertical
            // strip, would have zero length.
            if ((hsh.Width - (shadowW*2) == 0) || (vsh.Height - (shadowW) == 0))
            {
                return;
            }

            // Shadow below the page
            this.pageShadowSq = new Bitmap(hsh.Width, hsh.Height);
            using (Graphics g = Graphics.FromImage(this.pageShadowSq))
            {
                // left corner
                GraphicsPath leftCornerPath = new GraphicsPath();
                // Left corner: a radial gradient centred on the bitmap's top edge at x = shadowW,
                // filling only the quarter below and left of that centre, so the shadow fades out
                // at the page's left edge.
                leftCornerPath.AddEllipse(new RectangleF(
                                     0,
                                     -shadowW,
                                     (shadowW)*2,
                                     (shadowW)*2)
                    );
                PathGradientBrush leftCornerBrush = new PathGradientBrush(leftCornerPath);

                leftCornerBrush.CenterPoint = new PointF(shadowW, 0);
                leftCornerBrush.CenterColor = this.pageShadowColor;
                leftCornerBrush.SurroundColors = new Color[] {Color.Transparent};

                g.FillRectangle(leftCornerBrush,
                                new RectangleF(0, 0, shadowW, shadowW)
                    );

                // right corner
                GraphicsPath rightCornerPath = new GraphicsPath();
                // Right corner: the same quarter gradient mirrored, centred at the bitmap width
                // minus shadowW.
                rightCornerPath.AddEllipse(new RectangleF(
                                     pageShadowSq.Width - (shadowW*2),
                                     -shadowW,
                                     (shadowW)*2,
                                     (shadowW)*2)
                    );
                PathGradientBrush rightCornerBrush = new PathGradientBrush(rightCornerPath);

                rightCornerBrush.CenterPoint = new PointF(pageShadowSq.Width - shadowW, 0);
                rightCornerBrush.CenterColor = this.pageShadowColor;
                rightCornerBrush.SurroundColors = new Color[] {Color.Transparent};

                g.FillRectangle(rightCornerBrush,
                                new RectangleF(pageShadowSq.Width - (shadowW), 0, shadowW, shadowW)
                    );

                // middle strip
                RectangleF middleStrip = new RectangleF(shadowW, 0,
                                                   pageShadowSq.Width - (shadowW*2), shadowW);
                // The middle strip fades from the shadow colour at the page's bottom edge to
                // transparent, downward.
                g.FillRectangle(new LinearGradientBrush(middleStrip,
                                                        this.pageShadowColor, Color.Transparent,
                                                        LinearGradientMode.Vertical
                                    ), middleStrip);

                leftCornerBrush.Dispose();
                leftCornerPath.Dispose();
                rightCornerBrush.Dispose();
                rightCornerPath.Dispose();
            }

            // Shadow right of the page
            this.pageShadow = new Bitmap(vsh.Width, vsh.Height);
            using (Graphics g = Graphics.FromImage(this.pageShadow))
            {
                // top corner
                GraphicsPath topCornerPath = new GraphicsPath();
                // Top corner of the right shadow: a quarter gradient centred on the bitmap's left
                // edge at y = shadowW, fading upward and to the right.
                topCornerPath.AddEllipse(new RectangleF(-shadowW, 0, shadowW*2, shadowW*2));
                PathGradientBrush topCornerBrush = new PathGradientBrush(topCornerPath);

                topCornerBrush.CenterPoint = new PointF(0, shadowW);
                topCornerBrush.CenterColor = this.pageShadowColor;
                topCornerBrush.SurroundColors = new Color[] {Color.Transparent};

                g.FillRectangle(topCornerBrush,
                                new RectangleF(0, 0, shadowW, shadowW)
                    );

                // vertical strip
                RectangleF verticalStrip = new RectangleF(0, shadowW,
                                                 shadowW, pageShadow.Height - shadowW);
                // Below the corner, a horizontal fade away from the page's right edge down to the
                // bitmap's bottom.
                g.FillRectangle(new LinearGradientBrush(verticalStrip,
                                                        this.pageShadowColor, Color.Transparent,
                                                        LinearGradientMode.Horizontal
                                    ), verticalStrip);

                topCornerBrush.Dispose();
                topCornerPath.Dispose();
            }
        }

        /// <summary>
        /// Builds the navigator thumbnail, with its longer side equal to imageTrackerSize, and the
        /// nine-piece skin frame around it. For example, a 1000x500 image with size 150 gives ratio
        /// 0.15 and a 150x75 thumbnail.
        /// </summary>
        protected virtual void SetImageTracker()
        {
            if (this.image != null)
            {
                Dranefen.General.Memory.DisposeObject(this.imageTracker);
                Size imgSize;
                float ratio;

                if (ImageSize.Width > ImageSize.Height)
                {
                    ratio = this.imageTrackerSize/((float) ImageSize.Width);
                    imgSize = new Size(this.imageTrackerSize, (int) (((float) ImageSize.Height)*ratio));
                }
                else
                {
                    ratio = this.imageTrackerSize/((float) ImageSize.Height);
                    imgSize = new Size((int) (((float) ImageSize.Width)*ratio), imageTrackerSize);
                }
                Size TL = new Size(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TL.Width,
                                   Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TL.Height);
                Size BR = new Size(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_BR.Width,
                                   Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_BR.Height);

                this.imageTracker = new Bitmap(imgSize.Width, imgSize.Height);
                this.bgTracker = new Bitmap(imgSize.Width + TL.Width + BR.Width, imgSize.Height + BR.Width + BR.Height);

                using (Graphics g3 = Graphics.FromImage(this.imageTracker))
                {
                    // Nearest neighbour when a tiny image is enlarged more than twice, keeping its
                    // pixels sharp; bicubic otherwise.
                    if ((imgSize.Width > (ImageSize.Width*2)) || (imgSize.Height > (ImageSize.Height*2)))
                    {
                        g3.InterpolationMode = InterpolationMode.NearestNeighbor;
                    }
                    else
                    {
                        g3.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    }

                    lock (ImageLockObject)
                    {
                        // Drawn under the image lock, because the bitmap may be changed by code
                        // holding ImageLockObject.
                        g3.DrawImage(this.image,
                                     new Rectangle(new Point(), imgSize),
                                     new Rectangle(new Point(), new Size(ImageSize.Width, ImageSize.Height)),
                                     GraphicsUnit.Pixel
                            );
                    }
                }

                using (Graphics g4 = Graphics.FromImage(this.bgTracker))
                {
                    // Frame from skin pieces: corners drawn unscaled, and edges tiled with texture
                    // brushes whose origins are shifted to line up with the strip they fill.
                    g4.DrawImageUnscaled(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TL, new Point());

                    using (var topTextureBrush = new TextureBrush(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_T))
                        g4.FillRectangle(topTextureBrush,
                                         new Rectangle(new Point(TL.Width, 0),
                                                       new Size(imgSize.Width, Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_T.Height)));

                    g4.DrawImageUnscaled(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TR,
                                         new Point(TL.Width + imgSize.Width, 0));

                    using (var leftTextureBrush = new TextureBrush(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_L))
                        g4.FillRectangle(leftTextureBrush,
                                         new Rectangle(new Point(0, TL.Height),
                                                       new Size(TL.Width, imgSize.Height)));

                    using (var rightTextureBrush = new TextureBrush(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_R))
                    {
                        rightTextureBrush.TranslateTransform(imgSize.Width, 0);
                        g4.FillRectangle(rightTextureBrush,
                                         new Rectangle(new Point(imgSize.Width + TL.Width, TL.Height),
                                                       new Size(BR.Width, imgSize.Height)));
                    }

                    g4.DrawImageUnscaled(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_BL,
                                         new Point(0, imgSize.Height + BR.Height));

                    using (var bottomTextureBrush = new TextureBrush(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_B))
                    {
                        bottomTextureBrush.TranslateTransform(0, imgSize.Height);
                        g4.FillRectangle(bottomTextureBrush,
                                         new Rectangle(new Point(TL.Width, imgSize.Height + TL.Height),
                                                       new Size(imgSize.Width, BR.Height)));
                    }
                    g4.DrawImageUnscaled(Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_BR,
                                         new Point(TL.Height + imgSize.Width, imgSize.Height + TL.Height));
                }
            }
        }

        /// <summary>
        /// Projects the visible client area onto the thumbnail. For example, a scaled image 2000
        /// wide, a thumbnail 150 wide, offset -1000 and a client 600 wide give box x =
        /// 1000/2000*150 = 75 plus the navigator x, and width 600/2000*150 = 45.
        /// </summary>
        protected void SetZoomBox()
        {
            if ((this.image != null) && (this.imageTracker != null))
            {
                Size imgSz = FinalImageSize();
                SizeF scale = new SizeF(imgSz.Width, imgSz.Height);
                this.zoomBox = new Rectangle((int) (-this.scrollOffset.X*1f/scale.Width*this.imageTracker.Width) + imageTrackerLocation.X,
                                             (int) (-this.scrollOffset.Y*1f/scale.Height*this.imageTracker.Height) + imageTrackerLocation.Y,
                                             (int) (this.ClientRectangle.Width*1f/scale.Width*this.imageTracker.Width),
                                             (int) (this.ClientRectangle.Height*1f/scale.Height*this.imageTracker.Height)
                    );
                // Calculate visible area of the image
                if (this.zoom >= 1)
                {
                    // Visible part in image pixels; for example offset -300 at zoom 2 gives x 150,
                    // and a client 600 wide shows 300 image pixels.
                    this.visibleArea = new Rectangle((int) (-this.scrollOffset.X/Zoom),
                                                     (int) (-this.scrollOffset.Y/Zoom),
                                                     (int) (this.ClientRectangle.Width/Zoom),
                                                     (int) (this.ClientRectangle.Height/Zoom)
                        );
                }
                else
                {
                    this.visibleArea = Rectangle.Empty;
                }
            }
            else
            {
                // With no image or thumbnail, both rectangles are cleared so nothing stale is
                // drawn or hit-tested.
                this.zoomBox = Rectangle.Empty;
                this.visibleArea = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Works out the cursor again at the current pointer position; key handlers call it when
        /// modifier keys change.
        /// </summary>
        protected virtual void SetCursor()
        {
            SetCursor(PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// Priority outside the visible navigator, or during a selection move or pan: hand when
        /// selection is off, move while a selection drag runs, add for Ctrl and remove for Alt when
        /// complex selection is allowed, move over the selection, otherwise select. Over the
        /// navigator a hand is shown; without an image, the default cursor.
        /// </summary>
        protected virtual void SetCursor(Point location)
        {
            if (this.image != null)
            {
                if (!Geometry.IsPointInRectangle(location, new Rectangle(imageTrackerLocation, imageTracker.Size))
                    || !ShowImageTracker
                    || this.IsSelectionMoving
                    || this.IsImageMoving)
                {
                    if (!this.allowSelection)
                    {
                        Cursor = CustomCursors.Hand;
                        return;
                    }

                    bool overSelection = false;
                    // Hit test against the cached scans converted to screen rectangles.
                    foreach (RectangleF r in this.selectionRectangles)
                    {
                        if (Geometry.IsPointInRectangle(location, ImageToScreen(r)))
                        {
                            overSelection = true;
                        }
                    }

                    if (IsSelectionMoving)
                    {
                        Cursor = CustomCursors.MoveSelection;
                        return;
                    }

                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control && AllowComplexSelection)
                    {
                        Cursor = CustomCursors.AddSelection;
                        return;
                    }

                    if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt && AllowComplexSelection)
                    {
                        Cursor = CustomCursors.RemoveSelection;
                        return;
                    }
                    if (overSelection)
                    {
                        Cursor = CustomCursors.MoveSelection;
                        return;
                    }
                    Cursor = CustomCursors.Select;
                    return;
                }

                Cursor = CustomCursors.Hand;
                return;
            }
            Cursor = CustomCursors.Default;
        }

        /// <summary>
        /// Snaps a screen coordinate to the centre of its zoomed pixel; at zoom 4, 11 gives 2.75,
        /// rounded to 3, then 12 + 2 = 14.
        /// </summary>
        protected int GetCorrectedCoordinate(int coor)
        {
            float ff = coor/Zoom;
            return (int) (Math.Round(ff)*Zoom + Zoom/2F);
        }

        protected void VScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Inverse of the mapping in the ScrollOffset setter: offset = range - Value.
            ScrollOffset = new Point(ScrollOffset.X, this.scrollBarVMax - this.vScrollBar.Value);
        }

        protected void HScrollBar_ValueChanged(object sender, EventArgs e)
        {
            ScrollOffset = new Point(this.scrollBarHMax - this.hScrollBar.Value, ScrollOffset.Y);
        }

        /// <summary>
        /// Places the bars along the bottom and right edges. With AllowScrollBars off, their
        /// thickness is 0 and they sit on the edges.
        /// </summary>
        protected void FitScrollBars()
        {
            this.hScrollBar.Location = new Point(0, ClientRectangle.Height -
                                                    (AllowScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0));
            this.hScrollBar.Size = new Size(ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth,
                                            AllowScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0);
            this.vScrollBar.Location = new Point(ClientRectangle.Width - (AllowScrollBars ? SystemInformation.VerticalScrollBarWidth : 0),0);
            this.vScrollBar.Size = new Size(SystemInformation.VerticalScrollBarWidth,
                                            ClientRectangle.Height - (AllowScrollBars ? SystemInformation.HorizontalScrollBarHeight : 0));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled only when the scaled image leaves part of the client
            // uncovered in either direction; otherwise the image covers everything.
            if (FinalImageSize().Width < ClientRectangle.Width || FinalImageSize().Height < ClientRectangle.Height)
            {
                if ((this.backgroundBrush != null) && (this.BackgroundType != BackgroundTypes.None))
                {
                    // A radial gradient needs a solid fill below it
                    if (this.BackgroundType == BackgroundTypes.Radial)
                    {
                        // The radial brush only fills its inscribed ellipse, so the corners are
                        // filled with BackgroundColor1 first.
                        e.Graphics.FillRectangle(new SolidBrush(BackgroundColor1), ClientRectangle);
                    }
                    e.Graphics.FillRectangle(this.backgroundBrush, ClientRectangle);
                }
            }
            if (this.image != null)
            {
                // Painting order: image, then selection outline and handles, then the navigator on
                // top of both.
                PaintImage(e);

                PaintSelection(e);
                PaintImageTracker(e);
                if (this.vScrollBar.Visible
                    || this.hScrollBar.Visible)
                {
                    // When a scrollbar is visible, the square where the two bars meet is painted
                    // in BackColor.
                    e.Graphics.FillRectangle(new SolidBrush(BackColor),
                                             new Rectangle(ClientRectangle.Width - SystemInformation.VerticalScrollBarWidth,
                                                           ClientRectangle.Height - SystemInformation.HorizontalScrollBarHeight,
                                                           SystemInformation.VerticalScrollBarWidth,
                                                           SystemInformation.HorizontalScrollBarHeight
                                                 ));
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Draws the image at the scroll offset. At zoom 1 or more the full bitmap is scaled by the
        /// Graphics object; below 1 the prebuilt ResampledImage is drawn unscaled. Then come the
        /// checkerboard, border and shadows where enabled.
        /// </summary>
        protected virtual void PaintImage(PaintEventArgs e)
        {
            if (this.image == null)
            {
                return;
            }
            // Nearest neighbour keeps zoomed pixels as sharp squares, and the fast settings keep
            // repaints during drags cheap.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
            e.Graphics.SmoothingMode = SmoothingMode.HighSpeed;

            Point scrollOffsetT = this.ScrollOffset;
            PointF screenD = new PointF(
                scrollOffsetT.X,
                scrollOffsetT.Y
                );
            Size imgSz = ImageSize;
            SizeF imgSzZ = new SizeF(imgSz.Width*Zoom,imgSz.Height*Zoom);

            // Shifts up and left by half a zoomed pixel, truncated, to match the - Zoom / 2 term
            // in ImageToScreen; at zoom 4 the shift is 2 pixels.
            screenD.X = screenD.X - (int) (this.Zoom/2);
            screenD.Y = screenD.Y - (int) (this.Zoom/2);
            RectangleF finalImg = new RectangleF(screenD, imgSzZ);

            // Draw the transparency pattern below images that may contain transparency
            if (this.wasBlendableBitmap)
            {
                // The texture origin follows the image, so the checkerboard scrolls with it.
                this.transparencyBrush.ResetTransform();
                this.transparencyBrush.TranslateTransform(screenD.X, screenD.Y);
                if (this.Zoom >= 1.0f)
                {
                    e.Graphics.FillRectangle(this.transparencyBrush, finalImg);
                }
                else
                {
                    e.Graphics.FillRectangle(this.transparencyBrush, new RectangleF(screenD, this.ResampledImage.Size));
                }
            }
            if (this.Zoom >= 1.0f)
            {
                PointF drpos = new PointF(0.0f, 0.0f);
                if (this.Zoom != 1.0f)
                {
                    // At zoom other than 1, the source starts half a pixel back, so with
                    // nearest-neighbour sampling the first row and column come out as wide as the
                    // rest.
                    drpos = new PointF(-0.5f, -0.5f);
                }

                lock (ImageLockObject)
                {
                    e.Graphics.DrawImage(
                        this.image,
                        finalImg,
                        new RectangleF(drpos, new SizeF(ImageSize.Width, ImageSize.Height)),
                        GraphicsUnit.Pixel
                        );
                }
            }
            else
            {
                // Below 100% the prebuilt copy already has the on-screen size.
                if (this.ResampledImage != null)
                {
                    e.Graphics.DrawImage(this.ResampledImage, screenD);
                }
            }
            if (this.showPageMargins)
            {
                if (this.pageBorderPen != null)
                {
                    // The border rectangle grows by the pen width and moves up and left by it, so
                    // it wraps the image; the shadows sit against this grown rectangle's bottom
                    // and right edges.
                    finalImg.Width += this.outlineWidth;
                    finalImg.Height += this.outlineWidth;
                    finalImg.Offset(-this.outlineWidth, -this.outlineWidth);
                    e.Graphics.DrawRectangle(this.pageBorderPen, finalImg.X, finalImg.Y, finalImg.Width,
                                             finalImg.Height);
                }
                if (this.pageShadowSq != null)
                {
                    e.Graphics.DrawImageUnscaled(this.pageShadowSq,
                                                 (int) Math.Round(finalImg.X),
                                                 (int) Math.Round(finalImg.Bottom)
                        );
                }
                if (this.pageShadow != null)
                {
                    e.Graphics.DrawImageUnscaled(this.pageShadow,
                                                 (int) Math.Round(finalImg.Right),
                                                 (int) Math.Round(finalImg.Top + 1)
                        );
                }
            }
        }

        /// <summary>
        /// Draws the hatched outline band, the shape being dragged out, and, when transforms are
        /// allowed, the handles and dotted bounding box.
        /// </summary>
        protected virtual void PaintSelection(PaintEventArgs e)
        {
            if (!IsSelectionEmpty || IsSelecting)
            {
                if (DrawSelection)
                {
                    e.Graphics.FillRegion(selectionBrush, invSelectionClip);
                }
                if (this.selectionPath.PointCount > 0)
                {
                    // Points are scaled by zoom and then moved by the screen position of image
                    // pixel (0,0), taking the in-progress shape from image to control coordinates.
                    Matrix m = new Matrix();
                    Point nulpoint = ImageToScreen(new Point(0, 0));
                    m.Translate(nulpoint.X, nulpoint.Y);
                    m.Scale(Zoom, Zoom);
                    GraphicsPath p2 = this.selectionPath.Clone() as GraphicsPath;
                    p2.Transform(m);
                    e.Graphics.DrawPath(this.selectionPen, p2);
                    m.Dispose();
                    p2.Dispose();
                }
                if (this.AllowSelectionTransform && (this.selectionTransBarRects != null))
                {
                    // First pass: handles and box offset by (1,1) in the shadow colour. The
                    // transform is reset before the white pass on top.
                    Matrix shadowOffsetMatrix = new Matrix();
                    shadowOffsetMatrix.Translate(1, 1);
                    e.Graphics.Transform = shadowOffsetMatrix;

                    RectangleF[] rectangles;
                    if (this.RelativeSelectionTransform)
                    {
                        // Indices 0, 2, 5 and 7 are the corner handles, the only ones used in
                        // relative mode.
                        rectangles = new RectangleF[4];
                        rectangles[0] = this.selectionTransBarRects[0];
                        rectangles[1] = this.selectionTransBarRects[2];
                        rectangles[2] = this.selectionTransBarRects[5];
                        rectangles[3] = this.selectionTransBarRects[7];
                    }
                    else
                    {
                        rectangles = this.selectionTransBarRects;
                    }
                    e.Graphics.FillRectangles(this.boundingBoxBrush2, rectangles);
                    e.Graphics.DrawRectangle(this.boundingBoxPen2, this.selectionBoundingBox.X,
                                             this.selectionBoundingBox.Y,
                                             this.selectionBoundingBox.Width,
                                             this.selectionBoundingBox.Height
                        );

                    e.Graphics.ResetTransform();
                    e.Graphics.FillRectangles(this.boundingBoxBrush1, rectangles);
                    e.Graphics.DrawRectangles(Pens.Gray, rectangles);
                    e.Graphics.DrawRectangle(this.boundingBoxPen1, this.selectionBoundingBox.X,
                                             this.selectionBoundingBox.Y,
                                             this.selectionBoundingBox.Width,
                                             this.selectionBoundingBox.Height
                        );
                }
            }
        }

        /// <summary>
        /// Draws thumbnail and frame with alpha scaled by ImageTrackerTransparency, then the zoom
        /// box over them.
        /// </summary>
        protected virtual void PaintImageTracker(PaintEventArgs e)
        {
            if ((this.imageTracker != null) && this.ShowImageTracker)
            {
                Rectangle dest = new Rectangle(this.imageTrackerLocation, this.imageTracker.Size);

                ImageAttributes imageAttributes = new ImageAttributes();
                ColorMatrix colorMatrix = new ColorMatrix();

                // Matrix33 scales the alpha channel; 0.8 makes the navigator 80% opaque.
                colorMatrix.Matrix33 = this.ImageTrackerTransparency;
                imageAttributes.SetColorMatrix(colorMatrix,
                                               ColorMatrixFlag.Default,
                                               ColorAdjustType.Bitmap);

                e.Graphics.DrawImage(this.imageTracker, new Rectangle(this.imageTrackerLocation, this.imageTracker.Size),
                                     0, 0, this.imageTracker.Width,
                                     this.imageTracker.Height, GraphicsUnit.Pixel, imageAttributes);

                // The frame's origin is moved up and left by the size of the top-left piece, so
                // the thumbnail sits inside it.
                e.Graphics.DrawImage(this.bgTracker,
                                     new Rectangle(
                                         new Point(
                                             this.imageTrackerLocation.X - Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TL.Width,
                                             this.imageTrackerLocation.Y - Skin.Skin.Skin_AdvancedPictureBox_ImageTracker_TL.Height),
                                         bgTracker.Size),
                                     0, 0, this.bgTracker.Width,
                                     this.bgTracker.Height, GraphicsUnit.Pixel, imageAttributes);

                #region draw Zoombox

                // Calculate the visible part of the rectangle in image tracker
                Rectangle intersect = Rectangle.Intersect(dest, this.zoomBox);
                // When the box covers the whole thumbnail, the entire image is visible and no box
                // is drawn.
                if (dest != intersect)
                {
                    // Draw the zoombox and fix it in bounds
                    intersect.Inflate(-(int) (this.ZoomBoxBorderWidth/2), -(int) (this.ZoomBoxBorderWidth/2));
                    // Pulled in by half the border width and one pixel, so the line stays inside
                    // the thumbnail; a width or height that reaches 0 is raised to 1.
                    intersect.Width--;
                    intersect.Height--;
                    if (intersect.Width == 0)
                    {
                        intersect.Width = 1;
                    }
                    if (intersect.Height == 0)
                    {
                        intersect.Height = 1;
                    }

                    // Draw the zoom box and a shadow
                    e.Graphics.DrawRectangle(new Pen(this.ZoomBoxBorderColor, this.ZoomBoxBorderWidth), intersect);
                    // A faint black copy one pixel down and right acts as a shadow.
                    intersect.X += 1;
                    intersect.Y += 1;
                    e.Graphics.DrawRectangle(new Pen(Color.FromArgb(50, Color.Black), this.ZoomBoxBorderWidth), intersect);
                }

                #endregion

                imageAttributes.Dispose();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Playing with scrollBars
            FitScrollBars();
            // Do the fit, when the control resizes
            if (this.Image != null)
            {
                // Fix the image tracker to bounds
                this.ImageTrackerLocation = this.ImageTrackerLocation;

                // The new fit by the command setting
                Fit(this.FitOnResize);
            }
            // Gradient brushes are sized to the client rectangle, so they are rebuilt after every
            // resize.
            setBackground();
            base.OnResize(e);
        }

        /// <summary>
        /// Releases the previous brush and builds one for BackgroundType, sized to the current
        /// client rectangle.
        /// </summary>
        private void setBackground()
        {
            Dranefen.General.Memory.DisposeObject(this.backgroundBrush);

            try
            {
                switch (this.BackgroundType)
                {
                    case BackgroundTypes.None:
                    {
                        this.backgroundBrush = null;
                        break;
                    }

                    case BackgroundTypes.Solid:
                    {
                        // The Solid type uses BackColor, not BackgroundColor1.
                        this.backgroundBrush = new SolidBrush(this.BackColor);
                        break;
                    }

                    case BackgroundTypes.Linear:
                    {
                        this.backgroundBrush =
                            new LinearGradientBrush(ClientRectangle, this.BackgroundColor1,
                                                    this.BackgroundColor2, this.backgroundAngle);
                        break;
                    }

                    case BackgroundTypes.Reflected:
                    {
                        LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle, this.BackgroundColor1,
                                                                          this.BackgroundColor2, this.backgroundAngle);

                        // Reflected uses three stops: colour 1, colour 2 at the middle, and back
                        // to colour 1.
                        ColorBlend cb = new ColorBlend(3);
                        cb.Colors = new Color[] {this.BackgroundColor1, this.BackgroundColor2, this.BackgroundColor1};
                        cb.Positions = new float[] {0.0F, 0.5F, 1.0F};

                        lgb.InterpolationColors = cb;

                        this.backgroundBrush = lgb;
                        break;
                    }

                    case BackgroundTypes.Radial:
                    {
                        // Radial: colour 2 in the centre, fading to colour 1 at the ellipse
                        // inscribed in the client area.
                        GraphicsPath gp = new GraphicsPath();
                        gp.AddEllipse(ClientRectangle);
                        PathGradientBrush pgb = new PathGradientBrush(gp);
                        pgb.CenterColor = this.BackgroundColor2;
                        pgb.SurroundColors = new Color[] {this.BackgroundColor1};
                        this.backgroundBrush = pgb;
                        break;
                    }
                }
            }
            catch
            {
                // Any failure while building a brush, for example a gradient over a zero-sized
                // client area, falls back to a solid brush.
                this.backgroundBrush = new SolidBrush(BackColor);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button with an image starts a drag. Where the press lands and the
            // current settings decide which drag it is, and the start values that drag needs are
            // recorded.
            if ((e.Button == MouseButtons.Left) && (this.image != null))
            {
                this.lastPoint = e.Location;
                // If the click was outside the image tracker, work on the image
                if (!Geometry.IsPointInRectangle(e.Location, new Rectangle(imageTrackerLocation, imageTracker.Size))
                    || !this.ShowImageTracker)
                {
                    // With selection off, a press on the image starts panning from the current
                    // scroll offset.
                    if (!this.allowSelection)
                    {
                        this.IsImageMoving = true;
                        this.lastScrollOffset = ScrollOffset;
                    }
                    else
                    {
                        int transformCrect = -1;

                        if (this.AllowSelectionTransform)
                        {
                            if (this.selectionTransBarRects != null)
                            {
                                // A non-negative result is taken as the index of the handle that
                                // was hit.
                                transformCrect = Geometry.IsPointInRectangles(e.Location, this.selectionTransBarRects);
                            }
                        }
                        // Snapshots for transformSelection, taken on every press so a transform
                        // always starts from current bounds.
                        this.transformStartBounds = this.selectionBounds;
                        this.transformStartBoundingBox = this.selectionBoundingBox;

                        if (transformCrect >= 0)
                        {
                            // Start scaling the selection by one of its handles
                            this.dragOrigin = e.Location;
                            this.selectionBeforeTransform = this.selection.Clone();
                            // Handle index plus 1 matches the SelectionBoundingBoxes order.
                            this.SelectionBoundingBox = (SelectionBoundingBoxes) (transformCrect + 1);
                            this.IsSelectionTransforming = true;
                        }
                        else
                        {
                            bool overSelection = false;
                            foreach (RectangleF r in this.selectionRectangles)
                            {
                                if (Geometry.IsPointInRectangle(e.Location, ImageToScreen(r)))
                                {
                                    overSelection = true;
                                }
                            }

                            // A press outside the selection, or with Shift, Ctrl or Alt held,
                            // starts a new shape; a plain press on the selection starts moving it.
                            if (!overSelection || Control.ModifierKeys == Keys.Shift
                                || (Control.ModifierKeys & Keys.Control) == Keys.Control ||
                                (Control.ModifierKeys & Keys.Alt) == Keys.Alt)
                            {
                                if (AllowSelection)
                                {
                                    this.IsSelecting = true;
                                }
                            }
                            else
                            {
                                this.IsSelectionMoving = true;
                                this.dragOrigin = e.Location;
                            }
                        }
                    }
                }
                    // If the click was in the image tracker, move it or the zoombox
                else if (!Geometry.IsPointInRectangle(e.Location, this.zoomBox) || !ScrollBarsVisible())
                {
                    // On the navigator but off the zoom box, or when nothing scrolls, the
                    // navigator itself is dragged; on the zoom box the view is scrolled.
                    this.IsImageTrackerMoving = true;
                    this.dragOrigin = this.imageTrackerLocation;
                }
                else
                {
                    this.IsZoomBoxMoving = true;
                    this.dragOrigin = ScrollOffset;
                }
            }
            SetCursor(e.Location);
            base.OnMouseDown(e);
        }

        // Handles mouse up and cursor setting
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Show the context menu of the image or of the image tracker
            if ((e.Button == MouseButtons.Right) && this.imageTracker != null)
            {
                // The right button shows the image menu or the navigator menu, depending on where
                // it was released, after handlers get a chance to cancel.
                ContextEventArgs ea = new ContextEventArgs(e.Location);
                if (!Geometry.IsPointInRectangle(e.Location, new Rectangle(this.imageTrackerLocation, imageTracker.Size))
                    || !this.ShowImageTracker)
                {
                    if (this.ImageContextMenu != null)
                    {
                        this.OnImageContextMenuShowing(this, ea);
                        if (!ea.Cancel)
                        {
                            this.ImageContextMenu.Show(PointToScreen(e.Location));
                        }
                    }
                }
                else if (this.ImageTrackerContextMenu != null)
                {
                    this.OnImageTrackerContextMenuShowing(this, ea);
                    if (!ea.Cancel)
                    {
                        this.ImageTrackerContextMenu.Show(PointToScreen(e.Location));
                    }
                }
            }

            // Stop the movement events
            bool selectionChangedFlag = false;
            // Every drag ends on any button release.
            this.IsImageTrackerMoving = this.IsImageMoving = this.IsZoomBoxMoving = false;

            if (this.IsSelectionMoving)
            {
                // The move offset is in screen pixels. Dividing by zoom turns it into image pixels
                // before it is applied to the region and to each recorded path; 31 pixels at zoom
                // 2 gives 15.5, rounded to 16.
                this.SelectionOffset.X = (int) Math.Round(this.SelectionOffset.X*(1/Zoom));
                this.SelectionOffset.Y = (int) Math.Round(this.SelectionOffset.Y*(1/Zoom));
                this.selection.Translate(this.SelectionOffset.X, this.SelectionOffset.Y);
                selectionChangedFlag = true;
                Matrix m = new Matrix();
                m.Translate(this.SelectionOffset.X, this.SelectionOffset.Y);
                foreach (SelectionState ss in this.savedSelectionStates)
                {
                    ss.Path.Transform(m);
                }
                selectionChangedFlag = true;
            }
            this.SelectionOffset = new Point();
            this.IsSelecting = false;
            this.IsSelectionMoving = false;
            if (this.IsSelectionTransforming)
            {
                // The live selection was already transformed during the drag. Here the same final
                // scale and then translation are applied to the recorded paths, so replaying them
                // matches.
                Matrix m = new Matrix();
                m.Scale(this.selectionTransScale.Width, this.selectionTransScale.Height);

                m.Translate(this.selectionTransTranslate.X, this.selectionTransTranslate.Y, MatrixOrder.Append);
                foreach (SelectionState ss in this.savedSelectionStates)
                {
                    ss.Path.Transform(m);
                }
                Dranefen.General.Memory.DisposeObject(this.selectionBeforeTransform);
                selectionChangedFlag = true;
            }

            this.IsSelectionTransforming = false;
            this.SelectionBoundingBox = SelectionBoundingBoxes.None;

            if (this.allowSelection)
            {
                // No shape was dragged out, so the path is only cleared.
                if (this.selectionPath.PointCount == 0)
                {
                    this.selectionPath.Reset();
                }
                else
                {
                    // Add to the selection
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control && AllowComplexSelection)
                    {
                        // Ctrl adds and Alt subtracts when complex selection is allowed; otherwise
                        // the shape replaces the selection and the history restarts. Each case
                        // records a clone of the path with its combine mode for
                        // GetScaledSelection.
                        this.selection.Union(this.selectionPath);
                        this.savedSelectionStates.Add(
                            new SelectionState((GraphicsPath) this.selectionPath.Clone(), CombineMode.Union));
                    }
                    // Remove from the selection
                    else if ((Control.ModifierKeys & Keys.Alt) == Keys.Alt && AllowComplexSelection)
                    {
                        this.selection.Exclude(this.selectionPath);
                        this.savedSelectionStates.Add(
                            new SelectionState((GraphicsPath) this.selectionPath.Clone(), CombineMode.Exclude));
                    }
                    // Replace the selection
                    else
                    {
                        this.selection.MakeEmpty();
                        this.selection.Union(this.selectionPath);
                        this.savedSelectionStates.Clear();
                        this.savedSelectionStates.Add(
                            new SelectionState((GraphicsPath) this.selectionPath.Clone(), CombineMode.Union));
                    }
                    this.emptySelection = false;
                    this.selectionPath.Reset();
                    selectionChangedFlag = true;
                    Invalidate();
                }
                // A click without movement clears a non-empty selection when
                // ResetSelectionOnSameLocation is on; GetRegionScans with an identity matrix
                // serves as the non-empty test.
                if (this.ResetSelectionOnSameLocation && this.lastPoint == e.Location)
                {
                    RectangleF[] scans = this.selection.GetRegionScans(new Matrix());
                    if (scans.Length > 0)
                    {
                        this.emptySelection = true;
                        this.selection.MakeEmpty();
                        this.selectionPath.Reset();
                        this.savedSelectionStates.Clear();
                        selectionChangedFlag = true;
                        Invalidate();
                    }
                }
                // Rebuilt on every release, so the outline matches the committed region now that
                // SelectionOffset is back to zero.
                UpdateSelectionClip();
            }
            if (selectionChangedFlag)
            {
                // At most one SelectionChanged per release, after which the transform baseline
                // takes the new image-space bounds.
                OnSelectionChanged(this, EventArgs.Empty);
                this.transformStartBounds = this.selectionBounds;
            }
            SetCursor(e.Location);
            base.OnMouseUp(e);
        }

        // Handles mouse position tracking
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // If the user has moved the image tracker
            if (this.IsImageTrackerMoving)
            {
                moveImageTracker(e);
            }

            // If the user has moved the zoombox
            if (this.IsZoomBoxMoving)
            {
                moveZoomBox(e);
            }

            // If the user is dragging the image
            if (this.IsImageMoving && (this.image != null))
            {
                // Leaving the control while panning ends the pan and hands the bitmap to a
                // drag-and-drop operation; DraggingImageOutside handlers can change the data and
                // effects first.
                if (this.AllowDraggingOutside
                    && ((e.X < 0) || (e.X > this.Width) || (e.Y < 0) || (e.Y > this.Height)))
                {
                    this.IsImageMoving = false;
                    DragOutsideEventArgs dea = new DragOutsideEventArgs(this.Image);

                    dea.Effect = DragDropEffects.Copy | DragDropEffects.Link;
                    this.OnDraggingImageOutside(this, dea);
                    this.DoDragDrop(dea.DragData, dea.Effect);
                }
                else if (ScrollBarsVisible())
                {
                    // Panning only happens when at least one axis scrolls.
                    moveImage(e);
                }
            }

            // If the user is dragging the selection's corner
            if (this.IsSelectionTransforming)
            {
                transformSelection(e);
            }

            // If the user is selecting
            if (this.IsSelecting)
            {
                SelectNormalRegion(e);
            }

            // If the user is moving the selection
            if (this.IsSelectionMoving)
            {
                MoveSelection(e);
            }

            SetCursor(e.Location);
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Stores how far the pointer is from the press point in SelectionOffset.
        /// UpdateSelectionClip draws the outline shifted by it without changing the region.
        /// </summary>
        private void MoveSelection(MouseEventArgs e)
        {
            Point currentPoint = e.Location;
            this.SelectionOffset.X = currentPoint.X - this.dragOrigin.X;
            this.SelectionOffset.Y = currentPoint.Y - this.dragOrigin.Y;

            // Only the left edge is limited. For example, bounds left 10, zoom 2 and a drag of
            // -30: 10 - 15 < 0, so the offset becomes -20 and the edge lands at image x 0.
            if (LimitSelectionToBounds &&
                selectionBounds.Left + SelectionOffset.X / Zoom < 0)
            {
                // The offset is in screen pixels, so the image distance to x = 0 is zoomed.
                SelectionOffset.X = -(int)(selectionBounds.Left * Zoom);
            }
            UpdateSelectionClip();
            Invalidate();
        }

        /// <summary>
        /// Rebuilds selectionPath in image pixels from the press point to the pointer, then applies
        /// the selection type and shape.
        /// </summary>
        private void SelectNormalRegion(MouseEventArgs e)
        {
            int x;
            int y;
            // x and y become the top-left corner whichever way the pointer moved from the press
            // point.
            if (e.Location.X > lastPoint.X)
            {
                x = lastPoint.X;
            }
            else
            {
                x = e.Location.X;
            }
            if (e.Location.Y > lastPoint.Y)
            {
                y = lastPoint.Y;
            }
            else
            {
                y = e.Location.Y;
            }

            // Corner points in image pixels; point1 is the press point, which anchors Ratio
            // selections.
            Point point1 = ScreenToImage(lastPoint);
            Point point2 = ScreenToImage(e.Location);
            Rectangle rect =
                ScreenToImage(new Rectangle(new Point(x, y),
                                            new Size(Math.Abs(e.Location.X - lastPoint.X),
                                                     Math.Abs(e.Location.Y - lastPoint.Y))
                                  ));

            switch (this.selectionType)
            {
                case SelectionTypes.Ratio:
                {
                    // Keep the aspect ratio
                    rect.Width = (int) (rect.Height*this.selectionAspectRatio);
                    // Width follows height; ratio 2 and a drag 50 pixels high give 100 wide. With
                    // LimitSelectionToBounds, the size shrinks to fit between the press point and
                    // the image edge. The horizontal direction alone decides which space is used:
                    // above and left of the press point when moving left, below and right when
                    // moving right.
                    if (LimitSelectionToBounds)
                    {
                        if (e.Location.X < lastPoint.X)
                        {
                            int h1 = point1.Y;
                            int w1 = point1.X;
                            if (rect.Height > h1)
                            {
                                rect.Height = h1;
                                rect.Width = (int) (rect.Height*this.selectionAspectRatio);
                            }
                            if (rect.Width > w1)
                            {
                                rect.Width = w1;
                                rect.Height = (int) (rect.Width/this.selectionAspectRatio);
                            }
                        }
                        else
                        {
                            int h2 = image.Height - point1.Y;
                            int w2 = image.Width - point1.X;
                            if (rect.Height > h2)
                            {
                                rect.Height = h2;
                                rect.Width = (int) (rect.Height*this.selectionAspectRatio);
                            }
                            if (rect.Width > w2)
                            {
                                rect.Width = w2;
                                rect.Height = (int) (rect.Width/this.selectionAspectRatio);
                            }
                        }
                    }
                    // Dragging left or up anchors the right or bottom edge at the press point
                    // instead of the left or top.
                    if (e.Location.X < lastPoint.X)
                    {
                        rect.X = point1.X - rect.Width;
                    }

                    if (e.Location.Y < lastPoint.Y)
                    {
                        rect.Y = point1.Y - rect.Height;
                    }
                    break;
                } // SelectionTypes.Ratio

                case SelectionTypes.Fixed:
                {
                    // Fixed places a box of SelectionFixedSize with its top-left at the pointer;
                    // the press point is ignored.
                    rect.Size = selectionFixedSize;
                    rect.Location = new Point(
                        point2.X,
                        point2.Y
                        );
                    break;
                } // SelectionTypes.Fixed
            } //switch (selectionType)

            // The whole path is replaced on every move, so it always holds exactly one shape.
            selectionPath.Reset();
            if (this.SelectionShape == SelectionShapes.Ellipse)
            {
                selectionPath.AddEllipse(rect);
            }
            else
            {
                selectionPath.AddRectangle(rect);
            }
            Invalidate();
        }

        private void moveImageTracker(MouseEventArgs e)
        {
            // New location is the navigator's start position plus the pointer's travel; the setter
            // clamps it.
            this.ImageTrackerLocation = new Point(this.dragOrigin.X + e.Location.X - lastPoint.X,
                                                  this.dragOrigin.Y + e.Location.Y - lastPoint.Y);
            OnImageTrackerMoved(this, EventArgs.Empty);
        }

        /// <summary>
        /// Pointer travel over the thumbnail is scaled up to screen pixels of the image and
        /// subtracted, because moving the box right shows content further right. With a scaled
        /// width of 2000 and a thumbnail 150 wide, a 15-pixel drag changes the offset by -200.
        /// </summary>
        private void moveZoomBox(MouseEventArgs e)
        {
            Point p = this.ScrollOffset;
            if (hScrollBarVisible())
            {
                p.X = (int) (this.dragOrigin.X -
                             (e.Location.X - lastPoint.X)*(FinalImageSize().Width/(float) imageTracker.Width));
            }
            if (vScrollBarVisible())
            {
                p.Y = (int) (this.dragOrigin.Y -
                             (e.Location.Y - lastPoint.Y)*(FinalImageSize().Height/(float) imageTracker.Height));
            }
            ScrollOffset = p;
            OnImageMoved(this, EventArgs.Empty);
        }

        private void moveImage(MouseEventArgs e)
        {
            // Panning: the offset follows the pointer one to one on each axis that scrolls,
            // starting from the offset saved at mouse down.
            Point p = this.ScrollOffset;
            if (hScrollBarVisible())
            {
                p.X = this.lastScrollOffset.X + e.Location.X - lastPoint.X;
            }
            if (vScrollBarVisible())
            {
                p.Y = this.lastScrollOffset.Y + e.Location.Y - lastPoint.Y;
            }
            ScrollOffset = p;
            OnImageMoved(this, EventArgs.Empty);
        }

        /// <summary>
        /// Scales the selection from the dragged handle while the opposite side stays fixed. The
        /// region is rebuilt from the snapshot taken at mouse down each time.
        /// </summary>
        private void transformSelection(MouseEventArgs e)
        {
            if (RelativeSelectionTransform)
            {
                // Only the corner handles scale uniformly
                switch (SelectionBoundingBox)
                {
                    // In relative mode the edge handles are neither drawn nor used.
                    case SelectionBoundingBoxes.Top:
                    case SelectionBoundingBoxes.Left:
                    case SelectionBoundingBoxes.Right:
                    case SelectionBoundingBoxes.Bottom:
                        return;
                }
            }

            Matrix mat5 = new Matrix();

            // Scale factors for each side of the bounding box
            float scaleLeft = (this.dragOrigin.X - e.Location.X)/this.transformStartBoundingBox.Width + 1;
            // Each scale is 1 plus the pointer's travel over the starting outline's width or
            // height. With an outline 100 wide, dragging the right handle 50 pixels right gives
            // scaleRight 1.5, and dragging the left handle 50 pixels left gives scaleLeft 1.5.
            float scaleTop = (this.dragOrigin.Y - e.Location.Y)/this.transformStartBoundingBox.Height + 1;
            float scaleRight = (e.Location.X - this.dragOrigin.X)/this.transformStartBoundingBox.Width + 1;
            float scaleBottom = (e.Location.Y - this.dragOrigin.Y)/this.transformStartBoundingBox.Height + 1;

            if (RelativeSelectionTransform)
            {
                // Relative mode takes the larger factor of the dragged corner's two sides and uses
                // it on both axes.
                float uniformScale = 1;
                switch (SelectionBoundingBox)
                {
                    case SelectionBoundingBoxes.TopLeft:
                        uniformScale = scaleTop > scaleLeft ? scaleTop : scaleLeft;
                        break;
                    case SelectionBoundingBoxes.TopRight:
                        uniformScale = scaleTop > scaleRight ? scaleTop : scaleRight;
                        break;
                    case SelectionBoundingBoxes.BottomLeft:
                        uniformScale = scaleBottom > scaleLeft ? scaleBottom : scaleLeft;
                        break;
                    case SelectionBoundingBoxes.BottomRight:
                        uniformScale = scaleBottom > scaleRight ? scaleBottom : scaleRight;
                        break;
                }
                scaleRight = uniformScale;
                scaleBottom = uniformScale;
                scaleTop = uniformScale;
                scaleLeft = uniformScale;
            }

            // Translations that keep the opposite side of the bounding box in place
            float offsetLeft = -transformStartBounds.Left*(scaleLeft - 1) - transformStartBounds.Width*(scaleLeft - 1);
            // Scaling multiplies every coordinate, so these offsets move the fixed side back. For
            // the right handle with scale 1.5 and bounds left 20, the offset is -10, and 20*1.5 -
            // 10 keeps the left edge at 20. For the left handle, the right edge (Left plus Width)
            // is the one restored.
            float offsetTop = -transformStartBounds.Top*(scaleTop - 1) - transformStartBounds.Height*(scaleTop - 1);
            float offsetRight = -transformStartBounds.Left*(scaleRight - 1);
            float offsetBottom = -transformStartBounds.Top*(scaleBottom - 1);

            switch (this.SelectionBoundingBox)
            {
                case SelectionBoundingBoxes.TopLeft:
                    selectionTransScale = new SizeF(scaleLeft, scaleTop);
                    selectionTransTranslate = new PointF(offsetLeft, offsetTop);
                    break;
                case SelectionBoundingBoxes.Top:
                    selectionTransScale = new SizeF(1, scaleTop);
                    selectionTransTranslate = new PointF(0, offsetTop);
                    break;
                case SelectionBoundingBoxes.TopRight:
                    selectionTransScale = new SizeF(scaleRight, scaleTop);
                    selectionTransTranslate = new PointF(offsetRight, offsetTop);
                    break;
                case SelectionBoundingBoxes.Left:
                    selectionTransScale = new SizeF(scaleLeft, 1);
                    selectionTransTranslate = new PointF(offsetLeft, 0);
                    break;
                case SelectionBoundingBoxes.Right:
                    selectionTransScale = new SizeF(scaleRight, 1);
                    selectionTransTranslate = new PointF(offsetRight, 0);
                    break;
                case SelectionBoundingBoxes.BottomLeft:
                    selectionTransScale = new SizeF(scaleLeft, scaleBottom);
                    selectionTransTranslate = new PointF(offsetLeft, offsetBottom);
                    break;
                case SelectionBoundingBoxes.Bottom:
                    selectionTransScale = new SizeF(1, scaleBottom);
                    selectionTransTranslate = new PointF(0, offsetBottom);
                    break;
                case SelectionBoundingBoxes.BottomRight:
                    selectionTransScale = new SizeF(scaleRight, scaleBottom);
                    selectionTransTranslate = new PointF(offsetRight, offsetBottom);
                    break;
            }

            // Scale applies before translation, because the translation is appended.
            mat5.Scale(selectionTransScale.Width, selectionTransScale.Height);
            mat5.Translate(selectionTransTranslate.X, selectionTransTranslate.Y, MatrixOrder.Append);

            // Start again from the selection as it was before the transformation
            this.selection.Dispose();
            // Cloning the snapshot on every move keeps the scale from compounding across moves.
            this.selection = this.selectionBeforeTransform.Clone();

            this.selection.Transform(mat5);
            UpdateSelectionClip();
            Invalidate();
        }

        // Handles mousewheel to zoom in and out
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Each wheel notch doubles or halves the zoom, and the setter then rounds and clamps
            // it; zoom 30 doubled is 60, which is clamped to the default maximum of 40.
            if (this.zoomEnabled)
            {
                if (e.Delta > 0)
                {
                    Zoom *= 2;
                }
                else
                {
                    Zoom /= 2;
                }
            }
            base.OnMouseWheel(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl and Alt switch to the add and remove cursors, so the cursor is worked out again
            // on key down and on key up.
            SetCursor();
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            SetCursor();
            base.OnKeyUp(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Treats every key as an input key, so arrow and other navigation keys also reach
            // OnKeyDown and OnKeyUp.
            return true;
        }

        // Returns true, when the point is inside the imageTracker area
        protected bool IsPointInImageTracker(Point point)
        {
            // Inside the thumbnail rectangle counts only while the navigator is shown.
            if (Geometry.IsPointInRectangle(point, new Rectangle(this.imageTrackerLocation, this.imageTracker.Size)))
            {
                return this.ShowImageTracker;
            }
            return false;
        }

        // Returns true, when the image was moved
        protected bool IsImageMoved(Point currentLocation)
        {
            return (currentLocation != this.lastPoint);
        }

        // Transforms image rectangle to screen rectangle
        protected Rectangle ImageToScreen(Rectangle imageRectangle)
        {
            // Screen = image * zoom + scroll offset - zoom / 2, rounded; width and height are only
            // scaled. For example, zoom 4 and offset (100,50) map image point (10,10) to (138,88).
            imageRectangle.X = (int) Math.Round((double) (imageRectangle.X*this.Zoom + this.ScrollOffset.X - this.Zoom / 2));
            imageRectangle.Y = (int) Math.Round((double) (imageRectangle.Y*this.Zoom + this.ScrollOffset.Y - this.Zoom / 2));
            imageRectangle.Width = (int) Math.Round((double) (imageRectangle.Width*this.Zoom));
            imageRectangle.Height = (int) Math.Round((double) (imageRectangle.Height*this.Zoom));
            return imageRectangle;
        }

        // Transforms image rectangle to screen rectangle
        protected RectangleF ImageToScreen(RectangleF imageRectangle)
        {
            // Same mapping, rounded to whole pixels although the result is floating point.
            imageRectangle.X = (float) (int) Math.Round((double) (imageRectangle.X*this.Zoom + this.ScrollOffset.X - this.Zoom / 2));
            imageRectangle.Y = (float) (int) Math.Round((double) (imageRectangle.Y*this.Zoom + this.ScrollOffset.Y - this.Zoom / 2));
            imageRectangle.Width = (float) (int) Math.Round((double) (imageRectangle.Width*this.Zoom));
            imageRectangle.Height = (float) (int) Math.Round((double) (imageRectangle.Height*this.Zoom));
            return imageRectangle;
        }

        // Transforms image point to screen point
        protected Point ImageToScreen(Point imagePoint)
        {
            // Point form of the same mapping; PaintSelection and UpdateSelectionClip use it for
            // image pixel (0,0).
            return new Point(
                (int) Math.Round((double) (imagePoint.X*this.Zoom + this.ScrollOffset.X - this.Zoom / 2)),
                (int) Math.Round((double) (imagePoint.Y*this.Zoom + this.ScrollOffset.Y - this.Zoom / 2))
                );
        }

        // Transforms image point to screen point
        protected PointF ImageToScreen(PointF imagePoint)
        {
            return new PointF(
                (float) Math.Round((double) (imagePoint.X*this.Zoom + this.ScrollOffset.X - this.Zoom / 2)),
                (float) Math.Round((double) (imagePoint.Y*this.Zoom + this.ScrollOffset.Y - this.Zoom / 2))
                );
        }

        // Transforms screen point to image point
        protected Point ScreenToImage(Point screenPoint)
        {
            // Inverse without the half-pixel term, rounded to the nearest image pixel; at zoom 4
            // with offset (100,50), screen (141,90) gives (10,10).
            return new Point(
                (int) Math.Round((double) ((screenPoint.X - this.ScrollOffset.X)/this.Zoom)),
                (int) Math.Round((double) ((screenPoint.Y - this.ScrollOffset.Y)/this.Zoom))
                );
        }

        // Transforms screen rectangle to image rectangle
        protected Rectangle ScreenToImage(Rectangle screenRectangle)
        {
            // Converts both corners and orders them, so width and height are never negative.
            Point dA = ScreenToImage(new Point(screenRectangle.Left, screenRectangle.Top));
            Point dB = ScreenToImage(new Point(screenRectangle.Right, screenRectangle.Bottom));
            int fromWX = dA.X;
            int fromWY = dA.Y;
            int toWX = dB.X;
            int toWY = dB.Y;
            // swap x values
            if (toWX < fromWX)
            {
                int tx = toWX;
                toWX = fromWX;
                fromWX = tx;
            }
            // swap y values
            if (toWY < fromWY)
            {
                int ty = toWY;
                toWY = fromWY;
                fromWY = ty;
            }
            return new Rectangle(fromWX, fromWY, toWX - fromWX, toWY - fromWY);
        }

        // Transforms screen point to image point
        protected PointF ScreenToImage(PointF screenPoint)
        {
            // Floating-point form, still rounded to whole image pixels.
            return new PointF(
                (float) Math.Round((double) ((screenPoint.X - this.ScrollOffset.X)/this.Zoom)),
                (float) Math.Round((double) ((screenPoint.Y - this.ScrollOffset.Y)/this.Zoom))
                );
        }

        // Transforms screen rectangle to image rectangle
        protected RectangleF ScreenToImage(RectangleF screenRectangle)
        {
            PointF dA = ScreenToImage(new PointF(screenRectangle.Left, screenRectangle.Top));
            PointF dB = ScreenToImage(new PointF(screenRectangle.Right, screenRectangle.Bottom));
            float fromWX = dA.X;
            float fromWY = dA.Y;
            float toWX = dB.X;
            float toWY = dB.Y;
            // swap x values
            if (toWX < fromWX)
            {
                float tx = toWX;
                toWX = fromWX;
                fromWX = tx;
            }
            // swap y values
            if (toWY < fromWY)
            {
                float ty = toWY;
                toWY = fromWY;
                fromWY = ty;
            }
            return new RectangleF(fromWX, fromWY, toWX - fromWX, toWY - fromWY);
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the GDI+ objects this control created. The displayed bitmap is only
            // dereferenced under the lock, since it comes in through Image.
            if (disposing)
            {
                Dranefen.General.Memory.DisposeObject(this.imageTracker);
                Dranefen.General.Memory.DisposeObject(this.bgTracker);
                Dranefen.General.Memory.DisposeObject(this.selectionPen);

                Dranefen.General.Memory.DisposeObject(this.selectionBrush);

                Dranefen.General.Memory.DisposeObject(this.selectionClip);
                Dranefen.General.Memory.DisposeObject(this.invSelectionClip);
                Dranefen.General.Memory.DisposeObject(this.selectionPath);

                Dranefen.General.Memory.DisposeObject(this.selection);

                Dranefen.General.Memory.DisposeObject(this.selectionTimer);
                Dranefen.General.Memory.DisposeObject(this.selectionPath);
                Dranefen.General.Memory.DisposeObject(this.pageShadowSq);
                Dranefen.General.Memory.DisposeObject(this.pageShadow);

                Dranefen.General.Memory.DisposeObject(this.boundingBoxBrush1);
                Dranefen.General.Memory.DisposeObject(this.boundingBoxBrush2);
                Dranefen.General.Memory.DisposeObject(this.boundingBoxPen1);
                Dranefen.General.Memory.DisposeObject(this.boundingBoxPen2);

                Dranefen.General.Memory.DisposeObject(this.backgroundBrush);

                lock (ImageLockObject)
                {
                    this.image = null;
                }
                this.selectionRectangles = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Call after the bitmap's contents or size changed in place. It refreshes ImageSize, the
        /// thumbnail and the downscaled copy, but not the scroll ranges.
        /// </summary>
        public void UpdateImage()
        {
            if (this.image != null)
            {
                ImageSize = this.image.Size;
                UpdateImageTracker();
                SetResampledImage();
            }
        }

        public void UpdateImageTracker()
        {
            SetImageTracker();
        }

        public void InvertSelection()
        {
            // XORs the selection with the whole image rectangle and records that step; nothing
            // happens when the selection is empty. The new region is stored directly, so
            // emptySelection stays false even if the result is empty.
            if (!IsSelectionEmpty && (this.image != null))
            {
                Rectangle r = new Rectangle(new Point(), ImageSize);
                Region selection = new Region(r);
                selection.Xor(this.selection);
                this.selection = selection;
                GraphicsPath inv = new GraphicsPath();
                inv.AddRectangle(r);
                this.savedSelectionStates.Add(new SelectionState(inv, CombineMode.Xor));
                UpdateSelectionClip();
                Invalidate();
                OnSelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the selection with the full image rectangle and restarts the history with that
        /// single step, assigning through the Selection setter so the outline and emptiness flag
        /// are updated.
        /// </summary>
        public void SelectAll()
        {
            Region selection = new Region();
            selection.MakeEmpty();
            Rectangle r = new Rectangle(0, 0, ImageSize.Width, ImageSize.Height);
            selection.Union(r);
            GraphicsPath selectionPath = new GraphicsPath();
            selectionPath.AddRectangle(r);
            this.savedSelectionStates.Clear();
            this.savedSelectionStates.Add(new SelectionState(selectionPath, CombineMode.Union));
            this.Selection = selection;
            OnSelectionChanged(this, EventArgs.Empty);
        }

        public void Deselect()
        {
            // A new Region is infinite, which the Selection setter turns into an empty selection.
            this.Selection = new Region();
            this.savedSelectionStates.Clear();
            OnSelectionChanged(this, EventArgs.Empty);
        }

        public override void Fit(FitTypes fitType)
        {
            Fit(fitType, false);
        }

        public void Fit(FitTypes fitType, bool allowZoomIn)
        {
            // Computes a zoom that fits the image in the client area less the shadow margin, then
            // assigns it through Zoom. For example, a client of 800x600 with margin 20 and an
            // image of 1560x1160 give 780/1560 = 0.5 and 580/1160 = 0.5, so zoom 0.5. Without
            // allowZoomIn, results above 1 become 1.
            if (this.image != null)
            {
                float v = 1;
                float shadowMargin = this.showPageMargins ? this.shadowOffset : 0;
                switch (fitType)
                {
                    case FitTypes.All:
                    {
                        float w = (ClientRectangle.Width - shadowMargin)/ImageSize.Width;
                        float h = (ClientRectangle.Height - shadowMargin)/ImageSize.Height;
                        v = Math.Min(w, h);
                        break;
                    }

                    case FitTypes.Width:
                    {
                        v = (ClientRectangle.Width - shadowMargin)/ImageSize.Width;
                        break;
                    }

                    case FitTypes.Height:
                    {
                        v = (ClientRectangle.Height - shadowMargin)/ImageSize.Height;
                        break;
                    }

                    case FitTypes.Actual:
                    {
                        v = 1;
                        break;
                    }

                    case FitTypes.None:
                    {
                        v = Zoom;
                        break;
                    }
                } //switch (fitType)

                // fix zoom if we don't allow zoomin
                if (!allowZoomIn && (v > 1))
                {
                    v = 1;
                }
                Zoom = v;
            }
        }

        public void RefreshSelection()
        {
            UpdateSelectionClip();
            Invalidate();
        }

        /// <summary>
        /// Replays the recorded steps on an empty region with each path scaled, for example by 0.5
        /// and 0.5 for a half-size copy of the image. The returned region is new and belongs to the
        /// caller.
        /// </summary>
        public Region GetScaledSelection(float xRatio, float yRatio)
        {
            Region newSel = new Region();
            newSel.MakeEmpty();
            Matrix m = new Matrix();
            m.Scale(xRatio, yRatio);
            foreach (SelectionState sels in this.savedSelectionStates)
            {
                // A copy of each recorded path is scaled, so the history keeps the selection's
                // own size.
                GraphicsPath path = (GraphicsPath)sels.Path.Clone();
                path.Transform(m);
                // Each recorded mode is applied with the Region operation of the same name, in
                // recording order.
                switch (sels.Mode)
                {
                    case CombineMode.Complement:
                    {
                        newSel.Complement(path);
                        break;
                    }

                    case CombineMode.Exclude:
                    {
                        newSel.Exclude(path);
                        break;
                    }

                    case CombineMode.Intersect:
                    {
                        newSel.Intersect(path);
                        break;
                    }

                    case CombineMode.Union:
                    {
                        newSel.Union(path);
                        break;
                    }

                    case CombineMode.Xor:
                    {
                        newSel.Xor(path);
                        break;
                    }
                }
            }
            return newSel;
        }

        public RectangleF[] GetRectanglesFromSelection(Region selection)
        {
            return GetRectanglesFromSelection(selection, new Rectangle(0, 0, ImageSize.Width, ImageSize.Height));
        }

        public RectangleF[] GetRectanglesFromSelection(Region selection, Rectangle intersectWith)
        {
            // Clips a copy of the region to the given rectangle and returns its scans under an
            // identity transform; returns null when there is no image.
            if (this.image != null)
            {
                Region c = selection.Clone();
                c.Intersect(intersectWith);

                RectangleF[] regionRects = c.GetRegionScans(new Matrix());
                c.Dispose();
                return regionRects;
            }
            return null;
        }

        /// <summary>
        /// Makes a downscaled copy for zoom below 1, so painting does not rescale the full bitmap
        /// each time; at zoom 1 or above, the old copy is only released. For example, 1000x800 at
        /// zoom 0.25 gives 250x200.
        /// </summary>
        public void SetResampledImage()
        {
            Dranefen.General.Memory.DisposeObject(this.ResampledImage);
            if ((this.image == null) || (Zoom >= 1))
            {
                return;
            }
            Size imgSz = ImageSize;
            SizeF imgSzZ = new SizeF(imgSz.Width*Zoom,imgSz.Height*Zoom);
            ResampledImage = new Bitmap((int) Math.Round(imgSzZ.Width), (int) Math.Round(imgSzZ.Height));

            using (Graphics g = Graphics.FromImage(this.ResampledImage))
            {
                // Bicubic down to half size, bilinear below that.
                if (Zoom >= 0.5f)
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                else
                {
                    g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                }

                ImageAttributes atr = new ImageAttributes();
                // TileFlipXY makes samples near the border reuse mirrored edge pixels instead of
                // blending in transparent ones, which avoids a faint dark rim.
                atr.SetWrapMode(WrapMode.TileFlipXY);

                lock (ImageLockObject)
                {
                    g.DrawImage(image, new Rectangle(Point.Empty, ResampledImage.Size), 0, 0,
                                ImageSize.Width, ImageSize.Height, GraphicsUnit.Pixel, atr);
                }
            }
        }

        // One step of a combined selection, replayed by GetScaledSelection
        private sealed class SelectionState
        {
            private GraphicsPath path;
            private CombineMode mode;

            /// <summary>
            /// Takes ownership of the path; moves and transforms later change it in place.
            /// </summary>
            public SelectionState(GraphicsPath path, CombineMode mode)
            {
                this.path = path;
                this.mode = mode;
            }

            public GraphicsPath Path
            {
                get { return this.path; }
            }

            public CombineMode Mode
            {
                get { return this.mode; }
            }
        }

        /// <summary>
        /// Carries the bitmap being dragged out. DragData starts as that bitmap, and OnMouseMove
        /// sets Effect to Copy and Link before handlers see it.
        /// </summary>
        public class DragOutsideEventArgs : EventArgs
        {
            public object DragData;
            public DragDropEffects Effect = DragDropEffects.All;

            public DragOutsideEventArgs(Bitmap image)
            {
                Image = image;
                DragData = image;
            }

            public Bitmap Image { get; private set; }
        }

        /// <summary>
        /// How setBackground fills the area around the image.
        /// </summary>
        public enum BackgroundTypes
        {
            None = 0,
            Solid = 1,
            Linear = 2,
            Reflected = 3,
            Radial = 4,
        }

        /// <summary>
        /// All fits both dimensions, Width and Height fit one each, Actual is 100%, and None keeps
        /// the current zoom.
        /// </summary>
        public enum FitTypes
        {
            All = 0,
            Width = 1,
            Height = 2,
            Actual = 3,
            None = 4,
        }

        /// <summary>
        /// From TopLeft on, each value equals the handle's index in selectionTransBarRects plus 1.
        /// </summary>
        protected enum SelectionBoundingBoxes
        {
            None = 0,
            TopLeft = 1,
            Top = 2,
            TopRight = 3,
            Left = 4,
            Right = 5,
            BottomLeft = 6,
            Bottom = 7,
            BottomRight = 8,
        }

        public enum SelectionShapes
        {
            Rectangle = 0,
            Ellipse = 1,
        }

        /// <summary>
        /// Normal follows the drag, Ratio keeps SelectionAspectRatio, and Fixed uses
        /// SelectionFixedSize at the pointer.
        /// </summary>
        public enum SelectionTypes
        {
            Normal = 0,
            Ratio = 1,
            Fixed = 2,
        }
    }
}
