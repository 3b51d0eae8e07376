/*
 * Taper lookup that gives two groups of adjustment names their own three-point tapers and leaves
 * every other name to HydraHighEndTaperLookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Hydra;

namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
    public class JaguarHighEndTaperLookup : HydraHighEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            Taper taper;

            // Both wind noise names share 0, 0.125, 0.25, which rises in steps of 0.125;
            // DynDirSwitchingThresholds falls in steps of 3, from -46 to -52.
            switch (adjustmentName)
            {
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                {
                    taper = new Taper(new double[] { 0, 0.125, 0.25 });
                    break;
                }

                case "DynDirSwitchingThresholds":
                {
                        taper = new Taper(new double[] { -46, -49, -52 });
                        break;
                }

                default:
                {
                    taper = base.GetAdjustmentTaper(adjustmentName);
                    break;
                }
            }

            return taper;
        }
    }
}
