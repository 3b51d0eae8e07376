/*
 * Replaces the inherited tapers for four adjustment names, where each MNR name shares its taper
 * with the matching BNR name. Every other name falls through to PigEntryLevelTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <inheritdoc />
    public class QueenEntryLevelTaperLookup : PigEntryLevelTaperLookup
    {
        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Matching is exact, case-sensitive string equality. A null name matches no case and
            // reaches the base call.
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(
                        new[] { 0.0, -2.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(
                        new[] { 0.0, 0.4 });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
