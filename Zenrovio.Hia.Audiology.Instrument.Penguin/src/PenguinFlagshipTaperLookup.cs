/*
 * Supplies Penguin values for named adjustments on top of the Narwhal flagship lookup, and hands
 * every name it does not list to the base class. GetAdjustmentTaper returns a flat five-entry
 * Taper per name. GetAdjustmentIndexedValueTaper returns five rows of per-position values for
 * names that vary by position. FillPerformanceStringList builds the display strings for the
 * MonauralNoiseReduction choices. Those strings are stored in the inherited performanceStringTable
 * on first request and reused afterwards, so the lookup carries state between calls.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.Narwhal;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using InspireStringEnums;   

namespace Zenrovio.Hia.Audiology.Instrument.Penguin
{
    public class PenguinFlagshipTaperLookup : NarwhalFlagshipTaperLookup
    {
        /// <summary>
        /// Each listed name returns a new five-entry Taper on every call. Removing a case does not
        /// make the lookup fail; the name then gets the inherited Narwhal value from the default
        /// branch.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnAboveTk": return new Taper(new double[] { 0, -6.02, -8, -10.02, -19.99 });
                case "MNR_AHL_SlopeAboveTk": return new Taper(new double[] { -0.090, -0.171880, -0.226560, -0.28906, -0.57031 });
                case "MNR_GainTaylorSlope": return new Taper(new double[] { 0.029730, 0.021690, 0.026170, 0.029730, 0.039130 });
                // new double[5] holds five zeros, so this taper is 0 at every entry.
                case "LTASSOffsets": return new Taper(new double[5]);
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom": return new Taper(new double[] { 0, 0, -1.5, -1.5, -3 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom": return new Taper(new double[] { 0, -1.5, -1.5, -3, -6 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom": return new Taper(new double[] { 0, 0, 0.29688, 0.29688, 0.60156 });
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom": return new Taper(new double[] { 0, 0.29688, 0.29688, 0.60156, 1.20 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, 0, -1.5, -1.5, -3 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, -1.5, -1.5, -3, -3 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil": return new Taper(new double[] { 0, 0, 0.29688, 0.29688, 0.60156 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil": return new Taper(new double[] { 0, 0.29688, 0.29688, 0.60156, 0.60156 });
                // These four names fall through to one case, and each gets its own five-entry
                // all-zero taper.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music": return new Taper(new double[5]);
                case "NR_TVCC_MinAttn": return new Taper(new[] { -3.00, -3.00, -3.00, -3.00, -3.00 });
                default: return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// A cached array is returned as is, without looking at the taper passed in. A later call
        /// with a different taper still gets the array sized by the first call.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Create TaperStringArray that is the same length as the taper
            string[] taperStringArray = new string[taperForThisAdjustment.Count];

            // The MonauralNoiseReduction case writes indexes 0 to 4, so the taper needs at least
            // five entries or IndexOutOfRangeException is thrown; any entries past index 4 stay
            // null. For every other name the new array is discarded and the base class answers.
            switch (adjustmentName)
            {
                case "MonauralNoiseReduction":
                    {
                        // Fill in PerformanceList for the range of choices
                        taperStringArray[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_LowString);
                        taperStringArray[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_MediumString);
                        taperStringArray[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_HighString);
                        taperStringArray[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_HighModString);
                        taperStringArray[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Text_MonauralNoiseReduction_HighMaxString);

                        // Map this to the lookup table
                        performanceStringTable.Add(adjustmentName, taperStringArray);

                        // Add is reached only after ContainsKey returned false, so the name is
                        // never added twice. Later calls get this same array instance back.
                        return performanceStringTable[adjustmentName];
                    }
            }

            //Default
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }

        /// <summary>
        /// Each row is one selectable setting, in the order of the inline labels, and the row count
        /// (five) matches the five-entry tapers above. Names not listed go to the Narwhal flagship
        /// lookup.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Enumerable.Repeat(0.85, 24) gives 24 copies of 0.85, so every ExpansionRatio row
                // holds one value across all 24 positions.
                case "ExpansionRatio": return new IndexedValueTaper(new List<double[]>
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),    // Off
                    Enumerable.Repeat(0.85, 24).ToArray(),    // Low
                    Enumerable.Repeat(0.7, 24).ToArray(),     // Med
                    Enumerable.Repeat(0.6, 24).ToArray(),     // High
                    Enumerable.Repeat(0.4, 24).ToArray(),     // Max
                });
                // The first four rows are constant. Only the last row varies by position: 0.300 at
                // positions 0–1, then 0.275, 0.25 and 0.225, then 0.200 at positions 5–9, and
                // 0.150 from position 10 to 23.
                case "TelecoilExpansionRatio": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(1.00, 24).ToArray(),                                                                        // Off
                    Enumerable.Repeat(0.7, 24).ToArray(),                                                                         // Low
                    Enumerable.Repeat(0.4, 24).ToArray(),                                                                         // Med
                    Enumerable.Repeat(0.3, 24).ToArray(),                                                                         // High
                    new[] { 0.300, 0.300, 0.275, 0.25, 0.225, 0.200, 0.200, 0.200, 0.200, 0.200, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150, 0.150 }    // Max
                });

                // These rows have 16 positions, not 24, so row length depends on the adjustment.
                // Rows 0 and 3 hold the same value here, as they also do in the next case.
                case "MNR_SNROffsetdB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-0.47, 16).ToArray(), // 0. Disabled
                    Enumerable.Repeat(-2.78, 16).ToArray(), // 1. Low
                    Enumerable.Repeat(-1.32, 16).ToArray(), // 2. Med
                    Enumerable.Repeat(-0.47, 16).ToArray(),
                    Enumerable.Repeat(+1.03, 16).ToArray(),
                });

                case "MNR_GainRuleMaxAttendB": return new IndexedValueTaper(new[]
                {
                    Enumerable.Repeat(-14.02, 16).ToArray(), // 0. Disabled
                    Enumerable.Repeat(-10.02, 16).ToArray(), // 1. Low
                    Enumerable.Repeat(-11.99, 16).ToArray(), // 2. Med
                    Enumerable.Repeat(-14.02, 16).ToArray(),
                    Enumerable.Repeat(-23.99, 16).ToArray(),
                });
            }

            // Default
            return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        }
    }
}
