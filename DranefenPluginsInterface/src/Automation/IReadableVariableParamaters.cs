namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Read access to a variable's parameters by name.
	/// </summary>
	public interface IReadableVariableParamaters
	{
		IReadableParameterValue this[string parameterName] { get; }
	}
}
