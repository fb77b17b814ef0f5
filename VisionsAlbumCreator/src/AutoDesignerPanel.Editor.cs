/*
 * Wires the toolbar, task menu, welcome links and context menus to design actions, then carries a
 * design from the choice of template through editing, saving and rendering. The open design lives
 * in shared fields: the plug-in and its parameters, the pages container, the page shown
 * (constantTemplatePageElement) and the page whose layers are edited (workingPageElement, which is
 * the original when the shown page is a copy). Page actions end in RefreshPages and ShowPage.
 * Layer actions go through SetLayerConfiguration or LayerChanged, which drop cached renderings and
 * call RegeneratePage. The background processor reports on other threads, so its handlers re-enter
 * through BeginInvoke before they touch controls. Export, print and upload render every page again
 * at a chosen size behind a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using TemplateUserState = Dranefen.AutoDesigner.TemplateUserState;
using Dranefen.General;
using Dranefen.GUI;
using Dranefen.PluginServices;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

public sealed partial class AutoDesignerPanel
{
    /// <summary>
    /// The open and save dialogs share this filter; each pair is a label and a pattern, and the
    /// first pair is the one selected when a dialog opens.
    /// </summary>
    const string DesignFileFilter = "Album designs (*.xml)|*.xml|All files (*.*)|*.*";

    /// <summary>
    /// Saved with the design so OpenDesign can find the plug-in's controller again; new designs get
    /// it from FindPluginGuid and opened ones from the file.
    /// </summary>
    Guid pluginGuid;
    /// <summary>
    /// Null until the design is opened or saved, and while it is null SaveDesign goes through
    /// SaveDesignAs to ask for a file.
    /// </summary>
    string designPath;
    /// <summary>
    /// The folder the open and save dialogs start in, set by opening, by Save as and by NavigateTo
    /// on a folder; CloseEditor keeps it.
    /// </summary>
    string designsFolder;
    /// <summary>
    /// Read from the settings in LoadPanelState and updated on open and save; it feeds the
    /// recent-design link and the open dialog's start folder when designsFolder is null.
    /// </summary>
    string lastDesignPath;
    /// <summary>
    /// Set by each page or layer change and cleared by a save and by CloseEditor; CanClose asks
    /// about saving only while it is true.
    /// </summary>
    bool modified;
    /// <summary>
    /// True while the template settings page was opened for a new design, so Cancel goes back to
    /// the welcome page instead of the editor.
    /// </summary>
    bool settingsForNewDesign;
    /// <summary>
    /// Rendered layers keyed by layer and scale; Processor's cache handlers read and fill it, and a
    /// layer's entry is removed when its settings, its visibility or its page's flips change.
    /// </summary>
    VisionsAlbumCreator.PageLayerCache layerCache = new VisionsAlbumCreator.PageLayerCache();
    /// <summary>
    /// Set by the copy item and read by paste and by the layers menu; CloseEditor leaves it, so a
    /// preset can be pasted into the next design.
    /// </summary>
    Applicator.LayerPreset copiedPreset;
    /// <summary>
    /// One-step undo for the last changed layer. After a change undoConfiguration holds the old
    /// settings and redoConfiguration is null; undo and redo swap which one is set, so at most one
    /// is non-null at a time.
    /// </summary>
    Layer undoLayer;
    ItemConfiguration undoConfiguration;
    ItemConfiguration redoConfiguration;
    /// <summary>
    /// The scale of the last preview render, used both as the layer cache key and by ShowPreview to
    /// place the layer areas on the scaled bitmap.
    /// </summary>
    double renderScale = 1;
    /// <summary>
    /// Kept between AskOutputScale calls so the size dialog opens on the last chosen mode.
    /// </summary>
    SurfaceScaleMode outputScaleMode = SurfaceScaleMode.SinglePageSize;
    /// <summary>
    /// The page last given to RegeneratePage; OnPreviewFinished stores the result under it, so a
    /// newer render request takes over where the result goes.
    /// </summary>
    Page renderingPage;
    /// <summary>
    /// The photos tab is made in code; its gallery stays null until the tab is first selected.
    /// </summary>
    HostedPanel photosHostedPanel = new HostedPanel();
    PhotoGalleryControl photoGallery;

    #region menus and settings

    /// <summary>
    /// Hooks every control to its action and fills the welcome page with template pickers; the
    /// controls made in InitializeComponent must exist before it runs.
    /// </summary>
    void CreateMenus()
    {
        // Toolbar buttons and the task menu items call the same methods, so either route behaves
        // alike.
        newIconButton.Click += delegate { CreateNewDesign(); };
        openIconButton.Click += delegate { OpenDesign(); };
        saveIconButton.Click += delegate { SaveDesign(); };
        exportIconButton.Click += delegate { ExportDesign(); };
        printIconButton.Click += delegate { ShowPrintPreview(); };
        uploadIconButton.Click += delegate { UploadDesign(); };
        photosHostedPanel.Name = "photosHostedPanel";
        photosHostedPanel.Text = "Photos";
        sideTabsHost.Controls.Add(photosHostedPanel);
        // The gallery, and with it the photo search, is built only on the first selection of the
        // photos tab; later selections reuse it.
        sideTabsHost.SelectedPanelChanged += delegate(object sender, PanelsHost.HostedPanelEventArgs e)
        {
            if (e.SelectedPanel == photosHostedPanel && photoGallery == null)
            {
                ShowAccountPhotos();
            }
        };
        undoIconButton.Click += delegate { UndoLayerChange(); };
        redoIconButton.Click += delegate { RedoLayerChange(); };
        // Zoom doubles or halves the current value, so three presses from 1 give 2, 4 and 8.
        zoomInIconButton.Click += delegate { applicator.Zoom = applicator.Zoom * 2f; };
        zoomOutIconButton.Click += delegate { applicator.Zoom = applicator.Zoom / 2f; };
        settingsIconButton.Click += delegate { ShowSettings(); };
        // Regenerate renders the page that is shown, which may be a copy.
        generateButton.Click += delegate { RegeneratePage(constantTemplatePageElement); };
        abortButton.Click += delegate { AbortAllOperations(); };

        newMenuItem.Click += delegate { CreateNewDesign(); };
        openMenuItem.Click += delegate { OpenDesign(); };
        saveMenuItem.Click += delegate { SaveDesign(); };
        saveAsMenuItem.Click += delegate { SaveDesignAs(); };
        exportMenuItem.Click += delegate { ExportDesign(); };
        printMenuItem.Click += delegate { ShowPrintPreview(); };
        settingsMenuItem.Click += delegate { ShowSettings(); };

        newDesignLinkLabel.LinkClicked += delegate { CreateNewDesign(); };
        openDesignLinkLabel.LinkClicked += delegate { OpenDesign(); };
        browseButton.Click += delegate { OpenDesign(); };
        // The link reopens the last design; UpdateControlsState shows it only while that file
        // exists.
        recentDesignsLinkLabel.LinkClicked += delegate { OpenDesign(lastDesignPath); };

        okButton.Click += delegate { CloseSettings(true); };
        cancelButton.Click += delegate { CloseSettings(false); };

        // RefreshPages sets the flag while it selects items, so rebuilding the list does not call
        // ShowPage again.
        pagesListView.SelectedIndexChanged += delegate
        {
            if (!layoutChangeInProgress && pagesListView.SelectedItems.Count > 0)
            {
                ShowPage((pagesListView.SelectedItems[0] as PageListItem).GetPage());
            }
        };
        pagesListView.DoubleClick += delegate { EditPage(); };
        addPageMenuItem.Click += delegate { AddPages(); };
        removePageMenuItem.Click += delegate { RemovePage(); };
        // Added in code after the designer's two items, so it is the third entry of the page menu.
        ToolStripMenuItem editPageMenuItem = new ToolStripMenuItem("Title and flip...");
        editPageMenuItem.Click += delegate { EditPage(); };
        pageContextMenuStrip.Items.Add(editPageMenuItem);

        // The same flag guards RefreshLayers, whose item selection would otherwise re-enter
        // SelectLayer.
        layersUsageListView.SelectedIndexChanged += delegate
        {
            if (!layoutChangeInProgress && layersUsageListView.SelectedItems.Count > 0)
            {
                SelectLayer(layersUsageListView.SelectedItems[0].Tag as Layer);
            }
        };
        // The layers menu is rebuilt on every opening from the current layers.
        layersContextMenuStrip.Opening += OnLayersMenuOpening;
        applyLayerButton.Click += delegate { ApplyCurrentConfigurator(); };
        // A click on the canvas selects the same layer as the list; a null selection is ignored,
        // so the open layer editor stays.
        applicator.SelectedLayerChanged += delegate
        {
            if (applicator.SelectedLayer != null)
            {
                SelectLayer(applicator.SelectedLayer);
            }
        };
        applicator.LayerApplied += OnLayerApplied;

        applyLayerMenuItem.Click += delegate { ApplyCurrentConfigurator(); };
        // Hiding sets the layer invisible instead of removing it, so it then appears in the layers
        // menu; it skips SetLayerConfiguration, so it is not recorded for undo.
        removeLayerMenuItem.Click += delegate
        {
            if (CurrentLayer != null)
            {
                CurrentLayer.Visible = false;
                LayerChanged(CurrentLayer);
            }
        };
        moveUpMenuItem.Click += delegate { MovePage(-1); };
        moveDownMenuItem.Click += delegate { MovePage(1); };
        // The configuration is cloned so later edits to the layer do not change the copied preset.
        copyMenuItem.Click += delegate
        {
            if (CurrentLayer != null && CurrentLayer.Configuration != null)
            {
                copiedPreset = new Applicator.LayerPreset(CurrentLayer.MetaData.Title, CurrentLayer.Configuration.Clone());
            }
        };
        pasteMenuItem.Click += delegate
        {
            if (CurrentLayer != null && copiedPreset != null)
            {
                ApplyLayerPreset(CurrentLayer, copiedPreset);
            }
        };
        duplicateMenuItem.Click += delegate { DuplicatePage(); };
        resetMenuItem.Click += delegate { UndoLayerChange(); };
        propertiesMenuItem.Click += delegate { propertiesTabsHost.SelectedPanel = templateHostedPanel; };
        // The edit menu's items are enabled or disabled from the current state just before it
        // shows.
        editContextMenuStrip.Opening += delegate { UpdateControlsState(); };

        // Fit and Reset zoom both fit the whole page.
        zoomToFitMenuItem.Click += delegate { applicator.Fit(AdvancedPictureBox.FitTypes.All); };
        zoom50MenuItem.Click += delegate { applicator.Zoom = 0.5f; };
        zoom100MenuItem.Click += delegate { applicator.Zoom = 1f; };
        resetZoomMenuItem.Click += delegate { applicator.Fit(AdvancedPictureBox.FitTypes.All); };

        // The template pickers are built last, once all handlers are in place.
        LoadTemplates();
    }

    /// <summary>
    /// Puts one template picker per type and category of the enabled designer plug-ins on the
    /// welcome page; a template is chosen with a click.
    /// </summary>
    void LoadTemplates()
    {
        // One picker per distinct type and category, joined by a newline into one key; two enabled
        // plug-ins of type "Album" and category "Wedding" give a single picker, which loads every
        // plug-in of that pair itself.
        List<string> groups = new List<string>();
        foreach (AutoDesignerPluginController controller in PluginsManager.AutoDesignerPlugins)
        {
            // Disabled plug-ins and controllers without a loaded instance get no picker.
            if (!controller.Enabled || controller.Instance == null)
            {
                continue;
            }
            string group = controller.Instance.Type + "\n" + controller.Instance.Category;
            if (groups.Contains(group))
            {
                continue;
            }
            groups.Add(group);
            PluginPickerControl picker = new PluginPickerControl();
            picker.Dock = DockStyle.Top;
            picker.LoadPlugins(controller.Instance.Type, controller.Instance.Category);
            // A picked template starts a new design through the overload that takes the plug-in.
            picker.AddPluginClick(delegate(object sender, PluginEventArgs e) { CreateNewDesign(e.GetPlugin()); });
            startSimplePanel.Controls.Add(picker);
            // With top docking the control in front is docked last, so each new picker goes below
            // the ones added before and the pickers read in plug-in order.
            picker.BringToFront();
        }
    }

    /// <summary>
    /// Reads the designer settings that change what the editor shows.
    /// </summary>
    void ApplySettings()
    {
        RefreshLayers();
    }

    /// <summary>
    /// Applies the saved designer settings: the preview cache is rebuilt at the new size, the layer
    /// list is redrawn and the shown page is rendered again.
    /// </summary>
    void Settings_ConfigurationSaved(object sender, EventArgs e)
    {
        settingsChanged = true;
        previewCache.Clear();
        // The size is in megabytes; 64 becomes 64 * 1024 * 1024 = 67,108,864 bytes, computed in
        // long arithmetic.
        previewCache = new PreviewCache(Settings.CacheSizeInMegabytes() * 1024L * 1024L);
        ApplySettings();
        RegeneratePage(constantTemplatePageElement);
    }

    /// <summary>
    /// Derives every enabled state from the fields; "open" means a plug-in is loaded and "hasPage"
    /// means a page is shown.
    /// </summary>
    void UpdateControlsState()
    {
        bool open = autoDesignerPlugin != null;
        bool hasPage = open && constantTemplatePageElement != null;
        saveIconButton.Enabled = saveMenuItem.Enabled = saveAsMenuItem.Enabled = open;
        exportIconButton.Enabled = exportMenuItem.Enabled = open;
        printIconButton.Enabled = printMenuItem.Enabled = open;
        uploadIconButton.Enabled = open;
        settingsIconButton.Enabled = settingsMenuItem.Enabled = open;
        zoomInIconButton.Enabled = zoomOutIconButton.Enabled = hasPage;
        generateButton.Enabled = hasPage;
        // Undo needs the saved old settings and redo the undone ones, both for the layer in
        // undoLayer.
        undoIconButton.Enabled = resetMenuItem.Enabled = undoLayer != null && undoConfiguration != null;
        redoIconButton.Enabled = undoLayer != null && redoConfiguration != null;
        // Removing needs at least two pages, so the last page can't be removed from here.
        removePageMenuItem.Enabled = open && pagesContainer != null && pagesContainer.Count > 1;
        addPageMenuItem.Enabled = open;
        applyLayerButton.Enabled = applyLayerMenuItem.Enabled = currentConfigurator != null;
        removeLayerMenuItem.Enabled = copyMenuItem.Enabled = propertiesMenuItem.Enabled = CurrentLayer != null;
        pasteMenuItem.Enabled = CurrentLayer != null && copiedPreset != null;
        duplicateMenuItem.Enabled = moveUpMenuItem.Enabled = moveDownMenuItem.Enabled = hasPage;
        // The link hides again when the remembered file no longer exists.
        recentDesignsLinkLabel.Visible = !string.IsNullOrEmpty(lastDesignPath) && File.Exists(lastDesignPath);
        if (recentDesignsLinkLabel.Visible)
        {
            recentDesignsLinkLabel.Text = "Open " + Path.GetFileNameWithoutExtension(lastDesignPath);
        }
    }

    /// <summary>
    /// Loads the remembered design path before the controls' state is derived from it.
    /// </summary>
    public override void LoadPanelState()
    {
        base.LoadPanelState();
        lastDesignPath = Settings.GetLastDesign();
        loaded = true;
        UpdateControlsState();
    }

    /// <summary>
    /// Stores the open design's path, or the earlier one when none is open, so the recent link
    /// survives closing the design.
    /// </summary>
    public override void SavePanelState()
    {
        Settings.SetLastDesign(designPath ?? lastDesignPath);
        base.SavePanelState();
    }

    /// <summary>
    /// Stops listening to the settings and empties the preview cache when the panel is disposed.
    /// </summary>
    public override void OnDispose(bool disposing)
    {
        if (disposing)
        {
            Settings.ConfigurationSaved -= new EventHandler(Settings_ConfigurationSaved);
            if (previewCache != null)
            {
                previewCache.Clear();
            }
        }
        base.OnDispose(disposing);
    }

    #endregion

    #region designs

    /// <summary>
    /// Shows the welcome page, where a template is chosen for the new design.
    /// </summary>
    public void CreateNewDesign()
    {
        // CanClose has already asked about unsaved changes, so the close is forced.
        if (!CanClose())
        {
            return;
        }
        CloseEditor(true);
    }

    /// <summary>
    /// Starts a new design from the template with its default pages; a template with settings
    /// shows them first.
    /// </summary>
    public void CreateNewDesign(AutoDesignerPluginBase plugin)
    {
        // A null plug-in or a cancelled save leaves the current design open.
        if (plugin == null || !CanClose())
        {
            return;
        }
        // The close clears every field of the old design before the new one's are set.
        CloseEditor(true);
        autoDesignerPlugin = plugin;
        pluginGuid = FindPluginGuid(plugin);
        pluginParameters = plugin.DefaultParameters;
        designPath = null;
        // True means the settings page is shown and CloseSettings builds the pages on OK; false
        // means the template has no settings, so the default pages are made at once.
        if (!ShowSettings(true))
        {
            FillDefaultPages();
            StartEditing();
        }
    }

    /// <summary>
    /// Prefers the controller's Guid for the instance and falls back to the GUID of the plug-in's
    /// type when no controller holds it.
    /// </summary>
    static Guid FindPluginGuid(AutoDesignerPluginBase plugin)
    {
        foreach (AutoDesignerPluginController controller in PluginsManager.AutoDesignerPlugins)
        {
            if (controller.Instance == plugin)
            {
                return controller.Guid;
            }
        }
        return plugin.GetType().GUID;
    }

    /// <summary>
    /// Replaces the pages with the template's defaults for the current parameters; both caches are
    /// emptied since their renderings belong to the old pages.
    /// </summary>
    void FillDefaultPages()
    {
        pagesContainer = new PagesContainer();
        autoDesignerPlugin.FillDefaultPages(pagesContainer, pluginParameters);
        previewCache.Clear();
        layerCache.Clear();
    }

    /// <summary>
    /// Opens the editor on the design held in the fields.
    /// </summary>
    void StartEditing()
    {
        // Shows the editor on the first page, or on no page when the container is empty.
        mainPanelsHost.SelectedPanel = editorHostedPanel;
        RefreshPages();
        ShowPage(pagesContainer.Count > 0 ? pagesContainer[0] : null);
        UpdateControlsState();
    }

    /// <summary>
    /// Lets the user pick a design file, then opens it through OpenDesign(string).
    /// </summary>
    public void OpenDesign()
    {
        using (OpenFileDialog dialog = new OpenFileDialog())
        {
            dialog.Filter = DesignFileFilter;
            // The dialog starts in designsFolder, else in the last design's folder, else with an
            // empty start folder.
            dialog.InitialDirectory = designsFolder ?? (string.IsNullOrEmpty(lastDesignPath) ? string.Empty : Path.GetDirectoryName(lastDesignPath));
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                OpenDesign(dialog.FileName);
            }
        }
    }

    /// <summary>
    /// Opens a saved design in the editor.
    /// </summary>
    public void OpenDesign(string path)
    {
        // An empty path or a cancelled save leaves the current design open.
        if (string.IsNullOrEmpty(path) || !CanClose())
        {
            return;
        }
        TemplateUserState state;
        try
        {
            // The file is loaded before the current design is closed, so a file that fails to load
            // leaves the current design as it was.
            state = TemplateUserState.Load(path);
        }
        catch (Exception ex)
        {
            // The message shows the inner exception's text when there is one, else the exception's
            // own.
            MsgBox.Show(string.Format("The design {0} can't be opened: {1}", path, (ex.InnerException ?? ex).Message), "Open design", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
            return;
        }
        CloseEditor(true);
        // The plug-in is looked up by the Guid stored in the design.
        AutoDesignerPluginController controller = PluginsManager.AutoDesignerPlugins[state.PluginGuid] as AutoDesignerPluginController;
        autoDesignerPlugin = controller.Instance;
        pluginGuid = state.PluginGuid;
        // A design saved without parameters gets the template's defaults.
        pluginParameters = state.PluginParams ?? autoDesignerPlugin.DefaultParameters;
        pagesContainer = state.Pages;
        designPath = lastDesignPath = path;
        designsFolder = Path.GetDirectoryName(path);
        StartEditing();
    }

    /// <summary>
    /// Opens a design file, or makes a folder the place designs are opened from and saved to.
    /// </summary>
    public void NavigateTo(string path)
    {
        // Opens a file, or makes a folder the start of the dialogs and shows it in the status
        // line; a path that is neither does nothing.
        if (File.Exists(path))
        {
            OpenDesign(path);
        }
        else if (Directory.Exists(path))
        {
            designsFolder = path;
            statusLabel.Text = path;
        }
    }

    /// <summary>
    /// Saves the design to its file, asking for one the first time. Returns false if it wasn't
    /// saved.
    /// </summary>
    public bool SaveDesign()
    {
        // Writes the plug-in Guid, parameters and pages to designPath; after a failure the message
        // is shown and the design stays marked as modified.
        if (autoDesignerPlugin == null)
        {
            return false;
        }
        if (designPath == null)
        {
            return SaveDesignAs();
        }
        try
        {
            new TemplateUserState(pluginGuid, pluginParameters, pagesContainer).Save(designPath);
        }
        catch (Exception ex)
        {
            MsgBox.Show(string.Format("The design can't be saved: {0}", (ex.InnerException ?? ex).Message), "Save design", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
            return false;
        }
        lastDesignPath = designPath;
        modified = false;
        statusLabel.Text = "Saved " + designPath;
        UpdateControlsState();
        return true;
    }

    /// <summary>
    /// Asks for a file name and then saves through SaveDesign; the chosen file becomes designPath
    /// and its folder designsFolder before the save is tried.
    /// </summary>
    public bool SaveDesignAs()
    {
        if (autoDesignerPlugin == null)
        {
            return false;
        }
        using (SaveFileDialog dialog = new SaveFileDialog())
        {
            dialog.Filter = DesignFileFilter;
            dialog.DefaultExt = "xml";
            dialog.InitialDirectory = designsFolder ?? string.Empty;
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return false;
            }
            designPath = dialog.FileName;
            designsFolder = Path.GetDirectoryName(designPath);
        }
        return SaveDesign();
    }

    /// <summary>
    /// Asks to save unsaved changes; false means the user cancelled.
    /// </summary>
    public bool CanClose()
    {
        // Yes returns whether the save succeeded, so a cancelled Save as dialog also keeps the
        // design; No returns true and Cancel false.
        if (autoDesignerPlugin == null || !modified)
        {
            return true;
        }
        DialogResultType answer = MsgBox.Show("The design has unsaved changes. Save them?", "Album designer", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, this);
        if (answer == DialogResultType.Yes)
        {
            return SaveDesign();
        }
        return answer == DialogResultType.No;
    }

    /// <summary>
    /// Closes the design and goes back to the welcome page; unless forced, unsaved changes are
    /// asked about first.
    /// </summary>
    public void CloseEditor(bool force)
    {
        // Resets the editor to no design. It keeps copiedPreset, designsFolder and lastDesignPath,
        // and clearing undoLayer alone turns off undo and redo, since both check it.
        if (!force && !CanClose())
        {
            return;
        }
        // Running renderings are stopped before the fields they work on are cleared.
        AbortAllOperations();
        autoDesignerPlugin = null;
        pluginParameters = null;
        pagesContainer = null;
        constantTemplatePageElement = workingPageElement = null;
        layersContainer = null;
        CurrentLayer = selectedLayer = null;
        currentConfigurator = null;
        configuratorsCache.Clear();
        layerEditorPanel.Controls.Clear();
        undoLayer = null;
        designPath = null;
        modified = false;
        previewCache.Clear();
        layerCache.Clear();
        applicator.ShowPage(null, null);
        previewPictureBox.Image = null;
        pagesListView.Items.Clear();
        layersUsageListView.Items.Clear();
        mainPanelsHost.SelectedPanel = welcomeHostedPanel;
        UpdateControlsState();
    }

    /// <summary>
    /// Puts the design, or the folder it is in when it is not saved yet, in the online backup.
    /// </summary>
    public void CreateBackup()
    {
        // Backs up the design's file when it exists, else every .xml file of the designs folder,
        // else asks for a save first.
        if (designPath != null && File.Exists(designPath))
        {
            Dranefen.Global.MainApplication.ShowBackupDialog(this, new string[] { designPath });
        }
        else if (designsFolder != null)
        {
            Dranefen.Global.MainApplication.ShowBackupDialog(this, designsFolder, new string[] { "*.xml" }, true);
        }
        else
        {
            MsgBox.Show("Save the design before backing it up.", "Backup", MessageBoxButtons.OK, MessageBoxIcon.Information, this);
        }
    }

    #endregion

    #region template settings

    /// <summary>
    /// Opened from the toolbar or menu for the open design, so Cancel goes back to the editor.
    /// </summary>
    public void ShowSettings()
    {
        ShowSettings(false);
    }

    /// <summary>
    /// Shows the template's settings editor; returns false when the template has none.
    /// </summary>
    bool ShowSettings(bool forNewDesign)
    {
        // Returns false without a plug-in, and when the plug-in's dialog is not a
        // TemplateSettingsEditor.
        if (autoDesignerPlugin == null)
        {
            return false;
        }
        templateParametersEditor = autoDesignerPlugin.CreateSettingsDialog() as TemplateSettingsEditor;
        if (templateParametersEditor == null)
        {
            return false;
        }
        // Remembered for CloseSettings, which decides from it where Cancel goes and whether OK
        // marks the design modified.
        settingsForNewDesign = forNewDesign;
        templateParametersEditor.LoadSettings(pluginParameters);
        templateParametersEditor.Dock = DockStyle.Fill;
        // Any editor left from an earlier opening is removed first.
        editorPanelsHost.Controls.Clear();
        // A panels host holds only hosted panels, so the editor goes into one.
        HostedPanel settingsPage = new HostedPanel();
        settingsPage.Text = autoDesignerPlugin.Title;
        settingsPage.Controls.Add(templateParametersEditor);
        editorPanelsHost.Controls.Add(settingsPage);
        editorPanelsHost.SelectedPanel = settingsPage;
        mainPanelsHost.SelectedPanel = settingsHostedPanel;
        return true;
    }

    /// <summary>
    /// Ends the settings page; OK takes the settings and builds the template's pages again.
    /// </summary>
    void CloseSettings(bool accept)
    {
        // On OK the edited parameters are kept (a null result keeps the old ones) and the pages
        // are rebuilt from the template's defaults, which replaces the pages of an existing design
        // too.
        if (templateParametersEditor == null)
        {
            return;
        }
        if (accept)
        {
            pluginParameters = templateParametersEditor.Parameters ?? pluginParameters;
            configurationChangedInDialog = true;
            FillDefaultPages();
            // A new design is not marked modified by its first settings; an existing one is, since
            // its pages were rebuilt.
            modified = !settingsForNewDesign;
        }
        editorPanelsHost.Controls.Clear();
        // The editor is removed from its host and disposed on both paths.
        templateParametersEditor.Dispose();
        templateParametersEditor = null;
        // OK always opens the editor; Cancel returns to the editor for an existing design and to
        // the welcome page for a new one.
        if (accept || !settingsForNewDesign)
        {
            StartEditing();
        }
        else
        {
            CloseEditor(true);
        }
    }

    #endregion

    #region pages

    /// <summary>
    /// Rebuilds the page list in container order and selects the shown page.
    /// </summary>
    void RefreshPages()
    {
        layoutChangeInProgress = true;
        pagesListView.Items.Clear();
        if (pagesContainer != null)
        {
            foreach (Page page in pagesContainer)
            {
                PageListItem item = new PageListItem(pagesContainer, page);
                pagesListView.Items.Add(item);
                item.Selected = page == constantTemplatePageElement;
            }
        }
        layoutChangeInProgress = false;
    }

    /// <summary>
    /// Shows the page in the editor with its layers; a copy shows the layers of its original.
    /// </summary>
    void ShowPage(Page page)
    {
        // The shown page and the edited page differ only for a copy, whose layers are its
        // original's.
        constantTemplatePageElement = page;
        workingPageElement = page is CopyPage ? (page as CopyPage).CopyOf : page;
        layersContainer = workingPageElement == null ? null : workingPageElement.Layers;
        // The layer selection and its editor belong to the previous page, so they are cleared.
        CurrentLayer = selectedLayer = null;
        currentConfigurator = null;
        layerEditorPanel.Controls.Clear();
        header.Text = page == null ? "Album designer" : page.Title;
        RefreshLayers();
        UpdateControlsState();
        // A cached preview is shown at once; otherwise the page is rendered.
        if (page != null)
        {
            Bitmap preview = previewCache.Get(page);
            if (preview != null)
            {
                ShowPreview(page, preview);
            }
            else
            {
                RegeneratePage(page);
            }
        }
    }

    /// <summary>
    /// The page shown, not the list's selection; the two agree because a selection in the list
    /// calls ShowPage.
    /// </summary>
    Page SelectedPage()
    {
        return constantTemplatePageElement;
    }

    /// <summary>
    /// Adds the number of pages chosen in the dialog, each either a copy of a chosen page or a new
    /// page of a chosen type.
    /// </summary>
    void AddPages()
    {
        if (autoDesignerPlugin == null)
        {
            return;
        }
        using (PageSelectionDialog dialog = new PageSelectionDialog(autoDesignerPlugin.PageTypes, pagesContainer))
        {
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            Page after = SelectedPage();
            Page last = null;
            for (int i = 0; i < dialog.GetCount(); i++)
            {
                // A copy of a copy is made of its original, so every copy points directly to a
                // page with its own layers.
                Page page = dialog.GetSelectedPage() != null
                    ? new CopyPage(dialog.GetSelectedPage() is CopyPage ? (dialog.GetSelectedPage() as CopyPage).CopyOf : dialog.GetSelectedPage())
                    : autoDesignerPlugin.GenerateCustomPage(dialog.GetSelectedPageType());
                // A page type the template can't generate is skipped.
                if (page == null)
                {
                    continue;
                }
                // Pages go in one after another after the shown page: with P2 shown and three
                // chosen, the order becomes P2, A, B, C; with no page shown they are appended.
                if (after == null)
                {
                    pagesContainer.AddPage(page);
                }
                else
                {
                    pagesContainer.InsertPageAfter(page, after);
                }
                after = last = page;
            }
            // The last added page is shown, and nothing changes when no page was added.
            if (last != null)
            {
                modified = true;
                constantTemplatePageElement = last;
                RefreshPages();
                ShowPage(last);
            }
        }
    }

    void DuplicatePage()
    {
        Page page = SelectedPage();
        if (page == null)
        {
            return;
        }
        // The copy is made of the edited page, so duplicating a copy gives another copy of the
        // same original, placed right after the shown page.
        Page copy = new CopyPage(workingPageElement);
        pagesContainer.InsertPageAfter(copy, page);
        modified = true;
        constantTemplatePageElement = copy;
        RefreshPages();
        ShowPage(copy);
    }

    /// <summary>
    /// Removes the selected page with the copies made of it; the last page stays.
    /// </summary>
    void RemovePage()
    {
        // Removing an original removes its copies too: from A, copy of A and B, removing A leaves
        // B. When that would empty the container, as with only A and a copy of it, nothing is
        // removed.
        Page page = SelectedPage();
        if (page == null || pagesContainer.Count < 2)
        {
            return;
        }
        int index = pagesContainer.IndexOf(page);
        List<Page> removed = new List<Page>();
        removed.Add(page);
        foreach (Page other in pagesContainer)
        {
            if (other is CopyPage && (other as CopyPage).CopyOf == page)
            {
                removed.Add(other);
            }
        }
        if (removed.Count == pagesContainer.Count)
        {
            return;
        }
        foreach (Page gone in removed)
        {
            pagesContainer.RemovePage(gone);
            previewCache.Remove(gone);
        }
        modified = true;
        // The page now at the same index is shown, clamped to the end: removing C from A, B, C
        // shows B.
        Page next = pagesContainer[Math.Min(index, pagesContainer.Count - 1)];
        constantTemplatePageElement = next;
        RefreshPages();
        ShowPage(next);
    }

    /// <summary>
    /// Swaps the shown page with its neighbour, -1 for up and 1 for down; a move past either end
    /// does nothing and the same page stays shown.
    /// </summary>
    void MovePage(int offset)
    {
        Page page = SelectedPage();
        if (page == null)
        {
            return;
        }
        int index = pagesContainer.IndexOf(page) + offset;
        if (index < 0 || index >= pagesContainer.Count)
        {
            return;
        }
        pagesContainer.Swap(page, pagesContainer[index]);
        modified = true;
        RefreshPages();
    }

    /// <summary>
    /// Edits the title and flips of the selected page.
    /// </summary>
    void EditPage()
    {
        // Opens the page's title and flip dialog; the title is refreshed on OK and the page is
        // rendered again only when the form reports changes.
        Page page = SelectedPage();
        if (page == null)
        {
            return;
        }
        using (PageEditForm form = new PageEditForm(page))
        {
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            modified = true;
            header.Text = page.Title;
            RefreshPages();
            if (form.HasChanges())
            {
                // The layers draw themselves flipped, so what was rendered of them is dropped too.
                foreach (KeyValuePair<string, Layer> pair in page.Layers)
                {
                    layerCache.Remove(pair.Value);
                }
                previewCache.Remove(page);
                RegeneratePage(page);
            }
        }
    }

    #endregion

    #region layers

    /// <summary>
    /// Lists the configurable layers of the edited page with how many pages use each; the setting
    /// can also leave out layers without bounding points.
    /// </summary>
    void RefreshLayers()
    {
        layoutChangeInProgress = true;
        layersUsageListView.Items.Clear();
        if (layersContainer != null)
        {
            bool discardMissingLayouts = Settings.DiscardLayersWithMissingLayouts();
            foreach (KeyValuePair<string, Layer> pair in layersContainer)
            {
                Layer layer = pair.Value;
                if (!layer.Configurable || (discardMissingLayouts && layer.MetaData.BoundingPoints == null))
                {
                    continue;
                }
                // A layer without a title is listed by its key.
                ListViewItem item = new ListViewItem(string.IsNullOrEmpty(layer.MetaData.Title) ? pair.Key : layer.MetaData.Title);
                item.SubItems.Add(CountLayerUsage(pair.Key).ToString());
                item.Tag = layer;
                item.Selected = layer == CurrentLayer;
                layersUsageListView.Items.Add(item);
            }
        }
        layoutChangeInProgress = false;
    }

    /// <summary>
    /// How many pages show a visible layer under this key.
    /// </summary>
    int CountLayerUsage(string key)
    {
        // Counts each page, a copy through its original, that has a visible layer whose key
        // matches ignoring case; a visible "Photo1" on A with one copy of A counts 2.
        int count = 0;
        foreach (Page page in pagesContainer)
        {
            Page source = page is CopyPage ? (page as CopyPage).CopyOf : page;
            foreach (KeyValuePair<string, Layer> pair in source.Layers)
            {
                if (string.Equals(pair.Key, key, StringComparison.OrdinalIgnoreCase) && pair.Value.Visible)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Shows the editor of the layer's item, reusing the one made before for this layer.
    /// </summary>
    void SelectLayer(Layer layer)
    {
        // Re-selecting the current layer does nothing, so its editor is not loaded again.
        if (layer == null || layer == CurrentLayer)
        {
            return;
        }
        CurrentLayer = selectedLayer = layer;
        ItemConfigurationEditor editor;
        // Editors are kept per layer in configuratorsCache and reused on later selections, with
        // the layer loaded into them each time.
        if (!configuratorsCache.TryGetValue(layer, out editor))
        {
            editor = layer.Item == null ? null : layer.Item.CreateConfigurationEditor();
            if (editor != null)
            {
                configuratorsCache[layer] = editor;
            }
        }
        layerEditorPanel.Controls.Clear();
        // A layer without an item or editor leaves the editor panel empty and Apply disabled.
        currentConfigurator = editor;
        if (editor != null)
        {
            editor.LoadItem(layer);
            editor.Dock = DockStyle.Top;
            layerEditorPanel.Controls.Add(editor);
            propertiesTabsHost.SelectedPanel = templateHostedPanel;
        }
        UpdateControlsState();
    }

    /// <summary>
    /// Builds the layers menu on opening: one item per hidden layer, then a preset item when a
    /// preset was copied and a layer is selected.
    /// </summary>
    void OnLayersMenuOpening(object sender, System.ComponentModel.CancelEventArgs e)
    {
        layersContextMenuStrip.Items.Clear();
        if (layersContainer != null)
        {
            foreach (KeyValuePair<string, Layer> pair in layersContainer)
            {
                if (!pair.Value.Visible)
                {
                    layersContextMenuStrip.Items.Add(new LayerMenuItem(applicator, pair.Value));
                }
            }
            if (copiedPreset != null && CurrentLayer != null)
            {
                layersContextMenuStrip.Items.Add(new LayerPresetMenuItem(this, copiedPreset, CurrentLayer));
            }
        }
        // The menu does not open when it has no items.
        e.Cancel = layersContextMenuStrip.Items.Count == 0;
    }

    /// <summary>
    /// Takes the settings of the layer editor into the layer.
    /// </summary>
    void ApplyCurrentConfigurator()
    {
        // Takes the editor's settings into the selected layer; nothing happens when the editor
        // produces no configuration.
        if (currentConfigurator == null || CurrentLayer == null)
        {
            return;
        }
        ItemConfiguration configuration = currentConfigurator.GenerateItem();
        if (configuration != null)
        {
            SetLayerConfiguration(CurrentLayer, configuration);
        }
    }

    /// <summary>
    /// Gives the layer the settings of the preset.
    /// </summary>
    internal void ApplyLayerPreset(Layer layer, Applicator.LayerPreset preset)
    {
        // The preset's configuration is cloned so the same preset can be pasted again without
        // sharing its object with the layer.
        SetLayerConfiguration(layer, preset.Configuration.Clone());
    }

    void SetLayerConfiguration(Layer layer, ItemConfiguration configuration)
    {
        // The old settings are kept for undo and any undone settings are dropped, since a new
        // change starts a new history step.
        undoLayer = layer;
        undoConfiguration = layer.Configuration;
        redoConfiguration = null;
        layer.Configuration = configuration;
        applicator.ApplyLayer(layer);
    }

    /// <summary>
    /// With settings C0 then C1 applied: undo sets the layer to C0 and keeps C1 for redo; redo sets
    /// C1 and keeps C0 for undo. Only one step back is kept.
    /// </summary>
    void UndoLayerChange()
    {
        if (undoLayer == null || undoConfiguration == null)
        {
            return;
        }
        redoConfiguration = undoLayer.Configuration;
        undoLayer.Configuration = undoConfiguration;
        undoConfiguration = null;
        LayerChanged(undoLayer);
    }

    void RedoLayerChange()
    {
        if (undoLayer == null || redoConfiguration == null)
        {
            return;
        }
        undoConfiguration = undoLayer.Configuration;
        undoLayer.Configuration = redoConfiguration;
        redoConfiguration = null;
        LayerChanged(undoLayer);
    }

    void OnLayerApplied(object sender, EventArgs e)
    {
        LayerChanged(applicator.AppliedLayer);
    }

    /// <summary>
    /// A layer's settings or visibility changed: what was rendered of it is dropped and the page
    /// is rendered again.
    /// </summary>
    void LayerChanged(Layer layer)
    {
        // Marks the design modified and drops the layer's cached rendering so the next render
        // draws it anew.
        modified = true;
        layerCache.Remove(layer);
        // The editor reloads the layer so it shows settings changed by undo, redo or the canvas.
        if (currentConfigurator != null && layer == CurrentLayer)
        {
            currentConfigurator.LoadItem(layer);
        }
        // The original and all its copies share the changed layer, so the previews of each are
        // dropped.
        foreach (Page page in pagesContainer)
        {
            if (page == workingPageElement || (page is CopyPage && (page as CopyPage).CopyOf == workingPageElement))
            {
                previewCache.Remove(page);
            }
        }
        RefreshLayers();
        UpdateControlsState();
        RegeneratePage(constantTemplatePageElement);
    }

    #endregion

    #region rendering

    /// <summary>
    /// The scale of the previews: the page's own size, made smaller to fit the largest preview
    /// size of the settings.
    /// </summary>
    double PreviewScale()
    {
        // A surface of 3000 x 2000 with a maximum of 1000 gives 1000 / 3000 = 0.333; a maximum of
        // 0, or a page no larger than it, gives 1.
        int maximum = Settings.MaximumPreviewSize();
        Size size = autoDesignerPlugin.TemplateGlobalParameters.SurfaceSize;
        int largest = Math.Max(size.Width, size.Height);
        return maximum > 0 && largest > maximum ? (double)maximum / largest : 1.0;
    }

    /// <summary>
    /// Makes the processor once, on first use, and hooks its events only then.
    /// </summary>
    AutoDesignerProcessor Processor()
    {
        if (autoDesignerProcessor == null)
        {
            autoDesignerProcessor = new AutoDesignerProcessor();
            autoDesignerProcessor.CachingThreshold = Settings.CachingThreshold();
            autoDesignerProcessor.ProcessFinished += OnPreviewFinished;
            autoDesignerProcessor.ProcessFailed += OnPreviewFailed;
            autoDesignerProcessor.ProcessAborted += OnPreviewAborted;
            autoDesignerProcessor.LayerProcessFinished += OnPreviewLayerFinished;
            // Cached layers are looked up and stored under renderScale, so a rendering made at
            // another scale is not reused.
            autoDesignerProcessor.RequestLayerFromCache += delegate(object sender, CachedLayerEventArgs e)
            {
                if (layerCache.Contains(e.Layer, renderScale))
                {
                    e.CachedResult = layerCache.Get(e.Layer, renderScale);
                }
            };
            autoDesignerProcessor.TrySavingLayerToCache += delegate(object sender, SaveLayerCacheEventArgs e)
            {
                layerCache.Put(e.Layer, renderScale, e.ResultSurface);
                e.Saved = true;
            };
        }
        return autoDesignerProcessor;
    }

    /// <summary>
    /// Renders the page again in the background and shows it when done; a copy renders its
    /// original.
    /// </summary>
    public void RegeneratePage(Page page)
    {
        // Results come back through BeginInvoke, so a panel not yet shown renders once its
        // window exists.
        if (autoDesignerPlugin == null || page == null || !IsHandleCreated)
        {
            return;
        }
        if (previewCache.Get(page) == null)
        {
            // The page's preview was dropped from the cache, which disposed it, so it is no
            // longer shown.
            applicator.ShowPage(null, null);
            previewPictureBox.Image = null;
        }
        // The processor renders the original of a copy, while renderingPage keeps the shown page
        // for storing the result.
        Page source = page is CopyPage ? (page as CopyPage).CopyOf : page;
        renderScale = PreviewScale();
        renderingPage = page;
        progressBar.Value = 0;
        progressPanel.Visible = true;
        statusLabel.Text = string.Format("Rendering {0}...", page.Title);
        Processor().ProcessPage(autoDesignerPlugin, source, pluginParameters, renderScale);
    }

    /// <summary>
    /// Renders the page that was shown before the window existed.
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);
        RegeneratePage(constantTemplatePageElement);
    }

    /// <summary>
    /// Moves the progress bar as each layer finishes, on the UI thread.
    /// </summary>
    void OnPreviewLayerFinished(object sender, LayerProcessEventArgs e)
    {
        if (InvokeRequired)
        {
            // Once the panel's window is gone (the program closing) there is nothing to show.
            if (IsHandleCreated)
            {
                BeginInvoke(new EventHandler<LayerProcessEventArgs>(OnPreviewLayerFinished), sender, e);
            }
            return;
        }
        int last = e.Page.Layers.Count - 1;
        // With five layers, index 2 gives 2 / 4 * 100 = 50; a page with one layer shows 100.
        progressBar.Value = last > 0 ? (int)(e.Index / (float)last * 100) : 100;
    }

    /// <summary>
    /// Stores each result under renderingPage, flipped when it was rendered from an original, and
    /// shows it only if that page is still shown.
    /// </summary>
    void OnPreviewFinished(object sender, AutoDesignerProcessEventArgs e)
    {
        if (InvokeRequired)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new EventHandler<AutoDesignerProcessEventArgs>(OnPreviewFinished), sender, e);
            }
            return;
        }
        progressPanel.Visible = false;
        Page page = renderingPage;
        foreach (KeyValuePair<Page, Bitmap> result in e.Result)
        {
            if (page == null || result.Value == null)
            {
                continue;
            }
            Bitmap preview = Flip(page, result.Key, result.Value);
            previewCache.Put(page, preview);
            if (page == constantTemplatePageElement)
            {
                ShowPreview(page, preview);
            }
        }
        statusLabel.Text = string.Empty;
    }

    /// <summary>
    /// A copy may flip its original; the original's rendering is flipped to match.
    /// </summary>
    static Bitmap Flip(Page page, Page rendered, Bitmap bitmap)
    {
        // Gives a page the rendering of the page it was rendered from: a different page always
        // gets a new bitmap, flipped on each axis where the two pages' flips differ.
        if (page == rendered)
        {
            return bitmap;
        }
        Bitmap copy = new Bitmap(bitmap);
        bool horizontal = page.FlipHorizontally != rendered.FlipHorizontally;
        bool vertical = page.FlipVertically != rendered.FlipVertically;
        if (horizontal || vertical)
        {
            // A page flipped horizontally whose original is not gets FlipX; differences on both
            // axes give FlipXY.
            copy.RotateFlip(horizontal && vertical ? RotateFlipType.RotateNoneFlipXY : horizontal ? RotateFlipType.RotateNoneFlipX : RotateFlipType.RotateNoneFlipY);
        }
        return copy;
    }

    /// <summary>
    /// Hides the progress and shows the failure's message in the status line.
    /// </summary>
    void OnPreviewFailed(object sender, AutoDesignerProcessFailedEventArgs e)
    {
        if (InvokeRequired)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new EventHandler<AutoDesignerProcessFailedEventArgs>(OnPreviewFailed), sender, e);
            }
            return;
        }
        progressPanel.Visible = false;
        statusLabel.Text = string.Format("The page can't be rendered: {0}", e.Exception.Message);
    }

    /// <summary>
    /// Hides the progress and clears the status line.
    /// </summary>
    void OnPreviewAborted(object sender, EventArgs e)
    {
        if (InvokeRequired)
        {
            if (IsHandleCreated)
            {
                BeginInvoke(new EventHandler(OnPreviewAborted), sender, e);
            }
            return;
        }
        progressPanel.Visible = false;
        statusLabel.Text = string.Empty;
    }

    /// <summary>
    /// Shows the rendered page on the canvas with its layers' areas, and in the preview box.
    /// </summary>
    void ShowPreview(Page page, Bitmap preview)
    {
        // Each area is the bounding box of a visible configurable layer's points, scaled to the
        // preview: points (100,50), (300,50) and (300,250) at 0.5 give the rectangle (50, 25, 100,
        // 100).
        List<Applicator.LayerArea> areas = new List<Applicator.LayerArea>();
        if (layersContainer != null)
        {
            foreach (KeyValuePair<string, Layer> pair in layersContainer)
            {
                PointF[] points = pair.Value.MetaData.BoundingPoints;
                if (!pair.Value.Visible || !pair.Value.Configurable || points == null || points.Length == 0)
                {
                    continue;
                }
                float left = float.MaxValue, top = float.MaxValue, right = float.MinValue, bottom = float.MinValue;
                foreach (PointF point in points)
                {
                    left = Math.Min(left, point.X);
                    top = Math.Min(top, point.Y);
                    right = Math.Max(right, point.X);
                    bottom = Math.Max(bottom, point.Y);
                }
                areas.Add(new Applicator.LayerArea(pair.Value, Rectangle.Round(new RectangleF(
                    (float)(left * renderScale), (float)(top * renderScale), (float)((right - left) * renderScale), (float)((bottom - top) * renderScale)))));
            }
        }
        applicator.ShowPage(preview, areas.ToArray());
        previewPictureBox.Image = preview;
    }

    /// <summary>
    /// Renders every page at full size with progress; null when cancelled. Copies get the
    /// rendering of their original.
    /// </summary>
    Dictionary<Page, Bitmap> RenderAllPages()
    {
        // Returns null when there is no design, when the size dialog is cancelled, or when the
        // progress dialog does not end with OK.
        if (autoDesignerPlugin == null)
        {
            return null;
        }
        double scale = AskOutputScale();
        if (scale <= 0)
        {
            return null;
        }
        // Preview renderings are stopped before the full-size render starts.
        AbortAllOperations();
        using (VisionsAlbumCreator.CachingProgressForm form = new VisionsAlbumCreator.CachingProgressForm(autoDesignerPlugin, pagesContainer, pluginParameters, scale, layerCache, false))
        {
            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return null;
            }
            Dictionary<Page, Bitmap> results = form.GetResults();
            Dictionary<Page, Bitmap> pages = new Dictionary<Page, Bitmap>();
            // Results come back keyed by the rendered originals; each page, copies included, gets
            // its original's bitmap through Flip, and pages without a result are left out.
            foreach (Page page in pagesContainer)
            {
                Page source = page is CopyPage ? (page as CopyPage).CopyOf : page;
                Bitmap bitmap;
                if (results.TryGetValue(source, out bitmap))
                {
                    pages[page] = Flip(page, source, bitmap);
                }
            }
            return pages;
        }
    }

    /// <summary>
    /// Asks for the size the pages are rendered at; 0 when cancelled.
    /// </summary>
    double AskOutputScale()
    {
        // Builds the size dialog in code and returns the chosen scale ratio, remembering the
        // chosen mode for next time.
        using (SkinnedForm dialog = new SkinnedForm())
        using (PrintScaleControl sizes = new PrintScaleControl(autoDesignerPlugin.TemplateGlobalParameters, false, pagesContainer.Count > 1, outputScaleMode))
        {
            Dranefen.GUI.Button ok = new Dranefen.GUI.Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Bottom;
            ok.Size = new Size(80, 22);
            Dranefen.GUI.Button cancel = new Dranefen.GUI.Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Dock = DockStyle.Bottom;
            cancel.Size = new Size(80, 22);
            sizes.Dock = DockStyle.Fill;
            dialog.ContainerPanel.Controls.Add(sizes);
            dialog.ContainerPanel.Controls.Add(ok);
            dialog.ContainerPanel.Controls.Add(cancel);
            dialog.AcceptButton = ok;
            dialog.CancelButton = cancel;
            // At least 300 wide and tall enough for the size control, both buttons and 30 more; a
            // 250 x 200 control with 22-high buttons gives 300 x 274.
            dialog.ClientSize = new Size(Math.Max(sizes.Width, 300), sizes.Height + 2 * ok.Height + 30);
            dialog.ShowInTaskbar = false;
            dialog.StartPosition = FormStartPosition.CenterParent;
            dialog.Text = "Output size";
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return 0;
            }
            outputScaleMode = sizes.GetSelectedMode();
            return sizes.GetScaleRatio();
        }
    }

    /// <summary>
    /// Puts the rendered bitmaps in page order, skipping pages without one.
    /// </summary>
    List<Bitmap> RenderedBitmaps(Dictionary<Page, Bitmap> rendered)
    {
        List<Bitmap> bitmaps = new List<Bitmap>();
        foreach (Page page in pagesContainer)
        {
            Bitmap bitmap;
            if (rendered.TryGetValue(page, out bitmap))
            {
                bitmaps.Add(bitmap);
            }
        }
        return bitmaps;
    }

    /// <summary>
    /// Saves the rendered pages as image files, numbered after the chosen name.
    /// </summary>
    public void ExportDesign()
    {
        // Renders all pages and saves them as images under the name the user gives.
        Dictionary<Page, Bitmap> rendered = RenderAllPages();
        if (rendered == null || rendered.Count == 0)
        {
            return;
        }
        List<Bitmap> bitmaps = RenderedBitmaps(rendered);
        using (Dranefen.Global.SaveImageDialog dialog = new Dranefen.Global.SaveImageDialog(bitmaps.ToArray(), ImageFormat.Jpeg, false))
        {
            dialog.ShowSaveAs = true;
            // The default name is the design's file name, or "Design" before the first save, in
            // the designs folder or else the pictures folder.
            dialog.SaveAs = Path.Combine(designsFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                (designPath == null ? "Design" : Path.GetFileNameWithoutExtension(designPath)) + ".jpg");
            if (dialog.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dialog.SaveAs))
            {
                return;
            }
            string folder = Path.GetDirectoryName(dialog.SaveAs);
            string name = Path.GetFileNameWithoutExtension(dialog.SaveAs);
            string extension = Path.GetExtension(dialog.SaveAs);
            for (int i = 0; i < bitmaps.Count; i++)
            {
                // A single page is saved under the chosen name; several are numbered after it, as
                // "Album 1.jpg", "Album 2.jpg".
                string file = bitmaps.Count == 1 ? dialog.SaveAs : Path.Combine(folder, string.Format("{0} {1}{2}", name, i + 1, extension));
                // The dialog's codec with its parameters is used when one is set, else its target
                // format.
                if (dialog.Codec != null)
                {
                    bitmaps[i].Save(file, dialog.Codec, dialog.Parameters);
                }
                else
                {
                    bitmaps[i].Save(file, dialog.TargetFormat);
                }
            }
            statusLabel.Text = string.Format("{0} pages exported to {1}", bitmaps.Count, folder);
        }
    }

    /// <summary>
    /// Shows the rendered pages in the print preview.
    /// </summary>
    public void ShowPrintPreview()
    {
        // Renders all pages and passes them, in page order, to the print dialog with the header's
        // text.
        Dictionary<Page, Bitmap> rendered = RenderAllPages();
        if (rendered == null || rendered.Count == 0)
        {
            return;
        }
        Dranefen.Global.MainApplication.ShowPrintDialog(RenderedBitmaps(rendered).ConvertAll<Image>(delegate(Bitmap b) { return b; }), header.Text, this);
    }

    /// <summary>
    /// Sends the rendered pages to the online photo account.
    /// </summary>
    public void UploadDesign()
    {
        // Renders all pages, writes them as JPEG files to a new temporary folder and hands the
        // files to the upload dialog.
        Dictionary<Page, Bitmap> rendered = RenderAllPages();
        if (rendered == null || rendered.Count == 0)
        {
            return;
        }
        // A new folder per upload, named with a fresh Guid, so files of earlier uploads are not
        // mixed in.
        string folder = Path.Combine(Path.GetTempPath(), "VisionsUpload" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        List<LabelPair> items = new List<LabelPair>();
        int index = 0;
        foreach (Page page in pagesContainer)
        {
            Bitmap bitmap;
            if (rendered.TryGetValue(page, out bitmap))
            {
                // Files are numbered 001.jpg, 002.jpg and so on in page order, each labelled with
                // its page title.
                string file = Path.Combine(folder, string.Format("{0:000}.jpg", ++index));
                bitmap.Save(file, ImageFormat.Jpeg);
                items.Add(new LabelPair(file, page.Title, string.Empty));
            }
        }
        try
        {
            using (DownloadDialog dialog = AppServices.CreateDownloadDialog(items.ToArray(), null))
            {
                dialog.ShowDialog(this);
            }
        }
        catch (Exception ex)
        {
            // A failure of the upload dialog is shown as a message instead of ending the action.
            MsgBox.Show(string.Format("The pages can't be uploaded: {0}", (ex.InnerException ?? ex).Message), "Upload", MessageBoxButtons.OK, MessageBoxIcon.Error, this);
        }
    }

    /// <summary>
    /// Shows the photos of the online account in the side tab; the "more" item of a photo's menu
    /// holds its dates and tags.
    /// </summary>
    void ShowAccountPhotos()
    {
        // Builds the photos tab's gallery and fills it with the account's own photos.
        photoGallery = new PhotoGalleryControl();
        photoGallery.Dock = DockStyle.Fill;
        // This overload subscribes to the photo menu's opening.
        photoGallery.SubscribeImageDoubleClick(new EventHandler(delegate { photoGallery.SetMoreDropDown(CreatePhotoDetailsDropDown(photoGallery.GetSelectedPhotos())); }));
        photosHostedPanel.Controls.Add(photoGallery);
        // The search is asked for the photos of the user "me".
        photoGallery.PushPage(AppServices.Instance.GetFlickrConnector().Photos_Search, true, new object[] { "user_id", "me" });
    }

    /// <summary>
    /// The dates and the tags of the one selected photo; empty for several.
    /// </summary>
    static ToolStripDropDown CreatePhotoDetailsDropDown(Dranefen.FlickrServices.FullPhotoDetails[] photos)
    {
        // The drop-down stays empty unless exactly one non-null photo is selected.
        ToolStripDropDown dropDown = new ToolStripDropDown();
        if (photos.Length != 1 || photos[0] == null)
        {
            return dropDown;
        }
        Dranefen.FlickrServices.FullPhotoDetails photo = photos[0];
        PhotoDateControl dates = new PhotoDateControl();
        dates.LoadDates(photo.Owner.NSID, photo.ID, photo.Dates.Taken, photo.Dates.TakenGranularity, photo.Dates.LastUpdate);
        // The date control keeps its own size inside the drop-down.
        dropDown.Items.Add(new ToolStripControlHost(dates) { AutoSize = false, Size = dates.Size });
        if (photo.TagsCollection != null && photo.TagsCollection.Tags != null)
        {
            // Each tag of the photo gets its own editor item below the dates.
            foreach (Dranefen.FlickrServices.PhotoTag tag in photo.TagsCollection.Tags)
            {
                PhotoTagEditor editor = new PhotoTagEditor(photo.ID, photo.Owner.NSID, tag);
                dropDown.Items.Add(new ToolStripControlHost(editor) { AutoSize = false, Size = editor.Size });
            }
        }
        return dropDown;
    }

    #endregion
}
