using System;

namespace Dranefen.PluginServices.Filtering
{
    /// <summary>
    /// The controllers of the filtering plug-ins.
    /// </summary>
    public class FilteringPluginControllers : BasePluginControllers
    {
        protected override BaseController CreateController(Type pluginType)
        {
            return new FilteringPluginController(pluginType);
        }
    }
}
