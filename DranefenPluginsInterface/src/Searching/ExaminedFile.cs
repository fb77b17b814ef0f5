using System.Drawing;
using System.IO;

using Dranefen.General;

namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Represents a file which will be examined by a provider, including all the
	///  data gotten so far and examining information.
	/// </summary>
	public sealed class ExaminedFile : System.IDisposable
	{
		/// <summary>
		/// Shared by every examined file. It starts at 1, the lowest value the setter allows.
		/// </summary>
		static int sm_totalTrials = 1;

		FileStream m_file;
		FilenameBuilder m_filename;
		Bitmap m_bmp;
		int m_currentTries;
		int m_currentPass;

		/// <summary>
		/// Inits a new examined file with the specified path.
		/// </summary>
		/// <param name="path">The path to the file</param>
		public ExaminedFile( string path )
		{
			m_filename = new FilenameBuilder( path );
		}

		/// <summary>
		/// Gets the filename of this examined file.
		/// </summary>
		public FilenameBuilder Filename { get { return m_filename; } }

		/// <summary>
		/// Gets or sets the total amount of tries a provider should fetch the data.
		/// </summary>
		public static int TotalTrials
		{
			get { return ExaminedFile.sm_totalTrials; }
			set
			{
				// Clamps to the range 1 to 10: 0 or a negative value becomes 1, and 25 becomes 10.
				ExaminedFile.sm_totalTrials = System.Math.Min(
					System.Math.Max(
					value, 1), 10);
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Frees all the resources associated with this object.
		/// </summary>
		public void Dispose()
		{
			// The try and pass counters are reset, so a disposed file starts again from zero.
			m_currentTries = 0;
			m_currentPass = 0;

			// The stream and bitmap fields are nulled after release, so calling Dispose again
			// closes nothing twice.
			if(m_file != null) m_file.Close();
			
			m_file = null;
			
			if(m_bmp != null)
			{
				m_bmp.Dispose();
				m_bmp = null;
			}
		}

		#endregion
	}
}
