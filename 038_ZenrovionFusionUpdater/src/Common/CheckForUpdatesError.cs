namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Why a check for updates ended; None means it succeeded.
    /// </summary>
    public enum CheckForUpdatesError
    {
        None,
        Unknown,
        NoUpdatesAvailable,
        NoInternetConnection,
        ProxyCredentialsCanceled,
        NoServerResponse,
        DirectoryNotFound,
        UnauthorizedAccess
    }
}
