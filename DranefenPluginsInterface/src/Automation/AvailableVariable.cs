using System;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Describes a variable an automation add-in offers, as read from the variable descriptions
	/// embedded in the add-in's assembly. Its name is the description's EnumString, and its
	/// parameters are the described parameter values, keyed by their GUID.
	/// </summary>
	public sealed class AvailableVariable : VariableBase
	{
		private string displayName;
		private string helpText;
		private string guid;
		private VariableParameters parameters = new VariableParameters();

		public AvailableVariable(string displayName, Guid sourcePluginGuid, string helpText, string enumString, string guid)
			: base(sourcePluginGuid, null, null, enumString)
		{
			this.displayName = displayName;
			this.helpText = helpText;
			this.guid = guid;
		}

		public string DisplayName { get { return this.displayName; } }
		public string HelpText { get { return this.helpText; } }
		public string Guid { get { return this.guid; } }
		public VariableParameters Parameters { get { return this.parameters; } }
	}
}
