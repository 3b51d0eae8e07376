/*
 * Overrides tapers for four noise-reduction adjustment names, giving the MNR and BNR variants of
 * each setting a shared two-entry table. Every other name falls through to the Python low-end
 * lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{
    /// <summary>
    /// Taper lookup class for Quokka+ low end instrument.
    /// </summary>
    public class QuokkaPlusLowEndTaperLookup : PythonLowEndTaperLookup
    {
        /// <inheritdoc />
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // The two entries match the first two of the high-end tables, and a new Taper
                    // is built on each call.
                    return new Taper(new double[] { 0, -2 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new double[] { 0, 0.4 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
