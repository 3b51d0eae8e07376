/*
 * Supplies the Pig instrument's taper values, display labels and per-index taper tables by
 * adjustment name, overriding the NightHawk mid level lookup. Any name not matched here is passed
 * to the base class. GetAdjustmentTaper gives the points for an adjustment. Each
 * FillPerformanceStringList overload uses that taper's Count to size the label array it returns,
 * so the two must stay in step. The first overload reads and writes the inherited
 * performanceStringTable cache. GetAdjustmentIndexedValueTaper returns two rows of per-index
 * values.
 */
using System.Linq;
using System.Text;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    /// <summary>
    /// Mid level taper definition for Pig.
    /// </summary>
    public class PigMidLevelTaperLookup : NightHawk.NightHawkMidLevelTaperLookup
    {
        /// <summary>
        /// This function is ment to be called to load the instrument structure with default settings
        /// as described for the specified instrument.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // The first case that matches wins, and each call builds a new Taper. Stacked MNR and
            // BNR labels share one value set, so editing one of them changes both.
            switch(adjustmentName)
            {
                case "BNREnabled":
                    return new Taper(new[] { 0.0, 1 });
                case "MNR_AHL_MaxAttnAboveTk":
                case "BNR_AHL_MaxAttnAboveTk":
                    return new Taper(new[] { 0, -6.02 });
                case "MNR_AHL_SlopeAboveTk":
                case "BNR_AHL_SlopeAboveTk":
                    return new Taper(new[] { -0.09, -0.17188 });

                // Both points of each of these tapers are equal, so the value stays the same at
                // either end.
                case "MNR_GainTaylorSlope":
                    return new Taper(new[] { 0.02169, 0.02169 });
                case "BNR_GainTaylorSlope":
                    return new Taper(new[] { 0.02934, 0.02934 });
                case "LTASSOffsets":
                    return new Taper(new[] { 0.0 , 0.0});
                case "MNR_AHL_MaxAttnBelowTk_Ch0":
                case "BNR_AHL_MaxAttnBelowTk_Ch0":
                    return new Taper(new[] { 0, -3.01 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(new[] { 0, -6.02 });
                case "MNR_AHL_SlopeBelowTk_Ch0":
                case "BNR_AHL_SlopeBelowTk_Ch0":
                    return new Taper(new[] { 0, 0.60156 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new[] { 0, 1.20313 });

                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                    return new Taper(new[] { 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                    return new Taper(new[] { 0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
                    return new Taper(new[] { 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
                    return new Taper(new[] { 0, 0.29688 });

                // If these are not specifically set, then set em to zero
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "BNR_AHL_SlopeBelowTk_Ch0_music":
                case "BNR_AHL_SlopeBelowTk_Ch1_music":
                    return new Taper(new[] { 0.0, 0.0 });

                case "NR_TVCC_MinAttn":
                    return new Taper(new[] { -3.0, -3.0 });
                // These seven entries line up one-to-one with the seven remote control labels that
                // FillPerformanceStringList writes, and their order matters.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday":
                    return new Taper(new[] { 0.0, 0, 64, 60, 61, 62, 5 });

                // These three points match the three labels (off, attenuation, max) in
                // FillPerformanceStringList.
                case "AccessoryStreamingMicrophoneAttenuation":
                    return new Taper(new[] { 0.0, 50.00, 100.00});

                case "TNREnable":
                    return new Taper(new[] { 0.0, 1.0 });
                case "TNRFdmalLimitHigh":
                    return new Taper(new[] { 0.0, 6.0 });
                case "TNRFdmalLimitLow":
                    return new Taper(new[] { 0.0, 5.0 });
                case "TNRAttenMax":
                    return new Taper(new[] { 0.0, 15.0 });
				default:
                    return base.GetAdjustmentTaper(adjustmentName);
			}
		}
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached label array is returned before the switch, as the same array instance each
            // time, so later changes to the switch have no effect on names already stored.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The label array has one slot per taper point. For example, a two-point taper gives
            // two labels.
            int numProgs = taperForThisAdjustment.Count;
            string[] performanceStringList = new string[numProgs];

            switch (adjustmentName)
            {
                // Remote control special features as of firmware 2.5 and higher (both directional and omni styles)
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirFaraday":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniFaraday":

                    // Indexes 0 through 6 are written, so the taper must have at least seven
                    // points or an IndexOutOfRangeException is thrown. This list is built again on
                    // every call and is not cached.
                    performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.PIG_RC_TELECOIL_ASSIST); // Telecoil Assistant
                    performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.PIG_RC_T_MANAGER);        // t-Manager
                    performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_RC_OFF);        // Blank (OFF)
                    performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_RC_STUDY_HABITS);      // Study Habits
                    performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_RC_VC_NUMBER);
                    performanceStringList[5] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_RC_VC_NAME);
                    performanceStringList[6] = AudiologyTranslator.GetString(AudiologyStringKeys.PIG_RC_BT_PAIR);        // Bluetooth Pairing

                    return performanceStringList;
                // This needs at least three taper points. Like the remote control list, it is not
                // stored in performanceStringTable.
                case "AccessoryStreamingMicrophoneAttenuation":
                    performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_OFF);
                    performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.PIG_TEST_FIT_ACC_MIC_ATTEN);
                    performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_MAX);
                    return performanceStringList;

                // These on/off adjustments fill only indexes 0 and 1, so any further slots stay
                // null.
                case "MonauralNoiseReduction":
                case "BinauralNoiseReductionEnabled":
                case "TransientNoiseReduction":
                    performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_OFF); // Off
                    performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.COMMON_ON); // On
                    // The ContainsKey check above ensures that Add never sees a duplicate key
                    // here. Every later call for this name returns the stored array.
                    performanceStringTable.Add(adjustmentName, performanceStringList);
                    return performanceStringTable[adjustmentName];
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {

            // This overload does not consult performanceStringTable, so its labels are built again
            // on every call.
            int numProgs = taperForThisAdjustment.Count;

            string[] labels = new string[numProgs];
            // For these six indicator names, slot 0 is a slight beep label and the given list is
            // right-aligned into the end of the array.
            if (adjustmentName == "Memory1IndicatorFrequency_Telephone" ||
                 adjustmentName == "Memory2IndicatorFrequency_Telephone" ||
                 adjustmentName == "Memory3IndicatorFrequency_Telephone" ||
                 adjustmentName == "Memory4IndicatorFrequency_Telephone" ||
                 adjustmentName == "Memory5IndicatorFrequency" ||
                 adjustmentName == "Memory6IndicatorFrequency")
            {
                labels[0] = string.Format(System.Globalization.CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.SLIGHT_BEEP));// Slight beep
                int sourceIndex = 0;
                // The copy starts at numProgs minus list.Length. With numProgs 4 and a three-item
                // list, targets 1 to 3 get list[0] to list[2]. If the list is as long as the
                // taper, the copy starts at 0 and overwrites the slight beep label. If the list is
                // longer, the start index is negative and the write throws. If it is two or more
                // items shorter, the slots between 0 and the copy stay null.
                for (int targetIndex = numProgs - list.Length; targetIndex < numProgs; targetIndex++)
                {
                    labels[targetIndex] = list[sourceIndex];
                    sourceIndex++;
                }
                return labels;
            }
            else
                return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }

        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            // Each result holds two rows of equal length. That length is 24 for the expansion
            // entries and 16 for the noise reduction entries.
            switch(adjustmentName)
            {
                case "ExpansionRatio":
                    // The first row holds 1.00 at all 24 indexes, and the second holds 0.7 at all
                    // 24 indexes.
                    return new IndexedValueTaper(new[] { Enumerable.Repeat(1.00, 24).ToArray(), Enumerable.Repeat(0.7, 24).ToArray() });
                case "TelecoilExpansionRatio":
                    // The second row steps down from 0.3 at index 0 to 0.2 by index 5, and then to
                    // 0.15 from index 10 through 23. It is written out in full because its values
                    // are not uniform.
                    return new IndexedValueTaper(new[] { Enumerable.Repeat(1.00, 24).ToArray(), new double[] { 0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2,
                                                                                                        0.2, 0.2, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15,
                                                                                                        0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15} });
                case "MNR_SNROffsetdB":
                    // The two rows are identical, so the same offset applies at all 16 indexes in
                    // both rows.
                    return new IndexedValueTaper(new[] { Enumerable.Repeat(-2.78, 16).ToArray(), Enumerable.Repeat(-2.78, 16).ToArray() });
                case "BNR_SNROffsetdB":
                    return new IndexedValueTaper(new[] { Enumerable.Repeat(-7.67, 16).ToArray(), Enumerable.Repeat(-7.67, 16).ToArray() });
                // The MNR and BNR names share this table, so a change here affects both.
                case "MNR_GainRuleMaxAttendB":
                case "BNR_GainRuleMaxAttendB":
                    return new IndexedValueTaper(new[] { Enumerable.Repeat(-10.02, 16).ToArray(), Enumerable.Repeat(-10.02, 16).ToArray() });
                default:
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }

    }
}
