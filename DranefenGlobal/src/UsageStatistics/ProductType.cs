namespace Dranefen.Global.UsageStatistics
{
	/// <summary>
	/// The products that report usage statistics.
	/// </summary>
	public enum ProductType
	{
		/// <summary>
		/// This program.
		/// </summary>
		Communicator = 1
	}
}
