using System;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;

public sealed partial class PageSelectionDialog
{
   /// <summary>
   /// The page type chosen on the "new pages" tab, or null when existing pages are copied.
   /// </summary>
   public PageType GetSelectedPageType()
   {
      return selectionTabsHost.SelectedPanel == byTypeHostedPanel ? pageType : null;
   }

   /// <summary>
   /// The page to copy, or null when new pages of a type are added.
   /// </summary>
   public Page GetSelectedPage()
   {
      PageListItem item = existingPageComboBox.SelectedItem as PageListItem;
      return selectionTabsHost.SelectedPanel == existingPageHostedPanel && item != null ? item.CurrentPage : null;
   }

   /// <summary>
   /// How many pages to add.
   /// </summary>
   public int GetCount()
   {
      return (int)countNumericUpDown.Value;
   }

   /// <summary>
   /// Fills the page types, and the existing pages that pass the filter: all pages, only original
   /// pages, or only copies.
   /// </summary>
   private void PopulatePages()
   {
      pageTypeComboBox.Items.Clear();
      foreach (PageType type in photoAlbumPageTypesCollection)
      {
         pageTypeComboBox.Items.Add(type);
      }
      if (pageTypeComboBox.Items.Count > 0)
      {
         pageTypeComboBox.SelectedIndex = 0;
      }

      existingPageComboBox.Items.Clear();
      for (int i = 0; i < pagesContainer.Count; i++)
      {
         Page page = pagesContainer[i];
         bool isCopy = page is CopyPage;
         if (filterComboBox.SelectedIndex == 0 || (filterComboBox.SelectedIndex == 1 && !isCopy) || (filterComboBox.SelectedIndex == 2 && isCopy))
         {
            existingPageComboBox.Items.Add(new PageListItem(page, i + 1));
         }
      }
      if (existingPageComboBox.Items.Count > 0)
      {
         existingPageComboBox.SelectedIndex = 0;
      }
   }

   private void SetButtonsState()
   {
      okButton.Enabled = selectionTabsHost.SelectedPanel == existingPageHostedPanel
         ? existingPageComboBox.SelectedItem != null
         : pageType != null;
   }

   private void pageTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
   {
      pageType = pageTypeComboBox.SelectedItem as PageType;
      descriptionLabel.Text = pageType != null ? pageType.Description : string.Empty;
      SetButtonsState();
   }

   private void filterComboBox_SelectedIndexChanged(object sender, EventArgs e)
   {
      if (pagesContainer != null)
      {
         PopulatePages();
         SetButtonsState();
      }
   }

   private void selectionTabsHost_SelectedPanelChanged(object sender, Dranefen.GUI.PanelsHost.HostedPanelEventArgs e)
   {
      SetButtonsState();
   }

   private void existingPageComboBox_SelectedIndexChanged(object sender, EventArgs e)
   {
      SetButtonsState();
   }

   private void InitializeComponent()
   {
      this.components = new System.ComponentModel.Container();
      this.pagesGroupBox = new Dranefen.GUI.GroupBox();
      this.selectionTabsHost = new Dranefen.GUI.TabbedPanelsHost();
      this.byTypeHostedPanel = new Dranefen.GUI.HostedPanel();
      this.pageTypeLabel = new System.Windows.Forms.Label();
      this.pageTypeComboBox = new System.Windows.Forms.ComboBox();
      this.descriptionLabel = new System.Windows.Forms.Label();
      this.existingPageHostedPanel = new Dranefen.GUI.HostedPanel();
      this.existingPageLabel = new System.Windows.Forms.Label();
      this.existingPageComboBox = new System.Windows.Forms.ComboBox();
      this.filterLabel = new System.Windows.Forms.Label();
      this.filterComboBox = new System.Windows.Forms.ComboBox();
      this.countLabel = new System.Windows.Forms.Label();
      this.countNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this.hintLabel = new System.Windows.Forms.Label();
      this.okButton = new Dranefen.GUI.Button();
      this.cancelButton = new Dranefen.GUI.Button();
      ((System.ComponentModel.ISupportInitialize)(this.countNumericUpDown)).BeginInit();
      this.ContainerPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // ContainerPanel
      // 
      this.ContainerPanel.Controls.Add(this.pagesGroupBox);
      this.ContainerPanel.Controls.Add(this.countLabel);
      this.ContainerPanel.Controls.Add(this.countNumericUpDown);
      this.ContainerPanel.Controls.Add(this.hintLabel);
      this.ContainerPanel.Controls.Add(this.okButton);
      this.ContainerPanel.Controls.Add(this.cancelButton);
      this.ContainerPanel.Size = new System.Drawing.Size(380, 236);
      // 
      // pagesGroupBox
      // 
      this.pagesGroupBox.Controls.Add(this.selectionTabsHost);
      this.pagesGroupBox.Location = new System.Drawing.Point(6, 4);
      this.pagesGroupBox.Name = "pagesGroupBox";
      this.pagesGroupBox.Size = new System.Drawing.Size(368, 150);
      this.pagesGroupBox.TabIndex = 0;
      this.pagesGroupBox.Text = "Pages";
      // 
      // selectionTabsHost
      // 
      this.selectionTabsHost.Controls.Add(this.byTypeHostedPanel);
      this.selectionTabsHost.Controls.Add(this.existingPageHostedPanel);
      this.selectionTabsHost.Location = new System.Drawing.Point(8, 20);
      this.selectionTabsHost.Name = "selectionTabsHost";
      this.selectionTabsHost.Size = new System.Drawing.Size(352, 122);
      this.selectionTabsHost.TabIndex = 0;
      this.selectionTabsHost.SelectedPanelChanged += new Dranefen.GUI.PanelsHost.SelectedPanelChangedHandler(this.selectionTabsHost_SelectedPanelChanged);
      // 
      // byTypeHostedPanel
      // 
      this.byTypeHostedPanel.Controls.Add(this.pageTypeLabel);
      this.byTypeHostedPanel.Controls.Add(this.pageTypeComboBox);
      this.byTypeHostedPanel.Controls.Add(this.descriptionLabel);
      this.byTypeHostedPanel.Name = "byTypeHostedPanel";
      this.byTypeHostedPanel.Text = "New pages";
      // 
      // pageTypeLabel
      // 
      this.pageTypeLabel.AutoSize = true;
      this.pageTypeLabel.Location = new System.Drawing.Point(6, 12);
      this.pageTypeLabel.Name = "pageTypeLabel";
      this.pageTypeLabel.Text = "Page type:";
      // 
      // pageTypeComboBox
      // 
      this.pageTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.pageTypeComboBox.Location = new System.Drawing.Point(90, 8);
      this.pageTypeComboBox.Name = "pageTypeComboBox";
      this.pageTypeComboBox.Size = new System.Drawing.Size(240, 21);
      this.pageTypeComboBox.TabIndex = 0;
      this.pageTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.pageTypeComboBox_SelectedIndexChanged);
      // 
      // descriptionLabel
      // 
      this.descriptionLabel.Location = new System.Drawing.Point(6, 36);
      this.descriptionLabel.Name = "descriptionLabel";
      this.descriptionLabel.Size = new System.Drawing.Size(324, 44);
      // 
      // existingPageHostedPanel
      // 
      this.existingPageHostedPanel.Controls.Add(this.filterLabel);
      this.existingPageHostedPanel.Controls.Add(this.filterComboBox);
      this.existingPageHostedPanel.Controls.Add(this.existingPageLabel);
      this.existingPageHostedPanel.Controls.Add(this.existingPageComboBox);
      this.existingPageHostedPanel.Name = "existingPageHostedPanel";
      this.existingPageHostedPanel.Text = "Copies of a page";
      // 
      // filterLabel
      // 
      this.filterLabel.AutoSize = true;
      this.filterLabel.Location = new System.Drawing.Point(6, 12);
      this.filterLabel.Name = "filterLabel";
      this.filterLabel.Text = "Show:";
      // 
      // filterComboBox
      // 
      this.filterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.filterComboBox.Items.AddRange(new object[] { "All pages", "Original pages", "Copies" });
      this.filterComboBox.Location = new System.Drawing.Point(90, 8);
      this.filterComboBox.Name = "filterComboBox";
      this.filterComboBox.Size = new System.Drawing.Size(240, 21);
      this.filterComboBox.TabIndex = 0;
      this.filterComboBox.SelectedIndexChanged += new System.EventHandler(this.filterComboBox_SelectedIndexChanged);
      // 
      // existingPageLabel
      // 
      this.existingPageLabel.AutoSize = true;
      this.existingPageLabel.Location = new System.Drawing.Point(6, 40);
      this.existingPageLabel.Name = "existingPageLabel";
      this.existingPageLabel.Text = "Page:";
      // 
      // existingPageComboBox
      // 
      this.existingPageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.existingPageComboBox.Location = new System.Drawing.Point(90, 36);
      this.existingPageComboBox.Name = "existingPageComboBox";
      this.existingPageComboBox.Size = new System.Drawing.Size(240, 21);
      this.existingPageComboBox.TabIndex = 1;
      this.existingPageComboBox.SelectedIndexChanged += new System.EventHandler(this.existingPageComboBox_SelectedIndexChanged);
      // 
      // countLabel
      // 
      this.countLabel.AutoSize = true;
      this.countLabel.Location = new System.Drawing.Point(10, 166);
      this.countLabel.Name = "countLabel";
      this.countLabel.Text = "Number of pages:";
      // 
      // countNumericUpDown
      // 
      this.countNumericUpDown.Location = new System.Drawing.Point(120, 162);
      this.countNumericUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
      this.countNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.countNumericUpDown.Name = "countNumericUpDown";
      this.countNumericUpDown.Size = new System.Drawing.Size(60, 20);
      this.countNumericUpDown.TabIndex = 1;
      this.countNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0 });
      // 
      // hintLabel
      // 
      this.hintLabel.Location = new System.Drawing.Point(10, 188);
      this.hintLabel.Name = "hintLabel";
      this.hintLabel.Size = new System.Drawing.Size(360, 18);
      this.hintLabel.Text = "The pages are added after the current page.";
      // 
      // okButton
      // 
      this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Image = null;
      this.okButton.Location = new System.Drawing.Point(208, 210);
      this.okButton.Name = "okButton";
      this.okButton.Size = new System.Drawing.Size(80, 22);
      this.okButton.TabIndex = 2;
      this.okButton.Text = "OK";
      this.okButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Image = null;
      this.cancelButton.Location = new System.Drawing.Point(294, 210);
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.Size = new System.Drawing.Size(80, 22);
      this.cancelButton.TabIndex = 3;
      this.cancelButton.Text = "Cancel";
      this.cancelButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // PageSelectionDialog
      // 
      this.AcceptButton = this.okButton;
      this.CancelButton = this.cancelButton;
      this.CanSize = false;
      this.ClientSize = new System.Drawing.Size(390, 268);
      this.Name = "PageSelectionDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Add pages";
      ((System.ComponentModel.ISupportInitialize)(this.countNumericUpDown)).EndInit();
      this.ContainerPanel.ResumeLayout(false);
      this.ContainerPanel.PerformLayout();
      this.ResumeLayout(false);
      this.selectionTabsHost.SelectedPanel = this.byTypeHostedPanel;
   }
}
