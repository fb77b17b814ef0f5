namespace Dranefen.PluginsInterface.Filtering
{
	/// <summary>
	/// How a filter's preview is shown.
	/// </summary>
	public enum PreviewImageTypes
	{
		NotAvailable
	}
}
