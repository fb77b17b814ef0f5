using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Exposes template parameters which not required to be available in plug-ins.
	/// </summary>
	public sealed class TemplateGlobalParameters
	{
		/// <summary>
		/// Initializes a new object with a given surface size and print settings, with both ratios 1.
		/// </summary>
		public TemplateGlobalParameters(Size surfaceSize, PrintSettings printSettings)
			: this(surfaceSize, printSettings, 1, 1)
		{
		}

		/// <summary>
		/// Initializes a new object with a given surface size and ratios, and the default print
		/// settings.
		/// </summary>
		public TemplateGlobalParameters(Size surfaceSize, double webSurfaceSizeRatio, double printerSurfaceSizeRatio)
			: this(surfaceSize, PrintSettings.Default, webSurfaceSizeRatio, printerSurfaceSizeRatio)
		{
		}

		/// <summary>
		/// Initialized a new object with a given surface size, print settings and ratio.
		/// </summary>
		/// <param name="surfaceSize">Size of the surface.</param>
		/// <param name="printSettings">Settings to use while printing.</param>
		/// <param name="webSurfaceSizeRatio">A ratio between original and small web surface sizes.</param>
		/// <param name="printerSurfaceSizeRatio">A ratio between original and small printing surface sizes.</param>
		public TemplateGlobalParameters(Size surfaceSize, PrintSettings printSettings,
			double webSurfaceSizeRatio, double printerSurfaceSizeRatio)
		{
			// All values are stored without validation. Ratios of zero or less are not rejected.
			this.surfaceSize = surfaceSize;
			this.printSettings = printSettings;
			// The ratios are plain multipliers for use with ScaleFactory. For example, a surface
			// width of 2000 with ratio 0.25 gives 500.
			this.webSurfaceSizeRatio = webSurfaceSizeRatio;
			this.printerSurfaceSizeRatio = printerSurfaceSizeRatio;
		}

		/// <summary>
		/// Gets the surface size.
		/// </summary>
		public Size SurfaceSize
		{
			get { return surfaceSize; }
		}

		/// <summary>
		/// Gets the ratio between surface size and web size.
		/// </summary>
		public double WebSurfaceSizeRatio
		{
			get { return webSurfaceSizeRatio; }
		}

		/// <summary>
		/// Gets the ratio between surface size and printer size.
		/// </summary>
		public double PrinterSurfaceSizeRatio
		{
			get { return printerSurfaceSizeRatio; }
		}

		/// <summary>
		/// Gets settings to use when printing the layer to a printer.
		/// </summary>
		public PrintSettings PrintSetting
		{
			get { return printSettings; }
		}

		private Size surfaceSize;
		private double webSurfaceSizeRatio;
		private double printerSurfaceSizeRatio;
		private PrintSettings printSettings;
	}
}
