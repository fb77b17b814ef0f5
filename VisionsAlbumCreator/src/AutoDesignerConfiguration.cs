/*
 * Keeps the multi-photo layout plugin's settings as strings in the parameter store it inherits
 * from PluginConfiguration. LoadDefaults registers a default text for every key. Each typed getter
 * parses the stored text: booleans with bool.Parse, numbers with the invariant culture. Each
 * setter writes the value back as text in the same form. Reading ConfigurationPanel builds an
 * editor panel bound to this instance, which reads and shows these values.
 */
using System.Globalization;
using System.Windows.Forms;

using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface;

using Dranefen.General;

public sealed class AutoDesignerConfiguration : PluginConfiguration
{
   /// <summary>
   /// Uses a fixed display name for the configuration.
   /// </summary>
   public AutoDesignerConfiguration() : base("Galnora MultiPhoto Layouts Settings")
   {
   }

   /// <summary>
   /// Lets the caller choose the configuration's display name.
   /// </summary>
   public AutoDesignerConfiguration(string name) : base(name)
   {
   }

   public override void LoadDefaults()
   {
      // Base defaults are registered first, then this plugin's own keys are added.
      base.LoadDefaults();
      // Booleans are stored through bool.ToString, giving "True" or "False", which bool.Parse in
      // the getters reads back.
      Parameters.SetDefaultParameter("DiscardLayersWithTransparentAreas", false.ToString());
      Parameters.SetDefaultParameter("DiscardLayersWithMissingLayouts", true.ToString());
      Parameters.SetDefaultParameter("DiscardAlwaysUsableEditFunctions", true.ToString());
      Parameters.SetDefaultParameter("AutoSaveSettings", @"c:\conf.xml");
      Parameters.SetDefaultParameter("ViewAutoSaveSettingsOnStartup", true.ToString());
      Parameters.SetDefaultParameter("VisibleItemUserInterfaces", "VisibleItemUserInterfaces");
      Parameters.SetDefaultParameter("ShowAppliedItemUsageCounter", true.ToString());
      Parameters.SetDefaultParameter("ActivateImageSmartCrop", true.ToString());
      // Numeric defaults are plain digit strings, so the invariant-culture parses below accept
      // them in any locale.
      Parameters.SetDefaultParameter("CacheSizeInMegabytes", "100");
      // Defaults to a limit of 1024 pixels; storing -1 turns the limit off.
      Parameters.SetDefaultParameter("MaximumPreviewSize", "1024");
      Parameters.SetDefaultParameter("CachingThreshold", "250");
      // Starts empty, so a fresh configuration reports no last design.
      Parameters.SetDefaultParameter("LastDesign", string.Empty);
   }

   /// <summary>
   /// The design file opened or saved last.
   /// </summary>
   public string GetLastDesign()
   {
      return Parameters.GetParameter("LastDesign");
   }

   public void SetLastDesign(string value)
   {
      // A null value is stored as an empty string, so this setter never writes null.
      Parameters.SetParameter("LastDesign", value ?? string.Empty);
   }

   public bool DiscardLayersWithTransparentAreas()
   {
      // bool.Parse ignores case and surrounding spaces but throws FormatException for any other
      // text, such as "yes" or "1".
      return bool.Parse(Parameters.GetParameter("DiscardLayersWithTransparentAreas"));
   }

   public void SetDiscardLayersWithTransparentAreas(bool value)
   {
      Parameters.SetParameter("DiscardLayersWithTransparentAreas", value.ToString());
   }

   public bool DiscardLayersWithMissingLayouts()
   {
      return bool.Parse(Parameters.GetParameter("DiscardLayersWithMissingLayouts"));
   }

   public void SetDiscardLayersWithMissingLayouts(bool value)
   {
      Parameters.SetParameter("DiscardLayersWithMissingLayouts", value.ToString());
   }

   public bool DiscardAlwaysUsableEditFunctions()
   {
      return bool.Parse(Parameters.GetParameter("DiscardAlwaysUsableEditFunctions"));
   }

   public void SetDiscardAlwaysUsableEditFunctions(bool value)
   {
      Parameters.SetParameter("DiscardAlwaysUsableEditFunctions", value.ToString());
   }

   public bool ViewAutoSaveSettingsOnStartup()
   {
      return bool.Parse(Parameters.GetParameter("ViewAutoSaveSettingsOnStartup"));
   }

   public void SetViewAutoSaveSettingsOnStartup(bool value)
   {
      Parameters.SetParameter("ViewAutoSaveSettingsOnStartup", value.ToString());
   }

   /// <summary>
   /// The size of the page preview cache in megabytes.
   /// </summary>
   public long CacheSizeInMegabytes()
   {
      // Parsing and writing both use the invariant culture, so the stored text stays readable when
      // the user's locale changes.
      return long.Parse(Parameters.GetParameter("CacheSizeInMegabytes"), CultureInfo.InvariantCulture);
   }

   public void SetCacheSizeInMegabytes(long value)
   {
      Parameters.SetParameter("CacheSizeInMegabytes", value.ToString(CultureInfo.InvariantCulture));
   }

   /// <summary>
   /// The largest side of a page preview in pixels; -1 means no limit.
   /// </summary>
   public int MaximumPreviewSize()
   {
      // A stored "-1" parses to -1, which callers treat as no limit.
      return int.Parse(Parameters.GetParameter("MaximumPreviewSize"), CultureInfo.InvariantCulture);
   }

   public void SetMaximumPreviewSize(int value)
   {
      Parameters.SetParameter("MaximumPreviewSize", value.ToString(CultureInfo.InvariantCulture));
   }

   /// <summary>
   /// The caching threshold handed to the page renderer.
   /// </summary>
   public int CachingThreshold()
   {
      // Has no setter here, so its value comes only from the default of 250 or from stored data.
      return int.Parse(Parameters.GetParameter("CachingThreshold"), CultureInfo.InvariantCulture);
   }

   public override ConfigurationPanel ConfigurationPanel
   {
      get
      {
         // Each read creates a new panel, and that panel subscribes to this configuration's
         // SavingConfiguration event.
         return new AutoDesignerConfigurationPanel(this);
      }
   }
}
