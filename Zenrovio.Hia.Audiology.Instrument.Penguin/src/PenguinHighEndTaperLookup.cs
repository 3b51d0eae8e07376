/*
 * Supplies Penguin values for named adjustments on top of the Narwhal high-end lookup, using
 * three-entry tapers and three-row indexed tapers. Any name not listed is handed to the base
 * class. GetAdjustmentTaper returns the flat per-name values and GetAdjustmentIndexedValueTaper
 * the per-position rows. FillPerformanceStringList builds the three MonauralNoiseReduction display
 * strings once and keeps them in the inherited performanceStringTable for later calls.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    public class PenguinHighEndTaperLookup : NarwhalHighEndTaperLookup
    {
        /// <summary>
        /// Every listed taper has exactly three entries, and each call builds a new Taper. Unlisted
        /// names fall to the Narwhal high-end lookup.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnAboveTk": return new Taper(new double[] { 0, -6, -8 });
                case "MNR_AHL_SlopeAboveTk": return new Taper(new double[] { -0.090, -0.171880, -0.22656 });
                case "MNR_GainTaylorSlope": return new Taper(new double[] { 0.026170, 0.021690, 0.026170 });
                // new double[3] holds three zeros.
                case "LTASSOffsets": return new Taper(new double[3]);
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom": return new Taper(new double[] { 0, 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom": return new Taper(new double[] { 0, -1.5, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom": return new Taper(new double[] { 0, 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom": return new Taper(new double[] { 0, 0.29688, 0.29688 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, -1.5, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, 0.29688, 0.29688 });
                // The four music names fall through to a single case, and each gets a three-entry
                // all-zero taper.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music": return new Taper(new double[3]);
                case "NR_TVCC_MinAttn": return new Taper(new[] { -3.00, -3.00, -3.00 });
                default: return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// The cache is keyed only by name, so after the first call the taper argument is ignored
        /// for that name.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Create TaperStringArray that is the same length as the taper
            string[] taperStringArray = new string[taperForThisAdjustment.Count];

            // The MonauralNoiseReduction case fills indexes 0 to 2 with Low, Medium and High
            // strings. The taper therefore needs at least three entries, and any beyond that stay
            // null. Other names discard the new array and defer to the base class.
            switch (adjustmentName)
            {
                case "MonauralNoiseReduction":
                    {
                        // Fill in PerformanceList for the range of choices
                        taperStringArray[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_LowString);
                        taperStringArray[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_MediumString);
                        taperStringArray[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_HighString);

                        // Map this to the lookup table
                        performanceStringTable.Add(adjustmentName, taperStringArray);

                        // Stored only once, because the ContainsKey check runs first. Every later
                        // call returns this same array.
                        return performanceStringTable[adjustmentName];
                    }
            }

            //Default
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Returns three rows per listed name, one per setting, in step with the three-entry tapers
        /// above. Anything else goes to the base class.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Each row is 24 copies of one value: 1.00, 0.85 and 0.7.
                case "ExpansionRatio": return new IndexedValueTaper(new List<double[]>
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),
                    Enumerable.Repeat(0.85, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                });
                // Rows 0 and 1 are constant. Row 2 steps down by position from 0.300 to 0.150,
                // reaching 0.150 at position 10.
                case "TelecoilExpansionRatio": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),                                                                           // Level: 0, ChannelCountSetting: 6k, 
                    Enumerable.Repeat(0.7, 24).ToArray(),                                                                            // Level: 1, ChannelCountSetting: 6k, 
                    new[] { 0.300, 0.300, 0.275, 0.25, 0.225, 0.200, 0.200, 0.200, 0.200, 0.200, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150 }   // Level: 2, ChannelCountSetting: 6k, 
                });
                // Rows here hold 16 positions. Rows 0 and 2 carry identical values in this case
                // and in the next one.
                case "MNR_SNROffsetdB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-1.32, 16).ToArray(),   // 0. Stationary noise cancellation, static noise canceling
                    Enumerable.Repeat(-2.78, 16).ToArray(),   // 1. Quiet-life noise cancellation, dynamic noise canceling
                    Enumerable.Repeat(-1.32, 16).ToArray(),   // 2. High level noise reduction, dynamic noise canceling
                });
                case "MNR_GainRuleMaxAttendB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-11.99, 16).ToArray(),   // 0. Stationary noise cancellation, static noise canceling
                    Enumerable.Repeat(-10.02, 16).ToArray(),   // 1. Quiet-life noise cancellation, dynamic noise canceling
                    Enumerable.Repeat(-11.99, 16).ToArray(),   // 2. High level noise reduction, dynamic noise canceling
                });
            }

            // Default
            return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        }
    }
}
