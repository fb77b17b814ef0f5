using System;
using System.Collections;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// A collection of controllers, found by the GUID or the key of the type they stand for.
    /// </summary>
    public class BasePluginControllers : CollectionBase
    {
        /// <summary>
        /// Gets the controller of the type with the given GUID, or null.
        /// </summary>
        public BaseController this[Guid guid]
        {
            get { return GetControllerByGuid(guid); }
        }

        /// <summary>
        /// Gets the first controller of a type with the given key, or null.
        /// </summary>
        public BaseController this[string key]
        {
            get
            {
                foreach (BaseController controller in List)
                {
                    if (controller.Key == key)
                        return controller;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the first controller of a type with the given GUID, or null.
        /// </summary>
        public BaseController GetControllerByGuid(Guid guid)
        {
            foreach (BaseController controller in List)
            {
                if (controller.PluginGuid == guid)
                    return controller;
            }
            return null;
        }

        public void Add(BaseController controller)
        {
            List.Add(controller);
        }

        /// <summary>
        /// Adds a controller made by CreateController for the type, unless no controller is made or
        /// the type is already there. For a plug-in the instance is created here, so a plug-in that
        /// cannot start throws and is not added.
        /// </summary>
        public void Add(Type pluginType)
        {
            foreach (BaseController existing in List)
            {
                if (existing.Type == pluginType)
                    return;
            }

            BaseController controller = CreateController(pluginType);
            if (controller == null)
                return;

            BasePluginController pluginController = controller as BasePluginController;
            if (pluginController != null && pluginController.BaseInstance == null)
                return;

            Add(controller);
        }

        /// <summary>
        /// Makes the controller for a plug-in type; null leaves the type out.
        /// </summary>
        protected virtual BaseController CreateController(Type pluginType)
        {
            return new BasePluginController(pluginType);
        }

        /// <summary>
        /// Keeps the current state of every plug-in's configuration for a later undo.
        /// </summary>
        public void SaveCurrentState()
        {
            foreach (PluginConfiguration configuration in GetConfigurations())
                configuration.SaveCurrentState();
        }

        /// <summary>
        /// Returns every plug-in's configuration to its last kept state.
        /// </summary>
        public void UndoChanges()
        {
            foreach (PluginConfiguration configuration in GetConfigurations())
                configuration.UndoChanges();
        }

        /// <summary>
        /// Writes every plug-in's configuration that has changed.
        /// </summary>
        public void SaveConfiguration()
        {
            foreach (PluginConfiguration configuration in GetConfigurations())
                configuration.SaveConfiguration();
        }

        ArrayList GetConfigurations()
        {
            ArrayList configurations = new ArrayList();
            foreach (BaseController controller in List)
            {
                BasePluginController pluginController = controller as BasePluginController;
                if (pluginController != null && pluginController.BaseInstance.Configuration != null)
                    configurations.Add(pluginController.BaseInstance.Configuration);
            }
            return configurations;
        }
    }
}
