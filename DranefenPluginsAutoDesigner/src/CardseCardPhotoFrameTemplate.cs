/*
 * Defines a built-in auto-designer plugin with a single page type, keyed "Test", for a 1024 by 768
 * photo-frame card. FillDefaultPages and GenerateCustomPage both delegate to CreateTestPage.
 * CreateTestPage stacks background images, a photo placeholder with a linked preview, and two text
 * bands into a LayersContainer. The remaining members return fixed metadata and global template
 * settings.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.Plugins.AutoDesigner
{
	[Guid("54DD41A5-E275-4a18-92DB-0E439E74AD99")]
	[Key("Cards.eCards.PhotoFrame")]
	public class CardseCardPhotoFrameTemplate : CommonAutoDesignerPlugin
	{
	    #region Plugin implementation

        public override TemplateGlobalParameters TemplateGlobalParameters
        {
            get
            {
                // A new instance is built on every get; the canvas is 1024 by 768, and the second
                // argument evaluates to 0.625.
                return new TemplateGlobalParameters(new Size(1024, 768), 62.5/100.0D, 1.0D);
            }
        }

        public override PluginSettingsEditor CreateSettingsDialog()
        {
            // No settings editor is offered; callers always get null.
            return null;
        }

        #endregion
        public override void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
        {
            // The parameters argument is ignored; each call appends one newly built page.
            pages.AddPage(CreateTestPage());
        }

        #region IPageTypeProvider Members

        public override PageTypesCollection GeneratePageTypes()
        {
            PageTypesCollection types = new PageTypesCollection();
            types.AddType(new PageType("Test", "Photo Frame", string.Empty));
            return types;
        }

        public override Page GenerateCustomPage(PageType pageType)
        {
            // Only the "Test" id yields a page, a new one per call; any other id returns null.
            switch (pageType.Id)
            {
                case "Test": return CreateTestPage();
                default:
                    return null;
            }
        }

        #endregion

        Page CreateTestPage()
        {
            LayersContainer layers = new LayersContainer();
            layers.Add(new LayerMeta("Background Layer"), new BackgroundImageItem(ImageResources2.Image1()), null, false);
            // Corners of the photo placeholder in canvas pixels, listed top-left, top-right,
            // bottom-right, bottom-left, so the frame is a slightly skewed quadrilateral rather
            // than an axis-aligned rectangle.
            PointF[] defaultImagePoints = new PointF[] {
                                                           new PointF(244f, 96),
                                                           new PointF(856f, 110),
                                                           new PointF(831, 553),
                                                           new PointF(206, 535) 
                                                       };

            PointF[] previewDefaultImagePoints = new PointF[] {
                                                           new PointF(262f, 1038f),
                                                           new PointF(898f, 1033f),
                                                           new PointF(834, 589),
                                                           new PointF(207, 577) 
                                                       };

            Size imageSize = new Size(700, 500);

            layers.Add(new LayerMeta("Photo Layer", "Default Image", "This image should be placed into specific group of placeholders.", "Place an Image New", defaultImagePoints), new PhotoItem(imageSize, defaultImagePoints), null, true);
            // This layer reads layers["Photo Layer"] twice, so it must be added after that layer.
            layers.Add(new LayerMeta("Photo Layer Preview"), new PhotoItem(imageSize, previewDefaultImagePoints, ImageResources2.Image4()), new ConfigurationLink(layers["Photo Layer"]), false, true, null, layers["Photo Layer"]);

            // Both preview backgrounds get the same rectangle, spanning x 182 to 882 and y 77 to
            // 585.
            layers.Add(new LayerMeta("Background Layer Preview"), new BackgroundImageItem(ImageResources2.Image2(), new Rectangle(182, 77, 700, 508)), null, false);
            layers.Add(new LayerMeta("Preview Background Layer Preview"), new BackgroundImageItem(ImageResources2.Image3(), new Rectangle(182, 77, 700, 508)), null, false);

            // Band for the featured message: x 60 to 964, y 590 to 690. This matches the TextItem
            // rectangle (60, 590, 904, 100) below, since 60 + 904 = 964 and 590 + 100 = 690.
            PointF[] newOwnMessagePoints = new PointF[] {
                                                           new PointF(60, 590),
                                                           new PointF(964, 590),
                                                           new PointF(964, 690),
                                                           new PointF(60, 690) 
                                                       };

            // Band directly below, y 690 to 768, whose bottom edge meets the 768-pixel canvas
            // height; its TextItem height is 78 = 768 - 690.
            PointF[] oldOwnMessagePoints = new PointF[] {
                                                           new PointF(60, 690),
                                                           new PointF(964, 690),
                                                           new PointF(964, 768),
                                                           new PointF(60, 768) 
                                                       };

            // Near horizontal and Far line alignment put featured text at the left of its band and
            // against the band's bottom edge.
            StringFormat verticalStringFormat = new StringFormat(StringFormat.GenericTypographic);
            verticalStringFormat.Alignment = StringAlignment.Near;
            verticalStringFormat.LineAlignment = StringAlignment.Far;

            // Own-message text starts at the top-left of its band instead.
            StringFormat ownMessageStringFormat = new StringFormat(StringFormat.GenericTypographic);
            ownMessageStringFormat.Alignment = StringAlignment.Near;
            ownMessageStringFormat.LineAlignment = StringAlignment.Near;


            // Both text layers use the same font lookup key and white text; Color.FromArgb(100,
            // Color.Black) is black at alpha 100 of 255.
            layers.Add(new LayerMeta("Text Featured Message", "Featured Message", "Featured Message typically appears on the New Recipient window in the message panel and does not have an HTML editor.", "Change Featured Message", newOwnMessagePoints), new TextItem(null, new RectangleF(60, 590, 904, 100)),
                       new TextItemConfig("eCardPhotoFrame: Featured Message", new Font(StringResolver.LookupString(1792563077), 50, FontStyle.Regular), Color.White, verticalStringFormat, true, new Point(2, 2), Color.FromArgb(100, Color.Black)), true);
            // Font size drops from 50 to 24 here, alongside the band shrinking from 100 to 78
            // pixels.
            layers.Add(new LayerMeta("Text Own Message", "Featured Message", "This message replaces the Featured Message if the user send custom message.", "Change Own Message", oldOwnMessagePoints), new TextItem(null, new RectangleF(60, 690, 904, 78)),
                       new TextItemConfig("eCardPhotoFrame: Own Message", new Font(StringResolver.LookupString(1792563077), 24, FontStyle.Regular), Color.White, ownMessageStringFormat, true, new Point(2, 2), Color.FromArgb(100, Color.Black)), true);


            // The "Test" key must stay the same as the id registered in GeneratePageTypes and
            // matched in GenerateCustomPage.
            return new Page(PageTypes["Test"], "Photo Frame", layers, true);
        }

        public override string Title
        {
            get { return "Photo Frame"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override string Author
        {
            get { return "Example Studio"; }
        }

        public override Version Version
        {
            get { return new Version(1, 0, 0, 0); }
        }

        public override DateTime ReleaseDate
        {
            get { return new DateTime(2008, 8, 30); }
        }

        public override string WebSite
        {
            get { return "www.vendor.example"; }
        }

        public override string Type
        {
            get { return "BuiltIn"; }
        }

        public override string Category
        {
            get { return "Internat"; }
        }

        public override Bitmap PreviewImage
        {
            // Each get calls ImageResources2.Image5() again; nothing is cached.
            get { return ImageResources2.Image5(); }
        }
    }
}
