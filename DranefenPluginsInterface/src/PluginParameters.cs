/*
 * Base for plugin parameter sets; FromGenericForm leaves all conversion of generic parameters to
 * the given plugin.
 */
using Dranefen.PluginsInterface;

namespace Dranefen.PluginsInterface
{
	public abstract class PluginParameters
	{
		public static PluginParameters FromGenericForm(IGenericPlugin plugin, GenericParameters parameters)
		{
			return plugin.ConvertGenericParameters(parameters);
		}
	}
}
