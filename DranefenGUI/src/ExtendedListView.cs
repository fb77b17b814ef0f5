/*
 * A ListView that hosts child controls over individual sub-items, keeps them aligned with their
 * cells and copies their values into the sub-item text. Two hashtables keyed by sub-item link it
 * to its EmbeddedControl wrapper and its owning row. Scrolling, painting, column resizing and
 * row-height changes call ReorderControls, which reruns SetItemBounds for every sub-item. Mouse
 * clicks, and hovering when HoverSelection is on, make the control under the pointer the current
 * editor. Control value changes flow back through SetBoundedControlSubItemText, which raises
 * ItemValueChanged only when the text actually differs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;

namespace Dranefen.GUI
{
	public sealed class ExtendedListView : ListView
	{
		public delegate void ItemValueChangedHandler(object sender, ListItemValueChangedEventArgs e);

		private Hashtable boundedControls = new Hashtable();

		private Hashtable boundedItems = new Hashtable();

		private EmbeddedControl currentEditing;

		/// <summary>
		/// Row height is applied indirectly through the height of a 1-pixel-wide small image list
		/// built by RaiseIcons.
		/// </summary>
		private int rowHeight = 21;

		/// <summary>
		/// Inset applied to embedded controls: 1 when grid lines are shown and no groups are in
		/// use, otherwise 0.
		/// </summary>
		private int playlistExpanderWidth;

		/// <summary>
		/// Guards ReorderControls against being re-entered while a pass is still running.
		/// </summary>
		private bool reorderProcessing;

		private IContainer components;

		public int RowHeight
		{
			get
			{
				return rowHeight;
			}
			set
			{
				// Clamped to 2..256, e.g. 1 becomes 2 and 300 becomes 256.
				rowHeight = ((value < 2) ? 2 : ((value <= 256) ? value : 256));
				RaiseIcons();
				ReorderControls();
			}
		}

		public event ItemValueChangedHandler ItemValueChanged;

		private void OnItemValueChanged(object sender, ListItemValueChangedEventArgs e)
		{
			if (this.ItemValueChanged != null)
			{
				this.ItemValueChanged(sender, e);
			}
		}

		public ExtendedListView()
		{
			InitializeComponent();
			RaiseIcons();
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// Controls are repositioned after the base control has handled any of these four
			// messages, so they follow the list's own drawing and scrolling.
			if (m.Msg == 15 || m.Msg == 277 || m.Msg == 276 || m.Msg == 522)
			{
				ReorderControls();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (HoverSelection)
			{
				RaiseItemAtPoint(e.Location);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				RaiseItemAtPoint(e.Location);
			}
			base.OnMouseDown(e);
		}

		protected override void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
		{
			ReorderControls();
			base.OnColumnWidthChanging(e);
		}

		protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
		{
			ReorderControls();
			base.OnColumnWidthChanged(e);
		}

		/// <summary>
		/// Disposes every bound control, then clears all child controls and both maps, leaving the
		/// list with no embedded controls.
		/// </summary>
		public void ClearBoundedControls()
		{
			Control control = null;
			IDictionaryEnumerator enumerator = boundedControls.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				object value = enumerator.Value;
				if (value != null && value is EmbeddedControl)
				{
					control = (value as EmbeddedControl).Instance;
					if (control != null)
					{
						control.Dispose();
					}
					control = null;
				}
			}
			this.Controls.Clear();
			boundedControls.Clear();
			boundedItems.Clear();
		}

		public void AttachControlToItem(int itemIndex, int subItemIndex, Control control, bool alwaysVisible, DockStyle dockStyle)
		{
			AttachControlToItem(Items[itemIndex], subItemIndex, control, alwaysVisible, dockStyle);
		}

		public void AttachControlToItem(ListViewItem item, int subItemIndex, Control control, bool alwaysVisible, DockStyle dockStyle)
		{
			ListViewItem.ListViewSubItem listViewSubItem = item.SubItems[subItemIndex];
			// Hashtable.Add throws if this sub-item already has a control attached. Both maps must
			// be filled before SetItemBounds, which looks the sub-item up.
			boundedControls.Add(listViewSubItem, new EmbeddedControl(control, alwaysVisible, dockStyle));
			boundedItems.Add(listViewSubItem, item);
			// The sub-item starts out with the control's current text.
			listViewSubItem.Text = control.Text;
			control.Visible = alwaysVisible;
			AddBoundedControlHandlers(control);
			SetItemBounds(item, subItemIndex);
			this.Controls.Add(control);
		}

		public void DetachControlFromItem(Control control)
		{
			// Linear search by control instance; a control that is not bound is ignored.
			IDictionaryEnumerator enumerator = boundedControls.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				object value = enumerator.Value;
				EmbeddedControl embeddedControl = value as EmbeddedControl;
				if (value != null && value is EmbeddedControl && embeddedControl.Instance == control)
				{
					this.Controls.Remove(control);
					control.TextChanged -= this.BoundedControlValueChanged;
					boundedItems.Remove(enumerator.Key);
					boundedControls.Remove(enumerator.Key);
					// Leaving right away matters, because the hashtable was just changed and its
					// enumerator cannot continue.
					break;
				}
			}
		}

		private void BoundedControlValueChanged(object sender, EventArgs e)
		{
			Control control = sender as Control;
			SetBoundedControlSubItemText(control, (sender as Control).Text);
		}

		public void ReorderControls()
		{
			if (!reorderProcessing)
			{
				reorderProcessing = true;
				SuspendLayout();
				// Recomputed on every pass so changes to GridLines or grouping take effect on the
				// next reorder.
				playlistExpanderWidth = ((!GridLines || (ShowGroups && Groups.Count > 0)) ? 0 : 1);
				if (Items != null)
				{
					foreach (ListViewItem item in Items)
					{
						if (item != null && item.SubItems != null)
						{
							for (int i = 0; i < item.SubItems.Count; i++)
							{
								SetItemBounds(item, i);
							}
						}
					}
				}
				ResumeLayout(performLayout: true);
				reorderProcessing = false;
			}
		}

		/// <summary>
		/// TextChanged covers any control. Combo boxes, track bars and check boxes also report
		/// their selection, value or checked state, so the sub-item holds, for example, "True" or
		/// "42".
		/// </summary>
		private void AddBoundedControlHandlers(Control control)
		{
			control.TextChanged += this.BoundedControlValueChanged;
			if (control is ComboBox)
			{
				((ComboBox)control).SelectedValueChanged += delegate(object sender, EventArgs e)
				{
					SetBoundedControlSubItemText(sender as Control, (sender as ComboBox).Text);
				};
			}
			if (control is TrackBar)
			{
				((TrackBar)control).ValueChanged += delegate(object sender, EventArgs e)
				{
					SetBoundedControlSubItemText(sender as Control, (sender as TrackBar).Value.ToString());
				};
			}
			if (control is CheckBox)
			{
				((CheckBox)control).CheckedChanged += delegate(object sender, EventArgs e)
				{
					SetBoundedControlSubItemText(sender as Control, (sender as CheckBox).Checked.ToString());
				};
			}
		}

		private void SetBoundedControlSubItemText(Control control, string text)
		{
			ListViewItem.ListViewSubItem boundedControlSubitem = GetBoundedControlSubitem(control);
			if (boundedControlSubitem == null)
			{
				return;
			}
			// The text is always written, but the event fires only on a real change.
			bool flag = boundedControlSubitem.Text != text;
			boundedControlSubitem.Text = text;
			if (flag)
			{
				OnItemValueChanged(this, new ListItemValueChangedEventArgs((ListViewItem)boundedItems[boundedControlSubitem]));
			}
		}

		private void RaiseItemAtPoint(Point p)
		{
			ListViewItem.ListViewSubItem listViewSubItem;
			ListViewHitTestInfo listViewHitTestInfo = HitTest(p);
			listViewSubItem = ((listViewHitTestInfo == null) ? null : listViewHitTestInfo.SubItem);
			RaiseSubItem(listViewSubItem);
		}

		/// <summary>
		/// Shows and focuses the control bound to the hit sub-item and hides the previous editor
		/// unless it is always visible. A miss, or a sub-item with no control, hides the current
		/// editor and clears it.
		/// </summary>
		private void RaiseSubItem(ListViewItem.ListViewSubItem subitem)
		{
			if (subitem != null && boundedControls[subitem] != null)
			{
				object obj = boundedControls[subitem];
				if (obj != null)
				{
					EmbeddedControl embeddedControl = (EmbeddedControl)obj;
					if (embeddedControl != currentEditing)
					{
						if (currentEditing != null && !currentEditing.AlwaysVisible)
						{
							currentEditing.Instance.Visible = false;
						}
						embeddedControl.Instance.Visible = true;
						embeddedControl.Instance.Focus();
						currentEditing = embeddedControl;
					}
				}
			}
			else
			{
				if (currentEditing != null && !currentEditing.AlwaysVisible)
				{
					currentEditing.Instance.Visible = false;
				}
				currentEditing = null;
			}
		}

		private void RaiseIcons()
		{
			// Without grid lines the image is one pixel shorter, e.g. RowHeight 21 gives a 1x20
			// image.
			int size = (GridLines ? 0 : 1);
			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(1, rowHeight - size);
			SmallImageList = imageList;
		}

		/// <summary>
		/// Places a sub-item's control inside its cell, using the column's display position rather
		/// than its index. It also sets the control's visibility; sub-items with no bound control
		/// are skipped.
		/// </summary>
		private void SetItemBounds(ListViewItem item, int subItemIndex)
		{
			ListViewItem.ListViewSubItem listViewSubItem = item.SubItems[subItemIndex];
			if (listViewSubItem == null)
			{
				return;
			}
			object obj = boundedControls[listViewSubItem];
			if (obj == null)
			{
				return;
			}
			if (!(obj is EmbeddedControl))
			{
				return;
			}
			EmbeddedControl embeddedControl = (EmbeddedControl)obj;
			embeddedControl.Instance.SuspendLayout();
			Rectangle bounds = item.GetBounds(ItemBoundsPortion.Entire);
			int y = bounds.Y;
			int num = bounds.Left;
			// X is the row's left edge plus the widths of all columns displayed before this one.
			// Example: display widths 100 and 50 before it put the control at left+150.
			for (int i = 0; i < Columns.Count; i++)
			{
				if (Columns[i].DisplayIndex < Columns[subItemIndex].DisplayIndex)
				{
					num += Columns[i].Width;
				}
			}
			switch (embeddedControl.Dock)
			{
			case DockStyle.Top:
				embeddedControl.Instance.Bounds = new Rectangle(num + playlistExpanderWidth, y, Columns[subItemIndex].Width - playlistExpanderWidth, embeddedControl.Instance.Bounds.Height);
				break;
			case DockStyle.Bottom:
				embeddedControl.Instance.Bounds = new Rectangle(num + playlistExpanderWidth, bounds.Bottom - embeddedControl.Instance.Bounds.Height, Columns[subItemIndex].Width - playlistExpanderWidth, embeddedControl.Instance.Bounds.Height);
				break;
			case DockStyle.Left:
				embeddedControl.Instance.Bounds = new Rectangle(num + playlistExpanderWidth, y, embeddedControl.Instance.Bounds.Width, item.Bounds.Height - playlistExpanderWidth);
				break;
			case DockStyle.Right:
				embeddedControl.Instance.Bounds = new Rectangle(num + Columns[subItemIndex].Width - embeddedControl.Instance.Width, y, embeddedControl.Instance.Bounds.Width, item.Bounds.Height - playlistExpanderWidth);
				break;
			default:
				// Fill and None centre the control vertically in the row and stretch it to the
				// column width.
				embeddedControl.Instance.Bounds = new Rectangle(num + playlistExpanderWidth, y + (bounds.Height - embeddedControl.Instance.Bounds.Height) / 2, Columns[subItemIndex].Width - playlistExpanderWidth, item.Bounds.Height - playlistExpanderWidth);
				break;
			}
			// A control whose top is less than one font height from the top of the client area is
			// hidden, e.g. Y 10 with font height 13.
			bool visible = embeddedControl.Instance.Location.Y >= this.Font.Height;
			if (embeddedControl.AlwaysVisible || embeddedControl == currentEditing)
			{
				embeddedControl.Instance.Visible = visible;
			}
			else
			{
				// Controls that are not always visible stay hidden unless they are the current
				// editor.
				embeddedControl.Instance.Visible = false;
			}
			embeddedControl.Instance.ResumeLayout(performLayout: true);
		}

		private EmbeddedControl GetEmbeddedControl(Control instance)
		{
			if (boundedControls == null)
			{
				return null;
			}
			IDictionaryEnumerator enumerator = boundedControls.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				EmbeddedControl embeddedControl = (EmbeddedControl)enumerator.Value;
				if (embeddedControl.Instance == instance)
				{
					return embeddedControl;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the sub-item key whose wrapper holds this instance, or null when the control is
		/// not bound.
		/// </summary>
		private ListViewItem.ListViewSubItem GetBoundedControlSubitem(Control instance)
		{
			if (boundedControls == null)
			{
				return null;
			}
			IDictionaryEnumerator enumerator = boundedControls.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				EmbeddedControl embeddedControl = (EmbeddedControl)enumerator.Value;
				if (embeddedControl.Instance == instance)
				{
					return (ListViewItem.ListViewSubItem)enumerator.Key;
				}
			}
			return null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new global::System.ComponentModel.Container();
		}
	}
}
