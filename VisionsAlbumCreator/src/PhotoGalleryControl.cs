/*
 * Shows one page of Flickr photos at a time as thumbnails, loads them on background queue threads,
 * and offers paging, back/forward history, selection, saving and deleting. A caller calls PushPage
 * with a CallTarget delegate and its arguments. RefreshPageLoad then clears the view and, after a
 * short timer, queues LoadPageWorker. That worker asks the delegate for one page of photo IDs and
 * queues one LoadPhotoWorker per ID, and each of those marshals its bitmap back through AddPhoto.
 * Every load gets a fresh loadStamp, and any result carrying an older stamp is dropped, so a new
 * load can start while old workers are still finishing. Queue completion and abort events switch
 * the view between the thumbnails and the loader label and raise LoadingFinished.
 */
using Dranefen.FlickrServices;
using Dranefen.General.Threading;
using Dranefen.GUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Panel = System.Windows.Forms.Panel;

[ToolboxItem(false)]
internal sealed class PhotoGalleryControl : UserControl {
    private System.ComponentModel.IContainer components;
    private Dranefen.GUI.ProgressBar pbLoader;
    private Label lbPages;
    private Panel pnlPaging;
    private ImagesFlowPanel fpImages;
    private NumericUpDown nudPage;
    private PanelsHost phPages;
    private HostedPanel pgImages;
    private HostedPanel pgLoader;
    private Label lbLoader;
    private Header hMain;
    private ContextMenuStrip cmImageContextMenu;
    private ToolStripMenuItem tsmiSaveImage;
    private ToolStripMenuItem tsmiViewImage;
    private ToolStripMenuItem tsmiOpenPhoto;
    private ToolStripMenuItem tsmiDeleteImage;
    private ContextMenuStrip cmGeneralContextMenu;
    private ToolStripMenuItem tsmiRefresh;
    private ToolStripMenuItem tsmiSelection;
    private ToolStripSeparator tssGeneral;
    private ToolStripMenuItem tsmiSelectAllPhotos;
    private ToolStripMenuItem tsmiClearSelection;
    private ToolStripSeparator tssExtra;
    private ToolStripMenuItem cmiShortcuts;
    private ToolStripMenuItem tsmiHistoryBack;
    private ToolStripMenuItem tsmiHistoryForward;
    private IconButton ibLastPage;
    private IconButton ibNextPage;
    private IconButton ibFirstPage;
    private IconButton ibPrevPage;
    private IconButton ibDownload;
    private Dranefen.GUI.Components.ToolTip ttMain;
    private IconButton ibHistoryBack;
    private IconButton ibHistoryForward;
    private ToolStripMenuItem tsmiSaveAs;
    private Panel pnlHeader;
    /// <summary>
    /// One-based count of history entries up to and including the current one; the current entry is
    /// history[historyPosition - 1], and 0 means the history is empty.
    /// </summary>
    private int historyPosition;
    private FlickrConnector connector;
    /// <summary>
    /// Back/forward list of page requests; PushPage drops every entry after historyPosition before
    /// appending, like a browser history.
    /// </summary>
    private List<PendingCall> history = new System.Collections.Generic.List<PendingCall>();
    /// <summary>
    /// Runs the page worker and all photo workers; Dispose, RefreshPageLoad, RestartLoading and
    /// ResetGallery abort it.
    /// </summary>
    private ThreadQueueManager threadQueue = new Dranefen.General.Threading.ThreadQueueManager(3, 250);
    /// <summary>
    /// Identity of the current load; workers carry the value they were started with and compare it
    /// against this field before touching state or the UI.
    /// </summary>
    private DateTime loadStamp = System.DateTime.MinValue;
    private long pageSize = AppServices.SynchronizerConfiguration.GetPageSize();
    private long currentPage = 1L;
    private long totalPages = 1L;
    /// <summary>
    /// Arguments passed to pageTarget on every load of the current view, and stored in each history
    /// entry.
    /// </summary>
    private object[] pageArguments;
    private CallTarget pageTarget;
    private long photosTotal;
    private long photosLoaded;
    /// <summary>
    /// Set to true by LoadPageWorker when the target returns a page with an ID collection, and
    /// cleared by PrepareLoading at the start of each load.
    /// </summary>
    private bool hasPhotos;
    /// <summary>
    /// Re-entrancy guard so that programmatic changes to nudPage in UpdatePaging do not fire a
    /// reload through OnPageValueChanged.
    /// </summary>
    private bool updatingPage;
    /// <summary>
    /// One-shot timer that delays queueing the page worker after a refresh; each refresh disposes
    /// the previous timer before creating a new one.
    /// </summary>
    private System.Threading.Timer startTimer;
    private bool showsNavigation;
    /// <summary>
    /// Recomputed each time the image context menu opens, and read by ViewSelectedPhoto and
    /// DeleteSelectedPhotos, including from keyboard shortcuts; both flags start false.
    /// </summary>
    private bool canView;
    private bool canDelete;
    private string emptyText = string.Empty;
    private string lastSaveFolder = string.Empty;
    private EventHandler<PhotoMouseEventArgs> imageDoubleClick;
    private EventHandler<PhotoMouseEventArgs> imageClick;
    private EventHandler<PhotoDetailsEventArgs> photoViewRequested;
    private EventHandler<PhotoDetailsEventArgs> photoOpenRequested;
    private EventHandler<PhotoDetailsEventArgs> photoDeleted;
    private EventHandler contextMenuShowing;
    private EventHandler loadingStarted;
    private EventHandler loadingFinished;
    private EventHandler pageReady;

    /// <summary>
    /// Uses the given connector for all photo info, download and delete calls. Queue events are
    /// attached before any load can start.
    /// </summary>
    public PhotoGalleryControl(FlickrConnector connector) {
        this.InitializeComponent();
        this.connector = connector;
        this.AttachQueueEvents();
        this.UpdateNavigationVisibility();
    }

    /// <summary>
    /// Same setup as the other constructor, but takes the connector from the application's
    /// synchronizer configuration.
    /// </summary>
    public PhotoGalleryControl() {
        this.InitializeComponent();
        this.connector = AppServices.SynchronizerConfiguration.GetDefaultConnector();
        this.AttachQueueEvents();
        this.UpdateNavigationVisibility();
    }

    /// <summary>
    /// Builds the layout: a top header with history and download buttons, a bottom paging bar and
    /// progress bar, and a panels host that switches between the thumbnail panel and a loader
    /// label. The host starts on the loader page. The paging bar, page spinner and progress bar
    /// start hidden, and the history buttons start disabled.
    /// </summary>
    private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        this.pnlPaging = new System.Windows.Forms.Panel();
        this.ibNextPage = new Dranefen.GUI.IconButton();
        this.ibLastPage = new Dranefen.GUI.IconButton();
        this.ibPrevPage = new Dranefen.GUI.IconButton();
        this.ibFirstPage = new Dranefen.GUI.IconButton();
        this.nudPage = new System.Windows.Forms.NumericUpDown();
        this.lbPages = new System.Windows.Forms.Label();
        this.cmGeneralContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
        this.tsmiRefresh = new System.Windows.Forms.ToolStripMenuItem();
        this.tssGeneral = new System.Windows.Forms.ToolStripSeparator();
        this.tsmiSelection = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiSelectAllPhotos = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiClearSelection = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiHistoryBack = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiHistoryForward = new System.Windows.Forms.ToolStripMenuItem();
        this.cmImageContextMenu = new System.Windows.Forms.ContextMenuStrip(components);
        this.tsmiSaveImage = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiSaveAs = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiViewImage = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiOpenPhoto = new System.Windows.Forms.ToolStripMenuItem();
        this.tsmiDeleteImage = new System.Windows.Forms.ToolStripMenuItem();
        this.tssExtra = new System.Windows.Forms.ToolStripSeparator();
        this.cmiShortcuts = new System.Windows.Forms.ToolStripMenuItem();
        this.ibDownload = new Dranefen.GUI.IconButton();
        this.phPages = new Dranefen.GUI.PanelsHost();
        this.pgImages = new Dranefen.GUI.HostedPanel();
        this.fpImages = new Dranefen.GUI.ImagesFlowPanel();
        this.pgLoader = new Dranefen.GUI.HostedPanel();
        this.lbLoader = new System.Windows.Forms.Label();
        this.pbLoader = new Dranefen.GUI.ProgressBar();
        this.hMain = new Dranefen.GUI.Header();
        this.ttMain = new Dranefen.GUI.Components.ToolTip();
        this.ibHistoryBack = new Dranefen.GUI.IconButton();
        this.ibHistoryForward = new Dranefen.GUI.IconButton();
        this.pnlHeader = new System.Windows.Forms.Panel();
        this.pnlPaging.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudPage)).BeginInit();
        this.cmGeneralContextMenu.SuspendLayout();
        this.cmImageContextMenu.SuspendLayout();
        this.phPages.SuspendLayout();
        this.pgImages.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.fpImages)).BeginInit();
        this.pgLoader.SuspendLayout();
        this.pnlHeader.SuspendLayout();
        this.SuspendLayout();
        // 
        // panel1
        // 
        this.pnlPaging.Controls.Add(this.ibNextPage);
        this.pnlPaging.Controls.Add(this.ibLastPage);
        this.pnlPaging.Controls.Add(this.ibPrevPage);
        this.pnlPaging.Controls.Add(this.ibFirstPage);
        this.pnlPaging.Controls.Add(this.nudPage);
        this.pnlPaging.Controls.Add(this.lbPages);
        this.pnlPaging.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.pnlPaging.Location = new System.Drawing.Point(0, 349);
        this.pnlPaging.Name = "panel1";
        this.pnlPaging.Size = new System.Drawing.Size(600, 37);
        this.pnlPaging.TabIndex = 4;
        this.ttMain.SetToolTip(this.pnlPaging, "");
        this.pnlPaging.Visible = false;
        this.pnlPaging.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnPagingLayout);
        // 
        // ibLastPage
        // 
        this.ibNextPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.ibNextPage.BaseColor = System.Drawing.Color.Empty;
        this.ibNextPage.Image = ImageResources.azh();
        this.ibNextPage.Location = new System.Drawing.Point(530, 3);
        this.ibNextPage.Name = "ibLastPage";
        this.ibNextPage.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibNextPage.Size = new System.Drawing.Size(34, 32);
        this.ibNextPage.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibNextPage.TabIndex = 4;
        this.ibNextPage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibNextPage, "Последняя страница");
        this.ibNextPage.Click += new System.EventHandler(this.OnNextPageClick);
        // 
        // ibNextPage
        // 
        this.ibLastPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.ibLastPage.BaseColor = System.Drawing.Color.Empty;
        this.ibLastPage.Image = ImageResources.azi();
        this.ibLastPage.Location = new System.Drawing.Point(564, 3);
        this.ibLastPage.Name = "ibNextPage";
        this.ibLastPage.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibLastPage.Size = new System.Drawing.Size(34, 32);
        this.ibLastPage.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibLastPage.TabIndex = 5;
        this.ibLastPage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibLastPage, "Следующая страница");
        this.ibLastPage.Click += new System.EventHandler(this.OnLastPageClick);
        // 
        // ibPrevPage
        // 
        this.ibPrevPage.BaseColor = System.Drawing.Color.Empty;
        this.ibPrevPage.Image = ImageResources.azf();
        this.ibPrevPage.Location = new System.Drawing.Point(37, 3);
        this.ibPrevPage.Name = "ibPrevPage";
        this.ibPrevPage.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibPrevPage.Size = new System.Drawing.Size(34, 32);
        this.ibPrevPage.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibPrevPage.TabIndex = 1;
        this.ibPrevPage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibPrevPage, "Предыдущая страница");
        this.ibPrevPage.Click += new System.EventHandler(this.OnPrevPageClick);
        // 
        // ibFirstPage
        // 
        this.ibFirstPage.BaseColor = System.Drawing.Color.Empty;
        this.ibFirstPage.Image = ImageResources.azg();
        this.ibFirstPage.Location = new System.Drawing.Point(3, 3);
        this.ibFirstPage.Name = "ibFirstPage";
        this.ibFirstPage.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibFirstPage.Size = new System.Drawing.Size(34, 32);
        this.ibFirstPage.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibFirstPage.TabIndex = 0;
        this.ibFirstPage.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibFirstPage, "Первая страница");
        this.ibFirstPage.Click += new System.EventHandler(this.OnFirstPageClick);
        // 
        // nudPage
        // 
        this.nudPage.Location = new System.Drawing.Point(268, 9);
        this.nudPage.Maximum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudPage.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudPage.Name = "nudPage";
        this.nudPage.Size = new System.Drawing.Size(80, 21);
        this.nudPage.TabIndex = 3;
        this.nudPage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
        this.ttMain.SetToolTip(this.nudPage, "");
        this.nudPage.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudPage.Visible = false;
        this.nudPage.ValueChanged += new System.EventHandler(this.OnPageValueChanged);
        this.nudPage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPageKeyDown);
        this.nudPage.Leave += new System.EventHandler(this.OnPageLeave);
        // 
        // lbPages
        // 
        this.lbPages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
        this.lbPages.Location = new System.Drawing.Point(116, 13);
        this.lbPages.Name = "lbPages";
        this.lbPages.Size = new System.Drawing.Size(373, 13);
        this.lbPages.TabIndex = 2;
        this.lbPages.Text = "1 of 1";
        this.lbPages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.ttMain.SetToolTip(this.lbPages, "");
        this.lbPages.Click += new System.EventHandler(this.OnPagesLabelClick);
        // 
        // cmGeneralContextMenu
        // 
        this.cmGeneralContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.tsmiRefresh,
        this.tssGeneral,
        this.tsmiSelection,
        this.tsmiHistoryBack,
        this.tsmiHistoryForward});
        this.cmGeneralContextMenu.Name = "cmGeneralContextMenu";
        this.cmGeneralContextMenu.Size = new System.Drawing.Size(118, 98);
        this.ttMain.SetToolTip(this.cmGeneralContextMenu, "");
        // 
        // tsmiSelectAll
        // 
        this.tsmiRefresh.Name = "tsmiSelectAll";
        this.tsmiRefresh.Size = new System.Drawing.Size(117, 22);
        this.tsmiRefresh.Text = "Все фотографии";
        this.tsmiRefresh.Click += new System.EventHandler(this.OnRefreshClick);
        // 
        // tsmiSelect
        // 
        this.tssGeneral.Name = "tsmiSelect";
        this.tssGeneral.Size = new System.Drawing.Size(114, 6);
        // 
        // tsmiUnselect
        // 
        this.tsmiSelection.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
        {
        this.tsmiSelectAllPhotos,
        this.tsmiClearSelection});
        this.tsmiSelection.Name = "tsmiUnselect";
        this.tsmiSelection.Size = new System.Drawing.Size(117, 22);
        this.tsmiSelection.Text = "Снять выделение";
        // 
        // tsmiUnselectAll
        // 
        this.tsmiSelectAllPhotos.Name = "tsmiUnselectAll";
        this.tsmiSelectAllPhotos.Size = new System.Drawing.Size(103, 22);
        this.tsmiSelectAllPhotos.Text = "На все стр.";
        this.tsmiSelectAllPhotos.Click += new System.EventHandler(this.OnSelectAllClick);
        // 
        // tsmiUnselectPage
        // 
        this.tsmiClearSelection.Name = "tsmiUnselectPage";
        this.tsmiClearSelection.Size = new System.Drawing.Size(103, 22);
        this.tsmiClearSelection.Text = "На этой стр.";
        this.tsmiClearSelection.Click += new System.EventHandler(this.OnClearSelectionClick);
        // 
        // tsmiRefreshPage
        // 
        this.tsmiHistoryBack.Enabled = false;
        this.tsmiHistoryBack.Name = "tsmiRefreshPage";
        this.tsmiHistoryBack.Size = new System.Drawing.Size(117, 22);
        this.tsmiHistoryBack.Text = "Обновить стр.";
        this.tsmiHistoryBack.Click += new System.EventHandler(this.OnHistoryBackMenuClick);
        // 
        // tsmiRefreshAll
        // 
        this.tsmiHistoryForward.Enabled = false;
        this.tsmiHistoryForward.Name = "tsmiRefreshAll";
        this.tsmiHistoryForward.Size = new System.Drawing.Size(117, 22);
        this.tsmiHistoryForward.Text = "Обновить все";
        this.tsmiHistoryForward.Click += new System.EventHandler(this.OnHistoryForwardMenuClick);
        // 
        // cmImageContextMenu
        // 
        this.cmImageContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.tsmiSaveImage,
        this.tsmiSaveAs,
        this.tsmiViewImage,
        this.tsmiOpenPhoto,
        this.tsmiDeleteImage,
        this.tssExtra,
        this.cmiShortcuts});
        this.cmImageContextMenu.Name = "cmImageContextMenu";
        this.cmImageContextMenu.Size = new System.Drawing.Size(155, 142);
        this.ttMain.SetToolTip(this.cmImageContextMenu, "");
        // 
        // tsmiSelectImage
        // 
        this.tsmiSaveImage.Name = "tsmiSelectImage";
        this.tsmiSaveImage.Size = new System.Drawing.Size(154, 22);
        this.tsmiSaveImage.Text = "Выделить";
        this.tsmiSaveImage.Click += new System.EventHandler(this.OnSaveClick);
        // 
        // tsmiSaveToLocal
        // 
        this.tsmiSaveAs.Name = "tsmiSaveToLocal";
        this.tsmiSaveAs.Size = new System.Drawing.Size(154, 22);
        this.tsmiSaveAs.Text = "Сохранить как";
        this.tsmiSaveAs.Click += new System.EventHandler(this.OnSaveAsClick);
        // 
        // tsmiViewImage
        // 
        this.tsmiViewImage.Name = "tsmiViewImage";
        this.tsmiViewImage.Size = new System.Drawing.Size(154, 22);
        this.tsmiViewImage.Text = "Открыть мастер";
        this.tsmiViewImage.Click += new System.EventHandler(this.OnViewImageClick);
        // 
        // tsmiOpenPhoto
        // 
        this.tsmiOpenPhoto.Name = "tsmiOpenPhoto";
        this.tsmiOpenPhoto.Size = new System.Drawing.Size(154, 22);
        this.tsmiOpenPhoto.Text = "Открыть яндекс";
        this.tsmiOpenPhoto.Click += new System.EventHandler(this.OnOpenPhotoClick);
        // 
        // tsmiDeleteImage
        // 
        this.tsmiDeleteImage.Name = "tsmiDeleteImage";
        this.tsmiDeleteImage.Size = new System.Drawing.Size(154, 22);
        this.tsmiDeleteImage.Text = "Удалить фото(ы)";
        this.tsmiDeleteImage.Click += new System.EventHandler(this.OnDeleteImageClick);
        // 
        // tsmiExtra
        // 
        this.tssExtra.Name = "tsmiExtra";
        this.tssExtra.Size = new System.Drawing.Size(151, 6);
        // cmiShartcuts
        // 
        this.cmiShortcuts.Enabled = false;
        this.cmiShortcuts.Name = "cmiShartcuts";
        this.cmiShortcuts.Size = new System.Drawing.Size(154, 22);
        this.cmiShortcuts.Text = "Пути быстрого доступа";
        // 
        // ibDownload
        // 
        this.ibDownload.BaseColor = System.Drawing.Color.Empty;
        this.ibDownload.Dock = System.Windows.Forms.DockStyle.Right;
        this.ibDownload.Enabled = false;
        this.ibDownload.Image = ImageResources.baj();
        this.ibDownload.Location = new System.Drawing.Point(566, 0);
        this.ibDownload.Name = "ibDownload";
        this.ibDownload.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibDownload.Size = new System.Drawing.Size(34, 32);
        this.ibDownload.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibDownload.TabIndex = 3;
        this.ibDownload.Tag = "~stop";
        this.ibDownload.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibDownload, "Остановить");
        this.ibDownload.Click += new System.EventHandler(this.OnDownloadButtonClick);
        // 
        // Pages
        // 
        this.phPages.Controls.Add(this.pgImages);
        this.phPages.Controls.Add(this.pgLoader);
        this.phPages.Dock = System.Windows.Forms.DockStyle.Fill;
        this.phPages.Location = new System.Drawing.Point(0, 32);
        this.phPages.Name = "Pages";
        this.phPages.SelectedIndex = 1;
        this.phPages.SelectedPanel = this.pgLoader;
        this.phPages.Size = new System.Drawing.Size(600, 317);
        this.phPages.TabIndex = 7;
        this.ttMain.SetToolTip(this.phPages, "");
        // 
        // pgImages
        // 
        this.pgImages.Controls.Add(this.fpImages);
        this.pgImages.Image = null;
        this.pgImages.Location = new System.Drawing.Point(0, 0);
        this.pgImages.Name = "pgImages";
        this.pgImages.Size = new System.Drawing.Size(600, 317);
        this.pgImages.TabFontColor = System.Drawing.Color.Empty;
        this.pgImages.Text = "pgImages";
        this.ttMain.SetToolTip(this.pgImages, "");
        // 
        // fpImages
        // 
        this.fpImages.AllowDragDrop = false;
        this.fpImages.BackgroundImage = ImageResources.azz();
        this.fpImages.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.fpImages.Dock = System.Windows.Forms.DockStyle.Fill;
        this.fpImages.DragStartDistance = new System.Drawing.Size(5, 5);
        this.fpImages.GeneralContextMenu = this.cmGeneralContextMenu;
        this.fpImages.HorizontalSpacing = 10;
        this.fpImages.ImageBorderColor = System.Drawing.Color.White;
        this.fpImages.ImageCaptionColor = System.Drawing.Color.Gray;
        this.fpImages.ImageCaptionHeight = 25;
        this.fpImages.ImageContextMenu = this.cmImageContextMenu;
        this.fpImages.ImageFitType = Dranefen.Thumbnails.ThumbnailFitTypes.Fit;
        this.fpImages.ImageSize = new System.Drawing.Size(75, 105);
        this.fpImages.Location = new System.Drawing.Point(0, 0);
        this.fpImages.Name = "fpImages";
        this.fpImages.Size = new System.Drawing.Size(600, 317);
        this.fpImages.TabIndex = 6;
        this.ttMain.SetToolTip(this.fpImages, "");
        this.fpImages.VerticalSpacing = 10;
        this.fpImages.ImageMouseClick += new Dranefen.GUI.ImagesFlowPanel.ImageMouseHandler(this.OnImageMouseClick);
        this.fpImages.ImageMouseDoubleClick += new Dranefen.GUI.ImagesFlowPanel.ImageMouseHandler(this.OnImageMouseDoubleClick);
        this.fpImages.ImageContextShowing += new Dranefen.GUI.ImagesFlowPanel.ImageContextMenuShowHandler(this.OnImageContextShowing);
        this.fpImages.GeneralContextShowing += new Dranefen.GUI.ImagesFlowPanel.GeneralContextMenuShowingHandler(this.OnGeneralContextShowing);
        this.fpImages.Paint += new System.Windows.Forms.PaintEventHandler(this.OnImagesPaint);
        this.fpImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnImagesKeyDown);
        // 
        // pgLoader
        // 
        this.pgLoader.BackgroundImage = ImageResources.azz();
        this.pgLoader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.pgLoader.Controls.Add(this.lbLoader);
        this.pgLoader.Image = null;
        this.pgLoader.Location = new System.Drawing.Point(0, 0);
        this.pgLoader.Name = "pgLoader";
        this.pgLoader.Size = new System.Drawing.Size(600, 317);
        this.pgLoader.TabFontColor = System.Drawing.Color.Empty;
        this.pgLoader.Text = "pgLoader";
        this.ttMain.SetToolTip(this.pgLoader, "");
        // 
        // lbLoader
        // 
        this.lbLoader.BackColor = System.Drawing.Color.Transparent;
        this.lbLoader.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lbLoader.Location = new System.Drawing.Point(0, 0);
        this.lbLoader.Name = "lbLoader";
        this.lbLoader.Size = new System.Drawing.Size(600, 317);
        this.lbLoader.TabIndex = 0;
        this.lbLoader.Text = "Пожалуйста, подождите ...";
        this.lbLoader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.ttMain.SetToolTip(this.lbLoader, "");
        // 
        // pbLoader
        // 
        this.pbLoader.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.pbLoader.Location = new System.Drawing.Point(0, 386);
        this.pbLoader.Name = "pbLoader";
        this.pbLoader.ProgressWrap = Dranefen.GUI.TextureWrapMode.None;
        this.pbLoader.Pushed = false;
        this.pbLoader.Size = new System.Drawing.Size(600, 14);
        this.pbLoader.TabIndex = 0;
        this.pbLoader.TabStop = false;
        this.pbLoader.Text = "progressBar";
        this.pbLoader.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.ttMain.SetToolTip(this.pbLoader, "");
        this.pbLoader.TweenType = Dranefen.General.Tween.TweenType.Circular;
        this.pbLoader.Value = 0;
        this.pbLoader.ValueFormat = "N0";
        this.pbLoader.Visible = false;
        // 
        // hMain
        // 
        this.hMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.hMain.Location = new System.Drawing.Point(0, 0);
        this.hMain.Name = "hMain";
        this.hMain.Pushed = false;
        this.hMain.Size = new System.Drawing.Size(498, 32);
        this.hMain.SkinPath = "Controls\\Header\\SpecialHeader";
        this.hMain.Style = "T:C:B:#CDCDFD";
        this.hMain.TabIndex = 0;
        this.hMain.Text = "Null_0";
        this.hMain.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.hMain.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
        this.ttMain.SetToolTip(this.hMain, "");
        // 
        // ibStopPage
        // 
        this.ibHistoryBack.BaseColor = System.Drawing.Color.Empty;
        this.ibHistoryBack.Dock = System.Windows.Forms.DockStyle.Right;
        this.ibHistoryBack.Enabled = false;
        this.ibHistoryBack.Image = ImageResources.azf();
        this.ibHistoryBack.Location = new System.Drawing.Point(498, 0);
        this.ibHistoryBack.Name = "ibStopPage";
        this.ibHistoryBack.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibHistoryBack.Size = new System.Drawing.Size(34, 32);
        this.ibHistoryBack.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibHistoryBack.TabIndex = 1;
        this.ibHistoryBack.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibHistoryBack, StringTable.bha(-1677507205));
        this.ibHistoryBack.Click += new System.EventHandler(this.OnHistoryBackClick);
        // 
        // ibStopAll
        // 
        this.ibHistoryForward.BaseColor = System.Drawing.Color.Empty;
        this.ibHistoryForward.Dock = System.Windows.Forms.DockStyle.Right;
        this.ibHistoryForward.Enabled = false;
        this.ibHistoryForward.Image = ImageResources.azh();
        this.ibHistoryForward.Location = new System.Drawing.Point(532, 0);
        this.ibHistoryForward.Name = "ibStopAll";
        this.ibHistoryForward.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
        this.ibHistoryForward.Size = new System.Drawing.Size(34, 32);
        this.ibHistoryForward.SkinPath = "Controls\\IconButton\\DefaultButton";
        this.ibHistoryForward.TabIndex = 2;
        this.ibHistoryForward.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.ttMain.SetToolTip(this.ibHistoryForward, StringTable.bha(-1677507260));
        this.ibHistoryForward.Click += new System.EventHandler(this.OnHistoryForwardClick);
        // 
        // panel2
        // 
        this.pnlHeader.Controls.Add(this.hMain);
        this.pnlHeader.Controls.Add(this.ibHistoryBack);
        this.pnlHeader.Controls.Add(this.ibHistoryForward);
        this.pnlHeader.Controls.Add(this.ibDownload);
        this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
        this.pnlHeader.Location = new System.Drawing.Point(0, 0);
        this.pnlHeader.Name = "panel2";
        this.pnlHeader.Size = new System.Drawing.Size(600, 32);
        this.pnlHeader.TabIndex = 1;
        this.ttMain.SetToolTip(this.pnlHeader, "");
        // 
        // PhotoSetCreator
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.phPages);
        this.Controls.Add(this.pnlHeader);
        this.Controls.Add(this.pnlPaging);
        this.Controls.Add(this.pbLoader);
        this.Font = new System.Drawing.Font("Calibri", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
        this.Name = "PhotoSetCreator";
        this.Size = new System.Drawing.Size(600, 400);
        this.ttMain.SetToolTip(this, "");
        this.pnlPaging.ResumeLayout(false);
        this.pnlPaging.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudPage)).EndInit();
        this.cmGeneralContextMenu.ResumeLayout(false);
        this.cmImageContextMenu.ResumeLayout(false);
        this.phPages.ResumeLayout(false);
        this.pgImages.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.fpImages)).EndInit();
        this.pgLoader.ResumeLayout(false);
        this.pnlHeader.ResumeLayout(false);
        this.pnlHeader.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// The thread queue is aborted before the components are disposed, so queued workers are told
    /// to stop before the controls they marshal into go away.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if(disposing && threadQueue != null) threadQueue.Abort(Dranefen.General.Threading.AbortMethods.Abort, false);
        if(disposing && components != null) components.Dispose();
        base.Dispose (disposing);
    }

    /// <summary>
    /// Adds a handler to imageDoubleClick without a lock: it combines the handler with the delegate
    /// it read and publishes the result with CompareExchange. If another thread swapped the field
    /// in between, the exchange fails and the loop retries with the newer value. The other
    /// Subscribe/Unsubscribe methods repeat this pattern for their own fields.
    /// </summary>
    public void SubscribeImageDoubleClick(System.EventHandler<PhotoMouseEventArgs> handler) {
        System.EventHandler<PhotoMouseEventArgs> current = imageDoubleClick;
        System.EventHandler<PhotoMouseEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoMouseEventArgs> updated = (System.EventHandler<PhotoMouseEventArgs>) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoMouseEventArgs>>(ref imageDoubleClick, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Lock-free removal from imageDoubleClick; removing a handler that was never added leaves the
    /// delegate unchanged.
    /// </summary>
    public void UnsubscribeImageDoubleClick(System.EventHandler<PhotoMouseEventArgs> handler) {
        System.EventHandler<PhotoMouseEventArgs> current = imageDoubleClick;
        System.EventHandler<PhotoMouseEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoMouseEventArgs> updated = (System.EventHandler<PhotoMouseEventArgs>) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoMouseEventArgs>>(ref imageDoubleClick, updated, original);
        } while (current != original);
    }

    public void SubscribeImageClick(System.EventHandler<PhotoMouseEventArgs> handler) {
        System.EventHandler<PhotoMouseEventArgs> current = imageClick;
        System.EventHandler<PhotoMouseEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoMouseEventArgs> updated = (System.EventHandler<PhotoMouseEventArgs>) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoMouseEventArgs>>(ref imageClick, updated, original);
        } while (current != original);
    }

    public void UnsubscribeImageClick(System.EventHandler<PhotoMouseEventArgs> handler) {
        System.EventHandler<PhotoMouseEventArgs> current = imageClick;
        System.EventHandler<PhotoMouseEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoMouseEventArgs> updated = (System.EventHandler<PhotoMouseEventArgs>) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoMouseEventArgs>>(ref imageClick, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// This overload takes PhotoDetailsEventArgs handlers and adds them to photoViewRequested,
    /// which ViewSelectedPhoto raises.
    /// </summary>
    public void SubscribeImageDoubleClick(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoViewRequested;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoViewRequested, updated, original);
        } while (current != original);
    }

    public void UnsubscribeImageDoubleClick(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoViewRequested;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoViewRequested, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Adds to photoOpenRequested, which OpenSelectedPhotos raises once per selected image.
    /// </summary>
    public void SubscribeImageClick(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoOpenRequested;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoOpenRequested, updated, original);
        } while (current != original);
    }

    public void UnsubscribeImageClick(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoOpenRequested;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoOpenRequested, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Adds to photoDeleted, which is raised after each successful delete.
    /// </summary>
    public void SubscribeLoadingFinished(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoDeleted;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoDeleted, updated, original);
        } while (current != original);
    }

    public void UnsubscribeLoadingFinished(System.EventHandler<PhotoDetailsEventArgs> handler) {
        System.EventHandler<PhotoDetailsEventArgs> current = photoDeleted;
        System.EventHandler<PhotoDetailsEventArgs> original;
        do {
            original = current;
            System.EventHandler<PhotoDetailsEventArgs> updated = (System.EventHandler<PhotoDetailsEventArgs>) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange<EventHandler<PhotoDetailsEventArgs>>(ref photoDeleted, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// The plain EventHandler overload adds to contextMenuShowing, which is raised whenever the
    /// image context menu opens.
    /// </summary>
    public void SubscribeImageDoubleClick(System.EventHandler handler) {
        System.EventHandler current = contextMenuShowing;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref contextMenuShowing, updated, original);
        } while (current != original);
    }

    public void UnsubscribeImageDoubleClick(System.EventHandler handler) {
        System.EventHandler current = contextMenuShowing;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref contextMenuShowing, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Adds to loadingStarted, which RefreshPageLoad raises each time a load begins.
    /// </summary>
    public void SubscribeImageClick(System.EventHandler handler) {
        System.EventHandler current = loadingStarted;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref loadingStarted, updated, original);
        } while (current != original);
    }

    public void UnsubscribeImageClick(System.EventHandler handler) {
        System.EventHandler current = loadingStarted;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref loadingStarted, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Adds to loadingFinished, raised after the queue completes with no threads running and after
    /// every abort of the queue.
    /// </summary>
    public void SubscribeLoadingFinished(System.EventHandler handler) {
        System.EventHandler current = loadingFinished;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref loadingFinished, updated, original);
        } while (current != original);
    }

    public void UnsubscribeLoadingFinished(System.EventHandler handler) {
        System.EventHandler current = loadingFinished;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref loadingFinished, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Adds to pageReady; nothing in this class raises that field.
    /// </summary>
    public void SubscribePageReady(System.EventHandler handler) {
        System.EventHandler current = pageReady;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Combine(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref pageReady, updated, original);
        } while (current != original);
    }

    public void UnsubscribePageReady(System.EventHandler handler) {
        System.EventHandler current = pageReady;
        System.EventHandler original;
        do {
            original = current;
            System.EventHandler updated = (System.EventHandler) System.Delegate.Remove(original, handler);
            current = System.Threading.Interlocked.CompareExchange(ref pageReady, updated, original);
        } while (current != original);
    }

    /// <summary>
    /// Each raiser invokes its delegate only when at least one handler is attached.
    /// </summary>
    private void OnImageDoubleClick(object sender, PhotoMouseEventArgs e) {
        if(imageDoubleClick != null) imageDoubleClick(sender, e);
    }

    private void OnImageClick(object sender, PhotoMouseEventArgs e) {
        if(imageClick != null) imageClick(sender, e);
    }

    private void OnPhotoOpenRequested(object sender, PhotoDetailsEventArgs e) {
        if(photoOpenRequested != null) photoOpenRequested(sender, e);
    }

    private void OnPhotoViewRequested(object sender, PhotoDetailsEventArgs e) {
        if (photoViewRequested != null) {
            photoViewRequested(sender, e);
        }
    }

    private void OnPhotoDeleted(object sender, PhotoDetailsEventArgs e) {
        if (photoDeleted != null) {
            photoDeleted(sender, e);
        }
    }

    /// <summary>
    /// One flag drives both header buttons and both history menu items; showsNavigation starts
    /// false, so all four are hidden after construction.
    /// </summary>
    private void UpdateNavigationVisibility() {
        ibHistoryForward.Visible = ibHistoryBack.Visible = tsmiHistoryBack.Visible = tsmiHistoryForward.Visible = showsNavigation;
    }

    private void OnContextMenuShowing(object sender, System.EventArgs e) {
        if (contextMenuShowing != null) {
            contextMenuShowing(sender, e);
        }
    }

    private void OnLoadingStarted(object sender, System.EventArgs e) {
        if (loadingStarted != null) {
            loadingStarted(sender, e);
        }
    }

    private void OnLoadingFinished(object sender, System.EventArgs e) {
        if (loadingFinished != null) {
            loadingFinished(sender, e);
        }
    }

    /// <summary>
    /// Has no body, so exceptions reported by the queue produce no UI reaction.
    /// </summary>
    private void OnThreadException(object sender, QueuedThreadExceptionEventArgs e){}

    /// <summary>
    /// Queue events can arrive on a worker thread, so the handler re-posts itself to the UI thread
    /// with BeginInvoke. LoadingFinished is raised after every abort, but the UI is reset only if
    /// no queue threads are still running.
    /// </summary>
    private void OnAllThreadsAborted(object sender, System.EventArgs e) {
        if (this.InvokeRequired) {
            System.EventHandler query = new System.EventHandler(this.OnAllThreadsAborted);
            object[] args = new object[2];
            args[0] = sender;
            args[1] = e;
            this.BeginInvoke(query, args);
            return;
        }
        SetToolTipSafe(ibDownload, "Остановить");
        if(!IsDisposed && !threadQueue.IsThreadsRunning) FinishLoading();
        OnLoadingFinished(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Runs again on the UI thread and checks that the queue is still idle, so a load started after
    /// the event was raised is not cut short. An empty page shows emptyText on the loader page
    /// instead of the thumbnail panel.
    /// </summary>
    private void OnAllThreadsCompleted(object sender, System.EventArgs e) {
        if (this.InvokeRequired) {
            System.EventHandler query = new System.EventHandler(this.OnAllThreadsCompleted);
            object[] args = new object[2];
            args[0] = sender;
            args[1] = e;
            this.BeginInvoke(query, args);
            return;
        }
        if (!IsDisposed && !threadQueue.IsThreadsRunning) {
            FinishLoading();
            SetToolTipSafe(ibDownload, "Остановить");
            if (fpImages.Images.Count > 0) {
                phPages.SelectedPanel = pgImages;
            } else {
                lbLoader.Text = emptyText;
                phPages.SelectedPanel = pgLoader;
            }
            OnLoadingFinished(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Any exception from setting the tooltip is swallowed, so a tooltip failure cannot break the
    /// load or abort flow.
    /// </summary>
    private void SetToolTipSafe(Control control, string text) {
        try {
            ttMain.SetToolTip(control, text);
        } catch {
        }
    }
    /// <summary>
    /// Starts a new history entry and loads it. Forward entries are cut off first: with 4 entries
    /// and historyPosition 2, entries 3 and 4 are removed, the new one becomes entry 3, and the
    /// position becomes 3. The entry captures the current header title and page size, so SetTitle
    /// should be called before PushPage.
    /// </summary>
    public void PushPage(CallTarget target, bool resetPage, object[] arguments) {
        if(resetPage) currentPage = 1L;
        pageTarget = target;
        pageArguments = arguments;
        if(history.Count > 0) while(historyPosition < history.Count) history.RemoveAt(history.Count - 1);
        history.Add(new PendingCall(target, GetTitle(), currentPage, pageSize, arguments));
        historyPosition++;
        UpdateHistoryButtons();
        RefreshPageLoad();
    }

    public void PushPageDefault(CallTarget target, object[] arguments) {
        PushPage(target, false, arguments);
    }

    /// <summary>
    /// Loads a target without adding a history entry; GoBack and GoForward use it to replay stored
    /// entries.
    /// </summary>
    private void LoadPage(CallTarget target, object[] arguments) {
        pageTarget = target;
        pageArguments = arguments;
        UpdateHistoryButtons();
        RefreshPageLoad();
    }

    /// <summary>
    /// Back is enabled only when an entry exists before the current one, and forward only when
    /// entries remain after it; for example, position 2 of 3 enables both.
    /// </summary>
    private void UpdateHistoryButtons() {
        tsmiHistoryBack.Enabled = ibHistoryBack.Enabled = historyPosition > 1;
        tsmiHistoryForward.Enabled = ibHistoryForward.Enabled = historyPosition < history.Count;
    }

    /// <summary>
    /// Order matters here. The new stamp is set first so that workers finishing during the abort
    /// discard their results. Then the queue is aborted and the view cleared. The page worker is
    /// queued by a one-shot timer after 250 ms; a period of -1 means it fires only once.
    /// </summary>
    public void RefreshPageLoad() {
        loadStamp = System.DateTime.Now;
        AbortThreads();
        PrepareLoading();
        if (startTimer != null) startTimer.Dispose();
        startTimer = new System.Threading.Timer(OnStartTimer, null, 250, -1);
        SetToolTipSafe(ibDownload, StringTable.bha(-1677507313));
        OnLoadingStarted(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Runs on a timer thread. The target, stamp and arguments are read when the timer fires, not
    /// when the refresh was requested.
    /// </summary>
    private void OnStartTimer(object state) {
        threadQueue.EnqueueThread(LoadPageWorker, System.Threading.ThreadPriority.Normal, new object[] {
                    pageTarget,
                    loadStamp,
                    pageArguments
                });
    }

    /// <summary>
    /// Calls the target with the current pageSize and currentPage. If the stamp no longer matches
    /// or the thread was aborted, it returns without changing any state. Otherwise it adopts the
    /// page number and count that the page reports, then queues one photo worker per ID, tagged
    /// with the same stamp. A null page or a null ID collection sets both counters to 0.
    /// </summary>
    private void LoadPageWorker(QueuedThreadState state) {
        CallTarget target = (CallTarget) state.Parameters[0];
        System.DateTime stamp = (System.DateTime) state.Parameters[1];
        IPhotosPage page = target(pageSize, currentPage, (object[]) state.Parameters[2]);
        if(stamp != loadStamp || state.Abort) return;
        if(page != null && page.PhotoIDCollection != null) {
            hasPhotos = true;

            currentPage = page.Page;
            totalPages = page.Pages;
            photosTotal = (long) page.PhotoIDCollection.Length;
            photosLoaded = 0L;
            for(long i = 0; i < page.PhotoIDCollection.Length && !state.Abort; i++) threadQueue.EnqueueThread(LoadPhotoWorker, new object[] {
                                page.PhotoIDCollection[(int) i].ID,
                                stamp
                            });
        } else {
            currentPage = totalPages = 0L;
        }
        ShowPaging();
    }

    /// <summary>
    /// Each step checks for abort, so an aborted worker skips the remaining network calls. The
    /// photo is fetched by info lookup and then by downloading the source URL built from the farm,
    /// server, ID and secret.
    /// </summary>
    private void LoadPhotoWorker(QueuedThreadState state) {
        FullPhotoDetails details = null;
        System.Drawing.Bitmap bitmap = null;
        if(!state.Abort) details = connector.Photos_GetInfo((string) state.Parameters[0]);
        if(!state.Abort) bitmap = FlickrPhotoDownloader.DownloadPhoto(connector, details.ID, FlickrConnector.GetPhotoSourceUrl(connector.Provider, details.Farm, details.Server, details.ID, details.Secret, StringTable.bha(-1677520648), StringTable.bha(-1677520650)));
        if(!state.Abort) AddPhoto(bitmap, details, (System.DateTime) state.Parameters[1]);
    }

    /// <summary>
    /// Re-posts itself to the UI thread, then adds the thumbnail only if the stamp still matches
    /// the current load. Progress is the loaded share as a percentage: 3 of 12 loaded gives 25. The
    /// guard keeps the value at most 100. The photo details go into the image Tag, which the
    /// selection, open, view and delete code read back.
    /// </summary>
    private void AddPhoto(System.Drawing.Bitmap bitmap, FullPhotoDetails details, System.DateTime stamp) {
        if(fpImages.InvokeRequired) {
            fpImages.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate {
                AddPhoto(bitmap, details, stamp);
            });
            return;
        }
        if(stamp == loadStamp) {
            lock(pbLoader) {
                photosLoaded++;
                if(photosLoaded <= photosTotal) pbLoader.Value = (int) (((float) photosLoaded / (float) photosTotal) * 100);
                GraphicImage image = new GraphicImage(fpImages, bitmap);
                image.Caption = Dranefen.General.Text.RemoveTags(details.Title);
                image.Tag = details;
                fpImages.Images.Add(image, true);
            }
        }
    }

    /// <summary>
    /// Invoked synchronously so that the thumbnails are cleared before the timer can queue new
    /// work. It sets the download button to its loading state and hides the progress bar until the
    /// page worker reports.
    /// </summary>
    private void PrepareLoading() {
        if(this.InvokeRequired) {
            this.Invoke((MethodInvoker)PrepareLoading);
            return;
        }
        this.Cursor = Cursors.AppStarting;
        SetStopState(false);
        ibDownload.Enabled = true;
        phPages.SelectedPanel = pgImages;
        fpImages.Images.Clear(true);
        hasPhotos = false;
        lbPages.Text = string.Format(StringTable.bha(-1677507331), currentPage);
        pbLoader.Value = 0;
        pbLoader.Visible = false;
    }

    /// <summary>
    /// Called from the page worker. The paging bar appears only when there is more than one page;
    /// the progress bar becomes visible now that the photo count is known.
    /// </summary>
    private void ShowPaging() {
        if(this.InvokeRequired) {
            this.Invoke((MethodInvoker)ShowPaging);
            return;
        }
        UpdatePaging();
        pnlPaging.Visible = totalPages > 1L;
        pbLoader.Visible = true;
    }

    /// <summary>
    /// Returns the download button to its idle state, resets the progress and restores the cursor;
    /// callers run it on the UI thread.
    /// </summary>
    private void FinishLoading() {
        SetStopState(true);
        ibDownload.Enabled = true;
        pbLoader.Value = 0;
        pbLoader.Visible = false;
        this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Marshals to the UI thread with a blocking Invoke before aborting the queue.
    /// </summary>
    private void AbortThreads() {
        if(this.InvokeRequired) {
            this.Invoke((MethodInvoker)AbortThreads);
            return;
        }
        threadQueue.Abort(Dranefen.General.Threading.AbortMethods.Abort, true);
    }

    /// <summary>
    /// Page buttons and the page spinner go through this, so every page change becomes a new
    /// history entry that keeps the current target and arguments.
    /// </summary>
    private void ReloadCurrent() {
        PushPageDefault(pageTarget, pageArguments);
    }

    private void AttachQueueEvents() {
        threadQueue.AllThreadsCompleted += OnAllThreadsCompleted;
        threadQueue.AllThreadsAborted += OnAllThreadsAborted;
        threadQueue.ThreadThrewException += OnThreadException;
    }

    /// <summary>
    /// The Tag records the button's state. "~stop" is set when idle or finished, and clicking it
    /// then starts a fresh load. "~continue" is set while loading, and clicking it then aborts the
    /// queue through RestartLoading.
    /// </summary>
    private void OnDownloadButtonClick(object sender, System.EventArgs e) {
        if((string) ibDownload.Tag == "~stop") {
            SetStopState(false);
            ibDownload.Enabled = false;
            RefreshPageLoad();
        } else RestartLoading();
    }

    /// <summary>
    /// Puts the button in its idle state, aborts all queued workers and leaves the button enabled;
    /// the queue's abort event then finishes the UI reset.
    /// </summary>
    public void RestartLoading() {
        SetStopState(true);
        ibDownload.Enabled = false;
        AbortThreads();
        ibDownload.Enabled = true;
    }

    private void SetStopState(bool stopped) {
        if(stopped) {
            ibDownload.Text = "Остановить";
            ibDownload.Image = ImageResources.baj();
            ibDownload.Tag = "~stop";
        } else {
            ibDownload.Text = "Возобновить";
            ibDownload.Image = ImageResources.bar();
            ibDownload.Tag = "~continue";
        }
    }

    public string GetTitle() {
        return hMain.Text;
    }

    public void SetTitle(string title) {
        hMain.Text = title;
    }

    public bool HasPhotos() {
        return hasPhotos;
    }

    public bool GetAllowDragDrop() {
        return fpImages.AllowDragDrop;
    }

    public void SetAllowDragDrop(bool allow) {
        fpImages.AllowDragDrop = allow;
    }

    public bool GetSelectionEnabled() {
        return fpImages.SelectionEnabled;
    }

    public void SetSelectionEnabled(bool enabled) {
        fpImages.SelectionEnabled = enabled;
    }

    public System.Drawing.Size GetImageSize() {
        return fpImages.ImageSize;
    }

    public void SetImageSize(System.Drawing.Size size) {
        fpImages.ImageSize = size;
    }

    public bool GetShowImageCaption() {
        return fpImages.ShowImageCaption;
    }

    public void SetShowImageCaption(bool show) {
        fpImages.ShowImageCaption = show;
    }

    public int GetHorizontalSpacing() {
        return fpImages.HorizontalSpacing;
    }

    public void SetHorizontalSpacing(int spacing) {
        fpImages.HorizontalSpacing = spacing;
    }

    public int GetVerticalSpacing() {
        return fpImages.VerticalSpacing;
    }

    public void SetVerticalSpacing(int spacing) {
        fpImages.VerticalSpacing = spacing;
    }

    public long GetPageSize() {
        return pageSize;
    }

    /// <summary>
    /// Clamps to the range 1..100: 0 becomes 1, and 250 becomes 100. The new size takes effect on
    /// the next load.
    /// </summary>
    public void SetPageSize(long size) {
        pageSize = Math.Min(Math.Max(1L, size), 100L);
    }

    public ToolStripDropDown GetMoreDropDown() {
        return this.cmiShortcuts.DropDown;
    }

    public void SetMoreDropDown(ToolStripDropDown dropDown) {
        this.cmiShortcuts.DropDown = dropDown;
        // The shortcuts item is enabled only while a drop-down is attached.
        this.cmiShortcuts.Enabled = !(dropDown == null);
    }

    /// <summary>
    /// Entries come from each selected image's Tag; an image whose Tag is not FullPhotoDetails
    /// yields null.
    /// </summary>
    public FullPhotoDetails[] GetSelectedPhotos() {
        FullPhotoDetails[] photos = new FullPhotoDetails[fpImages.Selection.Count];
        for(int i = 0; i < fpImages.Selection.Count; i++) photos[i] = fpImages.Selection[i].Tag as FullPhotoDetails;
        return photos;
    }

    public bool GetShowsNavigation() {
        return showsNavigation;
    }

    public void SetShowsNavigation(bool show) {
        showsNavigation = show;
        UpdateNavigationVisibility();
    }

    public string GetEmptyText() {
        return emptyText;
    }

    public void SetEmptyText(string text) {
        emptyText = text;
        // Invalidates so that OnImagesPaint redraws the empty-state text at once.
        fpImages.Invalidate();
    }

    public int GetImageCount() {
        return fpImages.Images.Count;
    }

    public long GetTotalPages() {
        return totalPages;
    }

    public void SetTotalPages(long pages) {
        totalPages = pages;
        UpdatePaging();
    }

    public long GetCurrentPage() {
        return currentPage;
    }

    public void SetCurrentPage(long page) {
        currentPage = page;
        UpdatePaging();
    }

    /// <summary>
    /// UpdatePaging disables these buttons at the edges, which keeps currentPage within
    /// 1..totalPages; for example, on page 1 of 5 only next and last are enabled.
    /// </summary>
    private void OnFirstPageClick(object sender, System.EventArgs e) {
        currentPage = 1L;
        UpdatePaging();
        ReloadCurrent();
    }

    private void OnPrevPageClick(object sender, System.EventArgs e) {
        currentPage--;
        UpdatePaging();
        ReloadCurrent();
    }

    private void OnNextPageClick(object sender, System.EventArgs e) {
        currentPage++;
        UpdatePaging();
        ReloadCurrent();
    }

    private void OnLastPageClick(object sender, System.EventArgs e) {
        currentPage = totalPages;
        UpdatePaging();
        ReloadCurrent();
    }

    /// <summary>
    /// The guard ignores changes made by UpdatePaging. The decimal value is cast to int before
    /// being stored as the new page.
    /// </summary>
    private void OnPageValueChanged(object sender, System.EventArgs e) {
        if(!updatingPage) {
            updatingPage = true;
            currentPage = (int) nudPage.Value;
            ReloadCurrent();
            updatingPage = false;
        }
    }

    private void OnPageLeave(object sender, System.EventArgs e) {
        nudPage.Visible = false;
        lbPages.Visible = true;
    }

    private void OnPagesLabelClick(object sender, System.EventArgs e) {
        nudPage.Visible = true;
        lbPages.Visible = false;
    }

    /// <summary>
    /// Keeps the spinner centered: a 600-pixel bar and an 80-pixel spinner give a Left of 260.
    /// </summary>
    private void OnPagingLayout(object sender, System.Windows.Forms.LayoutEventArgs e) {
        nudPage.Left = (pnlPaging.Width - nudPage.Width) / 2;
    }

    /// <summary>
    /// Escape and Enter both swap the spinner back to the label. The value itself was already
    /// applied through ValueChanged.
    /// </summary>
    private void OnPageKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
        if(e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == System.Windows.Forms.Keys.Return) {
            nudPage.Visible = false;
            lbPages.Visible = true;
        }
    }

    /// <summary>
    /// Re-posts itself with BeginInvoke when called from a worker. Maximum is set before Value
    /// because NumericUpDown rejects a Value above Maximum. For example, moving to page 5 of 8
    /// while Maximum is still 1 would throw if the order were reversed. The guard flag keeps these
    /// assignments from reloading.
    /// </summary>
    private void UpdatePaging() {
        if(this.InvokeRequired) {
            this.BeginInvoke((MethodInvoker)UpdatePaging);
            return;
        }
        ibFirstPage.Enabled = totalPages > 1L && currentPage > 1L;
        ibPrevPage.Enabled = currentPage > 1L;
        ibNextPage.Enabled = currentPage < totalPages;
        ibLastPage.Enabled = totalPages > 1L && currentPage < totalPages;
        lbPages.Text = string.Format(StringTable.bha(-1677507394), currentPage, totalPages);
        updatingPage = true;
        nudPage.Visible = false;
        lbPages.Visible = true;
        nudPage.Maximum = totalPages;
        nudPage.Value = currentPage;
        updatingPage = false;
    }

    private void OnImageMouseDoubleClick(object sender, ImageMouseEventArgs e) {
        OnImageDoubleClick(sender, new PhotoMouseEventArgs(e.Image.Tag as FullPhotoDetails, e.MouseEventArgs));
    }

    private void OnImageMouseClick(object sender, ImageMouseEventArgs e) {
        OnImageClick(sender, new PhotoMouseEventArgs(e.Image.Tag as FullPhotoDetails, e.MouseEventArgs));
    }

    /// <summary>
    /// Modifiers must match exactly. Delete, F5 and Enter work only without modifiers, and Ctrl+A,
    /// Ctrl+D and Ctrl+E only with Control alone; Ctrl+Shift+A does nothing.
    /// </summary>
    private void OnImagesKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
        switch(e.Modifiers) {
            case System.Windows.Forms.Keys.None:
                switch(e.KeyCode) {
                    case System.Windows.Forms.Keys.Delete:
                        DeleteSelectedPhotos();
                        break;
                    case System.Windows.Forms.Keys.F5:
                        RefreshPage();
                        break;
                    case System.Windows.Forms.Keys.Return:
                        OpenSelectedPhotos();
                        break;
                }
                break;
            case System.Windows.Forms.Keys.Control:
                switch(e.KeyCode) {
                    case System.Windows.Forms.Keys.A:
                        fpImages.SelectAll();
                        break;
                    case System.Windows.Forms.Keys.D:
                        fpImages.Selection.Clear();
                        break;
                    case System.Windows.Forms.Keys.E:
                        ViewSelectedPhoto();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Draws emptyText centered over the panel only while it holds no thumbnails.
    /// </summary>
    private void OnImagesPaint(object sender, System.Windows.Forms.PaintEventArgs e) {
        System.Drawing.StringFormat format = new System.Drawing.StringFormat();
        format.Alignment = System.Drawing.StringAlignment.Center;
        format.LineAlignment = System.Drawing.StringAlignment.Center;
        if(fpImages.Images.Count == 0) e.Graphics.DrawString(emptyText, fpImages.Font, new System.Drawing.SolidBrush(fpImages.ForeColor), fpImages.ClientRectangle, format);
        format.Dispose();
    }

    private void OnSelectAllClick(object sender, System.EventArgs e) {
        fpImages.SelectAll();
    }

    private void OnClearSelectionClick(object sender, System.EventArgs e) {
        fpImages.Selection.Clear();
    }

    private void OnRefreshClick(object sender, System.EventArgs e) {
        RefreshPage();
    }

    /// <summary>
    /// Sets the download button to its loading state and disables it, then reloads the same target
    /// and page without adding history.
    /// </summary>
    public void RefreshPage() {
        SetStopState(false);
        ibDownload.Enabled = false;
        RefreshPageLoad();
    }

    /// <summary>
    /// Setting a new stamp first makes any worker still running discard its results. It then clears
    /// the thumbnails, paging, target and history, and hides the navigation buttons, leaving
    /// nothing to reload until the next PushPage.
    /// </summary>
    public void ResetGallery() {
        loadStamp = System.DateTime.Now;
        if(startTimer != null) startTimer.Dispose();
        AbortThreads();
        fpImages.Images.Clear(true);
        lbPages.Text = StringTable.bha(-1677506529);
        SetStopState(true);
        totalPages = 1L;
        currentPage = 1L;
        UpdatePaging();
        photosLoaded = 0L;
        pageArguments = null;
        pageTarget = null;
        SetShowsNavigation(false);
        history.Clear();
        historyPosition = 0;
    }

    private void OnViewImageClick(object sender, System.EventArgs e) {
        ViewSelectedPhoto();
    }

    /// <summary>
    /// Raises the view request for the first selected image only, and only if the last context-menu
    /// check allowed viewing.
    /// </summary>
    private void ViewSelectedPhoto() {
        if(canView && fpImages.Selection.Count > 0) {
            FullPhotoDetails picture = fpImages.Selection[0].Tag as FullPhotoDetails;
            OnPhotoViewRequested(this, new PhotoDetailsEventArgs(picture));
        }
    }

    private void OnOpenPhotoClick(object sender, System.EventArgs e) {
        OpenSelectedPhotos();
    }

    /// <summary>
    /// Raises one open request per selected image.
    /// </summary>
    private void OpenSelectedPhotos() {
        foreach(GraphicImage image in fpImages.Selection) {
            FullPhotoDetails picture = image.Tag as FullPhotoDetails;
            OnPhotoOpenRequested(this, new PhotoDetailsEventArgs(picture));
        }
    }

    private void OnDeleteImageClick(object sender, System.EventArgs e) {
        DeleteSelectedPhotos();
    }

    /// <summary>
    /// canDelete is the value from the last time the image context menu opened, so the Delete key
    /// does nothing until that menu has been shown for a deletable selection. The confirmation
    /// defaults to its second button. The selection is copied to a list before the loop because
    /// removing images can change it. Each photo is deleted on its own: a failure shows an error
    /// and the loop moves on to the next.
    /// </summary>
    private void DeleteSelectedPhotos() {
        if(!canDelete) return;
        if(fpImages.Selection == null || fpImages.Selection.Count == 0) {
            Dranefen.GUI.MsgBox.Show(StringTable.bha(-1677507456), StringTable.bha(-1677507463), MessageBoxButtons.OK, MessageBoxIcon.Asterisk, this);
            return;
        }
        string question = string.Format(StringTable.bha(-1677507506), ((fpImages.Selection.Count > 1) ? StringTable.bha(-1677507582) : StringTable.bha(-1677507530)));
        DialogResultType answer = Dranefen.GUI.MsgBox.Show(question, StringTable.bha(-1677493870), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, this);
        if (answer == DialogResultType.Yes) {
            Cursor = Cursors.WaitCursor;
            foreach(GraphicImage image in new List<GraphicImage>(fpImages.Selection)) {
                FullPhotoDetails picture = image.Tag as FullPhotoDetails;
                try {
                    connector.Photos_Delete(picture.ID);
                    fpImages.Images.Remove(image);
                    OnPhotoDeleted(this, new PhotoDetailsEventArgs(picture));
                } catch(Dranefen.FlickrServices.FlickrException ex) {
                    Dranefen.GUI.MsgBox.Show(string.Format(StringTable.bha(-1677507555), picture.Title, ex.Error), StringTable.bha(-1677507600), MessageBoxButtons.OK, MessageBoxIcon.Error, TopLevelControl);
                } catch(Exception ex) {
                    MsgBox.Show(string.Format(StringTable.bha(-1677507636), picture.Title, ex.Message), StringTable.bha(-1677507600), MessageBoxButtons.OK, MessageBoxIcon.Error, TopLevelControl);
                }
            }
            Cursor = Cursors.Default;
        }
    }

    private void OnSaveClick(object sender, System.EventArgs e) {
        SaveSelectedPhotos(AppServices.SynchronizerConfiguration.GetStorageFolder());
    }

    /// <summary>
    /// Collects the details of the selected images and hands them, with the connector and the
    /// target folder, to a modal dialog that is disposed once it closes.
    /// </summary>
    private void SaveSelectedPhotos(string folder) {
        FullPhotoDetails[] photos = new Dranefen.FlickrServices.FullPhotoDetails[fpImages.Selection.Count];
        for(int i = 0; i < fpImages.Selection.Count; i++) photos[i] = fpImages.Selection[i].Tag as FullPhotoDetails;
        PhotoSendDialog ffrm = new PhotoSendDialog(connector, photos, folder);
        ffrm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        ffrm.ShowDialog(this);
        ffrm.Dispose();
        ffrm = null;
    }

    private void OnHistoryBackMenuClick(object sender, System.EventArgs e) {
        GoBack();
    }

    private void OnHistoryForwardMenuClick(object sender, System.EventArgs e) {
        GoForward();
    }

    private void OnHistoryBackClick(object sender, System.EventArgs e) {
        GoBack();
    }

    private void OnHistoryForwardClick(object sender, System.EventArgs e) {
        GoForward();
    }

    /// <summary>
    /// Decrements the position, then replays the entry now current: from position 3 it moves to 2
    /// and reads history[1]. It restores that entry's page, page size and title before loading.
    /// UpdateHistoryButtons keeps the position at or above 2 before this runs.
    /// </summary>
    private void GoBack() {
        historyPosition--;
        PendingCall entry = history[historyPosition - 1];
        currentPage = entry.GetPage();
        pageSize = entry.GetPageSize();
        SetTitle(entry.GetName());
        LoadPage(entry.GetTarget(), entry.GetArguments());
    }

    /// <summary>
    /// Mirror of GoBack: from position 2 of 3 it moves to 3 and replays history[2].
    /// </summary>
    private void GoForward() {
        historyPosition++;
        PendingCall entry = history[historyPosition - 1];
        currentPage = entry.GetPage();
        pageSize = entry.GetPageSize();
        SetTitle(entry.GetName());
        LoadPage(entry.GetTarget(), entry.GetArguments());
    }

    /// <summary>
    /// Works out delete and view rights each time the menu opens. For one selected photo, delete
    /// needs the caller to own it and the permission level to be at least Delete, and view
    /// additionally needs a pro account. For several selected photos, the permission must equal
    /// Delete and the caller must own every photo. Any exception, such as a network error while
    /// reading owner or account data, disables both menus, shows a message and cancels the menu.
    /// </summary>
    private void OnImageContextShowing(object sender, ImageContextEventArgs e) {
        cmGeneralContextMenu.Enabled = cmImageContextMenu.Enabled = true;
        OnContextMenuShowing(this, System.EventArgs.Empty);
        try {
            if(fpImages.Selection.Count == 1) {
                FullPhotoDetails picture = (fpImages.Selection[0].Tag as FullPhotoDetails);
                tsmiDeleteImage.Enabled = canDelete = (((picture.Owner.NSID == connector.Caller.ID)
                                       && connector.ApplicationPermissoions >= PermissionLevels.Delete));
                tsmiViewImage.Enabled = canView = tsmiDeleteImage.Enabled && connector.AccountDetails.IsPro == 1;
                tsmiOpenPhoto.Enabled = true;
            } else {
                canDelete = connector.ApplicationPermissoions == PermissionLevels.Delete;
                if (canDelete) {
                   foreach(GraphicImage image in fpImages.Selection) 
                       if((image.Tag as FullPhotoDetails).Owner.NSID != connector.Caller.ID ||
                          connector.ApplicationPermissoions < PermissionLevels.Delete) {
                               canDelete = false;
                               break;
                           }
                }
                tsmiDeleteImage.Enabled = canDelete;
                tsmiViewImage.Enabled = canView = false;
                tsmiOpenPhoto.Enabled = true;
            }
        } catch (Exception ex) {
            cmGeneralContextMenu.Enabled = cmImageContextMenu.Enabled = false;
            string message = "Во время получения информации о фотографии возникла ошибка " + ex.Message;
            if (ex is System.Net.WebException) message += ". Возможно, проблема с интернет-подключением";
            Dranefen.GUI.MsgBox.Show(message, "Ошибка при получении информации", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
            e.Cancel = true;
            return;
        }
    }

    private void OnGeneralContextShowing(object sender, ContextEventArgs e) { }

    /// <summary>
    /// Starts the folder dialog at the last folder chosen, remembers the new choice for next time,
    /// and saves only when the dialog returns OK.
    /// </summary>
    private void OnSaveAsClick(object sender, System.EventArgs e) {
        System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
        dialog.Description = StringTable.bha(-1677507814);
        if(!string.IsNullOrEmpty(lastSaveFolder)) dialog.SelectedPath = lastSaveFolder;
        System.Windows.Forms.DialogResult result = dialog.ShowDialog(this);
        if(result == System.Windows.Forms.DialogResult.OK) {
            lastSaveFolder = dialog.SelectedPath;
            SaveSelectedPhotos(dialog.SelectedPath);
        }
    }
}
