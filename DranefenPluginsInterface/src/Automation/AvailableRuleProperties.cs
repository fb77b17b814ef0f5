using System.Collections;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The properties of a rule, in the order they are described.
	/// </summary>
	public sealed class AvailableRuleProperties : CollectionBase
	{
		public void Add(AvailableRuleProperty property)
		{
			List.Add(property);
		}

		public AvailableRuleProperty this[int index]
		{
			get { return (AvailableRuleProperty)List[index]; }
		}
	}
}
