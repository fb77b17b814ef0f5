/*
 * Gives filters without settings a settings editor: one label is docked to fill the panel, with
 * its text centred both ways.
 */
namespace Dranefen.PluginsInterface.Filtering
{
	/// <summary>
	/// A settings panel that only shows a centred message, for filters that have no settings.
	/// </summary>
	[System.ComponentModel.ToolboxItem(false)]
	public class EmptyFilterSettings : PluginSettingsEditor
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label messageLabel;
		public EmptyFilterSettings()
		{
			InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			// The base disposal runs last, whether or not the component container was disposed, so
			// the control's own cleanup always happens.
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			messageLabel = new System.Windows.Forms.Label();
			base.SuspendLayout();
			messageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			messageLabel.Location = new System.Drawing.Point(0, 0);
			messageLabel.Name = a.ag(2099787340);
			messageLabel.Size = new System.Drawing.Size(300, 30);
			messageLabel.TabIndex = 1;
			messageLabel.Text = a.ag(2099787376);
			messageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(messageLabel);
			base.Name = a.ag(2099787414);
			base.Size = new System.Drawing.Size(300, 30);
			base.ResumeLayout(false);
		}
	}
}
