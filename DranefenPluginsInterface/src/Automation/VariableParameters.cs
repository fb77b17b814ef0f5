/*
 * Hashtable of variable parameters whose string indexer returns each value as
 * IReadableParameterValue, or null when the key is missing or the value has another type.
 */
using Dranefen.PluginsInterface.Automation;

namespace Dranefen.PluginsInterface.Automation
{
	[System.Serializable]
	public sealed class VariableParameters : System.Collections.Hashtable, IReadableVariableParamaters
	{
		public IReadableParameterValue this[string parameterName]
		{
			get
			{
				return base[parameterName] as IReadableParameterValue;
			}
			set
			{
				base[parameterName] = value;
			}
		}
	}
}
