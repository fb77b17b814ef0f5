using System;
using System.Drawing;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	/// <summary>
	/// Arguments for event indicating that layer has been dragged to another position.
	/// </summary>
	public class LayerDraggedEvent : EventArgs
	{
		/// <summary>
		/// Delta by which has layer been dragged.
		/// </summary>
		public Point Delta;

		public LayerDraggedEvent(Point delta)
		{
			this.Delta = delta;
		}
	}
}
