using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// A box a friend shares. Transfered from get_friends response.
	/// </summary>
	[Serializable]
	public class Box
	{
		/// <summary>
		/// Box id.
		/// </summary>
		[XmlElement("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Id;
		/// <summary>
		/// URL of the box.
		/// </summary>
		[XmlElement("url", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Url;
		/// <summary>
		/// Status of the box.
		/// </summary>
		[XmlElement("status", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Status;
	}
}
