using System;
using System.Xml.Serialization;

namespace Dranefen.General.Mail
{
	/// <summary>
	/// Defines the outgoing SMTP server for an SMTP account.
	/// </summary>
	[Serializable]
	public class SmtpServer
	{
		/// <summary>
		/// The IP address or hostname of the SMTP server.
		/// </summary>
		[XmlElement("host")]
		public string Host;

		/// <summary>
		/// The IP port that the SMTP server listens on.
		/// </summary>
		[XmlElement("port")]
		public int Port;

		/// <summary>
		/// true if the server connection should be made over an SSL or TLS encrypted connection; otherwise, false.
		/// </summary>
		[XmlElement("ssl")]
		public bool UseSSL;

		/// <summary>
		/// Creates an empty instance, filled by XmlSerializer.
		/// </summary>
		public SmtpServer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the SmtpServer class.
		/// </summary>
		/// <param name="host">The IP address or hostname of the SMTP server.</param>
		/// <param name="port">The IP port that the SMTP server listens on.</param>
		/// <param name="useSSL">
		/// true if the server connection should be made over an SSL or TLS encrypted connection; otherwise, false.
		/// </param>
		public SmtpServer(string host, int port, bool useSSL)
		{
			this.Host = host;
			this.Port = port;
			this.UseSSL = useSSL;
		}

        /// <summary>
        /// Returns a string that represents this class instance.
        /// </summary>
        public override string ToString()
        {
            // For example, host "mail.example.org" with port 587 gives "mail.example.org:587";
            // UseSSL is not shown.
            return String.Format("{0}:{1}", this.Host, this.Port);
        }
	}
}
