/*
 * Result codes for downloading an update file, covering file-system, web, validation and
 * file-format failures. The implicit values run from 0 to 11 (Generic), so the explicit 12
 * continues without a gap.
 */
namespace Zenrovio.nFusionUpdater.Common
{
    public enum DownloadError
    {
        None,
        ReadOnlyError,
        UnauthorizedAccessError,
        InvalidDirectoryNameError,
        DirectoryNotFound,
        PathTooLongError,
        WebException,
        InvalidOperationException,
        ValidationError,
        FileInUse,
        BadUpdateFile,
        Generic,
        // Named by the service manager (Zenrovio.nFusionUpdater.ServiceManager); no service reports them.
        InaccessibleBackupDirectory = 12,
        InvalidDownloadUriString = 13,
        RetryWithSpaceCheck = 14,
        InvalidForWebsiteFileName = 15
    }
}
