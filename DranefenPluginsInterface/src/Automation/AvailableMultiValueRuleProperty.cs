using System.Collections;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// A rule property whose value is chosen from listed values; null when none are listed.
	/// </summary>
	public sealed class AvailableMultiValueRuleProperty : AvailableRuleProperty
	{
		private ArrayList values;

		public AvailableMultiValueRuleProperty(string guid, string parameterType, string displayName, string category, bool isEditable, ArrayList values, EditPlatforms availableIn)
			: base(guid, parameterType, displayName, category, isEditable, availableIn)
		{
			this.values = values;
		}

		public ArrayList Values { get { return this.values; } }
	}
}
