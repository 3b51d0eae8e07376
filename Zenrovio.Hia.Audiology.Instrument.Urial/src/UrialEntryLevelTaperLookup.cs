/*
 * Supplies Urial entry-level taper values for a fixed set of adjustment names and passes every
 * other name to the RaccoonPlus entry-level lookup. Scalar tapers hold two values, and indexed
 * tapers hold two rows of sixteen identical values. Each call builds new taper objects from
 * literal arrays, so no instance is shared between calls. The values are the same as in the Urial
 * low-end and mid-level lookups.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    public class UrialEntryLevelTaperLookup : RaccoonPlusEntryLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names are matched exactly and case-sensitively. A null or unknown name falls to the
            // default branch, and the parent lookup decides the result.
            switch (adjustmentName)
            {
                // The BNR and MNR names share one case and so always get equal values; for
                // example, both MaxAttnAboveTk names give {0, -8}.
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
                    // Each row is sixteen copies of one constant: here row 0 is -5.5523 in all
                    // sixteen positions and row 1 is -6.5748.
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
                // Both GainRuleMaxAttendB names get the same two rows, -16 and -12, each repeated
                // sixteen times.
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
        /// Only forwards to the parent, so performance strings for these tapers are built exactly
        /// as in the RaccoonPlus entry-level lookup.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
