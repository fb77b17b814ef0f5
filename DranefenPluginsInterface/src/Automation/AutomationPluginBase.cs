namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Base for automation add-ins. The rules and variables an add-in offers are described in XML
	/// resources embedded in its assembly, which the automation controller reads.
	/// </summary>
	public abstract class AutomationPluginBase : PluginBase
	{
		public AutomationPluginBase() : base(null)
		{
		}
		public AutomationPluginBase(PluginConfiguration configuration) : base(configuration)
		{
		}
	}
}
