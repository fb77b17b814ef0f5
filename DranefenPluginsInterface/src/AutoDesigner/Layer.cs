using System;
using System.Collections.Generic;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	public class Layer
	{
		/// <summary>
		/// Private delegate field behind the explicit add/remove accessors below.
		/// </summary>
		private EventHandler ItemConfigurationChangedEvent;

		private BlendingParameters blendingParameters;
		private bool visible;
		private bool configurable;

		private LayerMeta metaData;
		private Item item;
		private ItemConfiguration itemConfiguration;
		private LayerDependsOnList dependsOn;
		private LayerDependentByList dependentBy;
        private ItemConfiguration checkpointConfig;
        private bool checkpointSaved;

		#region EVENTS

		/// <summary>
		/// Occurs whene Layer configuration changes.
		/// </summary>
		public event EventHandler ItemConfigurationChanged
		{
			add { ItemConfigurationChangedEvent += value; }
			remove { ItemConfigurationChangedEvent -= value; }
		}
		
		private void OnItemConfigurationChanged(object sender, EventArgs e)
		{
			// Not thread-safe: the field is read twice, so a handler removed between the check and
			// the call could still cause trouble.
			if (this.ItemConfigurationChangedEvent != null)
				this.ItemConfigurationChangedEvent(sender, e);
		}

		#endregion

		#region CTORS

		/// <summary>
		/// Initializes Layer, creates with defined parameters.
		/// </summary>
		/// <param name="metaData">Parameters of layer (references to bridging layer and source layer templates).</param>
		/// <param name="item">Item to be placed onto.</param>
		/// <param name="configuration">Item configuration for item to be configured.</param>
		/// <param name="configurable">Whether this layer is visible and configurable in Auto Designer's preview.</param>
		/// <param name="visible">Whether this layer will be rendered as visible.</param>
		/// <param name="blendingParameters">Blending parameters for layers.</param>
		/// <param name="dependencies">List of other layers, on which this layer depends on (which must be rendered before this layer).</param>
		public Layer(LayerMeta metaData, Item item, ItemConfiguration configuration,
			bool configurable, bool visible, BlendingParameters blendingParameters, params Layer[] dependencies)
		{
			this.metaData = metaData;
			this.item = item;
			this.itemConfiguration = configuration;
			this.configurable = configurable;
			this.blendingParameters = blendingParameters;
			this.visible = visible;

			// Both lists have to exist before AddRange, because adding a dependency writes back
			// into that layer's DependentBy list.
			this.dependsOn = new LayerDependsOnList(this);
			this.dependentBy = new LayerDependentByList(this);

			// Every dependency gets this layer added to its DependentBy list. A null element in
			// the array throws here.
			this.dependsOn.AddRange(dependencies);
		}
		
		#endregion

		#region PROPERTIES

		/// <summary>
		/// Gets blending parameters.
		/// </summary>
		public BlendingParameters BlendingParameters
		{
			get { return this.blendingParameters; }
		}
		
		/// <summary>
		/// Gets or sets visibility of layer.
		/// </summary>
		public bool Visible
		{
			get { return this.visible; }
			set { this.visible = value; }
		}

		/// <summary>
		/// Gets whether is layer configurable in Auto Designer's layers preview panel.
		/// </summary>
		public bool Configurable
		{
			get { return this.configurable; }
		}

		/// <summary>
		/// Gets reference to layer parameters.
		/// </summary>
		public LayerMeta MetaData
		{
			get { return this.metaData; }
		}

		/// <summary>
		/// Gest referenece to layer item.
		/// </summary>
		public Item Item
		{
			get { return this.item; }
		}

		/// <summary>
		/// Gets or sets reference to layer configuration. When the configuration is set, Layer
		/// raises ItemConfigurationChanged event.
		/// </summary>
		public ItemConfiguration Configuration
		{
			get { return this.itemConfiguration; }
			set 
			{
				itemConfiguration = value;
				// The event fires on every set, even when the same reference is assigned again.
				OnItemConfigurationChanged(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Gets list of layers, on which this layer depends on.
		/// </summary>
		public LayerDependsOnList DependsOn
		{
			get { return this.dependsOn; }
		}
		
		/// <summary>
		/// Gets layers which depends on this layer.
		/// </summary>
		public LayerDependentByList DependentBy
		{
			get { return this.dependentBy; }
		}

        /// <summary>
        /// Gets true, if a checkpoint is set, otherwise false.
        /// </summary>
        public bool CheckpointSaved
        {
            get { return this.checkpointSaved; }
        }
		
		#endregion
		
		#region PUBLIC METHODS

        /// <summary>
        /// Call this if you want to set a checkpoint with current configuration.
        /// </summary>
        public void SetCheckpointConfiguration()
        {
            // Only the reference is saved, not a copy, so changes made inside this configuration
            // object are not undone by a restore.
            this.checkpointConfig = this.itemConfiguration;

            this.checkpointSaved = true;
        }

        /// <summary>
        /// Call this if you want to restore the layer's configuration to the configuration
        /// defined by the checkpoint.
        /// </summary>
        /// <returns>True, if the configuration was modified because of checkpoint.</returns>
        public bool RestoreCheckpointConfiguration()
        {
            bool ret = false;

            if (this.checkpointSaved == true)
            {
                // Restoring the same reference does nothing and raises no event.
                if (object.ReferenceEquals(this.itemConfiguration, this.checkpointConfig) == false)
                {
                    // The field is written directly, bypassing the Configuration setter, so the
                    // event is raised exactly once, on the next line.
                    this.itemConfiguration = this.checkpointConfig;

                    this.OnItemConfigurationChanged(this, EventArgs.Empty);

                    ret = true;
                }
            }
                
            // Any restore, successful or not, uses up the checkpoint, so a second restore returns
            // false. The saved reference itself is kept until Clear.
            this.checkpointSaved = false;

            return ret;
        }

        /// <summary>
        /// Call this if you want to delete a checkpoint.
        /// </summary>
        public void ClearCheckpointConfiguration()
        {
            this.checkpointConfig = null;
            this.checkpointSaved = false;
        }

		#endregion
	}
}
