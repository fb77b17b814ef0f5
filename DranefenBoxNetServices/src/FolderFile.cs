using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Represents a file state in shared folder. Transfered from get_account_tree response.
	/// </summary>
	[Serializable]
	public class FolderFile
	{
		/// <summary>
		/// Number identifying checked-in file.
		/// </summary>
		[XmlAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Id;

		/// <summary>
		/// File name.
		/// </summary>		
		[XmlAttribute("file_name", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FileName;

		/// <summary>
		/// File sha1 hash.
		/// </summary>		
		[XmlAttribute("sha1", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SHA1;

		/// <summary>
		/// File creation date. Unix timestamp.
		/// </summary>		
		[XmlAttribute("created", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long Created;

		/// <summary>
		/// File description.
		/// </summary>		
		[XmlAttribute("description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;

		/// <summary>
		/// User id, that owns this file.
		/// </summary>		
		[XmlAttribute("user_id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int UserId;

		/// <summary>
		/// Indicates if file is shared.
		/// </summary>		
		[XmlAttribute("shared", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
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

		/// <summary>
		/// Tiny, square thumbnail representation.
		/// </summary>		
		[XmlAttribute("thumbnail", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Thumbnail;

		/// <summary>
		/// Small, 160px by width, thumbnail representation.
		/// </summary>		
		[XmlAttribute("small_thumbnail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SmallThumbnail;

		/// <summary>
		/// 720px by width, thumbnail representation.
		/// </summary>		
		[XmlAttribute("large_thumbnail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string LargeThumbnail;

		/// <summary>
		/// 960px by width, thumbnail representation.
		/// </summary>
		[XmlAttribute("larger_thumbnail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string LargerThumbnail;

		/// <summary>
		/// 1280px by width, thumbnail representation.
		/// </summary>		
		[XmlAttribute("preview_thumbnail", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string PreviewThumbnail;

		/// <summary>
		/// Raw permissions code.
		/// </summary>
		[XmlAttribute("permissions", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawPremissions;

		/// <summary>
		/// Array of folder tags structures.
		/// </summary>		
		[XmlArrayItem("tag")]
		[XmlArray("tags")]
		public FolderTag[]	Tags;

		/// <summary>
		/// Provides extracted permissions information.
		/// </summary>
		public BoxNetPermissions Permissions
		{
			get
			{
				// Parsed from RawPremissions on every read, so repeated reads repeat the parsing.
				return BoxNetPermissionsParser.Parse(this.RawPremissions);
			}
		}
	}
}
