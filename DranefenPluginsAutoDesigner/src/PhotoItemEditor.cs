/*
 * A WinForms editor control configures a photo layer. It loads a picture from a file path or an
 * in-memory bitmap, shows it as a zoomable preview, and lets the user rotate, flip, pan and zoom
 * to pick the region to keep. LoadItem and the browse, drag-drop and click handlers fill the
 * shared fields and then call LoadImage to rebuild the preview. GenerateItem turns the preview's
 * visible area back into full-image pixels through ratioReal and packages it, with the rotation
 * and flip, as a PhotoItemConfig. Every user change calls InitiateSettingChangedEvent.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Dranefen.Plugins.AutoDesigner
{
    using Dranefen.GUI;
    using Dranefen.GUI.Components;
    using Dranefen.Imaging;
    using Dranefen.PluginsInterface.AutoDesigner;

    using TImagingExtensions = Dranefen.General.Imaging.Extensions;
    using TImagingHelpers = Dranefen.Imaging.ImagingHelpers;
    using TMemory = Dranefen.General.Memory;
    using Panel = System.Windows.Forms.Panel;

    public class PhotoItemEditor : ItemConfigurationEditor
    {
        PhotoItem photoItem;

        /// <summary>
        /// Selected region in pixels of the rotated and flipped full-size image. UpdateVisibleArea
        /// refreshes it from the preview just before GenerateItem uses it.
        /// </summary>
        Rectangle rectSelected = Rectangle.Empty;
        /// <summary>
        /// Size reported by the item's NaturalSize. It is used only to fit the preview box in
        /// UpdatePictureBoxSize.
        /// </summary>
        Size imageSizeLoaded = Size.Empty;

        /// <summary>
        /// Kept at 0, 90, 180 or 270, so ImageRotation can map it back to a RotateType.
        /// </summary>
        int rotationAngle;
        bool flipHorizontal, flipVertical;
        string filePath;
        Bitmap imageLoaded;
        /// <summary>
        /// Full-image pixels per thumbnail pixel, set by LoadImage. It starts at 1:1 until an image
        /// has been loaded.
        /// </summary>
        SizeF ratioReal = new SizeF(1, 1);
        SizeF ratioDisplay;
        Size imageDisplaySize;

        #region Construction

        public PhotoItemEditor()
        {
            InitializeComponent();

            // The zoom box's range matches picPreview's MinimumZoom (0.25) and MaximumZoom (1),
            // and Reset applies the range straight away.
            previewControlsCustomSize.CustomMinimumValue = 0.25F;
            previewControlsCustomSize.CustomMaximumValue = 1F;
            previewControlsCustomSize.Reset();
        }

        #endregion //Construction

        #region Setup

        private bool IsSourceValid()
        {
            // A source counts as valid when no path is set, or when the set path points to an
            // existing file.
            if (!String.IsNullOrEmpty(filePath))
                return File.Exists(filePath);

            return true;
        }

        /// <summary>
        /// Generate a photo item configuration, according to the settings specified in this editor
        /// </summary>
        public override ItemConfiguration GenerateItem()
        {
            // The selection is only recomputed here, so the preview's current pan and zoom are
            // captured at generation time.
            UpdateVisibleArea();

            // An in-memory bitmap takes precedence over the file path.
            if (imageLoaded != null)
                return new PhotoItemConfig(imageLoaded, rectSelected, ImageRotation, ImageFlip);

            return new PhotoItemConfig(filePath, rectSelected, ImageRotation, ImageFlip);
        }

        /// <summary>
        /// Load the layer configuration into this configurator for update/viewing
        /// </summary>
        /// <param name="fromLayer">Layer configuration to load from</param>
        public override void LoadItem(Layer fromLayer)
        {
            base.LoadItem(fromLayer);
            photoItem = fromLayer.Item as PhotoItem;
            PhotoItemConfig pic = fromLayer.Configuration as PhotoItemConfig;

            filePath = pic.SourceFile;
            imageLoaded = pic.Photo;
            rectSelected = pic.SourceRectangle;
            imageSizeLoaded = photoItem.NaturalSize;

            // For an unknown Flip or Rotation value, the default branch keeps the field's previous
            // value.
            switch (pic.Flip)
            {
                case FlipType.None:
                    flipHorizontal = flipVertical = false;
                    break;
                case FlipType.Horizontal:
                    flipHorizontal = true;
                    flipVertical = false;
                    break;
                case FlipType.Vertical:
                    flipHorizontal = false;
                    flipVertical = true;
                    break;
                case FlipType.Both:
                    flipHorizontal = flipVertical = true;
                    break;
                default:
                    break;
            }

            switch (pic.Rotation)
            {
                case RotateType.None:
                    rotationAngle = 0;
                    break;
                case RotateType.Clockwise_90:
                    rotationAngle = 90;
                    break;
                case RotateType.Right_angle:
                    rotationAngle = 180;
                    break;
                case RotateType.CounterClockwise_90:
                    rotationAngle = 270;
                    break;
                default:
                    break;
            }

            // The box must be sized before LoadImage, because LoadImage scales the thumbnail to
            // picPreview's current size.
            UpdatePictureBoxSize();
            LoadImage();
            InitiateSettingChangedEvent();
        }

        private void UpdatePictureBoxSize()
        {
            // Fits the image's longer side to MaximumSize and scales the other side in proportion.
            // For example, 800x600 inside 192x192 gives ratio 800/192 ≈ 4.17 and a box of 192x144.
            Size actionToolSize = picPreview.MaximumSize;
            float ratio = 1F;

            if (imageSizeLoaded.Width > imageSizeLoaded.Height)
                ratio = (float)imageSizeLoaded.Width / actionToolSize.Width;
            else
                ratio = (float)imageSizeLoaded.Height / actionToolSize.Height;

            // set the picture box to the same size as the image - when zoom level is 100%
            picPreview.Size = new Size((int)System.Math.Ceiling(imageSizeLoaded.Width / ratio),
                                       (int)System.Math.Ceiling(imageSizeLoaded.Height / ratio));
            ratioDisplay = new SizeF((float)imageSizeLoaded.Width / actionToolSize.Width,
                                     (float)imageSizeLoaded.Height / actionToolSize.Height);

            // The button column is moved to the box's right edge and the zoom bar under its bottom
            // edge, so both follow the resized preview.
            shiftControls.Left = picPreview.Right;
            shiftControls.Height = picPreview.Height;
            shiftTool.Top = picPreview.Bottom;
            shiftTool.Width = picPreview.Width;
        }

        #endregion //Setup

        #region Properties

        /// <summary>
        /// Should we consider this item as a source?
        /// </summary>
        public override bool IsSettingsNeutral
        {
            // True only when a path is set but no file exists there.
            get { return !IsSourceValid(); }
        }

        #region Actions Properties

        private RotateType ImageRotation
        {
            get
            {
                // An angle outside the four right angles maps to RotateType.None.
                switch (rotationAngle)
                {
                    case 0:
                        return RotateType.None;
                    case 90:
                        return RotateType.Clockwise_90;
                    case 180:
                        return RotateType.Right_angle;
                    case 270:
                        return RotateType.CounterClockwise_90;
                    default:
                        return RotateType.None;
                }
            }
        }

        private FlipType ImageFlip
        {
            get
            {
                if (flipVertical && flipHorizontal)
                    return FlipType.Both;
                else if (flipHorizontal)
                    return FlipType.Horizontal;
                else if (flipVertical)
                    return FlipType.Vertical;
                else
                    return FlipType.None;
            }
        }

        #endregion //Action Properties

        #endregion //Properties

        #region Methods

        /// <summary>
        /// The rotation and flip are applied to a copy of the source. A thumbnail at four times the
        /// preview box size is stored in picPreview, and the full-to-thumbnail scale is recorded in
        /// ratioReal.
        /// </summary>
        private void LoadImage()
        {
            // when there is no image, do not try to load it
            if (String.IsNullOrEmpty(filePath) && imageLoaded == null)
            {
                picPreview.Image = null;
                return;
            }
            // dispose of the previously loaded image, if there was any
            TMemory.DisposeObject(picPreview.Image);

            previewControlsCustomSize.Reset();

            Size imageActualSize = Size.Empty;
            FileStream fileStream = null;
            Bitmap tempImage = null;
            Size imageThumbnailSize = Size.Empty;

            try
            {
                // The stored bitmap is cloned so that RotateFlip and the disposal in finally leave
                // imageLoaded untouched.
                if (imageLoaded != null)
                    tempImage = imageLoaded.Clone() as Bitmap;
                else
                {
                    fileStream = File.OpenRead(filePath);
                    tempImage = Image.FromStream(fileStream, true, true) as Bitmap;
                }

                // Rotating before measuring makes the thumbnail, and so rectSelected, use the
                // rotated orientation.
                tempImage.RotateFlip(TImagingHelpers.ConvertToRotateFlipType(ImageRotation, ImageFlip));
                imageDisplaySize = imageActualSize = tempImage.Size;
                float ratio = 1F;

                // Scales by the longer side. For an 800x600 image in a 192x144 box, ratio ≈ 4.17
                // and the thumbnail is 768x576, since the factor 4 is the reciprocal of the 0.25
                // minimum zoom. ratioReal then becomes 800/768 ≈ 1.04 on each axis.
                if (imageActualSize.Width > imageActualSize.Height)
                    ratio = (float)imageActualSize.Width / picPreview.Width;
                else
                    ratio = (float)imageActualSize.Height / picPreview.Height;

                imageThumbnailSize = new Size((int)System.Math.Ceiling(imageActualSize.Width / ratio * 4F),
                    (int)System.Math.Ceiling(imageActualSize.Height / ratio * 4F));

                picPreview.Image = new Bitmap(tempImage, imageThumbnailSize);

                // Hides the placeholder panel that covers the editor while no image is shown.
                flipControls.Visible = false;

                ratioReal = new SizeF((float)imageActualSize.Width / imageThumbnailSize.Width,
                                         (float)imageActualSize.Height / imageThumbnailSize.Height);
            }
            catch { }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
                // The rotated copy is disposed because the preview holds its own resized bitmap.
                TMemory.DisposeObject(tempImage);
            }
        }

        public override void ObjectDroppedOnLayer(DragEventArgs e)
        {
            // The new source is loaded before the base handler runs.
            VerifyAndSetNewSource(e);
            base.ObjectDroppedOnLayer(e);
        }

        private void VerifyAndSetNewSource(DragEventArgs e)
        {
            GraphicImagesList graphics = null;
            string photoToBrowse = null;
            bool sourceChanged = false;

            #region verification

            // A dragged GraphicImagesList takes priority, and its first entry's Tag is read as the
            // path. Otherwise the first dropped image path is used. An empty drop changes nothing.
            if (e.Data.GetDataPresent(typeof(GraphicImagesList)))
            {
                graphics = e.Data.GetData(typeof(GraphicImagesList)) as GraphicImagesList;
                if (graphics != null && graphics.Count > 0)
                {
                    photoToBrowse = graphics[0].Tag as string;
                    sourceChanged = true;
                }
            }
            else
            {
                List<string> files = General.GetImageDropPaths(e, General.ImageDropDataTypes.All);
                if (files.Count > 0)
                {
                    photoToBrowse = files[0];
                    sourceChanged = true;
                }
            }

            #endregion

            // The reset must come before filePath is assigned, because ResetForNewSource clears
            // filePath.
            if (sourceChanged)
            {
                ResetForNewSource();
                filePath = photoToBrowse;
                LoadImage();
                InitiateSettingChangedEvent();
            }
        }

        /// <summary>
        /// Clears the current image and any custom data
        /// </summary>
        private void ResetForNewSource()
        {
            // The fields are cleared between SuspendEvents and ResumeEvents. The setting-changed
            // event is raised separately by callers once the new image is loaded.
            SuspendEvents();

            picPreview.Image = null;
            // Shows the placeholder panel again. LoadImage hides it once a new image is loaded.
            flipControls.Visible = true;
            filePath = null;
            imageLoaded = null;
            rotationAngle = 0;
            flipHorizontal = false;
            flipVertical = false;
            rectSelected = Rectangle.Empty;

            ResumeEvents();
        }

        private void LoadNewPhoto()
        {
            OpenFileDialog browseFile = new OpenFileDialog();
            browseFile.Filter = TImagingExtensions.SupportedFormatsFilter;
            browseFile.Title = "Choose a photo...";

            // Picking the file that is already loaded, or cancelling, leaves the editor as it is.
            if (browseFile.ShowDialog() == DialogResult.OK && browseFile.FileName != filePath)
            {
                ResetForNewSource();

                filePath = browseFile.FileName;
                imageLoaded = null;
                LoadImage();
                InitiateSettingChangedEvent();
            }
        }

        private void UpdateVisibleArea()
        {
            if (picPreview.Image == null)
                return;

            // Converts the visible rectangle from thumbnail pixels to full-image pixels,
            // truncating each value. With ratioReal ≈ 1.04, the area (96,72,192,144) becomes about
            // (100,75,200,150).
            Rectangle previewVisibleArea = picPreview.VisibleArea;

            int actualX = (int)(previewVisibleArea.X * ratioReal.Width), actualY = (int)(previewVisibleArea.Y * ratioReal.Height);

            rectSelected = new Rectangle(actualX, actualY, (int)(previewVisibleArea.Width * ratioReal.Width), (int)(picPreview.VisibleArea.Height * ratioReal.Height));
        }

        #endregion //Methods

        #region Events

        private void pnlImagePlaceholderBrowse_Click(object sender, EventArgs e)
        {
            LoadNewPhoto();
        }

        private void btnPreviewControlsBrowse_Click(object sender, EventArgs e)
        {
            LoadNewPhoto();
        }

        private void btnRotateCW_Click(object sender, EventArgs e)
        {
            // Each rotate or flip handler changes the thumbnail in place instead of reloading, and
            // toggles the matching field so GenerateItem reports the same transform.
            if (picPreview.Image == null)
                return;

            picPreview.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);
            picPreview.Refresh();
            rotationAngle = (rotationAngle + 90) % 360;
            InitiateSettingChangedEvent();
        }

        private void btnRotateCCW_Click(object sender, EventArgs e)
        {
            if (picPreview.Image == null)
                return;

            picPreview.Image.RotateFlip(RotateFlipType.Rotate270FlipNone);
            picPreview.Refresh();
            // Adding 360 keeps the value non-negative: 0 − 90 + 360 = 270, and 270 % 360 = 270.
            rotationAngle = (rotationAngle - 90 + 360) % 360;
            InitiateSettingChangedEvent();
        }

        private void btnFlipHor_Click(object sender, EventArgs e)
        {
            if (picPreview.Image == null)
                return;

            picPreview.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            picPreview.Refresh();
            flipHorizontal = !flipHorizontal;
            InitiateSettingChangedEvent();
        }

        private void btnFlipVer_Click(object sender, EventArgs e)
        {
            if (picPreview.Image == null)
                return;

            // Rotate180FlipX gives the same result as flipping vertically.
            picPreview.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
            picPreview.Refresh();
            flipVertical = !flipVertical;
            InitiateSettingChangedEvent();
        }

        private void picPreview_Click(object sender, EventArgs e)
        {
            // A single click browses only while the preview is empty. A double click always
            // browses.
            if (picPreview.Image == null)
                LoadNewPhoto();
        }

        private void picPreview_DoubleClick(object sender, EventArgs e)
        {
            LoadNewPhoto();
        }

        private void picPreview_ZoomChanged(object sender, EventArgs e)
        {
            // Zoom and pan change the selected region, so both are reported as setting changes.
            InitiateSettingChangedEvent();
        }

        private void picPreview_VisibleAreaChanged(object sender, EventArgs e)
        {
            InitiateSettingChangedEvent();
        }

        #endregion //Events

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Disposal

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lnkCustomPhoto = new System.Windows.Forms.LinkLabel();
            this.shiftTool = new System.Windows.Forms.Panel();
            this.previewControlsCustomSize = new Dranefen.GUI.ZoomControlBox();
            this.picPreview = new Dranefen.GUI.ZoomPictureBox();
            this.shiftControls = new System.Windows.Forms.Panel();
            this.btnBrowse = new Dranefen.GUI.IconButton();
            this.btnRotateCW = new Dranefen.GUI.IconButton();
            this.btnRotateCCW = new Dranefen.GUI.IconButton();
            this.btnFlipHor = new Dranefen.GUI.IconButton();
            this.btnFlipVer = new Dranefen.GUI.IconButton();
            this.normalToolTip = new Dranefen.GUI.Components.ToolTip();
            this.flipControls = new System.Windows.Forms.Panel();
            this.btnPreviewControlsBrowse = new Dranefen.GUI.IconButton();
            this.shiftTool.SuspendLayout();
            this.shiftControls.SuspendLayout();
            this.flipControls.SuspendLayout();
            this.SuspendLayout();
            //
            // lnkCustomPhoto
            //
            this.lnkCustomPhoto.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lnkCustomPhoto.AutoSize = true;
            this.lnkCustomPhoto.Location = new System.Drawing.Point(93, 110);
            this.lnkCustomPhoto.Name = "lnkCustomPhoto";
            this.lnkCustomPhoto.Size = new System.Drawing.Size(70, 13);
            this.lnkCustomPhoto.TabIndex = 19;
            this.lnkCustomPhoto.TabStop = true;
            this.lnkCustomPhoto.Text = "Browse";
            this.normalToolTip.SetToolTip(this.lnkCustomPhoto, "");
            this.lnkCustomPhoto.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.pnlImagePlaceholderBrowse_Click);
            //
            // shiftTool
            //
            this.shiftTool.Controls.Add(this.previewControlsCustomSize);
            this.shiftTool.Location = new System.Drawing.Point(3, 198);
            this.shiftTool.Name = "shiftTool";
            this.shiftTool.Size = new System.Drawing.Size(192, 32);
            this.shiftTool.TabIndex = 17;
            this.normalToolTip.SetToolTip(this.shiftTool, "");
            //
            // previewControlsCustomSize
            //
            this.previewControlsCustomSize.Dock = System.Windows.Forms.DockStyle.Top;
            this.previewControlsCustomSize.LimitZoomAsControl = false;
            this.previewControlsCustomSize.Location = new System.Drawing.Point(0, 0);
            this.previewControlsCustomSize.Name = "previewControlsCustomSize";
            this.previewControlsCustomSize.ShowFitControl = false;
            this.previewControlsCustomSize.Size = new System.Drawing.Size(192, 29);
            this.previewControlsCustomSize.TabIndex = 0;
            this.normalToolTip.SetToolTip(this.previewControlsCustomSize, "");
            this.previewControlsCustomSize.ZoomableControl = this.picPreview;
            //
            // picPreview
            //
            this.picPreview.Cursor = System.Windows.Forms.Cursors.SizeAll;
            this.picPreview.Image = null;
            this.picPreview.InitalImage = null;
            this.picPreview.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            this.picPreview.Location = new System.Drawing.Point(2, 2);
            this.picPreview.MaximumSize = new System.Drawing.Size(192, 192);
            this.picPreview.MaximumZoom = 1F;
            this.picPreview.MinimumSize = new System.Drawing.Size(128, 128);
            this.picPreview.MinimumZoom = 0.25F;
            this.picPreview.Name = "picPreview";
            this.picPreview.Size = new System.Drawing.Size(192, 192);
            this.picPreview.TabIndex = 18;
            this.normalToolTip.SetToolTip(this.picPreview, "");
            this.picPreview.Zoom = 0.25F;
            this.picPreview.ZoomSteps = 0.25F;
            this.picPreview.VisibleAreaChanged += new System.EventHandler(this.picPreview_VisibleAreaChanged);
            this.picPreview.ZoomChanged += new System.EventHandler(this.picPreview_ZoomChanged);
            this.picPreview.Click += new System.EventHandler(this.picPreview_Click);
            this.picPreview.DoubleClick += new System.EventHandler(this.picPreview_DoubleClick);
            //
            // shiftControls
            //
            this.shiftControls.Controls.Add(this.btnBrowse);
            this.shiftControls.Controls.Add(this.btnRotateCW);
            this.shiftControls.Controls.Add(this.btnRotateCCW);
            this.shiftControls.Controls.Add(this.btnFlipHor);
            this.shiftControls.Controls.Add(this.btnFlipVer);
            this.shiftControls.Location = new System.Drawing.Point(193, 3);
            this.shiftControls.Name = "shiftControls";
            this.shiftControls.Size = new System.Drawing.Size(28, 192);
            this.shiftControls.TabIndex = 15;
            this.normalToolTip.SetToolTip(this.shiftControls, "");
            //
            // btnFlipVer
            //
            this.btnFlipVer.BaseColor = System.Drawing.Color.Empty;
            this.btnFlipVer.Image = ButtonResources.Image2();
            this.btnFlipVer.Location = new System.Drawing.Point(2, 72);
            this.btnFlipVer.Name = "btnFlipVer";
            this.btnFlipVer.Size = new System.Drawing.Size(24, 24);
            this.btnFlipVer.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnFlipVer.TabIndex = 12;
            this.btnFlipVer.Text = "iconButton2";
            this.btnFlipVer.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnFlipVer, "Flip vertically");
            this.btnFlipVer.Click += new System.EventHandler(this.btnFlipVer_Click);
            //
            // btnRotateCW
            //
            this.btnRotateCW.BaseColor = System.Drawing.Color.Empty;
            this.btnRotateCW.Image = ButtonResources.Image6();
            this.btnRotateCW.Location = new System.Drawing.Point(2, 0);
            this.btnRotateCW.Name = "btnRotateCW";
            this.btnRotateCW.Size = new System.Drawing.Size(24, 24);
            this.btnRotateCW.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnRotateCW.TabIndex = 9;
            this.btnRotateCW.Text = "iconButton1";
            this.btnRotateCW.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnRotateCW, "Rotate clockwise");
            this.btnRotateCW.Click += new System.EventHandler(this.btnRotateCW_Click);
            //
            // btnFlipHor
            //
            this.btnFlipHor.BaseColor = System.Drawing.Color.Empty;
            this.btnFlipHor.Image = ButtonResources.Image1();
            this.btnFlipHor.Location = new System.Drawing.Point(2, 48);
            this.btnFlipHor.Name = "btnFlipHor";
            this.btnFlipHor.Size = new System.Drawing.Size(24, 24);
            this.btnFlipHor.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnFlipHor.TabIndex = 11;
            this.btnFlipHor.Text = "iconButton2";
            this.btnFlipHor.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnFlipHor, "Flip horizontally");
            this.btnFlipHor.Click += new System.EventHandler(this.btnFlipHor_Click);
            //
            // btnRotateCCW
            //
            this.btnRotateCCW.BaseColor = System.Drawing.Color.Empty;
            this.btnRotateCCW.Image = ButtonResources.Image5();
            this.btnRotateCCW.Location = new System.Drawing.Point(2, 24);
            this.btnRotateCCW.Name = "btnRotateCCW";
            this.btnRotateCCW.Size = new System.Drawing.Size(24, 24);
            this.btnRotateCCW.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnRotateCCW.TabIndex = 10;
            this.btnRotateCCW.Text = "iconButton2";
            this.btnRotateCCW.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnRotateCCW, "Rotate counter-clockwise");
            this.btnRotateCCW.Click += new System.EventHandler(this.btnRotateCCW_Click);
            //
            // btnBrowse
            //
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnBrowse.BaseColor = System.Drawing.Color.Empty;
            this.btnBrowse.Image = ButtonResources.Image3();
            this.btnBrowse.Location = new System.Drawing.Point(2, 166);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(24, 24);
            this.btnBrowse.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnBrowse.TabIndex = 14;
            this.btnBrowse.Text = "iconButton1";
            this.btnBrowse.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnBrowse, "Browse a new photo");
            this.btnBrowse.Click += new System.EventHandler(this.btnPreviewControlsBrowse_Click);
            //
            // flipControls
            //
            this.flipControls.Controls.Add(this.btnPreviewControlsBrowse);
            this.flipControls.Controls.Add(this.lnkCustomPhoto);
            this.flipControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flipControls.Location = new System.Drawing.Point(0, 0);
            this.flipControls.Name = "flipControls";
            this.flipControls.Size = new System.Drawing.Size(224, 233);
            this.flipControls.TabIndex = 21;
            this.normalToolTip.SetToolTip(this.flipControls, "");
            //
            // btnPreviewControlsBrowse
            //
            this.btnPreviewControlsBrowse.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPreviewControlsBrowse.BaseColor = System.Drawing.Color.Empty;
            this.btnPreviewControlsBrowse.Image = ButtonResources.Image4();
            this.btnPreviewControlsBrowse.Location = new System.Drawing.Point(61, 100);
            this.btnPreviewControlsBrowse.Name = "btnPreviewControlsBrowse";
            this.btnPreviewControlsBrowse.Size = new System.Drawing.Size(32, 32);
            this.btnPreviewControlsBrowse.SkinPath = "Software/BaseControl/AutoDesigner";
            this.btnPreviewControlsBrowse.TabIndex = 20;
            this.btnPreviewControlsBrowse.Text = "iconButton1";
            this.btnPreviewControlsBrowse.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.normalToolTip.SetToolTip(this.btnPreviewControlsBrowse, "");
            this.btnPreviewControlsBrowse.Click += new System.EventHandler(this.btnPreviewControlsBrowse_Click);

            //
            // PhotoPreviewActionTool
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flipControls);
            this.Controls.Add(this.picPreview);
            this.Controls.Add(this.shiftTool);
            this.Controls.Add(this.shiftControls);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.Name = "PhotoPreviewActionTool";
            this.Size = new System.Drawing.Size(224, 233);
            this.normalToolTip.SetToolTip(this, "");
            this.shiftTool.ResumeLayout(false);
            this.shiftControls.ResumeLayout(false);
            this.shiftControls.PerformLayout();
            this.flipControls.ResumeLayout(false);
            this.flipControls.PerformLayout();
            this.ResumeLayout(false);
        }

        private IContainer components;
        private LinkLabel lnkCustomPhoto;
        private ToolTip normalToolTip;
        private Panel shiftControls;
        private IconButton btnFlipVer;
        private IconButton btnRotateCW;
        private IconButton btnFlipHor;
        private IconButton btnRotateCCW;
        private IconButton btnBrowse;
        private Panel shiftTool;
        private ZoomControlBox previewControlsCustomSize;
        /// <summary>
        /// Zoomable preview showing the 4x thumbnail. Its VisibleArea, in thumbnail pixels, defines
        /// the selected region.
        /// </summary>
        private ZoomPictureBox picPreview;
        /// <summary>
        /// Placeholder panel that fills the control and holds the browse button and link. It is
        /// visible only while no image is loaded.
        /// </summary>
        private Panel flipControls;
        private IconButton btnPreviewControlsBrowse;
        #endregion //Windows Form Designer generated code
    }
}
