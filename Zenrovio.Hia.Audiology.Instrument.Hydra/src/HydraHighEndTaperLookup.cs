using Zenrovio.Hia.Audiology.Instrument.Gorilla;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra
{
    /// <summary>
    /// Implements the taper lookup hydra.
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.Gorilla.GorillaHighEndTaperLookup" />
    public class HydraHighEndTaperLookup : GorillaHighEndTaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns>The <see cref="Taper"/></returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Any name not matched here falls through to the Gorilla high-end table, so only these
            // three entries differ.
            switch (adjustmentName)
            {
                case "DynDirSwitchingThresholds":
                    // Values run from 2 down to -6, in descending order, unlike the two wind-noise
                    // tables.
                    return new Taper(new[] { 2.0, -2.0, -6.0 });
                case "EnvDetDirWindNoiseHighThreshold":
                    // The high wind-noise table is the low table shifted up by 2, with matching
                    // entries such as 0 against -2.
                    return new Taper(new[] { -4.0, 0.0, 4.0 });
                case "EnvDetDirWindNoiseLowThreshold":
                    return new Taper(new[] { -6.0, -2.0, 2.0 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
