/*
 * Declares the states, kinds, calibration capabilities, connection statuses and error kinds used
 * by REM operations and tools.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Stopping and Stopped are separate states, so a stop still in progress can be told apart from
    /// a finished one.
    /// </summary>
    public enum RemOperationState
    {
        Ready,
        Executing,
        Stopping,
        Stopped,
        Error,
        Complete
    }

    public enum RemOperationType
    {
        Launch,
        Calibration,
        UnaidedMeasurement,
        AidedMeasurement
    }

    public enum RemToolCalibrationCapability
    {
        NotSupported,
        Verification,
        Calibration
    }

    public enum RemToolConnectionStatus
    {
        Disconnected,
        Unknown,
        Connected
    }

    public enum RemToolErrorType
    {
        General,
        MaxLevelExceeded,
        Critical,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        None
    }
}
