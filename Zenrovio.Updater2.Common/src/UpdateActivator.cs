/*
 * Runs an installer helper for one downloaded update, or reattaches to one that is already
 * running, and reports the outcome through three events. ActivateUpdate launches
 * UpdateInstaller.exe from the assembly's folder and stores the child's process id on the Update,
 * so AttachToActivationInProgress can find the process again later. When the process exits,
 * process_Exited compares its exit code with the codes declared on the update's first file. It
 * then sets InstallationError and InstallationErrorData on the Update and raises
 * ActivationComplete, ActivationCanceled or ActivationError. Each instance handles one update: the
 * process and update fields are set once and are never cleared in this class.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Zenrovio.Updater2.Common {
    /// <summary>
    /// Helper class to execute an update file (EXE/MSI/ZIP) and show the user the correct messages
    /// </summary>
    public class UpdateActivator {
        #region Variables
        /// <summary>
        /// Checked only after the success codes and the cancel code. On a match, the expected path
        /// of the downloaded file is recorded as the error data.
        /// </summary>
        private const int FileOpeningErrorExitCode = -19088744;

        /// <summary>
        /// Both fields start null and are set by the first ActivateUpdate or
        /// AttachToActivationInProgress call. While either one is set, any further call throws
        /// InvalidOperationException.
        /// </summary>
        private Process process;
        private Update update;
        #endregion

        #region Update Activation/Installation
        /// <summary>
        /// Runs the installer supplied in fileName, related to the update supplied.
        /// </summary>
        public void ActivateUpdate(Update updateToInstall, string fileName) {
            if (process == null && update == null) {
                ErrorLog.DebugTrace("Activating update at " + fileName);
                this.update = updateToInstall;

                // Activate update after transferred to process
                string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // UpdateInstaller.exe must sit in the same folder as the executing assembly. The
                // update file name is wrapped in quotes so that a path containing spaces reaches
                // the helper as one argument.
                string updateInstallerFile = Path.Combine(path, "UpdateInstaller.exe");
                try {
                    process = Process.Start(updateInstallerFile, "\"" + fileName + "\"");
                } catch (Win32Exception ex) {
                    // A failed launch, such as a missing installer, is reported as a cancellation
                    // rather than an error, and the method returns before any process id is
                    // stored. The update field stays set, so this instance cannot be used again.
                    ErrorLog.LogException(ex, "UpdateActivator installing update");
                    update.InstallationError = nFusionUpdater.Common.InstallationError.Canceled;
                    OnActivationCanceled();
                    return;
                }
                RegisterForProcessNotifications();

                // Saved on the Update so that a later AttachToActivationInProgress, possibly on a
                // new instance after a restart, can look the process up again.
                updateToInstall.ActivationProcessId = process.Id;
            } else {
                throw new InvalidOperationException("This UpdateActivator object is already activating an update.");
            }
        }

        /// <summary>
        /// Attaches to an update that is in progress (if the Process is still running)
        /// </summary>
        /// <returns>true if update process is found running in process manager, false otherwise</returns>
        public bool AttachToActivationInProgress(Update updateToInstall, string fileName) {
            bool attached = false;

            if (process == null && update == null) {
                update = updateToInstall;

                // An id of 0 means no process was recorded. The method then returns false and
                // raises no event, but the update is already bound to this instance.
                if (updateToInstall.ActivationProcessId != 0) {
                    try {
                        process = Process.GetProcessById(updateToInstall.ActivationProcessId);
                        attached = true;
                        RegisterForProcessNotifications();
                    } catch (ArgumentException ex) {
                        // GetProcessById throws ArgumentException when no process has that id. An
                        // installer that has already exited is therefore reported as complete
                        // without its exit code being checked.
                        ErrorLog.LogException(ex, "UpdateActivator getting process by Id");
                        OnActivationComplete();
                    }
                }
            } else {
                throw new InvalidOperationException("This UpdateActivator object is already activating an update.");
            }

            return attached;
        }

        /// <summary>
        /// The Exited event only fires when EnableRaisingEvents is true. If enabling it throws
        /// Win32Exception, the failure is swallowed and none of the three events will be raised for
        /// this process.
        /// </summary>
        private void RegisterForProcessNotifications() {
            try {
                process.EnableRaisingEvents = true;
                process.Exited += new EventHandler(process_Exited);
            } catch (Win32Exception) {
                // Did not register for notifications
            }
        }

        /// <summary>
        /// Process raises Exited on a thread-pool thread because no SynchronizingObject is set, so
        /// handlers of the three events run off the UI thread. Only Files[0] decides the outcome.
        /// </summary>
        private void process_Exited(object sender, EventArgs e) {
            // Success codes are tested first, so a code that appears both in SuccessExitCodes and
            // as CancelExitCode counts as success.
            if (update.Files[0].SuccessExitCodes.Contains(process.ExitCode)) {
                update.InstallationError = nFusionUpdater.Common.InstallationError.None;
                OnActivationComplete();
            } else if (process.ExitCode == update.Files[0].CancelExitCode) {
                update.InstallationError = nFusionUpdater.Common.InstallationError.Canceled;
                OnActivationCanceled();
                ErrorLog.LogMessage(String.Format(CultureInfo.InvariantCulture,
                                                  "Installation of {0} canceled.",
                                                  update.Id));
            } else if (process.ExitCode == FileOpeningErrorExitCode) {
                update.InstallationError = nFusionUpdater.Common.InstallationError.FileOpeningError;
                // The error data is where the first file's download is expected: DownloadDirectory
                // joined with the file name taken from that file's URL.
                update.InstallationErrorData = Path.Combine(this.update.DownloadDirectory,
                                                            Path.GetFileName(this.update.Files[0].Url));
                OnActivationError();
                ErrorLog.LogMessage(String.Format(CultureInfo.InvariantCulture,
                                                  "Installation of {0} was not successful.",
                                                  update.Id));
            } else {
                // Any other exit code becomes an ExitCodeError, with the raw code stored as
                // InstallationErrorData.
                update.InstallationError = nFusionUpdater.Common.InstallationError.ExitCodeError;
                update.InstallationErrorData = process.ExitCode;
                OnActivationError();
                ErrorLog.LogMessage(String.Format(CultureInfo.InvariantCulture,
                                                  "Installation of {0} exited with code {1}.",
                                                  update.Id,
                                                  process.ExitCode));
            }
        }
        #endregion

        #region Events
        public event EventHandler<UpdateActivationEventArgs> ActivationComplete;
        /// <summary>
        /// Each On method checks the delegate for null, so raising an event with no subscribers
        /// does nothing. Each passes the bound update object to the handlers.
        /// </summary>
        protected void OnActivationComplete() {
            if (ActivationComplete != null)
                ActivationComplete(this, new UpdateActivationEventArgs(this.update));
        }

        public event EventHandler<UpdateActivationEventArgs> ActivationCanceled;
        protected void OnActivationCanceled() {
            if (ActivationCanceled != null)
                ActivationCanceled(this, new UpdateActivationEventArgs(this.update));
        }

        public event EventHandler<UpdateActivationEventArgs> ActivationError;
        protected void OnActivationError() {
            if (ActivationError != null)
                ActivationError(this, new UpdateActivationEventArgs(this.update));
        }
        #endregion
    }
}
