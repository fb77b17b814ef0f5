using System.Runtime.InteropServices;

namespace Dranefen.ShellExtensions
{
    /// <summary>
    /// Describes one column to the shell; byte-packed as the shell lays it out.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    public struct SHCOLUMNINFO
    {
        public SHCOLUMNID scid;
        public ushort vt;
        public uint fmt;
        public uint cChars;
        public uint csFlags;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string wszTitle;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string wszDescription;
    }
}
