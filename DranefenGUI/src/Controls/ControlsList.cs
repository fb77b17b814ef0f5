using System.ComponentModel;
using System.Windows.Forms;

namespace Dranefen.GUI.Controls
{
	/// <summary>
	/// A scrollable list that stacks its child controls from top to bottom at the list's width.
	/// </summary>
	public class ControlsList : System.Windows.Forms.Panel
	{
		private int verticalSpacing;
		private bool mouseWheelOn = true;

		/// <summary>
		/// Gets or sets the gap between two stacked controls.
		/// </summary>
		[DefaultValue(0)]
		public int VerticalSpacing
		{
			get { return verticalSpacing; }
			set
			{
				verticalSpacing = value;
				PerformLayout();
			}
		}

		/// <summary>
		/// Gets or sets whether the mouse wheel scrolls the list.
		/// </summary>
		[DefaultValue(true)]
		public bool MouseWheelOn
		{
			get { return mouseWheelOn; }
			set { mouseWheelOn = value; }
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			int y = AutoScrollPosition.Y;
			foreach (Control control in Controls)
			{
				if (!control.Visible)
					continue;
				control.SetBounds(0, y, ClientSize.Width, control.Height);
				y += control.Height + verticalSpacing;
			}
			base.OnLayout(levent);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (mouseWheelOn)
				base.OnMouseWheel(e);
		}
	}
}
