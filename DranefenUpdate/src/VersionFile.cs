using System;
using System.IO;
using System.Xml.Serialization;

namespace Dranefen.Update
{
	/// <summary>
	/// Sorted by full path, but compared between versions by MD5 hash alone, so a changed size or
	/// date with the same hash counts as the same version.
	/// </summary>
	[Serializable()]
	public sealed class VersionFile : IRestorable, IVersionComparable, IComparable
	{
		/// <summary>
		/// Placeholder tokens for path parameters; nothing in this class substitutes them.
		/// </summary>
		public const string ApplicationFolderParameter = "%APPLICATION_FOLDER%";
		public const string ConfigurationFolderParameter = "%CONFIGURATION_FOLDER%";
		
		[XmlElement("Name")]
		public string Name = string.Empty;
		
		[XmlElement("Compressed")]
		public bool Compressed = false;
		
		[XmlElement("CompressionMethod")]
		public Dranefen.General.Compression.CompressionMethod CompressionMethod;

		[XmlElement("Size")]
		public long Size;
		
		[XmlElement("MD5Hash")]
		public string MD5Hash = string.Empty;

		[XmlElement("LocalPath")]
		public string LocalPath = string.Empty;
		
		[XmlElement("DownloadPath")]
		public string DownloadPath = string.Empty;
		
		[XmlElement("Version")]
		public SerializableVersion Version = SerializableVersion.Empty;
		
		[XmlElement("Modified")]
		public DateTime Modified = DateTime.MinValue;
		
		/// <summary>
		/// The backup lives only in memory and is never serialized, so it exists only for the
		/// instance that made it.
		/// </summary>
		private bool m_BackupCreated;
		private MemoryStream m_BackupStream;

		public VersionFile()
		{
		}
		
		public VersionFile(string localPath, string downloadPath, bool compressed, Dranefen.General.Compression.CompressionMethod compressionMethod, string name, long size, string md5Hash, SerializableVersion version, DateTime modified)
		{
			// Store our data
			Name = name;
			Compressed = compressed;
			CompressionMethod = compressionMethod;
			LocalPath = localPath;
			DownloadPath = downloadPath;
			Size = size;
			MD5Hash = md5Hash;
			Version = version;
			Modified = modified;
		}

		#region Properties

		[XmlIgnore()]
		public string FullName
		{
			// Path.Combine returns Name unchanged when Name is rooted, ignoring LocalPath.
			get { return Path.Combine(LocalPath, this.Name); }
		}

		#endregion

		#region IVersionComparable implementation

		string IVersionComparable.Type
		{
			get { return "File object"; }
		}

		string IVersionComparable.Id
		{
			get { return FullName; }
		}

		int IVersionComparable.CompareVersionTo(IVersionComparable versionObject)
		{
			if(!(versionObject is VersionFile))
				throw new ArgumentException("Object is not a file.");
				
			// Ordinal-culture string comparison of the hashes; zero means the two versions hold
			// identical content.
			return this.MD5Hash.CompareTo(((VersionFile)versionObject).MD5Hash);
		}

		#endregion IVersionComparable implementation

		public int CompareTo(object obj)
		{
			if(!(obj is VersionFile))
				throw new ArgumentException("Object is not a file.");
				
			// Ordering uses the full path, so two entries with the same folder and name sort as
			// equal.
			return this.FullName.CompareTo(((VersionFile)obj).FullName);
		}

		#region IRestorable implementation

		void IRestorable.Backup(VersionObjectState state)
		{
			// Only the first backup per instance is taken; later calls keep the original contents
			// until RemoveBackup runs.
			if(!m_BackupCreated)
			{
				// Create a backup of the file depending on the state
				try
				{	
					// Is the state one that requires a backup of the 
					// existing file?
					if(state==VersionObjectState.Deleted ||
					   state==VersionObjectState.Updated)
					{
						// If the file currently exists, create a backup,
						// else we can ignore the OK here.
						if(File.Exists(this.FullName))
						{
							// The whole file is copied into memory, so a very large file costs its
							// full size in RAM.
							m_BackupStream = new MemoryStream();
							
							// Open the file for reading
							FileStream readStream = new FileStream(this.FullName,
								FileMode.Open, FileAccess.Read, FileShare.Read); 
	        				byte[] fileContents = new byte[16*1024];
	        				int bytesRead;
	        					
	        				// Read the file's contents
	        				while((bytesRead = readStream.Read(fileContents, 0, 
								16*1024)) > 0)
	        					m_BackupStream.Write(fileContents, 0, bytesRead);
	        
	        				// Close the file
	        				readStream.Close();
			
							// Note that we make a beackup
							m_BackupCreated = true;
						}
					}
					else if(state==VersionObjectState.Added)
					{
						// Note that we made a backup (that has an
						// operation that needs to be restored)
						m_BackupCreated = true;
					}
				}
				catch
				{
					// Resertore the status
					m_BackupCreated = false;
					// Any read failure leaves no backup, so a later Restore does nothing for this
					// file.
					m_BackupStream = null;
				}
			}
		}

		/// <summary>
		/// The state passed in must match the one given to Backup, since an Added backup has no
		/// stream to rewind.
		/// </summary>
		void IRestorable.Restore(VersionObjectState state)
		{
			if(m_BackupCreated)
			{
				if(state==VersionObjectState.Updated || 
					state==VersionObjectState.Deleted)
				{
					// Open the file for writing
					FileStream writeStream = new FileStream(this.FullName,
						FileMode.Create, FileAccess.Write, FileShare.Read);
					// FileMode.Create truncates the target first, so the restored file is exactly
					// the backed-up bytes.
					byte[] fileContents = new byte[16*1024];
					int bytesRead;

					// Rewind the backup
					m_BackupStream.Seek(0, SeekOrigin.Begin);
        					
					// Read the file's contents
					while((bytesRead = m_BackupStream.Read(fileContents, 0, 
						16*1024)) > 0)
						writeStream.Write(fileContents, 0, bytesRead);
						
					writeStream.Close();
				}
				else if(state==VersionObjectState.Added)
				{
					// Restore the added file by deleting it
					if(File.Exists(this.FullName))
						File.Delete(this.FullName);
				}
			}
		}

		/// <summary>
		/// The flag is cleared but the stream reference is kept, so a later Backup creates a fresh
		/// stream.
		/// </summary>
		void IRestorable.RemoveBackup(VersionObjectState state)
		{
			if(m_BackupCreated)
			{
				// Free our memory
				if(m_BackupStream!=null)
					m_BackupStream.Dispose();

				// Note that our backup no longer exists
				m_BackupCreated = false;
			}
		}

		#endregion IRestorable implementation

	}
}
