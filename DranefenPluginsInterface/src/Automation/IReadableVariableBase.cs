namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A variable that can be read.
	/// </summary>
	public interface IReadableVariableBase
	{
	}
}
