using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Result type for 'create_folder' method.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlRootAttribute("response", Namespace="", IsNullable=false)]
	public class CreateFolderResponse : ResponseBase
	{
		/// <summary>
		/// Information about folder successfully created.
		/// </summary>
		[System.Xml.Serialization.XmlElement("folder", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public SoapFolder Folder;
	}
}
