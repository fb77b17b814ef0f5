using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Represents folder state in an account tree. Transfered from get_account_tree response.
	/// </summary>
	[Serializable]
	public class Folder
	{
		/// <summary>
		/// Unique folder identification.
		/// </summary>
		[XmlAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Id;

		/// <summary>
		/// Folder name.
		/// </summary>
		[XmlAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Name;

		/// <summary>
		/// Folder description. Can be ommited.
		/// </summary>
		[XmlAttribute("description", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Description;

		/// <summary>
		/// User id this folder belongs to.
		/// </summary>
		[XmlAttribute("user_id", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	UserId;

		/// <summary>
		/// 0 for unshared folder, other value for shared box, used for id retrieval for sharing with friend.
		/// </summary>
		[XmlAttribute("shared", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	Shared;

		/// <summary>
		/// Used for retrieval shared link to this folder. Can be omitted.
		/// </summary>
		[XmlAttribute("shared_link", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	SharedLink;

		/// <summary>
		/// Raw permissions code.
		/// </summary>
		[XmlAttribute("permissions", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawPremissions;

		/// <summary>
		/// Folder size in bytes.
		/// </summary>
		[XmlAttribute("size", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public long		Size;

		/// <summary>
		/// Number of files in folder.
		/// </summary>
		[XmlAttribute("file_count", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string	FileCount;

		/// <summary>
		/// Raw created date.
		/// </summary>
		[XmlAttribute("created", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawCreated;

		/// <summary>
		/// Raw updated date.
		/// </summary>
		[XmlAttribute("updated", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string RawUpdated;
			
		/// <summary>
		/// Array of subfolders structures.
		/// </summary>		
		[XmlArrayItem("folder")]
		[XmlArray("folders")]
		public Folder[] Folders = null;

		/// <summary>
		/// Array of folder tags structures.
		/// </summary>		
		[XmlArrayItem("tag")]
		[XmlArray("tags")]
		public FolderTag[] Tags = null;

		/// <summary>
		/// Array of files structures.
		/// </summary>		
		[XmlArrayItem("file")]
		[XmlArray("files")]
		public FolderFile[] Files = null;

		/// <summary>
		/// Provides extracted permissions information.
		/// </summary>
		public BoxNetPermissions Permissions
		{
			// Parsed from the raw string on every read. Nothing is cached.
			get
			{
				return BoxNetPermissionsParser.Parse(this.RawPremissions);
			}
		}

		/// <summary>
		/// Creation date and time.
		/// </summary>
		public DateTime Created
		{
			get
			{
				// Converted from the raw Unix timestamp string on each access.
				return Dranefen.General.Dates.UnixTimestampToDate(this.RawCreated);
			}
		}

		/// <summary>
		/// Last updated date and time.
		/// </summary>
		public DateTime Updated
		{
			get
			{
				return Dranefen.General.Dates.UnixTimestampToDate(this.RawUpdated);
			}
		}

		/// <summary>
		/// Finds a folder in the structure
		/// </summary>
		/// <param name="folderName">Name of the folder to search for.</param>
		/// <param name="searchInSubFolders">Sets whether search should be deep i.e. search for this folder in subfolders.</param>
		/// <returns>Founded folder or null.</returns>
		public Folder GetFolder(string folderName, bool searchInSubFolders)
		{
			// A missing "folders" element leaves this null, meaning there are no subfolders.
			if(this.Folders == null)
				return null;

			// The search is depth-first in document order, and the first match wins. For example,
			// with children A (which contains X) and X, a deep search for X returns the X inside
			// A.
			foreach(Folder f in this.Folders)
			{
				// Uses ordinal, case-sensitive string equality.
				if(f.Name == folderName)
					return f;
				if(searchInSubFolders)
				{
					Folder	l2test = f.GetFolder(folderName, searchInSubFolders);
					if(l2test != null)
						return l2test;
				}
			}
			return null;
		}
	}
}
