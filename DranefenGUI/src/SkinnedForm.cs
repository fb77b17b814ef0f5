using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// A <see cref="ChameleonForm"/> whose client area is one panel, ContainerPanel, that holds
	/// the form's controls.
	/// </summary>
	public class SkinnedForm : ChameleonForm
	{
		private System.Windows.Forms.Panel containerPanel;

		public SkinnedForm()
		{
			this.containerPanel = new System.Windows.Forms.Panel();
			this.containerPanel.Dock = DockStyle.Fill;
			this.containerPanel.Name = "ContainerPanel";
			this.Controls.Add(this.containerPanel);
		}

		/// <summary>
		/// The panel that fills the client area and holds the form's controls.
		/// </summary>
		[Browsable(false)]
		public System.Windows.Forms.Panel ContainerPanel
		{
			get
			{
				return this.containerPanel;
			}
		}

		/// <summary>
		/// Gets the bounds of ContainerPanel in the form's client coordinates.
		/// </summary>
		public Rectangle GetContainerPanelRectangle()
		{
			return this.containerPanel.Bounds;
		}

		/// <summary>
		/// The client area is known only once the window exists and its frame has been measured,
		/// so ContainerPanel is laid out again before the form is first shown.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			this.PerformLayout();
			base.OnLoad(e);
		}

		/// <summary>
		/// Reloads the skin of every skinned control on the form, so that a changed SkinDesign is
		/// shown.
		/// </summary>
		public void UpdateChildrenSkin()
		{
			this.UpdateChildrenSkin(this.Controls);
			this.Invalidate(true);
		}

		private void UpdateChildrenSkin(Control.ControlCollection controls)
		{
			foreach (Control control in controls) {
				BaseControl baseControl = control as BaseControl;
				// A control that is being disposed, or is disposed, has let go of its skin.
				if (baseControl != null && !baseControl.Disposing && !baseControl.IsDisposed) {
					baseControl.UpdateSkin();
				}
				this.UpdateChildrenSkin(control.Controls);
			}
		}
	}
}
