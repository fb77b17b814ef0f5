using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;

namespace Dranefen.General.Web
{
	/// <summary>
	/// Sends the details of an exception to the vendor's error report service.
	/// </summary>
	public sealed class ExceptionReporter
	{
		private Exception exception;
		private int productId;
		private string uniqueId;
		private string uniqueProcessId;

		public ExceptionReporter(Exception exception, int productId, string uniqueId, string uniqueProcessId)
		{
			this.exception = exception;
			this.productId = productId;
			this.uniqueId = uniqueId;
			this.uniqueProcessId = uniqueProcessId;
		}

		/// <summary>
		/// The address of the report service: the services address of the configuration
		/// (ServicesBaseUrl) followed by ExceptionReport.aspx.
		/// </summary>
		public static string ServiceUrl
		{
			get
			{
				string baseUrl = Dranefen.Global.MainApplication.GetSetting("ServicesBaseUrl");
				if (string.IsNullOrEmpty(baseUrl)) {
					baseUrl = "http://services.example/Services/";
				}
				return baseUrl + "ExceptionReport.aspx";
			}
		}

		/// <summary>
		/// Posts the report; a failure throws, so that the caller can offer to send it again.
		/// </summary>
		public void Send()
		{
			NameValueCollection values = new NameValueCollection();
			values.Add("ProductID", this.productId.ToString());
			values.Add("UniqueID", this.uniqueId ?? string.Empty);
			values.Add("UniqueProcessID", this.uniqueProcessId ?? string.Empty);
			values.Add("Version", System.Windows.Forms.Application.ProductVersion);
			values.Add("OS", Environment.OSVersion.ToString());
			values.Add("Exception", this.exception == null ? string.Empty : this.exception.ToString());
			using (WebClient client = new WebClient()) {
				client.UploadValues(ServiceUrl, values);
			}
		}
	}
}
