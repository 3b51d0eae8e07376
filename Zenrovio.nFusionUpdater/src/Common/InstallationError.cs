namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Why an install failed; None means it succeeded.
    /// </summary>
    public enum InstallationError
    {
        None,
        Canceled,
        ExitCodeError,
        FileOpeningError,
        // Named by the service manager (Zenrovio.nFusionUpdater.ServiceManager); no service reports them.
        InvalidManifest = 4,
        MissingManifest = 5
    }
}
