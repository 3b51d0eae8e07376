namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// The kind of graph a fitting screen shows now (ICurrentGraphTypeProvider): the axes' ranges and the
    /// curves shown depend on it.
    /// </summary>
    public enum FittingGraphType
    {
        Graph,
        SspLevels,
        VerifyComfort,
        Audiometer,
        FrequencyAlteration,
        Tinnitus,
        TinnitusWizard,
        VerificationReportPage1,
        // The frequency-translation adjust graph and the comfort graph, as Zenrovio.Inspire.FittingViews.WPF's curves read them; Zenrovio.Inspire.Main's main graph
        // shows them as FrequencyAlteration and VerifyComfort.
        AdjustGraph = FrequencyAlteration,
        Comfort = VerifyComfort
    }
}
