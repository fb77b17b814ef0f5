using System.Drawing.Imaging;
using Dranefen.General.Controls;

namespace Dranefen.ImageTypes
{
	/// <summary>
	/// The encoder settings of one image format. This base serves a codec that has no options:
	/// its <see cref="Parameters"/> are null, so the image is saved by its format alone. Formats
	/// with options derive from it and show their own controls.
	/// </summary>
	public class ImageTypeParameters : SynchronizedSettingsControl
	{
		private ImageCodecInfo codec;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageTypeParameters"/> class for a derived
		/// panel that names its own codec.
		/// </summary>
		public ImageTypeParameters()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageTypeParameters"/> class.
		/// </summary>
		/// <param name="codec">The codec the image is encoded with.</param>
		public ImageTypeParameters(ImageCodecInfo codec)
		{
			this.codec = codec;
		}

		/// <summary>
		/// Gets the codec the image is encoded with.
		/// </summary>
		public virtual ImageCodecInfo Codec
		{
			get { return this.codec; }
		}

		/// <summary>
		/// Gets the encoder parameters, or null when the codec has no options.
		/// </summary>
		public virtual EncoderParameters Parameters
		{
			get { return null; }
		}

		/// <summary>
		/// Gets a value indicating whether the codec has settings the user can change.
		/// </summary>
		public virtual bool HasSettings
		{
			get { return false; }
		}

		/// <summary>
		/// Puts the settings back to their defaults.
		/// </summary>
		public virtual void ResetSettings()
		{
		}

		/// <summary>
		/// Keeps the current settings as the defaults for the next time.
		/// </summary>
		public virtual void SaveCurrentParameters()
		{
		}
	}
}
