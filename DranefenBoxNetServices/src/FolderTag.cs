using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Represents a tag state in shared folder. Transfered from get_account_tree response.
	/// </summary>
	[Serializable]
	public class FolderTag
	{
		/// <summary>
		/// Unique tag identification.
		/// </summary>
		[XmlAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Id;
	}
}
