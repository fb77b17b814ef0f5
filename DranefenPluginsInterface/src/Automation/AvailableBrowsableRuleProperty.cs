namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A rule property picked in a browser, such as a web colour.
	/// </summary>
	public sealed class AvailableBrowsableRuleProperty : AvailableRuleProperty
	{
		private bool inBrowserOnly;

		public AvailableBrowsableRuleProperty(string guid, string parameterType, string displayName, string category, bool isEditable, EditPlatforms availableIn, bool inBrowserOnly)
			: base(guid, parameterType, displayName, category, isEditable, availableIn)
		{
			this.inBrowserOnly = inBrowserOnly;
		}

		public bool InBrowserOnly { get { return this.inBrowserOnly; } }
	}
}
