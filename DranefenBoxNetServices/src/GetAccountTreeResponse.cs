using System;
using System.Xml.Serialization;
using System.Xml;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Represents obtained file structure.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class GetAccountTreeResponse : ResponseBase
	{
		/// <summary>
		/// Describes root folder in account structure.
		/// </summary>
		[XmlElement("tree", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public FolderTree	Tree;
	}
}
