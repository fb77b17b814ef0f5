namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The kind of a rule, named by the Type attribute of a rule description: a condition a file is
	/// tested against, or an action done on it.
	/// </summary>
	public enum RuleType
	{
		Condition,
		Action
	}
}
