/*
 * Menu entry labelled "title in category" from a layer's metadata. Clicking it asks the owning
 * AutoDesignerPanel to apply the stored preset to that layer. Entries for one layer with different
 * presets carry the same text.
 */
using System;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;

internal sealed class LayerPresetMenuItem : ToolStripMenuItem
{
   Layer layer;
   AutoDesignerPanel autoDesignerPanel;
   Applicator.LayerPreset preset;

   public LayerPresetMenuItem(AutoDesignerPanel autoDesignerPanel, Applicator.LayerPreset preset, Layer layer) : base(string.Format("{0} in {1}", layer.MetaData.Title, layer.MetaData.Category))
   {
      this.layer = layer;
      this.autoDesignerPanel = autoDesignerPanel;
      this.preset = preset;
   }
   protected override void OnClick(EventArgs e)
   {
      // Click subscribers run through the base OnClick before the preset is applied.
      base.OnClick(e);
      autoDesignerPanel.ApplyLayerPreset(layer, preset);
   }
}
