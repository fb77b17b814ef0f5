using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Dranefen.Global;
using Dranefen.Global.Licensing;

/// <summary>
/// The program's start
/// </summary>
public static class Program {
	/// <summary>
	/// Offers each argument to the maintenance switches, checks the licence, offers the rest to the
	/// other command line handlers, then, when none of them ran its own dialog, opens the main
	/// window on the argument none took, once per user session
	/// </summary>
	/// <param name="args">The command line arguments</param>
	[STAThread]
	public static void Main(string[] args) {
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		CommonApplicationHandler handler = new CommonApplicationHandler();
		handler.Initialize();
		if (MainApplication.IsTerminalSession()) {
			return;
		}
		bool continueLoading = true;
		// The maintenance switches run before the licence check; the rest wait for it.
		List<string> others = new List<string>();
		for (int i = 0; i < args.Length && continueLoading; i++) {
			if (!handler.HandleArgument(args, ref i, ref continueLoading)) {
				others.Add(args[i]);
			}
		}
		if (!continueLoading) {
			return;
		}
		LicensingController licensing = new LicensingController(new ProductData(Application.ProductName, Application.ProductVersion));
		try {
			licensing.Validate();
		} catch (LicenseException) {
			// Without a valid licence the program goes on only while the trial lasts.
			using (RegistrationForm registration = new RegistrationForm(licensing)) {
				if (registration.ShowDialog() != DialogResult.OK && !MainApplication.Configuration.InTrialMode) {
					return;
				}
			}
		}
		// The thumbnail index is loaded once for whichever job runs, and saved as the program ends.
		Dranefen.Thumbnails.ThumbnailsManager.LoadThumbnailsData();
		try {
			string startupPath = null;
			args = others.ToArray();
			for (int i = 0; i < args.Length && continueLoading; i++) {
				if (!MainApplication.HandleCmdLineArgument(args, ref i, ref continueLoading)
					&& !Dranefen.Update.UpdateUtils.HandleCmdLineArgument(args, ref i, ref continueLoading)
					&& !CommandLine.TryParseSwitch(args, ref i, ref continueLoading)) {
					startupPath = args[i];
				}
			}
			if (!continueLoading) {
				return;
			}
			handler.TryToLockInstance();
			if (handler.IsInstanceRunning) {
				// This start lets go of its handle on the running instance's lock.
				handler.ReleaseInstanceLock();
				return;
			}
			Dranefen.PluginServices.PluginsManager.LoadPlugins();
			Application.Run(new MainForm(startupPath));
			handler.KeepLockAlive();
			handler.ReleaseInstanceLock();
		} finally {
			Dranefen.Thumbnails.ThumbnailsManager.SaveThumbnailsData();
		}
	}
}
