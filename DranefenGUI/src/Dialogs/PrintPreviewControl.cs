using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Dranefen.GUI.Dialogs
{
	/// <summary>
	/// The preview area of <see cref="PrintPreviewDialog"/>. ComputePreview prints the document
	/// through a preview controller at once, on the caller's thread, so that the dialog knows
	/// when its pages are being rendered for the preview; the first page is shown fitted into
	/// the control. As with the Windows Forms control, a failure to print (no printer) is shown
	/// in the control instead of the pages.
	/// </summary>
	public class PrintPreviewControl : Control
	{
		private PrintDocument document;
		private PreviewPageInfo[] pageInfo;
		private string printingError;

		public PrintPreviewControl()
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			this.BackColor = SystemColors.AppWorkspace;
		}

		public PrintDocument Document
		{
			get { return this.document; }
			set { this.document = value; }
		}

		/// <summary>
		/// The pages of the last preview; null when there is none.
		/// </summary>
		public PreviewPageInfo[] PageInfo
		{
			get { return this.pageInfo; }
			set
			{
				this.DisposePages();
				this.pageInfo = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Prints the document into preview pages and shows them.
		/// </summary>
		public void ComputePreview()
		{
			PreviewPageInfo[] pages = null;
			this.printingError = null;
			if (this.document != null) {
				PrintController printController = this.document.PrintController;
				PreviewPrintController previewController = new PreviewPrintController();
				this.document.PrintController = previewController;
				try {
					this.document.Print();
					pages = previewController.GetPreviewPageInfo();
				} catch (InvalidPrinterException exception) {
					this.printingError = exception.Message;
				} finally {
					this.document.PrintController = printController;
				}
			}
			this.PageInfo = pages;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(this.BackColor);
			if (this.pageInfo == null || this.pageInfo.Length == 0) {
				if (this.printingError != null) {
					TextRenderer.DrawText(e.Graphics, this.printingError, this.Font, this.ClientRectangle, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
				}
				return;
			}
			// The page keeps its paper proportions inside a 10 pixel margin.
			Size paper = this.pageInfo[0].PhysicalSize;
			Rectangle area = Rectangle.Inflate(this.ClientRectangle, -10, -10);
			if (paper.Width <= 0 || paper.Height <= 0 || area.Width <= 0 || area.Height <= 0) {
				return;
			}
			float scale = Math.Min((float)area.Width / paper.Width, (float)area.Height / paper.Height);
			Size size = new Size((int)(paper.Width * scale), (int)(paper.Height * scale));
			Rectangle page = new Rectangle(area.X + (area.Width - size.Width) / 2, area.Y + (area.Height - size.Height) / 2, size.Width, size.Height);
			e.Graphics.FillRectangle(Brushes.White, page);
			e.Graphics.DrawImage(this.pageInfo[0].Image, page);
			e.Graphics.DrawRectangle(Pens.Black, page);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				this.DisposePages();
			}
			base.Dispose(disposing);
		}

		private void DisposePages()
		{
			if (this.pageInfo != null) {
				foreach (PreviewPageInfo page in this.pageInfo) {
					page.Image.Dispose();
				}
			}
		}
	}
}
