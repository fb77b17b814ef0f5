/*
 * Carries the list view item whose value changed to event handlers.
 */
using System;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	public sealed class ListItemValueChangedEventArgs: EventArgs
	{
		public ListViewItem Item;

		public ListItemValueChangedEventArgs(ListViewItem item)
		{
			Item = item;
		}
	}
}
