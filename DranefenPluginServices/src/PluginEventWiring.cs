/*
 * Answers a template's requests for items: BindAutoDesignerEvents subscribes two handlers, and
 * each looks up a registered type in PluginsManager by the GUID in the event args, or by the key
 * when the GUID is empty. It then creates that type through its parameterless constructor and
 * stores the result back in the args.
 */
using System;
using Dranefen.Plugins.AutoDesigner;
using Dranefen.PluginServices;

static class PluginEventWiring
{
    public static void BindAutoDesignerEvents(XmlBasedTemplate template)
    {
        template.ItemRequest += PluginEventWiring.ItemRequest;
        template.ItemConfigurationRequest += PluginEventWiring.ItemConfigRequest;

    }

    static void ItemConfigRequest(object sender, Dranefen.PluginsInterface.AutoDesigner.ItemConfigRequestEventArgs e)
    {
        Type type = null;
        if (e.ItemConfigGuid != Guid.Empty)
        {
            type = PluginsManager.AutoDesignerConfigItems[e.ItemConfigGuid].Type;
        }
        else
        {
            type = PluginsManager.AutoDesignerConfigItems[e.Key].Type;
        }

        // The as cast leaves ItemConfig null if the created type is not an ItemConfiguration.
        e.ItemConfig = Activator.CreateInstance(type) as Dranefen.PluginsInterface.AutoDesigner.ItemConfiguration;
    }

    static void ItemRequest(object sender, Dranefen.PluginsInterface.AutoDesigner.ItemRequestEventArgs e)
    {
        Type type = null;
        if (e.ItemGuid != Guid.Empty)
        {
            type = PluginsManager.AutoDesignerItems[e.ItemGuid].Type;
        }
        else
        {
            type = PluginsManager.AutoDesignerItems[e.Key].Type;
        }

        // The as cast leaves Item null if the created type is not an Item.
        e.Item = Activator.CreateInstance(type) as Dranefen.PluginsInterface.AutoDesigner.Item;
    }
}
