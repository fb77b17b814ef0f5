using System;

using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
	/// <summary>
	/// Holds a dictionary that maps entities to their last transaction times.
	/// </summary>
	/// <remarks>
	/// To allow it to be serialized in an XML format that includes time information
	/// it needs to be wrapped in a serializable class. Hopefully with time this
	/// will not be neccessary.
	/// </remarks>
	[Serializable]
	public sealed class EntitiesValidityList : IXmlSerializable
	{
		//=================================================
		#region - Private data -

		private Dictionary<string, CallDetails> m_Entities = new Dictionary<string, CallDetails>();

		#endregion // Private data
		//=================================================
		#region - Constructor -

		public EntitiesValidityList()
		{
		}

		#endregion // Constructor
		//=================================================
		#region - IXmlSerializable Members -

		public XmlSchema GetSchema()
		{
			// No schema is supplied; XmlSerializer derives none for this type.
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Existing entries are dropped so the list holds exactly what the XML describes.
			m_Entities.Clear();

			// A list saved with no entries is one empty element.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}

			// Consumes the wrapper element; the loop then reads Entry elements until the wrapper's
			// end tag.
			reader.ReadStartElement();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// The attribute must be read before ReadStartElement moves past the Entry element.
				string accountId = reader.GetAttribute("AccountID");

				// Read <Entry> element
				reader.ReadStartElement();

				// Read <CallAndTime> element
				reader.ReadStartElement();

				string callId = reader.ReadElementString("CallID");

				// The value is the DateTime.ToBinary form, so Kind and local offset survive the
				// round trip.
				long lTime = long.Parse(reader.ReadElementString("LastTimeCalled"));
				DateTime lastTimeCalled = DateTime.FromBinary(lTime);

				// Read </CallAndTime> element
				reader.ReadEndElement();

				// Read </Entry> element
				reader.ReadEndElement();

				// Add throws on a repeated AccountID, so each account may appear only once in the
				// XML.
				m_Entities.Add(accountId, new CallDetails(callId, lastTimeCalled));

			}

			// Read the wrapper's end tag
			reader.ReadEndElement();

		}

		public void WriteXml(XmlWriter writer)
		{
			// XmlSerializer writes the wrapper element itself; only Entry elements are written
			// here.
			System.Collections.IDictionaryEnumerator pairEnum = (System.Collections.IDictionaryEnumerator)m_Entities.GetEnumerator();

			pairEnum.Reset();

			while (pairEnum.MoveNext())
			{
				writer.WriteStartElement("Entry");
				writer.WriteAttributeString("AccountID", pairEnum.Key as string);

				CallDetails callAndTime = pairEnum.Value as CallDetails;

				writer.WriteStartElement("CallAndTime");
				writer.WriteElementString("CallID", callAndTime.CallID);

				DateTime lastTimeCalled = callAndTime.DateCalled;
				// ToBinary is used instead of a text date to keep the exact ticks and Kind for
				// ReadXml.
				writer.WriteElementString("LastTimeCalled", lastTimeCalled.ToBinary().ToString());


				// End </CallAndTime>
				writer.WriteEndElement();

				// End </Entry>
				writer.WriteEndElement();
			}
		}

		#endregion // IXmlSerializable Members
		//=================================================
		#region - Properties -

		public Dictionary<string, CallDetails> Entities
		{
			get { return m_Entities; }
		}

		#endregion // Properties
	}
}
