/*
 * Stages of the updater's check, download and install cycle, starting at Ready.
 */
namespace Zenrovio.Updater2.Common
{
	public enum UpdaterState
	{
		Ready = 0,
		CheckingForUpdates,
		CheckForUpdatesError,
		UpdatesAvailable,
		DownloadingUpdates,
		UpdatesDownloaded,
		InstallingUpdates,
		UpdatesInstalled
	}
}
