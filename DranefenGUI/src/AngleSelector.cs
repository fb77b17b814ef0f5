using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.Skin;

namespace Dranefen.GUI {
	/// <summary>
	/// Allow the user to select an angle.
	/// </summary>
	[DefaultEvent("AngleChanged"), DefaultProperty("Angle")]
	public sealed class AngleSelector : Control {
		private int angle;
		private bool mouseDown;
		private int skinButtonX;
		private int skinButtonY;

		private float buttonDistance = 0.65f;
		/// <summary>
		/// The distance of the button from the center of the component. in % (0..1).
		/// </summary>
		[DefaultValue(0.65f)]
		public float ButtonDistance {
			get { return buttonDistance; }
			set {
				if (value > 0 && value <= 1) {
					buttonDistance = value;
					Invalidate();
				}
			}
		}

		private int angleSteps = 1;
		/// <summary>
		/// The number of angle steps on the angle.
		/// </summary>
		[DefaultValue(1)]
		public int AngleSteps {
			get { return angleSteps; }
			set {
				if (value > 0 && value <= 180) {
					angleSteps = value;
				}
			}
		}

		/// <summary>
		/// The currently selected angle in degrees.
		/// </summary>
		[DefaultValue(0)]
		public int Angle {
			get { return angle; }
			set {
				// Out-of-range values are ignored, and AngleChanged fires only on a real change.
				if (value >= 0 && value <= 359 && value != angle) {
					angle = value;
					OnAngleChanged(this, EventArgs.Empty);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Create a new AngleSelector.
		/// </summary>
		public AngleSelector() {
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		/// <summary>
		/// Mouse down - begin
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);
			CalculateAngle(e.Location);
			mouseDown = true;
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			if(mouseDown) {
				CalculateAngle(e.Location);
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// Mouse up - end
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			CalculateAngle(e.Location);
			base.OnMouseUp(e);
			mouseDown = false;
		}

		/// <summary>
		/// Paint the image.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);
			e.Graphics.DrawImage(Skin.Skin.Skin_AngleSelector_Base, ClientRectangle);
		}

		/// <summary>
		/// Paint the button.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
			int morph = (int)((Width / 2f) * ButtonDistance);
			// Skin images are scaled by Width/128, the same factor UpdateSkin uses, so a 64 px
			// control draws the button at half size.
			float	w = Width / 128f;

			// Sine for x and cosine for y put 0 degrees at the top and run clockwise, matching
			// CalculateAngle.
			int x = (int)(Math.Sin((angle / 180f) * Math.PI) * morph);
			int y = (int)(Math.Cos((angle / 180f) * Math.PI) * morph);
			if (angle < 90) {
				x = skinButtonX + x;
				y = skinButtonY - y;
			} else if (angle < 180) {
				x = skinButtonX + x;
				y = skinButtonY - y;
			} else if (angle < 270) {
				x = skinButtonX + x;
				y = skinButtonY - y;
			} else {
				x = skinButtonX + x;
				y = skinButtonY - y;
			}

			e.Graphics.DrawImage(Skin.Skin.Skin_AngleSelector_Button, new Rectangle(x, y, (int)(Skin.Skin.Skin_AngleSelector_Button.Width * w), (int)(Skin.Skin.Skin_AngleSelector_Button.Height * w)));

			base.OnPaint(e);
		}

		/// <summary>
		/// Calculate and set the angle.
		/// </summary>
		private void CalculateAngle(Point point) {
			float oppo;
			float tri1 = Height / 2f;
			float tri2;
			tri2 = point.X - Width / 2f;
			oppo = Height / 2f - point.Y;

			// Since Math.Sqrt(tri1 * tri1) equals tri1, this is acos(oppo / distance from centre),
			// the angle from straight up in 0..180. A point level with the centre on the right
			// gives 90.
			double a = Math.Acos(tri1 * oppo / ((Math.Sqrt(tri1 * tri1) * Math.Sqrt((tri2 * tri2) + (oppo * oppo)))));
			int i = (int)((a * 180) / Math.PI);

			// Points in the left half mirror to 180..360, so angles run clockwise from the top. A
			// point straight left gives 270.
			if (point.X < Width / 2) // Linke Kreishlfte
				i = 360 - i;

			// Skalieren
			int scaled = ((i + (angleSteps / 2)) / angleSteps) * angleSteps;
			Angle = scaled >= 360 ? 0 : scaled;
		}

		/// <summary>
		/// Occurs when the <see cref="Angle"/> property is changed.
		/// </summary>
		public event EventHandler AngleChanged;

		/// <summary>
		/// Occurs when the <see cref="Angle"/> property is changed.
		/// </summary>
		/// <param name="sender">The sender</param>
		/// <param name="eventargs">Event Arguments.</param>
		private void OnAngleChanged(object sender, EventArgs eventargs) {
			if (AngleChanged != null) {
				AngleChanged(sender, eventargs);
			}
		}

		/// <summary>
		/// Sets the new skin
		/// </summary>
		private void UpdateSkin() {
			float w = Width / 128f;
			skinButtonX = (int)(Width / 2 - (Skin.Skin.Skin_AngleSelector_Button.Width * w) / 2f);
			skinButtonY = (int)(Height / 2 - (Skin.Skin.Skin_AngleSelector_Button.Height * w) / 2f);
		}

		/// <summary>
		/// OnSizeChanged
		/// </summary>
		protected override void OnSizeChanged(EventArgs e) {
			if (Width != Height) {
				// Keeps the dial square. Setting Width raises this handler again.
				Width = Height;
			}
			base.OnSizeChanged(e);
			// Runs after the resize so the button offsets use the final size.
			UpdateSkin();
		}
	}
}
