/*
 * A zoomable control that paints one image scaled by Zoom and panned by dragging with the left
 * mouse button. The pan offset m_PictureLocation is in control pixels. Mouse handlers change it
 * freely, and OnPaint clamps it to the image edges or centres the image when it is smaller than
 * the control. The mouse wheel and Fit change the zoom through the Zoom setter. That setter clamps
 * the value into MinimumZoom to MaximumZoom and raises ZoomChanged only on a real change.
 * VisibleArea turns the offset and zoom into the part of the image that is visible, in image
 * pixels.
 */
using System;
using System.Drawing;

using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Dranefen.GUI;

namespace Dranefen.GUI
{
    /// <summary>
    /// A PictureBox that supports zooming.
    /// </summary>
    public class ZoomPictureBox : ZoomableControl
    {

        #region Fields (10)

        /// <summary>
        /// Top-left of the drawn image in control pixels; after OnPaint it is zero or negative when
        /// the image is larger than the control, or a positive centring offset when smaller.
        /// </summary>
        private Point m_PictureLocation;
        /// <summary>
        /// Offset captured at left mouse-down; drag movement is added to this, not to the live
        /// offset.
        /// </summary>
        private Point m_CachedLocation;
        private Point m_MouseDownLocation;

        /// <summary>
        /// Drawn centred at natural size, ignoring zoom and pan, only while Image is null.
        /// </summary>
        private Image m_InitalImage;
        private Image m_Image;

        /// <summary>
        /// Zoom 1 is actual size; the defaults allow 0.25 to 4 in steps of 0.25.
        /// </summary>
        private float m_Zoom = 1f;
        private float m_MaximumZoom = 4f;
        private float m_MinimumZoom = .25f;
        private float m_ZoomSteps = .25f;

        private InterpolationMode m_InterpolationMode = InterpolationMode.High;

        #region Event declarations (2)

        /// <summary>
        /// Occurs when the visible area changes. 
        /// </summary>
        public event EventHandler VisibleAreaChanged;

        /// <summary>
        /// Occurs when the zoom changes.
        /// </summary>
        public override event System.EventHandler ZoomChanged;


        #endregion Event declarations

        #endregion Fields

        #region Methods (5)

        // Public Methods (1) 

        /// <summary>
        /// Initialite a new Instacne of the <see cref="ZoomPictureBox"/> class.
        /// </summary>
        public ZoomPictureBox()
        {
            // With Opaque and AllPaintingInWmPaint set, OnPaint must fill the background itself;
            // ResizeRedraw repaints on resize so the clamp and centring are recomputed.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Cursor = Cursors.SizeAll;
            MouseMove += new MouseEventHandler(this.mainAreaImage_MouseMove);
            // Records the press point and current offset so a drag moves the image relative to
            // where it was when the button went down.
            MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                {
                    m_MouseDownLocation = e.Location;
                    m_CachedLocation = m_PictureLocation;
                }
            };
            MouseWheel += delegate(object sender, MouseEventArgs e)
            {
                // Each wheel event moves exactly one step whatever the size of Delta. Example: 3.9
                // + 0.25 becomes 4 with the default maximum.
                this.Zoom = Math.Min(this.m_MaximumZoom, Math.Max(this.m_MinimumZoom, this.Zoom + ((e.Delta > 0) ? this.m_ZoomSteps : -this.m_ZoomSteps)));

                // Raised after every wheel event, even when the zoom is already at a limit and did
                // not change.
                this.OnVisibleAreaChanged(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Raises the <see cref="VisibleAreaChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnVisibleAreaChanged(object sender, EventArgs e)
        {
            if (this.VisibleAreaChanged != null)
            {
                this.VisibleAreaChanged(sender, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ZoomChanged"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>		
        protected virtual void OnZoomChanged(object sender, EventArgs e)
        {
            if (this.ZoomChanged != null)
            {
                this.ZoomChanged(sender, e);
            }
        }

        #endregion Methods

        #region Properties (8)

        /// <summary>
        /// Gets or sets the image that is displayed by <see cref="ZoomPictureBox"/> when <see cref="Image"/> is null.
        /// </summary>
        [Category("Appearance")]
        [Description("The initial image to be displayed")]
        public Image InitalImage
        {
            get { return this.m_InitalImage; }
            set
            {
                this.m_InitalImage = value;
                // Repaints only matter while Image is null, since only then is this image drawn.
                this.Invalidate();
            }
        }

        #region Category: Appearance (7)

        /// <summary>
        /// The image to be displayed
        /// </summary>
        [Category("Appearance")]
        [Description("The image to be displayed")]
        public Image Image
        {
            get { return this.m_Image; }
            set
            {
                this.m_Image = value;
                // A new image starts with no pan offset; the next paint centres or clamps it. The
                // cursor is restored because painting the initial image switches it to Hand.
                this.m_PictureLocation = Point.Empty;
                Cursor = Cursors.SizeAll;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The zoom scale.
        /// </summary>
        [Category("Appearance")]
        [Description("The zoom factor. Less than 1 to reduce. More than 1 to magnify.")]
        public override float Zoom
        {
            get { return this.m_Zoom; }
            set
            {
                float oldValue = m_Zoom;
                // Example: setting 5 with MaximumZoom 4 stores 4. ZoomChanged and the repaint
                // happen only when the stored value actually differs, so repeated sets at a limit
                // raise nothing.
                m_Zoom = Math.Min(Math.Max(value, MinimumZoom), MaximumZoom);
                if (m_Zoom.CompareTo(oldValue) != 0)
                {
                    this.Invalidate();
                    OnZoomChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The maximum zoom scale.
        /// </summary>
        [Category("Appearance")]
        [Description("The maximum zoom.")]
        public override float MaximumZoom
        {
            get { return this.m_MaximumZoom; }
            set
            {
                // Kept between MinimumZoom and 10; the current Zoom is not re-clamped here, only
                // on its next set.
                this.m_MaximumZoom = Math.Min(Math.Max(value, MinimumZoom), 10f);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The minimum zoom scale.
        /// </summary>
        [Description("The minimum zoom.")]
        [Category("Appearance")]
        public override float MinimumZoom
        {
            get { return this.m_MinimumZoom; }
            set
            {
                // Kept between 0 and MaximumZoom.
                this.m_MinimumZoom = Math.Min(Math.Max(value, 0), MaximumZoom);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The zoom steps to increase or decrease in each step.
        /// </summary>
        [Category("Appearance")]
        [Description("The zoom steps.")]
        public override float ZoomSteps
        {
            get { return this.m_ZoomSteps; }
            set
            {
                // Kept between 0.01 and 1.
                this.m_ZoomSteps = Math.Min(Math.Max(value, 0.01f), 1f);
                this.Invalidate();
            }
        }

        /// <summary>
        /// The interpolation mode used to smooth the drawing.
        /// </summary>
        [Category("Appearance")]
        [Description("The interpolation mode used to smooth the drawing")]
        public InterpolationMode InterpolationMode
        {
            get { return m_InterpolationMode; }
            // No repaint is requested; the mode applies from the next paint.
            set { this.m_InterpolationMode = value; }
        }

        #endregion

        /// <summary>
        /// Represents the visible area to display.
        /// </summary>
        public Rectangle VisibleArea
        {
            // Example: offset (-200,-100), zoom 2 and a 400x300 control give the image rectangle
            // (100, 50, 200, 150).
            get { return new Rectangle((int)-(m_PictureLocation.X / m_Zoom), (int)-(m_PictureLocation.Y / m_Zoom), (int)(Width / m_Zoom), (int)(Height / m_Zoom)); }
        }

        #endregion Properties

        #region Event Handlers (4)

        /// <summary>
        /// When the area image is mouse moved event handler.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainAreaImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Example: pressed at (10,10) with cached offset (-50,0), moving to (30,5) gives
                // (-30,-5). This offset is unclamped until the next paint.
                m_PictureLocation = new Point(m_CachedLocation.X + e.Location.X - m_MouseDownLocation.X, m_CachedLocation.Y + e.Location.Y - m_MouseDownLocation.Y);
                OnVisibleAreaChanged(this, EventArgs.Empty);
                this.Invalidate();
            }
        }

        #endregion Event Handlers

        #region Methods (2)

        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        /// <param name="pevent"></param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Raises the <see cref="Control.OnPaint"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // No image at all: the base background painting fills the control, since this class's
            // OnPaintBackground draws nothing.
            if (m_Image == null && m_InitalImage == null)
            {
                base.OnPaintBackground(e);
                return;
            }
            if (m_Image == null && m_InitalImage != null)
            {
                e.Graphics.InterpolationMode = m_InterpolationMode;
                // Centred by halving the spare space, which is negative for an image larger than
                // the control, so it is cropped equally on both sides.
                Rectangle destRect = new Rectangle((this.Width - m_InitalImage.Width) / 2, (this.Height - m_InitalImage.Height) / 2, m_InitalImage.Width, m_InitalImage.Height);
                e.Graphics.DrawImage(m_InitalImage, destRect, new Rectangle(0, 0, m_InitalImage.Width, m_InitalImage.Height), GraphicsUnit.Pixel);

                this.Cursor = Cursors.Hand;

                base.OnPaint(e);
                return;
            }
            base.OnPaintBackground(e);
            float imageWidth = m_Image.Width * m_Zoom;
            float imageHeight = m_Image.Height * m_Zoom;
            // When wider than the control the X offset stays between Width - imageWidth and 0;
            // when narrower it is forced to half the spare width. Example: Width 400 with a
            // 300-pixel scaled image gives X = 50; with 500 pixels X stays within -100 to 0. Y
            // works the same way.
            this.m_PictureLocation = new Point(Math.Max(Math.Min(m_PictureLocation.X, 0), (int)((Width - imageWidth) / ((Width > imageWidth) ? 2 : 1))), Math.Max(Math.Min(m_PictureLocation.Y, 0), (int)((Height - imageHeight) / ((Height > imageHeight) ? 2 : 1))));

            Matrix matrix = new Matrix(m_Zoom, 0, 0, m_Zoom, 0, 0);
            // Matrix.Translate prepends by default, so the offset is divided by the zoom to land
            // at m_PictureLocation in control pixels after scaling.
            matrix.Translate(m_PictureLocation.X / m_Zoom, m_PictureLocation.Y / m_Zoom);
            e.Graphics.Transform = matrix;
            e.Graphics.InterpolationMode = m_InterpolationMode;
            e.Graphics.DrawImage(m_Image, new Rectangle(0, 0, m_Image.Width, m_Image.Height), 0, 0, m_Image.Width, m_Image.Height, GraphicsUnit.Pixel);

            // Paint subscribers draw with the zoom and pan transform still applied, so they work
            // in image coordinates.
            base.OnPaint(e);
        }


        #endregion Methods

        /// <summary>
        /// Sets the zoom so the image fits the control as asked, as AdvancedPictureBox does: never
        /// above the actual size, and None keeps the zoom. The fitted image is centred again.
        /// </summary>
        public override void Fit(AdvancedPictureBox.FitTypes fitType)
        {
            if (m_Image == null)
            {
                return;
            }
            // Fit types without a case start from the current zoom, which the cap at 1 below still
            // applies to.
            float zoom = m_Zoom;
            switch (fitType)
            {
                case AdvancedPictureBox.FitTypes.All:
                    // The smaller ratio makes both sides fit. Example: a 400x300 client and an
                    // 800x400 image give min(0.5, 0.75) = 0.5.
                    zoom = Math.Min((float)ClientSize.Width / m_Image.Width, (float)ClientSize.Height / m_Image.Height);
                    break;
                case AdvancedPictureBox.FitTypes.Width:
                    zoom = (float)ClientSize.Width / m_Image.Width;
                    break;
                case AdvancedPictureBox.FitTypes.Height:
                    zoom = (float)ClientSize.Height / m_Image.Height;
                    break;
                case AdvancedPictureBox.FitTypes.Actual:
                    zoom = 1;
                    break;
            }
            // The cap at 1 keeps small images from being enlarged. The Zoom setter then clamps to
            // MinimumZoom, so a ratio of 0.1 with the default minimum becomes 0.25 and the image
            // will not fully fit.
            this.Zoom = Math.Min(zoom, 1);
            // The pan offset is reset; the next paint centres or clamps the image for the new
            // zoom.
            this.m_PictureLocation = Point.Empty;
            this.Invalidate();
            this.OnVisibleAreaChanged(this, EventArgs.Empty);
        }
    }
}
