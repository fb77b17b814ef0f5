/*
 * Picture box that draws a framed, captioned rectangle over the image for each SelectionItem in
 * the attached ControlsList. It tracks the hovered item on mouse move and the selected item on
 * mouse down. Item positions are in image coordinates and are mapped with ImageToScreen for both
 * painting and hit-testing. While the base control is dragging a selection, the selected item's
 * frame follows the live selection bounds and offset. Nothing is drawn or hit-tested unless
 * showSelection is true and a list is attached. Subscribers hear of a selection change only when
 * the selected item actually changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Dranefen.GUI;
using Dranefen.GUI.Controls;
using Dranefen.General;

namespace VisionsAlbumCreator
{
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

		/// <summary>
		/// Backing delegate for the selection-changed event, updated without locks by
		/// AddSelectionChanged and RemoveSelectionChanged.
		/// </summary>
		private EventHandler selectionChanged;

		public SelectionOverlay()
		{
			ResetSelectionOnSameLocation = false;
			DrawSelection = false;
		}

		public SelectionItem GetSelectedItem()
		{
				return selectedItem;
		}

		public void SetSelectedItem(SelectionItem item)
		{
				// Reselecting the current item, or passing null when none is selected, raises no
				// event.
				if (selectedItem != item) {
						selectedItem = item;
						RaiseSelectionChanged(this, EventArgs.Empty);
				}
		}

		public ControlsList GetControls()
		{
				return controls;
		}

		public void SetControls(ControlsList value)
		{
				controls = value;
		}

		public bool GetShowSelection()
		{
				return showSelection;
		}

		public void SetShowSelection(bool value)
		{
				showSelection = value;
				// Repaints at once so frames appear or vanish immediately; the colour setters
				// below do not repaint, so new colours show on the next paint.
				Invalidate();
		}

		public Color GetHoverColor()
		{
			return hoverColor;
		}

		public void SetHoverColor(Color value)
		{
			hoverColor = value;
		}

		public Color GetSelectedColor()
		{
			return selectedColor;
		}

		public void SetSelectedColor(Color value)
		{
			selectedColor = value;
		}

		public Color GetNormalColor()
		{
			return normalColor;
		}

		public void SetNormalColor(Color value)
		{
			normalColor = value;
		}

		public Color GetShadowColor()
		{
			return shadowColor;
		}

		public void SetShadowColor(Color value)
		{
			shadowColor = value;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
				base.OnPaint(e);

				if (!showSelection || controls == null) {
						return;
				}

				foreach (Control control in controls.Controls) {
						if (control is SelectionItem) {
								SelectionItem item = control as SelectionItem;
								Rectangle bounds;

								if (IsSelecting && item == selectedItem) {
										if (IsSelectionMoving || IsSelecting) {
												// During a drag the selected item is framed by the
												// base control's live selection, with each float
												// coordinate truncated to an int.
												System.Drawing.RectangleF liveBounds =
													LastSelection.GetBounds();
												bounds = new Rectangle(
													(int)liveBounds.X, (int)liveBounds.Y,
													(int)liveBounds.Width, (int)liveBounds.Height);
										} else {
												bounds = new Rectangle(item.GetImageLocation(), item.GetImageSize());
										}
								} else {
										bounds = new Rectangle(item.GetImageLocation(), item.GetImageSize());
								}

								Rectangle screenBounds = ImageToScreen(bounds);

								if (item == selectedItem && IsSelectionMoving) {
										// While the selection is being moved, its frame is also
										// shifted by the drag offset, in screen pixels.
										screenBounds.Offset(SelectionOffset);
								}

								// Zero-size items are skipped, so no empty frame or caption is
								// drawn.
								if (screenBounds.Size == Size.Empty) {
										continue;
								}

								Color frameColor =
									normalColor;
								// Selected colour wins over hover, so hovering the selected item
								// keeps it orange by default.
								if (item == hoveredItem && item != selectedItem) {
										frameColor = hoverColor;
								} else if (item == selectedItem) {
										frameColor = selectedColor;
								}

								// Only unselected items get a 2-pixel outline, with its shadow
								// copy one pixel down and right. The selected item is marked by
								// the fill alone.
								if (item != selectedItem) {
										screenBounds.Offset(1, 1);
										e.Graphics.DrawRectangle(new Pen(shadowColor, 2), screenBounds);
										screenBounds.Offset(-1, -1);
										e.Graphics.DrawRectangle(new Pen(frameColor, 2), screenBounds);
								}

								// Translucent fill at alpha 50; items in the normal colour are
								// tinted black rather than white, while hovered and selected ones
								// use their frame colour.
								e.Graphics.FillRectangle(new SolidBrush(
									Color.FromArgb(50,
									frameColor == normalColor ? Color.Black : frameColor)), screenBounds);

								// Shifting by (3,2) and then (-1,-1) places the shadow caption at
								// +3,+2 and the white caption at +2,+1, giving a one-pixel drop
								// shadow.
								screenBounds.Offset(3, 2);

								string caption = string.Format(StringTable.bha(-1677522341),
									item.GetTitle(), item.GetDescription());

								e.Graphics.DrawString(caption, Font,
									new SolidBrush(shadowColor), screenBounds);

								screenBounds.Offset(-1, -1);
								e.Graphics.DrawString(caption, Font,
									new SolidBrush(Color.White), screenBounds);
						}
				}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
				base.OnMouseMove(e);

				if (!showSelection || controls == null) {
						return;
				}

				bool found = false;

				// The first item in Controls order that contains the pointer wins; the overlay
				// repaints only when the hovered item changes.
				foreach (Control control in controls.Controls) {
						if (control is SelectionItem) {
								SelectionItem item = control as SelectionItem;
								Rectangle bounds =
									new Rectangle(item.GetImageLocation(), item.GetImageSize());
								Rectangle screenBounds = ImageToScreen(bounds);
								if (Geometry.IsPointInRectangle(e.Location, screenBounds)) {
										if (item != hoveredItem) {
												hoveredItem = item;
												Invalidate();
										}

										found = true;
										break;
								}
						}
				}

				// Leaving every item clears the hover and repaints once.
				if (!found && hoveredItem != null) {
						hoveredItem = null;
						Invalidate();
				}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{

				// Selection is updated before base.OnMouseDown runs, so the base control's drag
				// handling starts with the clicked item already selected.
				if (showSelection && controls != null) {
						foreach (Control control in controls.Controls) {
								if (control is SelectionItem) {
										SelectionItem item = control as SelectionItem;
										Rectangle bounds =
											new Rectangle(item.GetImageLocation(), item.GetImageSize());
										Rectangle screenBounds = ImageToScreen(bounds);
										if (Geometry.IsPointInRectangle(e.Location, screenBounds)) {
												SetSelectedItem(item);
												Invalidate();
												break;
										}
								}
						}
				}

				base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
				base.OnMouseUp(e);
				// Repaints after the button is released so frames drop the live drag bounds and
				// return to the items' own positions.
				Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hoveredItem = null;
			Invalidate();
		}

		public void AddSelectionChanged(System.EventHandler handler)
		{
				EventHandler current = selectionChanged;
				EventHandler expected;
				// Compare-exchange loop: if another thread replaced the delegate between the read
				// and the write, the loop retries with the new value, so no subscription is lost.
				do {
						expected = current;
						EventHandler combined = (EventHandler)
								System.Delegate.Combine(expected, handler);
						current = System.Threading.Interlocked.CompareExchange(
								ref selectionChanged, combined, expected);
				} while ((object)current != (object)expected);
		}

		public void RemoveSelectionChanged(System.EventHandler handler)
		{
				EventHandler current = selectionChanged;
				EventHandler expected;
				do {
						expected = current;
						EventHandler combined = (EventHandler)
								System.Delegate.Remove(expected, handler);
						current = System.Threading.Interlocked.CompareExchange(
								ref selectionChanged, combined, expected);
				} while ((object)current != (object)expected);
		}

		private void RaiseSelectionChanged(object sender, EventArgs e)
		{
				// Handlers run synchronously on the thread that changed the selection.
				if (selectionChanged != null) {
						selectionChanged(sender, e);
				}
		}
	}
}
