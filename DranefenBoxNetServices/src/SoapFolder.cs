using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Represents SOAP folder structure.
	/// </summary>
	[Serializable]
	public class SoapFolder
	{
		/// <summary>
		/// Folder id. Unique folder identification.
		/// </summary>
		[XmlElement("folder_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	FolderId;

		/// <summary>
		/// Name of the folder.
		/// </summary>
		[XmlElement("folder_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	FolderName;

		/// <summary>
		/// Not used property, contains valid value for number of folder from folders available.
		/// </summary>
		[XmlElement("folder_type_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		FolderTypeId;

		/// <summary>
		/// User id this folder belongs to.
		/// </summary>
		[XmlElement("user_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		UserId;

		/// <summary>
		/// UNC like path to folder.
		/// </summary>
		[XmlElement("path", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Path;

		/// <summary>
		/// Set '1' to share this folder on construction. Obsolete!!
		/// </summary>
		[XmlIgnore]
		public int		Shared;

		/// <summary>
		/// 0 for unshared folder, other value for shared folder, used for id retrieval for sharing with friend.
		/// </summary>
		[XmlElement("shared", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	SharedTransport
		{
			get
			{
				// Shared is marked XmlIgnore, so its value is serialized only through this
				// property. Invariant culture keeps the digits independent of the machine locale.
				return this.Shared.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			set
			{
				// TryParse leaves Shared at 0 on failure, so a null or non-numeric value such as
				// "abc" reads as unshared instead of throwing.
				Int32.TryParse(value, out this.Shared);
			}
		}

		/// <summary>
		/// The name of the box on box.net.
		/// </summary>
		[XmlElement("public_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	PublicName;

		/// <summary>
		/// Indicates whether comments are shown.
		/// </summary>
		[XmlElement("show_comments", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	ShowComments;

		/// <summary>
		/// Identifies what folder this folder resides in on box.net.
		/// </summary>
		[XmlElement("parent_folder_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int		ParentFolderId;

		/// <summary>
		/// Identifies if folder is password protected or not.
		/// </summary>
		[XmlElement("password", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Password;
	}
}
