/*
 * Event data holding one auto-designer plugin, which is mutable, so a handler can replace the
 * plugin that later readers get.
 */
using System;
using Dranefen.PluginsInterface.AutoDesigner;

public sealed class PluginEventArgs : EventArgs
{
    AutoDesignerPluginBase _designer;

    /// <summary>
    /// No null check is made, so a null designer is stored and GetPlugin returns it unchanged.
    /// </summary>
    public PluginEventArgs(AutoDesignerPluginBase designer)
    {
        _designer = designer;
    }

    public AutoDesignerPluginBase GetPlugin()
    {
        return _designer;
    }

    public void SetPlugin(AutoDesignerPluginBase designer)
    {
        _designer = designer;
    }
}
