using System;
using Dranefen.PluginsInterface;

namespace Dranefen.PluginServices
{
    /// <summary>
    /// Stands for one type found in a plug-in assembly, known by its GUID and by the key of its
    /// <see cref="KeyAttribute"/>.
    /// </summary>
    public class BaseController
    {
        readonly Type type;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseController"/> class.
        /// </summary>
        /// <param name="type">The type the controller stands for.</param>
        public BaseController(Type type)
        {
            this.type = type;
        }

        /// <summary>
        /// Gets the type the controller stands for.
        /// </summary>
        public Type Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the path of the assembly that holds the type.
        /// </summary>
        public string AssemblyPath
        {
            get { return type.Assembly.Location; }
        }

        /// <summary>
        /// Gets the namespace of the type, under which the assembly's resources for it are named.
        /// </summary>
        public string MainNamespace
        {
            get { return type.Namespace; }
        }

        /// <summary>
        /// Gets the GUID of the type.
        /// </summary>
        public virtual Guid PluginGuid
        {
            get { return type.GUID; }
        }

        /// <summary>
        /// Gets the key the type carries in its <see cref="KeyAttribute"/>, or null.
        /// </summary>
        public virtual string Key
        {
            get
            {
                KeyAttribute[] keys = (KeyAttribute[])type.GetCustomAttributes(typeof(KeyAttribute), false);
                return keys.Length > 0 ? keys[0].Key : null;
            }
        }
    }
}
