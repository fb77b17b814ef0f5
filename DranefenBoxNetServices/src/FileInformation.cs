using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Detailed information about file. Transferred from file information response.
	/// </summary>
	[Serializable]
	public class FileInformation
	{
		/// <summary>
		/// Number identifying checked-in file.
		/// </summary>
		[XmlAttribute("file_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long FileId;

		/// <summary>
		/// File name.
		/// </summary>		
		[XmlAttribute("file_name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FileName;

		/// <summary>
		/// Folder id.
		/// </summary>		
		[XmlAttribute("folder_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long FolderId;

		/// <summary>
		/// File sha1 hash.
		/// </summary>		
		[XmlAttribute("sha1", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SHA1;

		/// <summary>
		/// File creation date. Unix timestamp.
		/// </summary>		
		[XmlAttribute("created", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Created;

		/// <summary>
		/// File description.
		/// </summary>		
		[XmlAttribute("description", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;

		/// <summary>
		/// User id, that owns this file.
		/// </summary>		
		[XmlAttribute("user_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int UserId;

		/// <summary>
		/// Indicates if file is shared.
		/// </summary>		
		[XmlAttribute("shared", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Shared;

		/// <summary>
		/// File last update date. Unix timestamp.
		/// </summary>		
		[XmlAttribute("updated", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Updated;

		/// <summary>
		/// File size in bytes.
		/// </summary>		
		[XmlAttribute("size", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Size;

		/// <summary>
		/// Public shared link for sharing file.
		/// </summary>		
		[XmlAttribute("shared_link", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SharedLink;
	}
}
