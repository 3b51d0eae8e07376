/*
 * Supplies Urial high-end taper values for a fixed set of adjustment names and passes every other
 * name to the RaccoonPlus high-end lookup. Scalar tapers hold three values, and indexed tapers
 * hold three rows of sixteen identical values. The first two entries equal those of the entry-,
 * low- and mid-level lookups, and all three equal the first three of the flagship lookup. Each
 * call builds new objects.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    public class UrialHighEndTaperLookup : RaccoonPlusHighEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Matching is exact and case-sensitive. A null or unlisted name goes to the default
            // branch and the parent lookup.
            switch (adjustmentName)
            {
                // Both names share this case, so BNR and MNR get the identical array {0, -8,
                // -10.02}.
                case "BNR_AHL_MaxAttnAboveTk":
                case "MNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] { 0, -8, -10.02 });
                case "BNR_AHL_SlopeAboveTk":
                case "MNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -0.09, -0.22656, -0.28906 });
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.044048, 0.035405, 0.040222 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.032557, 0.026169, 0.029729 });
                // The gain-reduction tapers start at 0 and rise, for example 0, 0.13 and 0.2 for
                // machine noise.
                case "MachineNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.13, 0.2 });
                case "WindNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.15, 0.29 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "BNR_SNROffsetdB":
                    // Row i is the constant at position i repeated sixteen times; row 2 here is
                    // -5.9507 everywhere.
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-5.5523, 16).ToArray(),
                        Enumerable.Repeat(-6.5748, 16).ToArray(),
                        Enumerable.Repeat(-5.9507, 16).ToArray()
                    });
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-0.076354, 16).ToArray(),
                        Enumerable.Repeat(-1.3071, 16).ToArray(),
                        Enumerable.Repeat(-0.46274, 16).ToArray()
                    });
                case "BNR_GainRuleMaxAttendB":
                // Both names share three rows of -16, -12 and -14.
                case "MNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-16.0, 16).ToArray(),
                        Enumerable.Repeat(-12.0, 16).ToArray(),
                        Enumerable.Repeat(-14.0, 16).ToArray()
                    });
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Only forwards to the parent, so performance strings match the RaccoonPlus high-end
        /// lookup.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
