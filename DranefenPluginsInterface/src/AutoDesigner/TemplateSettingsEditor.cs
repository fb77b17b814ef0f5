using System.Windows.Forms;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	///The settings editor for this plugin. Plugins are not required to include the settings editor, since the application will take care
	/// of interacting with the plugin settings.
	/// </summary>
	public class TemplateSettingsEditor : PluginSettingsEditor
	{				
		/// <summary>
		/// Called with the plugin's settings; the base does nothing, so subclasses override it to
		/// fill their controls.
		/// </summary>
		public virtual void LoadSettings(PluginParameters settings)
		{

		}
	}
}
