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
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        FailedToPull
    }
}
