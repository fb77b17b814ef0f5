namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// The type names add-ins are listed under.
	/// </summary>
	public static class PluginTypesIdentifier
	{
		public const string ImageFilter = "ImageFilter";
	}
}
