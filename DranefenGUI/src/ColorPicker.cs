using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Dranefen.General;
using Dranefen.GUI.Design;
using Dranefen.Imaging;

namespace Dranefen.GUI
{
    /// <summary>
    /// Represents a colorpicker with various possibilities.
    /// </summary>
    [Designer( typeof( ColorPickerDesigner ) )]
    [DefaultEvent( "PickedColorChanged" )]
    public sealed class ColorPicker : Control, ISupportInitialize
    {
        #region Fields (20) 

        private Bitmap customBmp;
        private Bitmap enabledPalette;
        private Bitmap disabledPalette;
        private bool pickerOnPalette;
        private PickerTypes pType;
        private bool inInit;
        private Bitmap colorBrightBmp;
        private Bitmap colorSatBmp;

        private Bitmap bmpPalette = Dranefen.Skin.Skin.Skin_ColorPicker_ColorPalette;
        private Bitmap bmpBrightnessPalette = Dranefen.Skin.Skin.Skin_ColorPicker_BrightnessPalette;
        private Bitmap bmpColorSatPalette = Dranefen.Skin.Skin.Skin_ColorPicker_ColorAndSaturationPalette;
        private Bitmap bmpColorBrightPalette = Dranefen.Skin.Skin.Skin_ColorPicker_ColorAndBrightnessPalette;
        private PaletteTypes paletteType = PaletteTypes.Color;
        private Color pickedColor = Color.White;
        private Point pickedLocation = Point.Empty;
        private int pickerRaduis = 10;
        private byte pWidth = 1;
        private Color pickerColor = Color.White;
        private Color paletteColor = Color.Red;
        private bool pickerShadowed = true;
        private Color pPickerShadowColor = Color.FromArgb( 50, Color.Black );

        #endregion Fields 

        #region Delegates and Events (2) 

        // Delegates (1) 

        /// <summary>
        /// Represents the method that will handle generic events
        /// </summary>
        public delegate void EventHandler( object sender, EventArgs e );


        // Events (2) 

        /// <summary>
        /// Occurs when the picked color changes.
        /// </summary>
        public event EventHandler PickedColorChanged;
        /// <summary>
        /// Occurs when the picked location changes.
        /// </summary>
        public event EventHandler PickedLocationChanged;

        #endregion Delegates and Events 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPicker"/> class.
        /// </summary>
        public ColorPicker()
        {
            SetStyle( ControlStyles.UserPaint |
                      ControlStyles.ResizeRedraw |
                      ControlStyles.AllPaintingInWmPaint |
                      ControlStyles.OptimizedDoubleBuffer, true );

            // Builds the palette bitmaps right away, so DefaultSize and the first paint have a
            // palette to use before any property is set.
            RePaint();
        }

        #endregion Constructors 

        #region Properties (16) 

        /// <summary>
        /// Gets or sets the type of the palette.
        /// </summary>
        /// <value>The type of the palette.</value>
        [DefaultValue( typeof( PaletteTypes ), "Color" )]
        public PaletteTypes Palette
        {
            get { return paletteType; }
            set
            {
                paletteType = value;
                // A custom palette can only be chosen once a custom bitmap is set; without one the
                // control falls back to the plain color palette, because PaletteBitmap would
                // otherwise return null and RePaint would clear the palette.
                if ( paletteType == PaletteTypes.Custom &&
                     customBmp == null )
                {
                    paletteType = PaletteTypes.Color;
                }

                // The two derived palettes are generated from PaletteColor, so they must be
                // rebuilt before RePaint copies PaletteBitmap into the cached palette.
                if ( paletteType == PaletteTypes.ColorBrightness )
                {
                    RePaintColorBrightnessPalette();
                }
                else if ( paletteType == PaletteTypes.ColorSaturation )
                {
                    RePaintColorSaturationPalette();
                }
                // RePaint runs even when the type did not change, so the cached bitmaps always
                // match the current palette and client size.
                RePaint();
            }
        }
        /// <summary>
        /// Gets or sets the custom palette.
        /// </summary>
        /// <value>The custom palette.</value>
        public Bitmap CustomPalette
        {
            get { return customBmp; }
            set
            {
                // The field is set before Palette is assigned, because the Palette setter checks
                // customBmp to decide whether Custom is allowed.
                customBmp = value;
                if ( value == null )
                {
                    Palette = PaletteTypes.Color;
                }
                else
                {
                    Palette = PaletteTypes.Custom;
                }
                Invalidate();
            }

        }
        /// <summary>
        /// Gets or sets the type of the picker.
        /// </summary>
        /// <value>The type of the picker.</value>
        [DefaultValue( typeof( PickerTypes ), "Circle" )]
        public PickerTypes PickerType
        {
            get { return pType; }
            set { pType = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets the width of the picker.
        /// </summary>
        /// <value>The width of the picker.</value>
        [DefaultValue( typeof( byte ), "1" )]
        public byte PickerWidth
        {
            get { return pWidth; }
            set
            {
                // Zero is ignored and the old width is kept, since a pen must have a positive
                // width.
                if ( value > 0 )
                {
                    pWidth = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the radius of the drawed circle.
        /// </summary>
        /// <value>The circle radius.</value>
        [DefaultValue( 10 )]
        public int PickerRaduis
        {
            get { return pickerRaduis; }
            set
            {
                // Values of zero or less are ignored. The value is used as the circle's diameter:
                // 10 draws a 10x10 ellipse centred on the picked point.
                if ( value > 0 )
                {
                    pickerRaduis = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Color of the picker.
        /// </summary>
        /// <value>The color of the picker.</value>
        [DefaultValue( typeof( Color ), "White" )]
        public Color PickerColor
        {
            get { return pickerColor; }
            set { pickerColor = value; Invalidate(); }
        }
        /// <summary>
        /// Gets or sets the picked location.
        /// </summary>
        /// <value>The picked location.</value>
        [DefaultValue( typeof( Point ), "0,0" )]
        public Point PickedLocation
        {
            get { return pickedLocation; }
            set
            {
                pickedLocation = value;
                // Goes through PickColor, so the point is clamped to the client area and the
                // change events fire; the stored location can then differ from the assigned value.
                PickColor( pickedLocation );
            }
        }
        /// <summary>
        /// If <see cref="PaletteTypes"/> the the different ones represented the color palettes,
        /// that's very useful because by changing this you can produce completely new color palettes based on this one.
        /// </summary>
        /// <value>The color for the palette.</value>
        [DefaultValue( typeof( Color ), "Red" )]
        public Color PaletteColor
        {
            get { return paletteColor; }
            set
            {
                // Rebuilding happens only on a real change. The rebuild itself stores the fully
                // bright or fully saturated version of the color back into paletteColor.
                if ( paletteColor != value )
                {
                    paletteColor = value;
                    if ( Palette == PaletteTypes.ColorBrightness )
                    {
                        RePaintColorBrightnessPalette();
                    }
                    else if ( Palette == PaletteTypes.ColorSaturation )
                    {
                        RePaintColorSaturationPalette();
                    }
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Gets or sets the color of the picker shadow.
        /// </summary>
        /// <value>The color of the picker shadow.</value>
        [DefaultValue( typeof( Color ), "50,0,0,0" )]
        public Color PickerShadowColor
        {
            get { return pPickerShadowColor; }
            set { pPickerShadowColor = value; Invalidate(); }
        }
        /// <summary>
        /// States whether have the picker a shadow.
        /// </summary>
        /// <value><c>true</c> if the picker is shadowed; otherwise, <c>false</c>.</value>
        [DefaultValue( true )]
        public bool PickerShadowed
        {
            get { return pickerShadowed; }
            set { pickerShadowed = value; Invalidate(); }
        }

        /// <summary>
        /// Gets the palette bitmap.
        /// </summary>
        /// <value>The palette bitmap.</value>
        [Browsable( false )]
        public Bitmap PaletteBitmap
        {
            get
            {
                switch ( Palette )
                {
                    case PaletteTypes.Color:
                        return bmpPalette;
                    case PaletteTypes.Brightness:
                        return bmpBrightnessPalette;
                    case PaletteTypes.ColorAndSaturation:
                        return bmpColorSatPalette;
                    case PaletteTypes.ColorAndBrightness:
                        return bmpColorBrightPalette;
                    case PaletteTypes.Custom:
                        return customBmp;
                    case PaletteTypes.ColorBrightness:
                        return colorBrightBmp;
                    case PaletteTypes.ColorSaturation:
                        return colorSatBmp;
                    default:
                        return bmpPalette;
                }
            }
        }
        /// <summary>
        /// Gets the color of the picked.
        /// </summary>
        /// <value>The color of the picked.</value>
        [Browsable( false )]
        public Color PickedColor { get { return pickedColor; } }

        /// <summary>
        /// Gets the default size.
        /// </summary>
        /// <value></value>
        protected override Size DefaultSize { get { return PaletteBitmap.Size; } }

        #endregion Properties 

        #region Enumerations (2) 

        /// <summary>
        /// Typologies of <see cref="Dranefen.GUI.ColorPicker"/> palettes.
        /// </summary>
        public enum PaletteTypes
        {
            /// <summary>
            /// Custom Palette
            /// </summary>
            Custom = 0,
            /// <summary>
            /// Color Palette
            /// </summary>
            Color = 1,
            /// <summary>
            /// Color with saturation Palette
            /// </summary>
            ColorAndSaturation = 2,
            /// <summary>
            /// Color with brightness Palette
            /// </summary>
            ColorAndBrightness = 3,
            /// <summary>
            /// Brightness Palette
            /// </summary>
            Brightness = 4,
            /// <summary>
            /// Color to brightness
            /// </summary>
            ColorBrightness = 5,
            /// <summary>
            /// Color to saturation
            /// </summary>
            ColorSaturation = 6
        }

        /// <summary>
        /// Typologies of drawed picker.
        /// </summary>
        public enum PickerTypes
        {
            /// <summary>
            /// Circle
            /// </summary>
            Circle = 0,
            /// <summary>
            /// Line
            /// </summary>
            Line = 1
        }

        #endregion Enumerations 

        #region Methods (7) 

        /// <summary>
        /// Keeps only the hue and saturation of PaletteColor; its own brightness is dropped, and
        /// the gradient runs from black up to full brightness.
        /// </summary>
        private void RePaintColorBrightnessPalette()
        {
            double hue = 0;
            double saturation = 0;
            double brightness = 0;
            ImagingHelpers.RGBtoHSV( paletteColor.R, paletteColor.G, paletteColor.B, ref hue, ref saturation, ref brightness );
            SetColorBrightnessPalette( hue, saturation );
        }
        /// <summary>
        /// Sets a color brightness palette.
        /// </summary>
        /// <param name="hue">The hue.</param>
        /// <param name="saturation">The saturation.</param>
        public void SetColorBrightnessPalette( double hue, double saturation )
        {
            byte r = 0, g = 0, b = 0;
            // Brightness is forced to 1, so the gradient ends at the brightest color for this hue
            // and saturation.
            ImagingHelpers.HSVtoRGB( hue, saturation, 1f, ref r, ref g, ref b );
            Color selectedColor = Color.FromArgb( r, g, b );
            // Replaces the color the user set with its full-brightness form. The PaletteColor
            // setter therefore sees a change again if the original value is assigned once more.
            paletteColor = selectedColor;
            if ( colorBrightBmp != null )
            {
                colorBrightBmp.Dispose();
            }
            // Fixed 100x20 source gradient; RePaint stretches it over the whole client area.
            colorBrightBmp = new Bitmap( 100, 20 );
            using ( Graphics graph = Graphics.FromImage( colorBrightBmp ) )
            {
                graph.FillRectangle( new LinearGradientBrush( Point.Empty, new Point( 100, 0 ), Color.Black, selectedColor ), new Rectangle( 0, 0, 100, 20 ) );
            }
            RePaint();
        }

        /// <summary>
        /// Keeps hue and brightness and ignores saturation; the gradient runs from gray to full
        /// saturation.
        /// </summary>
        private void RePaintColorSaturationPalette()
        {
            double hue = 0;
            double saturation = 0;
            double brightness = 0;
            ImagingHelpers.RGBtoHSV( paletteColor.R, paletteColor.G, paletteColor.B, ref hue, ref saturation, ref brightness );
            SetColorSaturationPalette( hue, brightness );
        }

        /// <summary>
        /// Sets a color saturation palette.
        /// </summary>
        /// <param name="hue">The hue.</param>
        /// <param name="brightness">The brightness.</param>
        public void SetColorSaturationPalette( double hue, double brightness )
        {
            byte r = 0, g = 0, b = 0;
            // Saturation is forced to 1, so the right end of the gradient is the fully saturated
            // color.
            ImagingHelpers.HSVtoRGB( hue, 1, brightness, ref r, ref g, ref b );
            Color selectedColor = Color.FromArgb( r, g, b );
            paletteColor = selectedColor;
            if ( colorSatBmp != null )
            {
                colorSatBmp.Dispose();
            }
            colorSatBmp = new Bitmap( 100, 20 );
            using ( Graphics graph = Graphics.FromImage( colorSatBmp ) )
            {
                graph.FillRectangle( new LinearGradientBrush( Point.Empty, new Point( 100, 0 ), Color.Gray, selectedColor ), new Rectangle( 0, 0, 100, 20 ) );
            }
            RePaint();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseClick"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseClick( MouseEventArgs e )
        {
            base.OnMouseClick( e );
        }
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( this.enabledPalette != null )
                {
                    this.enabledPalette.Dispose();
                }
                if ( this.disabledPalette != null )
                {
                    this.disabledPalette.Dispose();
                }
                if ( this.colorBrightBmp != null )
                {
                    this.colorBrightBmp.Dispose();
                }
                if ( this.colorSatBmp != null )
                {
                    this.colorSatBmp.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown( MouseEventArgs e )
        {
            // Dragging picks colors only between a mouse down and the next mouse up on this
            // control.
            pickerOnPalette = true;
            PickColor( e.Location );
            base.OnMouseDown( e );
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove( MouseEventArgs e )
        {
            if ( pickerOnPalette )
            {
                PickColor( e.Location );
            }
            base.OnMouseMove( e );
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseUp( MouseEventArgs e )
        {
            pickerOnPalette = false;
            base.OnMouseUp( e );
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint( PaintEventArgs e )
        {
            // Without a cached palette (no palette bitmap or an empty client area) only the base painting runs and no
            // marker is drawn.
            if ( enabledPalette != null )
            {
                if ( Enabled )
                {
                    e.Graphics.DrawImageUnscaled( enabledPalette, Point.Empty );
                }
                else
                {
                    if ( disabledPalette != null )
                    {
                        e.Graphics.DrawImageUnscaled( disabledPalette, Point.Empty );
                    }
                }

                // A new pen and shadow pen are created on every paint and disposed at the end of
                // this block.
                Pen pen = new Pen( PickerColor, pWidth );
                Pen shadow = new Pen( PickerShadowColor, pWidth );
                switch ( PickerType )
                {
                    case PickerTypes.Circle:
                        if ( pickerShadowed )
                        {
                            // The shadow is the same ellipse moved one pixel right and down, drawn
                            // first so the marker sits on top of it. Radius 10 at (50,50) gives a
                            // shadow box at (46,46) and the marker box at (45,45), both 10x10.
                            e.Graphics.DrawEllipse( shadow, new Rectangle( new Point( pickedLocation.X - pickerRaduis / 2 + 1, pickedLocation.Y - pickerRaduis / 2 + 1 ), new Size( pickerRaduis, pickerRaduis ) ) );
                        }
                        e.Graphics.DrawEllipse( pen, new Rectangle( new Point( pickedLocation.X - pickerRaduis / 2, pickedLocation.Y - pickerRaduis / 2 ), new Size( pickerRaduis, pickerRaduis ) ) );
                        break;
                    case PickerTypes.Line:
                        if ( pickerShadowed )
                        {
                            // The line marker is a full-height vertical line at the picked X. It
                            // suits one-row palettes such as the 100x20 gradients.
                            e.Graphics.DrawLine( shadow, new Point( pickedLocation.X + 1, 0 ), new Point( pickedLocation.X + 1, ClientRectangle.Height ) );
                        }
                        e.Graphics.DrawLine( pen, new Point( pickedLocation.X, 0 ), new Point( pickedLocation.X, ClientRectangle.Height ) );
                        break;
                }
                pen.Dispose();
                shadow.Dispose();
            }
            else
            {
                base.OnPaint( e );
            }
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
        /// </summary>
        /// <param name="e"><see cref="EventArgs"/> object that contains the event data.</param>
        protected override void OnResize( EventArgs e )
        {
            // The cached palettes are the size of the client area, so they must be rebuilt
            // whenever the control is resized.
            RePaint();
            base.OnResize( e );
        }
        /// <summary>
        /// Pick the color at the specified location.
        /// </summary>
        /// <param name="pickLocation">The location of the pick.</param>
        /// <returns>The picked color. If no color has been picked it returns <see cref="Color.Empty"/>.</returns>
        public Color PickColor( Point pickLocation )
        {
            // Picking is skipped during designer initialization and when there is no palette; in
            // those cases the location is left unchanged and Color.Empty is returned.
            if ( enabledPalette != null && !inInit )
            {
                // The point is clamped to 0..Width-1 and 0..Height-1, so GetPixel never reads
                // outside the cached bitmap, which is the same size as the client area.
                if ( pickLocation.X < 0 )
                {
                    pickLocation.X = 0;
                }
                if ( pickLocation.X > ClientRectangle.Width - 1 )
                {
                    pickLocation.X = ClientRectangle.Width - 1;
                }

                if ( pickLocation.Y < 0 )
                {
                    pickLocation.Y = 0;
                }
                if ( pickLocation.Y > ClientRectangle.Height - 1 )
                {
                    pickLocation.Y = ClientRectangle.Height - 1;
                }

                Color oldColor = pickedColor;
                // The color is read from the stretched enabled palette, not from the source
                // bitmap, so it matches what is drawn at that pixel.
                pickedColor = enabledPalette.GetPixel( pickLocation.X, pickLocation.Y );
                if ( oldColor != pickedColor )
                {
                    // The color event fires before the location is stored, so handlers still see
                    // the old PickedLocation.
                    OnPickedColorChanged( this, EventArgs.Empty );
                }

                // When PickedLocation was assigned directly, pickedLocation already holds the
                // unclamped value, so this event fires only if clamping moved the point.
                if ( pickedLocation != pickLocation )
                {
                    pickedLocation = pickLocation;
                    OnPickedLocationChanged( this, EventArgs.Empty );
                }

                Invalidate();

                return pickedColor;
            }

            return Color.Empty;
        }

        private void RePaint()
        {
            Memory.DisposeObject( enabledPalette );
            Memory.DisposeObject( disabledPalette );

            // The source palette is tiled with flipping and stretched to the client size with
            // nearest-neighbour sampling, so picked pixels keep exact palette colors and are not
            // blended.
            if ( PaletteBitmap != null && ClientRectangle.Width > 0 && ClientRectangle.Height > 0 )
            {
                enabledPalette = new Bitmap( ClientRectangle.Width, ClientRectangle.Height );
                using ( Graphics graph = Graphics.FromImage( enabledPalette ) )
                {
                    graph.InterpolationMode = InterpolationMode.NearestNeighbor;
                    ImageAttributes attr = new ImageAttributes();
                    attr.SetWrapMode( WrapMode.TileFlipXY );
                    graph.DrawImage( PaletteBitmap, ClientRectangle, 0, 0, PaletteBitmap.Width, PaletteBitmap.Height, GraphicsUnit.Pixel, attr );
                }
                // The disabled look is an embossed copy of the enabled palette, made once per
                // rebuild rather than on every paint.
                disabledPalette = enabledPalette.Clone() as Bitmap;
                ImagingHelpers.ApplyEmboss( disabledPalette, 1, .75f, 0.5f, false, new Rectangle( 0, 0, disabledPalette.Width, disabledPalette.Height ) );
            }
            else
            {
                enabledPalette = null;
                disabledPalette = null;
            }

            Invalidate();
        }
        private void OnPickedColorChanged( object sender, EventArgs e )
        {
            if ( PickedColorChanged != null )
            {
                PickedColorChanged( sender, e );
            }
        }
        private void OnPickedLocationChanged( object sender, EventArgs e )
        {
            if ( PickedLocationChanged != null )
            {
                PickedLocationChanged( sender, e );
            }
        }
        /// <summary>
        /// Sets the default size.
        /// </summary>
        public void SetDefaultSize()
        {
            Size = PaletteBitmap.Size;
        }

        /// <summary>
        /// Signals the object that initialization is starting.
        /// </summary>
        public void BeginInit()
        {
            inInit = true;
        }
        /// <summary>
        /// Signals the object that initialization is complete.
        /// </summary>
        public void EndInit()
        {
            // Initialization ends before picking, so the location restored by the designer is
            // applied here.
            inInit = false;
            PickColor( pickedLocation );
        }

        #endregion Methods 
    }
}
