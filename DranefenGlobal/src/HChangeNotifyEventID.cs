namespace Dranefen.Global
{
	/// <summary>
	/// Describes the event that has occurred, passed to SHChangeNotify.
	/// http://msdn.microsoft.com/en-us/library/bb762118%28VS.85%29.aspx
	/// </summary>
	public enum HChangeNotifyEventID
	{
		/// <summary>
		/// A file type association has changed. SHCNF_IDLIST must be specified in the uFlags parameter.
		/// dwItem1 and dwItem2 are not used and must be NULL.
		/// </summary>
		SHCNE_ASSOCCHANGED = 0x08000000
	}
}
