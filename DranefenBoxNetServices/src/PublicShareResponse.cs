using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Response for share methods.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class PublicShareResponse : ResponseBase
	{
		/// <summary>
		/// In public shares it denotes a name of folder that was shared with public.
		/// </summary>
		[XmlElement("public_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string PublicName;
	}
}
