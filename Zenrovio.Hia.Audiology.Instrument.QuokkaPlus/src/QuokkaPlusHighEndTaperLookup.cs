/*
 * Overrides tapers for four noise-reduction adjustment names, mapping the MNR and BNR variants of
 * each setting to the same three-entry table and passing every other name to the Python high-end
 * lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Python;

namespace Zenrovio.Hia.Audiology.Instrument.QuokkaPlus
{    
    /// <summary>
    /// Taper lookup class for Quokka+ high end instrument.
    /// </summary>
    public class QuokkaPlusHighEndTaperLookup : PythonHighEndTaperLookup
    {
        /// <inheritdoc />
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // Values step evenly, by -2 here and by 0.4 below, and a new Taper is built on
                    // each call.
                    return new Taper(new double[] { 0, -2, -4 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new double[] { 0, 0.4, 0.8 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
