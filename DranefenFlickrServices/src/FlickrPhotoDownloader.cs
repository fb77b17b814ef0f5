#region  Using

using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;

#endregion

namespace Dranefen.FlickrServices
{
    /// <summary>
    /// Implements an utility that allows to download a photo from a given URL.
    /// </summary>
    public sealed class FlickrPhotoDownloader
    {
        public event TransferStartedHandler DownloadStarted;
        public event TransferProgressHandler DownloadProgress;
        public event TransferFinishedHandler DownloadFinished;

        private ManualResetEvent _MRE;
        private FlickrConnector _flickrConnector;
        private string _photoID;
        private string _photoUrl;
        private Stream _downPhotoStream;
        private CachingModes _cachingMode;
        private string _cacheExtraKey;
        /// <summary>
        /// Volatile because it is cleared on the thread running the read callbacks and checked on
        /// the caller's thread by the next download.
        /// </summary>
        private volatile bool _isDown;
        private Bitmap _downPhoto;
        /// <summary>
        /// Kept in a field only so Abort can reach the live state object; it is replaced by each
        /// network download.
        /// </summary>
        private StateObject _state;

        // the state callback
        private sealed class StateObject
        {
            /// <summary>
            /// Set by Abort from another thread; the read loop checks it only between chunks, so
            /// one read already in progress still completes.
            /// </summary>
            public bool aborted;

            public string photoID;

            // receive buffer
            public byte[] buffer = new byte[16384];

            // output MemoryStream
            public MemoryStream outputStream = new MemoryStream();

            // http request
            public WebRequest request;

            // http response
            public WebResponse response;

            // response stream
            public Stream responseStream;

            // file unique id
            public string uid;

            // up count
            public int upCount = 0;

            // the error that ended the download after its retries
            public Exception error;

        }

        public FlickrPhotoDownloader(FlickrConnector connector, string photoID, string url) : this(connector, photoID, url, CachingModes.Custom)
        {
        }

        public FlickrPhotoDownloader(FlickrConnector connector, string photoID, string url, CachingModes cachingMode)
        {
            //initialization
            this._flickrConnector = connector;
            this._photoID = photoID;
            this._photoUrl = url;
            this._cachingMode = cachingMode;
            // Extra cache key used both when looking up and when storing this photo, so cache hits
            // and writes agree.
            this._cacheExtraKey = CacheManager.GetCacheEntityKey(EntityTypes.PhotoContent, _photoID);
        }

        #region  Event Delegators 

        /// <summary>
        /// Manages the download started event.
        /// </summary>
        /// <param name="sender">Source object of the event.</param>
        /// <param name="e">Event arguments.</param>
		private void _OnDownloadStarted(FlickrPhotoDownloader sender, FlickrPhotoEventArgs e)
		{
			if (this.DownloadStarted != null)
			{
				this.DownloadStarted(sender, e);
			}
		}

        /// <summary>
        /// Manages the download progress event.
        /// </summary>
        /// <param name="sender">Source object of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void _OnDownloadProgress(FlickrPhotoDownloader sender, TransferProgressEventArgs e)
        {
            if (this.DownloadProgress != null)
            {
                this.DownloadProgress(sender, e);
            }
        }

        /// <summary>
        /// Manages the download finished event.
        /// </summary>
        /// <param name="sender">Source object of the event.</param>
        /// <param name="e">Event arguments.</param>
		private void _OnDownloadFinished(FlickrPhotoDownloader sender, FlickrPhotoEventArgs e)
		{
			if (this.DownloadFinished != null)
			{
				this.DownloadFinished(sender, e);
			}
		}

        /// <summary>
        /// Called when the server sends the response back. Reads the response stream asynchronously.
        /// </summary>
        /// <param name="ar"></param>
        private void _AsyncGetResponseCallback(IAsyncResult ar)
        {
            // The state object passed to BeginGetResponse carries the request, the buffer and the
            // retry counter across callbacks.
            StateObject state = (StateObject)ar.AsyncState;

            try
            {
                state.response = (HttpWebResponse)state.request.EndGetResponse(ar);
                state.responseStream = state.response.GetResponseStream();

                state.responseStream.BeginRead(state.buffer, 0, 16384, new AsyncCallback(this._AsyncReadCallback), state);
            }
            // retry 3 times, if still error, then handle the exception
            catch (Exception ex)
            {
                // One upCount is shared by the response and read phases, so three failures in
                // total, not per phase, exhaust the retries.
                state.upCount++;
                if (state.upCount <= 3)
                {
                    // The retry issues a new request with the same state object.
                    state.request = PreparePhotoRequest(this._flickrConnector, this._photoUrl);
                    state.request.BeginGetResponse(new AsyncCallback(this._AsyncGetResponseCallback), state);
                }
                else
                {
                    // Nulling the output makes _AsyncReadComplete skip caching; it then finishes
                    // the download with no photo, and a waiting call throws the error.
                    state.outputStream = null;
                    state.error = ex;
                    state.request.Abort();
                    this._AsyncReadComplete(state);
                }
            }
        }



        /// <summary>
        /// Called as the response stream is being read. Writes the output back into the outputStream.
        /// </summary>
        private void _AsyncReadCallback(IAsyncResult ar)
        {
            int count;
            StateObject state = (StateObject)ar.AsyncState;
 
            try
            {
                count = state.responseStream.EndRead(ar);

                // Progress is reported only when the server sent a Content-Length; ContentLength
                // is -1 when it did not.
                if (state.response != null)
                {
                    if (state.response.ContentLength >= 0)
                    {
                        // Reported before this chunk is written, so the byte count lags by one
                        // chunk and the final report comes with the zero-byte read.
                        this._OnDownloadProgress(this, new TransferProgressEventArgs(state.photoID, state.outputStream.Length, state.response.ContentLength));
                    }
                }
                // A read of zero bytes means the end of the response stream, which finishes the
                // download.
                if (count <= 0)
                {
                    this._AsyncReadComplete(state);
                    return;
                }

                if (!state.aborted)
                {
                    state.outputStream.Write(state.buffer, 0, count);

                    state.responseStream.BeginRead(state.buffer, 0, 16384, new AsyncCallback(this._AsyncReadCallback), state);
                }
                else
                {
                    // On abort the partial output is discarded and the download is finished
                    // without caching.
                    state.outputStream = null;
                    this._AsyncReadComplete(state);
                }
            }
            // retry 3 times, if still error, then handle the exception
            catch (Exception ex)
            {
                state.upCount++;
                if (state.upCount <= 3)
                {
                    // The retry drops the partial photo and issues a new request with the same
                    // state object.
                    if (state.response != null)
                    {
                        state.response.Close();
                        state.response = null;
                    }
                    state.outputStream = new MemoryStream();
                    state.request = PreparePhotoRequest(this._flickrConnector, this._photoUrl);
                    state.request.BeginGetResponse(new AsyncCallback(this._AsyncGetResponseCallback), state);
                }
                else
                {
                    state.outputStream = null;
                    state.error = ex;
                    state.request.Abort();
                    this._AsyncReadComplete(state);
                }
            }
        }



        private void _AsyncReadComplete(StateObject state)
        {
            if (state.response != null)
            {
                state.response.Close();
            }

            // Published before caching so DownloadedPhotoStream holds the result once the finished
            // event fires.
            this._downPhotoStream = state.outputStream;

            if (this._downPhotoStream != null)
            {
                // Rewinds so both the cache copy and readers start at the first byte.
                this._downPhotoStream.Seek(0, SeekOrigin.Begin);
                CacheDownloadedPhoto(this._flickrConnector, this._downPhotoStream, this._photoUrl, this._cacheExtraKey, this._cachingMode);
            }

            // Signals the waiter, clears the busy flag and raises DownloadFinished, in that order.
            this._SignalDownloadFinished();
        }

        #endregion

        #region  Utilities 

        private static void CacheDownloadedPhoto(FlickrConnector connector, Stream photoStream, string photoUrl, string extra, CachingModes cacheMode)
        {
            if (connector.CacheImages && cacheMode != CachingModes.None)
            {
                photoStream.Seek(0, SeekOrigin.Begin);
                // Copies the whole stream into one array; the int cast limits this to streams
                // under 2 GB.
                byte[] data = new byte[photoStream.Length];
                photoStream.Read(data, 0, (int)photoStream.Length);
                // Rewinds again so the caller still reads the photo from the start after caching.
                photoStream.Seek(0, SeekOrigin.Begin);

                // Custom uses the connector timeout, Infinite never expires, and any other mode's
                // numeric value is used directly as the tick count of the lifetime.
                TimeSpan timeout = cacheMode == CachingModes.Custom ? connector.CacheImagesTimeout : (cacheMode == CachingModes.Infinite ? TimeSpan.MaxValue : TimeSpan.FromTicks((long)cacheMode));
                FlickrConnector.GetCacheManager().StoreItemInCache(new CacheItem(connector.CachingFolder, photoUrl, timeout, data, CacheItemType.ByteArray), connector.ForceRecaching, extra);
            }
        }

        private static Stream TryGetPhotoOffline(FlickrConnector connector, string photoUrl, string extra, CachingModes cacheMode)
        {
            Stream photoStream = null;

            // With ForceRecaching set the cache is never read, so every call goes to the network.
            if (!connector.ForceRecaching)
            {
                if (connector.CacheImages && cacheMode != CachingModes.None && FlickrConnector.GetCacheManager().GetCachedItem(photoUrl, extra))
                {
                    CacheItem item = FlickrConnector.GetCacheManager().GetCachedItem(Utils.GetUrlHash(photoUrl));
                    if (item != null && item.SourceType == CacheItemType.ByteArray)
                    {
                        photoStream = new MemoryStream(item.Data);
                    }
                    else
                    {
                        // A cache hit that is null or not a byte array is removed so it will be
                        // replaced by the next download.
                        FlickrConnector.GetCacheManager().EvictItemFromCache(item);
                    }
                }
            }

            return photoStream;
        }

        private static HttpWebRequest PreparePhotoRequest(FlickrConnector connector, string photoUrl)
        {
            HttpWebRequest request = null;

            request = (HttpWebRequest)WebRequest.Create(photoUrl);
            request.UserAgent = connector.UserAgents;
            if (connector.Proxy != null)
            {
                request.Proxy = connector.Proxy;
            }
            // HttpTimeout is given in seconds, and HttpWebRequest takes milliseconds.
            request.Timeout = connector.HttpTimeout * 1000;
            // Connections are not kept alive, so each photo opens a fresh connection.
            request.KeepAlive = false;

            return request;
        }

        private static StateObject PrepareStateObject(HttpWebRequest request, HttpWebResponse response, string photoID)
        {
            StateObject state = new StateObject();
            state.photoID = photoID;
            // A 32-character random id per download.
            state.uid = Utils.GenerateUniqueString(32);
            state.request = request;
            state.response = response;
            state.upCount = 0;
            return state;
        }

        private void _SignalDownloadFinished()
        {
            this._SignalMRE();
            this._isDown = false;
            this._OnDownloadFinished(this, new FlickrPhotoEventArgs(this._photoID));
        }

        private void _SignalMRE()
        {
            if (this._MRE != null)
            {
                this._MRE.Set();
            }
        }

        #endregion

        /// <summary>
        /// Downloads a photo from a given URL. Returns only after finishing.
        /// </summary>
        public void DownloadPhotoAndWait()
        {
            this._DownloadPhoto(true);
        }

        /// <summary>
        /// Downloads a photo from a given URL. Returns immediately from call.
        /// </summary>
        public void BeginPhotoDownload()
        {
            this._DownloadPhoto(false);
        }

        private void _DownloadPhoto(bool canWait)
        {
            // Only one download at a time per instance; a second call before completion throws.
            if (this._isDown)
            {
                throw new Exception("Photo download operation already in progress.");
            }
            // The wait handle exists only in waiting mode; without it _SignalMRE does nothing.
            this._MRE = (canWait ? new ManualResetEvent(false) : null);
            _isDown = true;

            HttpWebRequest request = null;
            HttpWebResponse response = null;

            try
            {
                this._OnDownloadStarted(this, new FlickrPhotoEventArgs(this._photoID));
                this._downPhotoStream = TryGetPhotoOffline(this._flickrConnector, this._photoUrl, this._cacheExtraKey, this._cachingMode);

                if (this._downPhotoStream != null)
                {
                    // A cache hit finishes at once on the calling thread, so DownloadFinished
                    // fires before this call returns.
                    this._SignalDownloadFinished();
                }
                else
                {
                    request = PreparePhotoRequest(this._flickrConnector, this._photoUrl);

                    this._state = PrepareStateObject(request, response, this._photoID);

                    try
                    {
                        request.BeginGetResponse(new AsyncCallback(this._AsyncGetResponseCallback), this._state);

                        if (canWait)
                        {
                            // Blocks until a callback signals completion, an abort, or retries
                            // running out, whose error is thrown here.
                            this._MRE.WaitOne();
                            if (this._state.error != null)
                            {
                                throw this._state.error;
                            }
                        }
                    }
                    catch (WebException e)
                    {
                        // Errors thrown while starting the request arrive here, and so do those
                        // the callbacks ended with after their retries.
                        if (e.Status == WebExceptionStatus.ProtocolError)
                        {
                            HttpWebResponse httpRes = e.Response as HttpWebResponse;
                            if (httpRes != null)
                            {
                                throw new FlickrException((int)httpRes.StatusCode, httpRes.StatusDescription);
                            }
                        }
                        else if (e.Status == WebExceptionStatus.Timeout)
                        {
                            // Timeouts get code 301; all other web and processing errors get code
                            // 9999.
                            throw new FlickrException(301, "Photo link request timeout.");
                        }

                        throw new FlickrException(9999, "Photo link Web Error: " + e.Message + ".");
                    }
                    catch (ThreadAbortException)
                    {
                        // Clears any partial result before the thread abort carries on up the
                        // stack.
                        this._downPhotoStream = null;
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new FlickrException(9999, "Photo link processing error: " + e.Message + ".");
                    }
                }
            }
            catch
            {
                this._isDown = false;
                throw;
            }
            finally
            {
                // response is never assigned in this method, so this block has no effect.
                if (response != null)
                {
                    response.Close();
                }
            }
        }

        /// <summary>
        /// Stops the download of the photo.
        /// </summary>
        /// <remarks>
        /// If the photo is not being downloaded, then <see cref="Abort" /> 
        /// has no effect.
        /// </remarks>
        public void Abort()
        {
            if (_state != null)
            {
                _state.aborted = true;
            }
        }

        /// <summary>
        /// Synchronically downloads a photo, given its URL and returns the photo in a <see cref="Bitmap" />.
        /// </summary>
        /// <param name="connector">The FlickrConnector to utilize.</param>
        /// <param name="photoID">The photo ID.</param>
        /// <param name="photoUrl">The URL of the photo.</param>
        /// <returns>The downloaded photo.</returns>
        /// <exception cref="FlickrException">An error has occurred with the underlying Flickr server.</exception>
        public static Bitmap DownloadPhoto(FlickrConnector connector, string photoID, string photoUrl)
        {
            // Uses Custom caching, so the connector's image cache timeout applies.
            return new Bitmap(DownloadPhotoStream(connector, photoID, photoUrl, CachingModes.Custom));
        }

        /// <summary>
        /// Synchronically downloads a photo, given its URL and returns the photo in a <see cref="Bitmap" />.
        /// </summary>
        /// <param name="connector">The FlickrConnector to utilize.</param>
        /// <param name="photoID">The photo ID.</param>
        /// <param name="photoUrl">The URL of the photo.</param>
        /// <param name="cacheMode">The caching mode.</param>
        /// <returns>The downloaded photo.</returns>
        /// <exception cref="FlickrException">An error has occurred with the underlying Flickr server.</exception>
        public static Bitmap DownloadPhoto(FlickrConnector connector, string photoID, string photoUrl, CachingModes cacheMode)
        {
            return new Bitmap(DownloadPhotoStream(connector, photoID, photoUrl, cacheMode));
        }

        /// <summary>
        /// Synchronically downloads a photo, given its URL and returns a stream containing the photo.
        /// </summary>
        /// <param name="connector">The FlickrConnector to utilize.</param>
        /// <param name="photoID">The photo ID.</param>
        /// <param name="photoUrl">The URL of the photo.</param>
        /// <returns>The stream containing the requested photo.</returns>
        /// <exception cref="FlickrException">An error has occurred with the underlying Flickr server.</exception>
        public static Stream DownloadPhotoStream(FlickrConnector connector, string photoID, string photoUrl)
        {
            return DownloadPhotoStream(connector, photoID, photoUrl, CachingModes.Custom);
        }

        /// <summary>
        /// Synchronically downloads a photo, given its URL and returns a <see cref="System.IO.Stream" /> containing the photo.
        /// </summary>
        /// <param name="connector">The FlickrConnector to utilize.</param>
        /// <param name="photoID">The photo ID.</param>
        /// <param name="photoUrl">The URL of the photo.</param>
        /// <param name="cacheMode">The caching mode.</param>
        /// <returns>The downloaded photo.</returns>
        /// <exception cref="FlickrException">An error has occurred with the underlying Flickr server.</exception>
        public static Stream DownloadPhotoStream(FlickrConnector connector, string photoID, string photoUrl, CachingModes cacheMode)
        {
            string extra = CacheManager.GetCacheEntityKey(EntityTypes.PhotoContent, photoID);
            Stream photoStream = null;
            
            // A cache hit is returned directly and is never re-cached.
            photoStream = TryGetPhotoOffline(connector, photoUrl, extra, cacheMode);

            if (photoStream != null)
            {
                return photoStream;
            }

            HttpWebRequest request = PreparePhotoRequest(connector, photoUrl);
            HttpWebResponse response = null;

            try
            {
                // Blocking call; HTTP error statuses surface as WebException with ProtocolError.
                response = request.GetResponse() as HttpWebResponse;

                Stream inputStream = response.GetResponseStream();

                // 16kb buffer
                byte[] buffer = new byte[16384];
                int within = 0;

                photoStream = new MemoryStream();

                // read downloaded picture in chunks
                while ((within = inputStream.Read(buffer, 0, 16384)) > 0)
                {
                    photoStream.Write(buffer, 0, within);
                }

                photoStream.Seek(0, SeekOrigin.Begin);
                // The input stream is closed only on success; the finally block below always
                // closes the response.
                inputStream.Close();
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpRes = e.Response as HttpWebResponse;
                    if (httpRes != null)
                    {
                        // The HTTP status code and description become the FlickrException code and
                        // error text.
                        throw new FlickrException((int)httpRes.StatusCode, httpRes.StatusDescription);
                    }
                }
                else if (e.Status == WebExceptionStatus.Timeout)
                {
                    throw new FlickrException(301, "Photo link request timeout.");
                }

                throw new FlickrException(9999, "Photo link Web Error: " + e.Message + ".");
            }
            catch (Exception e)
            {
                throw new FlickrException(9999, "Photo link processing error: " + e.Message + ".");
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            if (photoStream != null)
            {
                // Only downloads that succeeded are cached, because every failure above throws
                // before reaching this point.
                CacheDownloadedPhoto(connector, photoStream, photoUrl, extra, cacheMode);
            }

            return photoStream;
        }

        /// <summary>
        /// Gets the last <see cref="System.IO.Stream" /> downloaded by this instance.
        /// </summary>
        /// <returns>The last <see cref="System.IO.Stream" /> downloaded by this instance.</returns>
        public Stream DownloadedPhotoStream
        {
            get
            {
                return this._downPhotoStream;
            }
        }
        
        /// <summary>
        /// Gets the last <see cref="Bitmap" /> downloaded by this instance.
        /// </summary>
        /// <returns>The last <see cref="Bitmap" /> downloaded by this instance.</returns>
        public Bitmap DownloadedPhoto
		{
			get
			{
			    if (this._downPhoto == null)
			    {
			        // Decoded once and cached; later downloads on this instance change the stream
			        // but keep returning the first Bitmap.
			        this._downPhoto = new Bitmap(this._downPhotoStream);
			    }
				return this._downPhoto;
			}
		}
	}
}
