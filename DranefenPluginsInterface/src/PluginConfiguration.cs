/*
 * Plugin configuration that adds an Enabled flag, stored as text and true by default, plus a root
 * path built from the general configuration root.
 */
using Dranefen.PluginsInterface;

namespace Dranefen.PluginsInterface
{
	public class PluginConfiguration : Dranefen.General.Configuration
	{
		public PluginConfiguration()
		{
		}
		public PluginConfiguration(string configurationName) : base(configurationName)
		{
		}
		public override void LoadDefaults()
		{
			base.LoadDefaults();
			base.Parameters.SetDefaultParameter(a.ag(2099786360), bool.TrueString);
		}
		public bool Enabled
		{
			get
			{
				// bool.Parse throws if the stored text is not True or False; the setter writes
				// bool.ToString output, which always parses.
				return bool.Parse(base.Parameters.GetParameter(a.ag(2099786360)));
			}
			set
			{
				base.Parameters.SetParameter(a.ag(2099786360), value.ToString());
			}
		}
		public static string RootConfigurationPath
		{
			get
			{
				return string.Format(a.ag(2099786343), Dranefen.General.Configuration.RootConfigurationPath, a.ag(2099786389));
			}
		}
	}
}
