/*
 * Draws and drives a horizontal skinned track bar whose movable button's left edge is mapped
 * linearly to Value by PosFromVal and back by ValFromPos. RepositionControlButton places the
 * button from Value, while keyboard, wheel, click and drag handlers change Value, most of them
 * also raising OnTrackScrolling. CreateRulersBitmap paints tick lines, labels or images into
 * RulersBitmap at those same mapped positions. DrawControl tiles the track centre across the
 * client area and DrawControlNonClient adds the end caps, each placed vertically by
 * ControlButtonPosition. Press-and-hold paging relies on OnMouseDown recording a direction and
 * starting timers, DoMouseDown performing each step, and OnMouseUp stopping the timers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dranefen.GUI
{
	/// <summary>
	///     Professional Horizontal Track Bar with Special skin support.
	/// </summary>
	[ToolboxItem(true)]
	public sealed class HorizontalTrackBar : TrackBarBase
	{       
        /// <summary>
        /// Fallback skin path that DefaultSkinPath returns when no inherited form path applies; it
        /// matches the DefaultValue on SkinPath.
        /// </summary>
        private String m_SkinPath = "Skin_Data_HorizontalTrackBar";

		/// <summary>
		///     Default Constructor
		/// </summary>
		public HorizontalTrackBar()
		{
		}

		protected override string DefaultSkinPath
		{
			get
			{
				// The form's horizontal track bar path is used only when SkinType is Inherit, the
				// control sits on a SkinnedForm and that path is non-empty; otherwise the local
				// fallback is used.
				if ((this.SkinType == SkinType.Inherit) && (this.FindForm() is SkinnedForm))
				{
					var form = (SkinnedForm)this.FindForm();
					if (!string.IsNullOrEmpty(form.SkinDesign.HorizontalTrackBar.Path))
					{
						return form.SkinDesign.HorizontalTrackBar.Path;
					}
				}
				return m_SkinPath;
			}
		}

		/// <summary>
		///     Get or Set Skin Path
		/// </summary>
		[DefaultValue("Skin_Data_HorizontalTrackBar")]
		public override string SkinPath
		{
			// Get and set pass straight to the base; the override only attaches the DefaultValue
			// attribute.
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
		///     Create New RulerBitmap according to current values
		/// </summary>
		protected override void CreateRulersBitmap()
		{
			// Step in value units between drawn ticks; it stays 1 when RulersType is None, in
			// which case the loop below still runs but no case in its switch draws anything.
			int nRulerPosFactor = 1;
			int nTick;
			
			// A zero-size client area skips all drawing and leaves RulersBitmap as it was.
			if ((this.ClientRectangle.Width > 0) && (this.ClientRectangle.Height > 0))
			{       
                // Create Bitmap
				this.RulersBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);

				// Check if Image List exists
				if (this.RulersType == RulerTypes.ImageList && this.ImageList == null)
				{
					// With ImageList rulers but no image list, the freshly created bitmap is left
					// blank.
					return;
				}

				Graphics g = Graphics.FromImage(this.RulersBitmap);

				// The finally block disposes the Graphics even if measuring or drawing throws.
				try
				{
					// Ranged Anti-Aliasing
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;

		            // X and Y hold the start and end Y coordinates of tick lines, not a point:
		            // Near spans from below the top-placed button to the bottom, Far spans from
		            // the top to just above the bottom-placed button, and Center keeps (0,0)
		            // because it draws two separate segments around the button.
		            Point pRulerStartEnd = default(Point);

			        // Set Near and Far Tick Position
			        switch (this.ControlButtonPosition)
			        {
				        case ControlButtonPositions.Near:
					        pRulerStartEnd = new Point(this.ControlButton.Height, this.ClientRectangle.Height);
					        break;
				        case ControlButtonPositions.Center:
					        break;
				        case ControlButtonPositions.Far:
					        pRulerStartEnd = new Point(0, this.ClientRectangle.Height - this.ControlButton.Height);
					        break;
			        }

			        // Calculate  the distance between ruler lines (Only for Line or Value Ruler)
			        int nRulerWidth = 1;
			        // Minimum pixel spacing per tick: line thickness plus one gap pixel for lines,
			        // or the width of the formatted Maximum plus 5 pixels for value labels; the
			        // other ruler types keep 1.
			        switch (this.RulersType)
			        {
				        case RulerTypes.Lines:
					        nRulerWidth = LineRulerThickness + 1;
					        break;
				        case RulerTypes.Values:
					        SizeF size = g.MeasureString(string.Format(this.ValuesFormat, this.Maximum), this.Font);
					        nRulerWidth = (int) size.Width + 5;
					        break;
			        }

			        if (nRulerWidth <= 0)
			        {
				        nRulerWidth = 1;
			        }

			        // Calculate Tick Size and Tick Position
			        if (this.RulersType != RulerTypes.None)
			        {
				        int nTotalVal = this.Maximum - this.Minimum;
				        // The step is the range divided by how many ticks fit across the width,
				        // then raised until it divides the range so the last tick lands exactly on
				        // Maximum. Example: range 0..100, width 300 and spacing 10 give 100 /
				        // ceil(30) = 3, and 100 % 3 != 0 pushes it to 4, so ticks are drawn at 0,
				        // 4, ..., 100. A step of 0 (more room than values) becomes 1, and a step
				        // equal to the range skips the loop.
				        nRulerPosFactor = nTotalVal / (int) System.Math.Ceiling(this.ClientRectangle.Width / (float) nRulerWidth);
				        if (nRulerPosFactor != 0)
				        {
					        if (nRulerPosFactor < nTotalVal)
					        {
						        while (((nTotalVal % nRulerPosFactor) != 0))
						        {
							        nRulerPosFactor += 1;
						        }
					        }
				        }
				        else
				        {
					        nRulerPosFactor = 1;
				        }
			        }

			        // Draw Rules
			        for (nTick = this.Minimum; nTick <= this.Maximum; nTick += nRulerPosFactor)
			        {
				        // Get nPos
				        int nRulerPos = this.PosFromVal(nTick) + this.ControlButton.Width / 2;

				        // Prepare Tick
				        switch (this.RulersType)
				        {
					        // nRulerPos is the horizontal centre of the button when Value equals
					        // nTick; Center draws one segment above the button and one below it,
					        // while Near and Far draw the single span from pRulerStartEnd.
					        case RulerTypes.Lines:
						        if (this.ControlButtonPosition == ControlButtonPositions.Center)
						        {
							        g.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness), new Point(nRulerPos, 0), new Point(nRulerPos, this.ControlButton.Top));
							        g.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness), new Point(nRulerPos, this.ControlButton.Bottom), new Point(nRulerPos, this.ClientRectangle.Height));
						        }
						        else
						        {
							        g.DrawLine(new Pen(this.RulersColor, this.LineRulerThickness), new Point(nRulerPos, pRulerStartEnd.X), new Point(nRulerPos, pRulerStartEnd.Y));
						        }
						        break;
					        case RulerTypes.Values:
					        case RulerTypes.CustomValues:
					        {
						        string nTickText;
                                if (this.RulersType == RulerTypes.CustomValues)
						        {
							        nTickText = this.GetCustomValue(nTick);
						        }
						        else
						        {
							        nTickText = string.Format(this.ValuesFormat, nTick);
						        }

						        int nTickTextWidth = (int) g.MeasureString(nTickText, this.Font).Width;
						        int nTickTextHeight = (int) g.MeasureString(nTickText, this.Font).Height;

						        // The Minimum label is left-aligned at 0 and the Maximum label
						        // right-aligned to the client width so both end labels stay inside
						        // the control; every other label is centred on the button centre
						        // for its value.
						        if (nTick == this.Minimum)
						        {
							        nRulerPos = 0;
						        }
						        else if (nTick == this.Maximum)
						        {
							        nRulerPos = this.ClientRectangle.Width - nTickTextWidth;
						        }
						        else
						        {
							        nRulerPos = this.PosFromVal(nTick) - nTickTextWidth / 2 + this.ControlButton.Width / 2;
						        }

						        var colorBrush = new SolidBrush(this.RulersColor);

						        switch (this.ControlButtonPosition)
						        {
							        // Near puts labels along the bottom edge, Center at both top
							        // and bottom, and Far along the top; when shadows are on, each
							        // shadow is drawn first, shifted by ShadowOffset, so the text
							        // is painted over it.
							        case ControlButtonPositions.Near:
								        Point ptRFar = new Point(nRulerPos, this.ClientRectangle.Height - nTickTextHeight);
								        if (this.ShadowEnabled == ExpandedBoolean.True)
								        {
									        g.DrawString(nTickText, this.Font, new SolidBrush(this.ShadowColor), Point.Add(ptRFar, new Size(this.ShadowOffset)));
								        }
								        g.DrawString(nTickText, this.Font, colorBrush, ptRFar);
								        break;
							        case ControlButtonPositions.Center:
								        Point ptRNear = new Point(nRulerPos, 0);
								        Point ptRFar2 = new Point(nRulerPos, this.ClientRectangle.Height - nTickTextHeight);

								        if (this.ShadowEnabled == ExpandedBoolean.True)
								        {
									        g.DrawString(nTickText, this.Font, new SolidBrush(this.ShadowColor), Point.Add(ptRNear, new Size(this.ShadowOffset)));
									        g.DrawString(nTickText, this.Font, new SolidBrush(this.ShadowColor), Point.Add(ptRFar2, new Size(this.ShadowOffset)));
								        }

								        g.DrawString(nTickText, this.Font, colorBrush, ptRNear);
								        g.DrawString(nTickText, this.Font, colorBrush, ptRFar2);
								        break;
							        case ControlButtonPositions.Far:
								        Point ptRnear = new Point(nRulerPos, pRulerStartEnd.X);
								        if (this.ShadowEnabled == ExpandedBoolean.True)
								        {
									        g.DrawString(nTickText, this.Font, new SolidBrush(this.ShadowColor), Point.Add(ptRnear, new Size(this.ShadowOffset)));
								        }
								        g.DrawString(nTickText, this.Font, colorBrush, ptRnear);
								        break;
						        }
						        break;
					        }
					        case RulerTypes.ImageList:
						        // Ticks whose GetImage result is null are skipped; images use the
						        // same end alignment and centring as text labels and are drawn
						        // unscaled at their own size.
						        Image imgRuleTickImage = this.GetImage(nTick);

						        if (imgRuleTickImage != null)
						        {
							        if (nTick == this.Minimum)
							        {
								        nRulerPos = 0;
							        }
							        else if (nTick == this.Maximum)
							        {
								        nRulerPos = this.ClientRectangle.Width - imgRuleTickImage.Width;
							        }
							        else
							        {
								        nRulerPos = this.PosFromVal(nTick) - imgRuleTickImage.Width / 2 + this.ControlButton.Width / 2;
							        }

							        // Image rows follow the same Near/Center/Far edges as the
							        // labels, using the image height instead of the text height.
							        switch (this.ControlButtonPosition)
							        {
								        case ControlButtonPositions.Near:
									        Point ptRFar = new Point(nRulerPos, this.ClientRectangle.Height - imgRuleTickImage.Height);
									        g.DrawImageUnscaled(imgRuleTickImage, ptRFar);
									        break;
								        case ControlButtonPositions.Center:
									        Point ptRNear = new Point(nRulerPos, 0);
									        Point ptRFar2 = new Point(nRulerPos, this.ClientRectangle.Height	- imgRuleTickImage.Height);
									        g.DrawImageUnscaled(imgRuleTickImage, ptRNear);
									        g.DrawImageUnscaled(imgRuleTickImage, ptRFar2);
									        break;
								        case ControlButtonPositions.Far:
									        Point ptRnear = new Point(nRulerPos, pRulerStartEnd.X);
									        g.DrawImageUnscaled(imgRuleTickImage, ptRnear);
									        break;
							        }
						        }
						        break;
				        }
			        }
			        
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                    }
                }
            }
		}

		/// <summary>
		///     Move control button with arrows
		/// </summary>
		/// <param name="sender">object. sender.</param>
		/// <param name="e">KeyEventArgs. e.</param>
		protected override void ControlButton_KeyDown(object sender, KeyEventArgs e)
		{
			// Each key check is independent: Right/Up and Left/Down step by 1, Page Up (Prior) and
			// Page Down (Next) step by LargeChange, and every matched key raises OnTrackScrolling
			// after the change; other keys do nothing.
			if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
			{
				this.Value += 1;
				this.OnTrackScrolling(this, EventArgs.Empty);
			}
			if (e.KeyCode == Keys.Prior)
			{
				this.Value += this.LargeChange;
				this.OnTrackScrolling(this, EventArgs.Empty);
			}
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
			{
				this.Value -= 1;
				this.OnTrackScrolling(this, EventArgs.Empty);
			}
			if (e.KeyCode == Keys.Next)
			{
				this.Value -= this.LargeChange;
				this.OnTrackScrolling(this, EventArgs.Empty);
			}
		}

		/// <summary>
		///     Move control button with the mouse
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event Arguments</param>
		protected override void ControlButton_MouseMove(object sender, MouseEventArgs e)
		{
			// m_Moving gates dragging. e.X is relative to the button, so the new left edge is the
			// button's current X plus how far the pointer has moved since MouseStartPosition; Y is
			// kept.
			if (this.m_Moving)
			{
				var b = (BaseControl) sender;
				Point p = b.Location;
				p = new Point(p.X + e.X - this.MouseStartPosition.X, p.Y);
				// e.X below -button.X means the pointer is left of the track's left edge, so the
				// position becomes 0; past the right edge it becomes the client width. Both values
				// go through ValFromPos as they are.
				if (e.X < -this.ControlButton.Location.X)
				{
					p.X = 0;
				}
				if (e.X > this.ClientRectangle.Width - this.ControlButton.Location.X)
				{
					p.X = this.ClientRectangle.Width;
				}
				// Value is assigned only on a real change, and dragging does not call
				// OnTrackScrolling here.
				int nValue = this.ValFromPos(p.X);
				if (nValue != this.Value)
				{
					this.Value = nValue;
				}
			}
		}

		/// <summary>
		///     Do Mouse Down action
		/// </summary>
		/// <param name="mevent">MouseEventArgs</param>
		protected override void DoMouseDown(MouseEventArgs mevent)
		{
			// Controls[0] is taken as the button: a press right of it pages toward Maximum,
			// anything else pages toward Minimum. When the recorded MouseDownDirection points the
			// other way, the button has passed the pointer (or Maximum was reached), so the repeat
			// timer is stopped instead of stepping.
			if (mevent.X > this.Controls[0].Location.X && this.Value < this.Maximum)
			{
				if (this.MouseDownDirection == ControlButtonPositions.Near)
				{
					this.MouseDownTimer.Stop();
				}
				else
                {
                    this.Value += this.LargeChange;
                    this.OnTrackScrolling(this, EventArgs.Empty);
                }
			}
			else
			{
				if (this.MouseDownDirection == ControlButtonPositions.Far)
				{
					this.MouseDownTimer.Stop();
				}
				else
                {
                    this.Value -= this.LargeChange;
                    this.OnTrackScrolling(this, EventArgs.Empty);
				}
            }
		}

		/// <summary>
		///     Draw the track center
		/// </summary>
		/// <param name="pevent">PaintEventArgs</param>
		/// <param name="images">Structure ImagesStructure</param>
		/// <param name="transparency">transparency</param>
		protected override void DrawControl(PaintEventArgs pevent, ImagesStructure images, float transparency)
		{
			// The base paints first; the track centre band is then tiled over it with a
			// TextureBrush built from the whole TrackCenterBitmap.
			base.DrawControl(pevent, images, transparency);

		    var g = new TextureBrush(this.TrackCenterBitmap, new Rectangle(new Point(), this.TrackCenterBitmap.Size));

		    try
		    {
		        var rectangle = this.ClientRectangle;

		        // The band is the bitmap's height across the full client width: Near keeps it at
		        // the top, Center translates it down by half the spare height, and Far moves it to
		        // the bottom. Example: client height 30 and bitmap height 6 give offsets of 12 and
		        // 24. ResetTransform before translating keeps offsets from stacking.
		        switch (this.ControlButtonPosition)
		        {
		            case ControlButtonPositions.Near:
		                rectangle = new Rectangle(0, 0, this.ClientRectangle.Width, this.TrackCenterBitmap.Height);
		                break;
		            case ControlButtonPositions.Center:
		                pevent.Graphics.ResetTransform();
		                pevent.Graphics.TranslateTransform(0f, (float) ((this.ClientRectangle.Height - this.TrackCenterBitmap.Height)/2));
		                rectangle = new Rectangle(0, 0, this.ClientRectangle.Width, this.TrackCenterBitmap.Height);
		                break;
		            case ControlButtonPositions.Far:
		                pevent.Graphics.ResetTransform();
		                pevent.Graphics.TranslateTransform(0f, (float) (this.ClientRectangle.Height - this.TrackCenterBitmap.Height));
		                rectangle = new Rectangle(0, 0, this.ClientRectangle.Width, this.TrackCenterBitmap.Height);
		                break;
		        }

		        pevent.Graphics.FillRectangle(g, rectangle);
            }
		    finally
		    {
		        g.Dispose();
            }

            // Clearing the translation keeps later painting on this Graphics from being shifted.
            pevent.Graphics.ResetTransform();
		}

		/// <summary>
		///     Draw skin non clent area
		/// </summary>
		/// <param name="pevent">PaintEventArgs</param>
		/// <param name="images">Structure ImagesStructure</param>
		/// <param name="transparency">transparency</param>
		protected override void DrawControlNonClient(PaintEventArgs pevent, ImagesStructure images, float transparency)
		{
			base.DrawControlNonClient(pevent, images, transparency);
			// nYCenter is measured from the control's top edge, including the top skin border
			// image. Near places the end caps just below that border, Center centres them in the
			// client height, and Far places them above the bottom border.
			int nYCenter = 0;
			switch (this.ControlButtonPosition)
			{
				case ControlButtonPositions.Near:
					nYCenter = images.Top.Height;
					break;
				case ControlButtonPositions.Center:
					nYCenter = images.Top.Height + (this.ClientRectangle.Height - this.TrackNearBitmap.Height) / 2;
					break;
				case ControlButtonPositions.Far:
					nYCenter = this.Height - images.Bottom.Height - this.TrackCenterBitmap.Height;
					break;
			}
			// The near cap sits at the left edge; the far cap is placed images.Left.Width pixels
			// in from the right edge.
			pevent.Graphics.DrawImageUnscaled(this.TrackNearBitmap, new Point(0, nYCenter));
			pevent.Graphics.DrawImageUnscaled(this.TrackFarBitmap, new Point(this.Width - images.Left.Width, nYCenter));
		}

		/// <summary>
		///     Set the direction and make the mouse down action
		/// </summary>
		/// <param name="mevent">MouseEventArgs</param>
		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			// The args are stored and both timer intervals refreshed before the delay timer
			// starts. The direction is recorded before DoMouseDown because DoMouseDown compares
			// against it, and one page step happens immediately on press.
			this.MouseDownEventArgs = mevent;
			this.MouseDownTimer.Interval = this.MouseDownSpeed;
			this.MouseDownDelayTimer.Interval = this.MouseDownDelay;
			this.MouseDownDelayTimer.Start();
			if (mevent.X > this.Controls[0].Location.X)
			{
				this.MouseDownDirection = ControlButtonPositions.Far;
			}
			else
			{
				this.MouseDownDirection = ControlButtonPositions.Near;
			}
			this.DoMouseDown(mevent);
			base.OnMouseDown(mevent);
		}

		/// <summary>
		///     Set the direction and make the mouse wheel action
		/// </summary>
		/// <param name="e">MouseEventArgs</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// A positive Delta pages up by LargeChange, while zero or negative pages down;
			// OnTrackScrolling is raised in either case.
			if (e.Delta > 0)
			{
				this.Value = this.Value + this.LargeChange;
			}
			else
			{
				this.Value -= this.LargeChange;
			}
			this.OnTrackScrolling(this, EventArgs.Empty);
			base.OnMouseWheel(e);
		}

		/// <summary>
		///     Stop the timer of Mouse Down
		/// </summary>
		/// <param name="mevent">MouseEventArgs</param>
		protected override void OnMouseUp(MouseEventArgs mevent)
		{
			// Stopping both timers ends press-and-hold paging whether it is still in the initial
			// delay or already repeating.
			this.MouseDownDelayTimer.Stop();
			this.MouseDownTimer.Stop();
			base.OnMouseUp(mevent);
		}

		/// <summary>
		///     Reposition the control button on value changed
		/// </summary>
		protected override void RepositionControlButton()
		{
			// Near leaves Y at 0, Center centres the button vertically (client height 30 and
			// button height 10 give 10), and Far puts it flush with the bottom.
			int nContYPos = 0;
			switch (this.ControlButtonPosition)
			{
				case ControlButtonPositions.Center:
					nContYPos = (this.ClientRectangle.Height - this.ControlButton.Height) / 2;
					break;
				case ControlButtonPositions.Far:
					nContYPos = this.ClientRectangle.Height - this.ControlButton.Height;
					break;
			}

			// The count check covers the time before the button has been added to Controls.
			if (this.Controls.Count > 0)
			{
				this.Controls[0].Location = new Point(this.PosFromVal(this.Value), nContYPos);
			}
		}

		/// <summary>
		///     From Current value get position point
		/// </summary>
		/// <param name="value">integer. value</param>
		/// <returns>Integer</returns>
		private int PosFromVal(int value)
		{
			// The fraction of the range covered by value is scaled over the span the button's left
			// edge can travel: client width minus both bound margins and the button width.
			// Example: range 0..100, width 200, bounds 5 and 5 and a 10-pixel button give a span
			// of 180, so value 50 maps to 5 + 90 = 95. The float product is truncated toward zero.
			float fValFactor = (float) (value - this.Minimum) / (float) (this.Maximum - this.Minimum);

			return this.ControlButtonBounds.Near + (int) (fValFactor * (this.ClientRectangle.Width - this.ControlButtonBounds.Near - this.ControlButtonBounds.Far - this.ControlButton.Width));
		}

		/// <summary>
		///     From position get Value
		/// </summary>
		/// <param name="pos">integer. pos</param>
		/// <returns>Integer</returns>
		private int ValFromPos(int pos)
		{
			// Inverse of PosFromVal, rounding to the nearest value: with the same example,
			// position 95 gives (90 / 180) * 100 = 50.
			return this.Minimum + (int) System.Math.Round((pos - this.ControlButtonBounds.Near) / (float) (this.ClientRectangle.Width - this.ControlButtonBounds.Near - this.ControlButtonBounds.Far - this.ControlButton.Width) * (this.Maximum - this.Minimum));
		}
	}
}
