using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Dranefen.BoxNetServices
{
#if false // Second copy of UploadMode: BoxNetEnums.cs holds the one that is built.
	/// <summary>
	/// Defines the different modes of file upload.
	/// </summary>
	public enum UploadMode
	{
		/// <summary>
		/// Plain uploads only, overwriting existing file if one existed.
		/// </summary>
		Upload,
		/// <summary>
		/// Overwrites an existing file. Failed if no file exists.
		/// </summary>
		Overwrite,
		/// <summary>
		/// Always upload the file as a new copy.
		/// </summary>
		NewCopy,
	}
#endif

	/// <summary>
	/// Provides functionality for file uploading. Conain;s methods for aborting and enquiring current
	/// upload status.
	/// </summary>
	public sealed class BoxNetFileUploader
	{
		/// <summary>
		/// Captured once at construction and reused by every upload started from this instance.
		/// isBusy is volatile because the transfer thread clears it while the caller's thread tests
		/// it in UploadPhoto.
		/// </summary>
		private BoxNetConnector		currentConnector;
		private Stream				currentFileStream;
		private volatile bool		isBusy;
		private UploadMode			currentMode;
		private string				currentFileFolderId;
		private string				currentTargetFilename;
		private bool				isShared;
		private Thread				currentThred;

		/// <summary>
		/// Initializes the BoxNetFileUploader class.
		/// </summary>
		/// <param name="connector"><see cref="BoxNetConnector"/> object, used for initializing request.</param>
		/// <param name="fileStream"><see cref="System.IO.Stream"/> object containing information for file uploading.</param>
		/// <param name="targetFilename">Name of the file on box.net.</param>
		/// <param name="mode"><see cref="UploadMode"/> indicating how to upload file.</param>
		/// <param name="fileFolderId">Folder id to upload to.</param>
		/// <param name="share">Share uploaded file, or not.</param>
		public BoxNetFileUploader(BoxNetConnector connector, Stream fileStream, string targetFilename, UploadMode mode, string fileFolderId, bool share)
		{
			this.currentConnector = connector;
			this.currentFileStream = fileStream;
			this.currentMode = mode;
			this.currentFileFolderId = fileFolderId;
			this.currentTargetFilename = targetFilename;
			this.isShared = share;
		}

		/// <summary>
		/// Event type for UploadStarted event
		/// </summary>
		/// <remarks>Triggered when file uploading process begins.</remarks>
		public event System.EventHandler UploadStarted = null;
		/// <summary>
		/// Event type for UploadProgress event
		/// </summary>
		/// <remarks>Triggered when reporting wploading progress.</remarks>
		public event System.EventHandler<TransferProgressEventArgs> UploadProgress = null;
		/// <summary>
		/// Event type for UploadFinished event
		/// </summary>
		/// <remarks>Triggered when file uploaded successfully finished.</remarks>
		public event System.EventHandler<UploadFinishedEventArgs> UploadFinished = null;
		/// <summary>
		/// Event type for UploadFailed event
		/// </summary>
		/// <remarks>Triggered when file  uploading failed.</remarks>
		public event System.EventHandler<UploadFinishedEventArgs> UploadFailed = null;

		private void RaiseTransferStartedEvent(object obj, System.EventArgs e)
		{
			if(this.UploadStarted != null)
				this.UploadStarted(obj, e);
		}

		private void RaiseTransferProgressEvent(object obj, TransferProgressEventArgs e)
		{
			if(this.UploadProgress != null)
				this.UploadProgress(obj, e);
		}

		private void RaiseTransferFinishedEvent(object obj, UploadFinishedEventArgs e)
		{
			if(this.UploadFinished != null)
				this.UploadFinished(obj, e);
		}

		private void RaiseTransferFailedEvent(object obj, UploadFinishedEventArgs e)
		{
			if(this.UploadFailed != null)
				this.UploadFailed(obj, e);
		}

		/// <summary>
		/// Uploading loop
		/// </summary>
		private void TransferData(object data)
		{
			// Takes an object so the same method can run either directly on the caller's thread or
			// as a ParameterizedThreadStart on the background thread.
			UploadInformation	ui = data as UploadInformation;

			// The content is written in chunks of at most this size. For example, 40000 bytes go
			// out as 16384, 16384 and 7232, with a progress event after each.
			const int	bufferLength = 16384;
			int			bytesToWrite = Math.Min(bufferLength, ui.UploadContent.Length);
			int			bytesTransfered = 0;
			try
			{
				while(bytesToWrite > 0)
				{
					try
					{
						// The counter advances only after a successful write, so a failed write
						// retries the same chunk on the next pass.
						ui.RequestStream.Write(ui.UploadContent, bytesTransfered, bytesToWrite);
						bytesTransfered += bytesToWrite;
					}
					catch(ThreadAbortException)
					{
					}
					catch(Exception)
					{
						// Errors is counted across the whole upload, not per chunk. The fourth failure
						// rethrows and leaves the loop before FinishTransfer is reached.
						++ui.Errors;
						if(ui.Errors > 3)
							throw;
					}

					// Raised after every pass, including failed ones. In BeginPhotoUpload this runs on
					// the background thread, so handlers that touch Windows Forms controls must
					// marshal to the UI thread.
					this.RaiseTransferProgressEvent(this, new TransferProgressEventArgs(bytesTransfered, ui.UploadContent.Length));
					bytesToWrite = Math.Min(bufferLength, ui.UploadContent.Length - bytesTransfered);
				}
				this.FinishTransfer(ui);
			}
			catch(ThreadAbortException)
			{
			}
			catch(Exception ex)
			{
				// The fourth write failure, or a failed reply, ends the upload: the request is
				// aborted and its stream closed, the busy state cleared, and UploadFailed raised
				// with the error's message as the status.
				ui.Request.Abort();
				ui.RequestStream.Close();
				this.ResetConnectionSpecificData();
				UploadedFilesResponse	response = new UploadedFilesResponse();
				response.Status = ex.Message;
				this.RaiseTransferFailedEvent(this, new UploadFinishedEventArgs(response));
				return;
			}

			ui.RequestStream.Close();
		}

		/// <summary>
		/// Triggers events on transfer finish.
		/// </summary>
		private void FinishTransfer(UploadInformation ui)
		{
			//	Wait for the response and read it
			UploadedFilesResponse	response = RetrieveUploadResponse(ui.Request);

			// The busy state is cleared before the events are raised, so a handler of
			// UploadFinished or UploadFailed can start another upload without hitting the busy
			// check.
			this.ResetConnectionSpecificData();

			// Only the exact status "upload_ok" counts as success. Any other status goes to
			// UploadFailed with the same response object.
			if(response.Status == "upload_ok")
				this.RaiseTransferFinishedEvent(this, new UploadFinishedEventArgs(response));
			else
				this.RaiseTransferFailedEvent(this, new UploadFinishedEventArgs(response));
		}

		//	Clears the busy state and the transfer thread
		private void ResetConnectionSpecificData()
		{
			this.isBusy = false;
			this.currentThred = null;
		}

		/// <summary>
		/// Starts file upload and wait while file transfers.
		/// </summary>
		public void UploadPhotoAndWait()
		{
			this.UploadPhoto(true);
		}

		/// <summary>
		/// Starts file uploading an returns immediately.
		/// </summary>
		public void BeginPhotoUpload()
		{
			this.UploadPhoto(false);
		}

		private void UploadPhoto(bool wait)
		{
			// Only one upload per instance may run at a time. The flag stays set until
			// FinishTransfer resets it.
			if(this.isBusy)
				throw new Exception("The uploader is busy.");
			this.isBusy = true;

			//	Prepare parameters for transmission
			RestParamCollection	parameters = new RestParamCollection();
			parameters.Add("share", (this.isShared == true) ? "1" : "0");

			//	Prepare HTTP Request
			StringBuilder	sb = this.PrepareStringRequestContent(this.currentConnector, parameters);
			// Order matters here. The multipart headers are built first, then the file bytes and
			// the trailer are appended. ContentLength is taken from the complete buffer, and it
			// must be set before the request stream is obtained.
			byte[]			uploadContent = this.PrepareRequestContent(sb, this.currentFileStream);
			HttpWebRequest	request = this.PrepareHttpRequest(this.currentConnector, uploadContent);

			//	Get stream and write to it
			Stream	requestStream = request.GetRequestStream();
			UploadInformation	ui = this.PrepareUploadInformation(request, uploadContent, requestStream);

			if(wait)
				this.TransferData(ui);
			else
				this.StartTransferThread(ui);
		}

		/// <summary>
		/// Aborts the uploading.
		/// </summary>
		public void Abort()
		{
			// Only background uploads can be aborted. After UploadPhotoAndWait, or once a transfer
			// has finished, currentThred is null. Join waits at most 3 seconds.
			if(this.currentThred != null)
			{
				this.currentThred.Abort();
				this.currentThred.Join(3000);
			}
		}

		private void StartTransferThread(UploadInformation ui)
		{
			this.currentThred = new Thread(new ParameterizedThreadStart(this.TransferData));
			this.currentThred.Start(ui);
		}

		//	Prepares UploadInformation strucure
		private UploadInformation PrepareUploadInformation(HttpWebRequest request, byte[] uploadContent, Stream requestStream)
		{
			UploadInformation	result = new UploadInformation();
			result.Request = request;
			result.UploadContent = uploadContent;
			result.RequestStream = requestStream;
			return result;
		}

		//	Prepares HttpWbRequest for uploading
		private HttpWebRequest PrepareHttpRequest(BoxNetConnector connector, byte[] uploadContent)
		{
			string	transferType = null;
			// Each UploadMode maps to one request_type value in the upload URL.
			switch(this.currentMode)
			{
				case UploadMode.Upload:
					transferType = "data_upload";
					break;
				case UploadMode.Overwrite:
					transferType = "data_overwrite";
					break;
				case UploadMode.NewCopy:
					transferType = "data_new_copy";
					break;
			}

			string	uploadUrl = string.Format("{3}?request_type={0}&auth_token={1}&folder_id={2}", transferType, connector.AuthToken, this.currentFileFolderId.ToString(System.Globalization.CultureInfo.InvariantCulture), WebServices.Upload);
			HttpWebRequest	result = (HttpWebRequest)HttpWebRequest.Create(uploadUrl);
			result.Method = "POST";

			result.UserAgent = connector.UserAgents;
			if(connector.Proxy != null)
				result.Proxy = connector.Proxy;
			// HttpTimeout is in milliseconds, as the connector's own requests use it.
			result.Timeout = connector.HttpTimeout;
			result.KeepAlive = false;

			// This boundary must match the one used in the part headers and in the closing trailer
			// of the body.
			result.ContentType = "multipart/form-data;boundary=" + BoxNetConstants.BoundaryString;
			result.ContentLength = uploadContent.Length;

			return result;
		}

		//	Prepares the request content based on first string content and file stream of uploading data
		private byte[] PrepareRequestContent(StringBuilder sb, Stream fileStream)
		{
			byte[]	buffer = null;
			byte[]	bufferTrailer = null;
			byte[]	bufferHeader = null;
			byte[]	result = null;
			try
			{
				bufferHeader = Encoding.UTF8.GetBytes(sb.ToString());
				// The whole file is read into memory with a single Read call, and the length is
				// cast to int. The uploader closes the caller's stream here, so the stream cannot
				// be reused afterwards.
				buffer = new byte[(int)fileStream.Length];
				fileStream.Read(buffer, 0, buffer.Length);
				fileStream.Close();
				// The closing delimiter is the boundary followed by two dashes.
				bufferTrailer = Encoding.UTF8.GetBytes("\r\n--" + BoxNetConstants.BoundaryString + "--\r\n\r\n");
				result = new byte[bufferHeader.Length + buffer.Length + bufferTrailer.Length];

				// Resulting layout: text header, then the file bytes, then the trailer.
				System.Buffer.BlockCopy(bufferHeader, 0, result, 0, bufferHeader.Length);
				System.Buffer.BlockCopy(buffer, 0, result, bufferHeader.Length, buffer.Length);
				System.Buffer.BlockCopy(bufferTrailer, 0, result, bufferHeader.Length + buffer.Length, bufferTrailer.Length);
			}
			catch(ThreadAbortException)
			{
			}
			finally
			{
				buffer = null;
				bufferTrailer = null;
				bufferHeader = null;
			}

			return result;
		}

		//	Prepares string request content, based on parameters
		private StringBuilder PrepareStringRequestContent(BoxNetConnector connector, RestParamCollection parameters)
		{
			StringBuilder	sb = new StringBuilder();

			// Each parameter becomes its own form-data part and comes before the file part.
			foreach(RestParameter p in parameters)
			{
				sb.Append(BoxNetConstants.Dashes + BoxNetConstants.BoundaryString + BoxNetConstants.CRLF);
				sb.Append("Content-Disposition: form-data; name=\"" + p.Name + "\"" + BoxNetConstants.CRLF + BoxNetConstants.CRLF);
				sb.Append(p.Value + BoxNetConstants.CRLF);
			}

			// The file part is last so the file bytes can follow its headers directly. The double
			// CRLF after Content-Type ends the part headers.
			sb.Append(BoxNetConstants.Dashes + BoxNetConstants.BoundaryString + BoxNetConstants.CRLF);
			sb.Append("Content-Disposition: form-data; name=\"new_file1\"; filename=\"" + this.currentTargetFilename + "\"" + BoxNetConstants.CRLF);
			sb.Append("Content-Type: image/jpeg" + BoxNetConstants.CRLF + BoxNetConstants.CRLF);

			return sb;
		}

		//	Retrievs response from web requesrt object
		private UploadedFilesResponse RetrieveUploadResponse(HttpWebRequest request)
		{
			HttpWebResponse	response = null;
			UploadedFilesResponse result = null;
			try
			{
				// This blocks until the server replies. The finally block closes the response even
				// if reading or deserializing throws.
				response = (HttpWebResponse)request.GetResponse();

				StreamReader	sr = new StreamReader(response.GetResponseStream());
				string	responseResult = sr.ReadToEnd();

				result = (UploadedFilesResponse)BoxNetConnector.ProcessXmlResponse(responseResult, typeof(UploadedFilesResponse));
			}
			finally
			{
				if(response != null)
					response.Close();
			}

			return result;
		}

		//	Holds the state of a single upload
		private sealed class UploadInformation
		{
			public HttpWebRequest	Request;
			public byte[]			UploadContent;
			public Stream			RequestStream;
			public int				Errors;
		}
	}
}
