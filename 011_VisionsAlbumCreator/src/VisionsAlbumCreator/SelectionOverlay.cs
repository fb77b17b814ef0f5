using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;
using Dranefen.GUI.Controls;
using Dranefen.General;

namespace VisionsAlbumCreator
{
	/// <summary>
	/// Paints a frame and a label over the image for each SelectionItem in the assigned controls,
	/// and tracks the hovered and selected item.
	/// </summary>
	internal sealed class SelectionOverlay :
		AdvancedPictureBox
	{

		private ControlsList controls;

		private SelectionItem selectedItem;

		private SelectionItem hoveredItem;

		private bool showSelection;

		private Color hoverColor = Color.Yellow;

		private Color selectedColor = Color.Orange;

		private Color normalColor = Color.White;

		private Color shadowColor = Color.FromArgb(100, Color.Black);

		private EventHandler selectionChanged;

		public SelectionOverlay()
		{
			ResetSelectionOnSameLocation = false;
			// The base selection drawing is turned off; OnPaint draws the item frames itself.
			DrawSelection = false;
		}

		public SelectionItem GetSelectedItem()
		{
				return selectedItem;
		}

		public void SetSelectedItem(SelectionItem h)
		{
				// SelectionChanged is raised only on a real change; setting the same item again is
				// silent.
				if (selectedItem != h) {
						selectedItem = h;
						RaiseSelectionChanged(this, EventArgs.Empty);
				}
		}

		public ControlsList GetControls()
		{
				return controls;
		}

		public void SetControls(ControlsList h)
		{
				controls = h;
		}

		public bool GetShowSelection()
		{
				return showSelection;
		}

		public void SetShowSelection(bool h)
		{
				showSelection = h;
				Invalidate();
		}

		public Color GetHoverColor()
		{
			return hoverColor;
		}

		public void SetHoverColor(Color h)
		{
			hoverColor = h;
		}

		public Color GetSelectedColor()
		{
			return selectedColor;
		}

		public void SetSelectedColor(Color h)
		{
			selectedColor = h;
		}

		public Color GetNormalColor()
		{
			return normalColor;
		}

		public void SetNormalColor(Color h)
		{
			normalColor = h;
		}

		public Color GetShadowColor()
		{
			return shadowColor;
		}

		public void SetShadowColor(Color h)
		{
			shadowColor = h;
		}

		protected override void OnPaint(PaintEventArgs h)
		{
				base.OnPaint(h);

				if (!showSelection || controls == null) {
						return;
				}

				foreach (Control x in controls.Controls) {
						if (x is SelectionItem) {
								SelectionItem y = x as SelectionItem;
								Rectangle by;

								// While the selected item is being dragged, its frame follows the
								// live selection bounds rather than its stored position.
								if (IsSelecting && y == selectedItem) {
										if (IsSelectionMoving || IsSelecting) {
												System.Drawing.RectangleF @as =
													LastSelection.GetBounds();
												by = new Rectangle(
													(int)@as.X, (int)@as.Y,
													(int)@as.Width, (int)@as.Height);
										} else {
												by = new Rectangle(y.GetImageLocation(), y.GetImageSize());
										}
								} else {
										by = new Rectangle(y.GetImageLocation(), y.GetImageSize());
								}

								Rectangle @do = ImageToScreen(by);

								if (y == selectedItem && IsSelectionMoving) {
										@do.Offset(SelectionOffset);
								}

								// Items with an empty screen rectangle get no frame and no label.
								if (@do.Size == Size.Empty) {
										continue;
								}

								// Selected takes priority over hovered, and hovered over normal.
								Color @if =
									normalColor;
								if (y == hoveredItem && y != selectedItem) {
										@if = hoverColor;
								} else if (y == selectedItem) {
										@if = selectedColor;
								}

								// The selected item gets no outline, only the tinted fill.
								if (y != selectedItem) {
										@do.Offset(1, 1);
										h.Graphics.DrawRectangle(new Pen(shadowColor, 2), @do);
										@do.Offset(-1, -1);
										h.Graphics.DrawRectangle(new Pen(@if, 2), @do);
								}

								// The fill is at alpha 50. Normal items are tinted black instead
								// of their white outline colour.
								h.Graphics.FillRectangle(new SolidBrush(
									Color.FromArgb(50,
									@if == normalColor ? Color.Black : @if)), @do);

								// The label is drawn twice, with the shadow one pixel down and
								// right of the white text.
								@do.Offset(3, 2);

								string @in = string.Format(StringTable.bha(-1677522341),
									y.GetTitle(), y.GetDescription());

								h.Graphics.DrawString(@in, Font,
									new SolidBrush(shadowColor), @do);

								@do.Offset(-1, -1);
								h.Graphics.DrawString(@in, Font,
									new SolidBrush(Color.White), @do);
						}
				}
		}

		protected override void OnMouseMove(MouseEventArgs h)
		{
				base.OnMouseMove(h);

				if (!showSelection || controls == null) {
						return;
				}

				bool w = false;

				foreach (Control y in controls.Controls) {
						if (y is SelectionItem) {
								SelectionItem @as = y as SelectionItem;
								Rectangle by =
									new Rectangle(@as.GetImageLocation(), @as.GetImageSize());
								Rectangle @do = ImageToScreen(by);
								// The first item under the cursor wins. A repaint happens only
								// when the hovered item changes.
								if (Geometry.IsPointInRectangle(h.Location, @do)) {
										if (@as != hoveredItem) {
												hoveredItem = @as;
												Invalidate();
										}

										w = true;
										break;
								}
						}
				}

				if (!w && hoveredItem != null) {
						hoveredItem = null;
						Invalidate();
				}
		}

		protected override void OnMouseDown(MouseEventArgs h)
		{

				// The selection is updated before the base handler runs, so the base sees the new
				// item.
				if (showSelection && controls != null) {
						foreach (Control w in controls.Controls) {
								if (w is SelectionItem) {
										SelectionItem x = w as SelectionItem;
										Rectangle y =
											new Rectangle(x.GetImageLocation(), x.GetImageSize());
										Rectangle @as = ImageToScreen(y);
										if (Geometry.IsPointInRectangle(h.Location, @as)) {
												SetSelectedItem(x);
												Invalidate();
												break;
										}
								}
						}
				}

				base.OnMouseDown(h);
		}

		protected override void OnMouseUp(MouseEventArgs h)
		{
				base.OnMouseUp(h);
				Invalidate();
		}

		protected override void OnMouseLeave(EventArgs h)
		{
			base.OnMouseLeave(h);
			hoveredItem = null;
			Invalidate();
		}

		public void AddSelectionChanged(System.EventHandler h)
		{
				EventHandler w = selectionChanged;
				EventHandler x;
				// Lock-free add: if another thread swapped the delegate meanwhile, the loop
				// retries with the newer value.
				do {
						x = w;
						EventHandler y = (EventHandler)
								System.Delegate.Combine(x, h);
						w = System.Threading.Interlocked.CompareExchange(
								ref selectionChanged, y, x);
				} while ((object)w != (object)x);
		}

		public void RemoveSelectionChanged(System.EventHandler h)
		{
				EventHandler w = selectionChanged;
				EventHandler x;
				do {
						x = w;
						EventHandler y = (EventHandler)
								System.Delegate.Remove(x, h);
						w = System.Threading.Interlocked.CompareExchange(
								ref selectionChanged, y, x);
				} while ((object)w != (object)x);
		}

		private void RaiseSelectionChanged(object h, EventArgs w)
		{
				if (selectionChanged != null) {
						selectionChanged(h, w);
				}
		}
	}
}
