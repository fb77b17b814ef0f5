namespace Dranefen.Update
{
	/// <summary>
	/// Source ids of the usage events the updater records
	/// (passed to <see cref="Dranefen.Global.UsageStatistics.UsageStatisticsManager"/>).
	/// </summary>
	public static class Event
	{
		/// <summary>
		/// Information about the system, recorded by the client.
		/// </summary>
		public const int SystemInformation = 0;
	}
}
