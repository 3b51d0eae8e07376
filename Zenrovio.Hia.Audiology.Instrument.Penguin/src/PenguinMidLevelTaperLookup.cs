/*
 * Supplies Penguin values on top of the Narwhal mid-level lookup, with two-entry tapers and
 * two-row indexed tapers. Any name not listed is handed to the base class. It matches the low-end
 * lookup except that the first taper uses -6.02 and the Ch0 Custom and telecoil tapers are
 * nonzero. The MonauralNoiseReduction strings are built once and cached in the inherited
 * performanceStringTable.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    public class PenguinMidLevelTaperLookup : NarwhalMidLevelTaperLookup
    {
        /// <summary>
        /// Every listed name returns a new two-entry Taper; anything else falls to the Narwhal
        /// mid-level lookup.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnAboveTk": return new Taper(new double[] { 0, -6.02 });
                case "MNR_AHL_SlopeAboveTk": return new Taper(new double[] { -0.090, -0.171880 });
                case "MNR_GainTaylorSlope": return new Taper(new double[] { 0.021690, 0.021690 });
                case "LTASSOffsets": return new Taper(new double[2]);
                // The Ch0 and Ch1 tapers are identical here for both the Custom and the telecoil
                // names.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom": return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom": return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, 0.29688 });
                // The four music names share one fall-through case and each get two zeros.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music": return new Taper(new double[2]);
                case "NR_TVCC_MinAttn": return new Taper(new[] { -3.0, -3.0 });
                default: return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Once cached, the array is returned regardless of the taper passed, so the first call
        /// decides its length.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Create TaperStringArray that is the same length as the taper
            string[] taperStringArray = new string[taperForThisAdjustment.Count];

            // Only MonauralNoiseReduction is handled. Indexes 0 and 1 take the Low and Mid
            // strings, so the taper needs at least two entries and any extra entries stay null.
            switch (adjustmentName)
            {
                case "MonauralNoiseReduction":
                    {
                        // Fill in PerformanceList for the range of choices
                        taperStringArray[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_LowString);
                        taperStringArray[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_MidString);

                        // Map this to the lookup table
                        performanceStringTable.Add(adjustmentName, taperStringArray);

                        // ContainsKey ran first, so Add never sees a duplicate. The same array is
                        // handed out on every later call.
                        return performanceStringTable[adjustmentName];
                    }
            }

            //Default
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Two rows per listed name, one per setting, in step with the two-entry tapers above.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Rows are 24 copies each of 1.00 and 0.7.
                case "ExpansionRatio": return new IndexedValueTaper(new List<double[]>
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                });
                // Only row 1 varies by position: 0.300 at the start, 0.200 for positions 5–9, and
                // 0.150 from position 10 on.
                case "TelecoilExpansionRatio": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),                                                                           // Level: 0, ChannelCountSetting: 6k, 
                    new[] { 0.300, 0.300, 0.275, 0.25, 0.225, 0.200, 0.200, 0.200, 0.200, 0.200, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150 }   // Level: 1, ChannelCountSetting: 6k, 
                });

                // Both rows hold the same 16 values, and so do both rows of the next case, so the
                // selected setting does not change them.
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
