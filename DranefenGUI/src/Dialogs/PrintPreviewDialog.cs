/*
 * Previews and prints a list of pages, where each page is one frame of an image. The image comes
 * from a file path, from an image held in memory, or on demand from a caller's
 * ImageRequestHandler. The SetImage overloads fill the previews list with one PreviewItem per
 * frame and then reset the options. The PrintDocument's PrintPage handler draws either the single
 * page chosen in the selector, while UpdatePreview sets isPreviewing, or each entry of
 * printSelection in turn during Print. Option and selector changes schedule refreshes through
 * OnIdleCommand instances, and a worker thread builds the checkable thumbnails whose selection
 * feeds the Selection print range.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;

using Dranefen.General;
using Dranefen.Thumbnails;
using System.ComponentModel.Design;
using System.Globalization;

namespace Dranefen.GUI.Dialogs
{
	public sealed class PrintPreviewDialog : SkinnedForm
	{
#region Private fields
		private IContainer components;
		private PrintPreviewControl printPreviewControl;
		private GroupBox gpbPreview;
		private Button btnCancel;
		private Button btnPrint;
		private Button btnPageSettings;
		private PrintDocument printDocument;
		private PageSetupDialog pageSetupDialog;
		private CheckBox chbUsePageMargins;
		private GroupBox gpbOptions;
		private Button btnClearSelection;
		private Button btnSelectAll;
		private PanelsHost pnlHost;
		private HostedPanel pnlPreview;
		private HostedPanel pnlSelection;
		private FlowLayoutPanel flpThumbnails;
		private Button btnShowSelectionPreview;
		private NumericUpDown nudPagesSelector;
		private Label lblSelectionPreviewStatus;
		private Label lblPageSelector;
		private Label lblGetStatus;
		private Panel pnlSelectionPreview;
		private Panel pnlDocumentName;

		/// <summary>
		/// Set by LockUpdates and cleared by LockAndUpdate; while set, BeginUpdatePreview schedules
		/// nothing.
		/// </summary>
		private bool isUpdateLocked;
		/// <summary>
		/// Raised by BeginLocked around programmatic changes so the checkbox and page selector
		/// handlers ignore the events those changes fire.
		/// </summary>
		private bool isInitializingOptions;

		/// <summary>
		/// Created on the first BeginUpdatePreview with previewInterval; its callback runs
		/// UpdatePreview.
		/// </summary>
		private OnIdleCommand idleCommand;
		/// <summary>
		/// Created on the first page selector change with a 200 interval; it leads to OnTimer
		/// through OnIdle.
		/// </summary>
		private OnIdleCommand nudChangedIdleCommand;

		private SizeF adjustedDocumentSize;
		private Rectangle marginBounds;
		private Rectangle pageBounds;

		private Font documentNameFont;

		/// <summary>
		/// Position within printSelection of the next page to print; PrintPage advances it and
		/// resets it to zero after the last page.
		/// </summary>
		private int printedPagesCount;
		/// <summary>
		/// True only inside UpdatePreview, so PrintPage draws just currentSelectedPageIndex instead
		/// of walking printSelection.
		/// </summary>
		private bool isPreviewing;

		/// <summary>
		/// One entry per printable page, meaning one per frame of every loaded image, in load
		/// order.
		/// </summary>
		private List<PreviewItem> previews = new List<PreviewItem>();
		/// <summary>
		/// Zero-based indexes into previews, filled by Print from the chosen print range.
		/// </summary>
		private List<int> printSelection = new List<int>();
		/// <summary>
		/// Zero-based indexes of checked thumbnails; a thumbnail's position in flpThumbnails equals
		/// its preview index because thumbnails are added in order.
		/// </summary>
		private List<int> selectedThumbnails = new List<int>();

		private int previewInterval = 50;
		private string documentName = String.Empty;

		/// <summary>
		/// Zero-based index of the page shown in the preview; it is the page selector's one-based
		/// value minus one.
		/// </summary>
		private int currentSelectedPageIndex;
		/// <summary>
		/// Set while AddThumbnail checks a new thumbnail, so that programmatic check is not
		/// recorded by OnSelectionChanged.
		/// </summary>
		private bool blockThumbnailSelectionEvents;

		private bool isThumbnailsGenerationComplete;
		private bool abortThumbnailsGeneration;
		private Thread thumbnailsGenerationThread;

		/// <summary>
		/// Serializes UpdatePreview calls so isPreviewing stays set for the whole ComputePreview.
		/// </summary>
		private object preview_locker = new object();

		private Size selectionPreviewBoxSize = new Size(128, 128);

		/// <summary>
		/// Maps a path, an Image, or a generated index string to the caller's key; PrintPage looks
		/// keys up here to build ImageRequestEventArgs.
		/// </summary>
		private Dictionary<object, object> imageKeys = new Dictionary<object, object>();
		/// <summary>
		/// True after the path overloads of SetImage; PrintPage and AddThumbnail then load bitmaps
		/// from disk, and PrintPage disposes them after drawing.
		/// </summary>
		private bool useFilePaths;

		private ImageRequestHandler imageRequestHandler;
#endregion

		public PrintPreviewDialog()
		{
			InitializeComponent();
			DocumentNameFont = new Font(FontFamily.GenericSansSerif, 12f);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (null != components) {
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Besides layout, this wires the handlers. PrintPage picks the page index, asks
		/// imageRequestHandler for an image when one is set, and otherwise copies the frame from
		/// the file or in-memory image; if no image results, nothing is drawn. It fits the image
		/// inside the margin or page bounds, keeping its aspect ratio, and centres it. For example,
		/// a 1200x900 image in a 600x800 area has a width ratio of 2, so it is drawn at 600x450
		/// with a vertical offset of 175. If drawing fails, the handler writes an error text
		/// instead.
		/// </summary>
		private void InitializeComponent()
		{
			this.printPreviewControl = new PrintPreviewControl();
			this.printDocument = new PrintDocument();
			this.gpbPreview = new GroupBox();
			this.pnlDocumentName = new Panel();
			this.gpbOptions = new GroupBox();
			this.pnlSelectionPreview = new Panel();
			this.nudPagesSelector = new NumericUpDown();
			this.lblSelectionPreviewStatus = new Label();
			this.chbUsePageMargins = new CheckBox();
			this.btnPrint = new Button();
			this.btnCancel = new Button();
			this.pageSetupDialog = new PageSetupDialog();
			this.btnPageSettings = new Button();
			this.btnClearSelection = new Button();
			this.btnSelectAll = new Button();
			this.pnlHost = new PanelsHost();
			this.pnlPreview = new HostedPanel();
			this.pnlSelection = new HostedPanel();
			this.lblPageSelector = new Label();
			this.flpThumbnails = new FlowLayoutPanel();
			this.lblGetStatus = new Label();
			this.btnShowSelectionPreview = new Button();

			this.ContainerPanel.SuspendLayout();
			this.gpbPreview.SuspendLayout();
			this.pnlDocumentName.SuspendLayout();
			this.gpbOptions.SuspendLayout();
			this.pnlSelectionPreview.SuspendLayout();
			((ISupportInitialize)(this.nudPagesSelector)).BeginInit();
			this.pnlHost.SuspendLayout();
			this.pnlPreview.SuspendLayout();
			this.pnlSelection.SuspendLayout();
			this.SuspendLayout();

			// 
			// ContainerPanel
			// 
			this.ContainerPanel.Controls.Add(this.btnPrint);
			this.ContainerPanel.Controls.Add(this.btnPageSettings);
			this.ContainerPanel.Controls.Add(this.btnCancel);
			this.ContainerPanel.Controls.Add(this.btnShowSelectionPreview);
			this.ContainerPanel.Controls.Add(this.pnlHost);
			this.ContainerPanel.Size = new System.Drawing.Size(478, 492);

			// 
			// printPreviewControl
			// 
			this.printPreviewControl.Dock = DockStyle.Fill;
			this.printPreviewControl.Document = this.printDocument;
			this.printPreviewControl.Location = new System.Drawing.Point(0, 0);
			this.printPreviewControl.Name = "printPreviewControl";
			this.printPreviewControl.PageInfo = null;
			this.printPreviewControl.Size = new System.Drawing.Size(478, 407);
			this.printPreviewControl.TabIndex = 0;
			this.printPreviewControl.Text = "printPreviewControl";

			// 
			// printDocument
			// 
			this.printDocument.DocumentName = "Printing document";
			this.printDocument.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				if (0 == this.previews.Count) {
					return;
				}

				int i = this.isPreviewing
					? this.currentSelectedPageIndex
					: printSelection[printedPagesCount];

				PreviewItem preview = this.previews[i];


				Image image = null;
				Image image2Paint = null;

				ImageRequestEventArgs cbea = null;

				if (this.imageRequestHandler != null)
				{
					object imageKey = null;

					if (preview.GetInMemoryImage() != null) {
						imageKeys.TryGetValue(preview.GetInMemoryImage(), out imageKey);
					}
					else if (!String.IsNullOrEmpty(preview.GetPath())) {
						imageKeys.TryGetValue(preview.GetPath(), out imageKey);
					}

					cbea = new ImageRequestEventArgs(imageKey, preview.GetIndex(), i, isPreviewing);
					this.imageRequestHandler(this, cbea);

					if (cbea.Image != null) {
						image2Paint = cbea.Image;
					}
				}

				if (image2Paint == null)
				{
					if (useFilePaths) {
						image = new Bitmap(preview.GetPath());
					}
					else {
						image = preview.GetInMemoryImage();
					}

					image2Paint = this.GetImageAtFrame(image, preview.GetIndex());
				}

				if (image2Paint == null) {
					return;
				}

				adjustedDocumentSize = new SizeF(image2Paint.PhysicalDimension.Width / (float)image2Paint.HorizontalResolution, image2Paint.PhysicalDimension.Height / (float)image2Paint.VerticalResolution);
				if (!preview.IsAdjusted())
				{
					preview.AjustSize(adjustedDocumentSize, image2Paint.HorizontalResolution, image2Paint.VerticalResolution);
					if (this.isPreviewing) {
						InvokeManager.Generic.InvokeMethod(this, new InvokeHandler(this.UpdatePreviewCheckBox));
					}
				}

				Rectangle rectangle;

				try {
					this.pageBounds = e.PageBounds;
					this.marginBounds = e.MarginBounds;

					rectangle = preview.IsUsingPageMargins()
						? e.MarginBounds : e.PageBounds;

					Size size = Size.Empty;

					float rectangleImageWidthRatio = image2Paint.Width / (float)rectangle.Width;
					float rectangleImageHeightRatio = image2Paint.Height / (float)rectangle.Height;

					if ((rectangle.Width / (float)rectangle.Height) > (image2Paint.Width / (float)image2Paint.Height)) {
						size = new Size((int)Math.Round(image2Paint.Width / rectangleImageHeightRatio),
										(int)Math.Round(image2Paint.Height / rectangleImageHeightRatio));
					}
					else {
						size = new Size((int)Math.Round(image2Paint.Width / rectangleImageWidthRatio),
										(int)Math.Round(image2Paint.Height / rectangleImageWidthRatio));
					}

					int posX = (rectangle.Width - size.Width) / 2;
					int posY = (rectangle.Height - size.Height) / 2;

					// ...and adding page offsets
					Point imageLocation = new Point(posX + rectangle.Left, posY + rectangle.Top);

					// painting the image in one shot
					e.Graphics.DrawImage(image2Paint, new Rectangle(imageLocation, size));

					rectangle = new Rectangle(imageLocation, size);
				}
				catch {
					StringFormat format = new StringFormat();

					format.Alignment = StringAlignment.Center;
					format.LineAlignment = StringAlignment.Center;

					Font font = new Font(FontFamily.GenericSansSerif, 20);

					e.Graphics.DrawString(
						Strings.UnableToPaintImage,
						font,
						new SolidBrush(Color.Black),
						e.PageBounds,
						format
						);

					format.Dispose();
					font.Dispose();
				}

				printedPagesCount++;

				if (this.isPreviewing) {
					e.HasMorePages = false;
				}
				else {
					e.HasMorePages = printedPagesCount <= printSelection.Count - 1;
					if (printedPagesCount > printSelection.Count - 1) {
						printedPagesCount = 0;
					}
				}

				if (this.useFilePaths) {
					Memory.DisposeObject(image);
					if (cbea == null || image2Paint != cbea.Image) {
						Memory.DisposeObject(image2Paint);
					}
				}

				if (this.imageRequestHandler != null && cbea != null && cbea.DisposeOnFinish) {
					Memory.DisposeObject(cbea.Image);
				}
			};

			
			// 
			// gpbPreview
			// 
			this.gpbPreview.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.gpbPreview.Controls.Add(this.printPreviewControl);
			this.gpbPreview.Controls.Add(this.pnlDocumentName);
			this.gpbPreview.Dock = DockStyle.Fill;
			this.gpbPreview.Location = new System.Drawing.Point(0, 0);
			this.gpbPreview.Name = "gpbPreview";
			this.gpbPreview.Size = new System.Drawing.Size(478, 461);
			this.gpbPreview.TabIndex = 2;
			this.gpbPreview.Text = "Preview";

			// 
			// pnlDocumentName
			// 
			this.pnlDocumentName.Controls.Add(this.gpbOptions);
			this.pnlDocumentName.Dock = DockStyle.Bottom;
			this.pnlDocumentName.Location = new System.Drawing.Point(0, 407);
			this.pnlDocumentName.Name = "pnlDocumentName";
			this.pnlDocumentName.Size = new System.Drawing.Size(478, 54);
			this.pnlDocumentName.TabIndex = 1;

			// 
			// gpbOptions
			// 
			this.gpbOptions.CaptionColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.gpbOptions.Controls.Add(this.pnlSelectionPreview);
			this.gpbOptions.Controls.Add(this.chbUsePageMargins);
			this.gpbOptions.Dock = DockStyle.Fill;
			this.gpbOptions.Location = new System.Drawing.Point(0, 0);
			this.gpbOptions.Name = "gpbOptions";
			this.gpbOptions.Size = new System.Drawing.Size(478, 54);
			this.gpbOptions.TabIndex = 1;
			this.gpbOptions.Text = "Options";

			// 
			// pnlSelectionPreview
			// 
			this.pnlSelectionPreview.Controls.Add(this.nudPagesSelector);
			this.pnlSelectionPreview.Controls.Add(this.lblSelectionPreviewStatus);
			this.pnlSelectionPreview.Location = new System.Drawing.Point(364, 17);
			this.pnlSelectionPreview.Name = "pnlSelectionPreview";
			this.pnlSelectionPreview.Size = new System.Drawing.Size(98, 26);
			this.pnlSelectionPreview.TabIndex = 14;

			// 
			// nudPagesSelector
			// 
			this.nudPagesSelector.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.nudPagesSelector.Location = new Point(41, 3);
			this.nudPagesSelector.Minimum = new Decimal(new int[] { 1, 0, 0, 0 });
			this.nudPagesSelector.Name = "nudPagesSelector";
			this.nudPagesSelector.Size = new Size(54, 20);
			this.nudPagesSelector.TabIndex = 0;
			this.nudPagesSelector.Value = new Decimal(new int[] { 1, 0, 0, 0 });
			this.nudPagesSelector.ValueChanged += delegate(object sender, EventArgs e)
			{
				if (this.isInitializingOptions) {
					return;
				}

				if (null == this.nudChangedIdleCommand) {
					this.nudChangedIdleCommand = new OnIdleCommand(200);
					this.nudChangedIdleCommand.Idle += new EventHandler(this.OnIdle);
				}

				this.nudChangedIdleCommand.Touch();
			};

			// 
			// lblSelectionPreviewStatus
			// 
			this.lblSelectionPreviewStatus.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.lblSelectionPreviewStatus.AutoSize = true;
			this.lblSelectionPreviewStatus.Location = new Point(5, 5);
			this.lblSelectionPreviewStatus.Name = "lblSelectionPreviewStatus";
			this.lblSelectionPreviewStatus.Size = new Size(35, 13);
			this.lblSelectionPreviewStatus.TabIndex = 12;
			this.lblSelectionPreviewStatus.Text = "Page";

			// 
			// chbUsePageMargins
			// 
			this.chbUsePageMargins.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.chbUsePageMargins.Checked = true;
			this.chbUsePageMargins.CheckState = CheckState.Checked;
			this.chbUsePageMargins.Location = new Point(7, 22);
			this.chbUsePageMargins.Name = "chbUsePageMargins";
			this.chbUsePageMargins.Pushed = false;
			this.chbUsePageMargins.Size = new Size(110, 17);
			this.chbUsePageMargins.SkinPath = "Item Tools";
			this.chbUsePageMargins.TabIndex = 12;
			this.chbUsePageMargins.Text = "Use page margins";
			this.chbUsePageMargins.TextAlign = ContentAlignment.MiddleLeft;
			this.chbUsePageMargins.ThreeState = false;
			this.chbUsePageMargins.CheckedChanged += delegate(object sender, EventArgs e)
			{
				if (this.isInitializingOptions) {
					return;
				}

				this.GetCurrentSelectedPage().SetUsePageMargins(this.chbUsePageMargins.Checked);
				this.ApplySettings(this.GetCurrentSelectedPage().IsUsingPageMargins());
				this.BeginUpdatePreview();
			};

			// 
			// btnPrint
			// 
			this.btnPrint.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnPrint.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnPrint.Image = null;
			this.btnPrint.Location = new Point(3, 466);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new Size(89, 22);
			this.btnPrint.SkinPath = "Item Tools";
			this.btnPrint.TabIndex = 1;
			this.btnPrint.Text = "Designtime";
			this.btnPrint.TextAlign = ContentAlignment.MiddleCenter;
			this.btnPrint.Click += new EventHandler(this.OnShowPrintDocumentSettings);

			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnCancel.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Image = Skin.Skin.CancelImage;
			this.btnCancel.Location = new Point(308, 466);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(80, 22);
			this.btnCancel.SkinPath = "Item Tools";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.TextAlign = ContentAlignment.MiddleLeft;

			// 
			// pageSetupDialog
			// 
			this.pageSetupDialog.Document = printDocument;

			// 
			// btnPageSettings
			// 
			this.btnPageSettings.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnPageSettings.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnPageSettings.Image = null;
			this.btnPageSettings.Location = new Point(95, 466);
			this.btnPageSettings.Name = "btnPageSettings";
			this.btnPageSettings.Size = new Size(89, 22);
			this.btnPageSettings.SkinPath = "Item Tools";
			this.btnPageSettings.TabIndex = 2;
			this.btnPageSettings.Text = "Pages";
			this.btnPageSettings.TextAlign = ContentAlignment.MiddleCenter;
			this.btnPageSettings.Click += new EventHandler(this.OnChangePanel);

			// 
			// btnClearSelection
			// 
			this.btnClearSelection.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnClearSelection.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnClearSelection.Image = null;
			this.btnClearSelection.Location = new Point(419, 3);
			this.btnClearSelection.Name = "btnClearSelection";
			this.btnClearSelection.Size = new Size(55, 22);
			this.btnClearSelection.SkinPath = "Item Tools";
			this.btnClearSelection.TabIndex = 2;
			this.btnClearSelection.Text = "Clear";
			this.btnClearSelection.TextAlign = ContentAlignment.MiddleCenter;
			this.btnClearSelection.Click += delegate(object sender, EventArgs e)
			{
				this.ClearSelectedPageArray();
				for (int i = 0; i < this.Count; ++i)
				{
					CheckedPictureBox checkedPictureBox = this.flpThumbnails.Controls[i] as CheckedPictureBox;
					checkedPictureBox.Selected = false;
				}
			};

			// 
			// btnSelectAll
			// 
			this.btnSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btnSelectAll.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnSelectAll.Image = null;
			this.btnSelectAll.Location = new Point(362, 3);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new Size(55, 22);
			this.btnSelectAll.SkinPath = "Item Tools";
			this.btnSelectAll.TabIndex = 1;
			this.btnSelectAll.Text = "Select";
			this.btnSelectAll.TextAlign = ContentAlignment.MiddleCenter;
			this.btnSelectAll.Click += delegate(object sender, EventArgs e)
			{
				this.FullFillSelectedPageArray();
				for (int i = 0; i < this.Count; ++i)
				{
					CheckedPictureBox checkedPictureBox = this.flpThumbnails.Controls[i] as CheckedPictureBox;
					checkedPictureBox.Selected = true;
				}
			};

			// 
			// pnlHost
			// 
			this.pnlHost.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
			this.pnlHost.Controls.Add(this.pnlPreview);
			this.pnlHost.Controls.Add(this.pnlSelection);
			this.pnlHost.Location = new Point(0, 0);
			this.pnlHost.Name = "pnlHost";
			this.pnlHost.SelectedIndex = 0;
			this.pnlHost.SelectedPanel = this.pnlPreview;
			this.pnlHost.Size = new Size(478, 461);
			this.pnlHost.TabIndex = 0;

			// 
			// pnlPreview
			// 
			this.pnlPreview.Controls.Add(this.gpbPreview);
			this.pnlPreview.Image = null;
			this.pnlPreview.Location = new Point(0, 0);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Size = new Size(478, 461);
			this.pnlPreview.TabFontColor = Color.Empty;
			this.pnlPreview.Text = "Preview";

			// 
			// pnlSelection
			// 
			this.pnlSelection.Controls.Add(this.lblPageSelector);
			this.pnlSelection.Controls.Add(this.btnSelectAll);
			this.pnlSelection.Controls.Add(this.btnClearSelection);
			this.pnlSelection.Controls.Add(this.flpThumbnails);
			this.pnlSelection.Controls.Add(this.lblGetStatus);
			this.pnlSelection.Image = null;
			this.pnlSelection.Location = new Point(0, 0);
			this.pnlSelection.Name = "pnlSelection";
			this.pnlSelection.Size = new Size(478, 461);
			this.pnlSelection.TabFontColor = Color.Empty;
			this.pnlSelection.Text = "Selection";

			// 
			// lblPageSelector
			// 
			this.lblPageSelector.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			this.lblPageSelector.Location = new Point(3, 8);
			this.lblPageSelector.Name = "lblPageSelector";
			this.lblPageSelector.Size = new Size(353, 13);
			this.lblPageSelector.TabIndex = 3;
			this.lblPageSelector.Text = "Select the pages you want to print using the arrows:";

			// 
			// flpThumbnails
			// 
			this.flpThumbnails.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			this.flpThumbnails.AutoScroll = true;
			this.flpThumbnails.Location = new Point(3, 29);
			this.flpThumbnails.Name = "flpThumbnails";
			this.flpThumbnails.Size = new Size(472, 425);
			this.flpThumbnails.TabIndex = 0;

			// 
			// lblGetStatus
			// 
			this.lblGetStatus.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.lblGetStatus.AutoSize = true;
			this.lblGetStatus.Location = new Point(661, 8);
			this.lblGetStatus.Name = "lblGetStatus";
			this.lblGetStatus.Size = new Size(40, 13);
			this.lblGetStatus.TabIndex = 4;
			this.lblGetStatus.Text = "Ready";

			// 
			// btnShowSelectionPreview
			// 
			this.btnShowSelectionPreview.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnShowSelectionPreview.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.btnShowSelectionPreview.Image = Skin.Skin.OkImage;
			this.btnShowSelectionPreview.Location = new Point(394, 466);
			this.btnShowSelectionPreview.Name = "btnShowSelectionPreview";
			this.btnShowSelectionPreview.Size = new Size(80, 22);
			this.btnShowSelectionPreview.SkinPath = "Item Tools";
			this.btnShowSelectionPreview.TabIndex = 0;
			this.btnShowSelectionPreview.Text = "OK";
			this.btnShowSelectionPreview.TextAlign = ContentAlignment.MiddleLeft;
			this.btnShowSelectionPreview.Click += new EventHandler(this.OnPrint);

			// 
			// PrintPreviewDialog
			// 
			this.AcceptButton = this.btnShowSelectionPreview;
			this.CancelButton = this.btnCancel;
			this.CanSize = false;
			this.ClientSize = new System.Drawing.Size(488, 524);
			this.Name = "PrintPreviewDialog";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Preview";

			ContainerPanel.ResumeLayout(false);
			ContainerPanel.PerformLayout();
			gpbPreview.ResumeLayout(false);
			pnlDocumentName.ResumeLayout(false);
			gpbOptions.ResumeLayout(false);
			gpbOptions.PerformLayout();
			pnlSelectionPreview.ResumeLayout(false);
			pnlSelectionPreview.PerformLayout();
			((ISupportInitialize)(this.nudPagesSelector)).EndInit();
			pnlHost.ResumeLayout(false);
			pnlPreview.ResumeLayout(false);
			pnlSelection.ResumeLayout(false);
			pnlSelection.PerformLayout();

			this.ResumeLayout(false);
		}

		/// <summary>
		/// Setting the name also titles the print job and the window, then schedules a preview
		/// refresh.
		/// </summary>
		[DefaultValue("")]
		public string DocumentName
		{
			get { return documentName; }
			set
			{
				documentName = value;
				printDocument.DocumentName = value;

				if (!String.IsNullOrEmpty(value)) {
					Text = Strings.Preview + value;
				}
				else {
					Text = Strings.Preview;
				}

				BeginUpdatePreview();
			}
		}

		[DefaultValue(true)]
		public bool ShowOptions
		{
			get { return this.gpbOptions.Visible; }
			set { this.gpbOptions.Visible = value; }
		}

		/// <summary>
		/// Bounds as recorded by the most recent PrintPage call; empty until a page has been
		/// rendered.
		/// </summary>
		[Browsable(false)]
		public Rectangle MarginBounds
		{
			get { return this.marginBounds; }
		}

		[Browsable(false)]
		public Rectangle PageBounds
		{
			get { return this.pageBounds; }
		}

		/// <summary>
		/// Changing this also retunes the refresh command if it already exists.
		/// </summary>
		[DefaultValue(50)]
		public int PreviewUpdateInterval
		{
			get { return this.previewInterval; }
			set
			{
				previewInterval = value;
				if (null != this.idleCommand) {
					this.idleCommand.Interval = value;
				}
			}
		}

		public Font DocumentNameFont
		{
			get { return this.documentNameFont; }
			set { this.documentNameFont = value; }
		}

		/// <summary>
		/// Number of pages, that is, the number of frames across all loaded images.
		/// </summary>
		private int Count
		{
			get { return this.previews.Count; }
		}

		[Browsable(false)]
		public Size SelectionPreviewBoxSize
		{
			get { return this.selectionPreviewBoxSize; }
			set { this.selectionPreviewBoxSize = value; }
		}

		#region Accessibility
		public PrinterSettings PrinterSettings
		{
			get { return this.printDocument.PrinterSettings; }
			set { this.printDocument.PrinterSettings = value; }
		}

		/// <summary>
		/// Returns the document's default page settings object itself, so changes made to it affect
		/// later rendering.
		/// </summary>
		public PageSettings PageSettings
		{
			get { return this.printDocument.DefaultPageSettings; }
		}
		#endregion

		#region Private Methods
		private void BeginLocked()
		{
			isInitializingOptions = true;
		}

		private void EndLocked()
		{
			isInitializingOptions = false;
		}

		private void LockUpdates()
		{
			isUpdateLocked = true;
		}

		private void LockAndUpdate()
		{
			LockAndUpdate(true);
		}

		/// <summary>
		/// Despite its name, this clears isUpdateLocked and then, when updatePreview is true,
		/// schedules a refresh.
		/// </summary>
		private void LockAndUpdate(bool updatePreview)
		{
			isUpdateLocked = false;
			if (updatePreview) BeginUpdatePreview();
		}

		private void OnOptionsChanged(object sender, EventArgs e)
		{
			BeginUpdatePreview();
		}

		/// <summary>
		/// Syncs the checkbox to the current page inside BeginLocked/EndLocked, so its
		/// CheckedChanged handler does not write the value back and re-render.
		/// </summary>
		private void UpdatePreviewCheckBox()
		{
			BeginLocked();
			this.chbUsePageMargins.Checked = this.GetCurrentSelectedPage().IsUsingPageMargins();
			EndLocked();
		}

		/// <summary>
		/// Takes a one-based page number, as shown in the print dialog: with 5 pages, 1 through 5
		/// are valid and 0 or 6 are not.
		/// </summary>
		private bool IsValidPage(int page)
		{
			return page >= 1 && page <= Count;
		}

		/// <summary>
		/// Collects copies of frames 0, 1, 2 and so on until GetImageAtFrame returns null past the
		/// last frame.
		/// </summary>
		private List<Image> GetImageAsMultipleFrames(Image image)
		{
			if (image == null) {
				return null;
			}

			List<Image> bitmapPages = new List<Image>();

			int index = 0;

			Image img = GetImageAtFrame(image, index);
			while (img != null)
			{
				bitmapPages.Add(img);
				index++;
				img = GetImageAtFrame(image, index);
			}

			return bitmapPages;
		}

		/// <summary>
		/// Gets the requested frame of the given image
		/// </summary>
		private Bitmap GetImageAtFrame(Image image, int index)
		{
			if (image == null) {
				return null;
			}

			FrameDimension dimension = new FrameDimension(image.FrameDimensionsList[0]);
			int framesCount = image.GetFrameCount(dimension);

			if (index < framesCount)
			{
				image.SelectActiveFrame(dimension, index);
				Bitmap bitmap = new Bitmap(image.Width, image.Height);
				bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
				using (Graphics g = Graphics.FromImage(bitmap)) {
					g.DrawImageUnscaled(image, Point.Empty);
				}
				return bitmap;
			}

			return null;
		}

		/// <summary>
		/// Disposes the image of every thumbnail; it expects each thumbnail to still hold an image.
		/// </summary>
		private void ClearThumbnails()
		{
			foreach (CheckedPictureBox checkedPictureBox in this.flpThumbnails.Controls)
			{
				checkedPictureBox.Image.Dispose();
				checkedPictureBox.Image = null;
			}
		}

		/// <summary>
		/// Clears the abort flag and disables the selection controls, then starts
		/// GenerateThumbnails on a new thread; GenerateThumbnails re-enables the controls when it
		/// finishes.
		/// </summary>
		private void HandleGenerateThumbnailsProgress()
		{
			this.abortThumbnailsGeneration = false;
			this.lblPageSelector.Text = Strings.GeneratingPreviews;
			this.flpThumbnails.Enabled = false;
			this.btnSelectAll.Enabled = false;
			this.btnClearSelection.Enabled = false;
			this.thumbnailsGenerationThread = new Thread(this.GenerateThumbnails);
			this.thumbnailsGenerationThread.Start();
		}

		/// <summary>
		/// Runs on the worker thread and does work only when there is more than one page. Each
		/// thumbnail is built on the UI side through InvokeManager, and progress is reported as
		/// j/Count; for example, 5 of 20 gives 25%. The abort flag is checked before each page.
		/// </summary>
		private void GenerateThumbnails()
		{
			if (this.Count > 1) {
				int j = 0;
				for (int i = 0; i < this.Count; ++i)
				{
					if (this.abortThumbnailsGeneration)
						return;

					CheckedPictureBox cb = new CheckedPictureBox();
					cb.SelectionChanged += new EventHandler(this.OnSelectionChanged);

					InvokeManager.Generic.InvokeMethod(this, new ParameterizedInvokeHandler(this.AddThumbnail), new object[] { cb, j });

					int percentage = (int)(((float)j / (float)this.Count) * 100f);

					InvokeManager.SetText(this.lblPageSelector,
										  Strings.GeneratingPreview + percentage.ToString() + "%");
					j++;
				}

				InvokeManager.SetText(this.lblPageSelector,
									  String.Format(Strings.PreviewsGenerated, j));
				InvokeManager.SetEnabled(this.flpThumbnails, true);
				InvokeManager.SetEnabled(this.btnSelectAll, true);
				InvokeManager.SetEnabled(this.btnClearSelection, true);
			}
		}

		/// <summary>
		/// Receives the control and a zero-based index. It shows the page as the one-based number
		/// i, so the third page is named "3". The box is checked while selection events are
		/// blocked, because FullFillSelectedPageArray has already recorded every page.
		/// </summary>
		private void AddThumbnail(object[] args)
		{
			CheckedPictureBox cb = args[0] as CheckedPictureBox;
			int i = (int)args[1] + 1;

			PreviewItem preview = this.previews[i - 1];

			blockThumbnailSelectionEvents = true;
			cb.Size = this.SelectionPreviewBoxSize;
			cb.WrapMode = ThumbnailFitTypes.Full;

			if (useFilePaths) {
				cb.Image = new Bitmap(ThumbnailsManager.GetThumbnail(preview.GetPath(), this.SelectionPreviewBoxSize, preview.GetIndex()).ThumbnailPath);
			}
			else {
				cb.Image = this.GetImageAtFrame(this.previews[i - 1].GetInMemoryImage(), this.previews[i - 1].GetIndex());
			}

			cb.Selected = true;

			cb.ImageName = i.ToString();
			this.flpThumbnails.Controls.Add(cb);
			blockThumbnailSelectionEvents = false;
		}

		private void ClearThumbnailsPanel()
		{
			this.flpThumbnails.Controls.Clear();
		}

		/// <summary>
		/// Sets the abort flag, then aborts and joins the worker thread, so later code can clear
		/// thumbnails without the worker adding new ones.
		/// </summary>
		private void OnCancelThumbnailGeneration()
		{
			if (null != this.thumbnailsGenerationThread)
			{
				this.abortThumbnailsGeneration = true;
				this.thumbnailsGenerationThread.Abort();
				this.thumbnailsGenerationThread.Join();
			}
		}

		/// <summary>
		/// Throws if previews is empty, because index 0 is then out of range.
		/// </summary>
		private PreviewItem GetCurrentSelectedPage() 
		{
			return this.previews[this.currentSelectedPageIndex];
		}

		private void InitializePrintOptions()
		{
			InitializePrintOptions(true);
		}

		/// <summary>
		/// Throws when previews is empty; the SetImage overloads catch this and clear the list. It
		/// stops any thumbnail work, returns to page 1, and selects every page. Page navigation is
		/// shown only for multi-page input, and it is hidden completely when showSelectionTab is
		/// false. Options are locked during these changes so the handlers do not react to them.
		/// </summary>
		private void InitializePrintOptions(bool showSelectionTab)
		{
			if (this.previews.Count == 0) {
				throw new Exception(Strings.PleaseLoadImagesFirst);
            }

			BeginLocked();

			printedPagesCount = 0;
			this.currentSelectedPageIndex = 0;
			this.isThumbnailsGenerationComplete = false;

			this.OnCancelThumbnailGeneration();
			this.ClearThumbnailsPanel();

			if (showSelectionTab) {
				this.btnPageSettings.Text = Strings.Pages;
				this.btnPageSettings.Visible = this.lblSelectionPreviewStatus.Visible = this.nudPagesSelector.Visible = this.Count > 1;
			}
			else {
				this.btnPageSettings.Visible = false;
			}

			if (this.Count > 1) {
				this.pnlSelectionPreview.Visible = true;
				this.nudPagesSelector.Maximum = this.Count;
				this.nudPagesSelector.Value = new decimal(1);
			}
			else {
				this.pnlSelectionPreview.Visible = false;
			}

			if (this.Count > 1) {
				this.FullFillSelectedPageArray();
			}

			EndLocked();

			this.SuspendLayout();
			this.ResumeLayout(true);
		}

		/// <summary>
		/// Shows an error box and returns false when no pages are loaded; Show and ShowDialog rely
		/// on this to refuse opening.
		/// </summary>
		private bool ValidateImageCount()
		{
			if (0 == previews.Count) {
				MsgBox.Show(
					Strings.NoPreviewsInCollectionOnPrintPreviewDialog,
					Strings.Warning,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error,
					this
					);
				return false;
			}

			return true;
		}
		#endregion

		#region Event Handlers
		private void OnPrint(object sender, EventArgs e)
		{
			Print();
		}

		/// <summary>
		/// Opens page setup in metric units when the current region is metric. Only after OK does
		/// it copy the chosen printer settings and schedule a refresh.
		/// </summary>
		private void OnShowPrintDocumentSettings(object sender, EventArgs e)
		{
			if (System.Globalization.RegionInfo.CurrentRegion.IsMetric) {
				this.pageSetupDialog.EnableMetric = true;
			}
			else {
				this.pageSetupDialog.EnableMetric = false;
			}

			this.pageSetupDialog.Document = printDocument;
			if (DialogResult.OK != pageSetupDialog.ShowDialog()) {
				return;
			}

			printDocument.PrinterSettings = pageSetupDialog.PrinterSettings;
			this.BeginUpdatePreview();
		}

		/// <summary>
		/// Toggles between the preview and selection panels. Thumbnails are generated on the first
		/// switch to selection after each InitializePrintOptions, because the flag is set before
		/// generation starts.
		/// </summary>
		private void OnChangePanel(object sender, EventArgs e)
		{
			if (this.pnlHost.SelectedPanel == this.pnlPreview) {
				this.btnPageSettings.Text = Strings.DesignTime;
				this.pnlHost.SelectedPanel = this.pnlSelection;

				if (!this.isThumbnailsGenerationComplete) {
					this.isThumbnailsGenerationComplete = true;
					this.HandleGenerateThumbnailsProgress();
				}
			}
			else {
				this.btnPageSettings.Text = Strings.Pages;
				this.pnlHost.SelectedPanel = this.pnlPreview;
			}
		}

		private void OnPreviewPanel(object sender, EventArgs e)
		{
			this.pnlHost.SelectedPanel = this.pnlPreview;
		}

		private void OnOK(object sender, EventArgs e)
		{
			if (null == this.previews) {
				return;
			}

			string message = Strings.ApplyThisSettingsToAllImages;
			string title = Strings.Warning;
			MessageBoxButtons buttons = MessageBoxButtons.YesNo;
			MessageBoxIcon icon = MessageBoxIcon.Question;

			if (DialogResultType.Yes == MsgBox.Show(message, title, buttons, icon, this)) {
				this.ApplySettings(this.chbUsePageMargins.Checked);
			}
		}

		/// <summary>
		/// Raised by the page selector's idle command; it runs OnTimer through InvokeManager.
		/// </summary>
		private void OnIdle(object sender, EventArgs e)
		{
			InvokeManager.Generic.InvokeMethod(this, new InvokeHandler(this.OnTimer));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Converts the selector's one-based value to an index. The checkbox is synced only for
		/// pages already adjusted by PrintPage, and then the refresh is scheduled.
		/// </summary>
		private void OnTimer()
		{
			this.currentSelectedPageIndex = (int)this.nudPagesSelector.Value - 1;
			if (this.GetCurrentSelectedPage().IsAdjusted()) {
				this.UpdatePreviewCheckBox();
			}

			this.BeginUpdatePreview();
		}

		private void ClearSelectedPageArray()
		{
			this.selectedThumbnails.Clear();
		}

		private void AddToSelectedPageList(int index)
		{
			if (!this.selectedThumbnails.Contains(index)) {
				this.selectedThumbnails.Add(index);
			}
		}

		private void RemoveFromSelectedPageList(int index)
		{
			if (this.selectedThumbnails.Contains(index)) {
				this.selectedThumbnails.Remove(index);
			}
		}

		/// <summary>
		/// Selects every page: with 3 pages, selectedThumbnails becomes 0, 1, 2.
		/// </summary>
		private void FullFillSelectedPageArray()
		{
			this.selectedThumbnails.Clear();
			for (int i = 0; i <= Count - 1; ++i)
			{
				this.selectedThumbnails.Add(i);
			}
		}

		/// <summary>
		/// Uses the sender's position in flpThumbnails as the page index and adds or removes it
		/// from selectedThumbnails to match the box state.
		/// </summary>
		private void OnSelectionChanged(object sender, EventArgs e)
		{
			if (blockThumbnailSelectionEvents) {
				return;
			}

			int index = this.flpThumbnails.Controls.IndexOf(sender as CheckedPictureBox);
			CheckedPictureBox cb = this.flpThumbnails.Controls[index] as CheckedPictureBox;
			if (cb.Selected) {
				AddToSelectedPageList(index);
			}
			else {
				RemoveFromSelectedPageList(index);
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
		}

		/// <summary>
		/// Forces an immediate render, because BeginUpdatePreview does nothing while the form is
		/// not yet visible.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			this.pnlHost.SelectedPanel = this.pnlPreview;

			this.UpdatePreview();
			base.OnShown(e);
		}

		/// <summary>
		/// Stops the worker before disposing thumbnail images, then empties previews; the final
		/// UpdatePreview then renders with no pages, since PrintPage returns early on an empty
		/// list.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			this.OnCancelThumbnailGeneration();
			this.ClearThumbnails();
			this.ClearThumbnailsPanel();

			// Release printing image preview references
			previews.Clear();

			this.UpdatePreview();

			base.OnClosing(e);
		}
		#endregion

		#region Public Methods
		public void SetImage(string path)
		{
			List<string> paths = new List<string>();
			paths.Add(path);
			SetImage(paths);
		}

		public void SetImage(List<string> paths)
		{
			SetImage(paths, null);
		}

		/// <summary>
		/// Missing files are skipped. Each frame of every readable file becomes a PreviewItem that
		/// refers to the path, and the file and image are disposed right after counting frames. Any
		/// load error, or ending up with no pages, clears previews instead of propagating.
		/// </summary>
		public void SetImage(List<string> paths, ImageRequestHandler handler)
		{
			try
			{
				this.useFilePaths = true;

				this.previews.Clear();

				foreach (string path in paths)
				{
					string currentPath = path;

					if (!File.Exists(currentPath))
						continue;

					FileStream fs = null;
					Image img = null;

					try {
						fs = File.OpenRead(currentPath);
						img = Image.FromStream(fs, true, false);
						int framesCount = img.GetFrameCount(new FrameDimension(img.FrameDimensionsList[0]));

						for (int i = 0; i < framesCount; i++) {
							this.previews.Add(new PreviewItem(currentPath, i));
						}
					}
					catch {
						throw;
					}
					finally {
						Memory.DisposeObject(fs);
						Memory.DisposeObject(img);
					}
				}

				this.imageRequestHandler = handler;

				// Set up...
				this.InitializePrintOptions();
			}
			catch {
				this.ClearPreviewsArray();
			}
		}

		/// <summary>
		/// Stores the reverse map, path to caller key, so PrintPage can pass the caller's key to
		/// the handler; a duplicate path makes Dictionary.Add throw here.
		/// </summary>
		public void SetImage(Dictionary<object, string> thumbnailsPaths, ImageRequestHandler handler)
		{
			this.imageKeys.Clear();

			foreach (KeyValuePair<object, string> value in thumbnailsPaths) {
				this.imageKeys.Add(value.Value, value.Key);
			}

			List<string> paths = new List<string>(thumbnailsPaths.Values);
			SetImage(paths, handler);
		}

		public void SetImage(Image image)
		{
			List<Image> images = new List<Image>();
			images.Add(image);
			SetImage(images);
		}

		public void SetImage(List<Image> images)
		{
			SetImage(images, null);
		}

		/// <summary>
		/// Keeps references to the caller's images rather than copies, one PreviewItem per frame;
		/// null images are skipped, and any failure clears previews.
		/// </summary>
		public void SetImage(List<Image> images, ImageRequestHandler handler)
		{
			try
			{
				this.useFilePaths = false;

				this.previews.Clear();

				foreach (Image img in images)
				{
					Image currentImage = img;

					if (currentImage == null) {
						continue;
					}

					int framesCount = currentImage.GetFrameCount(new FrameDimension(currentImage.FrameDimensionsList[0]));

					for (int j = 0; j < framesCount; j++)
					{
						this.previews.Add(new PreviewItem(currentImage, j));
					}
				}

				this.imageRequestHandler = handler;

				this.InitializePrintOptions();
			}
			catch
			{
				this.ClearPreviewsArray();
			}
		}

		/// <summary>
		/// Maps each Image to its caller key, so the handler receives the caller's key for each
		/// page.
		/// </summary>
		public void SetImage(Dictionary<object, Image> thumbnails, ImageRequestHandler handler)
		{
			this.imageKeys.Clear();

			foreach (KeyValuePair<object, Image> value in thumbnails) {
				this.imageKeys.Add(value.Value, value.Key);
			}

			List<Image> images = new List<Image>(thumbnails.Values);
			SetImage(images, handler);
		}


		/// <summary>
		/// Each key becomes a single-frame page whose path is its position as a string, such as "0"
		/// or "1", mapped back to the caller's key. Pages are then rendered only from images the
		/// handler supplies, and page navigation is hidden.
		/// </summary>
		public void SetImage(List<object> keys, ImageRequestHandler handler)
		{
			try
			{
				this.imageKeys.Clear();
				this.previews.Clear();

				int i = 0;
				foreach (object imageKey in keys)
				{
					string key = i.ToString();
					this.imageKeys.Add(key, imageKey);
					this.previews.Add(new PreviewItem(key, 0));
					i++;
				}

				this.useFilePaths = false;
				this.imageRequestHandler = handler;

				this.InitializePrintOptions(false);
			}
			catch
			{
				this.ClearPreviewsArray();
			}
		}

		private void ClearPreviewsArray()
		{
			this.previews.Clear();
		}

		/// <summary>
		/// Does nothing while updates are locked or the form is hidden; otherwise touches the
		/// shared refresh command, which ends in UpdatePreview.
		/// </summary>
		public void BeginUpdatePreview()
		{
			if (isUpdateLocked || !this.Visible) {
				return;
			}

			if (null == idleCommand) {
				idleCommand = new OnIdleCommand(this.previewInterval, delegate(object sender, EventArgs e) {
					UpdatePreview();
				});
			}

			idleCommand.Touch();
		}

		/// <summary>
		/// ComputePreview raises PrintPage synchronously, which is why isPreviewing can be set just
		/// around this call.
		/// </summary>
		public void UpdatePreview()
		{
			lock (preview_locker)
			{
				this.isPreviewing = true;
				printPreviewControl.ComputePreview();
				this.isPreviewing = false;
			}
		}

		/// <summary>
		/// Sets the margin choice on every page, not just the current one.
		/// </summary>
		public void ApplySettings(bool usePageMargins)
		{
			if (null == this.previews) {
				return;
			}

			foreach (PreviewItem preview in this.previews) {
				preview.SetUsePageMargins(usePageMargins);
			}
		}

		/// <summary>
		/// Offers Selection only with multiple pages and some thumbnails checked, and preselects it
		/// when the check is partial. SomePages turns the one-based range into indexes, so 2 to 4
		/// becomes 1, 2, 3, and an out-of-range request shows an error and prints nothing. Printing
		/// resets the page counter and closes the dialog.
		/// </summary>
		public void Print()
		{

			PrintDialog printDialog = new PrintDialog();
			printDialog.PrinterSettings = this.printDocument.PrinterSettings;

			printDialog.AllowSomePages = this.Count > 1;
			printDialog.AllowSelection = this.Count > 1 && this.selectedThumbnails.Count > 0;
			if (printDialog.AllowSelection && this.selectedThumbnails.Count > 0 && 
				this.selectedThumbnails.Count < this.Count)
			{
				printDialog.PrinterSettings.PrintRange = PrintRange.Selection;
			}
			else
			{
				printDialog.PrinterSettings.PrintRange = PrintRange.AllPages;
			}

			if (DialogResult.OK == printDialog.ShowDialog())
			{
				bool validPagesSelection = true;

				this.printSelection.Clear();

				switch (printDialog.PrinterSettings.PrintRange)
				{
					case PrintRange.AllPages:
						for (int i = 0; i < Count; i++) {
							printSelection.Add(i);
						}

						break;

					case PrintRange.Selection:
						// Pages print in the order they were checked, not in page order.
						foreach(int selection in this.selectedThumbnails) {
							this.printSelection.Add(selection);
						}

						break;

					case PrintRange.SomePages:
						// convert the one-based page range to indices
						if (this.IsValidPage(printDialog.PrinterSettings.FromPage) &&
							this.IsValidPage(printDialog.PrinterSettings.ToPage)
							)
						{
							for (int i = printDialog.PrinterSettings.FromPage - 1; i < printDialog.PrinterSettings.ToPage; i++) {
								printSelection.Add(i);
							}
						}
						else
						{
							string errorMessage = String.Format(Strings.SelectionOfPagesMessage, 1, Count);
							MsgBox.Show(errorMessage, Strings.Failure, MessageBoxButtons.OK, MessageBoxIcon.Stop, this);

							validPagesSelection = false;
						}
						
						break;
				}

				if (validPagesSelection)
				{
					this.printedPagesCount = 0;
					printDocument.Print();

					Close();
				}
			}
		}

		/// <summary>
		/// Hides Form.Show so the dialog refuses to open when no pages are loaded.
		/// </summary>
		public new void Show()
		{
			this.Show(null);
		}

		public new void Show(IWin32Window owner)
		{
			if (!this.ValidateImageCount()) {
				return;
			}

			base.Show(owner);
		}

		public new void ShowDialog()
		{
			this.ShowDialog(null);
		}

		public new void ShowDialog(IWin32Window owner)
		{
			if (!this.ValidateImageCount()) {
				return;
			}

			base.ShowDialog(owner);
        }
#endregion

#region ImageRequestEventArgs
		/// <summary>
		/// Per-page state: the frame index and its source, a path or in-memory image, plus the
		/// margin choice and the sizes recorded on first render.
		/// </summary>
		private sealed class PreviewItem
		{
			private bool adjusted;
			private Image inMemoryImage;

			/// <summary>
			/// Used to iterate on the image's multiple frames
			/// </summary>
			private int index;

			private string path;

			private float originalHorizontalResolution;
			private float originalVerticalResolution;
			private float horizontalResolution;
			private float verticalResolution;
			private float pixelsPerInchHorizontal;
			private float pixelsPerInchVertical;

			private bool usePageMargins = true;

			public PreviewItem(Image image, int index)
			{
				this.inMemoryImage = image;
				this.index = index;
			}

			public PreviewItem(string path, int index)
			{
				this.path = path;
				this.index = index;
			}

			public Image GetInMemoryImage()
			{
				return this.inMemoryImage;
			}

			public int GetIndex()
			{
				return this.index;
			}

			public string GetPath()
			{
				return this.path;
			}

			public bool IsAdjusted()
			{
				return this.adjusted;
			}

			public float GetHorizontalResolution()
			{
				return this.horizontalResolution;
			}

			public void SetHorizontalResolution(float value)
			{
				this.horizontalResolution = value;
			}

			public float GetVerticalResolution()
			{
				return this.verticalResolution;
			}

			public void SetVerticalResolution(float value)
			{
				this.verticalResolution = value;
			}

			/// <summary>
			/// Reports the opposite of the margin choice; it does not store a separate flag.
			/// </summary>
			public bool IsOriginalResolution()
			{
				return !this.usePageMargins;
			}

			public bool IsUsingPageMargins()
			{
				return this.usePageMargins;
			}

			public void SetUsePageMargins(bool value)
			{
				this.usePageMargins = value;
			}

			public float GetPixelsPerInchHorizontal()
			{
				return this.pixelsPerInchHorizontal;
			}

			private void SetPixelsPerInchHorizontal(float value)
			{
				this.pixelsPerInchHorizontal = value;
			}

			public float GetPixelsPerInchVertical()
			{
				return this.pixelsPerInchVertical;
			}

			private void SetPixelsPerInchVertical(float value)
			{
				this.pixelsPerInchVertical = value;
			}

			public float GetOriginalPixelsPerInchHorizontal()
			{
				return this.originalHorizontalResolution;
			}

			private void SetOriginalPixelsPerInchHorizontal(float value)
			{
				this.originalHorizontalResolution = value;
			}

			public float GetOriginalPixelsPerInchVertical()
			{
				return this.originalVerticalResolution;
			}

			private void SetOriginalPixelsPerInchVertical(float value)
			{
				this.originalVerticalResolution = value;
			}

			public void AjustSize(SizeF adjustedDocumentSize, float pagesDpiX, float pagesDpiY)
			{
				AdjustSize(adjustedDocumentSize.Width, adjustedDocumentSize.Height, pagesDpiX, pagesDpiY);
			}

			/// <summary>
			/// Called from PrintPage with the frame's physical size divided by its resolution. It
			/// stores those two values as both the resolution and the pixels-per-inch fields, keeps
			/// the frame's own DPI as the original values, and marks the page adjusted so this runs
			/// once per page.
			/// </summary>
			public void AdjustSize(float physicalWidth, float physicalHeight, float horizontalResolution, float verticalResolution)
			{
				SetHorizontalResolution(physicalWidth);
				SetPixelsPerInchHorizontal(physicalWidth);

				SetVerticalResolution(physicalHeight);
				SetPixelsPerInchVertical(physicalHeight);

				SetOriginalPixelsPerInchHorizontal(horizontalResolution);
				SetOriginalPixelsPerInchVertical(verticalResolution);

				adjusted = true;
			}
		}

		/// <summary>
		/// Passed to ImageRequestHandler for each page rendered: the caller's key or null, the
		/// frame, the page's index in previews, and whether this is preview or print.
		/// </summary>
		public class ImageRequestEventArgs : EventArgs
		{
			/// <summary>
			/// When true, which is the default, PrintPage disposes the supplied Image after drawing
			/// it.
			/// </summary>
			private bool disposeOnFinish = true;
			private object imageKey;
			private int frame;
			private int imageIndex;
			private bool isPreview;
			private Bitmap image;

			public ImageRequestEventArgs(object imageKey, int frame, int imageIndex, bool isPreview) {
				this.SetImageKey(imageKey);
				this.SetFrame(frame);
				this.SetImageIndex(imageIndex);
				this.SetIsPreview(isPreview);
			}

			public object ImageKey {
				get { return this.imageKey; }
			}

			private void SetImageKey(object value) {
				this.imageKey = value;
			}

			public int Frame {
				get { return this.frame; }
			}

			private void SetFrame(int value) {
				this.frame = value;
			}

			public int ImageIndex {
				get { return this.imageIndex; }
			}

			private void SetImageIndex(int value) {
				this.imageIndex = value;
			}

			public bool IsPreview {
				get { return this.isPreview; }
			}

			private void SetIsPreview(bool value) {
				this.isPreview = value;
			}

			/// <summary>
			/// Set by the handler; a null value makes PrintPage fall back to the page's own source.
			/// </summary>
			public Bitmap Image {
				get { return this.image; }
				set { this.image = value; }
			}

			public bool DisposeOnFinish
			{
				get { return disposeOnFinish; }
				set { disposeOnFinish = value; }
			}
		}

		public delegate void ImageRequestHandler(object sender, ImageRequestEventArgs e);
#endregion
	}
}
