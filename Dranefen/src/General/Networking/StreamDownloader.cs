using System;
using System.Collections.Generic;

using System.IO;
using System.Net;
using System.Threading;

namespace Dranefen.General.Networking
{
   /// <summary>
   /// Downloads one HTTP resource into a stream using asynchronous request and read callbacks,
   /// which raise progress, abort, failure and finish events on worker threads.
   /// </summary>
   public sealed class StreamDownloader
   {
      #region Private Properties & Events

      //
      // Events
      //

      // The document data download was started
      private EventHandler downloadStartedEvent;

      // The document data download progress
      private EventHandler<TransferProgressEventArgs> downloadProgressEvent;

      // The document data download was aborted
      private EventHandler downloadAbortedEvent;

      // The document data download failed
      private EventHandler<TransferFailedEventArgs> downloadFailedEvent;

      // The document data download was complete
      private EventHandler downloadFinishedEvent;

      // The maximum number of retries after an error
      private const int MAX_RETRIES = 3;

      // The document download url
      private string   downloadUrl      = string.Empty;

      // Have we aborted the document data download
      private bool     downloadAborted  = false;

      // The file request object
      private HttpWebRequest downloadRequest;

      // The event to set/reset depending on the status of
      // the asychnronous calls:
      // non set blocks the calling thread
      // set     unblocks the thread
      private ManualResetEvent resetEvent;

      // Handles the information about the response 
      private DownloadRequestState requestState;

      // The stream to where we've written down the document data
      private Stream      stream         = null;

      // The timeout for the request-response operation:
      // 30 seconds by default
      private int      timeOut        = 30000;

     // True while we're downloading document data
      private bool     downloadComplete = false;

      // An object stored with every instance of this class
      // @see Tag property
      private object   tag            = null;

      // The total number of bytes downloaded
      private long      currentByte   = 0;

      // The total file size
      private long      totalBytes    = 0;

      // The time we've started the download
      private DateTime  startTime     = DateTime.MinValue; 
      #endregion

      #region Constructors
      /// <summary>
      /// The request is built from this URL when the download starts.
      /// </summary>
      public StreamDownloader(string url)
      {
         downloadUrl = url;
      }

      /// <summary>
      /// A supplied request is used as is, so the TimeOut property does not apply to it.
      /// </summary>
      public StreamDownloader(HttpWebRequest request)
      {
         downloadRequest = request;
      }
      #endregion
      #region Event methods

      public event EventHandler DownloadStarted
      {
         // Lock-free subscription: retries the combine until no other thread changed the delegate
         // between read and swap.
         add
         {
            EventHandler old = downloadStartedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler @new = (EventHandler)Delegate.Combine((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadStartedEvent, @new, vcur);
            }
            while (old != vcur);
         }
         // Same compare-and-swap loop as add, so concurrent unsubscribes are not lost.
         remove
         {
            EventHandler old = downloadStartedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler new2 = (EventHandler)Delegate.Remove((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadStartedEvent, new2, vcur);
            }
            while (old != vcur);
         }
      }
      private void onStarted(object sender, EventArgs e)
      {
         if (this.downloadStartedEvent != null)
         {
            this.downloadStartedEvent.Invoke(sender, e);
         }
      }


      public event EventHandler<TransferProgressEventArgs> DownloadProgress
      {
         add
         {
            EventHandler<TransferProgressEventArgs> old = downloadProgressEvent;
            EventHandler<TransferProgressEventArgs> vcur;
            do
            {
               vcur = old;
               EventHandler<TransferProgressEventArgs> @new = (EventHandler<TransferProgressEventArgs>)Delegate.Combine((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler<TransferProgressEventArgs>>(ref this.downloadProgressEvent, @new, vcur);
            }
            while (old != vcur);
         }
         remove
         {
            EventHandler<TransferProgressEventArgs> old = downloadProgressEvent;
            EventHandler<TransferProgressEventArgs> vcur;
            do
            {
               vcur = old;
               EventHandler<TransferProgressEventArgs> new2 = (EventHandler<TransferProgressEventArgs>)Delegate.Remove((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler<TransferProgressEventArgs>>(ref this.downloadProgressEvent, new2, vcur);
            }
            while (old != vcur);
         }
      }
      private void onProgress(object sender, TransferProgressEventArgs e)
      {
         if (this.downloadProgressEvent != null)
         {
            this.downloadProgressEvent.Invoke(sender, e);
         }
      }

      public event EventHandler DownloadAborted
      {
         add
         {
            EventHandler old = downloadAbortedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler @new = (EventHandler)Delegate.Combine((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadAbortedEvent, @new, vcur);
            }
            while (old != vcur);
         }
         remove
         {
            EventHandler old = downloadAbortedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler new2 = (EventHandler)Delegate.Remove((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadAbortedEvent, new2, vcur);
            }
            while (old != vcur);
         }
      }
      private void onAborted(object sender, EventArgs e)
      {
         if (this.downloadAbortedEvent != null)
         {
            this.downloadAbortedEvent.Invoke(sender, e);
         }
      }

      public event EventHandler<TransferFailedEventArgs> DownloadFailed
      {
         add
         {
            EventHandler<TransferFailedEventArgs> old = downloadFailedEvent;
            EventHandler<TransferFailedEventArgs> vcur;
            do
            {
               vcur = old;
               EventHandler<TransferFailedEventArgs> @new = (EventHandler<TransferFailedEventArgs>)Delegate.Combine((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler<TransferFailedEventArgs>>(ref this.downloadFailedEvent, @new, vcur);
            }
            while (old != vcur);
         }
         remove
         {
            EventHandler<TransferFailedEventArgs> old = downloadFailedEvent;
            EventHandler<TransferFailedEventArgs> vcur;
            do
            {
               vcur = old;
               EventHandler<TransferFailedEventArgs> new2 = (EventHandler<TransferFailedEventArgs>)Delegate.Remove((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler<TransferFailedEventArgs>>(ref this.downloadFailedEvent, new2, vcur);
            }
            while (old != vcur);
         }
      }
      private void onDownloadFailed(object sender, TransferFailedEventArgs e)
      {
         if (this.downloadFailedEvent != null)
         {
            this.downloadFailedEvent.Invoke(sender, e);
         }
      }

      public event EventHandler DownloadFinished
      {
         add
         {
            EventHandler old = downloadFinishedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler @new = (EventHandler)Delegate.Combine((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadFinishedEvent, @new, vcur);
            }
            while (old != vcur);
         }
         remove
         {
            EventHandler old = downloadFinishedEvent;
            EventHandler vcur;
            do
            {
               vcur = old;
               EventHandler new2 = (EventHandler)Delegate.Remove((Delegate)vcur, (Delegate)value);
               old = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.downloadFinishedEvent, new2, vcur);
            }
            while (old != vcur);
         }
      }
      private void onDownloadFinished(object sender, EventArgs e)
      {
         if (this.downloadFinishedEvent != null)
         {
            this.downloadFinishedEvent.Invoke(sender, e);
         }
      }
      #endregion

      #region Private methods
      /// <summary>
      /// The first callback function applying the timeout
      /// </summary>
      private void onRespCallback(IAsyncResult asyncResult)
      {
         // Get the state information	
         DownloadRequestState reqState = (DownloadRequestState)asyncResult.AsyncState;
         // reqState.Stream is not assigned anywhere shown in this file, so it must be set before
         // the read callbacks use it.
         HttpWebRequest      req      = (HttpWebRequest) reqState.req;

         try
         {
            // ... HTTP response
            reqState.Response = (HttpWebResponse) req.EndGetResponse(asyncResult);

            // ... response stream
            Stream dataStream = reqState.Response.GetResponseStream();
            reqState.StreamResponse = dataStream;
            
            // Start reading data from the response stream
            dataStream.BeginRead(reqState.BufferRead, 0, 16384, new AsyncCallback(readCallback), reqState);

         }
         // Handle any errors occurred while connecting to the server
         // e.g. 404 HTTP-errors, server not found
         catch(Exception ex)
         {
            // Retries share one counter with the read phase, so at most MAX_RETRIES (3) failures
            // are tolerated over the whole download.
            ++reqState.Retries;
            // The retry sends a new request for the same address; its response comes back to this
            // callback.
            if(reqState.Retries <= MAX_RETRIES)
            {
               // Restart the DL
               HttpWebRequest retryRequest = createRequest(req.RequestUri.AbsoluteUri);
               reqState.req = retryRequest;
               retryRequest.BeginGetResponse(new AsyncCallback(onRespCallback), reqState);
            }
            else
            {
               // Stop the operation
               reqState.Stream = null;
               reqState.req.Abort();
               // The waiting caller is released before handlers see the failure; the aborted flag
               // stays false on this path.
               unblockCallingThread(false);
               onDownloadFailed(this, new TransferFailedEventArgs(ex));
            }
         }
      }

      /// <summary>
      /// The second callback function applying the timeout
      ///    - here the real data will be transferred from the stream
      ///    to the local buffer
      /// </summary>
      private void readCallback(IAsyncResult asyncResult)
      {
         int bytesRead = 0;

         // Get the state information	
         DownloadRequestState requestState = (DownloadRequestState) asyncResult.AsyncState;

         try
         {
            // Retrieve the data from the socket

            // Read the block of data into the buffer
            bytesRead = requestState.StreamResponse.EndRead(asyncResult);
            // Zero bytes marks the end of the response stream.
            if(requestState.Response != null)
            {
               // Raise the download progress event
               if(requestState.Response.ContentLength >= 0)
               {
                  // Progress counts the bytes already in the output stream, so it lags the block
                  // just read until the next callback.
                  this.currentByte  = requestState.Stream.Length;
                  this.totalBytes   = requestState.Response.ContentLength;
                  TimeSpan timeDiff = DateTime.Now - startTime;
                  // Ticks are 100 ns, so dividing by 10,000,000 gives seconds; 500,000 bytes after
                  // 2 s gives 250,000 bytes per second.
                  float speed       = (timeDiff.Ticks > 0) ? Math.Max((float) (this.currentByte / (timeDiff.Ticks / 10000000.0f)), 0) : 0;
                  onProgress(this, new TransferProgressEventArgs(this.currentByte, this.totalBytes, speed));
               }
            }


            /*
             * read the remaining bytes as long as there is
             * anything to read
             */
            if (bytesRead > 0)
            {
               // BeginAbort only sets this flag, so cancellation takes effect at the next
               // completed block.
               if (!requestState.downloadAborted)
               {
                  // Write the data into the memory stream  
                  requestState.Stream.Write(requestState.BufferRead, 0, bytesRead);
            
                  // Read some more
                  requestState.StreamResponse.BeginRead(requestState.BufferRead, 0,
                      16384, new AsyncCallback(readCallback), requestState);
               }
               else
               {
                  // Close the response and cancel the request
                  requestState.Response.Close();
                  requestState.req.Abort();
                  // Clean up events and flags
                  unblockCallingThread(true);
               }

            }
            else  // No more data to read
            {
               // Reached only on a clean end of stream; the finished event follows the release of
               // any waiting caller.
               finishDownload(requestState);
            }
         }
         // Handle any loss of connection while reading bytes from the data stream
         catch (Exception ex)
         {
            // Same shared counter as the connect phase; a read failure after connect retries only
            // fails in total up to three times.
            requestState.Retries++;
            if (requestState.Retries <= MAX_RETRIES)
            {
               // Restart the reader with a new read, as the failed one cannot be ended again
               try
               {
                  requestState.StreamResponse.BeginRead(requestState.BufferRead, 0,
                      16384, new AsyncCallback(readCallback), requestState);
                  return;
               }
               catch (Exception)
               {
                  // A read that cannot start fails the transfer below
               }
            }
            // Signal transfer failure
            requestState.Stream = null;
            requestState.req.Abort();
            unblockCallingThread(false);

            // Raise the failure event
            onDownloadFailed(this, new TransferFailedEventArgs(ex));
         }
      }

      private void finishDownload(DownloadRequestState state)
      {
         // Clean up & release resources
         if (state.Response != null)
         {
            // Close streams
            state.Response.Close();
         }

         // Raise the event
         this.stream = state.Stream;
         // The stream is published before releasing the waiter, so a blocked caller sees
         // DownloadedStream set.
         unblockCallingThread(false);
         // Clears the busy flag so the same instance can start another download.
         this.downloadComplete = false;
         onDownloadFinished(this, EventArgs.Empty);
      }

      private void unblockCallingThread(bool aborted)
      {
         this.downloadComplete = false;
         // Null when the download was started without waiting, so there is nobody to release.
         if(resetEvent != null) 
            resetEvent.Set();
         if(aborted)
         {
            this.downloadAborted = true;
            this.stream         = null;
            onAborted(this, EventArgs.Empty);
         }
      }

      private HttpWebRequest createRequest(string url)
      {
         HttpWebRequest httpRequest = null;
         httpRequest = (HttpWebRequest)WebRequest.Create(url);
         httpRequest.UserAgent = d.bn(567530163);
         httpRequest.Timeout   = this.timeOut;
         // One connection per request, not reused after the download.
         httpRequest.KeepAlive = false;
         return httpRequest;
      }

      private DownloadRequestState createDownloadRequestState(HttpWebRequest req, HttpWebResponse response)
      {
         DownloadRequestState state = new DownloadRequestState();
         state.req      = req;
         state.Response = response;
         // Retries starts at zero for every new download because a fresh state is built each time.
         state.Retries  = 0;

         return state;
      }
      #endregion
      #region Public methods
      /// <summary>
      /// Opens a connection to the server and gets the data stream
      /// Blocks the calling thread until the download has been successfully finished
      /// or aborted.
      /// </summary>
      public void BeginDownloadAndWait()
      {
         BeginDownload(true);
      }

      /// <summary>
      /// Opens a connection to the server and gets the data stream
      /// However, this method returns immediately, be sure to install
      /// the event handlers to get connected to the caller
      /// </summary>
      public void BeginDownload()
      {
         BeginDownload(false);
      }

      /// <summary>
      /// Opens a connection to the server, and fetches the response; see
      /// also param description.
      /// </summary>
      /// <param name="wait">
      /// If set to true, this method blocks the calling thread until the download has been
      /// successfully finished or aborted.
      /// If set to false, this method returns immediately, be sure to install
      /// the event handlers to get connected to the caller.
      /// </param>
      public void BeginDownload(bool wait)
      {
         #region Input variables reset

         // The flag is true while a download runs, so a second concurrent start throws.
         if (this.downloadComplete)
         {
            throw (new Exception(d.bn(567529837)));
         }
         // Reset time information
         this.startTime = DateTime.Now;

         // Reset abort flag
         this.downloadAborted = false;

         // Reset progress
         this.currentByte = 0;
         this.totalBytes  = 0;
         #endregion

         #region Callback handling
         if (wait)
         {
            // Created before the request starts so a fast callback cannot signal an event that
            // does not exist yet.
            resetEvent = new ManualResetEvent(false);
         }
         else
         {
            // Destroy reset event, since it is just optional      
            resetEvent = null;
         }
         #endregion

         // Set only after setup so the guard above does not block the reset steps themselves.
         this.downloadComplete = true;

         #region Download request inits
         HttpWebRequest httpRequest  = null;
         HttpWebResponse httpResponse = null;
         #endregion

         #region Always perform in a try-catch block
         try
         {
            // Raise the downloadStarted event
            onStarted(this, EventArgs.Empty);

            // Create the download request state info
            httpRequest = (this.downloadRequest != null) ? this.downloadRequest : createRequest(this.downloadUrl);
            // httpResponse is still null here; the response is attached by the response callback.
            this.requestState = createDownloadRequestState(httpRequest, httpResponse);

            // Install time-out management
            /*
             * Assign the delegate for the callback
             * and pass the instance of request state
             */
            try
            {
               IAsyncResult asyncResult =
                  (IAsyncResult)httpRequest.BeginGetResponse(
                  new AsyncCallback(onRespCallback),
                  this.requestState);

               // Wait(block the calling thread) until the download is complete
               if (wait)
               {
                  // This line allows the calling thread to wait
                  resetEvent.WaitOne();
               }
            }
            catch (ThreadAbortException)
            {
               this.stream = null;
               // Rethrown so thread abort still unwinds; the partial stream is dropped first.
               throw;
            }
         }
         #endregion
         #region Finally clause
         finally
         {
            // Only the local, which stays null, is checked; the real response is closed in
            // finishDownload.
            if (httpResponse != null)
            {
               httpResponse.Close();
            }
         }
         #endregion
      }


      /// <summary>
      /// Stop downloading
      /// </summary>
      public void BeginAbort()
      {
         // No effect before BeginDownload, because the request state does not exist yet.
         if (this.requestState != null)
         {
            // Sets the flag on the state, not on this instance; Aborted becomes true only when the
            // read callback sees it.
            this.requestState.downloadAborted = true;
         }
      }
      #endregion

      #region Public properties

      /// <summary>
      /// Returns the downloaded document's stream; 
      /// <b>null</b> if the stream content is incomplete or currently being downloaded.
      /// </summary>
      public Stream DownloadedStream
      {
         get 
         {
            return this.stream;
         }
      }

      /// <summary>
      /// Gets the currently downloaded amount of bytes (since the beginning of the download)
      /// The value is set to zero when a new downloada has been started or 
      /// before the download has been started.
      /// </summary>
      public long CurrentByte
      {
         get
         {
            return this.currentByte;
         }
      }

      /// <summary>
      /// Gets the size in bytes of the entire document content.
      /// Zero if the size was not specified in the server's http request response.
      /// </summary>
      public long TotalBytes
      {
         get 
         {
            return this.totalBytes;
         }
      }

      /// <summary>
      /// Gets/Sets a user-defined object; initially <b> null </b>.
      /// The documents, downloader instances etc can be associated to each other
      /// using this property
      /// </summary>
      public object Tag
      {
         get 
         {
            return this.tag;
         }
         set
         {
            this.tag = value;
         }
      }

      /// <summary>
      /// Gets or sets the connection timeout, in milliseconds
      /// Default value = 30000 ms (30 seconds).
      /// </summary>
      public int TimeOut
      {
         get
         {
            return this.timeOut;
         }
         set
         {
            // Negative values become 0.
            this.timeOut = Math.Max(0, value);
         }
      }

      /// <summary>
      /// Is this document instance currently being downloaded?
      /// </summary>
      public bool IsDownloading
      {
         get
         {
            // True from BeginDownload until the download finishes, fails or is aborted.
            return this.downloadComplete;
         }
      }

      /// <summary>
      /// The URL associated with this download instance
      /// </summary>
      public string DownloadUrl
      {
         get 
         {
            return downloadUrl;
         }
      }

      /// <summary>
      /// Was the download aborted due to some runtime error or by user interaction?
      /// </summary>
      public bool Aborted
      {
         get 
         {
            return this.downloadAborted;
         }
      }


      #endregion

   }

   /// <summary>
   /// Created by the StreamDownloader to report an abortion of a file / document
   /// download.
   /// </summary>
   public sealed class TransferFailedEventArgs : EventArgs
   {
      public TransferFailedEventArgs(Exception exception)
      {
         this.exception = exception;
      }

      public Exception Exception
      {
         get
         {
            return this.exception;
         }
      }

      // The thrown exception
      private Exception exception;
   }

   /// <summary>
   /// Created by the StreamDownloader to report the current progress of a transfer in the form 
   /// of the already transferred number of bytes, and the total size of the resource in bytes.
   /// </summary>
   public sealed class TransferProgressEventArgs : EventArgs
   {
      public TransferProgressEventArgs(long currentByte, long totalBytes, float speed)
      {
         this.currentByte  = currentByte;
         this.totalBytes   = totalBytes;
         this.performance  = speed;
      }

      /// <summary>
      /// The progress of the download as a percentage, where
      /// the total number of transferred bytes are considered as the 100%
      /// </summary>
      public float ProgressPercents
      {
         get
         {
            // Divides by totalBytes unchecked; with an unknown size of 0 the result is infinity or
            // NaN.
            return (float)(this.currentByte * 100) / this.totalBytes;
         }
      }

      /// <summary>
      /// The total number of bytes that will be transferred
      /// </summary>
      public long TotalBytes
      {
         get
         {
            return this.totalBytes;
         }
      }

      /// <summary>
      /// The number of bytes that have been transferred already
      /// </summary>
      public long CurrentByte
      {
         get
         {
            return this.currentByte;
         }
      }

      /// <summary>
      /// Transfer performance in bytes per second
      /// </summary>
      public float Speed
      {
         get
         {
            return this.performance;
         }
      }

      /// <summary>
      /// The approximate number of seconds remaining to finish the transfer.
      /// Based on a assumption of a constant transfer speed.
      /// </summary>
      public long SecondsLeft
      {
         get
         {
            long bytesLeft = this.totalBytes - this.currentByte;
            // Float division of the remaining bytes by speed; 1,000,000 bytes left at 250,000
            // bytes per second gives 4.
            long secsLeft  = (long) (bytesLeft / this.performance);
            return secsLeft;
         }
      }

      private long totalBytes, currentByte;
      private float performance;
   }

}
