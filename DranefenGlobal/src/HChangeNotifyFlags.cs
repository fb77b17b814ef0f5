namespace Dranefen.Global
{
	/// <summary>
	/// Uses when the value of an item changes, a folder's name changes, 
	/// or the attributes of an item or folder change. 
	/// http://msdn.microsoft.com/en-us/library/bb762118%28VS.85%29.aspx
	/// </summary>
	public enum HChangeNotifyFlags
	{
		/// <summary>
		/// wParam and lParam each contain a 32-bit per pidl. wParam identifies the older item. lParam identifies the newer item.
		/// </summary>
		SHCNF_DWORD = 0x0003,

		/// <summary>
		/// wParam or lParam points to a 32-bit value identifying the event that occurred. 
		/// The other lParam or wParam value is a pointer to an item identifier list (pidl). 
		/// The pidl is the pointer that is passed as the first parameter of a range of SHChangeNotify methods.
		/// </summary>
		SHCNF_IDLIST = 0x0000,

		/// <summary>
		/// lParam is the address of a null-terminated string of maximum length MAX_PATH that contains the full path name of the file that changed.
		/// </summary>
		SHCNF_PATHA = 0x0001,

		/// <summary>
		/// Is the address of a null-terminated Unicode string of maximum length MAX_PATH that contains the full path name of the file that changed.
		/// </summary>
		SHCNF_PATHW = 0x0005,

		/// <summary>
		/// Is the address of a null-terminated string of maximum length MAX_PATH that contains the printer share name of the file that changed. This is used for Printer PIDLs.
		/// </summary>
		SHCNF_PRINTERA = 0x0002,

		/// <summary>
		/// Is the address of a null-terminated Unicode string of maximum length MAX_PATH that contains the printer share name of the file that changed. This is used for Printer PIDLs.
		/// </summary>
		SHCNF_PRINTERW = 0x0006,

		// flags

		/// <summary>
		/// All events that have occurred are processed before SHChangeNotify returns.
		/// </summary>
		SHCNF_FLUSH = 0x1000,

		/// <summary>
		/// All events that have occurred are processed in an idle thread. This flag causes all events that have occurred to be processed in an idle thread. No events are processed before SHChangeNotify returns.
		/// </summary>
		SHCNF_FLUSHNOWAIT = 0x2000
	}
}
