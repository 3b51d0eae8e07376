/*
 * Supplies per-adjustment value tapers and display labels for the Pig instrument by overriding the
 * NightHawk low-end taper lookup. Each override matches the adjustment name exactly against
 * hard-coded cases and passes every unmatched name to the base class, so this class only replaces
 * or adds entries. GetAdjustmentTaper and GetAdjustmentIndexedValueTaper build fresh value arrays
 * on each call. Both FillPerformanceStringList overloads size their label arrays from a Taper's
 * Count, so a caller fetches the taper first and passes it in. The two-argument overload reads
 * from and adds to the inherited performanceStringTable cache.
 */
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;
using System.Globalization;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    public class PigLowEndTaperLookup : NightHawkLowEndTaperLookup
    {
        #region Methods

        #region Overrides

        /// <summary>
        /// Matching is ordinal and case-sensitive on the whole name, and a null name matches no
        /// case and goes to the base lookup. MNR and BNR variants share one case wherever their
        /// values are equal, so editing one of those returns changes both names.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {

            switch (adjustmentName)
            {
                case "BNREnabled":
                    // Two-entry arrays give the values for taper positions 0 and 1; enable flags
                    // such as this one use 0 and 1 directly.
                    return new Taper(new double[] {0, 1});
                case "MNR_AHL_MaxAttnAboveTk":
                case "BNR_AHL_MaxAttnAboveTk":
                    return new Taper(new double[] {0, -6});
                case "MNR_AHL_SlopeAboveTk":
                case "BNR_AHL_SlopeAboveTk":
                    return new Taper(new double[] {-0.09, -0.17188});
                case "MNR_GainTaylorSlope":
                    return new Taper(new double[] {0.02169, 0.02169});
                case "BNR_GainTaylorSlope":
                    return new Taper(new double[] {0.02934, 0.02934});
                // Both positions are zero, so this taper yields the same value at either end.
                case"LTASSOffsets":
                    return new Taper(new double[] {0, 0});
                case "MNR_AHL_MaxAttnBelowTk_Ch0":
                case "BNR_AHL_MaxAttnBelowTk_Ch0":
                    return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case"BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(new double[] { 0, -3.01 });
                case "MNR_AHL_SlopeBelowTk_Ch0":
                case "BNR_AHL_SlopeBelowTk_Ch0":
                    return new Taper(new double[] {0, 0.29688});
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new double[] {0, 0.60156});

                // Telecoil variants carry their own values rather than reusing the plain channel
                // cases; for example, Ch1 telecoil max attenuation below Tk is -1.5 here, while
                // plain Ch1 is -3.01.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                case"BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
                    return new Taper(new double[] { 0, 0 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
                    return new Taper(new double[] { 0, 0.29688 });

                // All eight music variants share one case, so every one of them gets zero at both
                // positions.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "BNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music":
                case "BNR_AHL_SlopeBelowTk_Ch1_music":
                    return new Taper(new double[] { 0, 0 });

                case "NR_TVCC_MinAttn":
                   return new Taper(new double[] { -3, -3 });
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday":
                    // Seven entries, unlike the two-entry tapers above, so any label list filled
                    // against this taper gets seven slots.
                    return new Taper(new double[] { 0, 0, 64, 60, 61, 62, 5});

                case "AccessoryStreamingMicrophoneAttenuation":
                    // Three entries; the two-argument FillPerformanceStringList gives this same
                    // name three labels, one for each slot.
                    return new Taper(new double[] { 0,50,100});

                // The TNR adjustments each run from 0 at the first position to a fixed upper value
                // at the second.
                case "TNREnable":
                    return new Taper(new double[] {0,1});
                case "TNRFdmalLimitHigh":
                    return new Taper(new double[] {0,6});
                case "TNRFdmalLimitLow":
                    return new Taper(new double[] {0,5});
                case "TNRAttenMax":
                    return new Taper(new double[] {0,15});

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }

          
        }

        /// <summary>
        /// For the six memory indicator names, this returns a label array that is as long as the
        /// taper and starts with Off, with the caller's labels placed at the end. Every other name
        /// goes to the base implementation unchanged.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            string[] strList = new string[taperForThisAdjustment.Count];
            if (adjustmentName == "Memory1IndicatorFrequency_Telephone"
                || adjustmentName == "Memory2IndicatorFrequency_Telephone"
                || adjustmentName == "Memory3IndicatorFrequency_Telephone"
                || adjustmentName == "Memory4IndicatorFrequency_Telephone"
                || adjustmentName == "Memory5IndicatorFrequency"
                || adjustmentName == "Memory6IndicatorFrequency")
            {
                // Slot 0 always receives the translated Off label, passed through string.Format
                // with the current culture and no arguments.
                strList[0] = string.Format(CultureInfo.CurrentCulture,AudiologyTranslator.GetString(AudiologyStringKeys.InstrumentBase_Common_Off));
                //first string "off" will be set in first position of the list, rest of them are inserted in [1] position and beyond, so start is the starting idx to add new strings
                int start = taperForThisAdjustment.Count - list.Length;
                int i = 0;
                for (int idx = start; idx < taperForThisAdjustment.Count; idx++)
                {
                    strList[idx] = list[i];
                    i++;
                }
                return strList;
            
            }
            // Only the names listed above are handled here; all others use the inherited
            // behaviour.
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }

        /// <summary>
        /// The cache check comes first, so a name already stored in performanceStringTable returns
        /// its stored array without reading the taper.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }
            // Every case below writes fixed indices into this array, so the taper passed in must
            // have at least as many entries as that case writes.
            string[] strList = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // Seven labels are written at indices 0 to 6, so the taper for these names needs a
                // Count of at least seven. This array is returned without being cached.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirFaraday":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniFaraday":
                    strList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.InstrumentBase_Common_Off);
                    strList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.InstrumentBase_Common_On);
                    strList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_VolumePP);
                    strList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_TapSwitch);
                    strList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_NextMemory);
                    strList[5] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_PrevMemory);
                    strList[6] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_AssumeTargetingBoundaries);
                    return strList;
                // The three labels match the three entries of this name's taper. They are not
                // cached, so each call builds a new array.
                case "AccessoryStreamingMicrophoneAttenuation":
                    strList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AdjustValueString_Attn_NA);
                    strList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.AirConduction_Common_AttnDB);
                    strList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Common_Phone_Max);
                    return strList;
                // Only this group is cached; the Disabled and Enabled labels are written to
                // positions 0 and 1.
                case "MonauralNoiseReduction":
                case "BinauralNoiseReductionEnabled":
                case "TransientNoiseReduction":
                    strList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_Disabled);
                    strList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceDecoder_Enabled);
                    // The ContainsKey check at the top means a name reaches Add only once; later
                    // calls return this same array instance from the cache.
                    performanceStringTable.Add(adjustmentName, strList);
                    return performanceStringTable[adjustmentName];
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// Returns a taper made of two rows of per-index values. Unmatched names go to the base
        /// lookup.
        /// </summary>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "ExpansionRatio":
                    // Both rows have 24 values: the first row is 1.0 at every index and the second
                    // row is 0.7 at every index.
                    return new IndexedValueTaper(new double[][]
                                                     {
                                                         Enumerable.Repeat(1.0, 24).ToArray(),
                                                         Enumerable.Repeat(0.7, 24).ToArray()
                                                     });

                case "TelecoilExpansionRatio":
                    // The second row varies by index. It holds 0.3 at indices 0 and 1, steps down
                    // by 0.025 to 0.2 at index 5, and holds 0.15 from index 10 through 23.
                    return new IndexedValueTaper(new double[][]
                                                     {
                                                         Enumerable.Repeat(1.0, 24).ToArray(),
                                                         new double []{0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2, 0.2, 0.2, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15}
                                                     });
                // Both rows hold the same 16 values, so this taper yields -2.78 at every index in
                // either row.
                case "MNR_SNROffsetdB":
                    return new IndexedValueTaper(new double[][]
                                                     {
                                                         Enumerable.Repeat(-2.78, 16).ToArray(),
                                                         Enumerable.Repeat(-2.78, 16).ToArray()
                                                     });
                // Same shape as the MNR offset, 16 values per row, but with -7.67 throughout.
                case "BNR_SNROffsetdB":
                    return new IndexedValueTaper(new double[][]
                                                     {
                                                         Enumerable.Repeat(-7.67, 16).ToArray(),
                                                         Enumerable.Repeat(-7.67, 16).ToArray()
                                                     });
                // MNR and BNR share this case, so both get -10.02 in all 16 positions of each row.
                case "MNR_GainRuleMaxAttendB":
                case "BNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new double[][]
                                                     {
                                                         Enumerable.Repeat(-10.02, 16).ToArray(),
                                                         Enumerable.Repeat(-10.02, 16).ToArray()
                                                     });
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }

        #endregion Overrides

        #endregion Methods
    }
}
