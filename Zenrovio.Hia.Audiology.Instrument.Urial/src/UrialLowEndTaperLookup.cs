/*
 * Supplies Urial low-end taper values for a fixed set of adjustment names and passes every other
 * name to the RaccoonPlus low-end lookup. Scalar tapers hold two values, and indexed tapers hold
 * two rows of sixteen identical values. Each call constructs new objects from literal arrays, and
 * the values are the same as in the Urial entry-level and mid-level lookups.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    public class UrialLowEndTaperLookup : RaccoonPlusLowEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names are compared exactly. A null or unknown name takes the default branch, so the
            // parent's result is returned.
            switch (adjustmentName)
            {
                // BNR and MNR names share each combined case, so both always get equal tapers.
                case "BNR_AHL_MaxAttnAboveTk":
                case "MNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] { 0, -8 });
                case "BNR_AHL_SlopeAboveTk":
                case "MNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -0.09, -0.22656 });
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.044048, 0.035405 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.032557, 0.026169 });
                // Machine-noise and wind-noise gain reduction both start at 0 and end at 0.13 and
                // 0.15.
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
                    // Each of the two rows is sixteen copies of one value, -5.5523 and then
                    // -6.5748.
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
                // Both names get rows of -16 and -12, each repeated sixteen times.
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
        /// Only delegates to the RaccoonPlus low-end parent with the same arguments.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
