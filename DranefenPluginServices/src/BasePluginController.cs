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
    public class BasePluginController : BaseController
    {
        /// <summary>
        /// The plug-in instance, created by CreateInstance on first use.
        /// </summary>
        PluginBase storeInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasePluginController"/> class.
        /// </summary>
        /// <param name="pluginType">The type of the plugin.</param>
        public BasePluginController(Type pluginType) : base(pluginType)
        {
        }

        /// <summary>
        /// Gets the instance of the plug-in
        /// that is controlled by the controller.
        /// </summary>
        /// <value>The instance.</value>
        public PluginBase BaseInstance
        {
            get
            {
                if (storeInstance == null)
                    storeInstance = CreateInstance();
                return storeInstance;
            }
        }

        /// <summary>
        /// Creates the plug-in through its parameterless constructor.
        /// </summary>
        protected virtual PluginBase CreateInstance()
        {
            return Activator.CreateInstance(Type) as PluginBase;
        }

        /// <summary>
        /// Gets whether the plug-in is switched on in its configuration. A plug-in without a
        /// configuration cannot be switched off.
        /// </summary>
        public bool Enabled
        {
            get { return BaseInstance.Configuration == null || BaseInstance.Configuration.Enabled; }
        }

        /// <summary>
        /// Gets the GUID of the store
        /// </summary>
        public Guid Guid
        {
            get { return PluginGuid; }
        }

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
