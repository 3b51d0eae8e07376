/*
 * Replaces two adjustment tapers with three-step lists for flagship instruments and delegates
 * every other name to the OpalTwo16 lookup.
 */
using Zenrovio.Hia.Audiology.Instrument.Opal;

namespace Zenrovio.Hia.Audiology.Instrument.Impala
{
    public class ImpalaFlagshipTaperLookup: OpalTwo16TaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names match exactly and case-sensitively; any other spelling falls to the base
            // lookup.
            switch (adjustmentName)
            {
                case "DynDirSwitchingThresholds":
                    return new Taper(new double[] { -43, -46, -49 });

                case "DynDirTransitionStep":
                    return new Taper(new double[] { 10, 5, 2 });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
