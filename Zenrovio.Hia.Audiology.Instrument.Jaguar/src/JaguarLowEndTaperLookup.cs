using Zenrovio.Hia.Audiology.Instrument.Gorilla;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    public class JaguarLowEndTaperLookup : GorillaLowEndTaperLookup
    {
        /// <summary>
        /// Maps an adjustment name to its taper. Names not listed fall through to the Gorilla
        /// low-end table.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // The SolleNia and plain wind-noise names share the same two-point taper, 0 to
                // 0.125. Change both together if they are meant to match.
                case "WindNoiseGainReduction_SolleNia":
                    return new Taper(new double[] { 0, 0.125 });

                case "WindNoiseGainReduction":
                    return new Taper(new double[] { 0, 0.125 });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
