namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories
{
    /// <summary>
    /// The positions of a memory's CrosBiCrosMode adjustment: 0 is off (a position above 0 is a
    /// CROS mode, as the CROS stream-stop indicator reads it) and 2 is the BiCROS choice, as the
    /// CROS view reads it.
    /// </summary>
    public enum CrosModes
    {
        Off = 0,
        CrosAtoB = 1,
        BiCrosAtoBoth = 2,
        BiCrosBtoBoth = 3
    }
}
