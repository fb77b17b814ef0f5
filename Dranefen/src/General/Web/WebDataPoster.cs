namespace Dranefen.General.Web
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Threading;

    /// <summary>Represents web post parameter.</summary>
    public sealed partial class PosterParameter
    {
        string parameterValue;

        public string Value
        {
            get { return this.parameterValue; }
            private set { this.parameterValue = value; }
        }

        string contentType;

        public string ContentType
        {
            get { return this.contentType; }
            private set { this.contentType = value; }
        }

        /// <summary>
        /// Lets a plain string be passed where a PosterParameter is expected, giving a value with
        /// no content type.
        /// </summary>
        public PosterParameter(string value, string contentType)
        {
            this.Value = value;
            this.ContentType = contentType;
        }

        public static implicit operator PosterParameter(string value)
        {
            return new PosterParameter(value, null);
        }
    }

    /// <summary>Provides simple wrapper for services.</summary>
    static public class Services
    {
        /// <summary>Calls <see cref="IsConnectionAvailable(string, out string)"/></summary>
        /// <param name="server">Server to check.</param>
        /// <returns></returns>
        public static bool IsConnectionAvailable(string server)
        {
            string temp;
            return Services.IsConnectionAvailable(server, out temp);
        }

        /// <summary>Checks if there is an active connection to the server.</summary>
        /// <param name="server">Server to check.</param>
        /// <param name="statusDescription">Description about the status.</param>
        /// <returns>True if connection is available otherwise false.</returns>
        public static bool IsConnectionAvailable(string server, out string statusDescription)
        {
            statusDescription = string.Empty;
            if (string.IsNullOrEmpty(server))
            {
                return false;
            }

            try
            {
                WebRequest request = WebRequest.Create(server);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                statusDescription = response.StatusDescription;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    response.Close();
                    return true;
                }
                response.Close();
                return false;
            }
            catch (WebException ex)
            {
                statusDescription = ex.Message;
                return false;
            }
        }

        /// <summary>Opens URL in default browser.</summary>
        /// <param name="url">URL to open.</param>
        public static void OpenUrl(string url)
        {
            // Any failure to start the process is swallowed, so the caller gets no sign that
            // nothing opened.
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch
            {
            }
        }
    }
    
    /// <summary>Represents a data posting to a page.</summary>
    public sealed partial class WebDataPoster
    {
        #region Fields

        string pageUrl;

        int timeout = 30000;

        System.Collections.Generic.Dictionary<string, PosterParameter> parameters = new System.Collections.Generic.Dictionary<string, PosterParameter>();

        string contentType;

        bool busy;

        System.Net.NetworkCredential credentials;

        System.Threading.Thread sendThread;

        #endregion

        #region Constructor

        /// <summary>Constructs <see cref="WebDataPoster"/> class.</summary>
        public WebDataPoster()
        {
        }

        /// <summary>Constructs <see cref="WebDataPoster"/> class.</summary>
        /// <param name="pageUrl">Web page url.</param>
        /// <param name="contentType">Content type.</param>
        /// <param name="timeout">Timeout in milliseconds, zero means no timeout.</param>
        /// <param name="parameters">List of parameter names and values to be posted.</param>
        public WebDataPoster(string pageUrl)
            : this(pageUrl, 30000)
        {
        }

        public WebDataPoster(string pageUrl, int timeout)
            : this(pageUrl, "multipart/form-data", timeout)
        {
        }

        public WebDataPoster(string pageUrl, string contentType, int timeout, params string[] parameters)
        {
            this.contentType = contentType;
            this.pageUrl = pageUrl;
            this.timeout = timeout;
            if (parameters != null)
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (i + 1 < parameters.Length)
                    {
                        this.parameters.Add(parameters[i], parameters[i + 1]);
                        i++;
                    }
                }
            }
        }

        #endregion

        #region Properties

        public string PageURL
        {
            get { return this.pageUrl; }
            set { this.pageUrl = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }

        /// <summary>Gets or sets the network credentials that are sent to the host and used to authenticate the request.</summary>
        public System.Net.NetworkCredential Credentials
        {
            get { return this.credentials; }
            set { this.credentials = value; }
        }

        /// <summary>Gets a value that specifies whether a data posting operation is busy.</summary>
        public bool Busy
        {
            get { return this.busy; }
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// The busy flag allows only one operation per instance; a second call while busy throws
        /// before any request is built.
        /// </summary>
        string SendData(bool asynchronous)
        {
            if (this.busy)
            {
                throw new System.Exception(d.bn(567529319));
            }

            try
            {
                this.busy = true;
                this.OnStartSending(this, System.EventArgs.Empty);
                System.Net.WebRequest req = System.Net.WebRequest.Create(this.pageUrl);
                req.Credentials = this.credentials;
                req.Method = d.bn(567529272);
                req.Timeout = this.timeout;
                string data = this.GetPostData();
                data += d.bn(567529269);
                var byteArray = System.Text.Encoding.UTF8.GetBytes(data);
                // The content type set here is built from the caller's value with a suffix
                // appended.
                req.ContentType = this.contentType + d.bn(567529224);
                req.ContentLength = byteArray.Length;

                State newState = new State();
                newState.Request = req;
                newState.Data = byteArray;
                newState.Async = asynchronous;

                if (asynchronous)
                {
                    // In asynchronous mode the request is made on a new thread and this call
                    // returns an empty string at once; the result arrives only through
                    // GotResponse.
                    this.sendThread = new System.Threading.Thread(this.SendThreadProc);
                    this.sendThread.Start(newState);

                    return string.Empty;
                }
                else
                {
                    return this.ProcessRequest(newState);
                }
            }
            catch (System.Exception ex)
            {
                // A setup failure is raised as the Error event in asynchronous mode but rethrown
                // in blocking mode, with busy cleared either way.
                if (asynchronous)
                {
                    this.OnError(this, new ExceptionEventArgs(ex));
                }
                else
                {
                    this.busy = false;
                    throw ex;
                }
                this.busy = false;
                return string.Empty;
            }
        }

        void SendThreadProc(object stateObj)
        {
            State state = stateObj as State;
            this.ProcessRequest(state);
        }

        /// <summary>
        /// Runs on the caller's thread for Send and on the worker thread for BeginSend, so events
        /// raised from here may arrive on either thread.
        /// </summary>
        string ProcessRequest(State state)
        {
            string response = string.Empty;
            try
            {
                using (System.IO.Stream stream = state.Request.GetRequestStream())
                {
                    stream.Write(state.Data, 0, state.Data.Length);
                }
                using (System.Net.WebResponse myResponse = state.Request.GetResponse())
                using (System.IO.Stream responseStream = myResponse.GetResponseStream())
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream))
                {
                    response = streamReader.ReadToEnd();
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (state != null && state.Request != null)
                {
                    state.Request.Abort();
                }
                this.OnAborted(this, System.EventArgs.Empty);
            }
            catch (System.Exception ex)
            {
                if (!state.Async && this.Error == null)
                {
                    throw;
                }
                this.OnError(this, new ExceptionEventArgs(ex));
            }
            finally
            {
                // Busy is cleared before GotResponse is raised, so a handler can start another
                // send.
                this.busy = false;
            }

            // GotResponse fires after errors and aborts too, then carrying an empty response
            // string; only a blocking Send with no Error handler rethrows instead.
            if (this.GotResponse != null)
            {
                this.OnGotResponse(this, new ResponseEventArgs(response));
            }

            return response;
        }

        /// <summary>Sends the information to the page.</summary>
        /// <returns>The response from the server.</returns>
        public string Send()
        {
            return this.SendData(false);
        }

        /// <summary>Sends the information to the page asyncronously.</summary>
        public void BeginSend()
        {
            string response = this.SendData(true);
        }

        /// <summary>Cancels pending data posting operations.</summary>
        public void Abort()
        {
            if (this.busy)
            {
                if (this.sendThread != null)
                {
                    this.sendThread.Abort();
                    this.sendThread.Join();
                }
            }
        }

        public void AddParameter(string name, PosterParameter parameter)
        {
            if (this.parameters.ContainsKey(name))
            {
                throw new ParameterNameExistsException(name);
            }
            this.parameters.Add(name, parameter);
        }

        /// <summary>Adds POST parameter info to the list.</summary>
        /// <param name="name">Name of the parameter.</param>
        /// <param name="value">Value of the parameter.</param>
        /// <exception cref="System.ArgumentNullException">Parameter name is null or empty.</exception>
        public void AddParameter(string name, string value)
        {
            if (this.parameters.ContainsKey(name))
            {
                throw new ParameterNameExistsException(name);
            }
            this.parameters.Add(name, value);
        }

        /// <summary>Removes POST parameter from the list.</summary>
        /// <param name="name">Name of the parameter.</param>
        public void RemoveParameter(string name)
        {
            if (!this.parameters.ContainsKey(name))
            {
                throw new ParameterNameNotExistsException(name);
            }
            this.parameters.Remove(name);
        }

        /// <summary>Determines whether a POST parameter with the given name exists.</summary>
        /// <param name="name">Name of the parameter.</param>
        public bool ContainsParameter(string name)
        {
            return this.parameters.ContainsKey(name);
        }

        /// <summary>Removes all POST parameters.</summary>
        public void ClearParameters()
        {
            this.parameters.Clear();
        }

        /// <summary>
        /// Each parameter becomes its own block with its name, an optional content type line and
        /// its value, in the dictionary's enumeration order.
        /// </summary>
        public string GetPostData()
        {
            var builder = new System.Text.StringBuilder();
            foreach (KeyValuePair<string, PosterParameter> parameter in this.parameters)
            {
                builder.Append(d.bn(567529695));
                builder.Append(d.bn(567529660) + parameter.Key + d.bn(567529615));
                if (!string.IsNullOrEmpty(parameter.Value.ContentType))
                {
                    builder.Append(d.bn(567529605) + parameter.Value.ContentType + d.bn(567529320));
                }
                builder.Append(d.bn(567529320));
                builder.Append(parameter.Value.Value + d.bn(567529320));
            }

            return builder.ToString();
        }

        /// <summary>Gets POST data.</summary>
        /// <param name="format">Format to use. {0} for name and {1} for value.</param>
        /// <param name="doNotInclude">List of parameter name to not include (can be null).</param>
        /// <returns>Data if any parameters is set, otherwise empty string.</returns>
        public string GetPostData(string format, List<string> doNotInclude)
        {
            string postData = string.Empty;
            foreach (KeyValuePair<string, PosterParameter> parameter in this.parameters)
            {
                if (doNotInclude != null && doNotInclude.Contains(parameter.Key))
                {
                    continue;
                }

                postData += string.Format(format, parameter.Key, parameter.Value.Value);
            }

            return postData;
        }

        /// <summary>Base class for exceptions about a POST parameter.</summary>
        public class ParameterException : System.Exception
        {
            string parameterName;

            /// <summary>Constructs <see cref="ParameterException"/> class.</summary>
            /// <param name="parameterName">The Name of the parameter.</param>
            public ParameterException(string parameterName)
            {
                this.parameterName = parameterName;
            }

            public string ParameterName
            {
                get { return this.parameterName; }
            }
        }

        /// <summary>Returned when <see cref="WebDataPoster.AddParameter(string, string)"/> is called and there is already a parameter with the same name.</summary>
        public partial class ParameterNameExistsException : ParameterException
        {
            public ParameterNameExistsException(string parameterName) : base(parameterName) { }

            public override string Message
            {
                get
                {
                    return string.Format(d.bn(567529579), this.ParameterName);
                }
            }
        }

        /// <summary>Returned when <see cref="WebDataPoster.RemoveParameter"/> is called and there is no parameter with the given name.</summary>
        public partial class ParameterNameNotExistsException : ParameterException
        {
            public ParameterNameNotExistsException(string parameterName) : base(parameterName) { }

            public override string Message
            {
                get
                {
                    return string.Format(d.bn(567529524), this.ParameterName);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>Occurs when the sending of an asynchronous data posting operation starts.</summary>
        public event System.EventHandler StartSending;

        /// <summary>Occurs when an asynchronous data posting operation completes.</summary>
        public event System.EventHandler<ResponseEventArgs> GotResponse;

        /// <summary>Occurs when a pending data posting operation is cancelled.</summary>
        public event System.EventHandler Aborted;

        /// <summary>Occurs when an error happens when sending data to the server.</summary>
        public event System.EventHandler<ExceptionEventArgs> Error;

        /// <summary>Contains the event info about error occured while sending data.</summary>
        public class ExceptionEventArgs : System.EventArgs
        {
            System.Exception exception;

            /// <summary>Constructs <see cref="ExceptionEventArgs"/> class.</summary>
            /// <param name="exception">The exception.</param>
            public ExceptionEventArgs(System.Exception exception)
            {
                this.exception = exception;
            }

            /// <summary>Gets the exception that happened.</summary>
            public System.Exception Exception
            {
                get { return this.exception; }
            }
        }

        /// <summary>Contains the event info about page response.</summary>
        public class ResponseEventArgs : System.EventArgs
        {
            string response;

            /// <summary>Constructs <see cref="ResponseEventArgs"/> class.</summary>
            /// <param name="response">Page response.</param>
            public ResponseEventArgs(string response)
            {
                this.response = response;
            }

            /// <summary>Gets the response from the page.</summary>
            public string Response
            {
                get { return this.response; }
            }
        }

        /// <summary>Triggers the <see cref="StartSending"/> event.</summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">The argument of the event.</param>
        void OnStartSending(object sender, System.EventArgs e)
        {
            if (this.StartSending != null)
            {
                this.StartSending(sender, e);
            }
        }

        /// <summary>Triggers the <see cref="GotResponse"/> event.</summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">The argument of the event.</param>
        void OnGotResponse(object sender, ResponseEventArgs e)
        {
            if (this.GotResponse != null)
            {
                this.GotResponse(sender, e);
            }
        }

        /// <summary>Triggers the <see cref="Aborted"/> event.</summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">The argument of the event.</param>
        void OnAborted(object sender, System.EventArgs e)
        {
            if (this.Aborted != null)
            {
                this.Aborted(sender, e);
            }
        }

        /// <summary>Triggers the <see cref="Error"/> event.</summary>
        /// <param name="sender">The source of event.</param>
        /// <param name="e">The argument of the event.</param>
        void OnError(object sender, ExceptionEventArgs e)
        {
            if (this.Error != null)
            {
                this.Error(sender, e);
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Carries everything the worker thread needs, so it does not read fields that may change
        /// after the send has started.
        /// </summary>
        sealed class State
        {
            public WebRequest Request;

            public byte[] Data;

            public bool Async;
        }

        #endregion
    }
}
