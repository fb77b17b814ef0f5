namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// The groups of usage events, passed as the first ID of
	/// <see cref="UsageStatisticsManager.AddUsageInformation(int, int, int)"/>.
	/// </summary>
	public static class UsageGroup
	{
		/// <summary>
		/// An error the program caught.
		/// </summary>
		public const int Bug = 2;

		/// <summary>
		/// The install, update and uninstall steps.
		/// </summary>
		public const int Update = 3;
	}
}
