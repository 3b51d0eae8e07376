namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// State of the cloud data check.
    /// </summary>
    public enum CloudDataStatus
    {
        NotChecked,
        Ready,
        Unauthorized,
        // Named by the fitting views (123).
        FailedToPull
    }
}
