/*
 * A skinned control that shows a bitmap scaled into a picture area, with an optional caption below
 * it. The caller's Image is never drawn directly. InitImageBitmap renders it through
 * ThumbnailCreator into the private _WrappedImage, sized to PictureRectangle, and OnPaint draws
 * that copy. Properties that affect size, fit, alignment, background or caption re-run
 * InitImageBitmap. When set to inherit, the skin path and base colour fall back to the host
 * SkinnedForm's PictureBox design.
 */
using Dranefen.Thumbnails;
using System;
using System.Windows.Forms;
using System.Drawing;
using Dranefen.General;
using System.ComponentModel;

namespace Dranefen.GUI
{
    [ToolboxItem(true)]
    public sealed class PictureBox : BaseControl
    {
        public enum ImageBackgroundOptions
        {
            Transparent,
            Default
        }

        /// <summary>
        /// InitImageBitmap converts these members to ThumbnailFitTypes by name, so each name must
        /// also exist there.
        /// </summary>
        public enum ImageFitTypes
        {
            StretchToFit,
            FitWithoutStretch,
            ProportionalFit,
            NoResize
        }

        private string _SkinPath = "Skin_Data_PictureBox";
        /// <summary>
        /// Caption area. Its height is kept at least Font.Height, and the TextBoxSize setter makes
        /// its width equal to the picture width.
        /// </summary>
        private Size _TextBoxSize;
        private Bitmap _Image = null;
        private ImageFitTypes _ImageFitType = ImageFitTypes.FitWithoutStretch;
        private int _SeparatorHeight = 10;
        private HorizontalAlignmentTypes _PictureHorizontalAlignment = HorizontalAlignmentTypes.Center;
        private VerticalAlignmentTypes _PictureVerticalAlignment = VerticalAlignmentTypes.Center;
        /// <summary>
        /// A rendered copy of _Image at the picture area's size, owned and disposed by this
        /// control.
        /// </summary>
        private Bitmap _WrappedImage = null;
        private ImageBackgroundOptions _ImageBackground = ImageBackgroundOptions.Default;

        public PictureBox()
        {
            ShowText = false;
        }
        /// <summary>
        /// With SkinType.Inherit on a SkinnedForm, a non-empty PictureBox path from the form's
        /// design is used. Otherwise the built-in Skin_Data_PictureBox name applies.
        /// </summary>
        protected override string DefaultSkinPath
        {
            get
            {
                if ((SkinType == SkinType.Inherit)
                    && (FindForm() is SkinnedForm))
                {
                    SkinnedForm _parent;
                    _parent = (SkinnedForm)FindForm();

                    if (!string.IsNullOrEmpty(_parent.SkinDesign.PictureBox.Path))
                        return _parent.SkinDesign.PictureBox.Path;
                }

                return _SkinPath;
            }
        }

        /// <summary>
        /// Uses the same inheritance rule, where Color.Empty means the form sets no colour.
        /// </summary>
        protected override Color DefaultBaseColor
        {
            get
            {
                if ((BaseColorType == SkinType.Inherit)
                    && (FindForm() is SkinnedForm))
                {
                    SkinnedForm _parent;
                    _parent = (SkinnedForm)FindForm();

                    if (_parent.SkinDesign.PictureBox.BaseColor != Color.Empty)
                        return _parent.SkinDesign.PictureBox.BaseColor;
                }
                return base.DefaultBaseColor;
            }
        }

        /// <summary>
        /// Overridden only to declare the default value for the designer.
        /// </summary>
        [DefaultValue("Skin_Data_PictureBox")]
        public override string SkinPath
        {
            get
            {
                return base.SkinPath;
            }
            set
            {
                base.SkinPath = value;
            }
        }
        public Bitmap Image
        {
            get { return _Image; }
            set
            {
                _Image = value;
                InitImageBitmap();
                Invalidate();
            }
        }

        public ImageFitTypes PictureWrap
        {
            get { return _ImageFitType; }
            set
            {
                _ImageFitType = value;
                InitImageBitmap();
                Invalidate();
            }
        }

        public int SeparatorHeight
        {
            get { return _SeparatorHeight; }
            set
            {
                _SeparatorHeight = value;
                Invalidate();
            }
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            // Raises the caption height to the font height if it is smaller, then re-renders,
            // because non-empty text shrinks the picture area.
            set
            {
                Size _previousTextSize;

                base.Text = value;
                _previousTextSize = TextBoxSize;

                if (Font.Height > _previousTextSize.Height)
                    _TextBoxSize.Height = Font.Height;

                InitImageBitmap();
                Invalidate();
            }
        }

        public Size TextBoxSize
        {
            get { return _TextBoxSize; }
            // Width is always forced to the picture width, and height is raised to at least
            // Font.Height.
            set
            {
                Rectangle _pictureRect;

                _pictureRect = PictureRectangle;

                if (Font.Height > value.Height)
                    value.Height = Font.Height;

                value.Width = _pictureRect.Width;
                _TextBoxSize = value;

                InitImageBitmap();
                Invalidate();
            }
        }

        /// <summary>
        /// The whole client area, minus the separator and caption height when Text is non-empty.
        /// Example: a 200x150 client with SeparatorHeight 10 and a caption height of 20 gives a
        /// 200x120 picture at the client origin. OnPaint then places the caption at y 130, so it
        /// ends at 150.
        /// </summary>
        public Rectangle PictureRectangle
        {
            get
            {
                Rectangle rtn = new Rectangle();

                int y = 0;

                if (!string.IsNullOrEmpty(Text))
                    y = SeparatorHeight + TextBoxSize.Height;

                rtn.Size = new Size(ClientRectangle.Width, ClientRectangle.Height - y);
                rtn.Location = ClientRectangle.Location;

                return rtn;
            }
        }

        public HorizontalAlignmentTypes PictureHorizontalAlignment
        {
            get { return _PictureHorizontalAlignment; }
            set
            {
                _PictureHorizontalAlignment = value;
                InitImageBitmap();
                Invalidate();
            }
        }

        public VerticalAlignmentTypes PictureVerticalAlignment
        {
            get { return _PictureVerticalAlignment; }
            set
            {
                _PictureVerticalAlignment = value;
                InitImageBitmap();
                Invalidate();
            }
        }

        [DefaultValue(ImageBackgroundOptions.Default)]
        public ImageBackgroundOptions ImageBackground
        {
            get { return _ImageBackground; }
            set
            {
                _ImageBackground = value;
                InitImageBitmap();
            }
        }

        /// <summary>
        /// Image is tested as well as _WrappedImage because clearing Image leaves the field
        /// assigned after InitImageBitmap passes it to Memory.DisposeObject. Exceptions from
        /// DrawImage are caught and ignored.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            Rectangle _rect = PictureRectangle;

            if (!string.IsNullOrEmpty(Text))
            {
                DrawText(pevent, new Rectangle(new Point(_rect.X, (_rect.Y + _rect.Height + SeparatorHeight)), TextBoxSize));
            }

            if (Image != null && _WrappedImage != null)
            {
                try
                {
                    // Drawn at the client origin, which is also where PictureRectangle starts.
                    pevent.Graphics.DrawImage(_WrappedImage, new Point());
                }
                catch
                {
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Reassigning the size to itself runs the setter again, so the caption width follows
            // the new client width.
            TextBoxSize = _TextBoxSize;
            InitImageBitmap();
        }

        /// <summary>
        /// Does nothing when the area has zero width or height. The fit type is mapped by name,
        /// alignments are copied, and the background brush is either transparent or the skin
        /// colour. The old render is released before the new one replaces it, and the brush is
        /// released afterwards. If any step fails, a bitmap of the area's size filled with red is
        /// used instead. When Image is null, the current render is released.
        /// </summary>
        private void InitImageBitmap()
        {
            if (Image != null)
            {
                ThumbnailAttributes ta;
                Rectangle rtn = PictureRectangle;

                try
                {
                    if (rtn.Width > 0 && rtn.Height > 0)
                    {
                        ta = new ThumbnailAttributes();
                        ta.FitType = (ThumbnailFitTypes)Enum.Parse(typeof(ThumbnailFitTypes), PictureWrap.ToString());
                        ta.HorizontalAlignment = _PictureHorizontalAlignment;
                        ta.VerticalAlignment = _PictureVerticalAlignment;
                        ta.Size = rtn.Size;

                        if (ImageBackground == ImageBackgroundOptions.Transparent)
                        {
                            ta.BackgroundBrush = new SolidBrush(Color.Transparent);
                        }
                        else
                        {
                            ta.BackgroundBrush = new SolidBrush(GetPictureBackColor());
                        }

                        Memory.DisposeObject(_WrappedImage);
                        _WrappedImage = ThumbnailCreator.FromImage((Image)Image, ta);
                        Memory.DisposeObject(ta.BackgroundBrush);

                    }
                }
                catch
                {
                    _WrappedImage = new Bitmap(rtn.Width, rtn.Height);

                    using (Graphics gr = Graphics.FromImage(_WrappedImage))
                    {
                        gr.FillRectangle(Brushes.Red, rtn);
                    }
                }
            }
            else
            {
                Memory.DisposeObject(_WrappedImage);
            }
        }

        /// <summary>
        /// Samples pixel (1,1) of the skin's centre bitmap for the current enabled state, so the
        /// space around a fitted image takes the skin's colour. Falls back to BackColor when that
        /// bitmap is null.
        /// </summary>
        public Color GetPictureBackColor()
        {
            if (this.Enabled)
            {
                if (CurrentStructure.Normal.Center != null)
                {
                    return CurrentStructure.Normal.Center.GetPixel(1, 1);
                }
            }
            else
            {
                if (CurrentStructure.Disabled.Center != null)
                {
                    return CurrentStructure.Disabled.Center.GetPixel(1, 1);
                }
            }
            return this.BackColor;
        }
        /// <summary>
        /// The caller's Image is dropped without being disposed, while the control's own render is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _Image = null;

                if (_WrappedImage != null)
                    _WrappedImage.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
