namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Read access to a variable's parameters.
	/// </summary>
	public interface IReadableVariable
	{
		IReadableVariableParamaters Parameters { get; }
	}
}
