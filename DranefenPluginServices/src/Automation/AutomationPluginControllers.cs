/*
 * Keeps the automation plug-in controllers and merges every controller's rules and variables into
 * combined sets. AllRules and AllVariables load lazily: on a read where their loaded flag is false
 * they run the matching Load method, then return the stored set. The per-controller getters look a
 * controller up by GUID or take one directly and return that controller's own rules or variables.
 */
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Automation;
using System;

namespace Dranefen.PluginServices.Automation
{
	public sealed class AutomationPluginControllers : BasePluginControllers
	{
		#region Private members
		private bool allAvailablePluginRulesLoaded = false;
		private bool allAvailableSingleFilePluginVariablesLoaded = false;
		private AvailableRules _availableRules = null;
		private AvailableVariables _availableVariables = null;
		#endregion

		#region Public members
		public AvailableRules GetAvailablePluginRules(Guid GUID)
		{
			// The as cast yields null when the entry is not an AutomationPluginController, and
			// that null is passed on unchanged.
			return this.GetAvailablePluginRules(this[GUID] as AutomationPluginController);
		}

		public AvailableRules GetAvailablePluginRules(AutomationPluginController controller)
		{
			return controller.AvailablePluginRules;
		}

		public AvailableVariables GetAvailablePluginVariables(Guid GUID)
		{
			return this.GetAvailablePluginVariables(this[GUID] as AutomationPluginController);
		}

		public AvailableVariables GetAvailablePluginVariables(AutomationPluginController controller)
		{
			return controller.AvailablePluginVariables;
		}

		public void LoadAllAvailablePluginRules()
		{
			// A new set is built on each call, so calling it again rebuilds the set instead of
			// adding the same rules twice.
			this._availableRules = new AvailableRules();
			if(this.List != null)
			{
				if(this.List.Count > 0)
				{
					foreach(AutomationPluginController controller in this.List)
					{
						this._availableRules += controller.AvailablePluginRules;
					}
					// Set only when at least one controller exists. With a null or empty list,
					// AllRules returns an empty set and retries the load on every read.
					this.allAvailablePluginRulesLoaded = true;
				}
			}
		}

		public void LoadAllAvailableSingleFilePluginVariables()
		{
			this._availableVariables = new AvailableVariables();
			if(this.List != null)
			{
				if(this.List.Count > 0)
				{
					foreach(AutomationPluginController controller in this.List)
					{
						this._availableVariables += controller.AvailablePluginVariables;
					}
					this.allAvailableSingleFilePluginVariablesLoaded = true;
				}
			}
		}
		#endregion
		#region Properties
		public AvailableRules AllRules
		{
			get
			{
				if(!this.allAvailablePluginRulesLoaded)
					LoadAllAvailablePluginRules();
				return this._availableRules;
			}
		}

		public AvailableVariables AllVariables
		{
			get
			{
				if(!this.allAvailableSingleFilePluginVariablesLoaded)
					LoadAllAvailableSingleFilePluginVariables();
				return this._availableVariables;
			}
		}
		#endregion

		#region Protected methods
		protected override BaseController CreateController(Type pluginType)
		{
			return new AutomationPluginController(pluginType);
		}
		#endregion
	}
}
