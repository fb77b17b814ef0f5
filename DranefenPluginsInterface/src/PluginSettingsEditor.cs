/*
 * Serves as a settings control base for plugins, kept out of the toolbox, which builds a component
 * container when constructed and disposes it before the base control when disposed.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Dranefen.General.Controls;

namespace Dranefen.PluginsInterface
{
	/// <summary>
	/// Represents a <see cref="StateEnabledSettingsControl"/> which allows design of plugin settings.
	/// </summary>
	[ToolboxItem(false)]
	public class PluginSettingsEditor : StateEnabledSettingsControl
	{
		private System.ComponentModel.IContainer components = null;

		public PluginSettingsEditor()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Always null unless a subclass overrides it.
		/// </summary>
		public virtual PluginParameters Parameters { get { return null; } }

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			AutoScaleMode = AutoScaleMode.Font;
		}

		#endregion
		protected override void Dispose( bool disposing )
		{
			// The container is released only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
