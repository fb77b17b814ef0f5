/*
 * Holds a target size and an interpolation mode and reads and writes them as XML. WriteXml puts
 * the size as TargetWidth and TargetHeight attributes on an Interpolation element, followed by an
 * InterpolationMode element holding the enum name. ReadXml expects that same order inside an
 * enclosing element.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Globalization;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	///Contains the target layer size and interpolation
	/// </summary>
	public sealed class UserParameters:IXmlSerializable
	{
		private Size targetSize;
		private System.Drawing.Drawing2D.InterpolationMode interpolation;
		
		public UserParameters(Size targetSize, System.Drawing.Drawing2D.InterpolationMode interpolation)
		{
			this.interpolation = interpolation; this.targetSize = targetSize;
		}

		/// <summary>
		/// Leaves the size empty and the mode at its default until ReadXml fills them in.
		/// </summary>
		private UserParameters()
		{
		}

		public Size TargetSize{get{return this.targetSize;}}
		public System.Drawing.Drawing2D.InterpolationMode Interpolation{get{return this.interpolation;}}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Moves from the enclosing start element onto the Interpolation element, so its size
			// attributes can be read before that element is consumed.
			reader.Read();
			int width = int.Parse(reader.GetAttribute("TargetWidth"));
			int height = int.Parse(reader.GetAttribute("TargetHeight"));
			targetSize = new Size(width, height);
			reader.ReadElementString("Interpolation");
			// The mode is stored by name, for example HighQualityBicubic, and parsed back by
			// Enum.Parse; a name that is not in the enum throws.
			interpolation = (System.Drawing.Drawing2D.InterpolationMode)Enum.Parse(typeof(System.Drawing.Drawing2D.InterpolationMode), reader.ReadElementString("InterpolationMode"));
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement("Interpolation");
				writer.WriteAttributeString("TargetWidth", this.targetSize.Width.ToString(CultureInfo.InvariantCulture));
				writer.WriteAttributeString("TargetHeight", this.targetSize.Height.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			writer.WriteElementString("InterpolationMode", this.interpolation.ToString());
		}
	}
}
