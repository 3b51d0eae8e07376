/*
 * Replaces the inherited tapers for four adjustment names, where each MNR name shares its taper
 * with the matching BNR name. Every other name falls through to PigLowEndTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Pig;

namespace Zenrovio.Hia.Audiology.Instrument.Queen
{
    /// <inheritdoc />
    public class QueenLowEndTaperLookup : PigLowEndTaperLookup
    {
        /// <inheritdoc/>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    // There are two entries, with the same values as the entry-level lookup.
                    return new Taper(
                        new[] { 0.0, -2.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    // The slope taper is -0.2 times the attenuation taper above, entry for entry.
                    return new Taper(
                        new[] { 0.0, 0.4});
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }
    }
}
