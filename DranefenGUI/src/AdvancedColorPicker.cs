/*
 * A WinForms control that keeps one current color in sync across a saturation/value palette, a hue
 * strip, RGB and alpha boxes, HSV boxes and a hex text box. Each input's handler builds a new
 * color and passes it to SelectColor, which recomputes the cached h, s and v, repaints the preview
 * and raises SelectedColorChanged; the handler then refreshes the other inputs. The refresh
 * methods set blockEvents while writing to controls, so the change events those writes raise
 * return early instead of looping back. The Color property also records originalColor, which the
 * preview shows beside the current color.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.Imaging;
using Dranefen.GUI;
using Dranefen.General;

namespace Dranefen.GUI
{
    [DefaultEvent("SelectedColorChanged")]
    public partial class AdvancedColorPicker : UserControl
    {
        #region Private Variables
        Bitmap colorPickerPalette = new Bitmap(1, 1);
        TextureBrush TransparentBackground;
        Color color = Color.Empty;
        Color originalColor = Color.Empty;
        /// <summary>
        /// Set while code writes to input controls; every change handler returns early while it is
        /// true.
        /// </summary>
        bool blockEvents;
        /// <summary>
        /// Cached hue in degrees, with saturation and value in the range 0 to 1, filled by
        /// UpdateHue from color.
        /// </summary>
        double h;
        double s;
        double v;
        EventHandler SelectedColorChangedEvent;
        bool allowTransparency = true;
        #endregion

        #region Constructor
        public AdvancedColorPicker()
        {
            InitializeComponent();
            TransparentBackground = new TextureBrush(Skin.Skin.TransparentField);
        }
        #endregion

        #region Public Properties
        public Color Color
        {
            get { return this.color; }
            // Setting a new color also resets originalColor, so the preview's right half and the
            // restore-on-click target follow this value.
            set { 
                if (color != value) {
                    originalColor = value;
                    if(allowTransparency)
                        color = value;
                    else
                        color = Color.FromArgb(255, value);
                    drawPreview.Invalidate();
                    UpdateHue();
                    UpdateAll();
                    UpdatePalette();
                    OnSelectedColorChanged(this, EventArgs.Empty);
                }
            }
        }

        [DefaultValue(true)]
        public bool AllowColorTransparency
        {
            get { return this.allowTransparency; }
            set
            {
                if (this.allowTransparency != value)
                {
                    // This runs while allowTransparency is still true; if the box was not already
                    // 255, RedChanged rebuilds color as opaque.
                    if (value == false)
                        nuTransparency.Value = 255;
                    labelTransparency.Visible = nuTransparency.Visible = value;
                    this.allowTransparency = value;
                }
            }
        }
        #endregion

        #region Private Methods
        void UpdateAll()
        {
            if (blockEvents) return;
            UpdateNumericAndCrossHair();
            UpdateStringText();
            UpdateSliders();
            SelectColorfromcrossHair();
        }

        void UpdateSliders() { UpdateSliders(true); }
        /// <summary>
        /// The palette handler passes false so that a palette pick does not overwrite the hue box
        /// with a hue recomputed from the picked color.
        /// </summary>
        void UpdateSliders(bool includeHue)
        {
            blockEvents = true;
            if (includeHue) nuHue.Value = (int)Math.Round(h);
            nuSaturation.Value = (int)Math.Round(s * 100);
            nuValue.Value = (int)Math.Round(v * 100);
            blockEvents = false;
        }

        void UpdateNumericAndCrossHair()
        {
            blockEvents = true;
            nuRed.Value = (int)color.R;
            nuGreen.Value = (int)color.G;
            nuBlue.Value = (int)color.B;
            nuTransparency.Value = (int)color.A;
            blockEvents = false;
        }

        void UpdateStringText()
        {
            blockEvents = true;
            txtName.Text = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", color.A, color.R, color.G, color.B);
            blockEvents = false;
        }

        void SelectColorfromcrossHair()
        {
            blockEvents = true;
            // Maps the boxes to picker positions: hue 180 gives 180/360*255 = 127.5, which rounds
            // to 128 on the hue strip. Value is inverted, so 100% gives y = 0 at the top of the
            // palette and 0% gives y = 255.
            int r = (int)Math.Round(((int)nuHue.Value / (decimal)360) * 255);
            int g = (int)Math.Round((float)nuSaturation.Value / 100f * 255f);
            int b = (int)Math.Round((1f - (float)nuValue.Value / 100f) * 255f);
            colorSelectionPalette.PickColor(new Point(g, b));
            hueSelection.PickColor(new Point(r, 0));
            blockEvents = false;
        }

        void UpdateHue()
        {
            ImagingHelpers.ColortoHSV(color, ref h, ref s, ref v);
            // The hue box's maximum is 359, and a larger hue would be rejected when UpdateSliders
            // writes it, so it wraps to 0 here.
            if (h > 359)
                h = 0;
        }

        /// <summary>
        /// Changes only the current color and leaves originalColor alone, so the preview keeps
        /// showing the starting color.
        /// </summary>
        void SelectColor(Color c)
        {
            color = c;
            drawPreview.Invalidate();         
            UpdateHue();
            OnSelectedColorChanged(this, EventArgs.Empty);
        }

        void UpdatePalette()
        {
            // The previous bitmap is disposed before a new one replaces it as the palette image.
            Memory.DisposeObject(colorPickerPalette);
            Color tempColor = ImagingHelpers.HSVtoColor(h, 1f, 1f);
            colorPickerPalette = new Bitmap(colorSelectionPalette.Width, colorSelectionPalette.Height);
            using (Graphics g = Graphics.FromImage(colorPickerPalette))
            {
                g.CompositingQuality = CompositingQuality.AssumeLinear;
                LinearGradientBrush blackGrad = new LinearGradientBrush(new Rectangle(0, 0, 255, 255), Color.Transparent, Color.Black, LinearGradientMode.Vertical);
                LinearGradientBrush hueGrad = new LinearGradientBrush(new Rectangle(0, 0, 255, 255), Color.Transparent, tempColor, LinearGradientMode.Horizontal);
                // Layers white, then a horizontal fade to the pure hue (saturation along x), then
                // a vertical fade to black (value along y).
                g.FillRectangle(Brushes.White, colorSelectionPalette.ClientRectangle);
                g.FillRectangle(hueGrad, colorSelectionPalette.ClientRectangle);
                g.FillRectangle(blackGrad, colorSelectionPalette.ClientRectangle);
                blackGrad.Dispose();
                hueGrad.Dispose();
            }
            colorSelectionPalette.CustomPalette = colorPickerPalette;
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Handles the red, green, blue and alpha boxes.
        /// </summary>
        void RedChanged(object sender, EventArgs e)
        {
            if (blockEvents) return;
            SelectColor(Color.FromArgb((int)nuTransparency.Value, (int)nuRed.Value, (int)nuGreen.Value, (int)nuBlue.Value));

            UpdateSliders();
            SelectColorfromcrossHair();
            UpdateStringText();
            // A change to alpha alone leaves the hue the same, so the palette is not redrawn.
            if (sender == nuTransparency)
                return;
            UpdatePalette();
        }

        void SlidersChanged(object sender, EventArgs e)
        {
            if (blockEvents)
                return;

            Color c = Color.FromArgb((int)(byte)nuTransparency.Value, ImagingHelpers.HSVtoColor((float)nuHue.Value, (float)nuSaturation.Value / 100, (float)nuValue.Value / 100));

            SelectColor(c);
            SelectColorfromcrossHair();
            UpdateNumericAndCrossHair();
            UpdateStringText();

            // Only a hue change alters the palette background; saturation and value only move the
            // crosshair.
            if (sender == nuHue)
                UpdatePalette();
        }
        #endregion

        #region Event Handler

        public event EventHandler SelectedColorChanged
        {
            add { SelectedColorChangedEvent += value; }
            remove { SelectedColorChangedEvent -= value; }
        }

        void OnSelectedColorChanged(object sender, EventArgs e)
        {
            if (SelectedColorChangedEvent != null)
                SelectedColorChangedEvent(sender, e);
        }
        #endregion
    }
}
