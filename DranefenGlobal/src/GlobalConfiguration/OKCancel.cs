namespace GlobalConfiguration
{
	/// <summary>
	/// The button a dialog was closed with.
	/// </summary>
	internal enum OKCancel
	{
		OK,
		Cancel
	}
}
