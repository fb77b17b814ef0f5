namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Describes a parameter of a variable: how it is shown and edited. It has no value until a
	/// variable made from it is given one.
	/// </summary>
	public class AvailableParameterValue : ParameterValue
	{
		private string displayName;
		private VariableEditPlatforms availableIn;
		private string helpText;

		public AvailableParameterValue(string displayName, VariableEditPlatforms availableIn, string helpText)
			: base(null)
		{
			this.displayName = displayName;
			this.availableIn = availableIn;
			this.helpText = helpText;
		}

		public string DisplayName { get { return this.displayName; } }
		public VariableEditPlatforms AvailableIn { get { return this.availableIn; } }
		public string HelpText { get { return this.helpText; } }
	}
}
