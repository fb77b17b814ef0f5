using System;
using System.Runtime.InteropServices;

namespace Dranefen.ShellExtensions
{
    /// <summary>
    /// The column the shell asks about; a class, so it marshals as the pointer the shell passes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class LPCSHCOLUMNID
    {
        public Guid fmtid;
        public uint pid;
    }
}
