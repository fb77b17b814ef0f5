/*
 * Sends a sender name, email and optional text to a remote service as an XML request signed with a
 * random token, and reports the returned subject and body, or a failure, through two events.
 * Generate checks that no request is running, builds and escapes the XML, fills the shared
 * WebDataPoster's parameters, attaches the response and error handlers, then sends either blocking
 * or in the background. poster_GotResponse deserializes the reply into SimpleMessageResponse and
 * raises either MessageGenerationFailed or MessageGenerated. The connecting and aborting flags
 * carry state between Generate and the poster callbacks.
 */
namespace Dranefen.Global.Virality
{
	using System;
	using System.Net;
	using System.Windows;
	using System.Windows.Forms;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;
	using System.Security;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;

	using Dranefen.General;
	using Dranefen.General.Web;

	#region Class Declaration

	public class MessageGenerator
	{
		#region Constructor

		public MessageGenerator()
		{
			// Assigning ServicePointManager's callback replaces any previous one for every HTTPS
			// connection in the application domain, not only this service's, and each new instance
			// assigns it again.
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateCertificateCallback);
		}
		
		#endregion

		#region Private fields

		/// <summary>
		/// Resolves to the services base URL followed by "virality/".
		/// </summary>
		private static string virallyServiceUrl = String.Format("{0}{1}/", MainApplication.ServicesBaseUrl, "virality");
		private static SecureString generateMessageClientKeyValue = Cryptography.StringToSecureString("GENERATE_MESSAGE_CLIENT_KEY");
		private static SecureString getMessageListClientKeyValue = Cryptography.StringToSecureString("GET_MESSAGE_LIST_CLIENT_KEY");
		/// <summary>
		/// Kept as a SecureString and turned back into a plain string only when a signature is
		/// computed.
		/// </summary>
		private static SecureString generateMessageSecretValue = Cryptography.StringToSecureString("GENERATE_MESSAGE_SECRET");
		
		#endregion

		#region Public events

		public event EventHandler<MessageGeneratedEventArgs> MessageGenerated;
		public event EventHandler<MessageGenerationFailedEventArgs> MessageGenerationFailed;
		
		#endregion

		#region Private helpers

		private void OnMessageGenerated(object sender, MessageGeneratedEventArgs e)
		{
			// Copying the delegate first means a subscriber leaving between the null check and the
			// call cannot cause a null invocation.
			EventHandler<MessageGeneratedEventArgs> handler = MessageGenerated;
			if (handler != null)
				handler(sender, e);
		}

		private void OnMessageGenerationFailed(object sender, MessageGenerationFailedEventArgs e)
		{
			EventHandler<MessageGenerationFailedEventArgs> handler = MessageGenerationFailed;
			if (handler != null)
				handler(sender, e);
		}
		
		#endregion

		#region Public methods

		public void Generate(string senderName, string senderEmail, string message)
		{
			Generate(senderName, senderEmail, message, false);
		}

		public void Generate(string senderName, string senderEmail, string message, bool wait)
		{
			// Reset on every call so a reply to this request is not dropped because an earlier
			// request hit a transport error.
			aborting = false;
			// The lock makes test-and-set of connecting atomic; a concurrent caller gets an
			// AnotherRequestExists failure event and nothing is sent.
			lock (this)
			{
				if (connecting)
				{
					OnMessageGenerationFailed(this, new MessageGenerationFailedEventArgs((int)Errors.AnotherRequestExists, "Another message generation request is currently executing. Please, wait until last request complete."));
					return;
				}

				connecting = true;
			}

			// -1 means "no error"; only the name is checked, while an empty email or message
			// passes.
			int errorCode = -1;
			string errorMessage = null;

			if (String.IsNullOrEmpty(senderName))
			{
				errorCode = (int)Errors.InvalidMessageGeneratorClientName;
				errorMessage = "Sender name should be specified.";
			}

			if (errorCode != -1)
			{
				OnMessageGenerationFailed(this, new MessageGenerationFailedEventArgs(errorCode, errorMessage));
				// Cleared here because no reply will arrive to clear it, so later calls are not
				// refused.
				connecting = false;
				return;
			}

			string xmlRequestP = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
			// senderName is placed in ReceiverEmailAddress; Escape turns <, >, &, quotes and
			// apostrophes into entities so user text cannot break the XML.
			xmlRequestP += String.Format("<SimpleMesageRequest><Responses><ResponseBase><ReceiverEmailAddress>{0}</ReceiverEmailAddress><SenderEmailAddress>{1}</SenderEmailAddress></ResponseBase>",
									SecurityElement.Escape(senderName), SecurityElement.Escape(senderEmail));

			xmlRequestP += "</Responses>";

			if (!String.IsNullOrEmpty(message))
			{
				xmlRequestP += String.Format("<AditionalInformation>{0}</AditionalInformation>", SecurityElement.Escape(message));
			}

			xmlRequestP += "</SimpleMesageRequest>";

			// The poster is reused across calls, so old parameters must go before new ones are
			// added.
			poster.ClearParameters();
			poster.AddParameter("request", xmlRequestP);
			// A 32-character random string; the signature covers it and the secret only, not the
			// request body.
			string timestamp = ValueGenerator.GenerateRandomString(32);

			poster.AddParameter("timestamp", timestamp);
			poster.AddParameter("sig", GetSignateure(timestamp, Cryptography.SecureStringToString(generateMessageSecretValue)));

			// Removing before adding leaves exactly one subscription per handler, so repeated
			// Generate calls do not raise events several times.
			poster.Error -= new EventHandler<WebDataPoster.ExceptionEventArgs>(poster_Error);
			poster.GotResponse -= new EventHandler<Dranefen.General.Web.WebDataPoster.ResponseEventArgs>(poster_GotResponse);
			poster.Error += new EventHandler<WebDataPoster.ExceptionEventArgs>(poster_Error);
			poster.GotResponse += new EventHandler<Dranefen.General.Web.WebDataPoster.ResponseEventArgs>(poster_GotResponse);
			if (wait)
				poster.Send();
			else
				poster.BeginSend();
		}

		public void Abort()
		{
			lock (this)
			{
				// Does nothing unless a request is in flight.
				if (connecting)
					poster.Abort();
			}
		}

		
		#endregion

		#region Private Helpers

		private void poster_GotResponse(object sender, Dranefen.General.Web.WebDataPoster.ResponseEventArgs e)
		{
			// Cleared first so a new Generate can start even when this reply is then ignored.
			connecting = false;

			// Set by poster_Error; prevents a second event after a failure was already reported.
			if (aborting)
				return;

			string recievedXml = e.Response;
			SimpleMessageResponse response = null;

			if (!String.IsNullOrEmpty(recievedXml))
			{
				// Xml well-formed?
				try
				{
					XmlSerializer xs = new XmlSerializer(typeof(SimpleMessageResponse));
					TextReader reader = new StringReader(recievedXml);
					response = xs.Deserialize(reader) as SimpleMessageResponse;
					xs = null;
					reader.Close();
				}
				catch
				{
					// Any parse failure leads to the "Invalid response received" event below.
					response = null;
				}
			}

			// The first Failed entry carrying an Error is reported; Failed entries without an
			// Error are skipped and the reply counts as success.
			if ((response != null) && (response.Responses != null))
			{
				foreach (Dranefen.Global.UsageStatistics.StaisticsResponseBase r in response.Responses)
				{
					if ((r.Status == Global.UsageStatistics.StaisticsResponseStatus.Failed)
						&& (r.Error != null))
					{
						OnMessageGenerationFailed(this, new MessageGenerationFailedEventArgs(r.Error.Code, r.Error.Message));
						return;
					}
				}
			}

			if (response == null)
			{
				OnMessageGenerationFailed(this, new MessageGenerationFailedEventArgs((int)Errors.ConnectionError, "Invalid response received."));
				return;
			}

			OnMessageGenerated(this, new MessageGeneratedEventArgs(response.Subject, response.Body));
		}

		private void poster_Error(object sender, Dranefen.General.Web.WebDataPoster.ExceptionEventArgs e)
		{
			aborting = true;

			OnMessageGenerationFailed(this, new MessageGenerationFailedEventArgs((int)Errors.ConnectionError, e.Exception.Message));
		}

		private WebDataPoster poster = new WebDataPoster(virallyServiceUrl, 60 * 1000); // 60 seconds
		
		private string GetSignateure(string timestamp, string key)
		{
			// For key "K" and token "abc" the string is "#K#abc", hashed with MD5 over its ASCII
			// bytes.
			string str = string.Format("#{0}#{1}", key, timestamp);
			return Cryptography.GetMD5HashFromASCIIString(str);
		}
		
		private bool ValidateCertificateCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			// Accepts a certificate only when the TLS policy check found no errors.
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		private bool connecting = false;
		private bool aborting = false;
		#endregion
	}
	#endregion
}
