namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Read access to the value of a variable's parameter.
	/// </summary>
	public interface IReadableParameterValue
	{
		string Value { get; }
	}
}
