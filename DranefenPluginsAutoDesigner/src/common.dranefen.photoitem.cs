/*
 * Renders one photo layer onto a transparent surface the size of the scaled page. It uses a
 * PhotoItemConfig for the picture, plus this item's own natural size, corner points and optional
 * mask. Draw loads the picture from its file or copies the in-memory bitmap, crops or fits it, and
 * rotates and flips it. It then stretches it over the surface, mirrors it for page flips,
 * optionally distorts it onto the four target points, and finally applies the mask at the
 * distorted location. ParseItem fills the natural size, points and mask from a template node.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml;
using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.Thumbnails;
using System.IO;

namespace Dranefen.Plugins.AutoDesigner
{
    /// <summary>
    /// Describes the Photo's behaviour.
    /// </summary>
    [Guid("1a6d1f80-29a0-46e8-b011-8a277425503e")]
    [Key("photo")]
    public class PhotoItem : Item, IXmlParsableItem
    {
        #region Ctros

        /// <summary>
        /// Used by templates that create the item by its type and then parse it.
        /// </summary>
        public PhotoItem()
        {
        }

        /// <summary>
        /// No mask is set, so Draw skips masking unless ParseItem later supplies one.
        /// </summary>
        public PhotoItem(Size naturalSize, PointF[] targetPoints)
        {
            this.naturalSize = naturalSize;
            this.targetPoints = targetPoints;
        }

        /// <summary>
        /// The mask file is not opened here; Draw loads it on first use and keeps the bitmap in the
        /// mask field for later draws.
        /// </summary>
        public PhotoItem(Size naturalSize, PointF[] targetPoints, string maskFile)
        {
            this.targetPoints = targetPoints;
            this.naturalSize = naturalSize;
            this.maskFile = maskFile;
        }

        /// <summary>
        /// The given mask bitmap is stored as is and used as the cached mask by Draw.
        /// </summary>
        public PhotoItem(Size naturalSize, PointF[] targetPoints, Bitmap mask)
        {
            this.targetPoints = targetPoints;
            this.naturalSize = naturalSize;
            this.mask = mask;
        }

        #endregion
        #region Members

        private static readonly string PhotoNodePath = StringResolver.LookupString(1792559351);
        private static readonly string NaturalSizePath = StringResolver.LookupString(1792565055);
        private static readonly string TargetPointsPath = StringResolver.LookupString(1792565057);

        /// <summary>
        /// mask caches the loaded mask, and maskFile is read only while mask is still null.
        /// </summary>
        private Bitmap mask = null;
        private string maskFile = null;
        /// <summary>
        /// Four corners in unscaled surface coordinates. Null means no distortion, and the image
        /// then covers the whole surface at (0,0).
        /// </summary>
        private PointF[] targetPoints;
        /// <summary>
        /// The size the photo is fitted to when its configuration has no crop rectangle.
        /// </summary>
        private Size naturalSize;

        public PointF[] TargetPoints { get { return this.targetPoints; } }
        public Size NaturalSize { get { return this.naturalSize; } }

        #endregion
        #region Item implementation

        public override ItemConfigurationEditor CreateConfigurationEditor()
        {
            return new PhotoItemEditor();
        }
        
        /// <summary>
        /// Returns null when config is not a PhotoItemConfig or its path names a missing file. When
        /// the config has neither a path nor a bitmap, it returns a blank surface at (0,0).
        /// </summary>
        public override TargetSurface Draw(Page ownerPage, ItemConfiguration config,
            TemplateGlobalParameters templateParams, ProcessParameters processParams)
        {
            PhotoItemConfig curConfig = config as PhotoItemConfig;
            if (curConfig == null) return null;

            ScaleFactory.ScaleSize(naturalSize, processParams.ScalingFactor);
            ScaleFactory.ScaleRectangle(curConfig.SourceRectangle, processParams.ScalingFactor);

            Point locationPoint = Point.Empty;
            // A new 32-bit ARGB bitmap starts fully transparent, so any area the picture does not
            // cover stays empty.
            Bitmap result = new Bitmap(processParams.ScaledSurfaceSize.Width, processParams.ScaledSurfaceSize.Height,
                PixelFormat.Format32bppArgb);

            // These three are released in the finally block, whichever way the method exits.
            FileStream fileStream = null;
            Bitmap source = null;
            Bitmap cropped = null;

            try
            {
                bool fileExits = !string.IsNullOrEmpty(curConfig.SourceFile);
                bool btmExits = (curConfig.Photo != null);

                if (curConfig != null && (fileExits || btmExits))
                {
                    if (fileExits)
                    {
                        if (File.Exists(curConfig.SourceFile))
                        {
                            // The stream stays open until finally because an image created from a
                            // stream reads from it while in use. The flags ask for embedded color
                            // management and skip validating the image data.
                            fileStream = File.OpenRead(curConfig.SourceFile);
                            source = Image.FromStream(fileStream, true, false) as Bitmap;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else // btmExists assumed
                    {
                        // Works on the result of FastImageCopy rather than the configuration's own
                        // bitmap, since source is rotated and disposed in this method.
                        source = ImagingHelpers.FastImageCopy(curConfig.Photo);
                    }

                    // resize image
                    Rectangle cutRect = Rectangle.Empty;
                    // An all-zero rectangle means no crop: the whole picture is fitted to
                    // naturalSize and the full thumbnail becomes the cut rectangle. Otherwise the
                    // picture is used as loaded, only the chosen rectangle is cut, and cropped and
                    // source are then the same bitmap.
                    if (curConfig.SourceRectangle == Rectangle.Empty)
                    {
                        ThumbnailAttributes attr= new ThumbnailAttributes(this.naturalSize,
                            ThumbnailFitTypes.FitByMinLength);
                        attr.BackgroundBrush = null;

                        cropped = ThumbnailCreator.FromImage(source, attr);
                        cutRect = new Rectangle(0, 0, cropped.Width, cropped.Height);
                    }
                    else
                    {
                        cutRect = curConfig.SourceRectangle;
                        cropped = source;
                    }

                    // Rotation and flip are combined into a single RotateFlipType and applied in
                    // place.
                    cropped.RotateFlip(
                        ImagingHelpers.ConvertToRotateFlipType(
                            curConfig.Rotation, curConfig.Flip)
                    );

                    //flip cutting rectangle if exist flip page settings
                    FlipFactory.FlipRectangle(ownerPage.FlipHorizontally, ownerPage.FlipVertically,
                        templateParams.SurfaceSize, cutRect);

                    // main image manipulation
                    using (Graphics resultGraph = Graphics.FromImage(result))
                    {
                        // Stretches the cut rectangle over the whole scaled surface, scaling each
                        // axis on its own; for example, a 400 by 300 cut on a 640 by 480 surface
                        // is enlarged 1.6 times both ways.
                        resultGraph.DrawImage(cropped, new Rectangle(0, 0,
                            processParams.ScaledSurfaceSize.Width, processParams.ScaledSurfaceSize.Height),
                                cutRect, GraphicsUnit.Pixel);
                    }

                    // Mirrors the drawn surface for the page's flip settings before distortion,
                    // which is why the target points below are flipped the same way.
                    FlipFactory.FlipBitmap(ownerPage.FlipHorizontally, ownerPage.FlipVertically,
                        templateParams.SurfaceSize, result);

                    // distort if points are set
                    if (targetPoints != null)
                    {
                        // scale points
                        PointF[] points = ScaleFactory.ScalePoints(this.targetPoints,
                            processParams.ScalingFactor);

                        // flip points
                        points = FlipFactory.FlipPoints(ownerPage.FlipHorizontally, ownerPage.FlipVertically,
                            processParams.ScaledSurfaceSize, points);

                        // The output size comes from the right and bottom of the normalized
                        // points' box, while the placement comes from the left and top of the box
                        // around the unnormalized points. Both are truncated to integers, so 267.9
                        // becomes 267.
                        PointF[] normalizedPoints = ImagingHelpers.NormalizePoints(points);
                        RectangleF distorRect = ImagingHelpers.GetBoundingBox(normalizedPoints);
                        RectangleF boundRect = ImagingHelpers.GetBoundingBox(points);
                        Size allowedSize = new Size((int)(distorRect.Right), (int)(distorRect.Bottom));
                        locationPoint = new Point((int)boundRect.Left, (int)boundRect.Top);
                        Bitmap distortionResult = ImagingHelpers.DistortImage(result, normalizedPoints, allowedSize, true);
                        // The undistorted surface is disposed and replaced, so result always holds
                        // the bitmap that gets returned.
                        result.Dispose();
                        result = distortionResult;
                    }

                    // apply mask if exists
                    Bitmap maskBitmap = this.mask;
                    // Loads the mask file once into this.mask so later draws reuse it. File.Exists
                    // returns false for a null path, so items without a mask file skip this.
                    if (maskBitmap == null && File.Exists(this.maskFile))
                    {
                        this.mask = new Bitmap(maskFile);
                    }

                    if (this.mask != null)
                    {
                        // At scaling factor 1 the mask is copied as is, and any other factor fits
                        // it to the scaled surface size. The copy is then flipped like the photo
                        // so the two line up.
                        if (processParams.ScalingFactor == 1)
                        {
                            maskBitmap = ImagingHelpers.FastImageCopy(this.mask);
                        }
                        else
                        {
                            ThumbnailAttributes attr= new ThumbnailAttributes(processParams.ScaledSurfaceSize,
                                ThumbnailFitTypes.FitByMinLength);
                            attr.BackgroundBrush = null;
                            maskBitmap = ThumbnailCreator.FromImage(this.mask, attr);
                        }

                        FlipFactory.FlipBitmap(ownerPage.FlipHorizontally, ownerPage.FlipVertically,
                            processParams.ScaledSurfaceSize, maskBitmap);

                        // The mask is placed at the same point the distorted surface will be drawn
                        // at, or at (0,0) when there are no target points.
                        ImagingHelpers.ApplyMask(result, maskBitmap, locationPoint);
                        // Disposes the working copy while keeping the cached mask alive.
                        if (maskBitmap != this.mask) maskBitmap.Dispose();
                    }
                }

                return new TargetSurface(result, locationPoint);
            }
            finally
            {
                // result is not disposed here, because the returned TargetSurface holds it.
                if (fileStream != null) fileStream.Close();
                if (source != null) { source.Dispose(); source = null; }
                if (cropped != null) { cropped.Dispose(); cropped = null; }
            }
        }

        #endregion
        #region IXmlParsableItem Members

        /// <summary>
        /// The photo node's image fills the mask fields, and only when that node exists. The
        /// natural size and target points are always assigned whatever the parser returns for their
        /// nodes, found or not.
        /// </summary>
        public void ParseItem(XmlBasedTemplate template, XmlNode node)
        {
            XmlNode photoNode = node.SelectSingleNode(PhotoNodePath);
            if (photoNode != null)
                XmlBasedTemplate.Parser.ParseImage(template, photoNode, ref maskFile, ref mask);

            naturalSize = XmlBasedTemplate.Parser.GetSize(node.SelectSingleNode(NaturalSizePath));

            targetPoints = XmlBasedTemplate.Parser.GetPointFArray(node.SelectSingleNode(TargetPointsPath));
        }

        #endregion
    }
}
