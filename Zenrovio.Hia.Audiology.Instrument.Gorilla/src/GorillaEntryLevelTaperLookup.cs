/*
 * Returns a three-step taper of -3, 1 and 5 for the exact name "DynDirSwitchingThresholds" and
 * passes every other name to the OpalTwo4 lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Opal;

namespace Zenrovio.Hia.Audiology.Instrument.Gorilla
{
    public class GorillaEntryLevelTaperLookup : OpalTwo4TaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            if (adjustmentName == "DynDirSwitchingThresholds")
                return new Taper(new double[] { -3, 1, 5 });

            return base.GetAdjustmentTaper(adjustmentName);
        }   

    }
}
