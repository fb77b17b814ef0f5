using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Dranefen.GUI
{
	/// <summary>
	/// Vertical version of Dranefen.GUI.TrackBarBase class.
	/// </summary>
	[ToolboxItem(true)]
	public sealed class VerticalTrackBar : TrackBarBase
	{
		/// <summary>
		/// Creates a new instance of VerticalTrackBar class.
		/// </summary>
		public VerticalTrackBar()
		{
		}
		string defaultPath = @"Skin_Data_VerticalTrackBar";

		/// <summary>
		/// Path to resource folder.
		/// <para>This value is used when the form is unable to determine to which SkinnedControl
		/// its path is to be passed (e.g. when a control is added to the form during runtime).</para>
		/// </summary>
		protected override string DefaultSkinPath
		{
			get
			{
				if (SkinType == SkinType.Inherit && FindForm() is SkinnedForm)
				{
					SkinnedForm sf = (SkinnedForm)FindForm();
					// An empty skin path on the form falls back to this control's own default
					// folder.
					if (!string.IsNullOrEmpty(sf.SkinDesign.VerticalTrackBar.Path))
						return sf.SkinDesign.VerticalTrackBar.Path;
				}
				return this.defaultPath;
			}
		}

		/// <summary>
		/// Path to resource directory.
		/// </summary>
		[DefaultValue(@"Skin_Data_VerticalTrackBar")]
		public override string SkinPath
		{
			get
			{
				return base.SkinPath;
			}
			set
			{
				base.SkinPath = value;
			}
		}

		/// <summary>
		/// Does the actual work of the movement of the vertical track
		/// when the up and down keys are pressed.
		/// </summary>
		protected override void ControlButton_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				// Right/Down increase the value because Minimum is at the top.
				case Keys.Right:
				case Keys.Down:
					Value += 1;
					OnTrackScrolling(this, EventArgs.Empty);
					break;
				case Keys.Left:
				case Keys.Up:
					Value -= 1;
					OnTrackScrolling(this, EventArgs.Empty);
					break;
				case Keys.PageDown:
					Value += LargeChange;
					OnTrackScrolling(this, EventArgs.Empty);
					break;
				case Keys.PageUp:
					Value -= LargeChange;
					OnTrackScrolling(this, EventArgs.Empty);
					break;
			}//switch(e.KeyCode)
		}//ControlButton_KeyDown

		/// <summary>
		/// Does the actual work of the movement of the vertical track (mouse version).
		/// </summary>
		protected override void ControlButton_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_Moving)
			{
				Point TempPosMouse = ((BaseControl)sender).Location;
				// Move by how far the pointer travelled since the press, not to the pointer
				// itself, so the grab point on the button stays put.
				Point TempPos = new Point(TempPosMouse.X, TempPosMouse.Y + e.Y - this.MouseStartPosition.Y);
				// Clamp to the track ends once the pointer leaves the client area above or below.
				// e.Y is relative to the button, so -Location.Y is the control's top edge.
				if (e.Y < -ControlButton.Location.Y)
					TempPos.Y = 0;
				if (e.Y > ClientRectangle.Height - ControlButton.Location.Y)
					TempPos.Y = this.ClientRectangle.Height;

				// Assign only on a real change so a drag within one value step raises no extra
				// updates.
				int v = VtR(TempPos.Y);
				if (v != Value)
					Value = v;
			}//if(m_Moving)
		}//ControlButton_MouseMove

		/// <summary>
		/// Creates a bitmap that contains drawn values.
		/// </summary>
		protected override void CreateRulersBitmap()
		{
			if (ClientRectangle.Width <= 0 || ClientRectangle.Height <= 0)
				return;
			//new Bitmap and Graphics
			RulersBitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
			// The bitmap is still replaced first, so with no ImageList the old rulers are cleared
			// and an empty bitmap is left.
			if (RulersType == RulerTypes.ImageList && ImageList == null)
				return;
			Graphics bmG = Graphics.FromImage(RulersBitmap);
			bmG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

			//horizontal range of the rulers
			Point span = Point.Empty;
			// Rulers fill the space beside the button. For Center, span stays empty and both sides
			// are drawn per item instead.
			switch (ControlButtonPosition)
			{
				case ControlButtonPositions.Near:
					span = new Point(ControlButton.Width, ClientRectangle.Width);
					break;
				case ControlButtonPositions.Far:
					span = new Point(0, ClientRectangle.Width - ControlButton.Width);
					break;
			}

			//count the ruler spacing
			int s = 1;//spacing between lines
			int x_size = 0;
			switch (RulersType)
			{
				case RulerTypes.Lines:
					x_size = LineRulerThickness + 1;
					break;
				case RulerTypes.Values:
					x_size = (int)bmG.MeasureString(string.Format(ValuesFormat, Maximum), Font).Height + 5;
					break;
			}//switch(RulersType)
			// A zero or negative x_size would divide by zero in the spacing formula.
			if (x_size <= 0) x_size = 1;//make sure we don't divide by 0
			if (this.RulersType != RulerTypes.None)
			{
				int max_min = Maximum - Minimum;
				// Pick the smallest step that keeps rows at least x_size pixels apart. Example:
				// range 0..100, height 200, x_size 20 gives 100 / 10 = 10. When the range is
				// smaller than the row count, integer division yields 0, and it is raised to 1.
				s = max_min / (int)Math.Ceiling((float)ClientRectangle.Height / x_size);
				if (s == 0)
					s = 1;
				// Grow the step until it divides the range, so the loop lands exactly on Maximum
				// and the last label is drawn. Example: range 100 with step 7 stops at 10.
				if (s < max_min)
					while (max_min % s != 0)
						s++;
			}

			for (int n = Minimum; n <= Maximum; n += s)
			{
				//y-axis position (for vertical track y-pos is dertermined by drawn values not by n values).
				int y = VR(n) + this.ControlButton.Height / 2;

				switch (this.RulersType)
				{
					case RulerTypes.Lines:
						if (this.ControlButtonPosition == ControlButtonPositions.Center)
						{
							bmG.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness),
								new Point(0, y), new Point(this.ControlButton.Left, y));
							bmG.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness),
								new Point(this.ControlButton.Right, y), new Point(this.ClientRectangle.Width, y));
						}
						else
							bmG.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness),
								new Point(span.X, y), new Point(span.Y, y));
						break;
					case RulerTypes.Values:
					case RulerTypes.CustomValues:
						{
							string temp = this.RulersType == RulerTypes.CustomValues
								? GetCustomValue(n) : string.Format(this.ValuesFormat, n);
							
							// The end labels are clamped to the top and bottom edges so they are
							// not cut off. Inner labels are centred vertically on the tick.
							if (n == this.Minimum)
								y = 0;
							else if (n == this.Maximum)
								y = this.ClientRectangle.Height - (int)bmG.MeasureString(temp, Font).Height;
							else
								y = VR(n) - (int)bmG.MeasureString(temp, Font).Height / 2 + ControlButton.Height / 2;
							
							SolidBrush sb = new SolidBrush(this.RulersColor);
							switch (ControlButtonPosition)
							{
								case ControlButtonPositions.Near:
									Point l = new Point(
										this.ClientRectangle.Width - (int)bmG.MeasureString(temp, Font).Width, y);
									if (this.ShadowEnabled == ExpandedBoolean.True)
										bmG.DrawString(temp, Font, new SolidBrush(
											this.ShadowColor), Point.Add(l, new Size(this.ShadowOffset)));
									bmG.DrawString(temp, this.Font, sb, l);
									break;
								case ControlButtonPositions.Center:
									Point l2 = new Point(0, y);
									Point r = new Point(
										this.ClientRectangle.Width - (int)bmG.MeasureString(temp, Font).Width, y);
									if (this.ShadowEnabled == ExpandedBoolean.True)
									{
										bmG.DrawString(temp, Font, new SolidBrush(this.ShadowColor),
											Point.Add(l2, new Size(this.ShadowOffset)));
										bmG.DrawString(temp, Font, new SolidBrush(this.ShadowColor),
											Point.Add(r, new Size(this.ShadowOffset)));
									}
									bmG.DrawString(temp, Font, sb, l2);
									bmG.DrawString(temp, Font, sb, r);
									break;
								case ControlButtonPositions.Far:
									Point rt = new Point(span.X, y);
									if (this.ShadowEnabled == ExpandedBoolean.True)
										bmG.DrawString(temp, Font,
											new SolidBrush(ShadowColor), Point.Add(rt, new Size(this.ShadowOffset)));
									bmG.DrawString(temp, Font, sb, rt);
									break;
							}//switch(this.ControlButtonPosition)


							break;
						}//case RulerTypes.Values:
					case RulerTypes.ImageList:
						Image img = this.GetImage(n);
						if (img != null)
						{
							if (n == this.Minimum)
								y = 0;
							else if (n == this.Maximum)
								y = this.ClientRectangle.Height - img.Height;
							else
								y = this.VR(n) - img.Height / 2 + ControlButton.Height / 2;
							switch (ControlButtonPosition)
							{
								case ControlButtonPositions.Near:
									Point p = new Point(this.ClientRectangle.Width - img.Width, y);
									bmG.DrawImageUnscaled(img, p);
									break;
								case ControlButtonPositions.Center:
									Point lp = new Point(0, y);
									Point rp = new Point(this.ClientRectangle.Width - img.Width, y);
									bmG.DrawImageUnscaled(img, lp);
									bmG.DrawImageUnscaled(img, rp);
									break;
								case ControlButtonPositions.Far:
									Point ip = new Point(span.X, y);
									bmG.DrawImageUnscaled(img, ip);
									break;
							}//switch(this.ControlButtonPosition)
						}//if(this.GetImage(n)!=null)
						break;
				}//switch(this.RulersType)
			}//for(int n=Minimum;n<=Maximum;n+=s)
			// Restore the hint before disposing; the Graphics is disposed only on the path that
			// reaches here.
			bmG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
			bmG.Dispose();
		}//CreateRulersBitmap

		/// <summary>
		/// Performs the first mouse click on the bar or holds down the mouse button.
		/// </summary>
		/// <param name="mevent">Event passed by the mouse button or mouse action.</param>
		protected override void DoMouseDown(MouseEventArgs mevent)
		{
			// The press below the button moves down, toward Maximum, and above it moves toward
			// Minimum. When the repeating press direction no longer matches the side the pointer
			// is on, the button has passed the pointer, so repetition stops.
			if (mevent.Y > this.Controls[0].Location.Y && Value < Maximum)
			{
				//stop the timer if is not still down
				if (MouseDownDirection == ControlButtonPositions.Near)
					MouseDownTimer.Stop();
				else
				{
					Value += LargeChange;
					OnTrackScrolling(this, EventArgs.Empty);
				}
			}//if(e.Y>this.Controls[0].Location.Y)
			else
			{
				//stop the timer if is not still down
				if (MouseDownDirection == ControlButtonPositions.Far)
					MouseDownTimer.Stop();
				else
				{
					Value -= LargeChange;
					OnTrackScrolling(this, EventArgs.Empty);
				}
			}//else
		}//DoMouseDown

		/// <summary>
		/// Does the actual job of drawing the control.
		/// </summary>
		/// <param name="pevent">Event passed by the OnPaintBackground.</param>
		protected override void DrawControl(PaintEventArgs pevent, ImagesStructure images, float transparency)
		{
			base.DrawControl(pevent, images, transparency);

			Rectangle r = new Rectangle(Point.Empty, TrackCenterBitmap.Size);
			using (TextureBrush tb = new TextureBrush(TrackCenterBitmap, r))
			{
				Rectangle rt = this.ClientRectangle;
				switch (this.ControlButtonPosition)
				{
					case ControlButtonPositions.Near:
						rt = new Rectangle(0, 0, ControlButton.Width, ClientRectangle.Height);
						break;
					case ControlButtonPositions.Center:
						// Clear any earlier transform so the translation is absolute. The
						// transform is reset again after the fill so later painting is not
						// shifted.
						pevent.Graphics.ResetTransform();
						// The track texture is centred horizontally, under a Center-positioned
						// button.
						pevent.Graphics.TranslateTransform((ClientRectangle.Width - TrackCenterBitmap.Width) / 2, 0);
						rt = new Rectangle(0, 0, TrackCenterBitmap.Width,
							ClientRectangle.Height);
						break;
					case ControlButtonPositions.Far:
						pevent.Graphics.ResetTransform();
						pevent.Graphics.TranslateTransform(
							ClientRectangle.Width - TrackCenterBitmap.Width, 0);
						rt = new Rectangle(0, 0, ControlButton.Width, ClientRectangle.Height);
						break;
				}
				pevent.Graphics.FillRectangle(tb, rt);
			}
			pevent.Graphics.ResetTransform();
		}//DrawControl

		/// <summary>
		/// Draw non-client area, such as track's ends.
		/// </summary>
		/// <param name="pevent">Event passed by the OnPaintBackground.</param>
		protected override void DrawControlNonClient(PaintEventArgs pevent,
			ImagesStructure images, float transparency)
		{
			base.DrawControlNonClient(pevent, images, transparency);
			int left = 0;
			switch (ControlButtonPosition)
			{
				case ControlButtonPositions.Near:
					left = images.Left.Width;
					break;
				case ControlButtonPositions.Center:
					// The track end images are placed in the same column as the track texture
					// drawn in DrawControl.
					left = images.Left.Width + (ClientRectangle.Width - TrackNearBitmap.Width) / 2;
					break;
				case ControlButtonPositions.Far:
					left = Width - TrackNearBitmap.Width - images.Right.Width;
					break;
			}
			pevent.Graphics.DrawImageUnscaled(TrackNearBitmap, new Point(left, 0));
			// The far end sits flush above the bottom border image.
			pevent.Graphics.DrawImageUnscaled(TrackFarBitmap, new Point(left, Height - images.Bottom.Height));
		}//DrawControlNonClient

		/// <summary>
		/// Fires when the mouse button is down.
		/// </summary>
		/// <param name="mevent">Event args passed by the control.</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			MouseDownEventArgs = mevent;
			MouseDownTimer.Interval = MouseDownSpeed;
			MouseDownDelayTimer.Interval = MouseDownDelay;
			// The interval is set before Start so the current MouseDownDelay is applied to this
			// press.
			MouseDownDelayTimer.Start();
			// The direction is fixed at the press so that repeated DoMouseDown calls can tell when
			// the button has passed the pointer.
			if (mevent.Y > this.Controls[0].Location.Y)
				this.MouseDownDirection = ControlButtonPositions.Far;
			else
				this.MouseDownDirection = ControlButtonPositions.Near;
			// The first step happens at once; the delay timer then starts repetition at
			// MouseDownSpeed.
			DoMouseDown(mevent);
			base.OnMouseDown(mevent);
		}//OnMouseDown

		/// <summary>
		/// Fires when the mouse button is up.
		/// </summary>
		/// <param name="mevent">Event args passed by the control.</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// Both timers stop, so a release during the initial delay also prevents repetition.
			this.MouseDownDelayTimer.Stop();
			this.MouseDownTimer.Stop();
			base.OnMouseUp(mevent);
		}//OnMouseUp

		/// <summary>
		/// Fires when the mouse is wheeled.
		/// </summary>
		/// <param name="e">Event args passed by the control.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// A positive delta (wheel away from the user) moves the button up, toward Minimum,
			// matching the key mapping.
			if (e.Delta > 0)
				Value -= LargeChange;
			else
				Value += LargeChange;
			OnTrackScrolling(this, EventArgs.Empty);
			base.OnMouseWheel(e);
		}//OnMouseWheel

		/// <summary>
		/// Rearange the control's button position.
		/// </summary>
		protected override void RepositionControlButton()
		{
			int l = 0;
			switch (ControlButtonPosition)
			{
				case ControlButtonPositions.Center:
					l = (ClientRectangle.Width - this.ControlButton.Width) / 2;
					break;
				case ControlButtonPositions.Far:
					l = ClientRectangle.Width - this.ControlButton.Width;
					break;
			}
			// The button is positioned only after it has been added; before that Controls is
			// empty.
			if (this.Controls.Count > 0)
				Controls[0].Location = new Point(l, VR(Value));
		}//RepositionControlButton

    /// <summary>
    /// Transform a value to position.
    /// </summary>
		private int VR( int n )
		{
			// value is the fraction of the range, from 0 to 1. The usable travel leaves out both
			// bounds and the button height, so at Maximum the button's bottom meets the far bound.
			// Example: height 200, bounds 10 and 10, button 20, range 0..100, n=50 gives 10 +
			// 0.5*160 = 90. Maximum == Minimum divides by zero.
			float value = (float)(n - Minimum) / (float)(Maximum - Minimum);
			return this.ControlButtonBounds.Near + (int)(value *
				(this.ClientRectangle.Height - this.ControlButtonBounds.Near - this.ControlButtonBounds.Far - ControlButton.Height));
		}//VR

		/// <summary>
		/// Transform position to value.
		/// </summary>
		private int VtR( int y )
		{
			// This is the inverse of VR. It is rounded to the nearest value and is not clamped
			// here; the Value setter has to handle out-of-range results.
			int v = this.Minimum;
			float l = y - this.ControlButtonBounds.Near;
			return v + (int)Math.Round(
				(l / (float)(this.ClientRectangle.Height - this.ControlButtonBounds.Near -
				this.ControlButtonBounds.Far - ControlButton.Height) * (Maximum - Minimum)));
		}//VtR
	}//VerticalTrackBar
}//Dranefen.GUI
