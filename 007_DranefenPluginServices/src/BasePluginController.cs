using System;
using System.Collections.Generic;
using System.Collections;
using Dranefen.PluginsInterface.AutoDesigner;
using Dranefen.PluginsInterface;
using Dranefen.PluginServices;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// Defines the basic plug-in controller.
    /// </summary>
    public class BasePluginController : IStore
    {
        /// <summary>
        /// Every IStore member of this controller forwards to this wrapped instance.
        /// </summary>
        readonly IStore storeInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePluginController"/> class.
        /// </summary>
        /// <param name="plugin">The plugin.</param>
        public BasePluginController(IStore plugin)
        {
            storeInstance = plugin;
        }

        /// <summary>
        /// Gets the instance of the plug-in
        /// that is controlled by the controller.
        /// </summary>
        /// <value>The instance.</value>
        public IStore BaseInstance
        {
            get
            {
                return storeInstance;
            }
        }

        #region IStore Members

        /// <summary>
        /// Gets the GUID of the store
        /// </summary>
        public Guid Guid
        {
            get { return storeInstance.Guid; }
        }

        #endregion

    }
}

/// <summary>
/// Does the sorting of plug-in controllers.
/// </summary>
sealed class PluginTitleComparer : IComparer<BasePluginController>, System.Collections.IComparer
{
    /// <summary>
    /// Compares two plugin controllers.
    /// </summary>
    /// <param name="p1">The p1.</param>
    /// <param name="p2">The p2.</param>
    public int Compare(BasePluginController p1, BasePluginController p2)
    {
        // Uses the culture-sensitive string CompareTo; a null title on p1 throws, while a null
        // title on p2 sorts it first.
        return p1.BaseInstance.Title.CompareTo(p2.BaseInstance.Title);
    }

    #region IComparer Members

    /// <summary>
    /// Non-generic overload for untyped sorts such as ArrayList.Sort.
    /// </summary>
    public int Compare(object x, object y)
    {
        // Any argument that is not a BasePluginController becomes null here, so the comparison
        // below throws NullReferenceException.
        BasePluginController ipc1 = x as BasePluginController;
        BasePluginController ipc2 = y as BasePluginController;

        return ipc1.BaseInstance.Title.CompareTo(ipc2.BaseInstance.Title);
    }

    #endregion
}
