using System.Collections.Generic;

namespace Dranefen.PluginsInterface.Searching
{
	/// <summary>
	/// Orders provider instances so that the one whose plugin has the highest priority comes first.
	/// </summary>
	public sealed class PluginProirityComparer : IComparer<ProviderInstance>
	{
		public int Compare(ProviderInstance x, ProviderInstance y)
		{
			return y.Plugin.Priority.CompareTo(x.Plugin.Priority);
		}
	}
}
