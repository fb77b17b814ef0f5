/*
 * Holds the state for rendering a designer plug-in's page: plug-in, parameters, target bitmap,
 * drawing surface, current page and index.
 */
using System.Collections.Generic;
using System.Drawing;
using Dranefen.General;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.AutoDesigner;

sealed class PageRenderContext
{
    public AutoDesignerPluginBase DesignerPlugin;
    public PluginParameters PluginParameters;
    public Bitmap PageBitmap;
    public Page CurrentPage;
    public Graphics Graphics;
    public int PageIndex;
    public ProcessParameters ProcessParams;
    /// <summary>
    /// Starts empty, so bitmaps can be added without a null check.
    /// </summary>
    public Dictionary<Page, Bitmap> PageBitmaps = new Dictionary<Page, Bitmap>();
}
