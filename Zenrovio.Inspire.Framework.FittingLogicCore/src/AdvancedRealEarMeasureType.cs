namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Kind of advanced real-ear measurement.
    /// </summary>
    public enum AdvancedRealEarMeasureType
    {
        REM,
        Verification,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Match
    }
}
