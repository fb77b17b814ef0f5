namespace Dranefen.GUI
{
	/// <summary>
	/// Windows message values the skinned controls compare against.
	/// </summary>
	public static class GUIWin32
	{
		/// <summary>
		/// WM_NCHITTEST results.
		/// </summary>
		public static class HT
		{
			public const int HTCLIENT = 1;
			public const int HTHSCROLL = 6;
			public const int HTVSCROLL = 7;
		}
	}
}
