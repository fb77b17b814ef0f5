/*
 * Paints a background image unscaled at the left, then stretches it to the right edge by tiling a
 * one-pixel strip copied from the image's last column. Height follows the image, and the back
 * color comes from the skin design when hosted on a SkinnedForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dranefen.GUI {
	public sealed class BackgroundPanel : Panel {
		private Bitmap backgroundStretcher;

		public override Color BackColor {
			get {
				Form f = FindForm();
				if (f != null && f is SkinnedForm) {
					// The skin's color overrides any stored BackColor while hosted this way.
					return ((SkinnedForm)f).SkinDesign.BasicBaseColor;
				}
				return base.BackColor;
			}
			set {
				base.BackColor = value;
			}
		}
		public override Image BackgroundImage {
			get {
				return base.BackgroundImage;
			}

			set {
				base.BackgroundImage = value;
				if(value != null) {
					// For a 200x40 image this copies column 199 into a 1x40 strip.
					backgroundStretcher = new Bitmap(1, BackgroundImage.Height);
					using(Graphics g = Graphics.FromImage(backgroundStretcher)) {
						g.DrawImage(BackgroundImage, new Rectangle(0, 0, 1, BackgroundImage.Height), new Rectangle(BackgroundImage.Width - 1, 0, 1, BackgroundImage.Height), GraphicsUnit.Pixel);
					}
					OnResize(EventArgs.Empty);
				} else {
					backgroundStretcher = null;
				}
			}

		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);
			if(this.BackgroundImage != null) {
				e.Graphics.DrawImageUnscaled(BackgroundImage, new Point(0,0));
				using(TextureBrush texture = new TextureBrush(backgroundStretcher)) {
					// A 500-wide panel with a 200-wide image gets 300 tiled pixels here.
					e.Graphics.FillRectangle(texture, new Rectangle(BackgroundImage.Width, 0, Width - BackgroundImage.Width, BackgroundImage.Height));
				}
			}
		}
		protected override void OnResize(EventArgs eventargs) {
			if(this.BackgroundImage != null) {
				if(this.Size.Height != BackgroundImage.Size.Height) {
					// Setting Height re-enters OnResize, but the heights then match, so it stops.
					this.Height = BackgroundImage.Size.Height;
				}
			}

			base.OnResize(eventargs);
		}

		protected override void Dispose(bool disposing) {
			if(disposing && backgroundStretcher != null) {
				backgroundStretcher.Dispose();
}
			base.Dispose(disposing);
		}
	}
}
