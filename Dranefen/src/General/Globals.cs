namespace Dranefen.General
    {
    #region NameSpaces

    using System;
    using System.IO;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// The application's own data folders, under the user's roaming and local application data.
    /// </summary>
    public static class Globals
        {
        /// <summary>
        /// Gets the roaming data folder of the running product.
        /// </summary>
        public static string CustomRoamingAppData
            {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dranefen"), Application.ProductName); }
            }

        /// <summary>
        /// Gets the local data folder of the running product.
        /// </summary>
        public static string CustomLocalAppData
            {
            get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dranefen"), Application.ProductName); }
            }
        }
    }
