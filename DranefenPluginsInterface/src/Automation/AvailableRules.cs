using System.Collections;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The rules offered by one automation add-in, or by all of them.
	/// </summary>
	public sealed class AvailableRules : CollectionBase
	{
		public void Add(AvailableRule rule)
		{
			List.Add(rule);
		}

		public AvailableRule this[int index]
		{
			get { return (AvailableRule)List[index]; }
		}

		/// <summary>
		/// Gives a new collection with the rules of both, those of the first first.
		/// </summary>
		public static AvailableRules operator +(AvailableRules first, AvailableRules second)
		{
			AvailableRules rules = new AvailableRules();
			foreach (AvailableRule rule in first)
				rules.Add(rule);
			foreach (AvailableRule rule in second)
				rules.Add(rule);
			return rules;
		}
	}
}
