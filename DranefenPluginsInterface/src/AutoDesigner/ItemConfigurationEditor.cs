/*
 * Base settings control for editing a layer's item configuration: LoadItem stores the layer,
 * GenerateItem returns null by default, and the drag and drop hooks do nothing unless a subclass
 * overrides them.
 */
using System.Windows.Forms;
using Dranefen.General.Controls;
using Dranefen.Imaging;

namespace Dranefen.PluginsInterface.AutoDesigner
{
	public class ItemConfigurationEditor : SynchronizedSettingsControl
	{
		private System.ComponentModel.IContainer components = null;
		private Layer loadedLayer = null;

		public ItemConfigurationEditor()
		{
            this.InitializeComponent();
		}

		/// <summary>
		/// Gets layer for which should be ItemConfigurationEditor display settings.
		/// </summary>
		public Layer LoadedLayer
		{
			get { return this.loadedLayer; }
		}

		/// <summary>
		/// Only records the layer, so an override that skips the base call leaves LoadedLayer
		/// unchanged.
		/// </summary>
		public virtual void LoadItem(Layer fromLayer)
		{
			this.loadedLayer = fromLayer;
		}

		public virtual ItemConfiguration GenerateItem()
		{
			return null;
		}

		public virtual void ObjectDroppedOnLayer(DragEventArgs e)
		{
		}

		public virtual void LayerDragStart()
		{
		}

		public virtual void LayerDragged(LayerDraggedEvent e)
		{
		}

		public virtual void LayerDragEnd()
		{
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is created in InitializeComponent and is disposed only on explicit
			// disposal, not from a finalizer.
			if (disposing && (components != null))
				components.Dispose();
			
			base.Dispose(disposing);
		}

		#region COMPONENT DESIGNER CODE

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		#endregion
	}
}
