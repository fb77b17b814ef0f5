using System;
using Dranefen.PluginsInterface.AutoDesigner;

/// <summary>
/// Holds the state of one layer while it is drawn and waits to be composed onto its page.
/// </summary>
sealed class LayerProcessContext
{
    public Layer Layer;
    public int LayerIndex;
    public PageRenderContext Arguments;
    public TargetSurface Surface;
    public DateTime StartTime;
    public bool WasCached;
}
