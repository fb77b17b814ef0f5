namespace Dranefen.GUI
{
	/// <summary>
	/// Tooltip texts of the small icon buttons. The resource texts are not part of the project:
	/// each text is its resource name.
	/// </summary>
	internal static class ResourceKeys
	{
		internal const string strRemoveIcon = nameof(strRemoveIcon);
	}
}
