/*
 * Shows the skin's loading image and animates it by stepping through its frames on a Windows Forms
 * timer, repainting after each step. The control sizes itself to the image. The timer starts
 * through Start, or through EndInit when StartOnLoad is true. Start, Stop and EndInit do nothing
 * while the control is sited in design mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Dranefen.GUI
{
	public class LoadingControl: Control, ISupportInitialize
	{
		private FrameDimension frameDimension = null;
		private Bitmap image = null;
		private int frameCount = 0, currentFrame = 0, timerInterval = 50;
		private Timer timer = new Timer();
		private bool startOnLoad = true;

		public LoadingControl()
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor
				| ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.AllPaintingInWmPaint
				| ControlStyles.ResizeRedraw, true);
			image = Dranefen.Skin.Skin.Skin_LoadingImage;
			// Frames are counted along the image's first frame dimension, and each tick selects
			// frames along that same dimension.
			frameDimension = new FrameDimension(image.FrameDimensionsList[0]);
			frameCount = image.GetFrameCount(frameDimension);
			timer.Tick += new EventHandler(OnTimerTick);
			timer.Interval = timerInterval;
		}

		[DefaultValue(50)]
		public int TimerInterval
		{
			get { return timerInterval; }
			set
			{
				if (timerInterval != value)
				{
					timerInterval = value;
					timer.Interval = value;
				}
			}
		}

		public void Start()
		{
			if ((base.Site == null) || (!base.Site.DesignMode))
				timer.Start();
		}

		public void Stop()
		{
			if ((base.Site == null) || (!base.Site.DesignMode))
				timer.Stop();
		}

		[DefaultValue(true)]
		public bool StartOnLoad
		{
			get { return startOnLoad; }
			set
			{
				if (startOnLoad != value)
					startOnLoad = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws whichever frame the last tick selected, at the control's origin and at the
			// image's own size.
			e.Graphics.DrawImageUnscaled(image, Point.Empty);
			base.OnPaint(e);
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any requested width and height are replaced by the image's size, so the control
			// always matches the image.
			if (image != null)
				base.SetBoundsCore(x, y, image.Width, image.Height, specified);
			else
				base.SetBoundsCore(x, y, width, height, specified);
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			currentFrame++;
			// Wraps to the first frame after the last; with 4 frames, the index runs 1, 2, 3, 0.
			if (currentFrame > frameCount - 1)
				currentFrame = 0;
			image.SelectActiveFrame(frameDimension, currentFrame);
			base.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				timer.Stop();
				timer.Tick -= new EventHandler(OnTimerTick);
				timer.Dispose();
			}
			base.Dispose(disposing);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
			// EndInit runs after the designer code has set properties such as StartOnLoad, so the
			// animation starts with those settings.
			if (StartOnLoad)
			{
				if ((base.Site == null) || (!base.Site.DesignMode))
					timer.Start();
			}
		}
	}
}
