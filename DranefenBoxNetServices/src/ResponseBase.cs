using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Base class for other responses.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class ResponseBase
	{
		/// <summary>
		/// Contains base status for any operation performed.
		/// </summary>
		[XmlElement("status", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Status;
	}
}
