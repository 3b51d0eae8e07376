/*
 * Lists the updater's states, from checking through downloading and installing. It also lists the
 * events it reports, including the user's choices for a downloaded update.
 */
namespace Zenrovio.nFusionUpdater.Common
{
    public enum UpdaterState
    {
        Ready,
        CheckingForUpdates, CheckForUpdatesError, UpdatesAvailable,
        DownloadingUpdates, UpdatesDownloaded, UpdatesDownloadedValidationError,
        InstallingUpdates, UpdatesInstalled,
        /// <summary>
        /// Declaration order numbers Ready as 0 through Extracted as 9, so InstallingAtExit = 10
        /// continues the sequence with no gap. Inserting a member above it would make two members
        /// share the value 10.
        /// </summary>
        Extracted,
        // Named by the service manager (Zenrovio.nFusionUpdater.ServiceManager); no service sets them.
        InstallingAtExit = 10
    }
    public enum UpdateEvent
    {
        CheckForUpdates, CheckForNewApplications,
        DownloadStarted, DownloadError,
        DownloadCompleted, DownloadCanceled,
        ActivationStarted, ActivationError,
        ActivationCompleted, ActivationCanceled,
        UpdateDownloadedUserChoiceInstallNow,
        UpdateDownloadedUserChoiceRemindNextTimeInspireCloses,
        UpdateDownloadedUserChoiceRemindTomorrow,
        UpdateDownloadedUserChoiceRemindNextWeek,
        UpdateDownloadedUserChoiceDeleteUpdate,
        UpdateDownloadedUserChoiceReDownloadUpdate
    }
}
