/*
 * Menu entry labelled "title in category" from a layer's metadata. Clicking it applies that layer
 * through the applicator it was given.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.PluginsInterface.AutoDesigner;

internal sealed class LayerMenuItem : ToolStripMenuItem
{
   Layer layer;
   Applicator applicator;

   public LayerMenuItem(Applicator applicator, Layer layer) : base(string.Format("{0} in {1}", layer.MetaData.Title, layer.MetaData.Category))
   {
      this.layer = layer;
      this.applicator = applicator;
   }
   protected override void OnClick(EventArgs e)
   {
      // The base OnClick runs first, so Click subscribers run before the layer is applied.
      base.OnClick(e);
      applicator.ApplyLayer(layer);
   }
}
