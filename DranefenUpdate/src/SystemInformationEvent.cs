namespace Dranefen.Update
{
	/// <summary>
	/// Usage events of the <see cref="Event.SystemInformation"/> source.
	/// </summary>
	public static class SystemInformationEvent
	{
		/// <summary>
		/// Category and type ids of the system information events.
		/// </summary>
		public enum SystemInfoEvents
		{
			/// <summary>
			/// The application was updated from a version.
			/// </summary>
			UpdatedFrom,
			/// <summary>
			/// The application was updated to a version.
			/// </summary>
			UpdatedTo,
		}
	}
}
