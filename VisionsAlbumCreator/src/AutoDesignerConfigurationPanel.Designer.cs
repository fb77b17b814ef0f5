using System;
using System.Windows.Forms;

public sealed partial class AutoDesignerConfigurationPanel
{
   /// <summary>
   /// Writes the controls back into the configuration just before it is saved.
   /// </summary>
   private void config_SavingConfiguration(object sender, EventArgs e)
   {
      config.SetDiscardLayersWithTransparentAreas(discardLayersWithTransparentAreasCheckBox.Checked);
      config.SetDiscardLayersWithMissingLayouts(discardLayersWithMissingLayoutsCheckBox.Checked);
      config.SetDiscardAlwaysUsableEditFunctions(discardAlwaysUsableEditFunctionsCheckBox.Checked);
      config.SetCacheSizeInMegabytes((long)cacheSizeNumericUpDown.Value);
      config.SetViewAutoSaveSettingsOnStartup(viewAutoSaveSettingsAtStartupCheckBox.Checked);
      config.SetMaximumPreviewSize(limitPreviewSizeCheckBox.Checked ? (int)previewSizeNumericUpDown.Value : -1);
   }

   private void PluginSettingsEditPanel_Disposed(object sender, EventArgs e)
   {
      config.SavingConfiguration -= new EventHandler(config_SavingConfiguration);
   }

   private void limitPreviewSizeCheckBox_CheckedChanged(object sender, EventArgs e)
   {
      previewSizeNumericUpDown.Enabled = limitPreviewSizeCheckBox.Checked;
   }

   private void InitializeComponent()
   {
      this.components = new System.ComponentModel.Container();
      this.generalGroupBox = new Dranefen.GUI.GroupBox();
      this.viewAutoSaveSettingsAtStartupCheckBox = new Dranefen.GUI.CheckBox();
      this.layersGroupBox = new Dranefen.GUI.GroupBox();
      this.discardLayersWithTransparentAreasCheckBox = new Dranefen.GUI.CheckBox();
      this.discardLayersWithMissingLayoutsCheckBox = new Dranefen.GUI.CheckBox();
      this.discardAlwaysUsableEditFunctionsCheckBox = new Dranefen.GUI.CheckBox();
      this.cacheGroupBox = new Dranefen.GUI.GroupBox();
      this.cacheSizeLabel = new System.Windows.Forms.Label();
      this.cacheSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this.megabytesLabel = new System.Windows.Forms.Label();
      this.limitPreviewSizeCheckBox = new Dranefen.GUI.CheckBox();
      this.previewSizeLabel = new System.Windows.Forms.Label();
      this.previewSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
      ((System.ComponentModel.ISupportInitialize)(this.cacheSizeNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.previewSizeNumericUpDown)).BeginInit();
      this.generalGroupBox.SuspendLayout();
      this.layersGroupBox.SuspendLayout();
      this.cacheGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // generalGroupBox
      // 
      this.generalGroupBox.Controls.Add(this.viewAutoSaveSettingsAtStartupCheckBox);
      this.generalGroupBox.Location = new System.Drawing.Point(8, 8);
      this.generalGroupBox.Name = "generalGroupBox";
      this.generalGroupBox.Size = new System.Drawing.Size(380, 52);
      this.generalGroupBox.TabIndex = 0;
      this.generalGroupBox.Text = "General";
      // 
      // viewAutoSaveSettingsAtStartupCheckBox
      // 
      this.viewAutoSaveSettingsAtStartupCheckBox.Location = new System.Drawing.Point(12, 22);
      this.viewAutoSaveSettingsAtStartupCheckBox.Name = "viewAutoSaveSettingsAtStartupCheckBox";
      this.viewAutoSaveSettingsAtStartupCheckBox.Size = new System.Drawing.Size(350, 20);
      this.viewAutoSaveSettingsAtStartupCheckBox.TabIndex = 0;
      this.viewAutoSaveSettingsAtStartupCheckBox.Text = "Show the auto-saved settings at startup";
      // 
      // layersGroupBox
      // 
      this.layersGroupBox.Controls.Add(this.discardLayersWithTransparentAreasCheckBox);
      this.layersGroupBox.Controls.Add(this.discardLayersWithMissingLayoutsCheckBox);
      this.layersGroupBox.Controls.Add(this.discardAlwaysUsableEditFunctionsCheckBox);
      this.layersGroupBox.Location = new System.Drawing.Point(8, 66);
      this.layersGroupBox.Name = "layersGroupBox";
      this.layersGroupBox.Size = new System.Drawing.Size(380, 100);
      this.layersGroupBox.TabIndex = 1;
      this.layersGroupBox.Text = "Layers";
      // 
      // discardLayersWithTransparentAreasCheckBox
      // 
      this.discardLayersWithTransparentAreasCheckBox.Location = new System.Drawing.Point(12, 22);
      this.discardLayersWithTransparentAreasCheckBox.Name = "discardLayersWithTransparentAreasCheckBox";
      this.discardLayersWithTransparentAreasCheckBox.Size = new System.Drawing.Size(350, 20);
      this.discardLayersWithTransparentAreasCheckBox.TabIndex = 0;
      this.discardLayersWithTransparentAreasCheckBox.Text = "Discard layers with transparent areas";
      // 
      // discardLayersWithMissingLayoutsCheckBox
      // 
      this.discardLayersWithMissingLayoutsCheckBox.Location = new System.Drawing.Point(12, 46);
      this.discardLayersWithMissingLayoutsCheckBox.Name = "discardLayersWithMissingLayoutsCheckBox";
      this.discardLayersWithMissingLayoutsCheckBox.Size = new System.Drawing.Size(350, 20);
      this.discardLayersWithMissingLayoutsCheckBox.TabIndex = 1;
      this.discardLayersWithMissingLayoutsCheckBox.Text = "Discard layers with missing layouts";
      // 
      // discardAlwaysUsableEditFunctionsCheckBox
      // 
      this.discardAlwaysUsableEditFunctionsCheckBox.Location = new System.Drawing.Point(12, 70);
      this.discardAlwaysUsableEditFunctionsCheckBox.Name = "discardAlwaysUsableEditFunctionsCheckBox";
      this.discardAlwaysUsableEditFunctionsCheckBox.Size = new System.Drawing.Size(350, 20);
      this.discardAlwaysUsableEditFunctionsCheckBox.TabIndex = 2;
      this.discardAlwaysUsableEditFunctionsCheckBox.Text = "Discard always usable edit functions";
      // 
      // cacheGroupBox
      // 
      this.cacheGroupBox.Controls.Add(this.cacheSizeLabel);
      this.cacheGroupBox.Controls.Add(this.cacheSizeNumericUpDown);
      this.cacheGroupBox.Controls.Add(this.megabytesLabel);
      this.cacheGroupBox.Controls.Add(this.limitPreviewSizeCheckBox);
      this.cacheGroupBox.Controls.Add(this.previewSizeLabel);
      this.cacheGroupBox.Controls.Add(this.previewSizeNumericUpDown);
      this.cacheGroupBox.Location = new System.Drawing.Point(8, 172);
      this.cacheGroupBox.Name = "cacheGroupBox";
      this.cacheGroupBox.Size = new System.Drawing.Size(380, 84);
      this.cacheGroupBox.TabIndex = 2;
      this.cacheGroupBox.Text = "Previews";
      // 
      // cacheSizeLabel
      // 
      this.cacheSizeLabel.AutoSize = true;
      this.cacheSizeLabel.Location = new System.Drawing.Point(12, 26);
      this.cacheSizeLabel.Name = "cacheSizeLabel";
      this.cacheSizeLabel.Text = "Preview cache size:";
      // 
      // cacheSizeNumericUpDown
      // 
      this.cacheSizeNumericUpDown.Location = new System.Drawing.Point(170, 22);
      this.cacheSizeNumericUpDown.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
      this.cacheSizeNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.cacheSizeNumericUpDown.Name = "cacheSizeNumericUpDown";
      this.cacheSizeNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this.cacheSizeNumericUpDown.TabIndex = 0;
      this.cacheSizeNumericUpDown.Value = new decimal(new int[] { 100, 0, 0, 0 });
      // 
      // megabytesLabel
      // 
      this.megabytesLabel.AutoSize = true;
      this.megabytesLabel.Location = new System.Drawing.Point(246, 26);
      this.megabytesLabel.Name = "megabytesLabel";
      this.megabytesLabel.Text = "MB";
      // 
      // limitPreviewSizeCheckBox
      // 
      this.limitPreviewSizeCheckBox.Location = new System.Drawing.Point(12, 52);
      this.limitPreviewSizeCheckBox.Name = "limitPreviewSizeCheckBox";
      this.limitPreviewSizeCheckBox.Size = new System.Drawing.Size(150, 20);
      this.limitPreviewSizeCheckBox.TabIndex = 1;
      this.limitPreviewSizeCheckBox.Text = "Limit preview size to";
      this.limitPreviewSizeCheckBox.CheckedChanged += new Dranefen.GUI.CheckBox.CheckedChangedHandler(this.limitPreviewSizeCheckBox_CheckedChanged);
      // 
      // previewSizeNumericUpDown
      // 
      this.previewSizeNumericUpDown.Location = new System.Drawing.Point(170, 52);
      this.previewSizeNumericUpDown.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
      this.previewSizeNumericUpDown.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
      this.previewSizeNumericUpDown.Name = "previewSizeNumericUpDown";
      this.previewSizeNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this.previewSizeNumericUpDown.TabIndex = 2;
      this.previewSizeNumericUpDown.Value = new decimal(new int[] { 250, 0, 0, 0 });
      // 
      // previewSizeLabel
      // 
      this.previewSizeLabel.AutoSize = true;
      this.previewSizeLabel.Location = new System.Drawing.Point(246, 56);
      this.previewSizeLabel.Name = "previewSizeLabel";
      this.previewSizeLabel.Text = "pixels";
      // 
      // AutoDesignerConfigurationPanel
      // 
      this.Controls.Add(this.generalGroupBox);
      this.Controls.Add(this.layersGroupBox);
      this.Controls.Add(this.cacheGroupBox);
      this.Name = "AutoDesignerConfigurationPanel";
      this.Size = new System.Drawing.Size(400, 270);
      ((System.ComponentModel.ISupportInitialize)(this.cacheSizeNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.previewSizeNumericUpDown)).EndInit();
      this.generalGroupBox.ResumeLayout(false);
      this.layersGroupBox.ResumeLayout(false);
      this.cacheGroupBox.ResumeLayout(false);
      this.cacheGroupBox.PerformLayout();
      this.ResumeLayout(false);
   }
}
