using System.Windows.Forms;

public sealed partial class AutoDesignerPanel
{
    private System.Windows.Forms.ListView pagesListView;
    private System.Windows.Forms.ColumnHeader pageNumberColumnHeader;
    private System.Windows.Forms.ColumnHeader pageTitleColumnHeader;
    private System.Windows.Forms.ColumnHeader pageCopyColumnHeader;
    private System.Windows.Forms.Panel layerEditorPanel;
    private Dranefen.GUI.Menu taskMenu;

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.toolTip = new Dranefen.GUI.Components.ToolTip();
        this.mainPanel = new System.Windows.Forms.Panel();
        this.topSpacerPanel = new System.Windows.Forms.Panel();
        this.bottomSpacerPanel = new System.Windows.Forms.Panel();
        this.headerPanel = new System.Windows.Forms.Panel();
        this.headerContentPanel = new System.Windows.Forms.Panel();
        this.header = new Dranefen.GUI.Header();
        this.toolbarPanel = new System.Windows.Forms.Panel();
        this.separator = new Dranefen.GUI.Separator();
        this.newIconButton = new Dranefen.GUI.IconButton();
        this.openIconButton = new Dranefen.GUI.IconButton();
        this.saveIconButton = new Dranefen.GUI.IconButton();
        this.exportIconButton = new Dranefen.GUI.IconButton();
        this.printIconButton = new Dranefen.GUI.IconButton();
        this.uploadIconButton = new Dranefen.GUI.IconButton();
        this.undoIconButton = new Dranefen.GUI.IconButton();
        this.redoIconButton = new Dranefen.GUI.IconButton();
        this.zoomInIconButton = new Dranefen.GUI.IconButton();
        this.zoomOutIconButton = new Dranefen.GUI.IconButton();
        this.settingsIconButton = new Dranefen.GUI.IconButton();
        this.generateButton = new Dranefen.GUI.Button();
        this.statusPanel = new System.Windows.Forms.Panel();
        this.statusLabel = new System.Windows.Forms.Label();
        this.progressPanel = new System.Windows.Forms.Panel();
        this.progressBar = new Dranefen.GUI.ProgressBar();
        this.abortButton = new Dranefen.GUI.Button();
        this.mainPanelsHost = new Dranefen.GUI.PanelsHost();
        this.welcomeHostedPanel = new Dranefen.GUI.HostedPanel();
        this.startSimplePanel = new Dranefen.GUI.SimplePanel();
        this.startLinksPanel = new System.Windows.Forms.Panel();
        this.linksPanel = new System.Windows.Forms.Panel();
        this.newDesignLinkLabel = new System.Windows.Forms.LinkLabel();
        this.openDesignLinkLabel = new System.Windows.Forms.LinkLabel();
        this.recentDesignsLinkLabel = new System.Windows.Forms.LinkLabel();
        this.browseButton = new Dranefen.GUI.Button();
        this.editorHostedPanel = new Dranefen.GUI.HostedPanel();
        this.editorAreaPanel = new System.Windows.Forms.Panel();
        this.applicator = new Applicator();
        this.zoomControlBox = new Dranefen.GUI.ZoomControlBox();
        this.leftPanel = new System.Windows.Forms.Panel();
        this.sideTabsHost = new Dranefen.GUI.TabbedPanelsHost();
        this.layersHostedPanel = new Dranefen.GUI.HostedPanel();
        this.layersUsagePanel = new System.Windows.Forms.Panel();
        this.layersUsageListView = new System.Windows.Forms.ListView();
        this.layerTitleColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.usageCountColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.layersButtonsPanel = new System.Windows.Forms.Panel();
        this.applyLayerButton = new Dranefen.GUI.Button();
        this.previewPanel = new System.Windows.Forms.Panel();
        this.previewPictureBox = new System.Windows.Forms.PictureBox();
        this.rightPanel = new System.Windows.Forms.Panel();
        this.taskPanel = new Dranefen.GUI.TaskPanel();
        this.taskMenu = new Dranefen.GUI.Menu();
        this.newMenuItem = new Dranefen.GUI.MenuItem();
        this.openMenuItem = new Dranefen.GUI.MenuItem();
        this.saveMenuItem = new Dranefen.GUI.MenuItem();
        this.saveAsMenuItem = new Dranefen.GUI.MenuItem();
        this.exportMenuItem = new Dranefen.GUI.MenuItem();
        this.printMenuItem = new Dranefen.GUI.MenuItem();
        this.settingsMenuItem = new Dranefen.GUI.MenuItem();
        this.propertiesTabsHost = new Dranefen.GUI.TabbedPanelsHost();
        this.pageHostedPanel = new Dranefen.GUI.HostedPanel();
        this.pagesListView = new System.Windows.Forms.ListView();
        this.pageNumberColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.pageTitleColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.pageCopyColumnHeader = new System.Windows.Forms.ColumnHeader();
        this.templateHostedPanel = new Dranefen.GUI.HostedPanel();
        this.layerEditorPanel = new System.Windows.Forms.Panel();
        this.settingsHostedPanel = new Dranefen.GUI.HostedPanel();
        this.editorPanelsHost = new Dranefen.GUI.PanelsHost();
        this.dialogButtonsPanel = new System.Windows.Forms.Panel();
        this.okButton = new Dranefen.GUI.Button();
        this.cancelButton = new Dranefen.GUI.Button();
        this.layersContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.pageContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.addPageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.removePageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.zoomContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.zoomToFitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.zoom50MenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.zoom100MenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.resetZoomMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.editContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.applyLayerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.removeLayerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.editSeparator1 = new System.Windows.Forms.ToolStripSeparator();
        this.moveUpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.moveDownMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.editSeparator2 = new System.Windows.Forms.ToolStripSeparator();
        this.copyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.pasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.duplicateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.resetMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.SuspendLayout();
        // 
        // toolbar
        // 
        SetupToolbarButton(this.newIconButton, "New", "Create a new design (Ctrl+N)");
        SetupToolbarButton(this.openIconButton, "Open", "Open a design (Ctrl+O)");
        SetupToolbarButton(this.saveIconButton, "Save", "Save the design (Ctrl+S)");
        SetupToolbarButton(this.exportIconButton, "Export", "Export the pages as images (Ctrl+E)");
        SetupToolbarButton(this.printIconButton, "Print", "Print preview (Ctrl+P)");
        SetupToolbarButton(this.uploadIconButton, "Upload", "Upload the pages (Ctrl+U)");
        SetupToolbarButton(this.undoIconButton, "Undo", "Undo the last layer change");
        SetupToolbarButton(this.redoIconButton, "Redo", "Redo the layer change");
        SetupToolbarButton(this.zoomInIconButton, "Zoom in", "Zoom in (Ctrl++)");
        SetupToolbarButton(this.zoomOutIconButton, "Zoom out", "Zoom out (Ctrl+-)");
        SetupToolbarButton(this.settingsIconButton, "Settings", "Template settings (Alt+S)");
        this.generateButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.generateButton.Name = "generateButton";
        this.generateButton.Size = new System.Drawing.Size(90, 26);
        this.generateButton.Text = "Regenerate";
        this.toolTip.SetToolTip(this.generateButton, "Regenerate the page (F5)");
        this.separator.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.separator.Name = "separator";
        this.separator.Size = new System.Drawing.Size(800, 1);
        this.toolbarPanel.Controls.Add(this.generateButton);
        this.toolbarPanel.Controls.Add(this.separator);
        this.toolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.toolbarPanel.Name = "toolbarPanel";
        this.toolbarPanel.Size = new System.Drawing.Size(800, 30);
        // 
        // header
        // 
        this.header.Dock = System.Windows.Forms.DockStyle.Fill;
        this.header.Name = "header";
        this.header.Text = "Album designer";
        this.headerContentPanel.Controls.Add(this.header);
        this.headerContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.headerContentPanel.Name = "headerContentPanel";
        this.headerPanel.Controls.Add(this.headerContentPanel);
        this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.headerPanel.Name = "headerPanel";
        this.headerPanel.Size = new System.Drawing.Size(800, 26);
        this.topSpacerPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.topSpacerPanel.Name = "topSpacerPanel";
        this.topSpacerPanel.Size = new System.Drawing.Size(800, 2);
        this.bottomSpacerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.bottomSpacerPanel.Name = "bottomSpacerPanel";
        this.bottomSpacerPanel.Size = new System.Drawing.Size(800, 2);
        // 
        // status and progress
        // 
        this.statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.statusLabel.Name = "statusLabel";
        this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.statusPanel.Controls.Add(this.statusLabel);
        this.statusPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.statusPanel.Name = "statusPanel";
        this.statusPanel.Size = new System.Drawing.Size(800, 20);
        this.progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
        this.progressBar.Name = "progressBar";
        this.abortButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.abortButton.Name = "abortButton";
        this.abortButton.Size = new System.Drawing.Size(80, 22);
        this.abortButton.Text = "Abort";
        this.progressPanel.Controls.Add(this.progressBar);
        this.progressPanel.Controls.Add(this.abortButton);
        this.progressPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.progressPanel.Name = "progressPanel";
        this.progressPanel.Size = new System.Drawing.Size(800, 22);
        this.progressPanel.Visible = false;
        // 
        // welcome page
        // 
        this.newDesignLinkLabel.AutoSize = true;
        this.newDesignLinkLabel.Location = new System.Drawing.Point(8, 8);
        this.newDesignLinkLabel.Name = "newDesignLinkLabel";
        this.newDesignLinkLabel.Text = "Create a new design: pick a template below";
        this.openDesignLinkLabel.AutoSize = true;
        this.openDesignLinkLabel.Location = new System.Drawing.Point(8, 28);
        this.openDesignLinkLabel.Name = "openDesignLinkLabel";
        this.openDesignLinkLabel.Text = "Open a saved design...";
        this.recentDesignsLinkLabel.AutoSize = true;
        this.recentDesignsLinkLabel.Location = new System.Drawing.Point(8, 48);
        this.recentDesignsLinkLabel.Name = "recentDesignsLinkLabel";
        this.recentDesignsLinkLabel.Visible = false;
        this.browseButton.Location = new System.Drawing.Point(300, 24);
        this.browseButton.Name = "browseButton";
        this.browseButton.Size = new System.Drawing.Size(90, 22);
        this.browseButton.Text = "Browse...";
        this.linksPanel.Controls.Add(this.newDesignLinkLabel);
        this.linksPanel.Controls.Add(this.openDesignLinkLabel);
        this.linksPanel.Controls.Add(this.recentDesignsLinkLabel);
        this.linksPanel.Controls.Add(this.browseButton);
        this.linksPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.linksPanel.Name = "linksPanel";
        this.startLinksPanel.Controls.Add(this.linksPanel);
        this.startLinksPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.startLinksPanel.Name = "startLinksPanel";
        this.startLinksPanel.Size = new System.Drawing.Size(800, 70);
        this.startSimplePanel.AutoScroll = true;
        this.startSimplePanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.startSimplePanel.Name = "startSimplePanel";
        this.welcomeHostedPanel.Controls.Add(this.startSimplePanel);
        this.welcomeHostedPanel.Controls.Add(this.startLinksPanel);
        this.welcomeHostedPanel.Name = "welcomeHostedPanel";
        this.welcomeHostedPanel.Text = "Welcome";
        // 
        // editor page: canvas
        // 
        this.applicator.Dock = System.Windows.Forms.DockStyle.Fill;
        this.applicator.Name = "applicator";
        this.applicator.ContextMenuStrip = this.editContextMenuStrip;
        this.zoomControlBox.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.zoomControlBox.Name = "zoomControlBox";
        this.zoomControlBox.ContextMenuStrip = this.zoomContextMenuStrip;
        this.editorAreaPanel.Controls.Add(this.applicator);
        this.editorAreaPanel.Controls.Add(this.zoomControlBox);
        this.editorAreaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.editorAreaPanel.Name = "editorAreaPanel";
        // 
        // editor page: layers and preview
        // 
        this.layerTitleColumnHeader.Text = "Layer";
        this.layerTitleColumnHeader.Width = 130;
        this.usageCountColumnHeader.Text = "Used";
        this.usageCountColumnHeader.Width = 45;
        this.layersUsageListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.layerTitleColumnHeader, this.usageCountColumnHeader });
        this.layersUsageListView.ContextMenuStrip = this.layersContextMenuStrip;
        this.layersUsageListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layersUsageListView.FullRowSelect = true;
        this.layersUsageListView.HideSelection = false;
        this.layersUsageListView.MultiSelect = false;
        this.layersUsageListView.Name = "layersUsageListView";
        this.layersUsageListView.View = System.Windows.Forms.View.Details;
        this.applyLayerButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.applyLayerButton.Name = "applyLayerButton";
        this.applyLayerButton.Text = "Apply";
        this.layersButtonsPanel.Controls.Add(this.applyLayerButton);
        this.layersButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.layersButtonsPanel.Name = "layersButtonsPanel";
        this.layersButtonsPanel.Size = new System.Drawing.Size(200, 26);
        this.layersUsagePanel.Controls.Add(this.layersUsageListView);
        this.layersUsagePanel.Controls.Add(this.layersButtonsPanel);
        this.layersUsagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layersUsagePanel.Name = "layersUsagePanel";
        this.layersHostedPanel.Controls.Add(this.layersUsagePanel);
        this.layersHostedPanel.Name = "layersHostedPanel";
        this.layersHostedPanel.Text = "Layers";
        this.sideTabsHost.Controls.Add(this.layersHostedPanel);
        this.sideTabsHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this.sideTabsHost.Name = "sideTabsHost";
        this.previewPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.previewPictureBox.Name = "previewPictureBox";
        this.previewPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.previewPanel.Controls.Add(this.previewPictureBox);
        this.previewPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.previewPanel.Name = "previewPanel";
        this.previewPanel.Size = new System.Drawing.Size(200, 150);
        this.leftPanel.Controls.Add(this.sideTabsHost);
        this.leftPanel.Controls.Add(this.previewPanel);
        this.leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
        this.leftPanel.Name = "leftPanel";
        this.leftPanel.Size = new System.Drawing.Size(200, 500);
        // 
        // editor page: pages, layer editor and menu
        // 
        this.pageNumberColumnHeader.Text = "#";
        this.pageNumberColumnHeader.Width = 30;
        this.pageTitleColumnHeader.Text = "Title";
        this.pageTitleColumnHeader.Width = 140;
        this.pageCopyColumnHeader.Text = "Copy of";
        this.pageCopyColumnHeader.Width = 60;
        this.pagesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.pageNumberColumnHeader, this.pageTitleColumnHeader, this.pageCopyColumnHeader });
        this.pagesListView.ContextMenuStrip = this.pageContextMenuStrip;
        this.pagesListView.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pagesListView.FullRowSelect = true;
        this.pagesListView.HideSelection = false;
        this.pagesListView.MultiSelect = false;
        this.pagesListView.Name = "pagesListView";
        this.pagesListView.ShowItemToolTips = true;
        this.pagesListView.View = System.Windows.Forms.View.Details;
        this.pageHostedPanel.Controls.Add(this.pagesListView);
        this.pageHostedPanel.Name = "pageHostedPanel";
        this.pageHostedPanel.Text = "Pages";
        this.layerEditorPanel.AutoScroll = true;
        this.layerEditorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.layerEditorPanel.Name = "layerEditorPanel";
        this.templateHostedPanel.Controls.Add(this.layerEditorPanel);
        this.templateHostedPanel.Name = "templateHostedPanel";
        this.templateHostedPanel.Text = "Layer";
        this.propertiesTabsHost.Controls.Add(this.pageHostedPanel);
        this.propertiesTabsHost.Controls.Add(this.templateHostedPanel);
        this.propertiesTabsHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this.propertiesTabsHost.Name = "propertiesTabsHost";
        SetupMenuItem(this.newMenuItem, "New design");
        SetupMenuItem(this.openMenuItem, "Open design");
        SetupMenuItem(this.saveMenuItem, "Save");
        SetupMenuItem(this.saveAsMenuItem, "Save as...");
        SetupMenuItem(this.exportMenuItem, "Export...");
        SetupMenuItem(this.printMenuItem, "Print preview...");
        SetupMenuItem(this.settingsMenuItem, "Template settings...");
        // The items are a Menu's, which lays them out one under another in the order added.
        this.taskMenu.Dock = System.Windows.Forms.DockStyle.Fill;
        this.taskMenu.FirstLevelBetweenSpacing = 0;
        this.taskMenu.ItemsLayoutStyle = Dranefen.GUI.Menu.LayoutStyles.Left;
        this.taskMenu.Name = "taskMenu";
        this.taskMenu.Controls.Add(this.newMenuItem);
        this.taskMenu.Controls.Add(this.openMenuItem);
        this.taskMenu.Controls.Add(this.saveMenuItem);
        this.taskMenu.Controls.Add(this.saveAsMenuItem);
        this.taskMenu.Controls.Add(this.exportMenuItem);
        this.taskMenu.Controls.Add(this.printMenuItem);
        this.taskMenu.Controls.Add(this.settingsMenuItem);
        this.taskPanel.Controls.Add(this.taskMenu);
        this.taskPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.taskPanel.Name = "taskPanel";
        this.taskPanel.Size = new System.Drawing.Size(260, 7 * 22 + 4);
        this.taskPanel.Text = "Design";
        this.rightPanel.Controls.Add(this.propertiesTabsHost);
        this.rightPanel.Controls.Add(this.taskPanel);
        this.rightPanel.Dock = System.Windows.Forms.DockStyle.Right;
        this.rightPanel.Name = "rightPanel";
        this.rightPanel.Size = new System.Drawing.Size(260, 500);
        this.editorHostedPanel.Controls.Add(this.editorAreaPanel);
        this.editorHostedPanel.Controls.Add(this.leftPanel);
        this.editorHostedPanel.Controls.Add(this.rightPanel);
        this.editorHostedPanel.Name = "editorHostedPanel";
        this.editorHostedPanel.Text = "Editor";
        // 
        // settings page: the template settings editor goes into editorPanelsHost
        // 
        this.okButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.okButton.Name = "okButton";
        this.okButton.Size = new System.Drawing.Size(80, 24);
        this.okButton.Text = "OK";
        this.cancelButton.Dock = System.Windows.Forms.DockStyle.Right;
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new System.Drawing.Size(80, 24);
        this.cancelButton.Text = "Cancel";
        this.dialogButtonsPanel.Controls.Add(this.okButton);
        this.dialogButtonsPanel.Controls.Add(this.cancelButton);
        this.dialogButtonsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.dialogButtonsPanel.Name = "dialogButtonsPanel";
        this.dialogButtonsPanel.Size = new System.Drawing.Size(800, 28);
        this.editorPanelsHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this.editorPanelsHost.Name = "editorPanelsHost";
        this.settingsHostedPanel.Controls.Add(this.editorPanelsHost);
        this.settingsHostedPanel.Controls.Add(this.dialogButtonsPanel);
        this.settingsHostedPanel.Name = "settingsHostedPanel";
        this.settingsHostedPanel.Text = "Template settings";
        // 
        // mainPanelsHost
        // 
        this.mainPanelsHost.Controls.Add(this.welcomeHostedPanel);
        this.mainPanelsHost.Controls.Add(this.editorHostedPanel);
        this.mainPanelsHost.Controls.Add(this.settingsHostedPanel);
        this.mainPanelsHost.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mainPanelsHost.Name = "mainPanelsHost";
        // 
        // context menus
        // 
        this.addPageMenuItem.Text = "Add pages...";
        this.removePageMenuItem.Text = "Remove page";
        this.pageContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.addPageMenuItem, this.removePageMenuItem });
        this.zoomToFitMenuItem.Text = "Fit";
        this.zoom50MenuItem.Text = "50%";
        this.zoom100MenuItem.Text = "100%";
        this.resetZoomMenuItem.Text = "Reset zoom";
        this.zoomContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.zoomToFitMenuItem, this.zoom50MenuItem, this.zoom100MenuItem, this.resetZoomMenuItem });
        this.applyLayerMenuItem.Text = "Apply changes";
        this.removeLayerMenuItem.Text = "Hide layer";
        this.moveUpMenuItem.Text = "Move page up";
        this.moveDownMenuItem.Text = "Move page down";
        this.copyMenuItem.Text = "Copy layer settings";
        this.pasteMenuItem.Text = "Paste layer settings";
        this.duplicateMenuItem.Text = "Duplicate page";
        this.resetMenuItem.Text = "Undo layer changes";
        this.propertiesMenuItem.Text = "Layer properties";
        this.editContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applyLayerMenuItem, this.removeLayerMenuItem, this.editSeparator1,
            this.moveUpMenuItem, this.moveDownMenuItem, this.editSeparator2,
            this.copyMenuItem, this.pasteMenuItem, this.duplicateMenuItem, this.resetMenuItem, this.propertiesMenuItem });
        // 
        // mainPanel
        // 
        this.mainPanel.Controls.Add(this.mainPanelsHost);
        this.mainPanel.Controls.Add(this.toolbarPanel);
        this.mainPanel.Controls.Add(this.headerPanel);
        this.mainPanel.Controls.Add(this.topSpacerPanel);
        this.mainPanel.Controls.Add(this.progressPanel);
        this.mainPanel.Controls.Add(this.statusPanel);
        this.mainPanel.Controls.Add(this.bottomSpacerPanel);
        this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.mainPanel.Name = "mainPanel";
        // 
        // AutoDesignerPanel
        // 
        this.Controls.Add(this.mainPanel);
        this.Name = "AutoDesignerPanel";
        this.Size = new System.Drawing.Size(890, 588);
        this.ResumeLayout(false);
    }

    private void SetupToolbarButton(Dranefen.GUI.IconButton button, string text, string toolTipText)
    {
        button.Dock = System.Windows.Forms.DockStyle.Left;
        button.Image = null;
        button.Size = new System.Drawing.Size(64, 26);
        button.Text = text;
        button.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        button.TransparentBackground = true;
        this.toolTip.SetToolTip(button, toolTipText);
        this.toolbarPanel.Controls.Add(button);
        button.BringToFront();
    }

    private void SetupMenuItem(Dranefen.GUI.MenuItem item, string text)
    {
        item.Image = null;
        item.Size = new System.Drawing.Size(250, 22);
        item.Text = text;
    }
}
