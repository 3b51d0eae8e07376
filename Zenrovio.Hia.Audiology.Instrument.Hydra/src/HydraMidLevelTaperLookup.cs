using Zenrovio.Hia.Audiology.Instrument.Gorilla;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    /// <summary>
    /// Class for the Hydra mid level taper lookup.
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Gorilla.GorillaMidLevelTaperLookup" />
    public class HydraMidLevelTaperLookup : GorillaMidLevelTaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns>The <see cref="Taper"/> object.</returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Any name not matched here falls through to the Gorilla mid-level table, so only
            // these three entries differ.
            switch (adjustmentName)
            {
                case "DynDirSwitchingThresholds":
                    // Same values as the high-end table, so a change here probably belongs in both
                    // tables.
                    return new Taper(new[] { 2.0, -2.0, -6.0 });
                case "EnvDetDirWindNoiseHighThreshold":
                    return new Taper(new[] { -4.0, 0.0, 4.0 });
                case "EnvDetDirWindNoiseLowThreshold":
                    return new Taper(new[] { -6.0, -2.0, 2.0 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
