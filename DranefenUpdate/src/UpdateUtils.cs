using System;
using System.Windows.Forms;

using Dranefen.Global;
using Dranefen.General;
using Dranefen.GUI;

namespace Dranefen.Update
{
	/// <summary>
	/// Contains some useful methods to manage application updates.
	/// </summary>
	public static class UpdateUtils
	{
		#region Private members

		/// <summary>
		/// Only the latest thread is kept. A second call replaces the reference without stopping an
		/// earlier check.
		/// </summary>
		private static System.Threading.Thread updateThread;

		#endregion

		#region Delegates

		private delegate void ShowMessageBoxUpdateAvailableDelegate(Control owner, ProductVersion latestVersion, ProductVersion currentVersion);
		private delegate void ShowMessageBoxUpdateErrorDelegate(Control owner, Exception e);

		#endregion

		#region Public methods

		public static UpdateWizard GetUpdateWizardInstance(string productName, SerializableVersion version, ReleaseStage stage, bool restartWhenDone) {
			return new UpdateWizard(ApplicationLocations.FromRunningApplication(), GetUpdateServerDetails(), productName, version, stage, restartWhenDone);
		}

		public static UpdateWizard GetUpdateWizardInstance(ProductVersion currentVersion, ProductVersion targetVersion, bool restartWhenDone) {
			return new UpdateWizard(ApplicationLocations.FromRunningApplication(), GetUpdateServerDetails(), currentVersion, targetVersion, restartWhenDone);
		}

		private static UpdateServerDetails GetUpdateServerDetails() {
			return new UpdateServerDetails(MainApplication.ServicesBaseUrl.TrimEnd('/'),
				Cryptography.StringToSecureString("updateuser"),
				Cryptography.StringToSecureString("<PASSWORD>"),
				"Updates");
		}

		public static void ShowUpdateWizard(string productName, SerializableVersion version, ReleaseStage stage, Control owner) {
			UpdateWizard updWiz = GetUpdateWizardInstance(productName, version, stage, true);
			updWiz.ShowDialog(owner);
		}

		/// <summary>
		/// Starts a check in the background and returns at once, so the caller's UI thread is never
		/// blocked by network calls.
		/// </summary>
		public static void CheckForUpdates(Control owner) {
			// Controllo se l'utente ha scelto di non verificare aggiornamenti
			if (MainApplication.Configuration.CheckForUpdates == true) {
				// Istanzio il thread che eseguirà la chiamata asincrona al server degli aggiornamenti
				// e inizializzo parametri come la priorità con cui eseguirlo
				updateThread = new System.Threading.Thread(ThreadedUpdateCheck);
				updateThread.Priority = System.Threading.ThreadPriority.Lowest;

				// Avvio il processo di verifica aggiornamenti
				updateThread.Start(owner);
			}
		}

		/// <summary>
		/// Runs on the worker thread. Dialogs go through owner.BeginInvoke because the owner
		/// control belongs to the UI thread.
		/// </summary>
		private static void ThreadedUpdateCheck(object _owner) {
			// Recupero il riferimento (passato per argomento) al controllo
			// che verrà proprietario dell'eventuale messagebox (per impostare modalità
			// non modale e non apparire in taskbar)
			Control owner = _owner as Control;

			UpdateServerDetails updDetails = GetUpdateServerDetails();

			// Controllo se è passato il periodo necessario per effettuare nuovamente il check.
			if (MainApplication.Configuration.LastUpdateCheck == DateTime.MinValue || DateTime.Now.Subtract(MainApplication.Configuration.LastUpdateCheck).Days >= MainApplication.Configuration.DaysToWaitTillNextUpdateCheck) {
				// Memorizzo la data corrente come ultima data in cui eseguo questo controllo
				MainApplication.Configuration.LastUpdateCheck = DateTime.Now;

				try {
					// Effettuo il controllo, sincrono, per la presenza di aggiornamenti
					// che siano della stessa release di quella corrente (a meno che non sia di default)
					ReleaseStage stage = MainApplication.Configuration.CheckForNonFinalVersions ? ReleaseStage.Alpha : ReleaseStage.Final;
					ProductVersion latestVersion = UpdateInfoManager.GetLatestVersionDetails(updDetails, Application.ProductName, stage);
					if (latestVersion != null) {
						// Recupero le info inerenti la versione corrente
						ProductVersion currentVStage = UpdateInfoManager.GetProductVersionDetails(updDetails, Application.ProductName, new SerializableVersion(Application.ProductVersion));
						// An update is offered only when the current version is known on the
						// server and differs from the latest one. Any difference counts, including
						// a lower version.
						if ((currentVStage != null) && (!latestVersion.Version.Equals(currentVStage.Version))) {
							// Nel caso in cui ci siano aggiornamenti informo l'utente e gli offro
							// la possibilità eventualmente di effettuare l'update
							ShowMessageBoxUpdateAvailable(owner, latestVersion, currentVStage);
						}
					}
				}
				catch (Exception ex) {
					ShowMessageBoxUpdateError(owner, ex);
				}
			}
		}

		private static void ShowMessageBoxUpdateError(Control owner, Exception e) {
			// BeginInvoke does not wait, so the worker thread ends without waiting for the user.
			// On the second pass InvokeRequired is false and the dialog shows.
			if (owner.InvokeRequired) {
				owner.BeginInvoke(new ShowMessageBoxUpdateErrorDelegate(ShowMessageBoxUpdateError), new object[] { owner, e });
				return;
			}

			// Controllo se l'utente vuole veder i messaggi di errore durante il controllo
			// degli aggiornamenti
			if (!owner.IsDisposed && MainApplication.Configuration.ShowUpdateCheckErrors) {
				// Invio messaggio di notifica
				DialogResultType result = MsgBox.Show(
					string.Format("An error occurred retrieving latest update data.\n\nSystem error message:\n{0}", e.Message),
					"Error", MessageBoxButtons.OK, "Don't show this message again", false, true,
					null, MessageBoxIcon.Exclamation, owner);

				// Ticking the box turns off all later error notices.
				if (result == DialogResultType.OKAll)
					MainApplication.Configuration.ShowUpdateCheckErrors = false;
			}
		}

		private static void ShowMessageBoxUpdateAvailable(Control owner, ProductVersion latestVersion, ProductVersion currentVersion) {
			if (owner.InvokeRequired) {
				owner.BeginInvoke(new ShowMessageBoxUpdateAvailableDelegate(ShowMessageBoxUpdateAvailable), new object[] { owner, latestVersion, currentVersion });
				return;
			}

			UpdateWizard updWiz = GetUpdateWizardInstance(currentVersion, latestVersion, true);
			updWiz.ShowDialog(owner);
		}

		/// <summary>
		/// Gets a value implementing the ReleaseStage enumeration from a string.
		/// </summary>
		/// <param name="stage">The string representation of the ReleaseStage value (case insensitive).</param>
		/// <returns>The ReleaseStage element corresponding to the input value.</returns>
		public static ReleaseStage StageFromString(string stage) {
			// An empty or null stage means Final. An unknown name makes Enum.Parse throw.
			if (string.IsNullOrEmpty(stage))
				return ReleaseStage.Final;

			return (ReleaseStage)Enum.Parse(typeof(ReleaseStage), stage, true);
		}

		#endregion

		/// <summary>
		/// Returns true only for the switch handled here. In that case Application.Run blocks until
		/// the wizard closes, and continueLoading tells the caller to stop loading.
		/// </summary>
		public static bool HandleCmdLineArgument(string[] args, ref int i, ref bool continueLoading) {
			bool retVal = true;

			string currentArg = args[i].Trim();

			switch (currentArg) {
				case CmdLineArguments.UPDATE:
					continueLoading = false;
					Application.Run(GetUpdateWizardInstance(Application.ProductName, new SerializableVersion(Application.ProductVersion), StageFromString(MainApplication.ApplicationStage), false));
					break;

				default:
					retVal = false;
					break;
			}

			return retVal;
		}
	}
}
