namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Represents the configuration for a searching plugin.
	/// </summary>
	public class SearchingConfiguration : StateEnabledPluginConfiguration
	{
		/// <summary>
		/// Gets the registry path to the SearchPath configuration tree node.
		/// </summary>
		public static string RootConfigurationPath
		{
			get
			{
				// Appends a Search subkey to the plugin configuration root, so search settings sit
				// beneath the general plugin configuration.
				return
					PluginConfiguration.RootConfigurationPath +
					"\\Search";
			}
		}
	}
}
