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
        // Named by the service manager of another version (097); reported by no service here.
        InvalidManifest = 4,
        MissingManifest = 5
    }
}
