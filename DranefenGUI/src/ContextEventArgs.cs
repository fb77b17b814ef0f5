using System.ComponentModel;
using System.Drawing;

namespace Dranefen.GUI
{
	/// <summary>
	/// Raised before a context menu is shown at the mouse location; setting Cancel keeps it
	/// hidden.
	/// </summary>
	public class ContextEventArgs : CancelEventArgs
	{
		private Point mouseLocation;

		public ContextEventArgs(Point mouseLocation)
		{
			this.mouseLocation = mouseLocation;
		}

		/// <summary>
		/// Gets the mouse location, in client coordinates, the menu opens at.
		/// </summary>
		public Point MouseLocation
		{
			get { return mouseLocation; }
		}
	}
}
