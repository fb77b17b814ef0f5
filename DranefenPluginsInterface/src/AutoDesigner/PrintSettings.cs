using System.Drawing.Printing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Provides settings for printing the template.
	/// </summary>
	public sealed class PrintSettings
	{
		/// <summary>
		/// Gets the default template print settings: letter size in portrait mode at 300 DPI.
		/// </summary>
		public static readonly PrintSettings Default = new PrintSettings(false, new DpiSettings(300f, 300f),
			new PaperSize("Letter", 850, 1100));

		/// <summary>
		/// Instantiates a new object and sets its settings.
		/// </summary>
		/// <param name="landscape">The landscape setting.</param>
		/// <param name="dpi">The DPI setting.</param>
		/// <param name="paperSize">The desired paper size.</param>
		public PrintSettings(bool landscape, DpiSettings dpi, PaperSize paperSize)
		{
			m_Landscape = landscape;
			// This field holds whatever DpiSettings reference the caller passes, which may be
			// null. It is not validated.
			m_Dpi = dpi;
			m_PaperSize = paperSize;
		}

		/// <summary>
		/// Gets whether the template will be printed in landscape mode.
		/// </summary>
		public bool Landscape
		{
			get { return m_Landscape; }
		}

		/// <summary>
		/// Gets the DPI settings.
		/// </summary>
		public DpiSettings Dpi
		{
			get { return m_Dpi; }
		}

		/// <summary>
		/// Gets the desired paper size for printing.
		/// </summary>
		public PaperSize PaperSize
		{
			get { return m_PaperSize; }
		}

		private bool m_Landscape;
		private DpiSettings m_Dpi;
		private PaperSize m_PaperSize;
	}
}
