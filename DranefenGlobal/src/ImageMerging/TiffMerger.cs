using System.Drawing.Imaging;
using System.Text;
using Dranefen.Imaging;

namespace Dranefen.Global.ImageMerging
{
	/// <summary>
	/// This class implements <see cref="IImageMerger"/> and constructs a Tiff image using the frames handled by merger.
	/// </summary>
	public class TiffMerger : MultiframeMerger
	{
		/// <summary>
		/// Static, so every instance shares one parameter set. The compression it sets reaches only
		/// the first page's Save, not the SaveAdd calls.
		/// </summary>
		private static EncoderParameters encoderExtraParams = createEncoderExtraParams();
		/// <summary>
		/// Looked up once, when the type is first used.
		/// </summary>
		private static readonly ImageCodecInfo tiffCodec = ImagingHelpers.GetCodecFromFormat(System.Drawing.Imaging.ImageFormat.Tiff);

		/// <summary>
		/// Gets the default extension.
		/// </summary>
		/// <value>The default extension.</value>
		public override string DefaultExtension
		{
			get { return ".tiff"; }
		}

		/// <summary>
		/// Gets the extensions for this ImageFormat. The format is the same as that of <see cref="IImageMerger.DefaultExtension"/>.
		/// </summary>
		/// <value>The extensions of this ImageFormat.</value>
		public override string Extensions
		{
			// A semicolon-separated list, used as the save dialog filter pattern and searched by
			// substring in MergersFactory.FromExtension.
			get { return "*.tiff;*.tif"; }
		}

		/// <summary>
		/// Gets the title of the extension for this merger.<seealso cref="IImageMerger.ExtensionsTitle"/>
		/// </summary>
		/// <value>The extensions title.</value>
		public override string ExtensionsTitle
		{
			get { return "Tagged Image File Format/ Picture Collection"; }
		}

		/// <summary>
		/// Gets the extra parameters that are used by the <see cref="T:IImageMerger"/> . It adds a LZW Compression to the standard encoder parameters.
		/// <seealso cref="MultiframeMerger.ExtraParameters"/>
		/// </summary>
		/// <value>The extra parameters.</value>
		protected override EncoderParameters ExtraParameters
		{
			get
			{
				return encoderExtraParams;
			}
		}

		/// <summary>
		/// Gets the <see cref="ImageCodecInfo"/> for this encoder.
		/// </summary>
		/// <value>The codec.</value>
		protected override ImageCodecInfo Codec
		{
			get
			{
				return tiffCodec;
			}
		}

		private static EncoderParameters createEncoderExtraParams()
		{
			EncoderParameters res = new EncoderParameters(1);
			res.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (long)EncoderValue.CompressionLZW);

			return res;
		}
	}
}
