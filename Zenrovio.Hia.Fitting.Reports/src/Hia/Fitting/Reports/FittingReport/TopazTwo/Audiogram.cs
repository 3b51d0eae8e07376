using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Reports.FittingReport.TopazTwo
{
    /// <summary>
    /// The audiogram table of the Topaz Two layout, which shows the same
    /// audiogramInfo records as the fitting report's audiogram sub-report, without a side colour.
    /// </summary>
    internal class Audiogram : AudiogramSubreport
    {
        internal Audiogram() : base(Side.Undefined)
        {
        }
    }
}
