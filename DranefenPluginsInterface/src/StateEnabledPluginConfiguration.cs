namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// The configuration of an add-in that is switched on and off by its Enabled state.
	/// </summary>
	public class StateEnabledPluginConfiguration : PluginConfiguration
	{
	}
}
