namespace Dranefen.PluginServices
{
    partial class PluginsCollectionEditor
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelContainer;
        private Dranefen.GUI.PanelsHost hostPanel;
        private Dranefen.GUI.HostedPanel pluginPropertiesPanel;
        private System.Windows.Forms.Panel propertiesPanel;
        private Dranefen.GUI.HostedPanel pluginNoPropertiesPanel;
        private System.Windows.Forms.Label labelNoProperties;
        private Dranefen.GUI.Header panelPluginDescription;
        private Dranefen.GUI.Header panelPluginName;
        private Dranefen.GUI.Button btnDetails;
        private System.Windows.Forms.ListView analyserListView;
        private System.Windows.Forms.ColumnHeader columnTitle;
        private System.Windows.Forms.ColumnHeader columnAuthor;
        private System.Windows.Forms.ColumnHeader columnFile;
        private System.Windows.Forms.ContextMenuStrip menuStripPlugins;
        private System.Windows.Forms.ToolStripMenuItem menuItemDisable;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.hostPanel = new Dranefen.GUI.PanelsHost();
            this.pluginPropertiesPanel = new Dranefen.GUI.HostedPanel();
            this.propertiesPanel = new System.Windows.Forms.Panel();
            this.pluginNoPropertiesPanel = new Dranefen.GUI.HostedPanel();
            this.labelNoProperties = new System.Windows.Forms.Label();
            this.panelPluginDescription = new Dranefen.GUI.Header();
            this.panelPluginName = new Dranefen.GUI.Header();
            this.btnDetails = new Dranefen.GUI.Button();
            this.analyserListView = new System.Windows.Forms.ListView();
            this.columnTitle = new System.Windows.Forms.ColumnHeader();
            this.columnAuthor = new System.Windows.Forms.ColumnHeader();
            this.columnFile = new System.Windows.Forms.ColumnHeader();
            this.menuStripPlugins = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemDisable = new System.Windows.Forms.ToolStripMenuItem();
            this.panelContainer.SuspendLayout();
            this.hostPanel.SuspendLayout();
            this.pluginPropertiesPanel.SuspendLayout();
            this.pluginNoPropertiesPanel.SuspendLayout();
            this.menuStripPlugins.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelContainer
            // 
            this.panelContainer.Controls.Add(this.hostPanel);
            this.panelContainer.Controls.Add(this.panelPluginDescription);
            this.panelContainer.Controls.Add(this.panelPluginName);
            this.panelContainer.Controls.Add(this.btnDetails);
            this.panelContainer.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelContainer.Location = new System.Drawing.Point(270, 0);
            this.panelContainer.Name = ResourceStringReader.ReadString(-1808059232);
            this.panelContainer.Size = new System.Drawing.Size(220, 433);
            this.panelContainer.TabIndex = 1;
            this.panelContainer.Visible = false;
            // 
            // hostPanel
            // 
            this.hostPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.hostPanel.Controls.Add(this.pluginPropertiesPanel);
            this.hostPanel.Controls.Add(this.pluginNoPropertiesPanel);
            this.hostPanel.Location = new System.Drawing.Point(5, 87);
            this.hostPanel.Name = ResourceStringReader.ReadString(-1808059205);
            this.hostPanel.SelectedIndex = 0;
            this.hostPanel.SelectedPanel = this.pluginPropertiesPanel;
            this.hostPanel.Size = new System.Drawing.Size(211, 315);
            this.hostPanel.TabIndex = 0;
            // 
            // pluginPropertiesPanel
            // 
            this.pluginPropertiesPanel.Controls.Add(this.propertiesPanel);
            this.pluginPropertiesPanel.Image = null;
            this.pluginPropertiesPanel.Location = new System.Drawing.Point(0, 0);
            this.pluginPropertiesPanel.Name = ResourceStringReader.ReadString(-1808059187);
            this.pluginPropertiesPanel.Size = new System.Drawing.Size(211, 315);
            this.pluginPropertiesPanel.TabFontColor = System.Drawing.Color.Empty;
            this.pluginPropertiesPanel.Text = ResourceStringReader.ReadString(-1808059159);
            // 
            // propertiesPanel
            // 
            this.propertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertiesPanel.Location = new System.Drawing.Point(0, 0);
            this.propertiesPanel.Name = ResourceStringReader.ReadString(-1808059140);
            this.propertiesPanel.Size = new System.Drawing.Size(211, 315);
            this.propertiesPanel.TabIndex = 0;
            // 
            // pluginNoPropertiesPanel
            // 
            this.pluginNoPropertiesPanel.Controls.Add(this.labelNoProperties);
            this.pluginNoPropertiesPanel.Image = null;
            this.pluginNoPropertiesPanel.Location = new System.Drawing.Point(0, 0);
            this.pluginNoPropertiesPanel.Name = ResourceStringReader.ReadString(-1808059367);
            this.pluginNoPropertiesPanel.Size = new System.Drawing.Size(211, 315);
            this.pluginNoPropertiesPanel.TabFontColor = System.Drawing.Color.Empty;
            this.pluginNoPropertiesPanel.Text = ResourceStringReader.ReadString(-1808059343);
            // 
            // labelNoProperties
            // 
            this.labelNoProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelNoProperties.Location = new System.Drawing.Point(0, 0);
            this.labelNoProperties.Name = ResourceStringReader.ReadString(-1808058381);
            this.labelNoProperties.Size = new System.Drawing.Size(211, 315);
            this.labelNoProperties.TabIndex = 0;
            this.labelNoProperties.Text = ResourceStringReader.ReadString(-1808059324);
            this.labelNoProperties.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelPluginDescription
            // 
            this.panelPluginDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelPluginDescription.Location = new System.Drawing.Point(2, 54);
            this.panelPluginDescription.Name = ResourceStringReader.ReadString(-1808059285);
            this.panelPluginDescription.Pushed = false;
            this.panelPluginDescription.Size = new System.Drawing.Size(214, 27);
            this.panelPluginDescription.SkinPath = ResourceStringReader.ReadString(-1808059514);
            this.panelPluginDescription.Style = ResourceStringReader.ReadString(-1808059495);
            this.panelPluginDescription.TabIndex = 1;
            this.panelPluginDescription.Text = ResourceStringReader.ReadString(-1808059475);
            this.panelPluginDescription.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            // 
            // panelPluginName
            // 
            this.panelPluginName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panelPluginName.Location = new System.Drawing.Point(2, 25);
            this.panelPluginName.Name = ResourceStringReader.ReadString(-1808059453);
            this.panelPluginName.Pushed = false;
            this.panelPluginName.Size = new System.Drawing.Size(212, 28);
            this.panelPluginName.SkinPath = ResourceStringReader.ReadString(-1808059514);
            this.panelPluginName.Style = ResourceStringReader.ReadString(-1808059433);
            this.panelPluginName.TabIndex = 0;
            this.panelPluginName.Text = ResourceStringReader.ReadString(-1808059416);
            this.panelPluginName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnDetails
            // 
            this.btnDetails.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnDetails.Enabled = false;
            this.btnDetails.Image = null;
            this.btnDetails.Location = new System.Drawing.Point(137, 408);
            this.btnDetails.Name = ResourceStringReader.ReadString(-1808059401);
            this.btnDetails.Size = new System.Drawing.Size(80, 22);
            this.btnDetails.SkinPath = ResourceStringReader.ReadString(-1808059640);
            this.btnDetails.TabIndex = 2;
            this.btnDetails.Text = ResourceStringReader.ReadString(-1808059613);
            this.btnDetails.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnDetails.Click += new System.EventHandler(this.OnDetailsClick);
            // 
            // analyserListView
            // 
            this.analyserListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.analyserListView.CheckBoxes = true;
            this.analyserListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnTitle,
                this.columnAuthor,
                this.columnFile});
            this.analyserListView.ContextMenuStrip = this.menuStripPlugins;
            this.analyserListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analyserListView.FullRowSelect = true;
            this.analyserListView.HideSelection = false;
            this.analyserListView.Location = new System.Drawing.Point(0, 0);
            this.analyserListView.Name = ResourceStringReader.ReadString(-1808059601);
            this.analyserListView.Size = new System.Drawing.Size(270, 433);
            this.analyserListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.analyserListView.TabIndex = 0;
            this.analyserListView.UseCompatibleStateImageBehavior = false;
            this.analyserListView.View = System.Windows.Forms.View.Details;
            this.analyserListView.Resize += new System.EventHandler(this.OnResize);
            this.analyserListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnItemChecked);
            this.analyserListView.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            this.analyserListView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.OnItemSelectionChanged);
            // 
            // columnTitle
            // 
            this.columnTitle.Text = ResourceStringReader.ReadString(-1808059416);
            this.columnTitle.Width = 130;
            // 
            // columnAuthor
            // 
            this.columnAuthor.Text = ResourceStringReader.ReadString(-1808059588);
            this.columnAuthor.Width = 108;
            // 
            // columnFile
            // 
            this.columnFile.Text = ResourceStringReader.ReadString(-1808059575);
            // 
            // menuStripPlugins
            // 
            this.menuStripPlugins.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.menuItemDisable});
            this.menuStripPlugins.Name = ResourceStringReader.ReadString(-1808059557);
            this.menuStripPlugins.Size = new System.Drawing.Size(145, 26);
            // 
            // menuItemDisable
            // 
            this.menuItemDisable.Name = ResourceStringReader.ReadString(-1808059539);
            this.menuItemDisable.Size = new System.Drawing.Size(144, 22);
            this.menuItemDisable.Text = ResourceStringReader.ReadString(-1808059769);
            this.menuItemDisable.Click += new System.EventHandler(this.OnMenuItemDisableClick);
            // 
            // PluginsCollectionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.analyserListView);
            this.Controls.Add(this.panelContainer);
            this.Name = ResourceStringReader.ReadString(-1808059752);
            this.Size = new System.Drawing.Size(490, 433);
            this.panelContainer.ResumeLayout(false);
            this.panelContainer.PerformLayout();
            this.hostPanel.ResumeLayout(false);
            this.pluginPropertiesPanel.ResumeLayout(false);
            this.pluginNoPropertiesPanel.ResumeLayout(false);
            this.menuStripPlugins.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
