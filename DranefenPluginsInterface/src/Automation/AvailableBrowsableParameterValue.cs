/*
 * Adds one read-only flag, fixed at construction, to the base description of a variable parameter,
 * which itself starts with no value.
 */
namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A variable parameter picked in a browser.
	/// </summary>
	public sealed class AvailableBrowsableParameterValue : AvailableParameterValue
	{
		private bool inBrowserOnly;

		public AvailableBrowsableParameterValue(string displayName, VariableEditPlatforms availableIn, string helpText, bool inBrowserOnly)
			: base(displayName, availableIn, helpText)
		{
			this.inBrowserOnly = inBrowserOnly;
		}

		public bool InBrowserOnly { get { return this.inBrowserOnly; } }
	}
}
