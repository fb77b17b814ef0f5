/*
 * Configuration for the plugin services as a whole, which hands out a new
 * PluginsConfigurationDialog as its panel and passes state snapshots, undo and save on to every
 * plugin collection in PluginsManager.AllPluginCollections. Each override does nothing for the
 * collections while that dictionary is null.
 */
using System;
using System.Collections.Generic;
using Dranefen.General;
using Dranefen.PluginsInterface;
using Dranefen.GUI;

namespace Dranefen.PluginServices
{
    public class PluginsConfiguration : Configuration
    {
        public override ConfigurationPanel ConfigurationPanel
        {
            get
            {
                // Each read builds a new dialog, so callers that want one panel per plugin must
                // keep it themselves, as the editor's GUID cache does.
                return new PluginsConfigurationDialog( true );
            }
        }
        
        public override void SaveCurrentState()
        {
            base.SaveCurrentState();
            if( PluginsManager.AllPluginCollections != null ) {
                foreach( KeyValuePair<String, BasePluginControllers> controllers in PluginsManager.AllPluginCollections ) {
                    controllers.Value.SaveCurrentState();
                }
            }
        }
        
        public override void UndoChanges()
        {
            base.UndoChanges();
            if( PluginsManager.AllPluginCollections != null ) {
                foreach (KeyValuePair<String, BasePluginControllers> controllers in PluginsManager.AllPluginCollections) {
                    controllers.Value.UndoChanges();
                }
            }
        }
        
        /// <summary>
        /// Unlike the two overrides above, this does not call the base method; it only asks each
        /// collection to save its configuration.
        /// </summary>
        protected override void OnSavingConfiguration(object sender, EventArgs e)
        {
            if( PluginsManager.AllPluginCollections != null ) {
                foreach( KeyValuePair<String, BasePluginControllers> controllers in PluginsManager.AllPluginCollections ) {
                    controllers.Value.SaveConfiguration();
                }
            }
        }
    }
}
