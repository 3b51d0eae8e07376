/*
 * Supplies Urial mid-level taper values for a fixed set of adjustment names and passes every other
 * name to the RaccoonPlus mid-level lookup. Scalar tapers hold two values, and indexed tapers hold
 * two rows of sixteen identical values. The values are the same as in the Urial entry-level and
 * low-end lookups; only the parent class that handles unlisted names differs. Each call returns
 * newly built objects.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    public class UrialMidLevelTaperLookup : RaccoonPlusMidLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Case-sensitive exact match. Null and unlisted names go to the default branch and the
            // parent lookup.
            switch (adjustmentName)
            {
                // Both names share the array {0, -8}, so BNR and MNR cannot diverge without
                // splitting this case.
                case "BNR_AHL_MaxAttnAboveTk":
                case "MNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] { 0, -8 });
                case "BNR_AHL_SlopeAboveTk":
                case "MNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -0.09, -0.22656 });
                // The BNR and MNR slopes differ: 0.044048 and 0.035405 against 0.032557 and
                // 0.026169.
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.044048, 0.035405 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.032557, 0.026169 });
                case "MachineNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.13 });
                case "WindNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.15 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "BNR_SNROffsetdB":
                    // Row 0 is -5.5523 and row 1 is -6.5748, each repeated across all sixteen
                    // positions.
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-5.5523, 16).ToArray(),
                        Enumerable.Repeat(-6.5748, 16).ToArray()
                    });
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-0.076354, 16).ToArray(),
                        Enumerable.Repeat(-1.3071, 16).ToArray()
                    });
                case "BNR_GainRuleMaxAttendB":
                // Both names share rows of -16 and -12.
                case "MNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-16.0, 16).ToArray(),
                        Enumerable.Repeat(-12.0, 16).ToArray()
                    });
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Only forwards to the RaccoonPlus mid-level parent.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
