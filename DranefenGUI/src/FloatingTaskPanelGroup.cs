using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// A task panel group in a tool window of its own that follows the height of its panels.
	/// </summary>
	public class FloatingTaskPanelGroup : Form
	{
		public FloatingTaskPanelGroup()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
		}

		/// <summary>
		/// Places the visible task panels one under the other and fits the window to them.
		/// </summary>
		public void ArrangeTaskPanels()
		{
			int y = 0;
			foreach (Control control in Controls)
			{
				if (!(control is TaskPanel) || !control.Visible)
					continue;
				control.SetBounds(0, y, ClientSize.Width, control.Height);
				y += control.Height + control.Margin.Vertical;
			}
			ClientSize = new System.Drawing.Size(ClientSize.Width, y);
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			ArrangeTaskPanels();
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			ArrangeTaskPanels();
		}
	}
}
