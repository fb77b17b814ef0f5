using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Globalization;
using Dranefen.General;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

namespace Dranefen.Plugins.AutoDesigner
{
	/// <summary>
	/// Defines the configuration object for an item of type <see cref="TextItem"/>.
	/// </summary>
	[Key("textconfig"),
	Guid("a3a08a95-79e0-44f3-aef4-03c3c8511e0a")]
	public sealed partial class TextItemConfig : ItemConfiguration, 
		IXmlSerializable,
		IXmlParsableItem
	{
		#region xml serialization

		/// <summary>
		/// from IXmlSerializable - unused and for future use only.
		/// </summary>
		/// <returns> null</returns>
		XmlSchema IXmlSerializable.GetSchema() {
			// Returning null is the usual IXmlSerializable answer when no schema is provided.
			return null;
		}

		/// <summary>
		/// from IXmlSerializable - enables serialization of fonts.
		/// </summary>
		/// <param name="reader"></param>
		void IXmlSerializable.ReadXml(XmlReader reader) {
			// Steps from the configuration's own start element to its first child. Elements are
			// then read by name in a fixed order, which must match the order WriteXml writes them,
			// or ReadElementString throws.
			reader.Read();

			this.text = reader.ReadElementString("text");

			this.font = Base64Encoding.FromBase64<Font>(reader.ReadElementString("font"));

			// Colors travel as ARGB integers. The default shadow color, black at alpha 100, is
			// stored as 1677721600.
			int color = int.Parse(reader.ReadElementString("color"));
			this.color = Color.FromArgb(color);

			this.shadowed = bool.Parse(reader.ReadElementString("shadowed"));

			// The offset is written as "X, Y", for example "2, 2" for the default.
			Point o = Conversions.ParsePoint(reader.ReadElementString("shadow"));
			this.shadowOffset = o;

			int sc = int.Parse(reader.ReadElementString("shadowColor"));
			this.shadowColor = Color.FromArgb(sc);

			reader.ReadStartElement("textformat");
			// Only alignment, line alignment and right-to-left survive the round trip. Every other
			// setting comes back at the StringFormat defaults.
			this.format = new StringFormat();
			this.format.Alignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadElementString("alignment"));
			this.format.LineAlignment = (StringAlignment)Enum.Parse(typeof(StringAlignment), reader.ReadElementString("linealignment"));
			bool rightToLeft = bool.Parse(reader.ReadElementString("righttoleft"));
			if (rightToLeft) {
				this.format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}
			// Closes the textformat element.
			reader.ReadEndElement();
			// Closes the configuration's own element, as XmlSerializer expects of ReadXml.
			reader.ReadEndElement();
		}

		/// <summary>
		/// from IXmlSerializable - enables serialization of fonts and custom data.
		/// </summary>
		/// <param name="writer"></param>
		void IXmlSerializable.WriteXml(XmlWriter writer) {
			// The caller writes the enclosing element, so only the children are written here, in
			// the order ReadXml reads them back.
			writer.WriteElementString("text", this.text);
			writer.WriteElementString("font", Base64Encoding.ToBase64<Font>(this.font));
			writer.WriteElementString("color", this.color.ToArgb().ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("shadowed", this.shadowed.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("shadow", string.Format("{0}, {1}", this.shadowOffset.X, this.shadowOffset.Y));
			writer.WriteElementString("shadowColor", this.shadowColor.ToArgb().ToString(CultureInfo.InvariantCulture));
			writer.WriteStartElement("textformat");
			writer.WriteElementString("alignment", this.format.Alignment.ToString());
			writer.WriteElementString("linealignment", this.format.LineAlignment.ToString());
			// Of all the format flags, only the right-to-left direction is kept.
			bool rightToLeft = (this.format.FormatFlags & StringFormatFlags.DirectionRightToLeft) != 0;
			writer.WriteElementString("righttoleft", rightToLeft.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}
		#endregion

		#region members

		/// <summary>
		/// holds the text.
		/// </summary>
		private string text;

		/// <summary>
		/// holds the font.
		/// </summary>
		private System.Drawing.Font font;

		/// <summary>
		/// holds the text color.
		/// </summary>
		private Color color;

		/// <summary>
		/// indicates whether the text should have a shadow.
		/// </summary>
		private bool shadowed;

		/// <summary>
		/// holds the offset value of the shadow to the text.
		/// </summary>
		private Point shadowOffset = new Point(2, 2);

		/// <summary>
		/// holds the color of the shadow.
		/// </summary>
		private Color shadowColor = Color.FromArgb(100, Color.Black);

		/// <summary>
		/// represents the text format including alignment,
		/// linealignment and direction.
		/// </summary>
		private StringFormat format;


		#endregion

		#region construction

		/// <summary>
		/// Initializes a new <see cref="TextItemConfig"/> instance.
		/// </summary>
		public TextItemConfig()
		{}

		/// <summary>
		/// Initializes a new <see cref="TextItemConfig"/> instance without a shadow.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font">the font to use</param>
		/// <param name="color">the text color</param>
		/// <param name="textFormat"></param>
		public TextItemConfig(string text, Font font, Color color, StringFormat textFormat)
		{
			// The shadow stays off, and offset and color keep their field defaults of (2, 2) and
			// black at alpha 100.
			this.text = text;
			this.font = font;
			this.color = color;
			this.format = textFormat;
		}

		/// <summary>
		/// Initializes a new <see cref="TextItemConfig"/> instance.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font">the font to use</param>
		/// <param name="color">the text color</param>
		/// <param name="textFormat"></param>
		/// <param name="shadowed">indicates whether the text should be drawn shadowed or not</param>
		/// <param name="shadowOffset">the offset from the text to the shadow (is ignored if <i>shadowed = false</i>)</param>
		/// <param name="shadowColor">the color of the text's shadow (is ignored if <i>shadowed = false</i>)</param>
		/// <remarks>this constructor is intended for internal use only and should not be
		/// called from outside this assembly.</remarks>
		public TextItemConfig(string text, 
			Font font, 
			Color color, 
			StringFormat textFormat,
			bool shadowed,
			Point shadowOffset,
			Color shadowColor) {
			
			this.text = text;
			this.font = font;
			this.color = color;
			this.format = textFormat;
			this.shadowed = shadowed;
			this.shadowOffset = shadowOffset;
			this.shadowColor = shadowColor;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		public string Text {
			get { return this.text; }
			set { this.text = value; }
		}

		/// <summary>
		/// Gets the text's font.
		/// </summary>
		public System.Drawing.Font Font {
			get { return this.font; }
		}

		/// <summary>
		/// Gets the text's color.
		/// </summary>
		public Color Color {
			get { return this.color; }
		}

		/// <summary>
		/// Gets true if this text has to be shadowed, otherwise
		/// false.
		/// </summary>
		public bool Shadowed {
			get {return this.shadowed;}
		}

		/// <summary>
		/// Gets the shadow's offset to the text. 
		/// </summary>
		/// <remarks>
		/// <p>
		/// The value returned by this property has no
		/// effect if <see cref="Shadowed"/> returns <b>false</b>.
		/// </p>
		/// </remarks>
		public Point ShadowOffset {
			get {return this.shadowOffset;}
		}

		/// <summary>
		/// Gets the shadow's color.
		/// </summary>
		/// <remarks>
		/// <p>
		/// The value returned by this property has no
		/// effect if <see cref="Shadowed"/> returns <b>false</b>.
		/// </p>
		/// </remarks>
		public Color ShadowColor {
			get { return this.shadowColor;}
		}

		/// <summary>
		/// Gets the text format.
		/// </summary>
		public StringFormat TextFormat {
			get { return this.format;}
		}
		#endregion
		
		#region Template parsing
		/// <summary>
		/// Every field is overwritten by whatever the parser returns for its child element,
		/// including the shadow offset and color defaults.
		/// </summary>
		public void ParseItem(XmlBasedTemplate template, XmlNode node) {

			//we need the text
			this.text = XmlBasedTemplate.Parser.GetString(node.SelectSingleNode("text"));

			//what's the font, mister?
			this.font = XmlBasedTemplate.Parser.GetFont(node.SelectSingleNode("font"));

			//oh, it's kind of colored
			this.color = XmlBasedTemplate.Parser.GetColor(node.SelectSingleNode("color"));

			//and so formatted...
			this.format = XmlBasedTemplate.Parser.GetStringFormat(node.SelectSingleNode("format"));

			//hey, I heard it's sometimes shadowed
			this.shadowed = XmlBasedTemplate.Parser.GetBool(node.SelectSingleNode("shadowed"));

			//and what's the offset for the shadow
			this.shadowOffset = XmlBasedTemplate.Parser.GetPoint(node.SelectSingleNode("shadow-offset"));

			//what's the shadow color?
			this.shadowColor = XmlBasedTemplate.Parser.GetColor(node.SelectSingleNode("shadow-color"));
		}
		#endregion
		
		#region implementation of ItemConfiguration

		/// <summary>
		/// Gets a clone of this instance.
		/// </summary>
		/// <returns>
		/// a <see cref="TextItemConfig"/> instance cloned from
		/// this one.
		/// </returns>
		public override ItemConfiguration Clone() {
			// Font and StringFormat are cloned so the copy owns its own GDI+ objects, and
			// disposing or changing one leaves the other intact. Strings, colors and points need
			// no copy. Both font and format must be set, or Clone throws.
			TextItemConfig clone = new TextItemConfig(
				this.text,
				(Font)this.font.Clone(), 
				this.color, 
				(StringFormat)this.format.Clone());

			// The four-argument constructor leaves the shadow fields at their defaults, so they
			// are copied afterwards.
			clone.shadowColor = this.shadowColor;
			clone.shadowed = this.shadowed;
			clone.shadowOffset = this.shadowOffset;
			
			return clone;
		}

		#endregion
	}
}
