using System;
using System.IO;
using System.Drawing;

namespace Dranefen.Thumbnails
{
	/// <summary>
	/// Contains data about a thumbnail
	/// </summary>
	[Serializable()]
	public class ThumbnailData
	{
		/// <summary>
		/// Hash and string are cached; each setter clears the cache flags for the fields that feed
		/// into them.
		/// </summary>
		private int m_HashCode;
		private string m_String;
		private bool m_HashGenerated;
		private bool m_StringGenerated;
		private string m_Path;
		private DateTime m_LastWrite;
		private int m_Frame;
		private Size m_Size;
		private string m_ThumbnailsPath;
		public bool ProcessedNow;

		/// <summary>
		/// Creates an empty instance, filled by the XML reader of the thumbnails index.
		/// </summary>
		public ThumbnailData()
		{
		}

		/// <summary>
		///	Creates a new instance of the ThumbnailData class and initializes it with the sspecified properties
		/// </summary>
		/// <param name="fileInfo">The file for which the thumbnail data applies</param>
		/// <param name="size">The size of the thumbnail</param>
		/// <param name="frame">The frame (for a multipage image) which the thumbnail represents</param>
		public ThumbnailData(FileInfo fileInfo, Size size, int frame)
		{
			// The file must exist for LastWriteTime to be meaningful; a missing file gives the
			// system's placeholder time.
			this.m_Path = fileInfo.FullName;
			this.m_LastWrite = fileInfo.LastWriteTime;
			this.m_Size = size;
			this.m_Frame = frame;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ThumbnailData"/> class and initializes it with the specified properties
		/// </summary>
		/// <param name="fileInfo">The file for which the thumbnail data applies</param>
		/// <param name="size">The size of the thumbnail</param>
		/// <param name="processedNow">A value that will be assigned to the ProcessedNow field</param>
		public ThumbnailData(FileInfo fileInfo, Size size, bool processedNow):this(fileInfo, size, 0)
		{
			this.ProcessedNow = processedNow;
		}

		/// <summary>
		/// The full path of the image file from which the thumbnail was made
		/// </summary>
		public string Path
		{
			get {return this.m_Path;}
			set {
				m_Path = value;
				m_HashGenerated = false;
				m_StringGenerated = false;
			}
		}

		/// <summary>
		/// The last write of the image file from which the thumbnail was made
		/// </summary>
		public DateTime LastWrite
		{
			get {return this.m_LastWrite;}
			set {
				m_LastWrite = value;
				// LastWrite is part of ToString but not of the hash, so a changed file keeps the
				// same key and thumbnail path.
				m_StringGenerated = false;
			}
		}

		/// <summary>
		/// The frame (for a multipage image) for which this thumbnail represents the image
		/// </summary>
		public int Frame 
		{ 
			get { return this.m_Frame; } 
			set { 
				m_Frame = value; 
				m_HashGenerated = false; 
				m_StringGenerated = false; 
			} 
		}

		/// <summary>
		/// The size of the thumbnail
		/// </summary>
		public Size Size 
		{
			get {return this.m_Size;}
			set {
				m_Size = value; 
				m_HashGenerated = false; 
				m_StringGenerated = false; 
			}
		}

		/// <summary>
		/// THe path of the thumbnail
		/// </summary>
		public string ThumbnailPath
		{
			get 
			{
				// The cached path is reused only while the hash is valid; changing path, size or
				// frame recomputes it.
				if (this.m_HashGenerated && this.m_ThumbnailsPath != null)
					return m_ThumbnailsPath;
				this.m_ThumbnailsPath = System.IO.Path.Combine(
					ThumbnailsManager.ThumbnailsFolder,
					string.Format("{0}{1}", GetHashCode(), ThumbnailsManager.ThumbnailExtension));
				return m_ThumbnailsPath;
			}
		}

		/// <summary>
		/// Gets a value - hashcode for the thumbnail
		/// </summary>
		public override int GetHashCode()
		{
			if (this.m_HashGenerated) return this.m_HashCode;
			// The key is the string hash of path, size and frame, which can collide between
			// different files.
			this.m_HashCode = string.Format("{0}|{1}|{2}", this.m_Path, this.m_Size, this.m_Frame).GetHashCode();
			this.m_HashGenerated = true;
			return this.m_HashCode;
		}

		public override string ToString()
		{
			// Includes LastWrite, so comparing strings tells whether the source file changed since
			// the thumbnail was made.
			if (this.m_StringGenerated) return this.m_String;
			this.m_String = string.Format("{0}|{1}|{2}|{3}", this.m_Path, this.m_LastWrite, this.m_Size, this.m_Frame);
			this.m_StringGenerated = true;
			return this.m_String;
		}
	}

}
