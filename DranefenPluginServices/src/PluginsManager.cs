using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Dranefen.PluginsInterface;
using Dranefen.PluginsInterface.Artwork;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface.Automation;
using Dranefen.PluginsInterface.Filtering;
using Dranefen.PluginsInterface.Searching;
using Dranefen.PluginServices.AutoDesigner;
using Dranefen.PluginServices.Automation;
using Dranefen.PluginServices.Filtering;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// Loads the plug-ins and keeps their controllers by kind. The plug-in folder is the Plugins
    /// folder beside the program; it holds the plug-in assemblies and the XML templates.
    /// </summary>
    public static class PluginsManager
    {
        static readonly AutoDesignerPluginControllers autoDesignerPlugins = new AutoDesignerPluginControllers();
        static readonly BasePluginControllers autoDesignerItems = new BasePluginControllers();
        static readonly BasePluginControllers autoDesignerConfigItems = new BasePluginControllers();
        static readonly BasePluginControllers autoDesignerTemplateParameters = new BasePluginControllers();
        static readonly FilteringPluginControllers filteringPlugins = new FilteringPluginControllers();
        static readonly BasePluginControllers searchingPlugins = new BasePluginControllers();
        static readonly BasePluginControllers artworkPlugins = new BasePluginControllers();
        static readonly AutomationPluginControllers automationPlugins = new AutomationPluginControllers();
        static readonly Dictionary<string, BasePluginControllers> allPluginCollections = new Dictionary<string, BasePluginControllers>();
        static readonly PluginsConfiguration configuration;

        static PluginsManager()
        {
            allPluginCollections.Add("Templates", autoDesignerPlugins);
            allPluginCollections.Add("Filters", filteringPlugins);
            allPluginCollections.Add("Search", searchingPlugins);
            allPluginCollections.Add("Artwork", artworkPlugins);
            allPluginCollections.Add("Automation", automationPlugins);
            configuration = new PluginsConfiguration();
        }

        /// <summary>
        /// Loads the plug-ins of the program's own assembly and of the assemblies in the plug-in
        /// folder, then the XML templates there. A plug-in that cannot be loaded is left out.
        /// </summary>
        public static void LoadPlugins()
        {
            string folder = Path.Combine(Path.GetDirectoryName(typeof(PluginsManager).Assembly.Location), "Plugins");

            RegisterTypes(typeof(PluginsManager).Assembly);
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.dll"))
                {
                    try
                    {
                        RegisterTypes(Assembly.LoadFrom(file));
                    }
                    catch
                    {
                    }
                }
            }
            autoDesignerPlugins.LoadXmlBasedPluginsFromPath(folder);
        }

        /// <summary>
        /// Registers each public class of the assembly by its base: plug-ins in the collection of
        /// their kind, and auto designer items, item configurations and parameters as types.
        /// </summary>
        static void RegisterTypes(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (!type.IsClass || type.IsAbstract)
                    continue;
                try
                {
                    if (typeof(AutoDesignerPluginBase).IsAssignableFrom(type))
                        AddTemplate(type);
                    else if (typeof(Item).IsAssignableFrom(type))
                        autoDesignerItems.Add(new BaseController(type));
                    else if (typeof(ItemConfiguration).IsAssignableFrom(type))
                        autoDesignerConfigItems.Add(new BaseController(type));
                    else if (typeof(PluginParameters).IsAssignableFrom(type))
                        autoDesignerTemplateParameters.Add(new BaseController(type));
                    else if (typeof(FilteringPluginBase).IsAssignableFrom(type))
                        filteringPlugins.Add(type);
                    else if (typeof(SearchingPluginBase).IsAssignableFrom(type))
                        searchingPlugins.Add(type);
                    else if (typeof(ArtworkPluginBase).IsAssignableFrom(type))
                        artworkPlugins.Add(type);
                    else if (typeof(AutomationPluginBase).IsAssignableFrom(type))
                        automationPlugins.Add(type);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Templates are listed with their title and preview, so one that cannot give them is
        /// left out like one that cannot be created.
        /// </summary>
        static void AddTemplate(Type type)
        {
            int count = autoDesignerPlugins.Count;
            autoDesignerPlugins.Add(type);
            if (autoDesignerPlugins.Count == count)
                return;
            AutoDesignerPluginBase template = ((AutoDesignerPluginController)((System.Collections.IList)autoDesignerPlugins)[count]).Instance;
            try
            {
                GC.KeepAlive(template.Title);
                GC.KeepAlive(template.PreviewImage);
            }
            catch
            {
                autoDesignerPlugins.RemoveAt(count);
            }
        }

        /// <summary>
        /// Gets the plug-in collections by name.
        /// </summary>
        public static IDictionary<string, BasePluginControllers> AllPluginCollections
        {
            get { return allPluginCollections; }
        }

        public static AutoDesignerPluginControllers AutoDesignerPlugins
        {
            get { return autoDesignerPlugins; }
        }

        public static BasePluginControllers AutoDesignerItems
        {
            get { return autoDesignerItems; }
        }

        public static BasePluginControllers AutoDesignerConfigItems
        {
            get { return autoDesignerConfigItems; }
        }

        public static BasePluginControllers AutoDesignerTemplateParameters
        {
            get { return autoDesignerTemplateParameters; }
        }

        public static FilteringPluginControllers FilteringPlugins
        {
            get { return filteringPlugins; }
        }

        public static BasePluginControllers SearchingPlugins
        {
            get { return searchingPlugins; }
        }

        public static BasePluginControllers ArtworkPlugins
        {
            get { return artworkPlugins; }
        }

        public static AutomationPluginControllers AutomationPlugins
        {
            get { return automationPlugins; }
        }

        /// <summary>
        /// Gets the configuration whose panel lists the plug-ins and switches them on and off.
        /// </summary>
        public static PluginsConfiguration Configuration
        {
            get { return configuration; }
        }
    }
}
