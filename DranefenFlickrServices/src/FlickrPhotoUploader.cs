using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Web;

using Dranefen.Imaging;
using Dranefen.Global;

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Загрузчик фотографий
    /// </summary>
    public sealed class FlickrPhotoUploader
    {
        /// <summary>
        /// Начало процесса закачки
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Данные события</param>
        public delegate void TransferStartedHandler(object sender, FlickrPhotoEventArgs e);

        /// <summary>
        /// Прогресс закачки
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Данные события</param>
        public delegate void TransferProgressHandler(object sender, TransferProgressEventArgs e);

        /// <summary>
        /// Закачка завершена
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Данные события</param>
        public delegate void TransferFinishedHandler(object sender, FlickrPhotoEventArgs e);

        private ManualResetEvent mSyncEvent;
        private FlickrConnector mConnector;
        private Stream mPhotoStream;
        private volatile bool mActive;
        private string mTitle;
        private string mDescription;
        private string mTags;
        private int mPublic;
        private int mFriend;
        private int mFamily;
        private string mReplacePhotoID;
        private string mPhotoId;
        private Thread mUploadThread;

        /// <summary>
        /// Конструктор загрузчика при загрузке НОВОЙ фотографии на Flickr
        /// </summary>
        /// <param name="connector">Ссылка на подключение, отсылающее данные</param>
        /// <param name="photoStream">Поток с данными фотографии</param>
        /// <param name="title">Заголовок фотографии</param>
        /// <param name="description">Описание фотографии</param>
        /// <param name="tags">Теги фотографии</param>
        /// <param name="is_public">Состояние фотографии относительно всех</param>
        /// <param name="is_friend">Состояние фотографии относительно друзей</param>
        /// <param name="is_family">Состояние фотографии относительно семьи</param>
        public FlickrPhotoUploader(FlickrConnector connector, Stream photoStream, string title, string description, string tags, int is_public, int is_friend, int is_family)
        {
            mConnector = connector;
            mPhotoStream = photoStream;
            mTitle = title;
            mTags = tags;
            mDescription = description;
            mPublic = is_public;			
			mFriend = is_friend;
			mFamily = is_family;
        }

        /// <summary>
        /// Конструктор загрузчика при обрываении (ЗАМЕНЕ) фотографии на Flickr
        /// </summary>
        /// <param name="connector">Ссылка на подключение, отсылающее данные</param>
        /// <param name="photoStream">Поток с данными фотографии</param>
        /// <param name="replacePhotoID">ID фотографии Flickr, которую мы заменяем</param>
        public FlickrPhotoUploader(FlickrConnector connector, Stream photoStream, string replacePhotoID)
        {
            mConnector = connector;
            mPhotoStream = photoStream;
            mReplacePhotoID = replacePhotoID;
        }

        /// <summary>
        /// Событие, создающееся при начале закачки
        /// </summary>
        public event TransferStartedHandler UploadStarted;

        /// <summary>
        /// Событие, создающееся при процессе закачки (однократно при каждой порции данных)
        /// </summary>
        public event TransferProgressHandler UploadProgress;

        /// <summary>
        /// Событие, создающееся после завершения закачки
        /// </summary>
        public event TransferFinishedHandler UploadFinished;

        /// <summary>
        /// Событие, создающееся после возникновения ошибки закачки
        /// </summary>
        public event EventHandler<FlickrPhotoTransferFailed> UploadFailed;

        /// <summary>
        /// Вызвать событие <see cref="UploadStarted"/>
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Параметры закачки</param>
        private void HandleUploadStarted(object sender, FlickrPhotoEventArgs e)
        {
            // Handlers run on the upload thread, not on the UI thread. A Windows Forms subscriber
            // has to marshal its calls back.
            if (UploadStarted != null)
                UploadStarted(this, e);
        }

        /// <summary>
        /// Вызвать событие <see cref="UploadProgress"/>
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Параметры процесса в данный момент (сколько загружено и тд.)</param>
        private void HandleUploadProgress(object sender, TransferProgressEventArgs e)
        {
            if (UploadProgress != null)
                UploadProgress(this, e);
        }

        /// <summary>
        /// Вызвать событие <see cref="UploadFinished"/>
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="e">Параметры закачки</param>
        private void HandleUploadFinished(object sender, FlickrPhotoEventArgs e)
        {
            if (UploadFinished != null)
                UploadFinished(this, e);
        }

        /// <summary>
        /// Вызвать событие <see cref="UploadFailed"/>
        /// </summary>
        /// <param name="sender">Отправитель события (FlickrPhotoUploader)</param>
        /// <param name="ex">Параметры закачки и исключение, которое стало причиной ошибки</param>
        private void HandleUploadFailed(object sender, FlickrPhotoTransferFailed ex)
        {
            if (UploadFailed != null)
                UploadFailed(this, ex);
        }

        /// <summary>
        /// Обрабатывает внезапнное закрытие процесса
        /// </summary>
        private void CleanActiveUpload(PassingState e)
        {
            CloseActiveUpload(e, true);
        }

        /// <summary>
        /// Закрывает активное закачивание
        /// </summary>
        /// <param name="closeWebRequest">Закрыть Http запрос</param>
        private void CloseActiveUpload(PassingState e, bool closeWebRequest)
        {
            // A null state means the upload failed before WrapState ran. The caller aborts and
            // closes what it had.
            if (e != null)
            {
                if (closeWebRequest)
                    if (e.WebRequest != null)
                        e.WebRequest.Abort();

                // The stream is closed after the request is aborted, or alone on the success path
                // so that the response can still be read.
                if (e.RequestStream != null)
                    e.RequestStream.Close();
            }
        }

		/// <summary>
		/// Signal wired operation completion.
		/// </summary>
		private void SignalCompletion()
		{
			if (mSyncEvent != null)
				mSyncEvent.Set();
		}

        /// <summary>
        /// Analyzes the Flickr server response to get the ID of the newly uploaded photo.
        /// </summary>
        /// <param name="operationCompleted">Опрерация завершилась успешно</param>
        private void EndUploadPhoto(PassingState e, out bool operationCompleted)
        {
			SuccessfullUploadResponse response = null;

			operationCompleted = false;

			try
			{
                // The request stream must be closed before GetResponse. The request is not aborted
                // here, because its response is read on the next line.
                CloseActiveUpload(e, false);
				// An HTTP or parse error thrown here goes to the catch below. In that case
				// operationCompleted stays false, and the caller's finally block cleans up and
				// signals.
				response = GetUploadResult(e.WebRequest);

                if (response.Status == ResponseStatus.OK)
                    mPhotoId = response.UploadResult.PhotoID;
                else
                    mPhotoId = null;

                // A reply that is not OK counts as a finished operation. It raises UploadFailed
                // instead of UploadFinished, but it still goes through CleanUp.
                if (response.Status == ResponseStatus.OK)
                    HandleUploadFinished(this, new FlickrPhotoEventArgs(ReturnedPhotoId));
                else
                    HandleUploadFailed(this, new FlickrPhotoTransferFailed(null, new FlickrException(response.Error)));

				CleanUp();
				operationCompleted = true;
			}
			catch (Exception ex)
			{
				// ReturnedPhotoId still holds any value set above, or the value from an earlier
				// upload on this instance, because mPhotoId is only written on the lines above.
				HandleUploadFailed(this, new FlickrPhotoTransferFailed(ReturnedPhotoId, ex));
			}
        }

		/// <summary>
		/// Resets the upload facility's state after finishing uploading operations are done.
		/// </summary>
		private void CleanUp()
		{
			// The signal is set before mActive is cleared. A caller released by it may therefore
			// still see mActive as true for a short time.
			SignalCompletion();
			mActive = false;
			mUploadThread = null;
		}

		/// <summary>
		/// Encodes image object to a MemoryStream.
		/// </summary>
		/// <param name="image">Bitmap object to be encoded</param>
		/// <returns>A <see cref="MemoryStream"/>, containing the raw byte data of the image</returns>
		private static Stream GetImageStream(System.Drawing.Bitmap image)
        {
            MemoryStream stream = new MemoryStream();

            // This uses the bitmap's own format when a codec exists for it. Otherwise it falls
            // back to JPEG.
            ImageCodecInfo codec = ImagingHelpers.GetCodecFromFormat(image.RawFormat);
            if (codec == null)
                codec = ImagingHelpers.GetCodecFromFormat(ImageFormat.Jpeg);
            
            EncoderParameters ep = null;
            // Encoder settings come from the application. If they cannot be filled, the upload
            // stops before anything is encoded.
            if (!MainApplication.FillFormatParameters(codec, null, out ep))
                throw new QualityNotSetException();
            
            image.Save(stream, codec, ep);
			// The stream is rewound because PackBodyAndPhoto reads it from where it is.
			stream.Seek(0, SeekOrigin.Begin);
			return stream;
		}
	
		/// <summary>
        /// Uploads photo to Flickr and waits for uploading to finish
		/// </summary>
        public void UploadPhotoAndWait()
        {
            InternalUploadPhoto(true);
        }

        /// <summary>
        /// Begins uploading procedure
        /// </summary>
        public void BeginPhotoUpload()
        {
            InternalUploadPhoto(false);
        }

        /// <summary>
        /// Uploads photo
        /// </summary>
        private void InternalUploadPhoto(bool withWait)
        {
            HttpWebRequest request = null;
            Stream requestStream = null;
            PassingState state = null;
            try
            {
                // Only one upload may run per instance. The check and the set below are not
                // atomic, so two threads starting at once can both pass it.
                if (mActive)
                    throw new Exception("Already uploading!");

                // The event exists only for the blocking call. SignalCompletion does nothing when
                // it is null.
                mSyncEvent = withWait ? new ManualResetEvent(false) : null;

                mActive = true;

                Hashtable arguments = new Hashtable();

                if (mReplacePhotoID == null)
                    SetNewPhotoUploadArguments(mConnector, arguments, mTitle, mDescription, mTags, mPublic, mFriend, mFamily);
                else
                    SetReplacePhotoUploadArguments(mConnector, arguments, mReplacePhotoID);

                // We now compose the body for our REST request. We do this by filling our body request with
                // all the REST parameters, then filling the actual photo's binary information into the body.
                StringBuilder strbArguments = CreateUploadArgumentRepresentation(mConnector, arguments);

                // The photo stream is read whole and then closed inside PackBodyAndPhoto. An
                // instance can therefore upload only once, and a second call fails on the closed
                // stream.
                byte[] bodyRequestBytes = PackBodyAndPhoto(strbArguments, mPhotoStream);

                request = CreateUploadRequest(mConnector, bodyRequestBytes, mReplacePhotoID);

                // Opening the request stream connects to the server on the calling thread. Only
                // the body writes are moved onto the worker thread.
                requestStream = request.GetRequestStream();
        
                state = WrapState(request, bodyRequestBytes, requestStream);

                StartUpload(state);

                // In a sync operation wait till the uploading is done.
                if (withWait)
                    mSyncEvent.WaitOne();

            }
            catch (Exception ex)
            {
                if (request != null) request.Abort();
                if (requestStream != null) requestStream.Close();

                CleanActiveUpload(state);
                HandleUploadFailed(this, new FlickrPhotoTransferFailed(null, ex));
            }
        }

        /// <summary>
        /// Прервать закачку
        /// </summary>
        public void Abort()
        {
            if (mUploadThread != null)
            {
                // Thread.Abort raises ThreadAbortException in the worker. Its finally block then
                // closes the request and signals any waiter. Join waits at most 3 seconds, and the
                // result of that wait is not checked.
                mUploadThread.Abort();
                // wait for thread stop (max timeout - 3 sec)
                mUploadThread.Join(3000);
            }
        }

        /// <summary>
        /// Начать закачку
        /// </summary>
        /// <param name="state">Параметры закачки</param>
        private void StartUpload(PassingState state)
        {
            // Each call to StartUpload replaces mUploadThread. Abort only reaches the most recent
            // thread.
            mUploadThread = new Thread(new ParameterizedThreadStart(
                (param) =>
                {
                    PassingState e = param as PassingState;
                    bool operationCompleted = false;
                    try
                    {
                        // Start uploading
                        int chunkSize = 16384;
                        // Each chunk is at most 16384 bytes. With a 40000-byte body, three writes
                        // of 16384, 16384 and 7232 bytes are made. An empty body gives a first
                        // chunk of 0, so the loop never runs and the response is read at once.
                        int chunk = Math.Min(chunkSize, e.BodyRequest.Length);
                        int sent = 0;
                        while (chunk > 0)
                        {
                            try
                            {
                                e.RequestStream.Write(e.BodyRequest, sent, chunk);
                                sent += chunk;
                            }
                            catch (Exception)
                            {
                                // A failed write does not advance sent, so the same chunk is
                                // written again on the next pass. The counter is per upload state
                                // and is never reset, so the fourth failure anywhere in the body
                                // is rethrown.
                                e.AttemptsCounter++;
                                if (e.AttemptsCounter > 3) throw;
                            }

                            // notify about the data
                            HandleUploadProgress(this, new TransferProgressEventArgs(null, sent, e.BodyRequest.Length));

                            // The next chunk is recomputed from what is left. It reaches 0 only
                            // once sent equals the body length, which ends the loop.
                            chunk = Math.Min(chunkSize, e.BodyRequest.Length - sent);
                        }

                        EndUploadPhoto(e, out operationCompleted);                        
                    }
                    catch (ThreadAbortException) { }
                    catch (Exception ex)
                    {
                        HandleUploadFailed(this, new FlickrPhotoTransferFailed(null, ex));
                    }
                    finally
                    {
                        // EndUploadPhoto sets operationCompleted only after CleanUp has run, and
                        // CleanUp already signals the waiting caller. Every other exit, including
                        // a thread abort, must release the request here and signal, or
                        // UploadPhotoAndWait would block forever.
                        if (!operationCompleted)
                        {
                            CleanActiveUpload(e);
                            SignalCompletion();
                        }
                    }
                }                
                )
            );

            mUploadThread.Start(state);
        }

        /// <summary>
        /// Copy unmanaged state
        /// </summary>
        /// <param name="request">HttpWebRequest</param>
        /// <param name="body">Encoded body</param>
        /// <param name="writeStream">HTTP-request stream</param>
        /// <returns>Ready-to-use state</returns>
        private static PassingState WrapState(HttpWebRequest request, byte[] body, Stream writeStream)
        {
            PassingState e = new PassingState();
            e.WebRequest = request;
            e.BodyRequest = body;            
            e.RequestStream = writeStream;		
            return e;
        }

        /// <summary>
        /// Create base upload URI
        /// </summary>
        /// <param name="photo">Raw JPEG data</param>
        /// <param name="replacePhotoId">ID of the photo being replaced, or null for a new photo</param>
        /// <returns>Web request object</returns>
        private static HttpWebRequest CreateUploadRequest(FlickrConnector connector, byte[] photo, string replacePhotoId)
        {
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create((replacePhotoId == null) ? 
                connector.BaseUploadUrl : connector.BaseReplaceUrl);
            request.Method = "POST";
            request.UserAgent = connector.UserAgents;

            if (connector.Proxy != null)
                request.Proxy = connector.Proxy;

            // HttpTimeout is given in seconds, and HttpWebRequest takes milliseconds. A value of
            // 30 gives 30000 ms.
            request.Timeout = connector.HttpTimeout * 1000;
            // Keep-alive is turned off, so the abort and close in CloseActiveUpload do not leave a
            // pooled connection in a half-used state.
            request.KeepAlive = false;
            // The boundary declared here is the token without the leading dashes. Each part line
            // adds two dashes to it, giving "------DranefenMultipartBoundary". These strings must
            // change together with the ones in CreateUploadArgumentRepresentation and
            // PackBodyAndPhoto.
            request.ContentType = "multipart/form-data; boundary=\"----DranefenMultipartBoundary\"";
            // The content length is fixed to the whole packed body, so it is not sent chunked.
            // Writing more or fewer bytes than this makes the request fail.
            request.ContentLength = photo.Length;
            return request;
        }

        /// <summary>
        /// Takes a StringBuilder with encoded MIME parameters, the <see cref="FileStream"/>
        /// containing the image data and combines them into a byte array to . 
        /// </summary>
        /// <param name="strb">The StringBuilder containing the encoded MIME Body parameters.</param>
        /// <param name="photoFileStream">The FileStream containing the image to upload.</param>
        private static byte[] PackBodyAndPhoto(StringBuilder strb, Stream photoFileStream)
        {
            byte[] request = null;
            byte[] photoBytes = null;
            byte[] boundary = null;
            byte[] requestBytes = null;

            try
            { // first write the encoded MIME parameters.
                request = Encoding.UTF8.GetBytes(strb.ToString());
                // turn our stream into byte data.
                photoBytes = new byte[photoFileStream.Length];
                // A single Read call is trusted to fill the whole buffer, and its return value is
                // not checked. The stream is expected to start at position 0 and to support
                // Length.
                photoFileStream.Read(photoBytes, 0, photoBytes.Length);
                photoFileStream.Close();
                // and then get the multi-part form boundary that Flickr expects.
                boundary = Encoding.UTF8.GetBytes("\r\n------DranefenMultipartBoundary--");

                // now combine everything into one byte array.
                requestBytes = new byte[request.Length + photoBytes.Length + boundary.Length];
                // These three lines join the byte arrays together using inefficient but simple
                // System calls.
                System.Buffer.BlockCopy(request, 0, requestBytes, 0, request.Length);
                System.Buffer.BlockCopy(photoBytes, 0, requestBytes, request.Length, photoBytes.Length);
                System.Buffer.BlockCopy(boundary, 0, requestBytes, request.Length + photoBytes.Length, boundary.Length);
                // and we're ready to upload.
            }
            finally
            {
                request = null;
                photoBytes = null;
                boundary = null;
            }

            return requestBytes;
        }

        /// <summary>
        /// Takes the raw parameters we're uploading with and builds a MIME recognized message from it,
        /// returning it in a StringBuilder.
        /// </summary>
        /// <param name="parms">A Hashtable containing the arguments to pass, such as security information (see the Flickr API)
        /// as well as description and tag information.</param>
        private static StringBuilder CreateUploadArgumentRepresentation(FlickrConnector connector, Hashtable parms)
        {
            StringBuilder strb = new StringBuilder();
            // The signature string starts with the shared secret. It is followed by every key and
            // value, in the same sorted order as the form parts. The MD5 of the result is sent as
            // api_sig.
            StringBuilder sigMe = new StringBuilder(connector.SharedSecret, 2048);

            // The indexer is used for api_key, but Add is used for auth_token. The table is fresh
            // on every call, so Add cannot meet a key that is already there.
            parms["api_key"] = connector.ApiKey;
            if (!string.IsNullOrEmpty(connector.ApiToken))
                parms.Add("auth_token", connector.ApiToken);

            string[] sorted = new string[parms.Keys.Count];
            parms.Keys.CopyTo(sorted, 0);
            // Array.Sort on strings uses the current culture's comparison, not ordinal order. The
            // keys used here are all lowercase ASCII.
            Array.Sort(sorted);

            // There is a definite ordering to the argument list that Flickr expects, namely that
            // it have to be in alphabetical order. This first loop handles the writing of the parameters.
            foreach (string key in sorted)
            {
                // This little mini-array (just two entries) actually writes up what each argument looks like
                // in the raw POST stream.
                strb.Append("\r\n------DranefenMultipartBoundary\r\nContent-Disposition: form-data; name=\"");
                strb.Append(key + "\"\r\n\r\n");
                // Values are written as they are, with no escaping. A value that contains the
                // boundary text would break the multipart body.
                strb.Append(parms[key] + "\r\n");

                // and, special casing this for security, add the value to the signature variable, sigMe.
                sigMe.Append(key);
                sigMe.Append(parms[key]);
            }

            // The request signature follows the arguments.
            strb.Append("\r\n------DranefenMultipartBoundary\r\n");
            strb.Append("Content-Disposition: form-data; name=\"api_sig\"\r\n\r\n");
            // The signature part comes after the sorted parameters and is not part of the string
            // it signs.
            strb.Append(Utils.GetUrlHash(sigMe.ToString()) + "\r\n");

            // Then comes the header of the image part.
            strb.Append("\r\n------DranefenMultipartBoundary\r\n");
            strb.Append("Content-Disposition: form-data; name=\"photo\"; filename=\"");
            // The file name and the image/jpeg type are always sent, even when GetImageStream
            // encoded the image in another format.
            strb.Append("bighugelabs_viral_600.jpg\"\r\nContent-Type: image/jpeg\r\n\r\n");
            return strb;
        }

        /// <summary>
        /// Fills a hash table with the stock arguments one passes to Flickr when uploading a new photo.
        /// </summary>
        /// <param name="arguments">The hashtable that functions as this function's return value.</param>
        /// <param name="photoTitle">The title of the soon to be added photo (GUI title).</param>
        /// <param name="photoDescription">The description of the soon to be added photo.</param>
        /// <param name="photoTags">The tags of the soon to be added photo.</param>
        /// <param name="publicFlag">Is the photo publicly viewable.</param>
        /// <param name="friendsFlag">If the photo is unavailable to the public, does it allow viewing by friends?</param>
        /// <param name="familyFlag">If the photo is unavailable to the public, does it allow viewing by family.</param>
        private static void SetNewPhotoUploadArguments(FlickrConnector connector, Hashtable arguments, string photoTitle, string photoDescription,
            string photoTags, int publicFlag, int friendsFlag, int familyFlag)
        {
            if (!string.IsNullOrEmpty(photoTitle))
                arguments.Add("title", photoTitle);

            if (!string.IsNullOrEmpty(photoTags))
                arguments.Add("tags", photoTags);

            if (!string.IsNullOrEmpty(photoDescription))
                arguments.Add("description", photoDescription);

            // Only 0 or 1 are sent. Any other value, such as -1, leaves the flag out of the
            // request.
            if (publicFlag == 0 || publicFlag == 1)
                arguments.Add("is_public", publicFlag.ToString());

            if (friendsFlag == 0 || friendsFlag == 1)
                arguments.Add("is_friend", friendsFlag.ToString());

            if (familyFlag == 0 || familyFlag == 1)
                arguments.Add("is_family", familyFlag.ToString());

            // conflict with global flickr collections

            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.UntaggedPhotoCollection, connector.Caller.ID);
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.NotInSetPhotoCollection, connector.Caller.ID);
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.RecentPhotosCollection, connector.Caller.ID);
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.RecentlyUpdatesPhotoCollection, connector.Caller.ID);
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.FavoritesList, connector.Caller.ID);
        }

        private static void SetReplacePhotoUploadArguments(FlickrConnector connector, Hashtable arguments, string replacePhotoID)
        {
            arguments.Add("photo_id", replacePhotoID);

            // The cached photo entry is keyed by the photo ID. The favorites list is keyed by the
            // caller's ID.
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.PhotoContent, replacePhotoID);
            FlickrConnector.GetCacheManager().RemoveEntityValidity(EntityTypes.FavoritesList, connector.Caller.ID);
        }

        /// <summary>
        /// Retrieves the server's response and tries to return a FlickrPhotoUploadResult class instance that has the information
        /// from the server's response, such as the new photo's ID.
        /// </summary>
        /// <param name="uploadRequest">The HTTP request whose response has all of Flickr's server response information.</param>
        /// <returns>A instanced object of the FlickrPhotoUploadResult class.</returns>
        private static SuccessfullUploadResponse GetUploadResult(HttpWebRequest uploadRequest)
        {
            HttpWebResponse response = null;
            SuccessfullUploadResponse status = null;

            try
            {
                response = (HttpWebResponse)uploadRequest.GetResponse();

                StreamReader reader = new StreamReader(response.GetResponseStream());
                string temp = reader.ReadToEnd();

                // The cast assumes DeserializeXml returns this type. A null result would fail
                // later on the Status check.
                status = (SuccessfullUploadResponse)FlickrConnector.DeserializeXml(temp, typeof(SuccessfullUploadResponse));
            }
            finally
            {
                if (response != null)
                    response.Close();
            }

            return status;
        }

        /// <summary>
        /// Uploads photo from a file to Flickr as a new photo and fills in its metadata
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="sourceImage">GDI+ photo object</param>
        /// <param name="title">Photo title</param>
        /// <param name="description">Photo description</param>
        /// <param name="tags">Space-delimited set of tags</param>
        /// <param name="is_public">Photo availability for public</param>
        /// <param name="is_friend">Photo availability for friends</param>
        /// <param name="is_family">Photo availability for family</param>
        /// <returns>New photo ID</returns>
        public static string UploadPhoto(FlickrConnector connector, System.Drawing.Bitmap sourceImage, string title, 
            string description, string tags, int is_public, int is_friend, int is_family)
        {
            return UploadPhoto(connector, GetImageStream(sourceImage), title, description, tags, is_public, is_friend, is_family);
        }

        /// <summary>
        /// Uploads photo from a file to Flickr as a new photo and fills in its metadata
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="filename">File name</param>
        /// <param name="title">Photo title</param>
        /// <param name="description">Photo description</param>
        /// <param name="tags">Space-delimited set of tags</param>
        /// <param name="is_public">Photo availability for public</param>
        /// <param name="is_friend">Photo availability for friends</param>
        /// <param name="is_family">Photo availability for family</param>
        /// <returns>New photo ID</returns>
        public static string UploadPhoto(FlickrConnector connector, string filename, string title, 
            string description, string tags, int is_public, int is_friend, int is_family)
        {
            // The FileStream is closed by PackBodyAndPhoto after it is read. If an exception is
            // thrown before that point, the stream is left open.
            return UploadPhoto(connector, new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read), title,
                description, tags, is_public, is_friend, is_family);
        }

        /// <summary>
        /// Uploads photo from a stream to Flickr as a new photo and fills in its metadata
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="photoStream">Photo data stream</param>
        /// <param name="title">Photo title</param>
        /// <param name="description">Photo description</param>
        /// <param name="tags">Space-delimited set of tags</param>
        /// <param name="is_public">Photo availability for public</param>
        /// <param name="is_friend">Photo availability for friends</param>
        /// <param name="is_family">Photo availability for family</param>
        /// <returns>New photo ID</returns>
        public static string UploadPhoto(FlickrConnector connector, Stream photoStream, string title,
            string description, string tags, int is_public, int is_friend, int is_family)
        {
            Hashtable arguments = new Hashtable();

            SetNewPhotoUploadArguments(connector, arguments, title, description, tags, is_public, is_friend, is_family);

            StringBuilder strbArguments = CreateUploadArgumentRepresentation(connector, arguments);

            // Settting the total number of bytes that we'll have to send out in the HTTP POST 
            // stream isn't something I like doing but it cuts down on the HTTP header size since it means
            // we don't have to allow for 'chunked' transfer mode.
            byte[] bodyRequestBytes = PackBodyAndPhoto(strbArguments, photoStream);

            // create our file upload WebRequest
            HttpWebRequest uploadRequest = CreateUploadRequest(connector, bodyRequestBytes, null);

            // point out request stream at the HTTP POST's stream
            Stream uploadWriteStream = uploadRequest.GetRequestStream();

            // This blocking path writes the whole body in one call, with no retry and no progress
            // events. The request stream is left open when GetResponse is called.
            uploadWriteStream.Write(bodyRequestBytes, 0, bodyRequestBytes.Length);

            SuccessfullUploadResponse status = GetUploadResult(uploadRequest);

            if (status.Status == ResponseStatus.OK)
                return status.UploadResult.PhotoID;
            else
                throw new FlickrException(status.Error);
        }

        /// <summary>
        /// Update photo contents from memory file
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="sourceBitmap">GDI+ photo image</param>
        /// <param name="replacePhotoID">Existing photo ID</param>
        /// <returns>Theoretically, should return same data as original</returns>
        public static string UploadPhoto(FlickrConnector connector, Bitmap sourceBitmap, string replacePhotoID)
        {
            return UploadPhoto(connector, GetImageStream(sourceBitmap), replacePhotoID);
        }

        /// <summary>
        /// Update photo contents from local file
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="filename">Local file containing photo contents</param>
        /// <param name="replacePhotoID">Existing photo ID</param>
        /// <returns>Theoretically, should return same data as original</returns>
        public static string UploadPhoto(FlickrConnector connector, string filename, string replacePhotoID)
        {
            return UploadPhoto(connector, new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read), replacePhotoID);
        }

        /// <summary>
        /// Update photo contents from opaque object
        /// </summary>
        /// <param name="connector">Flickr connector</param>
        /// <param name="photoStream">Stream containing new photo contents</param>
        /// <param name="replacePhotoID">Existing photo ID</param>
        /// <returns>Theoretically, should return same data as original</returns>
        public static string UploadPhoto(FlickrConnector connector, Stream photoStream, string replacePhotoID)
        {
            Hashtable arguments = new Hashtable();

            SetReplacePhotoUploadArguments(connector, arguments, replacePhotoID);

            StringBuilder strbArguments = CreateUploadArgumentRepresentation(connector, arguments);

            // Settting the total number of bytes that we'll have to send out in the HTTP POST 
            // stream isn't something I like doing but it cuts down on the HTTP header size since it means
            // we don't have to allow for 'chunked' transfer mode.
            byte[] bodyRequestBytes = PackBodyAndPhoto(strbArguments, photoStream);

            // create our file upload WebRequest
            HttpWebRequest uploadRequest = CreateUploadRequest(connector, bodyRequestBytes, replacePhotoID);

            // point out request stream at the HTTP POST's stream
            Stream uploadWriteStream = uploadRequest.GetRequestStream();

            uploadWriteStream.Write(bodyRequestBytes, 0, bodyRequestBytes.Length);

            SuccessfullUploadResponse status = GetUploadResult(uploadRequest);

            if (status.Status == ResponseStatus.OK)
                return status.UploadResult.PhotoID;
            else
                throw new FlickrException(status.Error);
        }

        /// <summary>
        /// Запрос состояния фотографии в процессе закачки
        /// </summary>
        public string ReturnedPhotoId
        {
            get { return mPhotoId; }
        }

		/// <summary>
		/// Per-upload state wrapper
		/// </summary>
		private sealed class PassingState
		{
			/// <summary>
			/// HTTP request object
			/// </summary>
			public HttpWebRequest WebRequest;

			/// <summary>
			/// Body request bytes
			/// </summary>
			public byte[] BodyRequest;

			/// <summary>
			/// Request stream
			/// </summary>
			public Stream RequestStream;

            /// <summary>
            /// Iteration of data sending (for aborting)
            /// </summary>
            public int AttemptsCounter;
		}
    }
}
