/*
 * Renders one picture onto a transparent 32-bit ARGB surface the size of the scaled page,
 * optionally cuts it with a mask, and mirrors it to match the page's flip settings. The picture
 * and the mask each arrive either as a ready bitmap from a constructor or as a file path that
 * ParseItem reads from template XML. Draw loads a file only while the matching bitmap is still
 * null, then keeps the loaded bitmap in the field for later calls. Destinations are stored in
 * unscaled template units and converted on every Draw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.Thumbnails;
using Dranefen.Imaging;

namespace Dranefen.Plugins.AutoDesigner
{
    [Guid("d0090e2d-d85e-41ab-bec7-08e2d70f403c"), KeyAttribute("backgroundimage")]   
    public sealed class BackgroundImageItem : Item, IXmlParsableItem
    {
        /// <summary>
        /// Used by templates that create the item by its type and then parse it.
        /// </summary>
        public BackgroundImageItem()
            : this((Bitmap)null, null, Rectangle.Empty)
        {
        }

        /// <summary>
        /// Draws the picture over the whole page surface, unmasked.
        /// </summary>
        public BackgroundImageItem(Bitmap background)
            : this(background, null, Rectangle.Empty)
        {
        }

        public BackgroundImageItem(Bitmap background, Rectangle destination)
            : this(background, null, destination)
        {
        }

        /// <summary>
        /// A null mask leaves the picture unmasked, and Rectangle.Empty as destination stretches it
        /// over the whole template surface.
        /// </summary>
        public BackgroundImageItem(Bitmap background, Bitmap mask, Rectangle destination)
        {
            this.background = background;
            this.mask = mask;
            this.destination = destination;
        }

        /// <summary>
        /// The file is not opened here; Draw loads it into background on first use, so a missing or
        /// unreadable file only fails when the page is drawn.
        /// </summary>
        public BackgroundImageItem(string backgroundFile, Bitmap mask, Rectangle destination)
        {
            this.backgroundFile = backgroundFile;
            this.mask = mask;
            this.destination = destination;
        }
        
        /// <summary>
        /// Gets the background image.
        /// </summary>
        /// <value>The background image.</value>
        public Bitmap Background
        {
            get { return this.background; }
        }

        #region Overrides

        public override ItemConfigurationEditor CreateConfigurationEditor()
        {
            return null; 
        }

        public override TargetSurface Draw(Page ownerPage, ItemConfiguration config, TemplateGlobalParameters templateParams, ProcessParameters processParams)
        {
            Bitmap surface=null;
            surface = new Bitmap(processParams.ScaledSurfaceSize.Width, processParams.ScaledSurfaceSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Loaded once and cached in the field, so later draws reuse the same bitmap instead of
            // reading the file again.
            if (this.background == null)
            {
                this.background = Image.FromFile(this.backgroundFile) as Bitmap;
            }

            Rectangle destination = this.destination;
            // Empty means fill the page: for a 3900 x 3120 template surface the picture is
            // stretched into (0, 0, 3900, 3120) before scaling.
            if (destination == Rectangle.Empty)
            {
                destination = new Rectangle(Point.Empty, templateParams.SurfaceSize);
            }

            // The surface was created at the scaled size, so the template-unit rectangle must be
            // converted by the same factor to land in the right place.
            destination = ScaleFactory.ScaleRectangle(destination, processParams.ScalingFactor);

            Graphics gx = Graphics.FromImage(surface);
            gx.DrawImage(this.background, destination);
            gx.Dispose();

            Bitmap mask = this.mask;
            // The mask file is read only when no mask bitmap exists yet; File.Exists returns false
            // for a null path, so items without a mask file skip this.
            if (mask == null && File.Exists(maskFile))
            {
                this.mask = new Bitmap(maskFile);
            }
            if (this.mask != null)
            {
                // At full scale a plain copy is used; otherwise the mask is resized to fit inside
                // the surface frame with no background fill, so its pixels line up with the scaled
                // picture.
                if (processParams.ScalingFactor == 1)
                { mask = ImagingHelpers.FastImageCopy(this.mask); }
                else
                {
                    ThumbnailAttributes attributes = new ThumbnailAttributes(surface.Size, ThumbnailFitTypes.FitInsideFrame);
                    attributes.BackgroundBrush = null;
                    mask = ThumbnailCreator.FromImage(this.mask, attributes);
                }
                ImagingHelpers.ApplyMask(surface, mask);
                // Only the temporary copy or thumbnail is disposed; the mask held in the field
                // stays alive for the next Draw.
                if (mask != this.mask)
                {
                    mask.Dispose();
                }
            }

            // Flipping comes after masking, so the mask is applied in the same unflipped
            // orientation as the picture it was drawn for.
            FlipFactory.FlipBitmap(ownerPage.FlipHorizontally,
                                   ownerPage.FlipVertically,
                                   processParams.ScaledSurfaceSize,
                                   surface);
            return new TargetSurface(surface, Point.Empty);
        }

        #endregion

        #region IXmlParsableItem Members

        /// <summary>
        /// BackgroundImage and Mask are each optional; ParseImage fills the file path, the bitmap
        /// or both through the ref arguments, and Draw later uses whichever is set. Destination is
        /// read whether or not its node exists.
        /// </summary>
        public void ParseItem(XmlBasedTemplate template, XmlNode node)
        {
            XmlNode backgroundImageOrSizeNode = node.SelectSingleNode("BackgroundImage");

            if (backgroundImageOrSizeNode != null)
            {
                XmlBasedTemplate.Parser.ParseImage(template, backgroundImageOrSizeNode,
                    ref backgroundFile, ref background);
            }

            destination = XmlBasedTemplate.Parser.GetRectangle(node.SelectSingleNode("Destination"));

            XmlNode maskNode = node.SelectSingleNode("Mask");
            if (maskNode != null)
            {
                XmlBasedTemplate.Parser.ParseImage(template, maskNode, ref maskFile,
                    ref mask);
            }
        }

        #endregion

        #region Data Members

        /// <summary>
        /// Each image is held as a bitmap, a file path, or both; Draw fills a null bitmap from its
        /// path.
        /// </summary>
        private Bitmap background;
        private string backgroundFile;

        private string maskFile;
        private Rectangle destination;
        private Bitmap mask;

        #endregion
    }
}
