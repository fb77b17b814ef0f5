/*
 * Converts the Data dictionary to XML and back, writing each ThumbnailData as its own element
 * through XmlSerializer and, on reading, rebuilding the keys from each item's hash code.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// An XML serializable collection of thumbnail data, keyed by the hash code of each item
	/// </summary>
	public class ThumbnailCollectionData:IXmlSerializable 
	{
    public Dictionary<int, ThumbnailData> Data = new Dictionary<int, ThumbnailData>();

		public ThumbnailCollectionData()
		{
			
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
      XmlSerializer s = new XmlSerializer(typeof(ThumbnailData));
      bool isEmpty = reader.IsEmptyElement;
      reader.Read();
      // An empty wrapper element has no children, and Read has already moved past it.
      if (isEmpty)
        return;
			while (reader.NodeType != XmlNodeType.EndElement)
      {
        ThumbnailData td = (ThumbnailData) s.Deserialize(reader);
        reader.MoveToContent();
        // Dictionary.Add throws if two items share Path, Size and Frame, since those make the key.
        this.Data.Add(td.GetHashCode(), td);
      }
		}

		public void WriteXml(XmlWriter writer)
		{
      XmlSerializer s = new XmlSerializer(typeof(ThumbnailData));
      XmlSerializerNamespaces p;
			foreach (KeyValuePair<int, ThumbnailData> d in this.Data)
			{
        p = new XmlSerializerNamespaces();
        // The empty prefix mapping stops XmlSerializer adding xsi and xsd namespace declarations
        // to each element.
        p.Add(string.Empty,string.Empty);
        s.Serialize(writer, d.Value, p);
			}
			s = null;
		}
	}

}
