namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// The kind of graph a fitting screen shows now (ICurrentGraphTypeProvider): the axes' ranges and the
    /// curves shown depend on it.
    /// </summary>
    public enum FittingGraphType
    {
        Graph,
        AdjustGraph,
        SspLevels,
        Comfort,
        VerifyComfort,
        Audiometer,
        FrequencyAlteration,
        Tinnitus,
        TinnitusWizard,
        VerificationReportPage1
    }
}
