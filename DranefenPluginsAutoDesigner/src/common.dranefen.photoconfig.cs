/*
 * Holds the settings of one photo layer: an in-memory bitmap or a file path, a crop rectangle, a
 * rotation and a flip. It moves them in and out of XML in two ways. ReadXml and WriteXml are one
 * pair and must agree on element order: link flag, image string, rectangle attributes, rotation,
 * flip. WriteXml embeds pixels as base64 JPEG when it can and falls back to writing the path, and
 * ReadXml leaves at most one of bitmap and path set. ParseItem fills the same fields from a
 * template node instead, and Clone copies them into a new instance.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Dranefen.Imaging;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;
using System.Globalization;
using System.IO;

namespace Dranefen.Plugins.AutoDesigner
{
    /// <summary>
    /// Stores the configuration of a photo.
    /// </summary>
    [Key("photoconfig")]
    [Guid("84574968-a0c1-4988-b95f-82f90c1a3776")]
    public sealed class PhotoItemConfig :
        ItemConfiguration, IXmlSerializable, IXmlParsableItem
    {
        #region Ctros

        /// <summary>
        /// An empty configuration: no photo yet. Also used by XmlSerializer.
        /// </summary>
        public PhotoItemConfig()
        {
        }

        /// <summary>
        /// Stores the given bitmap reference rather than a copy and leaves the path null, so Draw
        /// and WriteXml both work from the bitmap.
        /// </summary>
        public PhotoItemConfig(Bitmap photo, Rectangle sourceRectangle,
            RotateType rotateType, FlipType flipType)
        {
            this.photo = photo;
            this.sourceRect = sourceRectangle;
            this.flip = flipType;
            this.rotation = rotateType;
        }

        /// <summary>
        /// Path-only form: the photo stays null, so the file is opened when the item is drawn and
        /// read again by WriteXml to embed its pixels.
        /// </summary>
        public PhotoItemConfig(string photoSource, Rectangle sourceRectangle,
            RotateType rotateType, FlipType flipType)
        {
            this.photoSource = photoSource;
            this.sourceRect = sourceRectangle;
            this.flip = flipType;
            this.rotation = rotateType;
        }

        #endregion
        #region Keys

        /// <summary>
        /// Names are resolved once when the type loads, and ReadXml must meet them in the same
        /// order WriteXml writes them for a round trip to work.
        /// </summary>
        private static readonly string ContainsLinkKey = StringResolver.LookupString(1792564842);
        private static readonly string ImageStringKey = StringResolver.LookupString(1792564863);
        private static readonly string RectangleKey = StringResolver.LookupString(1792565190);
        private static readonly string RectangleTopKey = StringResolver.LookupString(1792565134);
        private static readonly string RectangleLeftKey = StringResolver.LookupString(1792565144);
        private static readonly string RectangleWidthKey = StringResolver.LookupString(1792565141);
        private static readonly string RectangleHeightKey = StringResolver.LookupString(1792565153);
        private static readonly string RotationKey = StringResolver.LookupString(1792565180);
        private static readonly string FlipKey = StringResolver.LookupString(1792565197);
        private static readonly string SourceIsNullMessage = StringResolver.LookupString(1792565228);
        /// <summary>
        /// These three are XPath queries that only ParseItem uses, run against the item's own node.
        /// </summary>
        private static readonly string PhotoNodePath = StringResolver.LookupString(1792560603);
        private static readonly string SourceRectanglePath = StringResolver.LookupString(1792565222);
        private static readonly string EditorNodePath = StringResolver.LookupString(1792565004);
        private static readonly string EditorRotationAttribute = StringResolver.LookupString(1792565023);
        private static readonly string EditorFlipAttribute = StringResolver.LookupString(1792565038);

        #endregion
        #region Members

        /// <summary>
        /// ReadXml leaves at most one of photo and photoSource set, and ParseItem passes both to
        /// the template parser by reference.
        /// </summary>
        private Bitmap photo = null;
        private string photoSource = null;
        /// <summary>
        /// Rectangle.Empty (all zero) means no crop was chosen, and PhotoItem.Draw then fits the
        /// whole photo to its natural size instead.
        /// </summary>
        private Rectangle sourceRect;
        private RotateType rotation;
        private FlipType flip;

        public Bitmap Photo { get { return this.photo; } }
        public string SourceFile { get { return this.photoSource; } }
        internal void SetSourceFile(string value) { this.photoSource = value; }
        public Rectangle SourceRectangle { get { return this.sourceRect; } }
        internal void SetSourceRectangle(Rectangle value) { this.sourceRect = value; }
        public RotateType Rotation { get { return this.rotation; } }
        public FlipType Flip { get { return this.flip; } }

        #endregion
        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema() { return null; }

        /// <summary>
        /// Expects the reader on the wrapper element around WriteXml's content; the first Read
        /// steps from its start tag toward the first child.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader r)
        {
            r.Read();

            // If the first child is not the link flag, it is not consumed and the content counts
            // as a link, so the image string below is taken as a path. Otherwise the flag is true
            // only when its text equals bool.TrueString, which is what WriteXml's
            // invariant-culture ToString produces for true.
            bool containsLink = (r.Name != ContainsLinkKey) ||
                r.ReadElementString(ContainsLinkKey) == bool.TrueString;

            string imageString = r.ReadElementString(ImageStringKey);
            if (containsLink)
            {
                this.photo = null;
                this.photoSource = imageString;
            }
            else
            {
                this.photoSource = null;

                // An empty image string, which WriteXml writes when there is neither a bitmap nor
                // a path, yields no photo.
                this.photo = string.IsNullOrEmpty(imageString) ? null : base64ToImage(imageString);
            }

            // Read SourceRectangle
            int top = int.Parse(r.GetAttribute(RectangleTopKey)),
                left = int.Parse(r.GetAttribute(RectangleLeftKey)),
                width = int.Parse(r.GetAttribute(RectangleWidthKey)),
                height = int.Parse(r.GetAttribute(RectangleHeightKey));

            // The attributes are read while the reader still sits on the rectangle element, and
            // ReadStartElement then moves past it, including the self-closing tag WriteXml
            // produces.
            r.ReadStartElement();

            // Rectangle takes x and y first, so left goes before top here, although WriteXml
            // writes top first.
            this.sourceRect = new Rectangle(left, top, width, height);

            // Enum.Parse accepts the member names that ToString wrote in WriteXml and throws on
            // any other text.
            this.rotation = (RotateType)Enum.Parse(typeof(RotateType),
                r.ReadElementString(RotationKey));

            this.flip = (FlipType)Enum.Parse(typeof(FlipType),
                r.ReadElementString(FlipKey));

            // Closes the wrapper element that the first Read stepped into.
            r.ReadEndElement();
        }

        /// <summary>
        /// Picks what to embed in this order: the in-memory photo as base64 JPEG; otherwise the
        /// file at photoSource, loaded and encoded the same way; otherwise, if that load throws,
        /// the path itself with the link flag set to true. With neither a photo nor a path, it
        /// writes an empty image string and a false flag.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter w)
        {
            bool containsLink = false;
            string imageString = photo != null ? imageToBase64(photo) : string.Empty;
            if (string.IsNullOrEmpty(imageString))
            {
                if (!string.IsNullOrEmpty(this.photoSource))
                {
                    try
                    {
                        using (Image linkedImage = Image.FromFile(this.photoSource))
                        {
                            // A file that loads as an Image but not as a Bitmap gives null here,
                            // which imageToBase64 rejects by throwing, so the catch below stores
                            // the path instead.
                            imageString = imageToBase64(linkedImage as Bitmap);
                        }
                        containsLink = false;
                    }
                    catch (Exception)
                    {
                        // A missing or unreadable file leaves the configuration saved as a link
                        // instead of failing the whole write.
                        containsLink = true;
                        imageString = this.photoSource;
                    }
                }
            }

            // Written in exactly the order ReadXml consumes them.
            w.WriteElementString(ContainsLinkKey,
                containsLink.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString(ImageStringKey, imageString);

            // save rect
            w.WriteStartElement(RectangleKey);
            w.WriteAttributeString(RectangleTopKey,
                this.sourceRect.Top.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(RectangleLeftKey,
                this.sourceRect.Left.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(RectangleWidthKey,
                this.sourceRect.Width.ToString(CultureInfo.InvariantCulture));
            w.WriteAttributeString(RectangleHeightKey,
                this.sourceRect.Height.ToString(CultureInfo.InvariantCulture));

            // The rectangle element carries only attributes, so it ends up as an empty element.
            w.WriteEndElement();

            w.WriteElementString(RotationKey, this.rotation.ToString());
            w.WriteElementString(FlipKey, this.flip.ToString());
        }

        #region Serialization/Deserialization helpers

        /// <summary>
        /// Re-encodes the bitmap as JPEG at quality 100 with the codec ImagingHelpers finds for
        /// that format, so the stored bytes are JPEG whatever format the source file had.
        /// </summary>
        private string imageToBase64(Bitmap source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(SourceIsNullMessage);
            }

            MemoryStream stream = new MemoryStream();
            EncoderParameters encoderParams = new EncoderParameters(1);
            encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);
            source.Save(stream, ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg), encoderParams);
            stream.Seek(0, SeekOrigin.Begin);
            byte[] encoded = stream.ToArray();
            return Convert.ToBase64String(encoded);
        }

        /// <summary>
        /// Null or empty input gives null, and text that is not valid base64 makes Convert throw a
        /// FormatException.
        /// </summary>
        private Bitmap base64ToImage(string base64string)
        {
            if (string.IsNullOrEmpty(base64string))
            {
                return null;
            }
            byte[] decoded = Convert.FromBase64String(base64string);

            // The stream is not disposed, because a Bitmap built from a stream keeps reading from
            // it for as long as the bitmap lives.
            MemoryStream stream = new MemoryStream(decoded, true);
            return new Bitmap(stream);
        }

        #endregion

        #endregion
        #region IXmlParsableItem Members

        /// <summary>
        /// Each of the three nodes is optional. A missing node, or rectangle text that is empty,
        /// keeps the field's current value. The photo node goes to the template parser, which
        /// receives both the path and the bitmap field by reference.
        /// </summary>
        public void ParseItem(XmlBasedTemplate template, XmlNode node)
        {
            #region parse Photo

            XmlNode photoNode = node.SelectSingleNode(PhotoNodePath);
            if (photoNode != null)
                XmlBasedTemplate.Parser.ParseImage(template, photoNode,
                    ref this.photoSource, ref this.photo);

            #endregion
            #region parse SourceRectangle

            XmlNode sourceRectNode = node.SelectSingleNode(SourceRectanglePath);
            if (sourceRectNode != null)
            {
                if (!string.IsNullOrEmpty(sourceRectNode.InnerText))
                {
                    this.sourceRect = Dranefen.General.Conversions.ParseRectangle(sourceRectNode.InnerText);
                }
            }

            #endregion
            #region parse Editor

            XmlNode editorNode = node.SelectSingleNode(EditorNodePath);
            if (editorNode != null)
            {
                // When the editor node exists, both attributes must be present and hold enum
                // member names; otherwise the attribute lookup or Enum.Parse throws.
                this.rotation = (RotateType)Enum.Parse(typeof(RotateType),
                    editorNode.Attributes[EditorRotationAttribute].Value);
                this.flip = (FlipType)Enum.Parse(typeof(FlipType),
                    editorNode.Attributes[EditorFlipAttribute].Value);
            }

            #endregion
        }

        #endregion
        #region Overrides

        /// <summary>
        /// The bitmap handed to the new instance is the same object, not a copy, so both
        /// configurations share it. The rectangle, rotation and flip are value types and are
        /// copied.
        /// </summary>
        public override ItemConfiguration Clone()
        {
            // The clone keeps the path when one is set, and otherwise the in-memory photo.
            if (string.IsNullOrEmpty(this.photoSource) && this.photo != null)
                return new PhotoItemConfig(this.photo, this.sourceRect, this.rotation, this.flip);
            return new PhotoItemConfig(this.photoSource, this.sourceRect, this.rotation, this.flip);
        }

        #endregion
    }
}
