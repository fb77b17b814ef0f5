namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// The type IDs of the usage events the client reports.
	/// </summary>
	public enum Usage
	{
		/// <summary>
		/// The usage information could not be sent.
		/// </summary>
		ErrorSendingInformation = 1,

		/// <summary>
		/// The server answered that the statistics system is inactive.
		/// </summary>
		InactiveValuesServerRecieved,

		/// <summary>
		/// The server suspended the reports for one week.
		/// </summary>
		OneWeekSuspendedValuesServerRecieved,

		/// <summary>
		/// The server suspended the reports for one month.
		/// </summary>
		OneMonthSuspendedValuesServerRecieved,

		/// <summary>
		/// The SlimDX setup package download started.
		/// </summary>
		SlimDXSetupPackageDownloadingStarted,

		/// <summary>
		/// The SlimDX setup package download completed.
		/// </summary>
		SlimDXSetupPackageDownloadingCompleted,

		/// <summary>
		/// The SlimDX setup package download failed from the first address.
		/// </summary>
		DownloadingSlimDXSetupPackageFailed,

		/// <summary>
		/// The SlimDX setup package download failed from every address.
		/// </summary>
		WholeDownloadingFailed
	}
}
