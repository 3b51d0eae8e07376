/*
 * Supplies per-adjustment step tables (tapers) and their display labels for this instrument
 * family, handing any adjustment name not matched here to the inherited lookup. GetAdjustmentTaper
 * gives one value per step, and GetAdjustmentIndexedValueTaper gives one row per step with one
 * value per index inside that row. The two FillPerformanceStringList overloads build a label for
 * each step, sizing the array from the taper's Count. Some label arrays are stored in the
 * inherited performanceStringTable, so later requests for the same name return that same array
 * instance instead of building a new one.
 */
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using static Zenrovio.Hia.Audiology.AudiologyTranslator;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    /// <summary>
    /// Adds no fields of its own; every member is an override that falls through to the base class
    /// on unmatched names.
    /// </summary>
    public class PigFlagshipTaperLookup : NightHawkFlagshipTaperLookup
    {
        /// <summary>
        /// Matching is exact and case-sensitive, and a null name reaches the default branch. Names
        /// listed together share one table, and each call allocates a new Taper.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                // Two steps acting as an on/off switch; most other tables here have five steps.
                case "BNREnabled":
                    return new Taper(new double[] { 0, 1 });
                case "MNR_AHL_MaxAttnAboveTk":
                case "BNR_AHL_MaxAttnAboveTk":
                    // Step 0 applies no attenuation, and each later step attenuates further, down
                    // to -19.99 at step 4.
                    return new Taper(new double[] { 0, -6.02, -8.00, -10.02, -19.99 });
                case "MNR_AHL_SlopeAboveTk":
                case "BNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] { -0.09, -0.17188, -0.22656, -0.28906, -0.57031 });

                // In both Taylor slope tables, step 3 repeats the step 0 value, so the steps do
                // not change monotonically.
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.02973, 0.02169, 0.02617, 0.02973, 0.03913 });
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] { 0.04022, 0.02934, 0.03540, 0.04022, 0.05294 });

                // All five steps are zero, so this setting has the same value whatever step is
                // chosen.
                case "LTASSOffsets":
                    return new Taper(new double[] { 0, 0, 0, 0, 0});

                // At every nonzero step the Ch1 tables below are larger in magnitude than these
                // Ch0 tables, for example -6.02 against -3.01 at step 2.
                case "MNR_AHL_MaxAttnBelowTk_Ch0":
                case "BNR_AHL_MaxAttnBelowTk_Ch0":
                    return new Taper(new double[] { 0, -1.50, -3.01, -6.02, -8.00 });

                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(new double[] { 0, -3.01, -6.02, -10.02, -14.02 });

                case "MNR_AHL_SlopeBelowTk_Ch0":
                case "BNR_AHL_SlopeBelowTk_Ch0":
                    return new Taper(new double[] { 0, 0.29688, 0.60156, 1.20313, 1.60156 });

                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new double[] { 0, 0.60156, 1.20313, 2.00000, 2.79688 });

                // The telecoil tables are milder than the plain Ch0 and Ch1 tables and repeat
                // values across neighbouring steps.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0, -1.50, -1.50, -3.00 });

                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, -1.50, -1.50, -3.00, -3.00 });

                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0, 0.29688, 0.29688, 0.60156 });

                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, 0.29688, 0.29688, 0.60156, 0.60156 });

                // All eight music variants share an all-zero table, so no below-threshold
                // attenuation or slope is applied at any step.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "BNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music":
                case "BNR_AHL_SlopeBelowTk_Ch1_music":
                    return new Taper(new double[] { 0, 0, 0, 0, 0 });
                // Constant -3 across all five steps.
                case "NR_TVCC_MinAttn":
                    return new Taper(new double[] { -3, -3, -3, -3, -3 });

                // Seven entries rather than five; the values are returned as listed.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday":
                    return new Taper(new double[] { 0, 0, 64, 60, 61, 62, 5 });

                // Three steps: 0, 50 and 100.
                case "AccessoryStreamingMicrophoneAttenuation":
                    return new Taper(new double[] { 0, 50, 100 });

                // In the four TNR tables, step 0 disables the feature and zeroes its limits. Every
                // later step enables it, and only the high limit grows from step to step (6 up to
                // 15).
                case "TNREnable":
                    return new Taper(new double[] { 0, 1, 1, 1, 1 });
                case "TNRFdmalLimitHigh":
                    return new Taper(new double[] { 0, 6, 9, 12, 15 });
                case "TNRFdmalLimitLow":
                    return new Taper(new double[] { 0, 5, 5, 5, 5 });
                case "TNRAttenMax":
                    return new Taper(new double[] { 0, 15, 15, 15, 15 });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// For the six indicator-frequency names, slot 0 gets a zero-tone label and the caller's
        /// list is copied right-aligned into the last list.Length slots. For example, with Count 5
        /// and a list of 4, i runs from 1 to 4 and list[0..3] fill result[1..4]. A list as long as
        /// Count overwrites the slot 0 label, and slots between 1 and the copy start stay null. The
        /// list must not be longer than Count.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            var result = new string[taperForThisAdjustment.Count];
            if (adjustmentName == "Memory1IndicatorFrequency_Telephone" || adjustmentName == "Memory2IndicatorFrequency_Telephone" || adjustmentName == "Memory3IndicatorFrequency_Telephone" || adjustmentName == "Memory4IndicatorFrequency_Telephone" || adjustmentName == "Memory5IndicatorFrequency" || adjustmentName == "Memory6IndicatorFrequency")
            {
                result[0] = string.Format(CultureInfo.CurrentCulture, GetString(InspireStringEnums.AudiologyStringKeys.IndicatorFrequency0Tone));

                var index = 0;
                for (int i = taperForThisAdjustment.Count - list.Length; i < taperForThisAdjustment.Count; i++)
                {
                    result[i] = list[index];
                    index += 1;
                }
                return result;
            }

            // Any other name is filled by the base class from the same list.
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }

        /// <summary>
        /// Checks the cache first, so a cached array is returned without regard to the taper passed
        /// in on that call.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            var performanceString = new string[taperForThisAdjustment.Count];
            // Each case writes fixed indices, so the taper's Count must be at least the number of
            // labels the case writes, for example 7 for the remote control names.
            switch (adjustmentName)
            {
                // These seven labels are not cached; a new array is built on every call.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirFaraday":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniFaraday":
                    performanceString[0] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeatureOff);
                    performanceString[1] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature1);
                    performanceString[2] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature2);
                    performanceString[3] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature3);
                    // The label keys go from Feature3 to Feature5 and then to Feature8, so a
                    // label's position does not match the number in its key.
                    performanceString[4] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature5);
                    performanceString[5] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature6);
                    performanceString[6] = GetString(InspireStringEnums.AudiologyStringKeys.RemoteControlSpecialFeature8);
                    return performanceString;
                // Not cached; the three labels line up with the three steps 0, 50 and 100 in
                // GetAdjustmentTaper.
                case "AccessoryStreamingMicrophoneAttenuation":
                    performanceString[0] = GetString(InspireStringEnums.AudiologyStringKeys.AccessoryStreamingMicrophoneAttenuation0);
                    performanceString[1] = GetString(InspireStringEnums.AudiologyStringKeys.AccessoryStreamingMicrophoneAttenuation1);
                    performanceString[2] = GetString(InspireStringEnums.AudiologyStringKeys.AccessoryStreamingMicrophoneAttenuation100);
                    return performanceString;
                case "MonauralNoiseReduction":
                case "TransientNoiseReduction":
                    performanceString[0] = GetString(InspireStringEnums.AudiologyStringKeys.NoiseReductionOff);
                    performanceString[1] = GetString(InspireStringEnums.AudiologyStringKeys.Mild);
                    performanceString[2] = GetString(InspireStringEnums.AudiologyStringKeys.Moderate);
                    performanceString[3] = GetString(InspireStringEnums.AudiologyStringKeys.Strong);
                    performanceString[4] = GetString(InspireStringEnums.AudiologyStringKeys.MoreAggressive);
                    // The ContainsKey check above keeps Add from meeting a key that is already in
                    // the table on this path.
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                // Two labels, off and on, also cached after the first build.
                case "BinauralNoiseReductionEnabled":
                    performanceString[0] = GetString(InspireStringEnums.AudiologyStringKeys.NoiseReductionOff);
                    performanceString[1] = GetString(InspireStringEnums.AudiologyStringKeys.On);
                    performanceStringTable.Add(adjustmentName, performanceString);
                    return performanceStringTable[adjustmentName];
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// Returns one row per step, where each row holds one value per index: 24 indices for the
        /// expansion tables and 16 for the noise-reduction tables.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper
              (string adjustmentName)
        {
            switch (adjustmentName)
            {
                // The lambda's assignment ignores the zero element, so each Select simply yields
                // the constant, for example 24 copies of 0.85 for step 1. The ratio falls from 1
                // at step 0 to 0.40 at step 4.
                case "ExpansionRatio":
                    return new IndexedValueTaper(new double[][]{
                        (new double[24]).Select(x => x = 1).ToArray(),
                        (new double[24]).Select(x => x = 0.85).ToArray(),
                        (new double[24]).Select(x => x = 0.70).ToArray(),
                        (new double[24]).Select(x => x = 0.60).ToArray(),
                        (new double[24]).Select(x => x = 0.40).ToArray()});

                // Only the last row varies by index: 0.3 for indices 0-1, then stepping down to
                // 0.2 at index 5 and holding 0.15 from index 10 through 23.
                case "TelecoilExpansionRatio":
                    return new IndexedValueTaper(new double[][]{
                        (new double[24]).Select(x => x = 1).ToArray(),
                        (new double[24]).Select(x => x = 0.70).ToArray(),  
                        (new double[24]).Select(x => x = 0.40).ToArray(),  
                        (new double[24]).Select(x => x = 0.3).ToArray(), 
                        new double[] {0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2, 0.2, 0.2, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15 }});

                // Steps 0 and 3 share -0.47, and step 4 is the only positive offset.
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new double[][]{
                        (new double[16]).Select(x => x = -0.47).ToArray(),
                        (new double[16]).Select(x => x = -2.78).ToArray(),
                        (new double[16]).Select(x => x = -1.32).ToArray(),
                        (new double[16]).Select(x => x = -0.47).ToArray(),
                        (new double[16]).Select(x => x = 1.03).ToArray()});

                // Same pattern as the MNR table shifted lower: steps 0 and 3 share -5.97, and step
                // 4 is the highest value.
                case "BNR_SNROffsetdB":
                    return new IndexedValueTaper(new double[][]{
                        (new double[16]).Select(x => x = -5.97).ToArray(),
                        (new double[16]).Select(x => x = -7.67).ToArray(),
                        (new double[16]).Select(x => x = -6.59).ToArray(),
                        (new double[16]).Select(x => x = -5.97).ToArray(),
                        (new double[16]).Select(x => x = -4.84).ToArray()});

                // Both names share one table. Step 3 equals step 0 at -14.02, and step 4 is the
                // deepest limit at -23.99.
                case "MNR_GainRuleMaxAttendB":
                case "BNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new double[][]{
                        (new double[16]).Select(x => x = -14.02).ToArray(),
                        (new double[16]).Select(x => x = -10.02).ToArray(),
                        (new double[16]).Select(x => x = -11.99).ToArray(),
                        (new double[16]).Select(x => x = -14.02).ToArray(),
                        (new double[16]).Select(x => x = -23.99).ToArray()});
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }
    }
}
