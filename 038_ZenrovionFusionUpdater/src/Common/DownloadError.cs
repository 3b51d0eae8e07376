namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Why a download failed; None means it did not fail.
    /// </summary>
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
        Generic
    }
}
