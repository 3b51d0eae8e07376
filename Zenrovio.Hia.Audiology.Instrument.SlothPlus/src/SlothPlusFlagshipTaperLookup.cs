/*
 * Taper lookup for SlothPlus flagship instruments; both overrides only forward to the RabbitPlus
 * flagship lookup, so tapers and performance strings come out the same as there.
 */
using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;

namespace Zenrovio.Hia.Audiology.Instrument.SlothPlus
{
    public class SlothPlusFlagshipTaperLookup: RabbitPlusFlagshipTaperLookup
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
