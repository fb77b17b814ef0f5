/*
 * Provides crash handling, startup command-line switches and a single-instance lock for a Windows
 * Forms application. Initialize sends unhandled exceptions from the app domain and the UI thread
 * to HandleGlobalException. That method moves to the sender control's thread when needed, shows
 * the exception dialog and reports the error to usage statistics. If the user chooses to exit, it
 * releases the instance lock and ends the process. TryToLockInstance creates a named mutex that
 * sets IsInstanceRunning and that ReleaseInstanceLock later closes.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;

using Dranefen.General;
using Dranefen.Global.UsageStatistics;
using Dranefen.GUI;

namespace Dranefen.Global
{
    public class CommonApplicationHandler
    {
        // true if this process created the instance lock
        bool isNewInstance;

        // instance lock
        private Mutex instanceLock;

        public void Initialize()
        {
            // With a debugger attached, no handlers are installed, so exceptions reach the
            // debugger as usual.
            if (!Debugger.IsAttached)
            {
                // Route unhandled exceptions of the application domain and of the UI thread
                // to HandleGlobalException. Exceptions on the UI thread are caught instead of ignored.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(this.CatchGlobalUnhandledException);
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Application.ThreadException += new ThreadExceptionEventHandler(this.CatchGlobalException);
            }
        }

        private void CatchGlobalUnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception; the cast then gives null, which
            // HandleGlobalException replaces with UnknownException.
            this.HandleGlobalException(sender, e.ExceptionObject as Exception, false);
        }

        private void CatchGlobalException(Object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // UI-thread exceptions pass canIgnore as true, so the dialog may offer to carry on,
            // unlike app-domain exceptions.
            this.HandleGlobalException(sender, e.Exception, true);
        }
        private delegate void GlobalExceptionHandlerDelegate(Object sender, Exception ex, bool canIgnore);

        // Possible results from the exception dialog.
        private enum ExceptionDialogResult
        {
            None,       // The application goes on.
            Exit,       // The application should be closed in fault state.
        }

        public void HandleGlobalException(Object sender, Exception ex, bool canIgnore)
        {
            Control c = sender as Control;
            if (c != null)
            {
                // A control created on another thread is handled again, synchronously, on its own
                // thread; the return stops the calling thread from showing a second dialog.
                if (c.InvokeRequired)
                {
                    c.Invoke(new GlobalExceptionHandlerDelegate(this.HandleGlobalException), sender, ex, canIgnore);
                    return;
                }
            }

            ExceptionDialogResult res = ExceptionDialogResult.None;
            try
            {
                if (ex == null)
                {
                    ex = new UnknownException();
                }
                if (!Debugger.IsAttached)
                {
                    bool close = false;
                    // The dialog sets close through the ref parameter, and that is the only way
                    // res becomes Exit.
                    MainApplication.ShowExceptionDialog(ex, ref close, canIgnore);
                    if (close) res = ExceptionDialogResult.Exit;

                    // The exception message is logged as a Bug entry under the key "exception" and
                    // sent at once.
                    UsageStatisticsManager.AddUsageInformation(UsageGroup.Bug, 0, 5,
                        new UsageParameter("exception", ex.Message));
                    UsageStatisticsManager.SendUsageInformation(true);
                }
                else
                {
                    // In this branch res stays None, so the finally block neither releases the
                    // lock nor exits.
                    throw ex;
                }
            }
            finally
            {
                // The finally block runs even if the dialog or the reporting throws, so a chosen
                // exit still happens.
                if (res != ExceptionDialogResult.None)
                {
                    ReleaseInstanceLock();
                }
                if (res == ExceptionDialogResult.Exit)
                {
                    // The process ends with exit code -1.
                    System.Environment.Exit(-1);
                }
            }
        }

        #region Command line argument handling
        /// <summary>
        /// Returns true for a known switch. Sets continueLoading to false when the switch finishes
        /// the run, and may advance i past the values it consumes.
        /// </summary>
        public bool HandleArgument(string[] args, ref int i, ref bool continueLoading)
        {
            // returns true if a known argument was found

            switch (args[i].Trim())
            {
                case "ShowFileTypeWindow":
                case "/NoLicenseDialog":
                    FileAssociationDialog dlg = new FileAssociationDialog();
                    ApplyFormSettings(dlg);
                    dlg.ShowDialog();
                    continueLoading = false;
                    break;

                case "/RegenerateID":
                    MainApplication.Configuration.RegenerateUniqueID();
                    break;

                case "/ClearUsageTime":
                    UsageStatisticsManager.ClearUsageInformation();
                    break;

                case "/SendUsageTime":
                    UsageStatisticsManager.SendUsageInformation();
                    break;

                case "/SendUsageTimeAllData":
                    UsageStatisticsManager.AddUsageInformation(UsageGroup.Update, 0, 1);
                    UsageStatisticsManager.SendUsageInformation(true);
                    MainApplication.Configuration.SaveConfiguration();
                    continueLoading = false;
                    break;

                case "/SendUsageValues":
                    // For "/SendUsageValues 3 7 9" with i at 0, i ends at 3, so the caller's loop
                    // skips the values. A missing value or a non-numeric value throws.
                    int firstValue = int.Parse(args[++i]);
                    int secondValue = int.Parse(args[++i]);
                    int thirdValue = int.Parse(args[++i]);
                    UsageStatisticsManager.AddUsageInformation(UsageGroup.Update, 1, 1,
                        new UsageParameter("value1", firstValue.ToString()),
                        new UsageParameter("value2", secondValue.ToString()),
                        new UsageParameter("value3", thirdValue.ToString()));
                    UsageStatisticsManager.SendUsageInformation(true);
                    MainApplication.Configuration.SaveConfiguration();
                    continueLoading = false;
                    break;

                case "/Uninstall":
                    MainApplication.OpenUninstallPage();
                    UsageStatisticsManager.AddUsageInformation(UsageGroup.Update, 0, 2);
                    UsageStatisticsManager.SendUsageInformation(true);
                    MainApplication.Configuration.SaveConfiguration();
                    continueLoading = false;
                    break;

                default:
                    return false;
            }
            return true;
        }
        #endregion

        #region Other stuff
        public void ReleaseInstanceLock()
        {
            if (instanceLock != null)
            {
                // The null check covers the case where TryToLockInstance was never called.
                instanceLock.Close();
            }
        }

        public void TryToLockInstance()
        {
            // "My App" gives the mutex name "MyApp_InstanceLock". isNewInstance is true only when
            // this call created the mutex.
            instanceLock = new System.Threading.Mutex(true, string.Format("{0}_InstanceLock", Application.ProductName.Replace(" ", string.Empty)), out isNewInstance);
        }

        public void KeepLockAlive()
        {
            // Keeps the mutex referenced up to this call.
            GC.KeepAlive(instanceLock);
        }

        public bool IsInstanceRunning
        {
            get
            {
                // isNewInstance defaults to false, so this reports true until TryToLockInstance
                // has run.
                return !isNewInstance;
            }
        }
        #endregion
        /// <summary>
        /// Shows the dialog in the taskbar, centres it on screen and colours it with the configured
        /// skin base colour.
        /// </summary>
        private static void ApplyFormSettings(SkinnedForm dlg)
        {
            dlg.ShowInTaskbar = true;
            dlg.StartPosition = FormStartPosition.CenterScreen;
            dlg.SkinDesign.ApplyColorToAll(MainApplication.Configuration.SkinBaseColor);
        }

    }
}
