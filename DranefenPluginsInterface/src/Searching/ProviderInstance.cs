namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Represents an instance of a provider, initialized with specific parameters.
	/// </summary>
	public sealed class ProviderInstance
	{
		SearchingPluginBase m_plugin;
		PluginParameters m_parameters;

		/// <summary>
		/// Inits a new instance.
		/// </summary>
		/// <param name="plugin">The plugin which this instance holds</param>
		/// <param name="parameters">
		///  The initialization parameters for which this plugin instance was created.
		/// </param>
		public ProviderInstance(SearchingPluginBase plugin, PluginParameters parameters)
		{
			// The pairing is fixed here: with no setters, neither the plugin nor its parameters
			// can be replaced later. Null is stored as given, and callers reading either property
			// must allow for it.
			m_plugin = plugin;
			m_parameters = parameters;
		}

		/// <summary>
		/// Gets the initialization parameters for which this plugin instance was created.
		/// </summary>
		public PluginParameters Parameters { get { return m_parameters; } }

		/// <summary>
		/// Gets the plugin which this instance holds.
		/// </summary>
		public SearchingPluginBase Plugin { get { return m_plugin; } }
	}
}
