/*
 * Replaces the inherited tapers for four adjustment names, where each MNR name shares its taper
 * with the matching BNR name. Every other name falls through to PigFlagshipTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <inheritdoc />
    public class QueenFlagshipTaperLookup : PigFlagshipTaperLookup
    {
        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // There are five entries, and the third and fourth are both -4.0, so those two
                    // positions give the same value.
                    return new Taper(
                        new[] { 0.0, -2.0, -4.0, -4.0, -6.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    // The slope taper has the same shape, since each entry is -0.2 times the
                    // matching entry above, e.g. -4.0 gives 0.8.
                    return new Taper(
                        new[] { 0.0, 0.4, 0.8, 0.8, 1.2 });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
