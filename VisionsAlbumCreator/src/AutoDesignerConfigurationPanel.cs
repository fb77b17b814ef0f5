/*
 * Settings page that shows an AutoDesignerConfiguration in checkboxes and numeric boxes. The
 * constructor keeps the configuration and hooks its SavingConfiguration event and the panel's own
 * Disposed event. UpdateConfigurationPanel copies the current values into the controls. Along the
 * way it clamps the cache size and turns the -1 "no limit" preview size into an unchecked box plus
 * a placeholder number.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.General;

[ToolboxItem(false)]
public sealed partial class AutoDesignerConfigurationPanel : ConfigurationPanel
{
   private System.ComponentModel.IContainer components;
   private Dranefen.GUI.CheckBox discardLayersWithTransparentAreasCheckBox;
   private Dranefen.GUI.GroupBox generalGroupBox;
   private Dranefen.GUI.GroupBox layersGroupBox;
   private Dranefen.GUI.CheckBox discardLayersWithMissingLayoutsCheckBox;
   private Dranefen.GUI.CheckBox discardAlwaysUsableEditFunctionsCheckBox;
   private Dranefen.GUI.GroupBox cacheGroupBox;
   private System.Windows.Forms.Label cacheSizeLabel;
   private System.Windows.Forms.NumericUpDown cacheSizeNumericUpDown;
   private System.Windows.Forms.Label megabytesLabel;
   private Dranefen.GUI.CheckBox viewAutoSaveSettingsAtStartupCheckBox;
   private System.Windows.Forms.NumericUpDown previewSizeNumericUpDown;
   private System.Windows.Forms.Label previewSizeLabel;
   private Dranefen.GUI.CheckBox limitPreviewSizeCheckBox;
   private AutoDesignerConfiguration config;
   /// <summary>
   /// True only while UpdateConfigurationPanel is setting the preview-size checkbox and number.
   /// </summary>
   private bool updatingControls;

   public AutoDesignerConfigurationPanel(AutoDesignerConfiguration config)
   {
      this.InitializeComponent();

      this.config = config;
      // The configuration holds a reference to this panel through this handler while the
      // subscription is in place.
      config.SavingConfiguration += new EventHandler(config_SavingConfiguration);
      Disposed += new EventHandler(PluginSettingsEditPanel_Disposed);
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing && components != null)
      {
         components.Dispose();
      }
      base.Dispose(disposing);
   }

   public override string Title
   {
      get
      {
         return "Galnora MultiPhoto Layouts Settings";
      }
   }

   public override string Description
   {
      get
      {
         return "Galnora MultiPhoto Layouts settings.";
      }
   }

   public override void UpdateConfigurationPanel()
   {
      // The base update runs before the plugin-specific controls are filled.
      base.UpdateConfigurationPanel();

      discardLayersWithTransparentAreasCheckBox.Checked = config.DiscardLayersWithTransparentAreas();
      discardLayersWithMissingLayoutsCheckBox.Checked = config.DiscardLayersWithMissingLayouts();
      discardAlwaysUsableEditFunctionsCheckBox.Checked = config.DiscardAlwaysUsableEditFunctions();
      // Clamps the stored cache size to 1..1000 before showing it. A stored 0 shows as 1, 5000
      // shows as 1000, and 100 stays 100.
      cacheSizeNumericUpDown.Value = Math.Min(Math.Max(config.CacheSizeInMegabytes(), 1L), 1000L);
      viewAutoSaveSettingsAtStartupCheckBox.Checked = config.ViewAutoSaveSettingsOnStartup();
      // Set before the preview-size controls change and cleared right after the second assignment.
      updatingControls = true;
      // Any value of -1 or below leaves the box unchecked. For example, 1024 checks it and -1
      // clears it.
      limitPreviewSizeCheckBox.Checked = config.MaximumPreviewSize() > -1;
      // With no limit (-1), the number box shows 250 instead of -1. With 1024, it shows 1024.
      previewSizeNumericUpDown.Value = config.MaximumPreviewSize() > -1 ? config.MaximumPreviewSize() : 250;
      updatingControls = false;
   }
}
