using System;
using System.Drawing;

namespace Dranefen.PluginsInterface.Automation
{
	/// <summary>
	/// Describes a rule an automation add-in offers, as read from the rule descriptions embedded in
	/// the add-in's assembly.
	/// </summary>
	public sealed class AvailableRule
	{
		private Guid pluginGuid;
		private RuleType type;
		private string helpText;
		private string enumString;
		private string guid;
		private AvailableRuleProperties properties;
		private string displayName;
		private string folder;
		private string category;
		private Bitmap icon;

		public AvailableRule(Guid pluginGuid, RuleType type, string helpText, string enumString, string guid, AvailableRuleProperties properties, string displayName, string folder, string category, Bitmap icon)
		{
			this.pluginGuid = pluginGuid;
			this.type = type;
			this.helpText = helpText;
			this.enumString = enumString;
			this.guid = guid;
			this.properties = properties;
			this.displayName = displayName;
			this.folder = folder;
			this.category = category;
			this.icon = icon;
		}

		/// <summary>
		/// Gets the GUID of the add-in that offers the rule.
		/// </summary>
		public Guid PluginGuid { get { return this.pluginGuid; } }
		public RuleType Type { get { return this.type; } }
		public string HelpText { get { return this.helpText; } }
		public string EnumString { get { return this.enumString; } }
		public string Guid { get { return this.guid; } }
		public AvailableRuleProperties Properties { get { return this.properties; } }
		public string DisplayName { get { return this.displayName; } }
		public string Folder { get { return this.folder; } }
		public string Category { get { return this.category; } }
		public Bitmap Icon { get { return this.icon; } }
	}
}
