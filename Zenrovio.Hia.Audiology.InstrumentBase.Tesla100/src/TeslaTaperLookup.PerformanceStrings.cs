/*
 * Builds the display text for each position of an adjustment's taper, one string per taper entry,
 * and hands any adjustment name it does not match to the TatraTaperLookup base class. The first
 * overload checks performanceStringTable before building anything. Some of its cases add the
 * finished array to that table so that later calls return it directly, while the others rebuild
 * the array on every call. The second overload mixes taper values or a fixed label with strings
 * passed in by the caller, puts the caller's strings at the end of the array, and never uses the
 * table. Both overloads size the result from taperForThisAdjustment.Count and write fixed indices,
 * so the taper must have at least as many entries as the chosen case writes.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100
{
    public partial class TeslaTaperLookup : TatraTaperLookup
    {
        /// <summary>
        /// Returns one display string per taper position for the named adjustment. Strings come
        /// from AudiologyTranslator, so they follow the current UI language, except for a few
        /// literal entries. Names this override does not handle go to the base implementation.
        /// </summary>
        public override String[] FillPerformanceStringList(String adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached array wins over the switch below. Once a caching case has stored an entry,
            // that entry is returned for the name on later calls, whatever taper is passed.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                // The taper argument is not consulted on this path, so a cached array keeps the
                // length it had when it was first built.
                return performanceStringTable[adjustmentName];
            }
            // The array length follows the taper, but most cases write fixed indices. If the taper
            // is shorter than the highest index a case writes, the assignment throws
            // IndexOutOfRangeException. If the taper is longer, the unwritten entries stay null.
            String[] perfString = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // These gain-reduction style adjustments share one five-step scale, from off up to
                // the strongest setting, at indices 0 to 4.
                case "Expansion":
                case "QuietGainReduction_SolleNia":
                case "QuietGainReduction":
                case "MachineNoiseGainReduction":
                case "WindNoiseGainReduction_SolleNia":
                case "WindNoiseGainReduction":
                case "OtherSpeechGainReduction":
                case "NoiseOnlyGainReduction":
                    // Index 0 is the off position, and each later index is one step stronger than
                    // the one before it.
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelOFF);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelStrong);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelStronger);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelStrongest);
                    perfString[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelXStrongest);
                    // This group is not added to performanceStringTable, so its labels are fetched
                    // from the translator again on every call.
                    return perfString;

                // The labels come from the TeslaPushButtonMode enum rather than from translated
                // keys, one label for each taper position.
                case "PushButtonMode":
                    for (int x = 0; x < taperForThisAdjustment.Count; x++)
                    {
                        // Each index is cast to the enum and converted to a string. A value with a
                        // defined member gives that member's name, and an undefined value gives
                        // its number, for example "7" if the enum has no member 7.
                        perfString[x] = Convert.ToString((TeslaPushButtonMode)x, CultureInfo.CurrentCulture);
                    }
                    // Caching here relies on the ContainsKey check at the top of the method,
                    // because Add throws if the key is already present.
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // Both remote-control variants share one seven-entry menu, from exit at index 0 to
                // disabling the remote at index 6. The taper therefore needs at least seven
                // entries.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirTuring":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniTuring":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelExit);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelCompareLevel);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelCompareFrequency);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelCompareBassTreble);
                    perfString[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelResetMemory);
                    perfString[5] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelTuningMemory);
                    perfString[6] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelDisableRemote);
                    return perfString;

                // These ten positions go from -2 dB to -20 dB in 2 dB steps. Each translated value
                // gets a leading minus sign, so index 0 reads as "-" followed by the 2 dB text.
                // None of the attenuation-limit arrays below are cached.
                case "VolumeControlAttenuationLimit_Step2dB":
                case "TinnitusLevelControlAttenuationLimit_Step2dB":
                    // The concatenated text is passed to String.Format as the format string
                    // itself, with no arguments, so the result is that text.
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    perfString[8] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value18dB));
                    perfString[9] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value20dB));
                    return perfString;

                // The RG0, RG2 and RG4 tables below are identical: eight positions from -2 dB to
                // -16 dB in 2 dB steps.
                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG0":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG0":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    return perfString;

                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG2":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG2":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    return perfString;

                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG4":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG4":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    return perfString;

                // RG6 keeps 2 dB steps up to -14 dB at index 6, then jumps to -18 dB at index 7.
                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG6":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG6":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    // This last entry skips 16 dB, so the gap between indices 6 and 7 is 4 dB.
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value18dB));
                    return perfString;

                // RG8 runs in 2 dB steps to -12 dB at index 5, then in 4 dB steps: -16 dB at index
                // 6 and -20 dB at index 7.
                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG8":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG8":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value20dB));
                    return perfString;

                // RG10 runs in 2 dB steps to -10 dB at index 4, then in 4 dB steps to -14, -18 and
                // -22 dB. This is the only table here that uses the 22 dB text.
                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG10":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG10":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value14dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value18dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value22dB));
                    return perfString;

                // RG12 runs in 2 dB steps to -8 dB at index 3, then in 4 dB steps to -12, -16, -20
                // and -24 dB. The 24 dB text appears only in this table.
                case "VolumeControlAttenuationLimit_Step2dB_AnalogVC_RG12":
                case "TinnitusLevelControlAttenuationLimit_Step2dB_AnalogVC_RG12":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[5] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    perfString[6] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value20dB));
                    perfString[7] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value24dB));
                    return perfString;

                // The four Step4dB variants share five positions, from -4 dB to -20 dB in 4 dB
                // steps, whether or not the name ends in AnalogVC.
                case "VolumeControlAttenuationLimit_Step4dB":
                case "TinnitusLevelControlAttenuationLimit_Step4dB":
                case "VolumeControlAttenuationLimit_Step4dB_AnalogVC":
                case "TinnitusLevelControlAttenuationLimit_Step4dB_AnalogVC":
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB));
                    perfString[1] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB));
                    perfString[2] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB));
                    perfString[3] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value16dB));
                    perfString[4] = String.Format(CultureInfo.CurrentCulture, "-" + AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value20dB));
                    return perfString;

                // Reserve gain is shown as positive values from 0 dB at index 0 to 12 dB at index
                // 6, in 2 dB steps. Unlike the attenuation limits, no minus sign is added, and the
                // result is not cached.
                case "HIAReserveGainAdjustment_Step2dB":
                case "HIAReserveGainAdjustment_DRVC":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value0dB);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value2dB);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value4dB);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value6dB);
                    perfString[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value8dB);
                    perfString[5] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value10dB);
                    perfString[6] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Value12dB);
                    return perfString;

                // Every name in this on/off group maps to two entries: index 0 is off and index 1
                // is on.
                case "AnalogVCEnable":
                case "DigitalVolumeControlEnabled":
                case "Memory1IndicatorEnabled":
                case "Memory2IndicatorEnabled":
                case "Memory3IndicatorEnabled":
                case "Memory4IndicatorEnabled":
                case "Memory5IndicatorEnabled":
                case "Memory6IndicatorEnabled":
                case "Memory1IndicatorCueEnabled":
                case "Memory2IndicatorCueEnabled":
                case "Memory3IndicatorCueEnabled":
                case "Memory4IndicatorCueEnabled":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelOFF);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelOn);
                    // Each name in the group gets its own table entry, built separately the first
                    // time that name is asked for.
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // The gain labels are generated from the position index, so the number of labels
                // always equals the taper count.
                case "FrequencyTranslationGain":
                    for (int x = 0; x < taperForThisAdjustment.Count; x++)
                    {
                        // The index itself is the number shown. For x = 3 the text is "3", a
                        // space, then the translated dB unit. The taper's own values are not read.
                        perfString[x] = String.Format(CultureInfo.CurrentCulture, "{0} {1}", x, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.dB));
                    }
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // Six fixed positions. The translated level labels sit at indices 1 to 4.
                case "ExperienceManagerLevel_Generation2":
                    // Index 0 and index 5 are literal strings, so they are not passed through the
                    // translator and do not change with the UI language.
                    perfString[0] = "Unknown";
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIAMuthu20A);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIAMuthu20C);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIAMuthu20T);
                    perfString[4] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HIAAutomatic);
                    perfString[5] = "T";
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // Three switching modes, from fixed at index 0 to fully adaptive at index 2. The
                // result is cached under this name.
                case "DirectionalSwitching":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFixed);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelPartiallyAdaptive);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFullyAdaptive);
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // This is the largest of the three ThreeStageDirectionality variants. It adds an
                // automatic position at index 3 after the fixed, partially adaptive and fully
                // adaptive labels.
                case "ThreeStageDirectionality_OmniDirDynAdapt":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFixedOmni);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelPartiallyAdaptiveOmni);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFullyAdaptiveOmni);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelAutomatic);
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // This variant has the same first three labels as the one above but no automatic
                // position, so it needs only three taper entries.
                case "ThreeStageDirectionality_OmniDirDyn":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFixedOmni);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelPartiallyAdaptiveOmni);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFullyAdaptiveOmni);
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // The smallest variant has only the fixed and partially adaptive positions.
                case "ThreeStageDirectionality_OmniDir":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelFixedOmni);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelPartiallyAdaptiveOmni);
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // Four stimulus shapes, at indices 0 to 3, cached after the first call.
                case "TinnitusStimulusShape":
                    perfString[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelWhiteNoise);
                    perfString[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelNarrowBand);
                    perfString[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelPinkNoise);
                    perfString[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelContext);
                    performanceStringTable.Add(adjustmentName, perfString);
                    return performanceStringTable[adjustmentName];

                // Unmatched names are neither filled nor cached here. Any caching for them is left
                // to the base implementation.
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// This overload combines generated labels with the caller's strings in list. The list
        /// entries always fill the last list.Length positions, in order. It has no cache lookup, so
        /// the array is rebuilt on every call.
        /// </summary>
        public override String[] FillPerformanceStringList(String adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            // The result length comes from the taper. list must not be longer than the taper, or
            // the tail loops below start at a negative index and throw.
            String[] perfString = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                // For these four names, the leading positions show the taper's frequency values
                // and the trailing positions show the caller's labels.
                case "Memory1IndicatorFrequency":
                case "Memory2IndicatorFrequency":
                case "Memory3IndicatorFrequency":
                case "Memory4IndicatorFrequency":
                    // The loop walks down from the last index before the tail. For example, with
                    // 10 taper entries and 3 list strings, it fills indices 6 down to 0, each with
                    // the taper value at that index followed by the translated Hz unit.
                    for (int x = taperForThisAdjustment.Count - 1 - list.Length; x >= 0; x--)
                    {
                        perfString[x] = String.Format(CultureInfo.CurrentCulture, "{0} {1}", taperForThisAdjustment[x], AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Hz));
                    }

                    // increment counts through list separately from y, because y starts partway
                    // through the result array.
                    int increment = 0;
                    // The tail starts at Count - list.Length. In the 10-entry, 3-string example,
                    // list[0..2] go to indices 7, 8 and 9, so every position from 0 to 9 gets a
                    // value.
                    for (int y = taperForThisAdjustment.Count - list.Length; y < taperForThisAdjustment.Count; y++)
                    {
                        perfString[y] = list[increment];
                        increment++;
                    }

                    return perfString;
                // For these names, only index 0 and the tail are written. With 5 taper entries and
                // 3 list strings, index 0 gets the off label, index 1 stays null, and indices 2 to
                // 4 get list[0..2].
                case "Memory1IndicatorFrequency_Telephone":
                case "Memory2IndicatorFrequency_Telephone":
                case "Memory3IndicatorFrequency_Telephone":
                case "Memory4IndicatorFrequency_Telephone":
                case "Memory5IndicatorFrequency":
                case "Memory6IndicatorFrequency":
                    // This uses the LabelOff key, not the LabelOFF key used by the first overload.
                    perfString[0] = String.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LabelOff));

                    int increment2 = 0;
                    // If list.Length equals the taper count, y starts at 0, and list[0] replaces
                    // the off label written just above.
                    for (int y = taperForThisAdjustment.Count - list.Length; y < taperForThisAdjustment.Count; y++)
                    {
                        perfString[y] = list[increment2];
                        increment2++;
                    }

                    return perfString;
                // Other names go to the base class's overload that takes the list.
                default:
                    return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
            }
        }
    }
}
