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
        FileOpeningError
    }
}
