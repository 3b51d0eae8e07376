using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Taper Lookup for Koala Flagship 24 Channel.
    /// </summary>
    public class KoalaFlagshipTaperLookup : TeslaTaperLookup
    {
        /// <summary>
        /// Gets the taper for an adjustment.
        /// </summary>
        /// <param name="adjustmentName">The adjustment name</param>
        /// <returns>The taper for the given adjustment</returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "AHLPerLevel":
                    // Per-level taper values for "AHLPerLevel". The first entry is -1.0 and the
                    // rest are small negative fractions.
                    return new Taper(new List<double> { -1.0, -0.17, -0.22, -0.28, -0.57 });

                case "MachineNoiseGainReduction":
                    // The machine-noise gain-reduction taper starts at 0 and rises in steps:
                    // 0.078, then +0.0936, then +0.078, then +0.078.
                    return new Taper(new List<double> { 0.0, 0.078, 0.1716, 0.2496, 0.3276 });

                default:
                    // Any adjustment name not matched above falls back to the Tesla taper lookup.
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
