using System.Collections;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// The variables offered by one automation add-in, or by all of them, keyed by variable header.
	/// Adding a header that is already there throws.
	/// </summary>
	public sealed class AvailableVariables : DictionaryBase
	{
		public void Add(string header, AvailableVariable variable)
		{
			Dictionary.Add(header, variable);
		}

		public AvailableVariable this[string header]
		{
			get { return Dictionary[header] as AvailableVariable; }
		}

		/// <summary>
		/// Gives a new collection with the variables of both; for a header in both, the second's
		/// variable is kept.
		/// </summary>
		public static AvailableVariables operator +(AvailableVariables first, AvailableVariables second)
		{
			AvailableVariables variables = new AvailableVariables();
			foreach (DictionaryEntry entry in first)
				variables.Dictionary[entry.Key] = entry.Value;
			foreach (DictionaryEntry entry in second)
				variables.Dictionary[entry.Key] = entry.Value;
			return variables;
		}
	}
}
