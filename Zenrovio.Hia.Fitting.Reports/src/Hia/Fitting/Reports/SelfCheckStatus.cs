namespace Zenrovio.Hia.Fitting.Reports
{
    /// <summary>
    /// Result states of the instrument self check.
    /// </summary>
    public enum SelfCheckStatus
    {
        Unavailable,
        NoBaselineExists,
        BaselineExistsButNoResults,
        Pass,
        Fail,
        Active,
        // Named by the fitting report of the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AutomaticAndManualEnabled,
        AutomaticOnly,
        ManualOnly
    }
}
