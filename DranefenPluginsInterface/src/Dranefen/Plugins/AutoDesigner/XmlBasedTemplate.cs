/*
 * Loads an auto-designer template from XML, either a file path or an already-built XmlDocument,
 * and exposes its metadata, global print and size parameters, page types and default pages to the
 * plugin host. Construction parses the document once, in this order: general metadata, logicType
 * nodes (kept by id and registered as page types), default page ids, then global parameters. Pages
 * are built from the stored logicType nodes each time FillDefaultPages or GenerateCustomPage is
 * called. Each layer's item and item configuration come from whatever an ItemRequest or
 * ItemConfigurationRequest handler places in the event args. Items that implement IXmlParsableItem
 * then read their own node, and the nested Parser helpers are available for that.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Resources;
using System.IO;
using Dranefen.Imaging;
using Dranefen.General;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.Plugins.AutoDesigner
{
    public class XmlBasedTemplate : CommonAutoDesignerPlugin
    {
        #region Members

        /// <summary>
        /// Set only by the file-path constructor; its directory is the base for
        /// fullAdditionalsFolder.
        /// </summary>
        private String sourceFile;

        /// <summary>
        /// Stays null unless both sourceFile and additionalsFolder are non-empty. ParseImage
        /// resolves "file" images against it when it is set.
        /// </summary>
        private String fullAdditionalsFolder;

        /// <summary>
        /// Set only by the XmlDocument constructor, before parsing, so "resources" images in the
        /// general section can be looked up.
        /// </summary>
        private ResourceManager resourceMan;

        private XmlDocument sourceDocument;

        private String additionalsFolder;

        private TemplateGlobalParameters templateGlobalParameters;

        private String title;

        private String description;

        private String author;

        private Version version;

        private DateTime releaseDate;

        private String website;

        private String tType;

        private String category;

        private Bitmap previewImage;

        /// <summary>
        /// Keyed by each logicType's id attribute. Dictionary.Add throws if an id repeats or is
        /// missing, which aborts construction.
        /// </summary>
        private Dictionary<String, XmlNode> pageXmlNodes = new Dictionary<string, XmlNode>();

        /// <summary>
        /// Filled in the same loop as pageXmlNodes. ParseAsFullPage looks a page's type up here by
        /// the same id.
        /// </summary>
        private PageTypesCollection pageTypes = new PageTypesCollection();

        /// <summary>
        /// Ids in document order, resolved only when FillDefaultPages runs. A repeated id yields
        /// one page per occurrence. An id with no matching logicType throws KeyNotFoundException at
        /// that point.
        /// </summary>
        private List<String> defaultPages = new List<String>();

        #endregion Members

        #region Constructors

        #region XmlBasedTemplate

        /// <summary>
        /// The configuration is built from configFileName by the base constructor before the file
        /// is parsed. resourceMan is left unset on this path.
        /// </summary>
        public XmlBasedTemplate(String sourceFile, String configFileName)
            : base(new AutoDesignerConfiguration(configFileName))
        {
            ParseAsSourceXmlFile(sourceFile);
        }

        /// <summary>
        /// resourceMan is assigned before parsing because ProceedGeneral may already need it for
        /// the preview image. sourceFile stays null here, so fullAdditionalsFolder is never
        /// computed and "file" image paths are used exactly as written.
        /// </summary>
        public XmlBasedTemplate(System.Xml.XmlDocument xmlDoc, AutoDesignerConfiguration configuration, ResourceManager resourceMan)
            : base(configuration)
        {
            this.resourceMan = resourceMan;
            ParseXmlDocument(xmlDoc);
        }

        #endregion XmlBasedTemplate

        #endregion Constructors

        #region Events

        #region ItemRequest

        public event EventHandler<ItemRequestEventArgs> ItemRequest;

        /// <summary>
        /// Raised synchronously. ParseAsItem reads the handler's answer back from e right after
        /// this returns, so handlers must fill e before returning.
        /// </summary>
        private void OnItemRequest(Object sender, ItemRequestEventArgs e)
        {
            if (this.ItemRequest != null)
                ItemRequest(sender, e);
        }

        #endregion ItemRequest

        #region ItemConfigurationRequest

        public event EventHandler<ItemConfigRequestEventArgs> ItemConfigurationRequest;

        /// <summary>
        /// Same pattern as OnItemRequest, for ItemConfigRequestEventArgs read back by
        /// ParseAsItemConfiguration.
        /// </summary>
        private void OnItemConfigurationRequest(Object sender, ItemConfigRequestEventArgs e)
        {
            if (this.ItemConfigurationRequest != null)
                ItemConfigurationRequest(sender, e);
        }

        #endregion ItemConfigurationRequest

        #endregion Events

        #region Public Methods

        #region CreateSettingsDialog

        public override PluginSettingsEditor CreateSettingsDialog()
        {
            return null;
        }

        #endregion CreateSettingsDialog

        #region TemplateGlobalParameters

        /// <summary>
        /// Null when the document has no globalParameters section, because ProceedGlobalParameters
        /// is the only place it is assigned.
        /// </summary>
        public override TemplateGlobalParameters TemplateGlobalParameters
        {
            get
            {
                return templateGlobalParameters;
            }
        }

        #endregion TemplateGlobalParameters

        #region FillDefaultPages

        /// <summary>
        /// Each call builds new Page objects from the stored XML nodes. Calling it twice therefore
        /// adds two independent sets of pages and raises the item events again for every layer.
        /// </summary>
        public override void FillDefaultPages(PagesContainer pages, PluginParameters parameters)
        {
            foreach (var pageType in defaultPages)
            {
                pages.AddPage(ParseAsFullPage(pageXmlNodes[pageType]));
            }
        }

        #endregion FillDefaultPages

        #region GeneratePageTypes

        public override PageTypesCollection GeneratePageTypes()
        {
            return pageTypes;
        }

        #endregion GeneratePageTypes

        #region GenerateCustomPage

        public override Page GenerateCustomPage(PageType pageType)
        {
            // An id with no stored logicType node throws KeyNotFoundException.
            return ParseAsFullPage(pageXmlNodes[pageType.Id]);
        }

        #endregion GenerateCustomPage

        #endregion Public Methods

        #region Private Methods

        #region ParseAsSourceXmlFile

        private void ParseAsSourceXmlFile(String fileName)
        {
            // Stored before ProceedDocument so ProceedGeneral can derive fullAdditionalsFolder
            // from its directory.
            sourceFile = fileName;
            sourceDocument = new XmlDocument();
            // With no resolver, DTDs and external entities referenced by the file are not fetched
            // while loading.
            sourceDocument.XmlResolver = null;
            sourceDocument.Load(fileName);
            ProceedDocument();
        }

        #endregion ParseAsSourceXmlFile

        #region ParseXmlDocument

        private void ParseXmlDocument(XmlDocument xmlDoc)
        {
            sourceDocument = xmlDoc;
            ProceedDocument();
        }

        #endregion ParseXmlDocument

        #region ProceedDocument

        /// <summary>
        /// Does nothing when there is no document or no autoDesignerTemplate element, which is the
        /// root or sits in a template source file beside its TemplateSource header. Any missing
        /// section is skipped, and its fields keep their defaults, including a null
        /// TemplateGlobalParameters when globalParameters is absent. Logic types are read before
        /// default pages so the ids listed there can be found in pageXmlNodes when FillDefaultPages
        /// runs.
        /// </summary>
        private void ProceedDocument()
        {
            if (sourceDocument == null)
                return;
            // The "//" path searches the whole document and takes the first match in document
            // order, so the element need not be the root.
            XmlNode root = sourceDocument.SelectSingleNode("//autoDesignerTemplate");
            if (root == null)
                return;

            XmlNode general = root.SelectSingleNode("general");
            if (general != null)
                ProceedGeneral(general);
            XmlNode logicTypes = root.SelectSingleNode("logicTypes");
            if (logicTypes != null)
                ProceedLogicTypes(logicTypes);
            XmlNode defaultPages = root.SelectSingleNode("defaultPages");
            if (defaultPages != null)
                ProceedDefaultPages(defaultPages);
            XmlNode globalParameters = root.SelectSingleNode("globalParameters");
            if (globalParameters != null)
                ProceedGlobalParameters(globalParameters);
        }

        #endregion ProceedDocument

        #region ProceedGeneral

        private void ProceedGeneral(XmlNode generalNode)
        {
            // Each of these strings is null when its child element is absent.
            title = GetStringInChild(generalNode, "title");
            description = GetStringInChild(generalNode, "description");
            author = GetStringInChild(generalNode, "author");
            // new Version(null) throws, so a general section must contain a version element.
            version = new Version(GetStringInChild(generalNode, "version"));
            // Also mandatory: GetDateTimeFromChild throws if releaseDate or any of its parts is
            // missing.
            releaseDate = GetDateTimeFromChild(generalNode);
            website = GetStringInChild(generalNode, "website");
            tType = GetStringInChild(generalNode, "type");
            category = GetStringInChild(generalNode, "category");
            additionalsFolder = GetStringInChild(generalNode, "additionalsFolder");
            // Example: sourceFile "C:\t\a.xml" with additionalsFolder "img" gives "C:\t\img".
            if (!String.IsNullOrEmpty(sourceFile))
                if (!String.IsNullOrEmpty(additionalsFolder))
                    fullAdditionalsFolder = Path.Combine(Path.GetDirectoryName(sourceFile), additionalsFolder);
            // Runs last because ParseImage reads FullAdditionalsFolder, which is only set a few
            // lines above.
            previewImage = GetImage(generalNode); ;
        }

        #endregion ProceedGeneral

        #region ProceedGlobalParameters

        private void ProceedGlobalParameters(XmlNode globalParametersNode)
        {
            // These defaults survive only for the sections that are absent. For example, with no
            // printSettings element the result is non-printable, 300x300 DPI, "A4" at 850x1100.
            Boolean isPrintable = false;
            Single dpiHorizontal = 300f;
            Single dpiVertical = 300f;
            String paperSizeName = "A4";
            Int32 widthPaperSize = 850;
            Int32 heightPaperSize = 1100;
            Size size = new Size(1024, 768);
            double scale = 1;
            double baseScale = 1;

            XmlNode printSettings = globalParametersNode.SelectSingleNode("printSettings");
            if (printSettings != null)
            {
                // When printSettings exists, enablePrint is required: Boolean.Parse throws on null
                // or on text other than true or false.
                isPrintable = Boolean.Parse(GetStringInChild(printSettings, "enablePrint"));

                XmlNode dpiSettings = printSettings.SelectSingleNode("DPISettings");
                if (dpiSettings != null)
                {
                    // Invariant culture, so "96.5" parses the same on every machine locale.
                    dpiHorizontal = Single.Parse(GetStringInChild(dpiSettings, "dpiHorizontal"), CultureInfo.InvariantCulture);
                    dpiVertical = Single.Parse(GetStringInChild(dpiSettings, "dpiVertical"), CultureInfo.InvariantCulture);
                }

                XmlNode paperSize = printSettings.SelectSingleNode("paperSize");
                if (paperSize != null)
                {
                    // The paper name comes from the name attribute, not a child element, and is
                    // null if that attribute is missing.
                    paperSizeName = GetString("name", paperSize);
                    // Unlike the DPI values, these use the current culture.
                    widthPaperSize = Int32.Parse(GetStringInChild(paperSize, "width"));
                    heightPaperSize = Int32.Parse(GetStringInChild(paperSize, "height"));
                }
            }
            // Runs unconditionally, so the 1024x768 initializer is always replaced by whatever
            // Conversions.ParseSize returns for the size child's text.
            size = Conversions.ParseSize(GetStringInChild(globalParametersNode, "size"));

            // A missing child or unparseable text leaves baseScale at 0, which the next line maps
            // to 1. An explicit "0" also becomes 1. AllowThousands lets "1,000.5" parse as 1000.5.
            Double.TryParse(GetStringInChild(globalParametersNode, "baseScale"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out baseScale);
            if (baseScale == 0)
                baseScale = 1;

            // Same rules as baseScale: absent, invalid or zero all yield 1.
            Double.TryParse(GetStringInChild(globalParametersNode, "scale"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out scale);
            if (scale == 0)
                scale = 1;

            templateGlobalParameters = new TemplateGlobalParameters(size, new PrintSettings(isPrintable, new DpiSettings(dpiHorizontal, dpiVertical), new PaperSize(paperSizeName, widthPaperSize, heightPaperSize)), baseScale, scale);
        }

        #endregion ProceedGlobalParameters

        #region GetImage

        private Bitmap GetImage(XmlNode parent)
        {
            XmlNode imageNode = parent.SelectSingleNode("previewImage");
            String imagePath = null;
            Bitmap image = null;
            // ParseImage sets at most one of the two outputs, depending on the node's type
            // attribute.
            Parser.ParseImage(this, imageNode, ref imagePath, ref image);
            // A file path is used only when the file exists. Otherwise image is returned, which is
            // still null in the file case.
            if (!String.IsNullOrEmpty(imagePath))
                if (File.Exists(imagePath))
                    return new Bitmap(imagePath);
            return image;
        }

        #endregion GetImage

        #region Parser

        /// <summary>
        /// Static helpers that turn a node's text into values. The simple readers return the type's
        /// default on bad text. The complex readers catch every exception and return an Empty value
        /// or null instead of throwing.
        /// </summary>
        public static class Parser
        {
            #region Simple parsers

            /// <summary>
            /// Unparseable text yields false. A null node throws, because InnerText is read before
            /// TryParse.
            /// </summary>
            public static Boolean GetBool(XmlNode node)
            {
                Boolean value;
                Boolean.TryParse(node.InnerText, out value);
                return value;
            }

            /// <summary>
            /// Invariant culture with thousands separators allowed. Failure yields 0.
            /// </summary>
            public static Single GetFloat(XmlNode node)
            {
                Single value;
                Single.TryParse(node.InnerText, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
                return value;
            }

            /// <summary>
            /// Current culture. Failure or overflow yields 0.
            /// </summary>
            public static Int32 GetInt(XmlNode node)
            {
                Int32 value;
                Int32.TryParse(node.InnerText, out value);
                return value;
            }

            /// <summary>
            /// Text outside 0..255, such as "300", yields 0.
            /// </summary>
            public static Byte GetByte(XmlNode node)
            {
                Byte value;
                Byte.TryParse(node.InnerText, out value);
                return value;
            }

            /// <summary>
            /// The only simple reader that accepts a null node; it returns an empty string rather
            /// than null.
            /// </summary>
            public static String GetString(XmlNode node)
            {
                if (node != null)
                    return node.InnerText;
                else
                    return String.Empty;
            }

            #endregion Simple parsers

            #region Complex parsers

            public static Color GetColor(XmlNode node)
            {
                Color result;
                try
                {
                    // The IsKnownColor flag is true only for the exact, case-sensitive text
                    // "true", so "True" is treated as false.
                    result = Conversions.ParseColor(node.InnerText, node.Attributes["IsKnownColor"] != null && node.Attributes["IsKnownColor"].InnerText == "true");
                }
                catch
                {
                    // Also reached when node is null, since the catch covers the
                    // NullReferenceException.
                    result = Color.Empty;
                }
                return result;
            }

            public static Rectangle GetRectangle(XmlNode node)
            {
                Rectangle result;
                try
                {
                    result = Conversions.ParseRectangle(node.InnerText);
                }
                catch
                {
                    result = Rectangle.Empty;
                }
                return result;
            }

            public static RectangleF GetRectangleF(XmlNode node)
            {
                RectangleF result;
                try
                {
                    result = Conversions.ParseRectangleF(node.InnerText);
                }
                catch
                {
                    result = RectangleF.Empty;
                }
                return result;
            }

            public static PointF[] GetPointFArray(XmlNode node)
            {
                try
                {
                    // ChildNodes includes every child node, not only elements, so each one takes a
                    // slot. A single failing child discards the whole array.
                    XmlNodeList list = node.ChildNodes;
                    PointF[] result = new PointF[list.Count];
                    for (int i = 0; i < list.Count; i++)
                        result[i] = Conversions.ParsePointF(list[i].InnerText);
                    return result;
                }
                catch
                {
                    return null;
                }
            }

            public static Point GetPoint(XmlNode node)
            {
                Point result;
                try
                {
                    result = Conversions.ParsePoint(node.InnerText);
                }
                catch
                {
                    result = Point.Empty;
                }
                return result;
            }

            public static PointF GetPointF(XmlNode node)
            {
                PointF result;
                try
                {
                    result = Conversions.ParsePointF(node.InnerText);
                }
                catch
                {
                    result = PointF.Empty;
                }
                return result;
            }

            public static Size GetSize(XmlNode node)
            {
                Size result;
                try
                {
                    result = Conversions.ParseSize(node.InnerText);
                }
                catch
                {
                    result = Size.Empty;
                }
                return result;
            }

            public static SizeF GetSizeF(XmlNode node)
            {
                SizeF result;
                try
                {
                    result = Conversions.ParseSizeF(node.InnerText);
                }
                catch
                {
                    result = SizeF.Empty;
                }
                return result;
            }

            /// <summary>
            /// On any failure, the fallback font is the generic sans-serif family with whatever
            /// size and style were parsed before the failure, using the default font size when no
            /// positive size was parsed. For example, a bad "italic" value
            /// keeps the parsed size and bold, and the style stays at whatever had been assigned so
            /// far.
            /// </summary>
            public static Font GetFont(XmlNode node)
            {
                String name;
                float size = 0F;
                bool bold = false;
                bool italic = false;
                bool underline = false;
                bool strikeout = false;
                FontStyle style = FontStyle.Regular;

                try
                {
                    // Every child element is required. A missing one raises
                    // NullReferenceException, which lands in the catch.
                    name = node.SelectSingleNode("name").InnerText;
                    size = float.Parse(node.SelectSingleNode("size").InnerText, CultureInfo.InvariantCulture);
                    bold = bool.Parse(node.SelectSingleNode("bold").InnerText);
                    italic = bool.Parse(node.SelectSingleNode("italic").InnerText);
                    underline = bool.Parse(node.SelectSingleNode("underline").InnerText);
                    strikeout = bool.Parse(node.SelectSingleNode("strikeout").InnerText);
                    // style is composed only after all four flags have parsed. A failure in any
                    // earlier step therefore falls back with Regular style, while a failure in the
                    // Font constructor, such as an unknown family name, keeps the composed style.
                    style = FontStyle.Regular;
                    if (bold)
                        style |= FontStyle.Bold;
                    if (italic)
                        style |= FontStyle.Italic;
                    if (underline)
                        style |= FontStyle.Underline;
                    if (strikeout)
                        style |= FontStyle.Strikeout;
                    return new Font(new FontFamily(name), size, style);
                }
                catch
                {
                    // Example: size "14" parsed, then a bad "italic" gives generic sans-serif at
                    // 14 in Regular style.
                    return new Font(FontFamily.GenericSansSerif, size > 0 ? size : SystemFonts.DefaultFont.Size, style);
                }
            }

            public static StringFormat GetStringFormat(XmlNode node)
            {
                StringFormat format, result;
                try
                {
                    // A copy of GenericTypographic, so changing it does not alter the shared
                    // instance.
                    format = new StringFormat(StringFormat.GenericTypographic);
                    // Enum.Parse ignores case, so "center" matches Center. A missing child or
                    // unknown name makes the method return null instead of a partly set format.
                    format.Alignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), node.SelectSingleNode("align").InnerText, true);
                    format.LineAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), node.SelectSingleNode("lineAlign").InnerText, true);
                    format.Trimming = (StringTrimming)Enum.Parse(typeof(StringTrimming), node.SelectSingleNode("trimming").InnerText, true);
                    result = format;
                }
                catch
                {
                    result = null;
                }
                return result;
            }
            #endregion Complex parsers

            #region Common parsers

            #region ParseImage

            public static void ParseImage(XmlBasedTemplate template, XmlNode node, ref String imageAsPath, ref Bitmap imageAsBitmap)
            {
                // An absent node, absent type attribute or unrecognised type leaves both ref
                // arguments unchanged.
                if (node == null)
                    return;
                XmlAttribute source = node.Attributes["type"];
                if (source != null)
                {
                    switch (source.Value)
                    {
                        case "file":
                            // Path.Combine returns the node text unchanged when that text is
                            // already rooted, so absolute paths bypass the additionals folder.
                            if (template.FullAdditionalsFolder != null)
                                imageAsPath = Path.Combine(template.FullAdditionalsFolder, node.InnerText);
                            else
                                imageAsPath = node.InnerText;
                            break;
                        case "base64":
                            imageAsBitmap = Base64Encoding.FromBase64<Bitmap>(node.InnerText);
                            break;
                        case "resources":
                            // Whatever the resource holds, anything that is not a Bitmap becomes
                            // null through the as cast.
                            imageAsBitmap = template.ResourceManager.GetObject(node.InnerText) as Bitmap;
                            break;
                    }
                }
            }
            #endregion ParseImage

            #endregion Common parsers
        }

        #endregion Parser

        #region GetStringInChild

        /// <summary>
        /// Returns null, not an empty string, when the child is missing. Several callers test
        /// IsNullOrEmpty or pass the result straight to Parse methods that throw on null.
        /// </summary>
        private String GetStringInChild(XmlNode parent, String childName)
        {
            XmlNode child = parent.SelectSingleNode(childName);
            if (child != null)
                return child.InnerText;
            return null;
        }

        #endregion GetStringInChild

        #region GetString

        /// <summary>
        /// Reads an attribute, not a child. The attribute name comes first, and null is returned
        /// for a null parent or a missing attribute.
        /// </summary>
        private String GetString(String itemName, XmlNode parent)
        {
            if(parent == null || parent.Attributes[itemName] == null)
                return null;
            return parent.Attributes[itemName].Value;
        }

        #endregion GetString

        #region ProceedLogicTypes

        private void ProceedLogicTypes(XmlNode logicTypesNode)
        {
            XmlNodeList nodes = logicTypesNode.SelectNodes("logicType"); ;
            if (nodes != null)
            {
                foreach (XmlNode pageNode in nodes)
                {
                    // The id attribute becomes both the dictionary key and the PageType id,
                    // linking pageTypes and pageXmlNodes.
                    String id = GetString("id", pageNode);
                    String t = GetStringInChild(pageNode, "title");
                    String desc = GetStringInChild(pageNode, "description");
                    // The whole logicType node is kept, because pages are parsed from it later
                    // rather than now.
                    pageXmlNodes.Add(id, pageNode);
                    pageTypes.AddType(new PageType(id, t, desc));
                }
            }
        }

        #endregion ProceedLogicTypes

        #region ProceedDefaultPages

        private void ProceedDefaultPages(XmlNode defaultPagesNode)
        {
            XmlNodeList nodes = defaultPagesNode.SelectNodes("pageTypeId");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // Stored as raw text and checked against pageXmlNodes only when
                    // FillDefaultPages runs.
                    defaultPages.Add(node.InnerText);
                }
            }
        }

        #endregion ProceedDefaultPages

        #region ParseAsFullPage

        private Page ParseAsFullPage(XmlNode pageNode)
        {
            XmlNode pageSettingsNode = pageNode.SelectSingleNode("pageSettings");
            String differentFirstPageSettings = null;
            String useFirstPageSettingsForOtherPages = null;

            if (pageSettingsNode != null)
            {
                differentFirstPageSettings = GetStringInChild(pageSettingsNode, "useDifferFirstPageSettings");
                useFirstPageSettingsForOtherPages = GetStringInChild(pageSettingsNode, "useMainPageSettForOtherPages");
            }


            // An absent or empty flag means false. Any other text must be "true" or "false" for
            // Boolean.Parse, which ignores case, or a FormatException is thrown.
            Boolean useDifferentFirstPage = !String.IsNullOrEmpty(differentFirstPageSettings) && Boolean.Parse(differentFirstPageSettings);
            Boolean useFirstForOtherPages = !String.IsNullOrEmpty(useFirstPageSettingsForOtherPages) && Boolean.Parse(useFirstPageSettingsForOtherPages);

            String showLogicTypePageStr = GetStringInChild(pageNode, "isShowLogicTypeContents");
            Boolean showLogicTypePage = !String.IsNullOrEmpty(showLogicTypePageStr) && Boolean.Parse(showLogicTypePageStr);

            String name = GetStringInChild(pageNode, "title");
            // Without a layers element the page gets an empty container, and no item events are
            // raised.
            XmlNode layersNode = pageNode.SelectSingleNode("layers");
            LayersContainer layers;
            if (layersNode != null)
                layers = ParseAsLayersContainer(layersNode);
            else
                layers = new LayersContainer();
            // The id attribute is read directly here, so its absence throws
            // NullReferenceException. The page type comes from pageTypes, filled during
            // construction.
            Page result = new Page(pageTypes[pageNode.Attributes["id"].InnerText], name, useDifferentFirstPage, useFirstForOtherPages, layers, showLogicTypePage);
            return result;
        }

        #endregion ParseAsFullPage

        #region ParseAsLayersContainer

        private LayersContainer ParseAsLayersContainer(XmlNode layersContainerNode)
        {
            LayersContainer layersContainer = new LayersContainer();
            // Layers are parsed in document order into one container. ParseAsParents relies on
            // this order to find parent layers by name.
            XmlNodeList nodes = layersContainerNode.SelectNodes("layer");
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    ParseAsLayer(node, layersContainer);
                }
            }

            return layersContainer;
        }

        #endregion ParseAsLayersContainer

        #region ParseAsLayer

        private void ParseAsLayer(XmlNode layerNode, LayersContainer layersContainer)
        {
            Layer[] parents = null;
            LayerMeta meta = null;
            Item it = null;
            ItemConfiguration itc = null;
            Boolean putAtLabelsLayer = false;
            XmlAttribute attr = layerNode.Attributes["isLabelsLayer"];

            // Text that is not a valid boolean leaves putAtLabelsLayer false.
            if(attr!= null)
                Boolean.TryParse(attr.InnerText, out putAtLabelsLayer);

            XmlNode metaNode = layerNode.SelectSingleNode("general");
            if (metaNode != null)
                meta = ParseAsLayerMeta(metaNode);
            XmlNode itemNode = layerNode.SelectSingleNode("item");
            // Item and configuration are requested separately, each raising its own event, and
            // either may come back null.
            if (itemNode != null)
                it = ParseAsItem(itemNode);
            XmlNode itemConfigNode = layerNode.SelectSingleNode("itemConfig");
            if (itemConfigNode != null)
                itc = ParseAsItemConfiguration(itemConfigNode);

            XmlNode parentsNode = layerNode.SelectSingleNode("parents");
            // Parents are resolved before this layer is added, so only layers listed earlier in
            // the same container are present to be looked up.
            if (parentsNode != null)
                parents = ParseAsParents(parentsNode, layersContainer);
            // The layer is added even when meta, item and configuration are all null.
            layersContainer.Add(meta, it, itc, putAtLabelsLayer, true, null, parents);
        }

        #endregion ParseAsLayer

        #region ParseAsParentsArray

        private Layer[] ParseAsParents(XmlNode parentsNode, LayersContainer container)
        {
            XmlNodeList nodes = parentsNode.SelectNodes("name");
            if (nodes != null)
            {
                Layer[] result = new Layer[nodes.Count];
                Int32 i = 0;
                foreach (XmlNode s in nodes)
                {
                    // Each name is looked up through the container's string indexer, in the order
                    // the names appear.
                    result[i++] = container[s.InnerText];
                }
                return result;
            }
            return null;
        }

        #endregion ParseAsParentsArray

        #region ParseAsLayerMeta

        private LayerMeta ParseAsLayerMeta(XmlNode metaNode)
        {
            // The id attribute becomes the layer name, and the category child is passed in the
            // info position of the LayerMeta constructor.
            String name = GetString("id", metaNode);
            String title = GetStringInChild(metaNode, "title");
            String info = GetStringInChild(metaNode, "category");
            String desc = GetStringInChild(metaNode, "description");
            PointF[] polygon = ParseAsPointFArray(metaNode.SelectSingleNode("polygon"));
            return new LayerMeta(name, info, title, desc, polygon);
        }

        #endregion ParseAsLayerMeta

        #region ParseAsPointFArray

        /// <summary>
        /// Only point elements count, unlike Parser.GetPointFArray, which takes every child node.
        /// Null is returned when there is no polygon element.
        /// </summary>
        private PointF[] ParseAsPointFArray(XmlNode polygonNode)
        {
            if (polygonNode == null)
                return null;
            XmlNodeList nodes = polygonNode.SelectNodes("point");
            PointF[] result = null;
            if (nodes != null)
            {
                Int32 i = 0;
                result = new PointF[nodes.Count];
                foreach (XmlNode node in nodes)
                {
                    // Empty text becomes PointF.Empty so indices stay aligned. For example, three
                    // points with the second empty give [p1, (0,0), p3].
                    if (!String.IsNullOrEmpty(node.InnerText))
                        result[i] = Conversions.ParsePointF(node.InnerText);
                    else
                        result[i] = PointF.Empty;
                    i++;
                }
            }
            return result;
        }

        #endregion ParseAsPointFArray

        #region ParseAsItem

        private Item ParseAsItem(XmlNode itemNode)
        {
            ItemRequestEventArgs e = null;
            // A guid attribute takes precedence over type. A malformed guid makes new Guid throw
            // FormatException.
            XmlAttribute attr = itemNode.Attributes["guid"];
            if (attr != null)
            {
                String id = attr.InnerText;
                e = new ItemRequestEventArgs(new Guid(id));
            }
            else
            {
                // With neither attribute present, Attributes["type"] is null and this line throws.
                String id = itemNode.Attributes["type"].InnerText;
                e = new ItemRequestEventArgs(id);
            }
            OnItemRequest(this, e);
            if (e.Item != null)
            {
                // The item reads its own settings from the same item node. The template is passed
                // so it can reach FullAdditionalsFolder and ResourceManager, for example through
                // Parser.ParseImage.
                if (e.Item != null && e.Item is IXmlParsableItem)
                    (e.Item as IXmlParsableItem).ParseItem(this, itemNode);
                return e.Item;
            }
            // Returned when no handler supplied an item.
            return null;
        }

        #endregion ParseAsItem

        #region ParseAsItemConfiguration

        private ItemConfiguration ParseAsItemConfiguration(XmlNode itemNode)
        {
            ItemConfigRequestEventArgs e = null;
            // Same lookup rules as ParseAsItem: guid first, otherwise the type attribute is
            // required.
            XmlAttribute attr = itemNode.Attributes["guid"];
            if (attr != null)
            {
                String id = attr.InnerText;
                e = new ItemConfigRequestEventArgs(new Guid(id));
            }
            else
            {
                String id = itemNode.Attributes["type"].InnerText;
                e = new ItemConfigRequestEventArgs(id);
            }
            OnItemConfigurationRequest(this, e);
            if (e.ItemConfig != null)
            {
                // The configuration parses its own settings from the itemConfig node when it
                // implements IXmlParsableItem.
                if (e.ItemConfig != null && e.ItemConfig is IXmlParsableItem)
                    (e.ItemConfig as IXmlParsableItem).ParseItem(this, itemNode);
                return e.ItemConfig;
            }
            return null;
        }

        #endregion ParseAsItemConfiguration

        #region GetDateTimeFromChild

        private DateTime GetDateTimeFromChild(XmlNode parent)
        {
            XmlNode releaseDate = parent.SelectSingleNode("releaseDate");
            Int32 year = 0;
            Int32 month = 0;
            Int32 day = 0;
            // All three parts are required and parsed with the invariant culture. A missing
            // releaseDate element throws NullReferenceException in GetStringInChild.
            year = Int32.Parse(GetStringInChild(releaseDate, "year"), CultureInfo.InvariantCulture);
            month = Int32.Parse(GetStringInChild(releaseDate, "month"), CultureInfo.InvariantCulture);
            day = Int32.Parse(GetStringInChild(releaseDate, "day"), CultureInfo.InvariantCulture);
            // Impossible dates such as month 13 or 31 April make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return new DateTime(year, month, day);
        }

        #endregion GetDateTimeFromChild

        #region GetRectangleFromParams

        private PointF[] GetRectangleFromParams(Int32 x, Int32 y, Int32 width, Int32 height)
        {
            // The integer rectangle is widened to RectangleF and turned into corners by the
            // overload below.
            return GetRectangleFromParams((RectangleF)new Rectangle(x, y, width, height));
        }

        #endregion GetRectangleFromParams

        #region GetRectangleFromRectangle

        private PointF[] GetRectangleFromParams(RectangleF rect)
        {
            // Corners run top-left, top-right, bottom-right, bottom-left. For example, x=10, y=20,
            // width 30, height 40 gives (10,20), (40,20), (40,60), (10,60).
            PointF[] result = new PointF[4];
            result[0] = new PointF(rect.Left, rect.Top);
            result[1] = new PointF(rect.Right, rect.Top);
            result[2] = new PointF(rect.Right, rect.Bottom);
            result[3] = new PointF(rect.Left, rect.Bottom);
            return result;
        }

        #endregion GetRectangleFromRectangle

        #region GetDocumentFromString

        /// <summary>
        /// Returns new XmlDocument created from specified xml string.
        /// </summary>
        /// <param name="xmlString">Xml string.</param>
        /// <returns>New XmlDocument created from specified xml string.</returns>
        public static XmlDocument GetXmlDocumentFromString(String xmlString)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // As in ParseAsSourceXmlFile, no resolver is set, so external DTDs and entities are
            // not fetched. The result can be passed to the XmlDocument constructor.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);
            return xmlDoc;
        }


        #endregion GetDocumentFromString

        #endregion

        #region Properties

        #region Title

        /// <summary>
        /// Null when the general section or its title child is missing.
        /// </summary>
        public override String Title
        {
            get
            {
                return title;
            }
        }

        #endregion Title

        #region Description

        public override String Description
        {
            get
            {
                return description;
            }
        }

        #endregion Description

        #region Author

        public override String Author
        {
            get
            {
                return author;
            }
        }

        #endregion Author

        #region Version

        public override Version Version
        {
            get
            {
                return version;
            }
        }

        #endregion Version

        #region ReleaseDate

        /// <summary>
        /// DateTime.MinValue when the document has no general section.
        /// </summary>
        public override DateTime ReleaseDate
        {
            get
            {
                return releaseDate;
            }
        }

        #endregion ReleaseDate

        #region WebSite

        public override String WebSite
        {
            get
            {
                return website;
            }
        }

        #endregion WebSite

        #region Type

        public override String Type
        {
            get
            {
                return tType;
            }
        }

        #endregion Type

        #region Category

        public override String Category
        {
            get
            {
                return category;
            }
        }

        #endregion Category

        #region PreviewImage

        /// <summary>
        /// Null when there is no previewImage, its source is unknown, or its file does not exist.
        /// </summary>
        public override Bitmap PreviewImage
        {
            get
            {
                return previewImage;
            }
        }

        #endregion PreviewImage

        #region AdditionalsFolder

        /// <summary>
        /// The raw text from the general section, unresolved. Use FullAdditionalsFolder for the
        /// path actually used for images.
        /// </summary>
        public String AdditionalsFolder
        {
            get
            {
                return additionalsFolder;
            }
        }

        #endregion AdditionalsFolder

        #region FullAdditionalsFolder

        /// <summary>
        /// Null for templates built from an XmlDocument, or when either part of the path is empty.
        /// </summary>
        public String FullAdditionalsFolder
        {
            get
            {
                return fullAdditionalsFolder;
            }
        }

        #endregion FullAdditionalsFolder

        #region ResourceManager


        /// <summary>
        /// Null for templates loaded through the file-path constructor.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get
            {
                return resourceMan;
            }
        }

        #endregion ResourceManager

        #endregion Properties
    }
}
