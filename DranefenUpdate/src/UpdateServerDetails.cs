/*
 * Holds the address, folder and credentials of an update server, and turns a relative file path
 * into a ready HttpWebRequest. GetRequest works in one of two modes. With no request page, it
 * builds a GET address under the updates folder. With a request page, it POSTs a form with user
 * name, password, file and folder to that page.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Dranefen.Update
{
	public sealed class UpdateServerDetails
	{
		#region Members

		private readonly string requestPage;
		private readonly string updatesFolder;
		private readonly string updateUrl;
		private readonly SecureString userName;
		private readonly SecureString password;

		#endregion

		#region Constructors

		public UpdateServerDetails(string updateUrl, SecureString username, SecureString password, string updatesFolder) {
			this.updateUrl = updateUrl;
			this.userName = username;
			this.password = password;
			this.updatesFolder = updatesFolder;
		}

		/// <summary>
		/// Setting a non-empty request page switches GetRequest to the POST form mode.
		/// </summary>
		public UpdateServerDetails(string updateUrl, SecureString username, SecureString password, string updatesFolder, string requestPage)
			: this(updateUrl, username, password, updatesFolder) {
			this.requestPage = requestPage;
		}

		#endregion

		#region Properties

		public string UpdateUrl {
			get { return updateUrl; }
		}

		public SecureString UserName {
			get { return userName; }
		}

		public SecureString Password {
			get { return password; }
		}

		#endregion

		#region Methods

		public HttpWebRequest GetRequest(string relativePath) {
			HttpWebRequest request = null;

			if (string.IsNullOrEmpty(requestPage)) {
				relativePath = relativePath.Replace('\\', '/');
				// Example: update URL "U", folder "Updates" and path "bin\a.dll" give
				// "U/Updates/bin/a.dll".
				request = (HttpWebRequest)WebRequest.Create(string.Format("{0}/{1}/{2}", updateUrl, updatesFolder, relativePath));
			}
			else {
				// In POST mode the path is sent with backslashes, so "bin/a.dll" is posted as
				// "bin\a.dll".
				relativePath = relativePath.Replace('/', '\\');
				request = (HttpWebRequest)WebRequest.Create(string.Format("{0}/{1}", updateUrl, requestPage));
				request.Method = "POST";

				string reqString = string.Format("uname={0}&pwd={1}&file={2}&folder={3}",
					EncodeFormValue(ToPlainString(userName)), EncodeFormValue(ToPlainString(password)),
					EncodeFormValue(relativePath), EncodeFormValue(updatesFolder));
				byte[] reqData = Encoding.UTF8.GetBytes(reqString);

				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = reqData.Length;
				// The body is written before returning, so the caller only has to fetch the
				// response.
				Stream reqStream = request.GetRequestStream();
				reqStream.Write(reqData, 0, reqData.Length);
			}

			if (request != null) {
				request.UserAgent = "DRANEFEN Update Manager";
				request.KeepAlive = false;
				request.Timeout = 30000; // 30 seconds
			}

			return request;
		}

		private static string ToPlainString(SecureString value) {
			if (value == null)
				return string.Empty;

			IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
			try {
				return Marshal.PtrToStringUni(ptr);
			}
			finally {
				// Clears and frees the unmanaged copy even when the conversion throws.
				Marshal.ZeroFreeGlobalAllocUnicode(ptr);
			}
		}

		private static string EncodeFormValue(string value) {
			// Null becomes empty, and characters such as & and = are percent-escaped so that a
			// value cannot split into another form field.
			return Uri.EscapeDataString(value ?? string.Empty);
		}

		#endregion
	}
}
