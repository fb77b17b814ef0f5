/*
 * Lists the plugin controllers of one BasePluginControllers collection in a checkable ListView,
 * one row per plugin that has a configuration, and shows the selected plugin's title, description
 * and configuration panel in the right-hand panel. The constructor only stores the collection, so
 * LoadConfiguration must be called to fill the list. Ticking a row writes the plugin's Enabled
 * setting, except while the list is being rebuilt. Configuration panels are cached per plugin type
 * GUID, so selecting the same plugin again reuses the panel it got the first time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Dranefen.General;
using Dranefen.GUI;
using System.Collections;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices
{
    public partial class PluginsCollectionEditor : UserControl
    {
        //
        // Fields

        bool updatingList = false;
        BasePluginControllers pControllers;
        BasePluginController selPluginController;
        /// <summary>
        /// Maps a plugin type GUID to its ConfigurationPanel, or to null when the plugin has none,
        /// so a cached null still leads to the "no properties" page.
        /// </summary>
        Hashtable panels = new Hashtable();
        
        //
        // Constructors
        
        public PluginsCollectionEditor( BasePluginControllers controllers ) 
        {
            InitializeComponent();
            
            this.pControllers = controllers;
        }
        
        //
        //
        
        void SelectPlugin( ListView view )
        {
            // Only the first selected item is used; with nothing selected, the previous selection
            // and its detail panel stay as they were.
            if( view.SelectedItems.Count > 0 ) {
                this.selPluginController = view.SelectedItems[0].Tag as BasePluginController;
                PluginBase plugin = this.selPluginController.BaseInstance;
                ShowAbout( plugin );
            }
        }

		void ShowAbout ( PluginBase plugin )
		{
			panelContainer.Visible = true;
			panelPluginName.Text = plugin.Title;
			panelPluginDescription.Text = plugin.Description;
			btnDetails.Enabled = true;

			// Removes the previous plugin's panel before the current one is added, so only one
			// config panel is hosted at a time.
			propertiesPanel.Controls.Clear ();
            ConfigurationPanel configPanel = null;
            Guid tGuid = plugin.GetType().GUID;
            if( this.panels.ContainsKey( tGuid ) ) {
                configPanel = this.panels[tGuid] as ConfigurationPanel;
            } else {
                // The panel is fetched, refreshed and the state recorded only on the first showing
                // of this plugin type; later showings skip this block.
                configPanel = plugin.Configuration.ConfigurationPanel;
                if( configPanel != null )
                {
                    configPanel.UpdateConfigurationPanel();
                }
                plugin.Configuration.SaveCurrentState();
                this.panels[tGuid] = configPanel;
            }
            
			if( configPanel != null ) {
				configPanel.Dock = DockStyle.Fill;
				propertiesPanel.Controls.Add ( configPanel );
				hostPanel.SelectedPanel = pluginPropertiesPanel;
			} else {
				hostPanel.SelectedPanel = pluginNoPropertiesPanel;
			}
		}

		void SetAllItemsToListView ( ListView listView, BasePluginControllers list )
		{
		    // Setting Checked on new items raises ItemChecked, and this flag stops OnItemChecked
		    // from writing those values back into the configurations.
		    updatingList = true;
		    listView.Items.Clear ();
            
			foreach( BasePluginController controller in list ) {
				PluginBase plugin = controller.BaseInstance;
                // Plugins without a configuration get no row, so they can't be enabled, disabled
                // or selected here.
                if( plugin.Configuration == null )
                    continue;
				ListViewItem item = new ListViewItem ( plugin.Title );
				item.SubItems.Add ( plugin.Author );
				item.SubItems.Add ( Path.GetFileName(controller.AssemblyPath) );
				item.Checked = plugin.Configuration.Enabled;
				item.Tag = controller;
                plugin.Configuration.SaveCurrentState();
				listView.Items.Add ( item );
			}

			this.SetColumnsSize ( listView );
			updatingList = false;
		}

		void SetColumnsSize ( ListView listView )
		{
			// For a 270-pixel list: the title gets 135, the author 81, and -2 lets the last column
			// fill the rest.
			listView.Columns[0].Width = (int)(listView.Width * 0.5f);
			listView.Columns[1].Width = (int)(listView.Width * 0.3f);
			listView.Columns[2].Width = -2;
		}

		void SetPluginEnabled ( PluginBase plugin, bool enabled )
		{
            plugin.Configuration.Enabled = enabled;
        }

		void FillContextMenu ()
		{
			// Disables the menu when nothing is selected, and otherwise words the toggle item by
			// whether the first selected item is ticked.
			menuStripPlugins.Enabled = analyserListView.SelectedItems.Count > 0;
			if( analyserListView.SelectedItems.Count > 0 )
					menuItemDisable.Text = analyserListView.SelectedItems[0].Checked? ResourceStringReader.ReadString(-1808059249) : ResourceStringReader.ReadString(-1808059013);
		}
		
		public void LoadConfiguration()
		{
            SetAllItemsToListView( analyserListView, pControllers );
		}
		
		void OnResize(object sender, EventArgs e)
		{
			SetColumnsSize( sender as ListView );
		}

		void OnMenuItemDisableClick(object sender, EventArgs e)
		{
			// Toggling the tick raises ItemChecked, which is what actually updates the plugin's
			// configuration.
			analyserListView.SelectedItems[0].Checked = !analyserListView.SelectedItems[0].Checked;
		}

		void OnDetailsClick(object sender, EventArgs e)
		{
			PluginDetails details = new PluginDetails( selPluginController.BaseInstance );
			details.ShowDialog( this );
		}

		void OnItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if( !updatingList ) {
				updatingList = true;
				SetPluginEnabled( (e.Item.Tag as BasePluginController).BaseInstance, e.Item.Checked );
				updatingList = false;
			}
		}

		void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			SelectPlugin( sender as ListView );
		}

		void OnItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			FillContextMenu();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
	}
}
