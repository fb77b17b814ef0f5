using System.Windows.Forms;

using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface;

using Dranefen.General;

/// <summary>
/// Plug-in settings stored under the section name passed to the base class.
/// </summary>
public sealed class AutoDesignerConfiguration : Configuration
{
   public AutoDesignerConfiguration() : base("Galnora MultiPhoto Layouts Settings")
   {
   }

   /// <summary>
   /// Every value is stored as a string, so booleans go through ToString and read as "True" or
   /// "False".
   /// </summary>
   public override void LoadDefaults()
   {
      Parameters.SetDefaultParameter("DiscardLayersWithTransparentAreas", false.ToString());
      Parameters.SetDefaultParameter("DiscardLayersWithMissingLayouts", true.ToString());
      Parameters.SetDefaultParameter("DiscardAlwaysUsableEditFunctions", true.ToString());
      Parameters.SetDefaultParameter("AutoSaveSettings", @"c:\conf.xml");
      Parameters.SetDefaultParameter("ViewAutoSaveSettingsOnStartup", true.ToString());
      Parameters.SetDefaultParameter("VisibleItemUserInterfaces", "VisibleItemUserInterfaces");
      Parameters.SetDefaultParameter("ShowAppliedItemUsageCounter", true.ToString());
      Parameters.SetDefaultParameter("ActivateImageSmartCrop", true.ToString());
   }

   /// <summary>
   /// Each read builds a new panel bound to this configuration, so callers should keep the instance
   /// they get.
   /// </summary>
   public override ConfigurationPanel ConfigurationPanel
   {
      get
      {
         return new AutoDesignerConfigurationPanel(this);
      }
   }
}
