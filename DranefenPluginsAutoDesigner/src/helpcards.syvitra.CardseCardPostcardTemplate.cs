/*
 * Defines an auto-designer plugin that builds a single postcard page on a 1024 by 768 surface.
 * CreatePage adds the layers in this order: a solid background colour, the user's photo distorted
 * onto four corner points, a second photo item tied to the photo layer with a mask from resources,
 * a frame image, and title and subtitle text boxes along the bottom. The page type list holds one
 * type, and both FillDefaultPages and GenerateCustomPage build that same page. The remaining
 * overrides return fixed plugin metadata.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.Imaging;

namespace Dranefen.Plugins.AutoDesigner
{
    [Guid("14386515-5962-46ce-869B-8B91A11258DD")]
    [Key("Cards.eCards.Postcard")]
    public class CardseCardPostcardTemplate : CommonAutoDesignerPlugin
    {
        #region Constants

        /// <summary>
        /// Layer names, parameters, texts and metadata all come from StringResolver lookups made
        /// once when the type loads.
        /// </summary>
        private static readonly string MAIN_PAGE_TYPE_ID = StringResolver.LookupString(1792560559);
        private static readonly string MAIN_PAGE_NAME = StringResolver.LookupString(1792560571);
        private static readonly string BACKGROUND_BRUSH_NAME = StringResolver.LookupString(1792560584);
        private static readonly string PHOTO_LAYER_NAME = StringResolver.LookupString(1792560603);
        private static readonly string PHOTO_LAYER_WIDTH_PARAM = StringResolver.LookupString(1792560599);
        private static readonly string PHOTO_LAYER_HEIGHT_PARAM = StringResolver.LookupString(1792560610);
        private static readonly string PHOTO_LAYER_TARGET_POINTS = StringResolver.LookupString(1792560638);
        private static readonly string SUB_ITEM_LAYER_NAME = StringResolver.LookupString(1792560412);
        private static readonly string PHOTO_FRAME_LAYER_NAME = StringResolver.LookupString(1792560421);
        private static readonly string TITLE_LAYER_NAME = StringResolver.LookupString(1792560433);
        private static readonly string TITLE_TEXT_PARAM = StringResolver.LookupString(1792560461);
        private static readonly string TITLE_LAYER_WIDTH_PARAM = StringResolver.LookupString(1792560473);
        private static readonly string TITLE_LAYER_HEIGHT_PARAM = StringResolver.LookupString(1792560469);
        private static readonly string TITLE_TEXT_STRING = StringResolver.LookupString(1792560496);
        private static readonly string TEXT_FONT_NAME = StringResolver.LookupString(1792559768);
        private static readonly string SUB_TITLE_LAYER_NAME = StringResolver.LookupString(1792559788);
        /// <summary>
        /// This uses the same id as TITLE_TEXT_PARAM, so both text layers get the same string for
        /// this parameter.
        /// </summary>
        private static readonly string SUB_TITLE_TEXT_PARAM = StringResolver.LookupString(1792560461);
        private static readonly string SUB_TITLE_LAYER_WIDTH_PARAM = StringResolver.LookupString(1792559805);
        private static readonly string SUB_TITLE_LAYER_HEIGHT_PARAM = StringResolver.LookupString(1792559818);
        private static readonly string PHOTO_SUB_TITLE_TEXT_STRING = StringResolver.LookupString(1792559850);
        private static readonly string AUTHOR = StringResolver.LookupString(1792559863);
        private static readonly string WEB_SITE = StringResolver.LookupString(1792559659);
        private static readonly string PLUGIN_TYPE = StringResolver.LookupString(1792559689);
        private static readonly string PLUGIN_CATEGORY = StringResolver.LookupString(1792559685);

        #endregion
        #region Public members

        /// <summary>
        /// A new parameters object is built on every get, holding the 1024 by 768 surface that the
        /// layer coordinates below are laid out on.
        /// </summary>
        public override TemplateGlobalParameters TemplateGlobalParameters
        {
            get { return new TemplateGlobalParameters(new Size(1024, 768), .625, 1); }
        }

        /// <summary>
        /// Returns null, so this template offers no settings dialog.
        /// </summary>
        public override PluginSettingsEditor CreateSettingsDialog()
        {
            return null;
        }

        /// <summary>
        /// Adds one freshly built main page; the parameters argument is not used.
        /// </summary>
        public override void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
        {
            pages.AddPage(this.CreatePage());
        }

        public override PageTypesCollection GeneratePageTypes()
        {
            PageTypesCollection pageTypes = new PageTypesCollection();
            // The only page type; GenerateCustomPage and CreatePage both rely on this id.
            pageTypes.AddType(new PageType(MAIN_PAGE_TYPE_ID, MAIN_PAGE_NAME, string.Empty));
            return pageTypes;
        }

        public override Page GenerateCustomPage(PageType pageType)
        {
            // Any page type id other than the main one yields null.
            if (pageType.Id == MAIN_PAGE_TYPE_ID)
                return this.CreatePage();
            return null;
        }

        #endregion
        #region Private members

        /// <summary>
        /// Each call builds new layers, items, formats and fonts, so separate pages share none of
        /// them. The photo layer must be added before the sub-item layer, because that layer looks
        /// it up by name through the container's indexer.
        /// </summary>
        private Page CreatePage()
        {
            LayersContainer layers = new LayersContainer();
            //add background layer
            layers.Add(new LayerMeta(BACKGROUND_BRUSH_NAME),
                new BackgroundBrushItem(Color.FromArgb(0, 117, 187)), null, false);
            //add Photo layer
            PointF[] photoPoints = new PointF[4] {
                                                   new PointF(267, 107),
                                                   new PointF(978, 55),
                                                   new PointF(978, 603),
                                                   new PointF(267, 549),
                                               };
            // The photo corners span x 267 to 978 and y 55 to 603. The same array goes to both the
            // layer meta and the PhotoItem, which fits uncropped photos to 800 by 550 before
            // distorting them onto these points.
            layers.Add(new LayerMeta(PHOTO_LAYER_NAME, PHOTO_LAYER_WIDTH_PARAM, PHOTO_LAYER_HEIGHT_PARAM, PHOTO_LAYER_TARGET_POINTS, photoPoints),
                new PhotoItem(new Size(800, 550), photoPoints), null, true);
            //add SubItem layer
            PointF[] subItemPoints = new PointF[4] {
                                                     new PointF(268, 1027),
                                                     new PointF(977, 1132),
                                                     new PointF(977, 643),
                                                     new PointF(268, 588),
                                                   };
            // A second PhotoItem with a mask from resources. Its corners list the larger y values
            // first, where the photo layer lists them last, and they reach y 1132, past the
            // surface height of 768. It is built with a ConfigurationLink to the photo layer and
            // names that layer in its trailing array.
            layers.Add(new LayerMeta(SUB_ITEM_LAYER_NAME), new PhotoItem(new Size(800, 550), subItemPoints, ToolbarResources.Image2()),
                new ConfigurationLink(layers[PHOTO_LAYER_NAME]), false,
                true, null, new Layer[] { layers[PHOTO_LAYER_NAME] });
            //add Frame and logo layer
            layers.Add(new LayerMeta(PHOTO_FRAME_LAYER_NAME), new BackgroundImageItem(ToolbarResources.Image1()), null, false);

            //add Title layer
            StringFormat titleFormat, subTitleFormat;
            // The title corners enclose x 60 to 964 and y 590 to 690, matching the TextItem
            // rectangle (60, 590, 904, 100), since 60 + 904 = 964 and 590 + 100 = 690.
            PointF[] titlePoints = new PointF[4] {
                                                    new PointF(60, 590),
                                                    new PointF(964, 590),
                                                    new PointF(964, 690),
                                                    new PointF(60, 690),
                                                 };
            // The subtitle box continues from y 690 to the bottom of the surface: 690 + 78 = 768.
            PointF[] subtitlePoints = new PointF[4] {
                                                       new PointF(60, 690),
                                                       new PointF(964, 690),
                                                       new PointF(964, 768),
                                                       new PointF(60, 768),
                                                    };
            titleFormat = new StringFormat(StringFormat.GenericTypographic);
            titleFormat.Alignment = StringAlignment.Near;
            // The title sits at the bottom of its box and the subtitle at the top of its own, so
            // both lines hug the shared edge at y 690.
            titleFormat.LineAlignment = StringAlignment.Far;
            subTitleFormat = new StringFormat(StringFormat.GenericTypographic);
            subTitleFormat.Alignment = StringAlignment.Near;
            subTitleFormat.LineAlignment = StringAlignment.Near;
            // Both text layers use the same font family, white text, a (2, 2) offset and black at
            // alpha 100. The title is 40 bold and the subtitle 20 regular.
            layers.Add(new LayerMeta(TITLE_LAYER_NAME, TITLE_TEXT_PARAM, TITLE_LAYER_WIDTH_PARAM, TITLE_LAYER_HEIGHT_PARAM, titlePoints),
                new TextItem(null, new RectangleF(60, 590, 904, 100)),
                new TextItemConfig(TITLE_TEXT_STRING,
                        new Font(TEXT_FONT_NAME, 40, FontStyle.Bold),
                        Color.White, titleFormat, true,
                        new Point(2, 2), Color.FromArgb(100, Color.Black)), true);

            //add SubTitle layer
            layers.Add(new LayerMeta(SUB_TITLE_LAYER_NAME, SUB_TITLE_TEXT_PARAM, SUB_TITLE_LAYER_WIDTH_PARAM, SUB_TITLE_LAYER_HEIGHT_PARAM, subtitlePoints),
                new TextItem(null, new RectangleF(60, 690, 904, 78)),
                new TextItemConfig(PHOTO_SUB_TITLE_TEXT_STRING,
                        new Font(TEXT_FONT_NAME, 20, FontStyle.Regular),
                        Color.White, subTitleFormat, true,
                        new Point(2, 2), Color.FromArgb(100, Color.Black)), true);

            // return new Page
            return new Page(this.PageTypes[MAIN_PAGE_TYPE_ID],
                            MAIN_PAGE_NAME,
                            layers, true);
        }

        #endregion
        #region CommonAutoDesignerPlugin implementation

        /// <summary>
        /// Title reuses the main page name, Description is empty, and Version builds a new object
        /// on every get.
        /// </summary>
        public override string Title { get { return MAIN_PAGE_NAME; } }
        public override string Description { get { return string.Empty; } }
        public override string Author { get { return AUTHOR; } }
        public override Version Version { get { return new Version(1, 0, 0, 0); } }
        public override DateTime ReleaseDate { get { return new DateTime(2008, 08, 30); } }
        public override string WebSite { get { return WEB_SITE; } }
        public override string Type { get { return PLUGIN_TYPE; } }
        public override string Category { get { return PLUGIN_CATEGORY; } }
        /// <summary>
        /// A preview bitmap is fetched from resources on every get.
        /// </summary>
        public override Bitmap PreviewImage { get { return ToolbarResources.Image3(); } }

        #endregion
    }
}
