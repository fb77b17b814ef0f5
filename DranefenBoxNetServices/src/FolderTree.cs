using System;
using System.Xml.Serialization;

namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Account tree representation. Transferred from get_account_tree response.
	/// </summary>
	[Serializable]
	public class FolderTree
	{
		/// <summary>
		/// Returns Folder structure for folder 'all files', representing full folder structure on account.
		/// </summary>
		[XmlElement("folder", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Folder	Folder;

		/// <summary>
		/// Finds a folder in the structure
		/// </summary>
		/// <param name="folderName">Name of the folder to search for.</param>
		/// <param name="searchInSubFolders">Sets whether search should be deep i.e. search for this folder in subfolders.</param>
		/// <returns>Founded folder or null.</returns>
		public Folder GetFolder(string folderName, bool searchInSubFolders)
		{
			// The root folder itself is never compared with folderName. The search starts at its
			// children, and a missing root or a root without subfolders yields null.
			if(this.Folder == null || this.Folder.Folders == null)
				return null;

			foreach(Folder f in this.Folder.Folders)
			{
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
