/*
 * Shows a skinned horizontal progress bar for a value from 0 to 100. Setting Value either jumps to
 * the target or starts a timer that eases a separate displayed value toward it, repainting on each
 * tick. OnPaint scales a progress image to the displayed or target percentage and draws an
 * optional marker image at the fill's end. ReadTypeData loads the progress and marker images from
 * skin XML and then forces a base-color pass. The Text shown on the bar is built from ValueFormat,
 * with a fallback to the last format that formatted without error.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using Dranefen.General;

namespace Dranefen.GUI
{
    [DefaultEvent("ValueChanged")]
    [ToolboxItem(true)]
    public sealed class ProgressBar : BaseControl
    {
        public ProgressBar()
        {
            this.ShowText = false;
            this.TabStop = false;

            // Setting the SynchronizingObject makes the Elapsed handler run on the control's UI
            // thread, so it can safely change displayedValue and call Invalidate.
            this.tweenTimer.SynchronizingObject = this;
            this.tweenTimer.Elapsed += delegate(Object sender, ElapsedEventArgs args)
            {
                int now = System.Environment.TickCount;

                // This is the fraction of EffectTime that has passed since the tween started. For
                // example, with EffectTime 500 and 250 ms elapsed, progress is 0.5. It is clamped
                // to 1 so a late tick cannot overshoot.
                float progress = (now - this.effectStartTick) / (float) this.effectTime;

                if (progress > 1)
                {
                    progress = 1;
                }

                // The eased fraction interpolates from the value shown when the tween began toward
                // the target. For example, with a start of 30, a target of 80 and an eased value
                // of 0.5, the result is 55. The cast to int truncates.
                this.displayedValue = (int) (Tween.Ease(this.TweenType, progress, this.TweenForce) * (this.currentValue - this.effectStartValue) + this.effectStartValue);

                // The timer stops only once the truncated result equals the target exactly, so the
                // last tick must land on currentValue.
                if (this.displayedValue == this.currentValue)
                {
                    this.tweenTimer.Stop();
                }

                // This handler is marshalled to the UI thread through the timer's SynchronizingObject.
                this.Invalidate();
            };
        }

        private string defaultSkinPath = "Skin_Data_ProgressBar";

        protected override string DefaultSkinPath
        {
            get
            {
                // An Inherit skin takes its path from the hosting SkinnedForm's ProgressBar entry
                // when that entry is non-empty. Otherwise the built-in default path is used.
                if (this.SkinType == SkinType.Inherit && this.FindForm() is SkinnedForm)
                {
                    var form = (SkinnedForm) this.FindForm();

                    if (!String.IsNullOrEmpty(form.SkinDesign.ProgressBar.Path))
                    {
                        return form.SkinDesign.ProgressBar.Path;
                    }
                }

                return this.defaultSkinPath;
            }
        }

        protected override Color DefaultBaseColor
        {
            get
            {
                // With an Inherit base color, the value comes from the form's skin design Button
                // entry when it is not Color.Empty. Otherwise the base class default is used.
                if (this.BaseColorType == SkinType.Inherit && this.FindForm() is SkinnedForm)
                {
                    var form = (SkinnedForm) this.FindForm();

                    if (form.SkinDesign.Button.BaseColor != Color.Empty)
                    {
                        return form.SkinDesign.Button.BaseColor;
                    }
                }

                return base.DefaultBaseColor;
            }
        }

        [DefaultValue("Skin_Data_ProgressBar")]
        public override string SkinPath
        {
            get { return base.SkinPath; }
            set
            {
                base.SkinPath = value;
            }
        }

        /// <summary>
        /// This is the animated value actually painted. It lags currentValue while a tween runs and
        /// is a float so easing steps are kept between ticks.
        /// </summary>
        private float displayedValue;
        private int effectStartTick;
        private float effectStartValue;
        private TextureWrapMode progressWrap = TextureWrapMode.Stretch;

        public TextureWrapMode ProgressWrap
        {
            get { return this.progressWrap; }
            set { this.progressWrap = value; }
        }

        private int currentValue;

        public int Value
        {
            get { return this.currentValue; }
            set
            {
                // Values outside 0 to 100, and repeats of the current value, are ignored without
                // raising ValueChanged.
                if (value != this.currentValue && value >= 0 && value <= 100)
                {
                    // The tween runs only when EffectsEnabled is True and the value increases.
                    // Any other change jumps straight to the new value.
                    bool wait = this.EffectsEnabled == ExpandedBoolean.True && value > this.Value;
                    // The tween starts from the value currently on screen, not the old target. A
                    // change made mid-animation therefore continues smoothly from where the bar
                    // is.
                    this.effectStartValue = this.displayedValue;
                    this.currentValue = value;
                    this.effectStartTick = System.Environment.TickCount;

                    if (wait)
                    {
                        this.tweenTimer.Start();
                    }
                    else
                    {
                        this.displayedValue = value;
                        this.Invalidate();
                    }

                    // The event fires as soon as the target changes, before any tween has
                    // finished.
                    this.OnValueChanged(this, EventArgs.Empty);
                }
            }
        }

        private string valueFormat = "[%1|%1] %2";

        public string ValueFormat
        {
            get { return this.valueFormat; }
            set
            {
                this.valueFormat = value;
                this.Invalidate();
            }
        }

        private string lastValidValueFormat = "[%1|%1] %2";

        public override string Text
        {
            get
            {
                try
                {
                    // Argument 0 is the target value as a string and argument 1 is the rounded
                    // displayed value. A format that String.Format accepts is remembered as the
                    // last valid one.
                    string text = String.Format(this.ValueFormat, this.Value.ToString(), Math.Round(this.displayedValue));
                    this.lastValidValueFormat = this.ValueFormat;

                    return text;
                }
                catch
                {
                    // After a format error, ValueFormat is reset to the last format that worked.
                    // This also invalidates the control, and the text is rebuilt with that format.
                    this.ValueFormat = this.lastValidValueFormat;

                    return String.Format(this.ValueFormat, this.Value.ToString(), Math.Round(this.displayedValue));
                }
            }
        }

        private int tweenForce = 4;

        [DefaultValue(4)]
        public int TweenForce
        {
            get { return this.tweenForce; }
            set
            {
                // Values below 1 are ignored, so the easing force is always at least 1.
                if (value >= 1)
                {
                    this.tweenForce = value;
                }
            }
        }

        private int effectTime = 500;

        [DefaultValue(500)]
        public int EffectTime
        {
            get { return this.effectTime; }
            set
            {
                // EffectTime must stay positive because the tween divides by it. Zero or negative
                // values are ignored.
                if (value > 0)
                {
                    this.effectTime = value;
                }
            }
        }

        private Tween.TweenType tweenType = Tween.TweenType.OutQuad;

        public Tween.TweenType TweenType
        {
            get { return this.tweenType; }
            set { this.tweenType = value; }
        }

        private bool useMarkerBaseColor;

        [Browsable(false)]
        public bool UseMarkerBaseColor
        {
            get { return this.useMarkerBaseColor; }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Only the height follows the auto size. The width stays whatever the layout gives.
            System.Drawing.Size autoSize = this.GetAutoSize();

            Size newSize = new Size(this.Width, autoSize.Height);

            // Setting Size fires OnResize again. This comparison ends that recursion once the
            // height matches.
            if (this.Size != newSize)
            {
                this.Size = newSize;
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

            Rectangle bounds = this.ClientRectangle;

            // The animated displayed value is painted only when EffectsEnabled is True and the
            // control is enabled. Every other case paints the target value directly.
            if (this.EffectsEnabled == ExpandedBoolean.True)
            {
                if (this.Enabled)
                {
                    bounds.Width = (int) (bounds.Width * (this.displayedValue / 100f));
                }
                else
                {
                    bounds.Width = (int) (bounds.Width * (this.currentValue / 100f));
                }
            }
            else
            {
                bounds.Width = (int) (bounds.Width * (this.currentValue / 100f));
            }

            ImageAttributes attributes = new ImageAttributes();
            // TileFlipXY is the usual GDI+ setting that keeps scaled images from blending their
            // edges with transparent pixels outside the source.
            attributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);

            Bitmap progressImage, markerImage;

            if (this.Enabled)
            {
                progressImage = this.progressImages.Normal;
                markerImage = this.markerImages.Normal;
            }
            else
            {
                progressImage = this.progressImages.Disabled;
                markerImage = this.markerImages.Disabled;
            }

            if (markerImage != null)
            {
                // The marker's width comes out of the fill, so the fill plus the marker span the
                // scaled width. For example, 80 minus a 10-pixel marker gives a 70-pixel fill with
                // the marker at 70 to 80.
                bounds.Width -= markerImage.Width;
            }

            // Stretch scales one copy of the image to the fill rectangle. Any other wrap mode uses
            // a TextureBrush, which tiles the image at its natural size.
            if (this.progressWrap == TextureWrapMode.Stretch)
            {
                // When UseMarkerBaseColor is set, the recolored Base layer is drawn first and the
                // state image is painted over it.
                if (this.UseMarkerBaseColor)
                {
                    pevent.Graphics.DrawImage(this.progressImages.Base, bounds, 0, 0, this.progressImages.Base.Width, this.progressImages.Base.Height,
                        GraphicsUnit.Pixel, attributes);
                }

                pevent.Graphics.DrawImage(progressImage, bounds, 0, 0, progressImage.Width, progressImage.Height, GraphicsUnit.Pixel, attributes);
            }
            else
            {
                if (this.UseMarkerBaseColor)
                {
                    using (TextureBrush brush = new TextureBrush(this.progressImages.Base))
                    {
                        pevent.Graphics.FillRectangle(brush, bounds);
                    }
                }

                using (TextureBrush brush = new TextureBrush(progressImage))
                {
                    pevent.Graphics.FillRectangle(brush, bounds);
                }
            }

            if (markerImage != null)
            {
                int markerX;

                // At low values the fill width can become negative after the marker is subtracted.
                // The marker is then pinned to the left edge.
                if (bounds.Width > 0)
                {
                    markerX = bounds.Width;
                }
                else
                {
                    markerX = 0;
                }

                if (this.UseMarkerBaseColor)
                {
                    pevent.Graphics.DrawImage(this.markerImages.Base, new Rectangle(new Point(markerX, bounds.Y),
                            new Size(this.markerImages.Base.Width, bounds.Height)), 0, 0, this.markerImages.Base.Width, this.markerImages.Base.Height,
                        GraphicsUnit.Pixel, attributes);
                }

                pevent.Graphics.DrawImage(markerImage,
                    new Rectangle(new Point(markerX, bounds.Y), new Size(markerImage.Width, bounds.Height)), 0, 0, markerImage.Width,
                    markerImage.Height, GraphicsUnit.Pixel, attributes);
            }

            attributes.Dispose();

            // Text is drawn last so it appears on top of the fill and the marker.
            this.DrawText(pevent);
        }

        /// <summary>
        /// These empty overrides replace the base class handlers without calling them, so focus and
        /// hover do nothing on this control.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
        }

        protected override void OnLostFocus(EventArgs e)
        {
        }

        protected override void OnMouseEnter(EventArgs e)
        {
        }

        protected override void OnMouseLeave(EventArgs e)
        {
        }

        protected override void ReadTypeData(XmlNode typeData)
        {
            string name = null;

            // Each child element of the type data is examined in order. Both continue and break in
            // the switch move on to the next sibling.
            for (XmlNode node = typeData.FirstChild; node != null; node = node.NextSibling)
            {
                name = node.Name;

                switch (name)
                {
                    case "UseMarkerBaseColor":
                        // Only the exact, case-sensitive text "true" enables the marker base
                        // color. Anything else disables it.
                        this.useMarkerBaseColor = node.InnerText == "true";
                        continue;
                    case "ProgressData":
                        XmlAttributeCollection attributes = node.Attributes;
                        foreach (XmlAttribute attribute in attributes)
                        {
                            switch (attribute.Name)
                            {
                                case "wrap":
                                    // The wrap attribute is read before the images and may
                                    // overwrite progressWrap, including a value set through the
                                    // ProgressWrap property.
                                    this.ReadWrapMode(ref this.progressWrap, attribute.Value);
                                    break;
                            }
                        }

                        this.ReadSolidImageData(node, this.progressImages);

                        continue;
                    case "MarkerData":
                        this.ReadSolidImageData(node, this.markerImages);
                        break;
                }
            }

            // This is forced because new images were just loaded and their Base layers must be
            // recolored even if BaseColor has not changed.
            this.ApplyBaseColor(true);
        }

        public override void SetEffectFPS(byte fps)
        {
            base.SetEffectFPS(fps);
            // The tween timer is kept at the same interval as the base effect timer, so tween
            // frames follow the configured FPS.
            this.tweenTimer.Interval = this.EffectTimer.Interval;
        }

        private SolidImageStructure progressImages = new SolidImageStructure();
        private SolidImageStructure markerImages = new SolidImageStructure();

        protected override void Dispose(bool disposing)
        {
            // Both image structures are released whatever the value of disposing.
            if (this.progressImages != null)
            {
                this.progressImages.Dispose();
            }

            if (this.markerImages != null)
            {
                this.markerImages.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void ApplyBaseColor(bool force)
        {
            // Recoloring runs when the color differs from the one last applied, or when forced.
            // Each Base image is recolored only if its Normal image is loaded.
            if (this.BaseColor != this.CurrentlyLoadedBaseColor || force)
            {
                if (this.progressImages.Normal != null)
                {
                    this.ApplyColorToBase(this.progressImages.Base, this.BaseColor);
                }

                if (this.markerImages.Normal != null)
                {
                    this.ApplyColorToBase(this.markerImages.Base, this.BaseColor);
                }
            }
            // This is passed false so the base class applies its own check rather than being
            // forced again.
            base.ApplyBaseColor(false);
        }

        private System.Timers.Timer tweenTimer = new System.Timers.Timer();

        public delegate void ValueChangedHandler(object sender, EventArgs e);

        private event ValueChangedHandler valueChanged;

        public event ValueChangedHandler ValueChanged
        {
            add
            {
                // This lock-free add swaps in the combined delegate with CompareExchange and
                // retries if another thread changed the field between the read and the swap.
                ValueChangedHandler current = this.valueChanged;
                ValueChangedHandler expected;

                do
                {
                    expected = current;
                    ValueChangedHandler combined = (ValueChangedHandler) System.Delegate.Combine((System.Delegate)expected, (System.Delegate)value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, combined, expected);
                }
                while (current != expected);
            }
            remove
            {
                // Removal uses the same compare-and-swap retry loop as add.
                ValueChangedHandler current = this.valueChanged;
                ValueChangedHandler expected;

                do
                {
                    expected = current;
                    ValueChangedHandler combined = (ValueChangedHandler) System.Delegate.Remove((System.Delegate)expected, (System.Delegate)value);
                    current = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, combined, expected);
                }
                while (current != expected);
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            if (this.valueChanged != null)
            {
                this.valueChanged(sender, e);
            }
        }
    }
}
