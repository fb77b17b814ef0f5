using System.Drawing;

namespace Dranefen.Imaging
{
	/// <summary>
	/// Maps points of a quadrilateral (corners clockwise from the top left) back to a rectangle:
	/// the rectangle is stretched onto the quad bilinearly, and TransformPoint inverts that.
	/// </summary>
	public class QuadTransform
	{
		private RectangleF rect;
		private PointF a, e, f, g;

		public QuadTransform(Rectangle rect, PointF[] quad)
		{
			this.rect = rect;
			this.a = quad[0];
			this.e = new PointF(quad[1].X - quad[0].X, quad[1].Y - quad[0].Y);
			this.f = new PointF(quad[3].X - quad[0].X, quad[3].Y - quad[0].Y);
			this.g = new PointF(quad[0].X - quad[1].X + quad[2].X - quad[3].X, quad[0].Y - quad[1].Y + quad[2].Y - quad[3].Y);
		}

		/// <summary>
		/// Gives the rectangle position that lands on (x, y) of the quad; points outside the quad
		/// give positions outside the rectangle.
		/// </summary>
		public void TransformPoint(int x, int y, ref float xPos, ref float yPos)
		{
			double u = 0.5, v = 0.5;
			for(int i = 0; i < 8; i++)
			{
				double px = a.X + u * e.X + v * f.X + u * v * g.X - x;
				double py = a.Y + u * e.Y + v * f.Y + u * v * g.Y - y;
				double dxu = e.X + v * g.X, dyu = e.Y + v * g.Y;
				double dxv = f.X + u * g.X, dyv = f.Y + u * g.Y;
				double det = dxu * dyv - dxv * dyu;
				if(det == 0)
					break;
				u -= (px * dyv - py * dxv) / det;
				v -= (py * dxu - px * dyu) / det;
			}
			xPos = (float)(rect.X + u * rect.Width);
			yPos = (float)(rect.Y + v * rect.Height);
		}
	}
}
