/*
 * Draws a panel's padding as four colored border strips, one per side, each sized by the matching
 * Padding value and painted after the base panel paints. Each side's color falls back to
 * DefaultBorderColor while its own field is Color.Empty. Every setter and every padding change
 * invalidates the control, so the next paint shows the new values. PaintVerticalBorderFirst
 * decides which pair of strips is filled last and so covers the corner squares.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dranefen.GUI
{
	public sealed class SimplePanel : Panel
	{
		public SimplePanel()
		{
			SetStyle( ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer, true );
		}

		private Color _defBorderColor = Color.Gray;
		/// <summary>
		/// Color.Empty here means unset: the side getters return the default color instead, so
		/// setting a side back to Empty restores the fallback.
		/// </summary>
		private Color _topBorderColor = Color.Empty;
		private Color _bottomBorderColor = Color.Empty;
		private Color _leftBorderColor = Color.Empty;
		private Color _rightBorderColor = Color.Empty;

		/// <summary>
		/// Default border color
		/// </summary>
		[DefaultValue(typeof(Color), "Gray")]
		public Color DefaultBorderColor
		{
			get{ return this._defBorderColor;}
			set{ this._defBorderColor = value; this.Invalidate();}
		}
		
		/// <summary>
		/// Border color for top border
		/// </summary>
		[DefaultValue(typeof(Color), "Empty")]
		public Color TopBorderColor
		{
			get{ return this._topBorderColor == Color.Empty ? this._defBorderColor : this._topBorderColor;}
			set{ this._topBorderColor = value; this.Invalidate();}
		}
		
		/// <summary>
		/// Border color for bottom border
		/// </summary>
		[DefaultValue(typeof(Color), "Empty")]
		public Color BottomBorderColor
		{
			get{ return this._bottomBorderColor == Color.Empty ? this._defBorderColor : this._bottomBorderColor;}
			set{ this._bottomBorderColor = value; this.Invalidate();}
		}
		
		/// <summary>
		/// Border color for left border
		/// </summary>
		[DefaultValue(typeof(Color), "Empty")]
		public Color LeftBorderColor
		{
			get
			{
				return this._leftBorderColor == Color.Empty ?
					this._defBorderColor :
					this._leftBorderColor;
			}
			set
			{
				this._leftBorderColor = value;
				this.Invalidate();
			}
		}
		
		/// <summary>
		/// Border color for right border
		/// </summary>
		[DefaultValue(typeof(Color), "Empty")]
		public Color RightBorderColor
		{
			get
			{
				return this._rightBorderColor == Color.Empty ?
					this._defBorderColor :
					this._rightBorderColor;
			}
			set
			{
				this._rightBorderColor = value;
				this.Invalidate();
			}
		}
	
		bool _paintVerticalBorderFirst = true;
		
		[DefaultValue(true)]
		public bool PaintVerticalBorderFirst
		{
			get{ return _paintVerticalBorderFirst;}
			set{ _paintVerticalBorderFirst = value;Invalidate();}
		}
		
		/// <summary>
		/// Border widths come straight from Padding, so a padding change must trigger a repaint or
		/// the old strips stay on screen.
		/// </summary>
		protected override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);
			this.Invalidate();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int topLeft, topTop, innerWidth;
			topLeft = 0;
			topTop = 0;
			innerWidth = this.ClientRectangle.Width;
			
			Rectangle top, bottom, left, right;
			
			// Strips run the full client width or height and overlap at the corners; for a 100x50
			// client with Padding.Bottom 3 and Padding.Right 4, bottom is (0,47,100,3) and right
			// is (96,0,4,50).
			top = new Rectangle(topLeft, topTop, innerWidth, this.Padding.Top);
			bottom = new Rectangle( topLeft, this.ClientRectangle.Height - this.Padding.Bottom,
				innerWidth, this.Padding.Bottom);
			left = new Rectangle( topLeft, topTop, this.Padding.Left, this.ClientRectangle.Height);
			right = new Rectangle( this.ClientRectangle.Width - this.Padding.Right, topTop,
				this.Padding.Right, this.ClientRectangle.Height);
			
			// When true, top and bottom are filled first and left and right are drawn over them,
			// so the corners take the side colors; when false, the top and bottom colors cover the
			// corners.
			if( this.PaintVerticalBorderFirst )
			{
				
				e.Graphics.FillRectangle(new SolidBrush(TopBorderColor), top);
				e.Graphics.FillRectangle(new SolidBrush(BottomBorderColor), bottom);
				
				e.Graphics.FillRectangle(new SolidBrush(LeftBorderColor), left);
				e.Graphics.FillRectangle(new SolidBrush(RightBorderColor), right);
			}else
			{
				e.Graphics.FillRectangle(new SolidBrush(LeftBorderColor), left);
				e.Graphics.FillRectangle(new SolidBrush(RightBorderColor), right);
				e.Graphics.FillRectangle(new SolidBrush(TopBorderColor), top);
				e.Graphics.FillRectangle(new SolidBrush(BottomBorderColor), bottom);
				
			}
		}
	}
}
