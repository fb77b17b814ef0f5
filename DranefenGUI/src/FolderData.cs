using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Dranefen.GUI
{
	/// <summary>
	/// The meta details of one folder: its files matching the search patterns, its sub folders and
	/// the folder's write time when they were read. Stored as XML in a folder cache.
	/// </summary>
	public class FolderData : IXmlSerializable
	{
		private string path;
		private string[] patterns;
		private List<string> files = new List<string>();
		private List<string> subFolders = new List<string>();
		private DateTime lastSavedWriteTime;
		private bool modified;

		/// <summary>
		/// Used by the XML serializer; the fields are filled by ReadXml.
		/// </summary>
		public FolderData()
		{
		}

		/// <summary>
		/// Reads the folder now: the files of the folder itself that match the patterns, and its sub
		/// folders, both sorted by name.
		/// </summary>
		public FolderData(string path, string[] patterns)
		{
			this.path = path;
			this.patterns = patterns;
			DirectoryInfo folder = new DirectoryInfo(path);
			// The write time is taken before listing, so a change made meanwhile makes the cache
			// rebuild the entry later.
			this.lastSavedWriteTime = folder.LastWriteTime;
			this.files = Dranefen.General.Files.ListFilesRaw(path, patterns, SearchOption.TopDirectoryOnly);
			this.files.Sort(StringComparer.OrdinalIgnoreCase);
			foreach (DirectoryInfo subFolder in folder.GetDirectories())
			{
				this.subFolders.Add(subFolder.FullName);
			}
			this.subFolders.Sort(StringComparer.OrdinalIgnoreCase);
		}

		public List<string> Files
		{
			get { return this.files; }
		}

		public List<string> SubFolders
		{
			get { return this.subFolders; }
		}

		public DateTime LastSavedWriteTime
		{
			get { return this.lastSavedWriteTime; }
		}

		/// <summary>
		/// Gets or sets whether the data changed since it was last written to its cache file.
		/// </summary>
		public virtual bool Modified
		{
			get { return this.modified; }
			set { this.modified = value; }
		}

		/// <summary>
		/// Writes the data to a cache file and clears Modified.
		/// </summary>
		public void Serialize(string file)
		{
			XmlSerializer serializer = new XmlSerializer(this.GetType());
			using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
			{
				serializer.Serialize(stream, this);
			}
			this.Modified = false;
		}

		/// <summary>
		/// Reads a cache file. Throws when the file is missing, unreadable, or holds another folder
		/// than the key names (cache file names can collide).
		/// </summary>
		public static FolderData Deserialize(string file, FolderKey key, XmlSerializer serializer)
		{
			FolderData data;
			using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read))
			{
				data = (FolderData)serializer.Deserialize(stream);
			}
			if (!key.Equals(new FolderKey(data.path, data.patterns)))
				throw new InvalidDataException(file);
			return data;
		}

		public virtual XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the start of the element and the base data, and leaves the reader after them, so
		/// a derived class can read its own elements next.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			reader.ReadStartElement();
			this.path = reader.ReadElementString("Path");
			this.patterns = ReadList(reader, "Patterns", "Pattern").ToArray();
			this.lastSavedWriteTime = DateTime.FromBinary(long.Parse(reader.ReadElementString("LastWriteTime")));
			this.files = ReadList(reader, "Files", "File");
			this.subFolders = ReadList(reader, "SubFolders", "Folder");
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString("Path", this.path);
			WriteList(writer, "Patterns", "Pattern", this.patterns ?? new string[0]);
			writer.WriteElementString("LastWriteTime", this.lastSavedWriteTime.ToBinary().ToString());
			WriteList(writer, "Files", "File", this.files);
			WriteList(writer, "SubFolders", "Folder", this.subFolders);
		}

		private static void WriteList(XmlWriter writer, string name, string itemName, IEnumerable<string> items)
		{
			writer.WriteStartElement(name);
			foreach (string item in items)
			{
				writer.WriteElementString(itemName, item);
			}
			writer.WriteEndElement();
		}

		private static List<string> ReadList(XmlReader reader, string name, string itemName)
		{
			List<string> list = new List<string>();
			reader.MoveToContent();
			if (reader.IsEmptyElement)
			{
				reader.ReadStartElement(name);
				return list;
			}
			reader.ReadStartElement(name);
			while (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == itemName)
			{
				list.Add(reader.ReadElementString(itemName));
			}
			reader.ReadEndElement();
			return list;
		}
	}
}
