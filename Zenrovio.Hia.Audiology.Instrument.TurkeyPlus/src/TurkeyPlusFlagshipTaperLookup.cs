/*
 * Derives the flagship taper lookup from the SlothPlus one. Both overrides pass their arguments
 * straight to the base class, so their results match the base class exactly.
 */
using Zenrovio.Hia.Audiology.Instrument.SlothPlus;

namespace Zenrovio.Hia.Audiology.Instrument.TurkeyPlus
{
    public class TurkeyPlusFlagshipTaperLookup : SlothPlusFlagshipTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            return base.GetAdjustmentTaper(adjustmentName);
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
