using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Structure for extracting result on 'get_file_info' request.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class GetFileInfoResponse : ResponseBase
	{
		/// <summary>
		/// Extracted information about file.
		/// </summary>
		[XmlElement("info", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FileInformation	Info;
	}
}
