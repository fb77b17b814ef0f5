/*
 * Exposes two read-only application-scoped settings through one shared synchronized instance. Each
 * is read by its name from the settings base's indexer, which falls back to the value in its
 * default attribute when the configuration file gives none.
 */
namespace Dranefen.Plugins.AutoDesigner.Properties
{
    /// <summary>
    /// The template plug-in's application settings: the name its calendar configuration is stored
    /// under and the font family its calendar texts use.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its store can be read from several threads; this
        /// wrapped object is the one every caller gets through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CalendarsPopularPhotoSetTemplate")]
        public string Location
        {
            // The indexer key must match the property name exactly, or the read throws instead of
            // returning null.
            get { return ((string)(this["Location"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arial")]
        public string DefaultFontName
        {
            get { return ((string)(this["DefaultFontName"])); }
        }
    }
}
