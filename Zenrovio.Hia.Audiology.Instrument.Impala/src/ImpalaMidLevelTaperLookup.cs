/*
 * Replaces the DynDirSwitchingThresholds taper with a three-step list and delegates every other
 * adjustment name to the OpalTwo8 lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Opal;

namespace Zenrovio.Hia.Audiology.Instrument.Impala
{
    public class ImpalaMidLevelTaperLookup : OpalTwo8TaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "DynDirSwitchingThresholds":
                    // Positions 0, 1 and 2 map to -43, -46 and -49, the same list as the high-end
                    // and flagship lookups.
                    return new Taper(new double[] { -43, -46, -49 });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
