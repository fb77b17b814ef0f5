using System;
using System.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing;

namespace Dranefen.Global.ImageMerging
{
	/// <summary>
	/// Provides a Basic <see cref="IImageMerger"/> class for images with multiple frames.
	/// </summary>
	public abstract class MultiframeMerger : IImageMerger
	{
		/// <summary>
		/// Call order is Initialize, any number of AddImage calls, Save, then Close. If one of the
		/// first three fails, the stream is closed, the output is deleted unless it existed before,
		/// and the exception is rethrown.
		/// </summary>
		EncoderParameters info;
		FileStream stream;
		string filename;
		/// <summary>
		/// The image that will be saded to. It is the first image given to the <see cref="Initialize"/> method.
		/// </summary>
		Bitmap finalImage;
		bool fileExisted;

		/// <summary>
		/// Gets the default extension.
		/// </summary>
		/// <value>The default extension.</value>
		public abstract string DefaultExtension
		{
			get;
		}

		/// <summary>
		/// Gets the extensions for this ImageFormat. The format is the same as that of <see cref="DefaultExtension"/>.
		/// </summary>
		/// <value>The extensions of this ImageFormat.</value>
		public abstract string Extensions
		{
			get;
		}

		/// <summary>
		/// Gets the extensions title.
		/// </summary>
		/// <value>The extensions title.</value>
		public abstract string ExtensionsTitle
		{
			get;
		}

		/// <summary>
		/// Gets the <see cref="ImageCodecInfo"/> for this encoder.
		/// </summary>
		/// <value>The codec.</value>
		protected abstract ImageCodecInfo Codec
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiframeMerger"/> class.
		/// </summary>
		public MultiframeMerger()
		{
			// Example for TIFF: one compression parameter plus the MultiFrame save flag gives two
			// parameters, and these are used only for the first frame.
			info = this.appendParameters(this.ExtraParameters, addParameters);
		}

		private static EncoderParameters firstFrameParameters = buildFirstFrameParameters();
		private static EncoderParameters addParameters = buildAddParameters();
		private static EncoderParameters commitParameters = buildCommitParameters();

		/// <summary>
		/// Initializes this merger with the specified filename.
		/// </summary>
		/// <param name="filename">The name of the file that should be used when constructing the multi-frame image.</param>
		public void Initialize(string filename, Bitmap firstImage)
		{
			try
			{
				this.filename = filename;
				if (File.Exists(this.filename))
					this.fileExisted = true;
				this.finalImage = firstImage;
				this.stream = new FileStream(this.filename, FileMode.Create, FileAccess.Write, FileShare.Read);
				this.fileExisted = false;
				this.writeImage(this.finalImage, true);
			}
			catch (Exception)
			{
				this.Cancel();
				throw;
			}
		}

		/// <summary>
		/// Adds the next frame to the multi-frame image.
		/// </summary>
		/// <param name="image">The <see cref="Bitmap"/> that represents the next frame and must be added.</param>
		public void AddImage(Bitmap image)
		{
			try
			{
				this.writeImage(image, false);
			}
			catch (Exception)
			{
				this.Cancel();
				throw;
			}
		}

		/// <summary>
		/// Finalizes the multi-frame image and saves it.
		/// </summary>
		public void Save()
		{
			try
			{
				// The Flush flag finishes the multi-frame file. All pages are added through
				// finalImage, the bitmap that was first saved to the stream.
				this.finalImage.SaveAdd(commitParameters);
			}
			catch (Exception)
			{
				this.Cancel();
				throw;
			}
		}

		/// <summary>
		/// Close all the resources that are occupied by this ImageMerger.
		/// </summary>
		public void Close()
		{
			if (this.stream != null)
			{
				this.stream.Close();
				this.stream = null;
			}
		}

		/// <summary>
		/// Closes all resources and also deletes the file that has being created.
		/// </summary>
		public void Cancel()
		{
			this.Close();
			if (!this.fileExisted)
			{
				if (File.Exists(this.filename))
					File.Delete(this.filename);
			}
		}

		private void writeImage(Bitmap image, bool initializing)
		{
			bool dimension = false;
			if (image.FrameDimensionsList != null)
			{
				// Only the first frame dimension is read. A source with several frames there, such
				// as a multi-page TIFF, adds each of its frames as a separate page.
				FrameDimension dim = new FrameDimension(image.FrameDimensionsList[0]);
				int frames = (dim != null ? image.GetFrameCount(dim) : 0);
				if (frames > 1)
				{
					dimension = true;
					for (int i = 0; i < frames; i++)
					{
						image.SelectActiveFrame(dim, i);
						this.writeFrame(image, initializing && (i == 0));
					}
				}
			}

			// Images with zero or one frame are written once, as a single page.
			if (!dimension)
				this.writeFrame(image, initializing);
		}

		private void writeFrame(Bitmap image, bool firstFrame)
		{
			if (firstFrame)
			{
				// Only the first page is saved with info, so compression and any other extra
				// parameters apply to this call.
				image.Save(this.stream, this.Codec, this.info);
			}
			else
			{
				// Every later page is appended to finalImage with the page save flag.
				this.finalImage.SaveAdd(image, firstFrameParameters);
			}
		}

		private EncoderParameters appendParameters(EncoderParameters parameters, EncoderParameters extra)
		{
			// The result holds the entries of parameters first, then those of extra; e.g. lengths
			// 1 and 1 give 2.
			EncoderParameters res = new EncoderParameters(parameters.Param.Length + extra.Param.Length);
			int i;
			for (i = 0; i < parameters.Param.Length; i++)
			{
				res.Param[i] = parameters.Param[i];
			}
			for (int j = 0; j < extra.Param.Length; )
			{
				res.Param[i] = extra.Param[j];
				j++;
				i++;
			}

			return res;
		}

		private static EncoderParameters buildFirstFrameParameters()
		{
			EncoderParameters res = new EncoderParameters(1);
			res.Param = new EncoderParameter[] { new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage) };
			return res;
		}

		private static EncoderParameters buildAddParameters()
		{
			EncoderParameters res = new EncoderParameters(1);
			res.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
			return res;
		}

		private static EncoderParameters buildCommitParameters()
		{
			EncoderParameters res = new EncoderParameters(1);
			res.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.SaveFlag, (long)EncoderValue.Flush);
			return res;
		}

		/// <summary>
		/// Gets the extra parameters that are used by the <see cref="IImageMerger"/>.
		/// </summary>
		/// <value>The extra parameters.</value>
		protected virtual EncoderParameters ExtraParameters
		{
			get
			{
				return new EncoderParameters(0);
			}
		}
	}
}
