using System.Windows.Forms;

namespace Dranefen.GUI
{
	/// <summary>
	/// Stacks its visible task panels from top to bottom at the group's width.
	/// </summary>
	public class TaskPanelGroup : ScrollableControl, System.ComponentModel.ISupportInitialize
	{
		public TaskPanelGroup()
		{
			AutoScroll = true;
		}

		/// <summary>
		/// Gets or sets how the group sizes itself when AutoSize is on.
		/// </summary>
		public AutoSizeMode AutoSizeMode
		{
			get { return GetAutoSizeMode(); }
			set { SetAutoSizeMode(value); }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			ArrangeTaskPanels();
		}

		/// <summary>
		/// Places the visible task panels one under the other.
		/// </summary>
		public void ArrangeTaskPanels()
		{
			int y = AutoScrollPosition.Y;
			foreach (Control control in Controls)
			{
				if (!(control is TaskPanel) || !control.Visible)
					continue;
				control.SetBounds(0, y, ClientSize.Width, control.Height);
				y += control.Height + control.Margin.Vertical;
			}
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

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			ArrangeTaskPanels();
		}
	}
}
