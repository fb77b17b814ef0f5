using Dranefen.General;
using Dranefen.GUI;
using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// Handles the command line switch that opens the download dialog
/// </summary>
public static class CommandLine {
	/// <summary>
	/// Checks whether the argument at the given position is the download switch and runs it
	/// </summary>
	/// <param name="args">The command line arguments</param>
	/// <param name="index">The position of the argument to check</param>
	/// <param name="runApplication">Set to false when the switch was handled</param>
	/// <returns>True if the switch was handled</returns>
	public static bool TryParseSwitch(string[] args, ref int index, ref bool runApplication) {
		bool handled = true;
		string arg = args[index].Trim();
		// Only the argument is trimmed; the switch comparison itself is case-sensitive.
		if (arg == StringTable.Get(-1677500002)) {
			// The index moves past the switch so RunSwitch reads the option that follows it.
			// RunSwitch does not update the caller's index with the arguments it consumes.
			index = index + 1;
			RunSwitch(args, index);
			// Once the switch is handled, the main application is not started; only the dialog
			// runs.
			runApplication = false;
		} else {
			handled = false;
		}
		return handled;
	}

	/// <summary>
	/// Creates the download dialog for the given files
	/// </summary>
	/// <param name="files">The paths of the files</param>
	/// <returns>The dialog</returns>
	private static DownloadDialog CreateDialog(string[] files) {
		LabelPair[] items = new LabelPair[files.Length];
		for (int i = 0; i < files.Length; i++) {
			items[i] = new LabelPair(files[i], Path.GetFileNameWithoutExtension(files[i]), string.Empty);
		}
		return AppServices.CreateDownloadDialog(items, null);
	}

	/// <summary>
	/// Runs the option found at the given position and shows the resulting dialog
	/// </summary>
	/// <param name="args">The command line arguments</param>
	/// <param name="index">The position of the option</param>
	private static void RunSwitch(string[] args, int index) {
		DownloadDialog dialog = null;
		if (args[index].Trim() == StringTable.Get(-1677500055)) {
			index = index + 1;
			// Each option needs one more argument after it. If it is missing, indexing past the
			// end of the array throws.
			dialog = CreateDialog(new string[] { args[index] });
		} else if (args[index].Trim() == StringTable.Get(-1677500060)) {
			index = index + 1;
			string[] files = Files.LoadListFromTemp(args[index]);
			// An empty or missing list shows a message and opens no dialog.
			if (files == null || files.Length == 0) {
				MsgBox.Show(StringTable.Get(-1677500044), StringTable.Get(-1677500114), MessageBoxButtons.OK, MessageBoxIcon.Information);
			} else {
				dialog = CreateDialog(files);
			}
		}
		if (dialog != null) {
			dialog.ShowInTaskbar = true;
			dialog.StartPosition = FormStartPosition.CenterScreen;
			dialog.SkinDesign.ApplyColorToAll(Dranefen.Global.MainApplication.Configuration.SkinBaseColor);
			// This starts a message loop with the dialog as the main form and blocks until the
			// dialog closes.
			System.Windows.Forms.Application.Run(dialog);
		}
	}
}
