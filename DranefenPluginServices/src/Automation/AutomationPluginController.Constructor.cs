/*
 * Adds a constructor that hands the plug-in type unchanged to the base controller.
 */
using System;

namespace Dranefen.PluginServices.Automation
{
	public sealed partial class AutomationPluginController
	{
		public AutomationPluginController(Type pluginType) : base(pluginType)
		{
		}
	}
}
