using System.Collections.Generic;
using System.Windows.Forms;
using Dranefen.General;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// The preferences page of the plug-ins: one tab for each plug-in collection, listing its
    /// plug-ins in a <see cref="PluginsCollectionEditor"/>.
    /// </summary>
    public class PluginsConfigurationDialog : ConfigurationPanel
    {
        List<PluginsCollectionEditor> editors = new List<PluginsCollectionEditor>();

        /// <param name="hideEmptyCollections">Whether collections with no plug-ins get no tab.</param>
        public PluginsConfigurationDialog(bool hideEmptyCollections)
        {
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (KeyValuePair<string, BasePluginControllers> collection in PluginsManager.AllPluginCollections)
            {
                if (hideEmptyCollections && collection.Value.Count == 0)
                    continue;
                PluginsCollectionEditor editor = new PluginsCollectionEditor(collection.Value);
                editor.Dock = DockStyle.Fill;
                TabPage page = new TabPage(collection.Key);
                page.Controls.Add(editor);
                tabs.TabPages.Add(page);
                editors.Add(editor);
            }
            Controls.Add(tabs);
        }

        /// <summary>
        /// Fills each tab's list from the plug-ins' current configuration.
        /// </summary>
        public override void UpdateConfigurationPanel()
        {
            foreach (PluginsCollectionEditor editor in editors)
                editor.LoadConfiguration();
        }
    }
}
