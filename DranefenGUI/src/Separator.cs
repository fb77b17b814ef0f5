/*
 * Paints a control whose whole client area is one linear gradient from NearColor to FarColor along
 * Angle, repainting whenever any of the three changes.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dranefen.GUI
{
	/// <summary>
	/// Separator with any angle
	/// </summary>
	public sealed class Separator : Control
	{
		public Separator()
		{
			// Opaque skips background erasing, which works only because OnPaint fills the entire
			// client rectangle.
			SetStyle( ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint |
				ControlStyles.OptimizedDoubleBuffer, true );
		}
		
		/// <summary>
		/// Get or set angle
		/// </summary>
		public float Angle
		{
			get{ return _angle;}
			set{ _angle = value;Invalidate();}
		}
		
		float _angle = 0;
		
		/// <summary>
		/// Near color
		/// </summary>
		public Color NearColor
		{
			get{ return _firstColor;}
			set{ _firstColor = value;Invalidate();}
		}
		
		Color _firstColor = Color.White;
		
		public Color FarColor
		{
			get{ return _secondColor;}
			set{ _secondColor = value;Invalidate();}
		}
		
		Color _secondColor = Color.Black;
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// Angle goes to the gradient brush in degrees, so 0 runs near-to-far left to right and
			// 90 runs top to bottom.
			e.Graphics.FillRectangle(new LinearGradientBrush(ClientRectangle, _firstColor, _secondColor, _angle), 
				ClientRectangle );
		}
	}
}
