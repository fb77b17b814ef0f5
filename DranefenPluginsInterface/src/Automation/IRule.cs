namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A rule that an automation add-in runs.
	/// </summary>
	public interface IRule
	{
	}
}
