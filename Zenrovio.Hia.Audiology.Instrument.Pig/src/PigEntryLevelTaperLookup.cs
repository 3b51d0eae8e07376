/*
 * Supplies fixed value tables (tapers) and their localized display labels for adjustments, keyed
 * by adjustment name, and falls back to the inherited lookup for any name not matched here.
 * GetAdjustmentTaper returns the selectable values of an adjustment. FillPerformanceStringList
 * builds one label per taper entry, sizing its array from the taper it is given, so the taper and
 * the labels must come from the same adjustment. GetAdjustmentIndexedValueTaper returns two-row
 * tables of per-index values. Labels for some names are kept in the inherited
 * performanceStringTable so later calls reuse them.
 */
using System;
using System.Globalization;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument.NightHawk;

namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
public class PigEntryLevelTaperLookup : NightHawkEntryLevelTaperLookup
{
    /// <summary>
    /// Matching is an exact, case-sensitive string compare, and a null name falls to the default
    /// branch and so to the base class. Each array lists the values an adjustment can take in index
    /// order, e.g. BNREnabled gives {0, 1}.
    /// </summary>
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
        switch (adjustmentName)
        {
            case "BNREnabled":
                return new Taper(new double[] { 0, 1 });
            // Stacked MNR and BNR labels share one table, so editing a value here changes both
            // adjustments.
            case "MNR_AHL_MaxAttnAboveTk":
            case "BNR_AHL_MaxAttnAboveTk":
                return new Taper(new double[] { 0, -6 });
            case "MNR_AHL_SlopeAboveTk":
            case "BNR_AHL_SlopeAboveTk":
                return new Taper(new double[] { -0.09, -0.17188 });
            case "MNR_GainTaylorSlope":
                return new Taper(new double[] { 0.02169, 0.02169 });
            case "BNR_GainTaylorSlope":
                return new Taper(new double[] { 0.02934, 0.02934 });
            case "LTASSOffsets":
                // A bare double[2] is {0, 0}, which keeps the same two-entry length as the other
                // tables while both values stay zero.
                return new Taper(new double[2]);
            case "MNR_AHL_MaxAttnBelowTk_Ch0":
            case "BNR_AHL_MaxAttnBelowTk_Ch0":
                return new Taper(new double[] { 0, -1.5 });
            case "MNR_AHL_MaxAttnBelowTk_Ch1":
            case "BNR_AHL_MaxAttnBelowTk_Ch1":
                return new Taper(new double[] { 0, -3.01 });
            case "MNR_AHL_SlopeBelowTk_Ch0":
            case "BNR_AHL_SlopeBelowTk_Ch0":
                return new Taper(new double[] { 0, 0.29688 });
            case "MNR_AHL_SlopeBelowTk_Ch1":
            case "BNR_AHL_SlopeBelowTk_Ch1":
                return new Taper(new double[] { 0, 0.60156 });
            case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
            case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                return new Taper(new double[2]);
            case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
            case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                return new Taper(new double[] { 0, -1.5 });
            case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
            case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
                return new Taper(new double[2]);
            case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
            case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
                return new Taper(new double[] { 0, 0.29688 });
            case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
            case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
            case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
            case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
            case "MNR_AHL_SlopeBelowTk_Ch0_music":
            case "BNR_AHL_SlopeBelowTk_Ch0_music":
            case "MNR_AHL_SlopeBelowTk_Ch1_music":
            case "BNR_AHL_SlopeBelowTk_Ch1_music":
                return new Taper(new double[2]);
            case "NR_TVCC_MinAttn":
                return new Taper(new double[] { -3, -3 });
            case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday":
                // The seven entries are the codes named in the inline comments, and a setting is
                // chosen by index, so reordering them changes which code each position sends.
                // Indices 0 and 1 both hold 0.
                return new Taper(new double[] { 0 /*SpecialFunction_NoSpecialFunction*/,
                                                0 /*AT_SpecialFunction_NoSpecialFunction*/,
                                                64 /*SpecialFunction_Bluetooth_ASW_SWVersion*/,
                                                60 /*SpecialFunction_StreamingMicrophone*/,
                                                61 /*SpecialFunction_StreamingTVAdaptor*/,
                                                62 /*SpecialFunction_StreamingOpenAir180*/,
                                                5 /*SpecialFunction_TinnitusMaskerEnable*/ });

            case "AccessoryStreamingMicrophoneAttenuation":
                // Index 0, 1 and 2 give 0, 50 and 100, and these line up by index with the three
                // labels built for this name in FillPerformanceStringList.
                return new Taper(new double[3] {0,    // AccessoryStreaming_Microphone_DefaultOff
                                                50,   // AccessoryStreaming_Microphone_Amount50
                                                100}); // AccessoryStreaming_Microphone_Amount100
            case "TNREnable":
                return new Taper(new double[] { 0, 1 });
            case "TNRFdmalLimitHigh":
                return new Taper(new double[] { 0, 6 });
            case "TNRFdmalLimitLow":
                return new Taper(new double[] { 0, 5 });
            case "TNRAttenMax":
                return new Taper(new double[] { 0, 15 });
            default:
                return base.GetAdjustmentTaper(adjustmentName);
        }
    }

    /// <summary>
    /// Looks in the cache first, so a name already stored there skips the switch entirely.
    /// Otherwise it allocates one slot per taper entry and fills fixed indices. Only the on/off
    /// case stores its result, so the other cases rebuild their labels on every call. Slots beyond
    /// the indices written stay null, and a taper shorter than the highest index written throws
    /// IndexOutOfRangeException.
    /// </summary>
    public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
    {
        if (performanceStringTable.ContainsKey(adjustmentName))
        {
            return performanceStringTable[adjustmentName];
        }
        else
        {
            string[] performanceStringList = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirFaraday":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniFaraday":
                    {
                        // Writes indices 0 through 6, so the taper passed in needs at least seven
                        // entries.
                        performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_SpecialFunctionNoSpecialFunction);
                        performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_AdvancedTinnitusNoSpecialFunction);
                        performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_StreamingMicrophone);
                        performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_SpecialFunctionStreamingOpenAir180);
                        performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_SpecialFunctionStreamingTVAdaptor);
                        performanceStringList[5] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_SpecialFunctionStreamingBluetooth_ASW_SWVersion);
                        performanceStringList[6] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_TinnitusMaskerEnable);
                        return performanceStringList;
                    }
                case "AccessoryStreamingMicrophoneAttenuation":
                    {
                        performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_Streaming_Microphone_DefaultOff);
                        performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_Streaming_Microphone_Amount50);
                        performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_Streaming_Microphone_Amount100);

                        return performanceStringList;
                    }
                case "MonauralNoiseReduction":
                case "BinauralNoiseReductionEnabled":
                case "TransientNoiseReduction":
                    {
                        performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_Generic_Off);
                        performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.AS_Generic_On);
                        // Storing the list lets the next call return it from the cache check
                        // above. The taper needs at least two entries, e.g. {0, 1} gives Off at 0
                        // and On at 1.
                        performanceStringTable.Add(adjustmentName, performanceStringList);
                        return performanceStringTable[adjustmentName];
                    }
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }
    }

    /// <summary>
    /// For the six indicator-frequency names, the "off" label goes at index 0 and the caller's list
    /// is right-aligned into the remaining slots. All other names are handled by the base class.
    /// </summary>
    public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
    {
        string[] performanceStringList = new string[taperForThisAdjustment.Count];

        if (adjustmentName == "Memory1IndicatorFrequency_Telephone"
            || adjustmentName == "Memory2IndicatorFrequency_Telephone"
            || adjustmentName == "Memory3IndicatorFrequency_Telephone"
            || adjustmentName == "Memory4IndicatorFrequency_Telephone"
            || adjustmentName == "Memory5IndicatorFrequency"
            || adjustmentName == "Memory6IndicatorFrequency")
        {
            performanceStringList[0] = String.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AS_AlertFunction_Functionoff));

            // Worked example: with a taper count of 5 and a list length of 4, i runs from 1 to 4
            // while j runs from 0 to 3, so index 0 keeps the off label. If the list is as long as
            // the taper, i starts at 0 and list[0] replaces the off label. A shorter list leaves
            // null gaps after index 0. A longer list makes i negative and throws
            // IndexOutOfRangeException.
            int j = 0;
            for (int i = taperForThisAdjustment.Count - list.Length; i < taperForThisAdjustment.Count; i++)
            {
                performanceStringList[i] = list[j];
                j++;
            }

            return performanceStringList;
        }
        else
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
    }

    /// <summary>
    /// Every table returned here has two rows. The row length depends on the adjustment: 24 entries
    /// for the expansion ratios and 16 for the noise-reduction values.
    /// </summary>
    public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
    {
        switch (adjustmentName)
        {
            // Row 0 holds 1.0 in all 24 positions and row 1 holds 0.7 in all 24 positions.
            case "ExpansionRatio":
                return new IndexedValueTaper(new double[][]
                {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    Enumerable.Repeat(0.7, 24).ToArray(),
                });
            case "TelecoilExpansionRatio":
                return new IndexedValueTaper(new double[][]
                {
                    Enumerable.Repeat(1.0, 24).ToArray(),
                    new double[] {0.3, 0.3, 0.275, 0.25, 0.225, 0.2, 0.2, 0.2, 0.2, 0.2, 0.15, 0.15,
                                   0.15, 0.15, 0.15, 0.15,  0.15,  0.15,  0.15,  0.15,  0.15,  0.15, 0.15, 0.15},
                });
            case "MNR_SNROffsetdB":
                // Both rows are identical, so whichever row is selected, all 16 entries read
                // -2.78.
                return new IndexedValueTaper(new double[][]
{
                    Enumerable.Repeat(-2.78, 16).ToArray(),
                    Enumerable.Repeat(-2.78, 16).ToArray()
});
            case "BNR_SNROffsetdB":
                {
                    // Like the monaural table above, both rows are the same, giving -7.67 at all
                    // 16 positions.
                    return new IndexedValueTaper(new double[][]
                    {
                        Enumerable.Repeat(-7.67, 16).ToArray(),
                        Enumerable.Repeat(-7.67, 16).ToArray()
                    });
                }
            // These two names share one table via fall-through, so a change here applies to both.
            case "MNR_GainRuleMaxAttendB":
            case "BNR_GainRuleMaxAttendB":
                return new IndexedValueTaper(new double[][]
                {
                    Enumerable.Repeat(-10.02, 16).ToArray(),
                    Enumerable.Repeat(-10.02, 16).ToArray()
                });
            default:
                // Names not matched above, including null, get whatever the base lookup returns.
                return base.GetAdjustmentIndexedValueTaper(adjustmentName);
        }
    }
}
}
