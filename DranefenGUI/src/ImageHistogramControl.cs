/*
 * Displays an image's histogram as a control. Changing the image, channel set or source rectangle
 * recomputes the counts in itemChanged. Rendering options only rebuild the cached bitmap in redraw
 * from the existing counts. Both paths end in Invalidate, and OnPaint stretches the cached bitmap
 * over the client area. Moving the mouse turns the pointer's X position into a bin index and
 * builds a text readout of that bin's counts, painted with a dashed marker while the pointer is
 * inside the control.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Dranefen.General;
using Dranefen.Imaging;

namespace Dranefen.GUI {
	public class ImageHistogramControl : Control {
		Image image;
		/// <summary>
		/// Cached rendering at the control's size; redraw disposes and replaces it, leaving it null
		/// when there is no data.
		/// </summary>
		Bitmap ih;
		bool drawContour = false;
		/// <summary>
		/// Counts from the image; redraw and OnMouseMove skip their work while this is null.
		/// </summary>
		ImageHistogram.ImageHistogramData ihd;
		bool drawInfo = false;
		Point mouseLocation;

		byte alpha = 150;
		ImageHistogram.Channels channel = ImageHistogram.Channels.R | ImageHistogram.Channels.G | ImageHistogram.Channels.B;
		ImageHistogram.NormalizationType normalization = ImageHistogram.NormalizationType.Normalized;
		bool fillHistogram = true;
		Rectangle sourceRectangle = Rectangle.Empty;
		/// <summary>
		/// Readout for the bin under the pointer; cleared when counts are recomputed so a stale
		/// value isn't shown.
		/// </summary>
		string info = String.Empty;
		bool showValues = true;

		public ImageHistogramControl() {
			// ResizeRedraw repaints the whole control on size changes, and double buffering avoids
			// flicker from the repaint on every mouse move.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		[DefaultValue(null)]
		public Image Image {
			get { return image; }
			set {
				if(image != value) {
					image = value;
					itemChanged();
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(150)]
		public byte Alpha {
			get { return alpha; }
			set {
				if(alpha != value) {
					alpha = value;
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(7)] //R|G|B
		public ImageHistogram.Channels Channel {
			get { return channel; }
			set {
				if(channel != value) {
					channel = value;
					itemChanged();
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(3)] //Normalized
		public ImageHistogram.NormalizationType Normalization {
			get { return normalization; }
			set {
				if(normalization != value) {
					normalization = value;
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(true)]
		public bool FillHistogram {
			get { return fillHistogram; }
			set {
				if(fillHistogram != value) {
					fillHistogram = value;
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(false)]
		public bool DrawContour {
			get { return drawContour; }
			set {
				if(drawContour != value) {
					drawContour = value;
					UpdateHistogram();
				}
			}
		}

		[DefaultValue(typeof(Rectangle), "0,0,0,0")]
		public Rectangle SourceRectangle {
			get { return sourceRectangle; }
			set {
				if(sourceRectangle != value) {
					sourceRectangle = value;
					itemChanged();
					UpdateHistogram();
				}
			}
		}

		[Browsable(false)]
		public Bitmap Histogram {
			get { return ih; }
		}

		protected override Size DefaultSize {
			get { return new Size(256, 100); }
		}

		[DefaultValue(true)]
		public bool ShowValues {
			get { return showValues; }
			set {
				if(showValues != value) {
					showValues = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Recomputes counts limited to sourceRectangle and the chosen channels; redraw must follow
		/// for the change to appear.
		/// </summary>
		void itemChanged() {
			ihd = ImageHistogram.GetImageHistogramData(image as Bitmap, sourceRectangle, Channel);
			info = String.Empty;
		}

		void redraw() {
			// Each redraw allocates a new bitmap, so the previous one is disposed first.
			Memory.DisposeObject(ih);
			ih = null;
			if(ihd != null) ih = ImageHistogram.FromHistogramData(ihd, Size, alpha, channel, normalization, fillHistogram, drawContour);
		}

		protected override void OnPaint(PaintEventArgs e) {
			if(ih != null) {
				//Drawing Histogram
				e.Graphics.DrawImage(ih, ClientRectangle);
				if(drawInfo && showValues) {
					// Drawn twice, white one pixel down-right and then dark gray, giving a shadow
					// that keeps the text readable over the histogram.
					e.Graphics.DrawString(info, Font, Brushes.White, new Point(1, 1));
					e.Graphics.DrawString(info, Font, new SolidBrush(Color.FromArgb(50, 50, 50)), Point.Empty);
					Pen p = new Pen(Color.DimGray, 1f); p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					e.Graphics.DrawLine(p, new Point(mouseLocation.X, 0), new Point(mouseLocation.X, Height));
					p.Dispose();
				}
			}
			base.OnPaint(e);
		}

		protected override void OnResize(EventArgs e) {
			// The bitmap is rendered at the control's size, so it is rebuilt whenever the size
			// changes.
			redraw();
			base.OnResize(e);
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			mouseLocation = e.Location;
			if(ihd != null) {
				if(showValues) {
					// Scales pointer X to one of 256 bins, e.g. Width 512 and X 100 give bin 50;
					// outside 0–255 the previous readout is kept.
					int p = (int)(e.X*(256f/Width));
					string rgb = "RGB";
					if(p >= 0 && p <= 255) {
						info = String.Format("{0}: {1}", p, rgb);
						if(ihd.IncludeRedChannel) info += String.Format(" R:{0}", ihd.RedCounts[p]);
						if(ihd.IncludeGreenChannel) info += String.Format(" G:{0}", ihd.GreenCounts[p]);
						if(ihd.IncludeBlueChannel) info += String.Format(" B:{0}", ihd.BlueCounts[p]);
						if(ihd.IncludeRGBChannel) info += String.Format(" N:{0}", ihd.RGBCounts[p]);
					}
				}
			}
			Invalidate();
			base.OnMouseMove(e);
		}

		protected override void OnMouseEnter(EventArgs e) {
			drawInfo = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e) {
			drawInfo = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		//Public
		public void UpdateHistogram() {
			UpdateHistogram(false);
		}

		/// <summary>
		/// Passing true also recomputes the counts, for when the pixels changed without the Image
		/// property being reassigned.
		/// </summary>
		public void UpdateHistogram(bool resetData) {
			if(resetData) itemChanged();
			redraw();
			Invalidate();
		}
	}
}
