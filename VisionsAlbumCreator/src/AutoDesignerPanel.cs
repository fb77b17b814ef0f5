/*
 * Main editor panel of the auto-designer, hosted in an application host. The constructor builds
 * the controls and menus and opens on the welcome panel. It then subscribes to saves of the shared
 * static Settings, applies the settings, sizes the preview cache from them and links the zoom box
 * to the applicator. OnKeyDownPreview routes keyboard shortcuts. Ctrl+N and Ctrl+O work on any
 * panel. Editing, saving, export, print, upload and zoom keys work only while the editor panel is
 * selected. AbortAllOperations stops a running processor before the base class aborts its own
 * work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dranefen.General;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

public sealed partial class AutoDesignerPanel : BaseApplicationPanel
{
    /// <summary>
    /// Chains to the host constructor with a new VirtualHost instance.
    /// </summary>
    public AutoDesignerPanel() : this(new Dranefen.Global.VirtualHost())
    {
    }

    double displayXCoefficient = 1;
    double displayYCoefficient = 1;

    /// <summary>
    /// Holds one editor per layer, looked up by the Layer key.
    /// </summary>
    Dictionary<Layer, ItemConfigurationEditor> configuratorsCache = new Dictionary<Layer, ItemConfigurationEditor>();
    PreviewCache previewCache;
    AutoDesignerProcessor autoDesignerProcessor;
    AutoDesignerPluginBase autoDesignerPlugin;
    /// <summary>
    /// Static, so every AutoDesignerPanel reads and writes this same configuration instance.
    /// </summary>
    public static AutoDesignerConfiguration Settings = new AutoDesignerConfiguration();
    LayersContainer layersContainer;
    PagesContainer pagesContainer;
    Page constantTemplatePageElement;
    Page workingPageElement;
    PluginParameters pluginParameters;
    TemplateSettingsEditor templateParametersEditor;

    Layer CurrentLayer;
    ItemConfigurationEditor currentConfigurator;

    /// <summary>
    /// Holds the earlier configuration text.
    /// </summary>
    string previousConfigString;

    bool layoutChangeInProgress;
    Layer selectedLayer;
    Page referencePage;
    bool configurationChangedInDialog;
    bool loaded;
    Size oldFrameSize;
    Size oldGridSize;
    Dranefen.GUI.Dialogs.PrintPreviewDialog printPreviewDialog;
    bool closing;
    bool settingsChanged;
    AutoDesignerPluginBase embedderPlugin;
    PluginSettingsEditor embedderPluginSettingsEditor;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel mainPanel;
    private Dranefen.GUI.TabbedPanelsHost sideTabsHost;
    private Dranefen.GUI.HostedPanel layersHostedPanel;
    private System.Windows.Forms.Panel editorAreaPanel;
    private Dranefen.GUI.TaskPanel taskPanel;
    private Applicator applicator;
    private System.Windows.Forms.Panel progressPanel;
    private Dranefen.GUI.Button abortButton;
    private Dranefen.GUI.ProgressBar progressBar;
    private Dranefen.GUI.MenuItem newMenuItem;
    private Dranefen.GUI.MenuItem openMenuItem;
    private Dranefen.GUI.MenuItem saveMenuItem;
    private Dranefen.GUI.MenuItem saveAsMenuItem;
    private Dranefen.GUI.MenuItem exportMenuItem;
    private Dranefen.GUI.MenuItem printMenuItem;
    private Dranefen.GUI.MenuItem settingsMenuItem;
    private System.Windows.Forms.Panel headerPanel;
    private System.Windows.Forms.Panel headerContentPanel;
    private Dranefen.GUI.Header header;
    private Dranefen.GUI.PanelsHost mainPanelsHost;
    private Dranefen.GUI.HostedPanel welcomeHostedPanel;
    private Dranefen.GUI.HostedPanel editorHostedPanel;
    private Dranefen.GUI.IconButton newIconButton;
    private Dranefen.GUI.IconButton openIconButton;
    private Dranefen.GUI.IconButton saveIconButton;
    private Dranefen.GUI.IconButton printIconButton;
    private Dranefen.GUI.Components.ToolTip toolTip;
    private System.Windows.Forms.LinkLabel recentDesignsLinkLabel;
    private Dranefen.GUI.Button generateButton;
    private System.Windows.Forms.Panel layersUsagePanel;
    private System.Windows.Forms.ListView layersUsageListView;
    private System.Windows.Forms.ColumnHeader layerTitleColumnHeader;
    private System.Windows.Forms.Panel layersButtonsPanel;
    private Dranefen.GUI.Button applyLayerButton;
    private System.Windows.Forms.Panel previewPanel;
    private System.Windows.Forms.ColumnHeader usageCountColumnHeader;
    private System.Windows.Forms.PictureBox previewPictureBox;
    private Dranefen.GUI.IconButton exportIconButton;
    private Dranefen.GUI.IconButton uploadIconButton;
    private System.Windows.Forms.Panel toolbarPanel;
    private Dranefen.GUI.IconButton undoIconButton;
    private Dranefen.GUI.IconButton redoIconButton;
    private Dranefen.GUI.IconButton zoomInIconButton;
    private Dranefen.GUI.IconButton zoomOutIconButton;
    private Dranefen.GUI.ZoomControlBox zoomControlBox;
    private Dranefen.GUI.HostedPanel settingsHostedPanel;
    private Dranefen.GUI.IconButton settingsIconButton;
    private System.Windows.Forms.ContextMenuStrip layersContextMenuStrip;
    private Dranefen.GUI.Button browseButton;
    private System.Windows.Forms.Panel linksPanel;
    private System.Windows.Forms.LinkLabel openDesignLinkLabel;
    private Dranefen.GUI.SimplePanel startSimplePanel;
    private System.Windows.Forms.Panel startLinksPanel;
    private System.Windows.Forms.LinkLabel newDesignLinkLabel;
    private Dranefen.GUI.PanelsHost editorPanelsHost;
    private Dranefen.GUI.HostedPanel pageHostedPanel;
    private Dranefen.GUI.HostedPanel templateHostedPanel;
    private System.Windows.Forms.Panel dialogButtonsPanel;
    private Dranefen.GUI.Button okButton;
    private Dranefen.GUI.Button cancelButton;
    private Dranefen.GUI.TabbedPanelsHost propertiesTabsHost;
    private System.Windows.Forms.Panel statusPanel;
    private System.Windows.Forms.Label statusLabel;
    private System.Windows.Forms.ContextMenuStrip pageContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem addPageMenuItem;
    private System.Windows.Forms.ToolStripMenuItem removePageMenuItem;
    private System.Windows.Forms.ContextMenuStrip zoomContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem zoomToFitMenuItem;
    private System.Windows.Forms.ToolStripMenuItem zoom50MenuItem;
    private System.Windows.Forms.ToolStripMenuItem zoom100MenuItem;
    private System.Windows.Forms.ToolStripMenuItem resetZoomMenuItem;
    private System.Windows.Forms.Panel leftPanel;
    private System.Windows.Forms.Panel rightPanel;
    private System.Windows.Forms.ContextMenuStrip editContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem applyLayerMenuItem;
    private System.Windows.Forms.ToolStripMenuItem removeLayerMenuItem;
    private System.Windows.Forms.ToolStripSeparator editSeparator1;
    private System.Windows.Forms.ToolStripMenuItem moveUpMenuItem;
    private System.Windows.Forms.ToolStripMenuItem moveDownMenuItem;
    private System.Windows.Forms.ToolStripSeparator editSeparator2;
    private System.Windows.Forms.ToolStripMenuItem copyMenuItem;
    private System.Windows.Forms.ToolStripMenuItem pasteMenuItem;
    private System.Windows.Forms.ToolStripMenuItem duplicateMenuItem;
    private System.Windows.Forms.ToolStripMenuItem resetMenuItem;
    private System.Windows.Forms.ToolStripMenuItem propertiesMenuItem;
    private System.Windows.Forms.Panel topSpacerPanel;
    private System.Windows.Forms.Panel bottomSpacerPanel;
    private Dranefen.GUI.Separator separator;

    public AutoDesignerPanel(IApplicationHost host) : base(host)
    {
        // Runs first so the controls used in the following lines exist before they are touched.
        InitializeComponent();
        CreateMenus();
        mainPanelsHost.SelectedPanel = welcomeHostedPanel;
        // Subscribes on the shared static Settings, so every constructed panel adds its own
        // handler to the same event.
        Settings.ConfigurationSaved += new EventHandler(Settings_ConfigurationSaved);
        ApplySettings();
        // Converts megabytes to bytes once, at construction. The default of 100 gives 100 × 1024 ×
        // 1024 = 104,857,600 bytes, computed in long arithmetic.
        previewCache = new PreviewCache(Settings.CacheSizeInMegabytes() * 1024L * 1024L);
        // Lets the zoom box drive the applicator's zoom.
        zoomControlBox.ZoomableControl = applicator;
        // Runs last, once the panel, settings and cache are in place.
        UpdateControlsState();
    }

    public override void OnKeyDownPreview(KeyEventArgs e)
    {
        // Keys.Control alone means exactly Ctrl is held. Ctrl+Shift or Ctrl+Alt do not match here.
        if (e.Modifiers == Keys.Control)
        {
            switch (e.KeyCode)
            {
                case Keys.N:
                    CreateNewDesign();
                    break;
                case Keys.O:
                    OpenDesign();
                    break;
            }
        }

        // The shortcuts below act only while the editor is the shown panel.
        if (mainPanelsHost.SelectedPanel == editorHostedPanel)
        {
            // Only the key code is checked, so Ctrl+F5 or Shift+F5 also regenerates the page.
            if (e.KeyCode == Keys.F5)
            {
                // Always regenerates the constant template page, not the working page.
                RegeneratePage(constantTemplatePageElement);
            }

            if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.E:
                        ExportDesign();
                        break;
                    case Keys.P:
                        ShowPrintPreview();
                        break;
                    case Keys.S:
                        SaveDesign();
                        break;
                    case Keys.U:
                        UploadDesign();
                        break;
                    case Keys.X:
                        CloseEditor(false);
                        break;
                    // Keys.Add is the numeric keypad plus and Oemplus the main keyboard one. Each
                    // press doubles the zoom, so 1 becomes 2 and then 4.
                    case Keys.Add:
                    case Keys.Oemplus:
                        applicator.Zoom = applicator.Zoom * 2f;
                        break;
                    // Each press halves the zoom, so 1 becomes 0.5 and then 0.25.
                    case Keys.Subtract:
                    case Keys.OemMinus:
                        applicator.Zoom = applicator.Zoom / 2f;
                        break;
                }
            }

            // Needs exactly Alt. Ctrl+Alt+S does not open the settings.
            if (e.Modifiers == Keys.Alt && e.KeyCode == Keys.S)
            {
                ShowSettings();
            }

            // Ctrl+Shift+S reaches only this branch, because the Ctrl-only switch above did not
            // match it. Plain Ctrl+S goes to SaveDesign instead.
            if (e.Modifiers == (Keys.Shift | Keys.Control) && e.KeyCode == Keys.S)
            {
                SaveDesignAs();
            }
        }

        // The base class always receives the event afterwards, including for keys handled above,
        // since e.Handled is not set here.
        base.OnKeyDownPreview(e);
    }

    public override void AbortAllOperations()
    {
        // The processor may not exist yet, so it is checked before aborting.
        if (autoDesignerProcessor != null)
        {
            autoDesignerProcessor.Abort();
        }
        // The processor is stopped before the base class aborts its own operations.
        base.AbortAllOperations();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
}
