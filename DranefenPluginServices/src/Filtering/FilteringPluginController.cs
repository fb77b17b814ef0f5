/*
 * Wraps a filtering plug-in type and exposes its created instance under the filtering base type.
 */
using System;
using Dranefen.PluginsInterface.Filtering;

namespace Dranefen.PluginServices.Filtering
{
    /// <summary>
    /// Controls a filtering plug-in.
    /// </summary>
    public class FilteringPluginController : BasePluginController
    {
        public FilteringPluginController(Type pluginType) : base(pluginType)
        {
        }

        public FilteringPluginBase Instance
        {
            // The as-cast yields null, not an exception, when the instance is missing or not a
            // FilteringPluginBase.
            get { return BaseInstance as FilteringPluginBase; }
        }
    }
}
