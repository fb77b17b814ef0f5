using System.Collections;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A variable parameter whose value is chosen from listed values.
	/// </summary>
	public sealed class AvailableMultiValueParameterValue : AvailableParameterValue
	{
		private ArrayList values;

		public AvailableMultiValueParameterValue(string displayName, VariableEditPlatforms availableIn, string helpText, ArrayList values)
			: base(displayName, availableIn, helpText)
		{
			this.values = values;
		}

		public ArrayList Values { get { return this.values; } }
	}
}
