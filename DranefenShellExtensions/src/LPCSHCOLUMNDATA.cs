using System.Runtime.InteropServices;

namespace Dranefen.ShellExtensions
{
    /// <summary>
    /// The file the shell asks a column value for; a class, so it marshals as the pointer the shell passes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LPCSHCOLUMNDATA
    {
        public uint dwFlags;
        public uint dwFileAttributes;
        public uint dwReserved;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszExt;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string wszFile;
    }
}
