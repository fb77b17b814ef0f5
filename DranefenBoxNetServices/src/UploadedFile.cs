using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Detailed information about an uploaded file.
	/// </summary>
	[Serializable]
	public class UploadedFile
	{
		/// <summary>
		/// Final file name after upload.
		/// </summary>
		[XmlAttribute("file_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	FileName;
		/// <summary>
		/// Unique identification of the file after upload.
		/// </summary>
		[XmlAttribute("id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Id;
		/// <summary>
		/// Folder id in which file sits.
		/// </summary>
		[XmlAttribute("folder_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		FolderId;
		/// <summary>
		/// Indicates if file is shared.
		/// </summary>
		[XmlAttribute("shared", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		Shared;
		/// <summary>
		/// Public name of the file. Can be omitted
		/// </summary>
		[XmlAttribute("public_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	PublicName;
		/// <summary>
		/// Error string if no success returned.
		/// </summary>
		[XmlAttribute("error", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Error;
	}
}
