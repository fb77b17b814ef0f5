namespace Dranefen.BoxNetServices
{
	/// <summary>
	/// Addresses of the Box.net services. Each is a setting: the appSettings value of the same
	/// name in the program's configuration file, else the service's own address.
	/// </summary>
	public static class WebServices
	{
		/// <summary>
		/// Base address of the REST API ({RESTServer}/rest?action=...).
		/// </summary>
		public static string RESTServer = GetSetting("BoxNetRESTServer", "https://www.box.net/api/1.0");

		/// <summary>
		/// Base address of the web pages: sign-in ({Login}/authorize?ticket=...) and folders.
		/// </summary>
		public static string Login = GetSetting("BoxNetLogin", "https://www.box.net");

		/// <summary>
		/// Address of the upload service.
		/// </summary>
		public static string Upload = GetSetting("BoxNetUpload", "https://upload.box.net/api/");

		private static string GetSetting(string name, string defaultValue)
		{
			string value = Dranefen.Global.MainApplication.GetSetting(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}
