namespace Dranefen.Update
{
	/// <summary>
	/// Texts of the update wizard. The resource texts are not part of the project: where the
	/// wizard's designer holds the text it is used, every other text is its resource name (with
	/// the format items its callers fill in).
	/// </summary>
	internal static class Strings
	{
		internal const string AbortedUpdate = nameof(AbortedUpdate);
		internal const string CouldnTGetInfo = nameof(CouldnTGetInfo) + " {0}";
		internal const string CurrentAppVersionIs = nameof(CurrentAppVersionIs) + " {0} {1}";
		internal const string DownloadFailed = nameof(DownloadFailed);
		internal const string DownloadFailedWithException = nameof(DownloadFailedWithException) + " {0} {1}";
		internal const string DownloadingUpdate_DownloadFailedTitle = nameof(DownloadingUpdate_DownloadFailedTitle);
		internal const string ErrorNotificationInfo = nameof(ErrorNotificationInfo);
		internal const string ErrorNotificationTitle = nameof(ErrorNotificationTitle);
		internal const string FetchingInstaller = nameof(FetchingInstaller);
		internal const string HideChanges = "Hide changes";
		internal const string InvalidUpdaterDownloaded = nameof(InvalidUpdaterDownloaded);
		internal const string InvalidUpdaterMD5 = nameof(InvalidUpdaterMD5);
		internal const string NoUpdatesFound = nameof(NoUpdatesFound);
		internal const string PleaseWait = nameof(PleaseWait);
		internal const string SameVersion = nameof(SameVersion);
		internal const string ShowChanges = nameof(ShowChanges);
		internal const string UnableToFindUpdates = nameof(UnableToFindUpdates);
		internal const string Unknown = "Unknown";
		internal const string UpdateDownloaded = nameof(UpdateDownloaded);
		internal const string UpdateWillProceed = nameof(UpdateWillProceed);
		internal const string UpdatingApp = nameof(UpdatingApp) + " {0}";
	}
}
