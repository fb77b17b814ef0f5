/*
 * Posts a "recommend to friends" request to a web service and reports the outcome through two
 * events, RecommendationSent and RecommendationFailed. Send checks its input, builds an escaped
 * XML request and signs it with a random salt and a checksum. It then posts the request on a fresh
 * WebDataPoster, either blocking or asynchronously. The sendInProgress flag, set under a lock,
 * allows only one send at a time. It is cleared on a validation failure or when the response
 * arrives. The error handler sets exceptionOccured so that the response handler does not raise a
 * second event.
 */
using System;
using Dranefen.General.Web;
using Dranefen.General;
using Dranefen.Global.UsageStatistics;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;
using System.Security;

namespace Dranefen.Global.Virality
{
    public class Recommender
    {
        #region Create

        /// <summary>
        /// ServicePointManager is static, so this callback replaces certificate validation for
        /// every HTTPS request in the process, not only this class's, and each new instance assigns
        /// it again.
        /// </summary>
        public Recommender()
        {
            ServicePointManager.ServerCertificateValidationCallback = validateServerCertificate;
        }

        #endregion

        #region Events

        /// <summary>
        /// Recommendation sent
        /// </summary>
        public event EventHandler RecommendationSent;

        /// <summary>
        /// Axecute RecommendationSent event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void onRecommendationSent(object sender, EventArgs e)
        {
            if (this.RecommendationSent != null)
            {
                this.RecommendationSent(sender, e);
            }
        }

        /// <summary>
        /// Recommendation failed
        /// </summary>
        public event EventHandler<RecommendationSendFailed> RecommendationFailed;

        /// <summary>
        /// Axecute RecommendationFailed event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void onRecommendationFailed(object sender, RecommendationSendFailed e)
        {
            if (this.RecommendationFailed != null)
            {
                this.RecommendationFailed(sender, e);
            }
        }

        #endregion

        #region Constants

        private static string SERVICE_URL = String.Format(@"{0}{1}", MainApplication.ServicesBaseUrl, "ShareLink/Share.aspx");
        private static SecureString MESSAGE_FORMAT = Cryptography.StringToSecureString("<?xml version=\"1.0\" encoding=\"utf-16\"?>{0}<SimpleMessageRequest><SenderName>{1}</SenderName><SenderEmail>{2}</SenderEmail>{0}<Recipients>{0}{3}{0}</Recipients>{0}<Message>{4}</Message>{0}</SimpleMessageRequest>");
        private static SecureString MESSAGE_RECIPIENT_FORMAT = Cryptography.StringToSecureString("<Recipient>{0}</Recipient>{1}");
        /// <summary>
        /// Held as a SecureString and turned back into a plain string only when the checksum is
        /// computed in Send.
        /// </summary>
        private static SecureString SECRET_TOKEN = Cryptography.StringToSecureString("YOUR_SECRET_TOKEN");

        #endregion

        #region Fields

        /// <summary>
        /// Each Send replaces this instance, so Abort acts on the poster of the most recent send.
        /// </summary>
        private WebDataPoster webDataPoster = new WebDataPoster(SERVICE_URL, 60000);
        /// <summary>
        /// Set by the Error handler and read by the GotResponse handler, so that a failed post
        /// raises only the failure event.
        /// </summary>
        private bool exceptionOccured;
        private bool sendInProgress;

        #endregion

        #region Methods
        
        /// <summary>
        /// Send recommendation
        /// </summary>
        /// <param name="senderName">Sender name</param>
        /// <param name="senderEmail">Sender email</param>
        /// <param name="recipients">Recipients</param>
        /// <param name="message">Message</param>
        public void Send(string senderName, string senderEmail, string[] recipients, string message)
        {
            Send(senderName, senderEmail, recipients, message, false);
        }

        /// <summary>
        /// Send recommendation
        /// </summary>
        /// <param name="senderName">Sender name</param>
        /// <param name="senderEmail">Sender email</param>
        /// <param name="recipients">Recipients</param>
        /// <param name="message">Message</param>
        /// <param name="wait">Wait for finish?</param>
        public void Send(string senderName, string senderEmail, string[] recipients, string message, bool wait)
        {
            this.exceptionOccured = false;
            // The check and the set of the flag share one lock, so of two concurrent calls only
            // one proceeds and the other gets error 998.
            lock (this)
            {
                if (this.sendInProgress)
                {
                    onRecommendationFailed(this, new RecommendationSendFailed(998, "Send already in progress."));
                    return;
                }
                this.sendInProgress = true;
            }

            // -1 means no validation error was found.
            int errorCode = -1;
            string errorDescription = null;

            if (String.IsNullOrEmpty(senderName))
            {
                errorCode = 997;
                errorDescription = "SenderName required.";
            }
            // Both checks run, and the recipient error overwrites the sender error; with an empty
            // sender name and no recipients, the reported code is 996.
            if (recipients == null || recipients.Length == 0)
            {
                errorCode = 996;
                errorDescription = "Recipient required.";
            }
            if (errorCode != -1)
            {
                onRecommendationFailed(this, new RecommendationSendFailed(errorCode, errorDescription));
                // The flag must be cleared here, or every later Send would fail with 998.
                this.sendInProgress = false;
                return;
            }
            // User text goes through SecurityElement.Escape so markup characters cannot break the
            // document. For example, "Tom & Jerry" becomes "Tom &amp; Jerry". A null senderEmail
            // gives an empty element, and the Message element is left out when the message is null
            // or empty.
            string xml = "<?xml version=\"1.0\" encoding=\"utf-16\"?><SimpleMessageRequest>";
            xml += String.Format("<SenderName>{0}</SenderName><SenderEmail>{1}</SenderEmail>", SecurityElement.Escape(senderName), SecurityElement.Escape(senderEmail));
            xml += "<Recipients>";
            foreach (string recipient in recipients)
            {
                xml += String.Format("<Recipient>{0}</Recipient>", SecurityElement.Escape(recipient));
            }
            xml += "</Recipients>";
            if (!String.IsNullOrEmpty(message))
            {
                xml += String.Format("<Message>{0}</Message>", SecurityElement.Escape(message));
            }
            xml += "</SimpleMessageRequest>";

            // A new poster for each send, so that neither the fields nor the handlers of the last
            // send carry over.
            this.webDataPoster = new WebDataPoster(SERVICE_URL, 60000);
            this.webDataPoster.AddParameter(Constants.FIELD_REQUEST, xml);

            // A fresh salt for each send makes the checksum differ on every request, even with the
            // same token.
            string salt = ValueGenerator.GenerateRandomString(32);

            this.webDataPoster.AddParameter(Constants.FIELD_SALT, salt);
            this.webDataPoster.AddParameter(Constants.FIELD_CHECKSUM, GetChecksum(salt, Cryptography.SecureStringToString(SECRET_TOKEN)));
            this.webDataPoster.Error += new EventHandler<WebDataPoster.ExceptionEventArgs>(webDataPoster_Error);
            // The handler is attached to the new poster before Send or BeginSend starts, so no
            // response can arrive without a handler in place.
            this.webDataPoster.GotResponse += delegate(object sender, WebDataPoster.ResponseEventArgs e)
            {
                // The flag is cleared before anything else, so a new Send is allowed once a
                // response arrives, even when the post had failed.
                this.sendInProgress = false;
                if (this.exceptionOccured)
                    return;

                string response = e.Response;
                StatisticsResult result = null;

                // An empty response, or one that fails to deserialize, leaves result null, and the
                // handler then falls through to the success event.
                if (!String.IsNullOrEmpty(response))
                {
                    try
                    {
                        XmlSerializer ser = new XmlSerializer(typeof(SimpleMessageResponse));
                        TextReader reader = new StringReader(response);
                        result = ser.Deserialize(reader) as StatisticsResult;
                        ser = null;
                        reader.Close();
                    }
                    catch
                    {
                        result = null;
                    }
                }
                if (result != null && result.Responses != null)
                {
                    foreach (StaisticsResponseBase r in result.Responses)
                    {
                        // Only the first failed entry that carries an error is reported, with the
                        // server's code and message, and no success event follows it.
                        if (r.Status == StaisticsResponseStatus.Failed && r.Error != null)
                        {
                            onRecommendationFailed(this, new RecommendationSendFailed(r.Error.Code, r.Error.Message));
                            return;
                        }
                    }
                }

                onRecommendationSent(this, EventArgs.Empty);
            };
            // With wait set, Send returns only after the post has finished; otherwise BeginSend
            // returns at once and the events come later.
            if (wait)
            {
                this.webDataPoster.Send();
                return;
            }
            this.webDataPoster.BeginSend();
        }

        /// <summary>
        /// Abort sending
        /// </summary>
        public void Abort()
        {
            lock (this)
            {
                // The flag is checked under the same lock that Send uses, so a poster is aborted
                // only while a send is marked active.
                if (this.sendInProgress)
                {
                    this.webDataPoster.Abort();
                }
            }
        }

        /// <summary>
        /// Exception occured while sending
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event args</param>
        private void webDataPoster_Error(object sender, WebDataPoster.ExceptionEventArgs e)
        {
            this.exceptionOccured = true;
            // Code 999 marks a transport exception, apart from the codes 996 to 998 that Send
            // itself reports.
            onRecommendationFailed(this, new RecommendationSendFailed(999, e.Exception.Message));
        }

        /// <summary>
        /// Get checksum for request
        /// </summary>
        /// <param name="salt">Salt</param>
        /// <param name="secretToken">secretToken</param>
        /// <returns>Valid checksum</returns>
        private string GetChecksum(string salt, string secretToken)
        {
            // For example, the token "T" and the salt "abc" are hashed as the ASCII string
            // "T&&abc".
            string s = String.Format("{0}&&{1}", secretToken, salt);
            return Cryptography.GetMD5HashFromASCIIString(s);
        }

        /// <summary>
        /// SSL certificate validation callback
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="certificate">Server certificate</param>
        /// <param name="chain">Certificate chain</param>
        /// <param name="sslPolicyErrors">SSL policy errors</param>
        /// <returns>Is certificate valid?</returns>
        private bool validateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when the platform reports no SSL policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        #endregion
    }
}
