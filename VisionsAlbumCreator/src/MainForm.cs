/*
 * Runs the album creator's main window: a skinned form with a strip of buttons along the top and a
 * content area that holds one AutoDesignerPanel. The panel is created on demand by GetContentPanel
 * or in OnLoad, and CreateVisionsPanel makes sure it is built only once, loading its saved state
 * first. The form captures every key and forwards it to the panel. When the window closes, the
 * panel's background work is stopped and the panel may refuse to close. After it closes, the panel
 * state, the window metrics and the configurations are saved. The buttons open context menus whose
 * items show preferences, help, about, the update wizard or the website.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using Dranefen.GUI;
using Dranefen.GUI.Controls;
using Dranefen.General;
using Dranefen.PluginServices;
using Dranefen.Update;
using Dranefen.Global;

/// <summary>
/// Main form for application
/// </summary>
public sealed class MainForm : Dranefen.GUI.SkinnedForm
{
	//----------------------------------------------------------------------
	#region fields

	private AutoDesignerPanel visionsPanel;

	/// <summary>
	/// Owns the two context menus, so disposing it in Dispose also releases them.
	/// </summary>
	private IContainer components;
	/// <summary>
	/// Pops up under preferencesButton and holds the Visions and General items.
	/// </summary>
	private ContextMenuStrip preferencesContextMenu;
	private ToolStripMenuItem generalPreferencesMenuItem;
	/// <summary>
	/// OnPreferencesMenuItemClick compares the sender to this item by reference to choose the Share
	/// page.
	/// </summary>
	private ToolStripMenuItem visionsPreferencesMenuItem;
	private IconButton preferencesButton;
	private IconButton readMeButton;
	private ContextMenuStrip helpStrip;
	private ToolStripMenuItem helpMenuItem;
	private ToolStripMenuItem aboutMenuItem;
	private ToolStripMenuItem updateMenuItem;
	private Dranefen.GUI.Separator separator;
	private Dranefen.GUI.IconButton backupButton;
	private ToolStripMenuItem visionsMenuItem;
	private System.Windows.Forms.PictureBox visionsPictureBox;
	private System.Windows.Forms.Panel buttonsPanel;
	/// <summary>
	/// Parent of visionsPanel. InitializeComponent creates it, so it exists before either
	/// constructor body or OnLoad calls CreateVisionsPanel.
	/// </summary>
	private System.Windows.Forms.Panel contentPanel;
	private Dranefen.GUI.Controls.VisionsSharer visionsSharer;

	#endregion
	//----------------------------------------------------------------------
	#region control creation

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="startupPath">the initial local path of the visions panel</param>
	public MainForm(System.String startupPath)
		:this()
	{
		// With a null or empty path the panel is not created here; OnLoad creates it later.
		if(!string.IsNullOrEmpty(startupPath))
		{
			// GetContentPanel builds the panel first, which runs LoadPanelState, so this
			// navigation is applied on top of the restored state.
			this.GetContentPanel().NavigateTo(startupPath);				
		}
	}

	/// <summary>
	/// Standard Constructor
	/// </summary>
	public MainForm()
	{
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();
	}

	/// <summary>
	/// returns a reference to the embedded panel control and creates it if needed
	/// call this if you need to access the panel object
	/// </summary>
	protected AutoDesignerPanel GetContentPanel()
	{
		// Lazy creation, so callers never get null back.
		if(this.visionsPanel == null)
		{
			this.CreateVisionsPanel();
		}
		return this.visionsPanel;
	}

	/// <summary>
	/// returns true if the contained control already exists and false otherwise
	/// </summary>
	protected bool HasContentPanel()
	{
		// Lets handlers such as OnKeyDown, OnClosing and OnClosed check for the panel without
		// creating it as a side effect.
		return (this.visionsPanel != null);
	}

	#endregion
	//----------------------------------------------------------------------
	#region form / controls manipulation

	/// <summary>
	/// OnLoad step, loads configuration
	/// </summary>
	/// <param name="e">standard event arguments</param>
	protected override void OnLoad(EventArgs e)
	{
		base.OnLoad(e);
		this.SkinDesign.ApplyColorToAll(Dranefen.Global.MainApplication.Configuration.SkinBaseColor);
		// Does nothing if the path constructor already created the panel.
		this.CreateVisionsPanel();
		// Window metrics are restored after the panel has been docked into contentPanel.
		MainApplication.LoadMainFormMetrics(this);

		UpdateUtils.CheckForUpdates(this);
	}

	/// <summary>
	/// Creates the user control inside the form if not already created
	/// </summary>
	private void CreateVisionsPanel()
	{
		if(this.visionsPanel == null)
		{
			// Layout is suspended so the new docked panel is laid out once, when
			// ResumeLayout(true) runs.
			this.SuspendLayout();

			this.visionsPanel = new AutoDesignerPanel();
			this.visionsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			// The saved state is loaded before the panel is parented into contentPanel.
			this.visionsPanel.LoadPanelState();
			this.contentPanel.Controls.Add(this.visionsPanel);

			this.ResumeLayout(true);
		}
	}

	/// <summary>
	/// react to key presses that need to be directed to controls inside our form
	/// </summary>
	/// <param name="keyData"></param>
	/// <returns></returns>
	protected override bool IsInputKey(Keys keyData) 
	{
		// Keys such as Tab and the arrows, which normally move focus, count as input here and
		// reach OnKeyDown.
		return true; // always return true to capture all keyboard input even the special ones that usually are reserved for changing focus control
	}


	/// <summary>
	/// Hands key presses to the panel, which expects its host to forward them.
	/// </summary>
	/// <param name="e">the key event arguments</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		if(this.HasContentPanel())
		{
			// KeyPreview is set to true, so the form sees keys before its child controls do. The
			// panel receives each key after the base handler has raised KeyDown.
			this.GetContentPanel().OnKeyDownPreview(e);
		}
	}

	/// <summary>
	/// Occurs when the form is closing.
	/// </summary>
	/// <param name="e">A CancelEventArgs that contains the event data.</param>
	protected override void OnClosing(CancelEventArgs e)
	{
		//as we permit background operations to take place, stop all background operations now before closing
		if(this.HasContentPanel())
		{
			// Background work is stopped before CanClose is asked, so the panel answers with no
			// operations running. The abort happens even if the close is later cancelled.
			this.GetContentPanel().AbortAllOperations();
			
			bool canClose = this.GetContentPanel().CanClose();
			if(!canClose)
			{
				e.Cancel = true;
			}
		}

		// The base call comes last, so Closing subscribers see the Cancel value set above.
		base.OnClosing(e);
	}

	/// <summary>
	/// OnClosed, save all configurations
	/// </summary>
	/// <param name="e"></param>
	protected override void OnClosed(EventArgs e)
	{
		//the main form is closing, save all metrics and configurations
		if(this.HasContentPanel())
		{
			// Panel state is saved only if the panel was ever created.
			this.GetContentPanel().SavePanelState();
		}

		//save all configurations
		MainApplication.SaveMainFormMatrics(this);
		((Dranefen.General.Configuration)MainApplication.Configuration).SaveConfiguration();			
		// Saved through the static Settings whether or not a panel instance exists.
		AutoDesignerPanel.Settings.SaveConfiguration();
		
		base.OnClosed (e);
	}

	//----------------------------------------------------------------------
	#region everything resides here to ensure user UI experience is fine
	
	/// <summary>
	/// preferences button
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnButtonClick(object sender, System.EventArgs e)
	{
		// Opens the preferences menu anchored to its button.
		Dranefen.GUI.General.OpenControlContextMenu(preferencesButton, this.preferencesContextMenu, 0, 1);

	}

	/// <summary>
	/// menu
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnMenuButtonClick(object sender, System.EventArgs e)
	{
		Dranefen.GUI.General.OpenControlContextMenu(this.readMeButton, this.helpStrip, 0, 1);

	}

	/// <summary>
	/// preferences events
	/// </summary>
	/// <param name="tabSelect">specifies the desired active tab</param>
	public void ShowPreferences(ApplicationPreferencesPanels tabSelect)
	{
		// Five configuration panels are registered. The switch below then picks the first page to
		// show by passing one of the same configuration objects. For example, Share selects
		// SynchronizerConfiguration, the second panel added.
		ApplicationPreferences pref = new ApplicationPreferences();

		//add configurations panels
		pref.AddConfigPanel((Dranefen.General.Configuration)PluginsManager.Configuration,
			Strings.PluginsPreferencesMenuItem,
			ImageResources2.GetBackIcon());
		pref.AddConfigPanel((Dranefen.General.Configuration)AppServices.SynchronizerConfiguration, 
			Strings.VisionsPreferencesMenuItem,
			ImageResources2.GetPhotoSetNoPageIcon());
		// No tabSelect value maps to this panel, so it can only be reached by choosing it inside
		// the dialog.
		pref.AddConfigPanel(Dranefen.BoxNetServices.BoxNetConfiguration.Instance,
			Strings.BackupPreferencesMenuItem,
			ImageResources2.GetPhotoSetNoPageIcon());
		pref.AddConfigPanel((Dranefen.General.Configuration)AutoDesignerPanel.Settings, 
			Strings.VisionsSettingsPreferencesMenuItem,
			ImageResources2.GetCreateAlbumIcon());
		pref.AddConfigPanel((Dranefen.General.Configuration)Dranefen.Global.MainApplication.Configuration, 
			Strings.GeneralPreferencesMenuItem,
			ImageResources2.GetCreateAlbumIconRollOver());
		

		//set the selected configuration for display
		switch(tabSelect)
		{
			// Any value not listed here falls to the default case and opens the general
			// configuration.
			case ApplicationPreferencesPanels.Create:
				pref.SetConfigPanel((Dranefen.General.Configuration)AutoDesignerPanel.Settings);
				break;

			case ApplicationPreferencesPanels.Share:
				pref.SetConfigPanel((Dranefen.General.Configuration)AppServices.SynchronizerConfiguration);
				break;

			case ApplicationPreferencesPanels.General:
				pref.SetConfigPanel((Dranefen.General.Configuration)Dranefen.Global.MainApplication.Configuration);
				break;

			case ApplicationPreferencesPanels.AddOns:
				pref.SetConfigPanel((Dranefen.General.Configuration)Dranefen.PluginServices.PluginsManager.Configuration);
				break;

			default:
				pref.SetConfigPanel((Dranefen.General.Configuration)Dranefen.Global.MainApplication.Configuration);
				break;
		}

		// Shown modally with this form as owner. Disposal runs only after the dialog returns.
		pref.ShowDialog(this);
		pref.Dispose();
		pref = null;
	}

	/// <summary>
	/// preferences menu item click event
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnPreferencesMenuItemClick(object sender, EventArgs e)
	{
		// The Visions item opens the online accounts page, the General item the general page.
		ShowPreferences(sender == this.visionsPreferencesMenuItem ? ApplicationPreferencesPanels.Share : ApplicationPreferencesPanels.General);
	}

	/// <summary>
	/// preferences events
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnUpdateMenuItemClick(object sender, System.EventArgs e)
	{
		// The current version is built from Application.ProductVersion, and the release stage is
		// parsed from MainApplication.ApplicationStage.
		UpdateUtils.ShowUpdateWizard(Application.ProductName, new SerializableVersion(Application.ProductVersion), UpdateUtils.StageFromString(MainApplication.ApplicationStage), this);
	}

	/// <summary>
	/// about menu item
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnMenuAboutItemClick(object sender, System.EventArgs e)
	{
		About about = new About(Application.ProductName, Application.ProductVersion.ToString(), Dranefen.Global.MainApplication.ApplicationStage, ImageResources2.GetBackbutt());
		try
		{
			about.ShowDialog(this);
		}
		finally
		{
			// Disposed in finally, so the dialog is released even if ShowDialog throws.
			about.Dispose();
		}
	}

	/// <summary>
	/// read me menu item
	/// </summary>
	/// <param name="sender">the event sender object</param>
	/// <param name="e">standard event arguments</param>
	private void OnMenuReadMeItemClick(object sender, System.EventArgs e)
	{
		try
		{
			// Opens the read-me file through the shell. Any exception is caught here, so a failed
			// launch leaves the click with no visible effect.
			Process.Start(Strings.ReadMeFile);
		}
		catch
		{

		}
	}

	private void OnBackupButtonClick(object sender, System.EventArgs e)
	{
		// Uses the field directly, so it relies on OnLoad having created the panel first.
		this.visionsPanel.CreateBackup();
	}

	private void OnVisionsMenuItemClick(object sender, System.EventArgs e)
	{
		// The menu item opens the site through Web.Services.OpenUrl, while the picture box below
		// opens the same URL through MainApplication.OpenLink with this form as owner.
		Dranefen.General.Web.Services.OpenUrl(Strings.VisionsWebsiteUrl);
	}

	private void visionsPictureBox_Click(object sender, EventArgs e)
	{
		Dranefen.Global.MainApplication.OpenLink(Strings.VisionsWebsiteUrl, this);
	}

	/// <summary>
	/// form shown event handler
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnVisionsFormShown(object sender, EventArgs e)
	{
		// Shown is raised only the first time the form is displayed, so the launch notice is sent
		// once per window.
		Dranefen.Global.MainApplication.NotifyLaunch(this);
	}

	#endregion
	#endregion
	//----------------------------------------------------------------------
	#region IDisposable Members

	protected override void Dispose( bool disposing )
	{
		// Components are released only on explicit disposal. The base class handles the rest in
		// both cases.
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	#endregion
	//----------------------------------------------------------------------
	#region Windows Form Designer generated code
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		this.preferencesContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.visionsPreferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.generalPreferencesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.helpStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.visionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.helpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.aboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.updateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.separator = new Dranefen.GUI.Separator();
		this.preferencesButton = new Dranefen.GUI.IconButton();
		this.backupButton = new Dranefen.GUI.IconButton();
		this.readMeButton = new Dranefen.GUI.IconButton();
		this.visionsPictureBox = new System.Windows.Forms.PictureBox();
		this.buttonsPanel = new System.Windows.Forms.Panel();
		this.visionsSharer = new Dranefen.GUI.Controls.VisionsSharer();
		this.contentPanel = new System.Windows.Forms.Panel();
		this.ContainerPanel.SuspendLayout();
		this.preferencesContextMenu.SuspendLayout();
		this.helpStrip.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.visionsPictureBox)).BeginInit();
		this.buttonsPanel.SuspendLayout();
		this.SuspendLayout();
		// 
		// ContainerPanel
		// 
		this.ContainerPanel.Controls.Add(this.contentPanel);
		this.ContainerPanel.Controls.Add(this.buttonsPanel);
		this.ContainerPanel.Size = new System.Drawing.Size(890, 618);
		// 
		// preferencesContextMenu
		// 
		this.preferencesContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
		this.visionsPreferencesMenuItem,
		this.generalPreferencesMenuItem});
		this.preferencesContextMenu.Name = "ApplicationContextMenuStrip";
		this.preferencesContextMenu.Size = new System.Drawing.Size(181, 48);
		// 
		// visionsPreferencesMenuItem
		// 
		this.visionsPreferencesMenuItem.Image = ImageResources2.GetFlickrLogoA();
		this.visionsPreferencesMenuItem.Name = "visionsPreferencesMenuItem";
		this.visionsPreferencesMenuItem.Size = new System.Drawing.Size(180, 22);
		this.visionsPreferencesMenuItem.Text = "Visions";
		this.visionsPreferencesMenuItem.Click += new System.EventHandler(this.OnPreferencesMenuItemClick);
		// 
		// generalPreferencesMenuItem
		// 
		this.generalPreferencesMenuItem.Image = ImageResources2.GetPhotoSetNoPageIconDown();
		this.generalPreferencesMenuItem.Name = "generalPreferencesMenuItem";
		this.generalPreferencesMenuItem.Size = new System.Drawing.Size(180, 22);
		this.generalPreferencesMenuItem.Text = "General";
		this.generalPreferencesMenuItem.Click += new System.EventHandler(this.OnPreferencesMenuItemClick);
		// 
		// helpStrip
		// 
		this.helpStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
		this.visionsMenuItem,
		this.helpMenuItem,
		this.updateMenuItem,
		this.aboutMenuItem});
		this.helpStrip.Name = "MenuContextMenuStrip";
		this.helpStrip.Size = new System.Drawing.Size(153, 92);
		// 
		// visionsMenuItem
		// 
		this.visionsMenuItem.Image = ImageResources2.GetDefaultPhotoSetIcon();
		this.visionsMenuItem.Name = "visionsMenuItem";
		this.visionsMenuItem.Size = new System.Drawing.Size(152, 22);
		this.visionsMenuItem.Text = "Visions Website";
		this.visionsMenuItem.Click += new System.EventHandler(this.OnVisionsMenuItemClick);
		// 
		// helpMenuItem
		// 
		this.helpMenuItem.Image = ImageResources2.GetPhotoSetsIcon();
		this.helpMenuItem.Name = "helpMenuItem";
		this.helpMenuItem.Size = new System.Drawing.Size(152, 22);
		this.helpMenuItem.Text = "Help";
		this.helpMenuItem.Click += new System.EventHandler(this.OnMenuReadMeItemClick);
		// 
		// aboutMenuItem
		// 
		this.aboutMenuItem.Image = ImageResources2.GetDefaultPhotoSetMouseIcon();
		this.aboutMenuItem.Name = "aboutMenuItem";
		this.aboutMenuItem.Size = new System.Drawing.Size(152, 22);
		this.aboutMenuItem.Text = "About";
		this.aboutMenuItem.Click += new System.EventHandler(this.OnMenuAboutItemClick);
		// 
		// updateMenuItem
		// 
		this.updateMenuItem.Name = "updateMenuItem";
		this.updateMenuItem.Size = new System.Drawing.Size(152, 22);
		this.updateMenuItem.Text = "Check for updates";
		this.updateMenuItem.Click += new System.EventHandler(this.OnUpdateMenuItemClick);
		// 
		// separator
		// 
		this.separator.Angle = 0F;
		this.separator.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.separator.FarColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
		this.separator.Location = new System.Drawing.Point(0, 29);
		this.separator.Name = "separator";
		this.separator.NearColor = System.Drawing.Color.WhiteSmoke;
		this.separator.Size = new System.Drawing.Size(890, 1);
		this.separator.TabIndex = 0;
		this.separator.Text = null;
		// 
		// preferencesButton
		// 
		this.preferencesButton.BackColor = System.Drawing.Color.Transparent;
		this.preferencesButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
		this.preferencesButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.preferencesButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.preferencesButton.Image = null;
		this.preferencesButton.Location = new System.Drawing.Point(98, 4);
		this.preferencesButton.Name = "preferencesButton";
		this.preferencesButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
		this.preferencesButton.Size = new System.Drawing.Size(37, 22);
		this.preferencesButton.SkinPath = "Tab Button";
		this.preferencesButton.TabIndex = 3;
		this.preferencesButton.Text = "Settings";
		this.preferencesButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		this.preferencesButton.TransparentBackground = true;
		this.preferencesButton.Click += new System.EventHandler(this.OnButtonClick);
		// 
		// backupButton
		// 
		this.backupButton.BackColor = System.Drawing.Color.Transparent;
		this.backupButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
		this.backupButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.backupButton.Image = null;
		this.backupButton.Location = new System.Drawing.Point(3, 4);
		this.backupButton.Name = "backupButton";
		this.backupButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
		this.backupButton.Size = new System.Drawing.Size(42, 22);
		this.backupButton.SkinPath = "Tab Button";
		this.backupButton.TabIndex = 1;
		this.backupButton.Text = "Backup";
		this.backupButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		this.backupButton.TransparentBackground = true;
		this.backupButton.Click += new System.EventHandler(this.OnBackupButtonClick);
		// 
		// readMeButton
		// 
		this.readMeButton.BackColor = System.Drawing.Color.Transparent;
		this.readMeButton.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
		this.readMeButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
		this.readMeButton.Image = null;
		this.readMeButton.Location = new System.Drawing.Point(51, 4);
		this.readMeButton.Name = "readMeButton";
		this.readMeButton.ShadowEnabled = Dranefen.GUI.ExpandedBoolean.True;
		this.readMeButton.Size = new System.Drawing.Size(41, 22);
		this.readMeButton.SkinPath = "Tab Button";
		this.readMeButton.TabIndex = 2;
		this.readMeButton.Text = "Help";
		this.readMeButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
		this.readMeButton.TransparentBackground = true;
		this.readMeButton.Click += new System.EventHandler(this.OnMenuButtonClick);
		// 
		// visionsPictureBox
		// 
		this.visionsPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.visionsPictureBox.Image = ImageResources2.GetPhotoSetNoPageIconRollOver();
		this.visionsPictureBox.Location = new System.Drawing.Point(720, 5);
		this.visionsPictureBox.Name = "visionsPictureBox";
		this.visionsPictureBox.Size = new System.Drawing.Size(163, 20);
		this.visionsPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
		this.visionsPictureBox.TabIndex = 10;
		this.visionsPictureBox.TabStop = false;
		this.visionsPictureBox.Click += new System.EventHandler(this.visionsPictureBox_Click);
		// 
		// buttonsPanel
		// 
		this.buttonsPanel.Controls.Add(this.visionsSharer);
		this.buttonsPanel.Controls.Add(this.separator);
		this.buttonsPanel.Controls.Add(this.backupButton);
		this.buttonsPanel.Controls.Add(this.readMeButton);
		this.buttonsPanel.Controls.Add(this.visionsPictureBox);
		this.buttonsPanel.Controls.Add(this.preferencesButton);
		this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Top;
		this.buttonsPanel.Location = new System.Drawing.Point(0, 0);
		this.buttonsPanel.Name = "buttonsPanel";
		this.buttonsPanel.Size = new System.Drawing.Size(890, 30);
		this.buttonsPanel.TabIndex = 0;
		// 
		// visionsSharer
		// 
		this.visionsSharer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.visionsSharer.BackColor = System.Drawing.Color.Transparent;
		this.visionsSharer.Location = new System.Drawing.Point(593, 3);
		this.visionsSharer.Name = "visionsSharer";
		this.visionsSharer.Size = new System.Drawing.Size(125, 24);
		this.visionsSharer.TabIndex = 11;
		// 
		// contentPanel
		// 
		this.contentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.contentPanel.Location = new System.Drawing.Point(0, 30);
		this.contentPanel.Name = "contentPanel";
		this.contentPanel.Size = new System.Drawing.Size(890, 588);
		this.contentPanel.TabIndex = 1;
		// 
		// MainForm
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ClientSize = new System.Drawing.Size(900, 650);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.KeyPreview = true;
		this.MinimumSize = new System.Drawing.Size(900, 650);
		this.Name = "VisionsForm";
		this.ShowIcon = true;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Visions Album Creator";
		this.Shown += new System.EventHandler(this.OnVisionsFormShown);
		this.Controls.SetChildIndex(this.ContainerPanel, 0);
		this.ContainerPanel.ResumeLayout(false);
		this.preferencesContextMenu.ResumeLayout(false);
		this.helpStrip.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.visionsPictureBox)).EndInit();
		this.buttonsPanel.ResumeLayout(false);
		this.buttonsPanel.PerformLayout();
		this.ResumeLayout(false);

	}

	#endregion

}
