namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Describes a property of a rule: its value type, how it is shown and the controls it is edited
	/// with.
	/// </summary>
	public class AvailableRuleProperty
	{
		private string guid;
		private string parameterType;
		private string displayName;
		private string category;
		private bool isEditable;
		private EditPlatforms availableIn;

		public AvailableRuleProperty(string guid, string parameterType, string displayName, string category, bool isEditable, EditPlatforms availableIn)
		{
			this.guid = guid;
			this.parameterType = parameterType;
			this.displayName = displayName;
			this.category = category;
			this.isEditable = isEditable;
			this.availableIn = availableIn;
		}

		public string Guid { get { return this.guid; } }
		public string ParameterType { get { return this.parameterType; } }
		public string DisplayName { get { return this.displayName; } }
		public string Category { get { return this.category; } }
		public bool IsEditable { get { return this.isEditable; } }
		public EditPlatforms AvailableIn { get { return this.availableIn; } }
	}
}
