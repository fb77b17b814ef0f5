using System.Runtime.InteropServices;

namespace Dranefen.ShellExtensions
{
    /// <summary>
    /// The shell's column handler interface, through which Explorer asks a handler for its columns and their values.
    /// </summary>
    [ComImport, Guid("E8025004-1C42-11d2-BE2C-00A0C9A83DA1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IColumnProvider
    {
        [PreserveSig]
        int Initialize(LPCSHCOLUMNINIT psci);

        [PreserveSig]
        int GetColumnInfo(int dwIndex, out SHCOLUMNINFO psci);

        [PreserveSig]
        int GetItemData(LPCSHCOLUMNID pscid, LPCSHCOLUMNDATA pscd, out object pvarData);
    }
}
