/*
 * Wraps a raw native menu handle in its own struct type, keeping the pointer unchanged.
 */
using System;

namespace Dranefen.ShellExtensions
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public struct HMenu
    {
        public IntPtr handle;
        public HMenu(IntPtr x)
        {
            handle = x;
        }
    }
}
