/*
 * Settings panel with three tabs (Accounts, Cache, Network) that shows values from a shared
 * FlickrConfiguration and writes them back. UpdateConfigurationPanel fills the controls and the
 * account list, with mViewLoading set so the change handlers stay quiet during the fill. When the
 * configuration raises SavingConfiguration, CachePanel_SavingConfiguration converts the control
 * values back to bytes, retry counts and time spans. It then rebuilds the stored account list from
 * the list view rows, which are AccountItem instances. connectedAccountId holds the active
 * account's token between loading and saving, and the account buttons change it. Clearing the
 * image cache acts at once through FlickrConnector.CacheManager instead of waiting for a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.FlickrServices;
using Dranefen.General;
using Dranefen.GUI;

/// <summary>
/// Keeps the panel out of the designer toolbox. It is built in code with a configuration argument.
/// </summary>
[ToolboxItem(false)]
public sealed class CachePanel : Dranefen.General.ConfigurationPanel
{
    /// <summary>
    /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
    /// </summary>
    private IContainer components;

    #region Constructor and Destructor

    Dranefen.GUI.GroupBox gbAccounts;
    TextBox tbActiveAccount;
    Label lblConnectedAccount;
    Dranefen.GUI.CheckBox chbStartConnected;
    Dranefen.GUI.CheckBox chbDisconnectOnExit;
    Dranefen.GUI.GroupBox gbCache;
    NumericUpDown nudMaxFileAge;
    Label lblFilesEvery;
    Label lblMaxFileAge;
    /// <summary>
    /// Holds the two check boxes under "General Settings". They are saved as the text and image
    /// cache flags.
    /// </summary>
    Dranefen.GUI.GroupBox gbChace;
    Label lblUploadCache;
    NumericUpDown nudMaxUploadCacheSize;
    Label lblMaxUploadCacheSize;
    Label lblCacheBufferSizeUnit;
    NumericUpDown nudCacheBufferSize;
    Label lblCacheBufferSize;
    Label lblCacheFolderSizeUnit;
    NumericUpDown nudCacheFolderSize;
    Label lblCacheFolderSize;
    /// <summary>
    /// Unit list for the cache text timeout. Indices 0, 1 and 2 mean minutes, hours and days, the
    /// same for cmbCleanupFreq.
    /// </summary>
    ComboBox cmbMaxFileAge;
    NumericUpDown nudCleanupFreq;
    ComboBox cmbCleanupFreq;
    Dranefen.GUI.GroupBox gbUpload;
    Dranefen.GUI.Button butClearCache;
    Label lblCacheSize;
    Label lblCacheSizeVal;
    Dranefen.GUI.GroupBox gbNetSettings;
    /// <summary>
    /// Range 1 to 30 and starts at 25. Its value loads from and saves to the configuration's retry
    /// count.
    /// </summary>
    NumericUpDown nudMinUploadTreads;
    Label lblMinUploadTreads;
    Dranefen.GUI.Button butChangeAccount;
    Dranefen.GUI.Button butDisconnectAccount;
    Dranefen.GUI.Button butAddAccount;
    Label lblListOfAccounts;
    ListView lvListOfAccounts;
    ColumnHeader clmAccountName;
    ColumnHeader clmAccountId;
    ColumnHeader clmProvider;
    TabbedPanelsHost tabbedPanelsHost1;
    HostedPanel panel_Accounts;
    HostedPanel panel_Cache;
    HostedPanel panel_Network;
    Dranefen.GUI.Components.ToolTip toolTip1;
    /// <summary>
    /// True only inside UpdateConfigurationPanel. Handlers check it so that assigning loaded values
    /// does not count as a user edit.
    /// </summary>
    private bool mViewLoading;
    /// <summary>
    /// Shared with the caller. It is read on load and written on save and by the two CheckedChanged
    /// handlers.
    /// </summary>
    private FlickrConfiguration configuration;
    /// <summary>
    /// Token of the active account, or empty when none is active. It is written to the
    /// configuration as the token on save.
    /// </summary>
    private string connectedAccountId = string.Empty;

    public CachePanel(FlickrConfiguration configuration)
    {
        // Controls are built before any handler can touch them.
        InitializeComponent();
        this.configuration = configuration;
        // The configuration may outlive this panel, so the handler is removed in
        // CachePanel_Disposed. Otherwise a disposed panel would still receive SavingConfiguration.
        this.configuration.SavingConfiguration += new EventHandler(CachePanel_SavingConfiguration);
        this.Disposed += new EventHandler(CachePanel_Disposed);
    }

    /// <summary>
    /// Cleans up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Builds the tabbed host and its three hosted panels. Layout and numeric-control
    /// initialisation are suspended until every child and property is set.
    /// </summary>
    private void InitializeComponent()
    {
        this.gbAccounts = new Dranefen.GUI.GroupBox();
        this.lvListOfAccounts = new System.Windows.Forms.ListView();
        this.clmAccountName = new System.Windows.Forms.ColumnHeader();
        this.clmAccountId = new System.Windows.Forms.ColumnHeader();
        this.clmProvider = new System.Windows.Forms.ColumnHeader();
        this.butChangeAccount = new Dranefen.GUI.Button();
        this.butDisconnectAccount = new Dranefen.GUI.Button();
        this.butAddAccount = new Dranefen.GUI.Button();
        this.lblListOfAccounts = new System.Windows.Forms.Label();
        this.lblConnectedAccount = new System.Windows.Forms.Label();
        this.tbActiveAccount = new System.Windows.Forms.TextBox();
        this.gbCache = new Dranefen.GUI.GroupBox();
        this.cmbCleanupFreq = new System.Windows.Forms.ComboBox();
        this.nudCleanupFreq = new System.Windows.Forms.NumericUpDown();
        this.lblFilesEvery = new System.Windows.Forms.Label();
        this.cmbMaxFileAge = new System.Windows.Forms.ComboBox();
        this.nudMaxFileAge = new System.Windows.Forms.NumericUpDown();
        this.lblMaxFileAge = new System.Windows.Forms.Label();
        this.gbChace = new Dranefen.GUI.GroupBox();
        this.lblMaxUploadCacheSize = new System.Windows.Forms.Label();
        this.chbDisconnectOnExit = new Dranefen.GUI.CheckBox();
        this.chbStartConnected = new Dranefen.GUI.CheckBox();
        this.gbUpload = new Dranefen.GUI.GroupBox();
        this.butClearCache = new Dranefen.GUI.Button();
        this.lblCacheSizeVal = new System.Windows.Forms.Label();
        this.lblCacheSize = new System.Windows.Forms.Label();
        this.nudMaxUploadCacheSize = new System.Windows.Forms.NumericUpDown();
        this.lblUploadCache = new System.Windows.Forms.Label();
        this.lblCacheBufferSizeUnit = new System.Windows.Forms.Label();
        this.nudCacheBufferSize = new System.Windows.Forms.NumericUpDown();
        this.lblCacheBufferSize = new System.Windows.Forms.Label();
        this.lblCacheFolderSizeUnit = new System.Windows.Forms.Label();
        this.nudCacheFolderSize = new System.Windows.Forms.NumericUpDown();
        this.lblCacheFolderSize = new System.Windows.Forms.Label();
        this.gbNetSettings = new Dranefen.GUI.GroupBox();
        this.nudMinUploadTreads = new System.Windows.Forms.NumericUpDown();
        this.lblMinUploadTreads = new System.Windows.Forms.Label();
        this.tabbedPanelsHost1 = new Dranefen.GUI.TabbedPanelsHost();
        this.panel_Accounts = new Dranefen.GUI.HostedPanel();
        this.panel_Cache = new Dranefen.GUI.HostedPanel();
        this.panel_Network = new Dranefen.GUI.HostedPanel();
        this.toolTip1 = new Dranefen.GUI.Components.ToolTip();
        this.gbAccounts.SuspendLayout();
        this.gbCache.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudCleanupFreq)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudMaxFileAge)).BeginInit();
        this.gbChace.SuspendLayout();
        this.gbUpload.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudMaxUploadCacheSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudCacheBufferSize)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudCacheFolderSize)).BeginInit();
        this.gbNetSettings.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudMinUploadTreads)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.tabbedPanelsHost1)).BeginInit();
        this.tabbedPanelsHost1.SuspendLayout();
        this.panel_Accounts.SuspendLayout();
        this.panel_Cache.SuspendLayout();
        this.panel_Network.SuspendLayout();
        this.SuspendLayout();
        // 
        // gbAccounts
        // 
        this.gbAccounts.CaptionColor = System.Drawing.Color.Black;
        this.gbAccounts.Controls.Add(this.lvListOfAccounts);
        this.gbAccounts.Controls.Add(this.butChangeAccount);
        this.gbAccounts.Controls.Add(this.butDisconnectAccount);
        this.gbAccounts.Controls.Add(this.butAddAccount);
        this.gbAccounts.Controls.Add(this.lblListOfAccounts);
        this.gbAccounts.Controls.Add(this.lblConnectedAccount);
        this.gbAccounts.Controls.Add(this.tbActiveAccount);
        this.gbAccounts.Dock = System.Windows.Forms.DockStyle.Top;
        this.gbAccounts.Location = new System.Drawing.Point(0, 0);
        this.gbAccounts.Name = "gbAccounts";
        this.gbAccounts.Size = new System.Drawing.Size(482, 396);
        this.gbAccounts.TabIndex = 3;
        this.gbAccounts.Text = "Accounts";
        this.toolTip1.SetToolTip(this.gbAccounts, "");
        // 
        // lvListOfAccounts
        // 
        this.lvListOfAccounts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.lvListOfAccounts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.clmAccountName,
        this.clmAccountId,
        this.clmProvider});
        this.lvListOfAccounts.FullRowSelect = true;
        this.lvListOfAccounts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.lvListOfAccounts.HideSelection = false;
        this.lvListOfAccounts.Location = new System.Drawing.Point(19, 58);
        this.lvListOfAccounts.Name = "lvListOfAccounts";
        this.lvListOfAccounts.Size = new System.Drawing.Size(443, 301);
        this.lvListOfAccounts.TabIndex = 1;
        this.toolTip1.SetToolTip(this.lvListOfAccounts, "");
        this.lvListOfAccounts.UseCompatibleStateImageBehavior = false;
        this.lvListOfAccounts.View = System.Windows.Forms.View.Details;
        this.lvListOfAccounts.SelectedIndexChanged += new System.EventHandler(this.lvListOfAccounts_SelectedIndexChanged);
        // 
        // clmAccountName
        // 
        this.clmAccountName.Text = "Name";
        this.clmAccountName.Width = 249;
        // 
        // clmAccountId
        // 
        this.clmAccountId.Text = "Account ID";
        this.clmAccountId.Width = 129;
        // 
        // clmProvider
        // 
        this.clmProvider.Text = "Provider";
        // 
        // butChangeAccount
        // 
        this.butChangeAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.butChangeAccount.Enabled = false;
        this.butChangeAccount.Image = null;
        this.butChangeAccount.Location = new System.Drawing.Point(353, 365);
        this.butChangeAccount.Name = "butChangeAccount";
        this.butChangeAccount.Size = new System.Drawing.Size(109, 22);
        this.butChangeAccount.SkinPath = "Buttons_Blue\\blue_23.socs";
        this.butChangeAccount.TabIndex = 4;
        this.butChangeAccount.Text = "Account information";
        this.butChangeAccount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.butChangeAccount, "Click to resolve authorization problems");
        this.butChangeAccount.Click += new System.EventHandler(this.butChangeAccount_Click);
        // 
        // butDisconnectAccount
        // 
        this.butDisconnectAccount.Enabled = false;
        this.butDisconnectAccount.Image = null;
        this.butDisconnectAccount.Location = new System.Drawing.Point(96, 365);
        this.butDisconnectAccount.Name = "butDisconnectAccount";
        this.butDisconnectAccount.Size = new System.Drawing.Size(71, 22);
        this.butDisconnectAccount.SkinPath = "Buttons_Blue\\blue_23.socs";
        this.butDisconnectAccount.TabIndex = 3;
        this.butDisconnectAccount.Text = "Disconnect";
        this.butDisconnectAccount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.butDisconnectAccount, "Remove the account from the accounts list");
        this.butDisconnectAccount.Click += new System.EventHandler(this.butDisconnectAccount_Click);
        // 
        // butAddAccount
        // 
        this.butAddAccount.Image = null;
        this.butAddAccount.Location = new System.Drawing.Point(19, 365);
        this.butAddAccount.Name = "butAddAccount";
        this.butAddAccount.Size = new System.Drawing.Size(71, 22);
        this.butAddAccount.SkinPath = "Buttons_Blue\\blue_23.socs";
        this.butAddAccount.TabIndex = 2;
        this.butAddAccount.Text = "Connect";
        this.butAddAccount.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.butAddAccount, "Add the new account");
        this.butAddAccount.Click += new System.EventHandler(this.butAddAccount_Click);
        // 
        // lblListOfAccounts
        // 
        this.lblListOfAccounts.AutoSize = true;
        this.lblListOfAccounts.Location = new System.Drawing.Point(19, 42);
        this.lblListOfAccounts.Name = "lblListOfAccounts";
        this.lblListOfAccounts.Size = new System.Drawing.Size(51, 13);
        this.lblListOfAccounts.TabIndex = 4;
        this.lblListOfAccounts.Text = "Available accounts";
        this.toolTip1.SetToolTip(this.lblListOfAccounts, "");
        // 
        // lblConnectedAccount
        // 
        this.lblConnectedAccount.AutoSize = true;
        this.lblConnectedAccount.Location = new System.Drawing.Point(19, 22);
        this.lblConnectedAccount.Name = "lblConnectedAccount";
        this.lblConnectedAccount.Size = new System.Drawing.Size(67, 13);
        this.lblConnectedAccount.TabIndex = 4;
        this.lblConnectedAccount.Text = "Active account";
        this.toolTip1.SetToolTip(this.lblConnectedAccount, "");
        // 
        // tbActiveAccount
        // 
        this.tbActiveAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tbActiveAccount.BackColor = System.Drawing.Color.WhiteSmoke;
        this.tbActiveAccount.Location = new System.Drawing.Point(92, 18);
        this.tbActiveAccount.Name = "tbActiveAccount";
        this.tbActiveAccount.ReadOnly = true;
        this.tbActiveAccount.Size = new System.Drawing.Size(370, 20);
        this.tbActiveAccount.TabIndex = 0;
        this.tbActiveAccount.Text = "Not_Connected";
        this.toolTip1.SetToolTip(this.tbActiveAccount, "");
        // 
        // gbCache
        // 
        this.gbCache.CaptionColor = System.Drawing.Color.Black;
        this.gbCache.Controls.Add(this.cmbCleanupFreq);
        this.gbCache.Controls.Add(this.nudCleanupFreq);
        this.gbCache.Controls.Add(this.lblFilesEvery);
        this.gbCache.Controls.Add(this.cmbMaxFileAge);
        this.gbCache.Controls.Add(this.nudMaxFileAge);
        this.gbCache.Controls.Add(this.lblMaxFileAge);
        this.gbCache.Dock = System.Windows.Forms.DockStyle.Top;
        this.gbCache.Location = new System.Drawing.Point(0, 184);
        this.gbCache.Name = "gbCache";
        this.gbCache.Size = new System.Drawing.Size(482, 78);
        this.gbCache.TabIndex = 2;
        this.gbCache.Text = "Local Album Cache";
        this.toolTip1.SetToolTip(this.gbCache, "");
        // 
        // cmbCleanupFreq
        // 
        this.cmbCleanupFreq.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbCleanupFreq.Enabled = false;
        this.cmbCleanupFreq.FormattingEnabled = true;
        this.cmbCleanupFreq.Items.AddRange(new object[] {
        "minute(s)",
        "hour(s)",
        "day(s)"});
        this.cmbCleanupFreq.Location = new System.Drawing.Point(243, 42);
        this.cmbCleanupFreq.Name = "cmbCleanupFreq";
        this.cmbCleanupFreq.Size = new System.Drawing.Size(70, 21);
        this.cmbCleanupFreq.TabIndex = 3;
        this.toolTip1.SetToolTip(this.cmbCleanupFreq, "");
        // 
        // nudCleanupFreq
        // 
        this.nudCleanupFreq.Location = new System.Drawing.Point(164, 42);
        this.nudCleanupFreq.Maximum = new decimal(new int[] {
        9999,
        0,
        0,
        0});
        this.nudCleanupFreq.Name = "nudCleanupFreq";
        this.nudCleanupFreq.Size = new System.Drawing.Size(73, 20);
        this.nudCleanupFreq.TabIndex = 2;
        this.toolTip1.SetToolTip(this.nudCleanupFreq, "");
        this.nudCleanupFreq.ValueChanged += new System.EventHandler(this.nudCleanupFreq_ValueChanged);
        // 
        // lblFilesEvery
        // 
        this.lblFilesEvery.Location = new System.Drawing.Point(19, 45);
        this.lblFilesEvery.Name = "lblFilesEvery";
        this.lblFilesEvery.Size = new System.Drawing.Size(153, 19);
        this.lblFilesEvery.TabIndex = 9;
        this.lblFilesEvery.Text = "Remove old files every";
        this.toolTip1.SetToolTip(this.lblFilesEvery, "Remove files every (hours, minutes or days)");
        // 
        // cmbMaxFileAge
        // 
        this.cmbMaxFileAge.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbMaxFileAge.FormattingEnabled = true;
        this.cmbMaxFileAge.Items.AddRange(new object[] {
        "minute(s)",
        "hour(s)",
        "day(s)"});
        this.cmbMaxFileAge.Location = new System.Drawing.Point(243, 19);
        this.cmbMaxFileAge.Name = "cmbMaxFileAge";
        this.cmbMaxFileAge.Size = new System.Drawing.Size(70, 21);
        this.cmbMaxFileAge.TabIndex = 1;
        this.toolTip1.SetToolTip(this.cmbMaxFileAge, "");
        // 
        // nudMaxFileAge
        // 
        this.nudMaxFileAge.Location = new System.Drawing.Point(164, 19);
        this.nudMaxFileAge.Maximum = new decimal(new int[] {
        9999,
        0,
        0,
        0});
        this.nudMaxFileAge.Name = "nudMaxFileAge";
        this.nudMaxFileAge.Size = new System.Drawing.Size(73, 20);
        this.nudMaxFileAge.TabIndex = 0;
        this.nudMaxFileAge.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.toolTip1.SetToolTip(this.nudMaxFileAge, "");
        this.nudMaxFileAge.ValueChanged += new System.EventHandler(this.nudMaxFileAge_ValueChanged);
        // 
        // lblMaxFileAge
        // 
        this.lblMaxFileAge.Location = new System.Drawing.Point(19, 22);
        this.lblMaxFileAge.Name = "lblMaxFileAge";
        this.lblMaxFileAge.Size = new System.Drawing.Size(136, 19);
        this.lblMaxFileAge.TabIndex = 4;
        this.lblMaxFileAge.Text = "Remove cached files older than";
        this.toolTip1.SetToolTip(this.lblMaxFileAge, "Max age for content that is stored in local cache");
        // 
        // gbChace
        // 
        this.gbChace.CaptionColor = System.Drawing.Color.Black;
        this.gbChace.Controls.Add(this.chbDisconnectOnExit);
        this.gbChace.Controls.Add(this.chbStartConnected);
        this.gbChace.Dock = System.Windows.Forms.DockStyle.Top;
        this.gbChace.Location = new System.Drawing.Point(0, 118);
        this.gbChace.Name = "gbChace";
        this.gbChace.Size = new System.Drawing.Size(482, 66);
        this.gbChace.TabIndex = 1;
        this.gbChace.Text = "General Settings";
        this.toolTip1.SetToolTip(this.gbChace, "");
        // 
        // chbDisconnectOnExit
        // 
        this.chbDisconnectOnExit.Checked = false;
        this.chbDisconnectOnExit.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.chbDisconnectOnExit.Location = new System.Drawing.Point(22, 18);
        this.chbDisconnectOnExit.Name = "chbDisconnectOnExit";
        this.chbDisconnectOnExit.Pushed = false;
        this.chbDisconnectOnExit.Size = new System.Drawing.Size(76, 17);
        this.chbDisconnectOnExit.SkinPath = "TrefoilTV.socs";
        this.chbDisconnectOnExit.TabIndex = 0;
        this.chbDisconnectOnExit.Text = "Disconnect on exit";
        this.chbDisconnectOnExit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.chbDisconnectOnExit.ThreeState = false;
        this.toolTip1.SetToolTip(this.chbDisconnectOnExit, "Disconnect from online account when application is closed");
        this.chbDisconnectOnExit.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.chbDisconnectOnExit_CheckedChanged);
        // 
        // chbStartConnected
        // 
        this.chbStartConnected.Checked = false;
        this.chbStartConnected.CheckState = System.Windows.Forms.CheckState.Unchecked;
        this.chbStartConnected.Location = new System.Drawing.Point(22, 36);
        this.chbStartConnected.Name = "chbStartConnected";
        this.chbStartConnected.Pushed = false;
        this.chbStartConnected.Size = new System.Drawing.Size(92, 17);
        this.chbStartConnected.SkinPath = "TrefoilTV.socs";
        this.chbStartConnected.TabIndex = 1;
        this.chbStartConnected.Text = "Start connected";
        this.chbStartConnected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.chbStartConnected.ThreeState = false;
        this.toolTip1.SetToolTip(this.chbStartConnected, "Start with the currently chosen account");
        this.chbStartConnected.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.chbStartConnected_CheckedChanged);
        // 
        // gbUpload
        // 
        this.gbUpload.CaptionColor = System.Drawing.Color.Black;
        this.gbUpload.Controls.Add(this.butClearCache);
        this.gbUpload.Controls.Add(this.lblCacheSizeVal);
        this.gbUpload.Controls.Add(this.lblCacheSize);
        this.gbUpload.Controls.Add(this.lblMaxUploadCacheSize);
        this.gbUpload.Controls.Add(this.nudMaxUploadCacheSize);
        this.gbUpload.Controls.Add(this.lblUploadCache);
        this.gbUpload.Controls.Add(this.lblCacheBufferSizeUnit);
        this.gbUpload.Controls.Add(this.nudCacheBufferSize);
        this.gbUpload.Controls.Add(this.lblCacheBufferSize);
        this.gbUpload.Controls.Add(this.lblCacheFolderSizeUnit);
        this.gbUpload.Controls.Add(this.nudCacheFolderSize);
        this.gbUpload.Controls.Add(this.lblCacheFolderSize);
        this.gbUpload.Dock = System.Windows.Forms.DockStyle.Top;
        this.gbUpload.Location = new System.Drawing.Point(0, 0);
        this.gbUpload.Name = "gbUpload";
        this.gbUpload.Size = new System.Drawing.Size(482, 118);
        this.gbUpload.TabIndex = 0;
        this.gbUpload.Text = "Local Image Cache";
        this.toolTip1.SetToolTip(this.gbUpload, "");
        // 
        // butClearCache
        // 
        this.butClearCache.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.butClearCache.Image = null;
        this.butClearCache.Location = new System.Drawing.Point(385, 88);
        this.butClearCache.Name = "butClearCache";
        this.butClearCache.Size = new System.Drawing.Size(85, 22);
        this.butClearCache.SkinPath = "Buttons_Blue\\blue_23.socs";
        this.butClearCache.TabIndex = 3;
        this.butClearCache.Text = "Clear";
        this.butClearCache.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.toolTip1.SetToolTip(this.butClearCache, "All cached files (above size) will be removed after closing the window");
        this.butClearCache.Click += new System.EventHandler(this.butClearCache_Click);
        // 
        // lblCacheSizeVal
        // 
        this.lblCacheSizeVal.Location = new System.Drawing.Point(147, 90);
        this.lblCacheSizeVal.Name = "lblCacheSizeVal";
        this.lblCacheSizeVal.Size = new System.Drawing.Size(94, 16);
        this.lblCacheSizeVal.TabIndex = 15;
        this.lblCacheSizeVal.Text = "0 MB";
        this.toolTip1.SetToolTip(this.lblCacheSizeVal, "");
        // 
        // lblCacheSize
        // 
        this.lblCacheSize.Location = new System.Drawing.Point(19, 90);
        this.lblCacheSize.Name = "lblCacheSize";
        this.lblCacheSize.Size = new System.Drawing.Size(131, 16);
        this.lblCacheSize.TabIndex = 15;
        this.lblCacheSize.Text = "Cache size in local user\'s data";
        this.toolTip1.SetToolTip(this.lblCacheSize, "");
        // 
        // lblMaxUploadCacheSize
        // 
        this.lblMaxUploadCacheSize.Location = new System.Drawing.Point(225, 68);
        this.lblMaxUploadCacheSize.Name = "lblMaxUploadCacheSize";
        this.lblMaxUploadCacheSize.Size = new System.Drawing.Size(27, 13);
        this.lblMaxUploadCacheSize.TabIndex = 14;
        this.lblMaxUploadCacheSize.Text = StringTable.bha(-1677517169);
        this.toolTip1.SetToolTip(this.lblMaxUploadCacheSize, "");
        // 
        // nudMaxUploadCacheSize
        // 
        this.nudMaxUploadCacheSize.Location = new System.Drawing.Point(150, 66);
        this.nudMaxUploadCacheSize.Maximum = new decimal(new int[] {
        10000000,
        0,
        0,
        0});
        this.nudMaxUploadCacheSize.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudMaxUploadCacheSize.Name = "nudMaxUploadCacheSize";
        this.nudMaxUploadCacheSize.Size = new System.Drawing.Size(73, 20);
        this.nudMaxUploadCacheSize.TabIndex = 2;
        this.nudMaxUploadCacheSize.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.toolTip1.SetToolTip(this.nudMaxUploadCacheSize, "");
        // 
        // lblUploadCache
        // 
        this.lblUploadCache.Location = new System.Drawing.Point(19, 68);
        this.lblUploadCache.Name = "lblUploadCache";
        this.lblUploadCache.Size = new System.Drawing.Size(136, 13);
        this.lblUploadCache.TabIndex = 12;
        this.lblUploadCache.Text = "Max size of cache (MB)";
        this.toolTip1.SetToolTip(this.lblUploadCache, "Maxim local cache size for uploaded images");
        // 
        // lblCacheBufferSizeUnit
        // 
        this.lblCacheBufferSizeUnit.Location = new System.Drawing.Point(225, 45);
        this.lblCacheBufferSizeUnit.Name = "lblCacheBufferSizeUnit";
        this.lblCacheBufferSizeUnit.Size = new System.Drawing.Size(27, 13);
        this.lblCacheBufferSizeUnit.TabIndex = 10;
        this.lblCacheBufferSizeUnit.Text = StringTable.bha(-1677514025);
        this.toolTip1.SetToolTip(this.lblCacheBufferSizeUnit, "");
        // 
        // nudCacheBufferSize
        // 
        this.nudCacheBufferSize.Location = new System.Drawing.Point(150, 43);
        this.nudCacheBufferSize.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0});
        this.nudCacheBufferSize.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudCacheBufferSize.Name = "nudCacheBufferSize";
        this.nudCacheBufferSize.Size = new System.Drawing.Size(73, 20);
        this.nudCacheBufferSize.TabIndex = 1;
        this.toolTip1.SetToolTip(this.nudCacheBufferSize, "");
        this.nudCacheBufferSize.Value = new decimal(new int[] {
        10,
        0,
        0,
        0});
        // 
        // lblCacheBufferSize
        // 
        this.lblCacheBufferSize.Location = new System.Drawing.Point(19, 45);
        this.lblCacheBufferSize.Name = "lblCacheBufferSize";
        this.lblCacheBufferSize.Size = new System.Drawing.Size(125, 13);
        this.lblCacheBufferSize.TabIndex = 8;
        this.lblCacheBufferSize.Text = StringTable.bha(-1677517318);
        this.toolTip1.SetToolTip(this.lblCacheBufferSize, StringTable.bha(-1677517369));
        this.lblCacheBufferSize.Click += new System.EventHandler(this.nudMaxFileAge_ValueChanged);
        // 
        // lblCacheFolderSizeUnit
        // 
        this.lblCacheFolderSizeUnit.Location = new System.Drawing.Point(225, 22);
        this.lblCacheFolderSizeUnit.Name = "lblCacheFolderSizeUnit";
        this.lblCacheFolderSizeUnit.Size = new System.Drawing.Size(133, 13);
        this.lblCacheFolderSizeUnit.TabIndex = 6;
        this.lblCacheFolderSizeUnit.Text = StringTable.bha(-1677517468);
        this.toolTip1.SetToolTip(this.lblCacheFolderSizeUnit, "");
        // 
        // nudCacheFolderSize
        // 
        this.nudCacheFolderSize.Location = new System.Drawing.Point(150, 20);
        this.nudCacheFolderSize.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0});
        this.nudCacheFolderSize.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudCacheFolderSize.Name = "nudCacheFolderSize";
        this.nudCacheFolderSize.Size = new System.Drawing.Size(73, 20);
        this.nudCacheFolderSize.TabIndex = 0;
        this.toolTip1.SetToolTip(this.nudCacheFolderSize, "");
        this.nudCacheFolderSize.Value = new decimal(new int[] {
        1000,
        0,
        0,
        0});
        // 
        // lblCacheFolderSize
        // 
        this.lblCacheFolderSize.Location = new System.Drawing.Point(19, 22);
        this.lblCacheFolderSize.Name = "lblCacheFolderSize";
        this.lblCacheFolderSize.Size = new System.Drawing.Size(125, 13);
        this.lblCacheFolderSize.TabIndex = 4;
        this.lblCacheFolderSize.Text = StringTable.bha(-1677517536);
        this.toolTip1.SetToolTip(this.lblCacheFolderSize, StringTable.bha(-1677517555));
        // 
        // gbNetSettings
        // 
        this.gbNetSettings.CaptionColor = System.Drawing.Color.Black;
        this.gbNetSettings.Controls.Add(this.nudMinUploadTreads);
        this.gbNetSettings.Controls.Add(this.lblMinUploadTreads);
        this.gbNetSettings.Dock = System.Windows.Forms.DockStyle.Top;
        this.gbNetSettings.Location = new System.Drawing.Point(0, 0);
        this.gbNetSettings.Name = "gbNetSettings";
        this.gbNetSettings.Size = new System.Drawing.Size(482, 54);
        this.gbNetSettings.TabIndex = 3;
        this.gbNetSettings.Text = "Network settings";
        this.toolTip1.SetToolTip(this.gbNetSettings, "");
        // 
        // nudMinUploadTreads
        // 
        this.nudMinUploadTreads.Location = new System.Drawing.Point(112, 20);
        this.nudMinUploadTreads.Maximum = new decimal(new int[] {
        30,
        0,
        0,
        0});
        this.nudMinUploadTreads.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
        this.nudMinUploadTreads.Name = "nudMinUploadTreads";
        this.nudMinUploadTreads.Size = new System.Drawing.Size(51, 20);
        this.nudMinUploadTreads.TabIndex = 0;
        this.nudMinUploadTreads.Value = new decimal(new int[] {
        25,
        0,
        0,
        0});
        this.toolTip1.SetToolTip(this.nudMinUploadTreads, "");
        // 
        // lblMinUploadTreads
        // 
        this.lblMinUploadTreads.AutoSize = true;
        this.lblMinUploadTreads.Location = new System.Drawing.Point(19, 22);
        this.lblMinUploadTreads.Name = "lblMinUploadTreads";
        this.lblMinUploadTreads.Size = new System.Drawing.Size(90, 13);
        this.lblMinUploadTreads.TabIndex = 2;
        this.lblMinUploadTreads.Text = "Data sending limit";
        this.toolTip1.SetToolTip(this.lblMinUploadTreads, "Percentage of total available outgoing bandwidth that the software will use");
        // 
        // tabbedPanelsHost1
        // 
        this.tabbedPanelsHost1.Controls.Add(this.panel_Accounts);
        this.tabbedPanelsHost1.Controls.Add(this.panel_Cache);
        this.tabbedPanelsHost1.Controls.Add(this.panel_Network);
        this.tabbedPanelsHost1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabbedPanelsHost1.ItemsSizeMode = Dranefen.GUI.TabbedPanelsHost.ItemsSizeModes.Individual;
        this.tabbedPanelsHost1.Location = new System.Drawing.Point(0, 0);
        this.tabbedPanelsHost1.Name = "tabbedPanelsHost1";
        this.tabbedPanelsHost1.SelectedIndex = 0;
        this.tabbedPanelsHost1.SelectedPanel = this.panel_Accounts;
        this.tabbedPanelsHost1.Size = new System.Drawing.Size(490, 433);
        this.tabbedPanelsHost1.TabIndex = 1;
        this.toolTip1.SetToolTip(this.tabbedPanelsHost1, "");
        // 
        // panel_Accounts
        // 
        this.panel_Accounts.Controls.Add(this.gbAccounts);
        this.panel_Accounts.Image = null;
        this.panel_Accounts.Location = new System.Drawing.Point(4, 34);
        this.panel_Accounts.Name = "panel_Accounts";
        this.panel_Accounts.Size = new System.Drawing.Size(482, 395);
        this.panel_Accounts.TabFontColor = System.Drawing.Color.Empty;
        this.panel_Accounts.Text = "Accounts";
        this.toolTip1.SetToolTip(this.panel_Accounts, "");
        // 
        // panel_Cache
        // 
        this.panel_Cache.Controls.Add(this.gbCache);
        this.panel_Cache.Controls.Add(this.gbChace);
        this.panel_Cache.Controls.Add(this.gbUpload);
        this.panel_Cache.Image = null;
        this.panel_Cache.Location = new System.Drawing.Point(4, 34);
        this.panel_Cache.Name = "panel_Cache";
        this.panel_Cache.Size = new System.Drawing.Size(482, 395);
        this.panel_Cache.TabFontColor = System.Drawing.Color.Empty;
        this.panel_Cache.Text = "Cache";
        this.toolTip1.SetToolTip(this.panel_Cache, "");
        // 
        // panel_Network
        // 
        this.panel_Network.Controls.Add(this.gbNetSettings);
        this.panel_Network.Image = null;
        this.panel_Network.Location = new System.Drawing.Point(4, 34);
        this.panel_Network.Name = "panel_Network";
        this.panel_Network.Size = new System.Drawing.Size(482, 395);
        this.panel_Network.TabFontColor = System.Drawing.Color.Empty;
        this.panel_Network.Text = "Network";
        this.toolTip1.SetToolTip(this.panel_Network, "");
        // 
        // CachePanel
        // 
        this.Controls.Add(this.tabbedPanelsHost1);
        this.Name = "CachePanel";
        this.Size = new System.Drawing.Size(490, 433);
        this.toolTip1.SetToolTip(this, "");
        this.gbAccounts.ResumeLayout(false);
        this.gbAccounts.PerformLayout();
        this.gbCache.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.nudCleanupFreq)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudMaxFileAge)).EndInit();
        this.gbChace.ResumeLayout(false);
        this.gbChace.PerformLayout();
        this.gbUpload.ResumeLayout(false);
        this.gbUpload.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudMaxUploadCacheSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudCacheBufferSize)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.nudCacheFolderSize)).EndInit();
        this.gbNetSettings.ResumeLayout(false);
        this.gbNetSettings.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.nudMinUploadTreads)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.tabbedPanelsHost1)).EndInit();
        this.tabbedPanelsHost1.ResumeLayout(false);
        this.tabbedPanelsHost1.PerformLayout();
        this.panel_Accounts.ResumeLayout(false);
        this.panel_Cache.ResumeLayout(false);
        this.panel_Network.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    #endregion

    #endregion

    #region Members

    public override string Title
    {
        // The panel's caption is "Accounts" although it also holds the cache and network tabs.
        get { return "Accounts"; }
    }

    public override string Description
    {
        get { return ""; }
    }

    #endregion

    #region Configuration Panel

    private void CachePanel_Disposed(object sender, EventArgs e)
    {
        // A new delegate for the same instance and method compares equal, so this removes the
        // handler added in the constructor.
        configuration.SavingConfiguration -= new EventHandler(CachePanel_SavingConfiguration);
    }

    /// <summary>
    /// Update Configuration Panel 
    /// </summary>
    public override void UpdateConfigurationPanel()
    {
        base.UpdateConfigurationPanel();

        // While this flag is set, the CheckedChanged handlers do not write back to configuration
        // when the loaded values are assigned below.
        this.mViewLoading = true;
        this.connectedAccountId = configuration.GetToken();

        if (configuration.GetAccounts() != null)
        {
            for (int i = 0; i < configuration.GetAccounts().Count; i++)
            {
                AccountRecord account = configuration.GetAccounts()[i];
                // Stored records map to rows as Target to provider, Key to token, DisplayName to
                // user name and Id to Nsid.
                lvListOfAccounts.Items.Add(new AccountItem(account.Target, account.Key, account.DisplayName, account.Id));
            }
        }

        // An empty token means no active account. Otherwise the display name and id are looked up
        // with the token as key.
        if (String.IsNullOrEmpty(configuration.GetToken()))
            UpdateActiveAccount(null, null);
        else
            UpdateActiveAccount(configuration.GetAccounts().GetDisplayByKey(configuration.GetToken()), 
                                configuration.GetAccounts().GetIdByKey(configuration.GetToken()));

        // Integer division drops the remainder, so 2047 shows as "1 MB".
        lblCacheSizeVal.Text = String.Format("{0} MB", (FlickrConnector.CacheManager.TotalCacheFolderSize / 1024).ToString());
        
        // The text cache flag loads into chbDisconnectOnExit and the image cache flag into
        // chbStartConnected. The save handler and both CheckedChanged handlers keep the same
        // pairing.
        chbDisconnectOnExit.Checked = configuration.GetCacheText();
        chbStartConnected.Checked = configuration.GetCacheImages();
        
        // Stored sizes are in bytes and shown in millions of bytes. 250,000,000 shows as 250. The
        // controls allow only 1 to 1000, so a stored value outside 1,000,000 to 1,000,999,999
        // makes setting Value throw.
        nudCacheFolderSize.Value = configuration.GetCacheFolderSize() / 1000000;
        nudCacheBufferSize.Value = configuration.GetCacheBufferSize() / 1000000;
        
        // The retry count must be within 1 to 30, or setting Value throws.
        nudMinUploadTreads.Value = configuration.GetRetryCount();
        
        // Stored in bytes and shown in thousands. 5,000 shows as 5. The control's minimum is 1.
        nudMaxUploadCacheSize.Value = configuration.GetMinimumCacheItemSize() / 1000;
        
        // The text cache timeout pairs with the max-file-age controls, and the image cache timeout
        // with the cleanup-frequency controls.
        UpdateValueFromTimeSpan(nudMaxFileAge, cmbMaxFileAge, configuration.GetCacheTextTimeout());
        UpdateValueFromTimeSpan(nudCleanupFreq, cmbCleanupFreq, configuration.GetCacheImagesTimeout());

        // Cleared only at the end. An exception above would leave it set and keep the check box
        // handlers from writing.
        this.mViewLoading = false;
    }

    //
    // Convert interval to User-frendly values
    //
    private static void UpdateValueFromTimeSpan(NumericUpDown nudNumValue, ComboBox cmbType, TimeSpan timespan)
    {
        // TimeSpan.MaxValue stands for "never" and shows as 0 minutes. UpdateTimeSpanFromValue
        // turns 0 back into MaxValue, so the round trip keeps it.
        if (timespan == TimeSpan.MaxValue)
        {
            cmbType.SelectedIndex = 0;
            nudNumValue.Value = 0;
        }
        else
        {
            // Only the largest nonzero unit is kept. 1 day 6 hours shows as 1 day, and 90 minutes
            // shows as 1 hour. A span under one minute shows as 0, which saves back as MaxValue.
            if (timespan.Days > 0)
            {
                // For example, 3 days 2 hours selects "day(s)" with a count of 3.
                cmbType.SelectedIndex = 2;
                nudNumValue.Value = timespan.Days;
            }
            else
            {
                if (timespan.Hours > 0)
                {
                    cmbType.SelectedIndex = 1;
                    nudNumValue.Value = timespan.Hours;
                }
                else
                {
                    cmbType.SelectedIndex = 0;
                    // TimeSpan.Minutes is only the minute part, 0 to 59, so the count always fits
                    // the control's maximum.
                    nudNumValue.Value = timespan.Minutes;
                }
            }
        }
    }
    
    /// <summary>
    /// Every value comes from the controls as they stand. This includes the account list, which
    /// replaces what is stored.
    /// </summary>
    private void CachePanel_SavingConfiguration(object sender, EventArgs e)
    {
        configuration.SetCacheTextTimeout(UpdateTimeSpanFromValue(nudMaxFileAge, cmbMaxFileAge));
        configuration.SetCacheImagesTimeout(UpdateTimeSpanFromValue(nudCleanupFreq, cmbCleanupFreq));

        // Also written by the CheckedChanged handlers. Here the final state is written once more.
        configuration.SetCacheImages(chbStartConnected.Checked);
        configuration.SetCacheText(chbDisconnectOnExit.Checked);
        // The decimal is cast to long before multiplying, so 1000 becomes 1,000,000,000 in long
        // arithmetic. This is the inverse of the division in UpdateConfigurationPanel.
        configuration.SetCacheFolderSize((long)nudCacheFolderSize.Value * 1000 * 1000);
        configuration.SetCacheBufferSize((long)nudCacheBufferSize.Value * 1000 * 1000);
        // For example, a count of 5 saves as 5,000.
        configuration.SetMinimumCacheItemSize((long)nudMaxUploadCacheSize.Value * 1000);
        configuration.SetRetryCount((long)nudMinUploadTreads.Value);

        // Called with no arguments before every list item is passed back in, so the saved accounts
        // follow the list view as it stands.
        configuration.GetAccounts().ClearAll();

        for (int i = 0; i < lvListOfAccounts.Items.Count; i++)
        {
            // Every row added in this file is an AccountItem, so the cast yields a row with all
            // four fields.
            AccountItem item = lvListOfAccounts.Items[i] as AccountItem;
            configuration.GetAccounts().AddProvider(item.Provider,
                                            item.Nsid,
                                            item.Token,
                                            item.UserName);
        }

        // Persists the rebuilt list before the active token is recorded.
        configuration.SaveAccounts();

        // The token is set after the accounts are saved. It is empty when the active account was
        // disconnected.
        configuration.SetToken(connectedAccountId);
    }

    //
    // Convert User-frendly values to interval
    //
    private static TimeSpan UpdateTimeSpanFromValue(NumericUpDown nudnumValue, ComboBox cmbType)
    {
        // A zero count, or no unit selected, yields MaxValue, meaning no limit.
        TimeSpan result = TimeSpan.MaxValue;

        // A count of 0 skips the unit entirely and keeps MaxValue.
        if (nudnumValue.Value > 0)
        {
            switch (cmbType.SelectedIndex)
            {
                // Index 0 is minutes. The three-argument constructor takes hours, minutes and
                // seconds, so 90 becomes 1:30:00.
                case 0:
                    // Counts go up to 9999, so 9999 hours becomes about 416 days. Every unit fits
                    // the TimeSpan constructors.
                    result = new TimeSpan(0, (int)nudnumValue.Value, 0);
                    break;
                
                case 1:
                    // Index 1 is hours, so 12 becomes 12:00:00.
                    result = new TimeSpan((int)nudnumValue.Value, 0, 0);
                    break;
                
                case 2:
                    // Index 2 uses the four-argument constructor with days first, so 7 becomes
                    // seven days.
                    result = new TimeSpan((int)nudnumValue.Value, 0, 0, 0);
                    break;
                
                // Reached when SelectedIndex is -1, with no unit chosen.
                default:
                    // Do Nothing
                    break;
            };
        }

        return result;
    }

    #endregion

    #region Event functions

    private void butAddAccount_Click(object sender, EventArgs e)
    {
        // Ignored while values load, so no dialog opens during UpdateConfigurationPanel.
        if (!this.mViewLoading)
        {
            // Opens the authorisation dialog. Only an OK result adds anything.
            FlickrAuthForm addAccount = new FlickrAuthForm();

            if (addAccount.ShowDialog(this) == DialogResult.OK)
            {
                // Arguments go in constructor order: provider, token, user name, Nsid.
                AccountItem accountToAdd = new AccountItem(addAccount.GetTargetProvider(), addAccount.GetAuthorization().Token, addAccount.GetAuthorization().User.UserName, addAccount.GetAuthorization().User.NSID);

                //
                // Check for repeating accounts
                //
                foreach (AccountItem account in lvListOfAccounts.Items)
                {
                    // Accounts are the same when their Nsid matches, so a new login for an
                    // existing account replaces its row and token.
                    if (account.Nsid == accountToAdd.Nsid)
                    {
                        lvListOfAccounts.Items.Remove(account);
                        // Leaves the loop at once, because the list was changed while it was being
                        // enumerated.
                        break;
                    }
                }

                // Checked after any duplicate is removed. The first account, or one that replaces
                // the only entry, becomes active.
                if (lvListOfAccounts.Items.Count == 0)
                    UpdateActiveAccount(accountToAdd);
                
                // The new or replacing row always goes at the end of the list.
                lvListOfAccounts.Items.Add(accountToAdd);
            }
        }
    }

    private void butClearCache_Click(object sender, EventArgs e)
    {
        // Clearing happens at once, not on save, and it cannot be undone by cancelling the
        // settings.
        DialogResultType result = MsgBox.Show("Are you sure you want to clear the local cache?", "Clear cache", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, this);

        if (result == DialogResultType.OK)
        {
            // The wait cursor stays on while the cache manager deletes files on the UI thread.
            this.Cursor = Cursors.WaitCursor;
            FlickrConnector.CacheManager.Clear();

            // Set directly instead of measuring the folder again after the clear.
            lblCacheSizeVal.Text = "0 MB";
            this.Cursor = Cursors.Default;
        }
    }

    private void chbStartConnected_CheckedChanged(object sender, EventArgs e)
    {
        // Writes straight to the configuration on a user change, before any save.
        if (!this.mViewLoading)
            configuration.SetCacheImages(chbStartConnected.Checked);
    }

    private void chbDisconnectOnExit_CheckedChanged(object sender, EventArgs e)
    {
        if (!this.mViewLoading)
            configuration.SetCacheText(chbDisconnectOnExit.Checked);
    }

    private void butDisconnectAccount_Click(object sender, EventArgs e)
    {
        // Yes/No confirmation. Any other answer leaves the list unchanged.
        DialogResultType result = MsgBox.Show("Are you sure you want to disconnect the account?", "Disconnecting the account", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, this);

        if (result == DialogResultType.Yes)
        {
            // Goes backwards because removing an item shrinks SelectedItems.
            for (int i = lvListOfAccounts.SelectedItems.Count - 1; i >= 0; i--)
            {
                // Rows are compared by token against the active account, not by Nsid.
                AccountItem accountToRemove = lvListOfAccounts.SelectedItems[i] as AccountItem;
                lvListOfAccounts.Items.Remove(accountToRemove);

                // Removing the active account clears the active token, so the saved token is
                // empty.
                if (this.connectedAccountId == accountToRemove.Token)
                {
                    this.connectedAccountId = string.Empty;
                    UpdateActiveAccount(null, null);
                }
            }
        }
    }

    private void butChangeAccount_Click(object sender, EventArgs e)
    {
        // The button is enabled only while something is selected, so index 0 exists. With several
        // rows selected, only the first one is used. It becomes active once its token logs in.
        AccountItem account = lvListOfAccounts.SelectedItems[0] as AccountItem;
        // A connector for the row's provider gets the stored token before the login form tries it.
        FlickrConnector connector = configuration.CreateConnector(account.Provider);
        connector.SetToken(account.Provider, account.Token);
        using (FlickrLoginForm login = new FlickrLoginForm(connector))
        {
            // On failure the error is shown and the active account is left unchanged.
            if (login.ShowDialog(this) != DialogResult.OK)
            {
                MsgBox.Show(login.LoginError.Message, login.Text, MessageBoxButtons.OK, MessageBoxIcon.Error, this);
                return;
            }
        }
        // Only a successful login reaches this point.
        UpdateActiveAccount(account);
    }

    /// <summary>
    /// Overload for a row. It stores the token and shows the row's name and Nsid.
    /// </summary>
    private void UpdateActiveAccount(AccountItem account)
    {
        // The second argument passed on is the Nsid. The display shows "name [nsid]", while
        // connectedAccountId keeps the token.
        this.connectedAccountId = account.Token;
        UpdateActiveAccount(account.UserName, account.Nsid);
    }

    /// <summary>
    /// Only the second argument decides the text. When it is null or empty, "Not Connected" is
    /// shown whatever userName is.
    /// </summary>
    private void UpdateActiveAccount(string userName, string token)
    {
        //
        // Update active account text
        //
        if (!String.IsNullOrEmpty(token))
        {
            // For example, user name "photos" and id "123" show as "photos [123]".
            tbActiveAccount.Text = String.Format("{0} [{1}]", userName, token );
        }
        else
        {
            tbActiveAccount.Text = "Not Connected";
        }
    }

    /// <summary>
    /// Runs on every selection change, including selections cleared by removing rows.
    /// </summary>
    private void lvListOfAccounts_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Disconnect and account information both need a selected row.
        this.butDisconnectAccount.Enabled = this.butChangeAccount.Enabled = lvListOfAccounts.SelectedIndices.Count > 0;
    }

    /// <summary>
    /// Toggles the unit box each time the count changes. Because the count starts at 0, the box
    /// starts disabled.
    /// </summary>
    private void nudCleanupFreq_ValueChanged(object sender, EventArgs e)
    {
        // With a count of 0 the unit has no effect, so its box is disabled.
        this.cmbCleanupFreq.Enabled = nudCleanupFreq.Value > 0;
    }

    /// <summary>
    /// Same rule for the max file age. Its count starts at 1, so its unit box starts enabled.
    /// </summary>
    private void nudMaxFileAge_ValueChanged(object sender, EventArgs e)
    {
        this.cmbMaxFileAge.Enabled = nudMaxFileAge.Value > 0;
    }

    #endregion

    #region Account Item

    /// <summary>
    /// List row holding one account. Column one shows the user name, then the Nsid, then the
    /// provider's display name. The fields keep the values written back on save.
    /// </summary>
    private sealed class AccountItem : ListViewItem
    {
        #region Constructor

        /// <summary>
        /// Stores the four values, then builds the visible columns from them.
        /// </summary>
        public AccountItem(TargetProvider provider, string token, string userName, string nsid)
        {
            this.Provider = provider;
            this.Nsid = nsid;
            this.Token = token;
            this.UserName = userName;

            // Text is the first column, under the "Name" header.
            Text = userName;

            SubItems.Add(nsid);
            // The third column shows the provider's friendly name, which is not stored in any
            // field.
            SubItems.Add(FlickrConnector.GetProviderFriendlyName(provider));
        }

        #endregion

        #region Members

        /// <summary>
        /// Public fields read by the save handler, duplicate detection and login. Changing them
        /// does not update the visible columns.
        /// </summary>
        public TargetProvider Provider;
        public string Nsid;
        public string Token;
        public string UserName;

        #endregion
    }

    #endregion
}
