/*
 * Replaces the inherited tapers for four adjustment names, where each MNR name shares its taper
 * with the matching BNR name. Every other name falls through to PigHighEndTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <inheritdoc />
    public class QueenHighEndTaperLookup : PigHighEndTaperLookup
    {
        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // There are three entries, falling by 2.0 at each entry.
                    return new Taper(
                        new[] { 0.0, -2.0, -4.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    // The slope taper rises by 0.4 at each entry, so it matches the attenuation
                    // taper above position for position.
                    return new Taper(
                        new[] { 0.0, 0.4, 0.8});
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
