/*
 * Replaces the inherited tapers for four adjustment names, where each MNR name shares its taper
 * with the matching BNR name. Every other name falls through to PigMidLevelTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <inheritdoc />
    public class QueenMidLevelTaperLookup : PigMidLevelTaperLookup
    {
        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // There are two entries, but the second reaches -4.0, which is twice the
                    // low-end value of -2.0.
                    return new Taper(
                        new[] { 0.0, -4.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    // The slope taper's second entry is 0.8, again twice the low-end value of 0.4.
                    return new Taper(
                        new[] { 0.0, 0.8 });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
