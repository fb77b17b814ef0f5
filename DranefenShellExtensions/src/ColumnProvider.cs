/*
 * Base class for shell column handlers: subclasses implement the three abstract interface methods,
 * and the static COM registration hooks add or remove a key under Folder\ShellEx\ColumnHandlers
 * named after the type's GUID, then notify the shell.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Dranefen.ShellExtensions
{
    [ComVisible(false)]
    public abstract class ColumnProvider : IColumnProvider
    {
        #region Register

        [DllImport("Shell32.dll")]
        private static extern void SHChangeNotify(int wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);


        public abstract int Initialize(LPCSHCOLUMNINIT psci);

        public abstract int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci);

        public abstract int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, out object pvarData);

        [ComRegisterFunction]
        public static void Register(Type t)
        {
            var guid = t.GUID;
            // The "B" format writes the GUID in braces and hyphens; the key's default value holds
            // the type's short name.
            var objectKey = Registry.ClassesRoot.CreateSubKey(@"Folder\ShellEx\ColumnHandlers\" + guid.ToString("B"));
            objectKey.SetValue(string.Empty, t.Name);
            objectKey.Close();

            SHChangeNotify(0x8000000, 0x0, IntPtr.Zero, IntPtr.Zero);
        }

        [ComUnregisterFunction]
        public static void UnRegister(Type t)
        {
            var guid = t.GUID;
            // Any deletion error, such as the key already being absent, is swallowed so the shell
            // notification still runs.
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(@"Folder\ShellEx\ColumnHandlers\" + guid.ToString("B"));
            }
            catch { }

            SHChangeNotify(0x8000000, 0x0, IntPtr.Zero, IntPtr.Zero);
        }
        #endregion


    }
}
