namespace Dranefen.General
{
    using System;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

#if false // Second copy: WIN32_FIND_DATA and FINDEX_* are built from NativeMethods.cs, whose field names callers use.
    /// <summary>
    /// The layout and fixed string sizes must match the native find-data structure, or marshalling
    /// will read the fields at the wrong offsets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct WIN32_FIND_DATA
    {
        public uint file_attributes;

        public System.Runtime.InteropServices.ComTypes.FILETIME creation_time;

        public System.Runtime.InteropServices.ComTypes.FILETIME last_access_time;

        public System.Runtime.InteropServices.ComTypes.FILETIME last_write_time;

        public uint file_size_high;

        public uint file_size_low;

        public uint reserved_0;

        public uint reserved_1;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string file_name;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
        public string alternate_file_name;
    }

    /// <summary>
    /// Member order sets the numeric values passed to the native call, so entries must not be
    /// reordered.
    /// </summary>
    public enum FINDEX_INFO_LEVELS
    {
        FindExInfoStandard,

        FindExInfoBasic
    }

    public enum FINDEX_SEARCH_OPS
    {
        FindExSearchNameMatch,

        FindExSearchLimitToDirectories,

        FindExSearchLimitToDevices
    }

#endif

    /// <summary>Provides native file search functions.</summary>
    public class Win32Helpers
    {
        public const int FIND_FIRST_EX_CASE_SENSITIVE = 0x0001;

        public const int FIND_FIRST_EX_LARGE_FETCH = 0x0002;

        [DllImport("kernel32.dll")]
        public static extern bool FindClose(System.IntPtr hFindFile);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool FindNextFile(System.IntPtr hFindFile, out WIN32_FIND_DATA lpFindFileData);

        /// <summary>
        /// A failed search returns INVALID_HANDLE_VALUE; a valid handle must be released with
        /// FindClose.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern System.IntPtr FindFirstFileEx(
           string lpFileName,
           FINDEX_INFO_LEVELS fInfoLevelId,
           out WIN32_FIND_DATA lpFindFileData,
           FINDEX_SEARCH_OPS fSearchOp,
           System.IntPtr lpSearchFilter,
           int dwAdditionalFlags);

        /// <summary>
        /// Holds the value -1, which the native search functions return when they fail.
        /// </summary>
        public static System.IntPtr INVALID_HANDLE_VALUE = new System.IntPtr(-1);
    }
}
