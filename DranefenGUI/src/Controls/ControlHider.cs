using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI.Controls
{
	/// <summary>
	/// A button that shows and hides another control. Its image points the other way while the
	/// control is hidden.
	/// </summary>
	public class ControlHider : Button
	{
		/// <summary>
		/// The directions the control hides towards.
		/// </summary>
		public enum HideDirectionTypes
		{
			Up,
			Down,
			Left,
			Right
		}

		private Control control;
		private HideDirectionTypes hideDirection = HideDirectionTypes.Up;

		/// <summary>
		/// Gets or sets the control that is shown and hidden.
		/// </summary>
		public Control Control
		{
			get { return control; }
			set
			{
				if (control != null)
					control.VisibleChanged -= ControlVisibleChanged;
				control = value;
				if (control != null)
					control.VisibleChanged += ControlVisibleChanged;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the direction the control hides towards.
		/// </summary>
		[DefaultValue(HideDirectionTypes.Up)]
		public HideDirectionTypes HideDirection
		{
			get { return hideDirection; }
			set
			{
				hideDirection = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets how text that doesn't fit is cut.
		/// </summary>
		public StringTrimming TextTrimming
		{
			get { return TextFormat.Trimming; }
			set
			{
				TextFormat.Trimming = value;
				Invalidate();
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (!IsMouseDown && control != null)
				control.Visible = !control.Visible;
			base.OnClick(e);
		}

		protected override void DrawImage(PaintEventArgs pevent, Point imageOffset)
		{
			if (control == null || control.Visible || Image == null)
			{
				base.DrawImage(pevent, imageOffset);
				return;
			}
			// While the control is hidden the image is mirrored on the hiding axis.
			System.Drawing.Drawing2D.GraphicsState state = pevent.Graphics.Save();
			if (hideDirection == HideDirectionTypes.Up || hideDirection == HideDirectionTypes.Down)
			{
				pevent.Graphics.TranslateTransform(0, ClientSize.Height);
				pevent.Graphics.ScaleTransform(1, -1);
			}
			else
			{
				pevent.Graphics.TranslateTransform(ClientSize.Width, 0);
				pevent.Graphics.ScaleTransform(-1, 1);
			}
			base.DrawImage(pevent, imageOffset);
			pevent.Graphics.Restore(state);
		}

		private void ControlVisibleChanged(object sender, EventArgs e)
		{
			Invalidate();
		}
	}
}
