namespace Dranefen.General
    {
    #region NameSpaces

    using System;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Shell calls used for the Windows 7 libraries.
    /// </summary>
    internal static class WINAPI
        {
        [DllImport("shell32.dll")]
        static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr pszPath);

        /// <summary>
        /// Gets whether the system is Windows 7 (NT 6.1) or later.
        /// </summary>
        internal static bool RunningOnWin7
            {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 1); }
            }

        /// <summary>
        /// Gets the path of a known folder.
        /// </summary>
        internal static string getpathKnown(Guid rfid)
            {
            IntPtr pszPath;
            if (SHGetKnownFolderPath(rfid, 0, IntPtr.Zero, out pszPath) != 0)
                return null;
            string path = Marshal.PtrToStringUni(pszPath);
            Marshal.FreeCoTaskMem(pszPath);
            return path;
            }
        }
    }
