using System.Windows.Forms;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides a storage for application locations.
    /// </summary>
    public sealed class ApplicationLocations
    {
        private string m_StartupPath;
        private string m_MainModule;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationLocations"/> class.
        /// </summary>
        /// <param name="startupPath">The startup path (see <c>Application.StartupPath</c> property).</param>
        /// <param name="mainModule">The main module (see <c>Application.ExecutablePath</c> property).</param>
        public ApplicationLocations(string startupPath, string mainModule)
        {
            m_StartupPath = startupPath;
            m_MainModule = mainModule;
        }

        /// <summary>
        /// Gets startup path of the application.
        /// </summary>
        public string StartupPath
        {
            get
            {
                return m_StartupPath;
            }
        }

        /// <summary>
        /// Gets the main module of the application (assembly).
        /// </summary>
        public string MainModule
        {
            get
            {
                return m_MainModule;
            }
        }

        /// <summary>
        /// Expands the path parameters of a version's content: <see cref="VersionFile.ApplicationFolderParameter"/>
        /// becomes the startup path and <see cref="VersionFile.ConfigurationFolderParameter"/> the
        /// application's configuration folder.
        /// </summary>
        /// <param name="path">The path to expand (null is left as it is).</param>
        public void ProcessLocalPath(ref string path)
        {
            // Null passes through untouched, so optional paths in version content need no check by
            // the caller.
            if (path == null)
                return;

            // Every occurrence is replaced, ordinal and case-sensitive, and the application folder
            // parameter goes first. Example: with startup path C:\App, the application parameter
            // followed by \bin\a.dll becomes C:\App\bin\a.dll.
            path = path.Replace(VersionFile.ApplicationFolderParameter, m_StartupPath)
                .Replace(VersionFile.ConfigurationFolderParameter, Dranefen.General.Globals.CustomRoamingAppData);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ApplicationLocations"/> class using
        /// <see cref="Application.ExecutablePath"/> and <see cref="Application.StartupPath"/>
        /// properties of the application.
        /// </summary>
        /// <returns>An <see cref="ApplicationLocations"/> object (never null).</returns>
        public static ApplicationLocations FromRunningApplication()
        {
            // Argument order matters: StartupPath is the executable's folder and goes first,
            // ExecutablePath is the full file path and goes second.
            return new ApplicationLocations(Application.StartupPath,
                Application.ExecutablePath);
        }
    }
}
