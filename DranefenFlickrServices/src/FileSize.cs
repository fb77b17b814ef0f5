/*
 * Holds three integer size limits that XmlSerializer maps to the attributes max, maxbytes and
 * maxkb; each is set and read on its own, with no conversion or check between them.
 */
using System;

using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dranefen.FlickrServices
{
	[Serializable]
	public sealed class FileSize
	{
		private int m_Max;
		private int m_MaxBytes;
		private int m_MaxKB;

		/// <summary>
		/// Unqualified form keeps the attribute out of any namespace, even when its element has
		/// one.
		/// </summary>
		[XmlAttribute("max", Form = XmlSchemaForm.Unqualified)]
		public int Max
		{
			get { return m_Max; }
			set { m_Max = value; }
		}

		[XmlAttribute("maxbytes", Form = XmlSchemaForm.Unqualified)]
		public int MaxBytes
		{
			get { return m_MaxBytes; }
			set { m_MaxBytes = value; }
		}

		[XmlAttribute("maxkb", Form = XmlSchemaForm.Unqualified)]
		public int MaxKB
		{
			get { return m_MaxKB; }
			set { m_MaxKB = value; }
		}
	}
}
