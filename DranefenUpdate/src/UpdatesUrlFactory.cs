namespace Dranefen.Update
{
	public static class UpdatesUrlFactory
	{
		/// <summary>
		/// The download path and file name are inserted as given, without escaping.
		/// </summary>
		public static string GetFileDownloadUrl(string productName, string fileDownloadPath, string filename) {
			return string.Format("{0}/{1}/{2}", productName.Replace(" ", string.Empty), fileDownloadPath, filename);
		}

		public static string GetUpdateInfoUrl(string productName, SerializableVersion version) {
			string versionNumbers = string.Format("{0}/{1}/{2}/{3}", version.Major, version.Minor, version.Build, version.Revision);
			return string.Format("{0}/{1}", productName.Replace(" ", string.Empty), versionNumbers);
		}

		public static string GetLatestUpdatesInfoUrl(string productName) {
			return string.Format("{0}/{1}", productName.Replace(" ", string.Empty), UpdateConstants.REQUEST_FILE);
		}

		public static string GetAllUpdatesInfoUrl(string productName) {
			return string.Format("{0}/{1}", productName.Replace(" ", string.Empty), UpdateConstants.ALL_REQUEST_FILE);
		}
	}
}
