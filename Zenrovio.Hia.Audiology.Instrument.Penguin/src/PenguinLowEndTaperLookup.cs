/*
 * Supplies Penguin values on top of the Narwhal low-end lookup, with two-entry tapers and two-row
 * indexed tapers. Any name not listed is handed to the base class. FillPerformanceStringList
 * caches the two MonauralNoiseReduction strings in the inherited performanceStringTable on first
 * use and returns that same array afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    public class PenguinLowEndTaperLookup : NarwhalLowEndTaperLookup
    {
        /// <summary>
        /// Each listed name yields a new two-entry Taper; unlisted names go to the Narwhal low-end
        /// lookup.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnAboveTk": return new Taper(new double[] { 0, -6 });
                case "MNR_AHL_SlopeAboveTk": return new Taper(new double[] { -0.090, -0.171880 });
                case "MNR_GainTaylorSlope": return new Taper(new double[] { 0.021690, 0.021690 });
                case "LTASSOffsets": return new Taper(new double[2]);
                // new double[2] is two zeros. Here every Ch0 taper, Custom and telecoil alike, is
                // all zero, while the matching Ch1 tapers step to a nonzero second entry.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom": return new Taper(new double[2]);
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom": return new Taper(new double[2]);
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom": return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil": return new Taper(new double[2]);
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil": return new Taper(new double[2]);
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, 0.29688 });
                // Fall-through gives all four music names a two-entry all-zero taper.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music": return new Taper(new double[2]);
                case "NR_TVCC_MinAttn": return new Taper(new[] { -3.00, -3.00 });
                default: return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// A cached array is returned without checking the taper argument, so its length is fixed
        /// by the first call for that name.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Create TaperStringArray that is the same length as the taper
            string[] taperStringArray = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                // Fills indexes 0 and 1, using the Mid string for the second choice. A taper
                // shorter than two entries would throw IndexOutOfRangeException, and longer ones
                // leave trailing nulls. Other names defer to the base class.
                case "MonauralNoiseReduction":
                    {
                        // Fill in PerformanceList for the range of choices
                        taperStringArray[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_LowString);
                        taperStringArray[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_MidString);

                        // Map this to the lookup table
                        performanceStringTable.Add(adjustmentName, taperStringArray);

                        // Added once, guarded by the ContainsKey check above. This instance is
                        // what later calls return.
                        return performanceStringTable[adjustmentName];
                    }
            }

            //Default
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Two rows per listed name, matching the two-entry tapers; unlisted names go to the base
        /// class.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "ExpansionRatio": return new IndexedValueTaper(new List<double[]>
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                });
                // Row 0 is constant at 1.00. Row 1 drops from 0.300 to 0.150 across positions 0–10
                // and stays at 0.150 to position 23.
                case "TelecoilExpansionRatio": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),                                                                           // Level: 0, ChannelCountSetting: 6k, 
                    new[] { 0.300, 0.300, 0.275, 0.25, 0.225, 0.200, 0.200, 0.200, 0.200, 0.200, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150 }   // Level: 1, ChannelCountSetting: 6k, 
                });

                // Both rows are identical, so switching between the two settings leaves these 16
                // values unchanged; the next case has the same shape.
                case "MNR_SNROffsetdB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-2.78, 16).ToArray(),   // 0. Stationary noise cancellation, static noise canceling
                    Enumerable.Repeat(-2.78, 16).ToArray(),   // 1. Quiet-life noise cancellation, dynamic noise canceling
                });
                case "MNR_GainRuleMaxAttendB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-10.02, 16).ToArray(),   // 0. Stationary noise cancellation, static noise canceling
                    Enumerable.Repeat(-10.02, 16).ToArray(),   // 1. Quiet-life noise cancellation, dynamic noise canceling
                });
            }

            // Default
            return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        }
    }
}
