namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The kinds of events logged while automation runs.
	/// </summary>
	public enum EventTypes
	{
		Information,
		Warning,
		Error
	}
}
