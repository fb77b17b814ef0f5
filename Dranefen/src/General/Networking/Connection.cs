/*
 * Reports whether the machine has an internet connection by returning the result of WinINet's
 * InternetGetConnectedState, ignoring the flags it writes out.
 */
using System.Timers;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Dranefen.General.Networking
{
   public static class Connection
   {
      [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
      extern static bool InternetGetConnectedState(out int lpdwFlags, int dwReserved);
      public static bool IsConnectedToInternet()
      {
         int outValue = 0;
         return InternetGetConnectedState(out outValue, 0);
      }
   }
}
