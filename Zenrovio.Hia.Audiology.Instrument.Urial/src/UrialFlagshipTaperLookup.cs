/*
 * Supplies Urial flagship taper values for a fixed set of adjustment names and passes every other
 * name to the TurtlePlus flagship lookup. Scalar tapers carry five values, and indexed tapers
 * carry five rows of sixteen identical values. The first three entries of each array match the
 * Urial high-end lookup, and the first two match the entry-, low- and mid-level lookups. Editing a
 * shared entry here leaves those tiers unchanged unless they are edited too.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.TurtlePlus;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    public class UrialFlagshipTaperLookup : TurtlePlusFlagshipTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // A null or unrecognized name reaches the default branch, and the TurtlePlus parent
            // decides the result.
            switch (adjustmentName)
            {
                // Both names share this case, so BNR and MNR always get the same five values,
                // running from 0 down to -22.
                case "BNR_AHL_MaxAttnAboveTk":
                case "MNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] { 0, -8, -10.02, -12, -22 });
                case "BNR_AHL_SlopeAboveTk":
                case "MNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -0.09, -0.22656, -0.28906, -0.34286, -0.88 });
                // Index 0 and index 3 hold the same value, 0.044048, and the MNR row below repeats
                // the pattern with 0.032557. Both sequences dip at index 1 and rise above their
                // start only at index 4.
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.044048, 0.035405, 0.040222, 0.044048, 0.054151 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.032557, 0.026169, 0.029729, 0.032557, 0.040025 });
                case "MachineNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.13, 0.2, 0.29, 0.37 });
                case "WindNoiseGainReduction_Evolv2":
                    return new Taper(new double[] { 0, 0.15, 0.29, 0.4, 0.54 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Uses the same exact name matching and parent fallback as GetAdjustmentTaper. Each
        /// indexed taper is built from one row per entry, and each row is a constant repeated
        /// sixteen times.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "BNR_SNROffsetdB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-5.5523, 16).ToArray(),
                        Enumerable.Repeat(-6.5748, 16).ToArray(),
                        Enumerable.Repeat(-5.9507, 16).ToArray(),
                        Enumerable.Repeat(-5.5523, 16).ToArray(),
                        Enumerable.Repeat(-4.7707, 16).ToArray()
                    });
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-0.076354, 16).ToArray(),
                        Enumerable.Repeat(-1.3071, 16).ToArray(),
                        Enumerable.Repeat(-0.46274, 16).ToArray(),
                        Enumerable.Repeat(-0.076354, 16).ToArray(),
                        Enumerable.Repeat(1.1338, 16).ToArray()
                    });
                case "BNR_GainRuleMaxAttendB":
                // The BNR and MNR names share this case, so both get rows -16, -12, -14, -16 and
                // -26.
                case "MNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new[]
                    {
                        Enumerable.Repeat(-16.0, 16).ToArray(),
                        Enumerable.Repeat(-12.0, 16).ToArray(),
                        Enumerable.Repeat(-14.0, 16).ToArray(),
                        Enumerable.Repeat(-16.0, 16).ToArray(),
                        Enumerable.Repeat(-26.0, 16).ToArray()
                    });
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Only forwards to the TurtlePlus parent with the arguments unchanged.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
