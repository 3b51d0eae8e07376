/*
 * Result codes for an update check, with None meaning success. The implicit values run from 0 to
 * 7, so the explicit 8 continues the sequence without a gap.
 */
namespace Zenrovio.nFusionUpdater.Common
{
    public enum CheckForUpdatesError
    {
        None,
        Unknown,
        NoUpdatesAvailable,
        NoInternetConnection,
        ProxyCredentialsCanceled,
        NoServerResponse,
        DirectoryNotFound,
        UnauthorizedAccess,
        // Named by the service manager (Zenrovio.nFusionUpdater.ServiceManager); no service reports them.
        CancelledAtLoginScreen = 8,
        MissingTime = 9,
        NotPreapproved = 10,
        NotPreapprovedTestMode = 11,
        EnterpriseFailed = 12
    }
}
