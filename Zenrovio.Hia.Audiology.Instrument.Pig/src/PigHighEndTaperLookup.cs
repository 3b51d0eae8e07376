/*
 * Supplies per-adjustment value tables for the Pig instrument by overriding the lookups of
 * NightHawkHighEndTaperLookup, answering a fixed set of adjustment names itself and passing every
 * other name to the base class. GetAdjustmentTaper returns a list of doubles per name,
 * GetAdjustmentIndexedValueTaper returns a list of per-index arrays, and the two
 * FillPerformanceStringList overloads build display strings that line up, slot for slot, with a
 * taper's entries. The string arrays are sized from the taper passed in, so a caller fetches the
 * taper for a name first and then asks for its strings. The second overload reads and writes
 * performanceStringTable, a cache inherited from the base class.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Pig
{
    using Zenrovio.Hia.Audiology.Instrument.NightHawk;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using InspireStringEnums;

    /// <summary>
    /// Pig HighEnd Taper Lookup Class
    /// </summary>
    /// <seealso cref="Zenrovio.Hia.Audiology.Instrument.NightHawk.NightHawkHighEndTaperLookup" />
    public class PigHighEndTaperLookup : NightHawkHighEndTaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns>
        /// Taper of type 'Taper'
        /// </returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names are matched by exact, case-sensitive comparison, and names stacked on one case
            // get equal values; each call builds a new Taper from a new list.
            switch (adjustmentName)
            {
                // This taper has two entries where most here have three, so a string array sized
                // from it has two slots.
                case "BNREnabled":
                    return new Taper(new List<double> { 0, 1 });
                case "MNR_AHL_MaxAttnAboveTk":
                case "BNR_AHL_MaxAttnAboveTk":
                    return new Taper(new List<double> { 0, -6, -8 });
                case "MNR_AHL_SlopeAboveTk":
                case "BNR_AHL_SlopeAboveTk":
                    return new Taper(new List<double> { -.09, -.17188, -.22656 });
                case "MNR_GainTaylorSlope":
                    return new Taper(new List<double> { .02617, .02169, .02617 });
                case "BNR_GainTaylorSlope":
                    return new Taper(new List<double> { .03540, .02934, .03540 });
                case "LTASSOffsets":
                    return new Taper(new List<double> { 0, 0, 0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch0":
                case "BNR_AHL_MaxAttnBelowTk_Ch0":
                    return new Taper(new List<double> { 0, -1.5, -3.01 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1":
                case "BNR_AHL_MaxAttnBelowTk_Ch1":
                    return new Taper(new List<double> { 0, -3.01, -6.02 });
                case "MNR_AHL_SlopeBelowTk_Ch0":
                case "BNR_AHL_SlopeBelowTk_Ch0":
                    return new Taper(new List<double> { 0, 0.29688, 0.60156 });
                case "MNR_AHL_SlopeBelowTk_Ch1":
                case "BNR_AHL_SlopeBelowTk_Ch1":
                    return new Taper(new List<double> { 0, 0.60156, 1.20313 });
                // The telecoil variants attenuate less than the plain ones, for example Ch0 goes
                // 0, 0, -1.5 here against 0, -1.5, -3.01 above, so the nonzero value starts one
                // position later.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_telecoil":
                    return new Taper(new List<double> { 0, 0, -1.5 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_telecoil":
                    return new Taper(new List<double> { 0, -1.5, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch0_telecoil":
                    return new Taper(new List<double> { 0, 0, 0.29688 });
                case "MNR_AHL_SlopeBelowTk_Ch1_telecoil":
                case "BNR_AHL_SlopeBelowTk_Ch1_telecoil":
                    return new Taper(new List<double> { 0, 0.29688, 0.29688 });
                // All eight music variants share a flat taper of three zeros.
                case "MNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch0_music":
                case "MNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "BNR_AHL_MaxAttnBelowTk_Ch1_music":
                case "MNR_AHL_SlopeBelowTk_Ch0_music":
                case "BNR_AHL_SlopeBelowTk_Ch0_music":
                case "MNR_AHL_SlopeBelowTk_Ch1_music":
                case "BNR_AHL_SlopeBelowTk_Ch1_music":
                    return new Taper(new List<double> { 0, 0, 0 });
                case "NR_TVCC_MinAttn":
                    return new Taper(new List<double> { -3, -3, -3 });
                // This taper has seven entries, so a string array sized from it has seven slots.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigherFaraday":
                    return new Taper(new List<double> { 0, 0, 64, 60, 61, 62, 5 });
                case "AccessoryStreamingMicrophoneAttenuation":
                    return new Taper(new List<double> { 0, 50, 100 });
                case "TNREnable":
                    return new Taper(new List<double> { 0, 1, 1 });
                case "TNRFdmalLimitHigh":
                    return new Taper(new List<double> { 0, 6, 9 });
                case "TNRFdmalLimitLow":
                    return new Taper(new List<double> { 0, 5, 5 });
                case "TNRAttenMax":
                    return new Taper(new List<double> { 0, 15, 15 });
                // Any name not listed, including null, since a null string matches no case, falls
                // through to the base lookup.
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Fills the performance string list.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <param name="list">Performance Strings.</param>
        /// <param name="taperForThisAdjustment">Taper For This Adjustment.</param>
        /// <returns>
        /// String list which is used for Combo Box performance configuration.
        /// </returns>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            // The result length comes from the taper count, not from the length of list.
            var finalList = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "Memory1IndicatorFrequency_Telephone" ||
                adjustmentName == "Memory2IndicatorFrequency_Telephone" ||
                adjustmentName == "Memory3IndicatorFrequency_Telephone" ||
                adjustmentName == "Memory4IndicatorFrequency_Telephone" ||
                adjustmentName == "Memory5IndicatorFrequency" ||
                adjustmentName == "Memory6IndicatorFrequency")
            {
                // Slot 0 is always the translated IndicatorOff text for these six names.
                finalList[0] = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorOff));

                var count = 0;
                // Copies list into the last list.Length slots. With a taper count of 5 and a list
                // of 3, i runs 2 to 4 and fills slots 2, 3 and 4 with list[0..2], leaving slot 1
                // null. A list as long as the taper overwrites slot 0, and a longer one makes the
                // start index negative and throws IndexOutOfRangeException.
                for (int i = taperForThisAdjustment.Count - list.Length; i < taperForThisAdjustment.Count; i++)
                {
                    finalList[i] = list[count];
                    count++;
                }

                return finalList;
            }

            // Other names go to the base overload with list passed through unchanged.
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }

        /// <summary>
        /// Fills the performance string list.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <param name="taperForThisAdjustment">Taper For This Adjustment.</param>
        /// <returns>
        /// String list which is used for Combo Box performance configuration.
        /// </returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached array is returned before the taper is looked at, so a later call with a
            // taper of another size still gets the first array. The same array instance is handed
            // out each time, so changing its entries changes later results.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Each case below writes fixed slots, so the taper must have at least that many
            // entries (seven, three, three or two) or the writes throw IndexOutOfRangeException.
            // Extra entries stay null.
            var finalList = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                // Dir and Omni share one seven-slot list. It is not cached, so it is built and
                // translated again on every call.
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_DirFaraday":
                case "RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_OmniFaraday":
                    finalList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.NA);
                    finalList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                    finalList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeUp);
                    finalList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeDown);
                    finalList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Available1);
                    finalList[5] = AudiologyTranslator.GetString(AudiologyStringKeys.Available4);
                    finalList[6] = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeUpOrDown);
                    return finalList;
                // These three strings are not cached and are rebuilt on each call.
                case "AccessoryStreamingMicrophoneAttenuation":
                    finalList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Able1080105500000Adjustment);
                    finalList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Too);
                    finalList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Able1080105550000Adjustment);
                    return finalList;
                // Add runs only the first time per name, because the cache check at the top
                // returns early afterwards, so this path never adds a duplicate key. Reading the
                // entry back returns the same array as finalList.
                case "MonauralNoiseReduction":
                case "TransientNoiseReduction":
                    finalList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.No);
                    finalList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Option3);
                    finalList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Option4);
                    this.performanceStringTable.Add(adjustmentName, finalList);

                    return this.performanceStringTable[adjustmentName];
                // Two slots, cached the same way as the cases above.
                case "BinauralNoiseReductionEnabled":
                    finalList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.No);
                    finalList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Yes);
                    this.performanceStringTable.Add(adjustmentName, finalList);

                    return this.performanceStringTable[adjustmentName];
                default:
                    // Names not listed here, and not already cached, go to the base overload.
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// Gets the adjustment indexed value tapers.
        /// </summary>
        /// <param name="adjustmentName">Name of adjustment.</param>
        /// <returns>
        /// List of IndexedValueTaper.
        /// </returns>
        public override IndexedValueTaper GetAdjustmentIndexedValueTaper(string adjustmentName)
        {
            // Each case builds three arrays, one per taper position, with one value per index: 24
            // values for the expansion ratio cases and 16 for the others.
            switch (adjustmentName)
            {
                case "ExpansionRatio":
                    // Enumerable.Repeat makes each array flat across its 24 indexes, stepping down
                    // from 1.00 to 0.85 to 0.70 from the first array to the third.
                    var expansionRatioFirstList = Enumerable.Repeat(1.00, 24).ToArray();
                    var expansionRatioSecondList = Enumerable.Repeat(0.85, 24).ToArray();
                    var expansionRatioThirdList = Enumerable.Repeat(0.70, 24).ToArray();
                    return new IndexedValueTaper(new List<double[]> { expansionRatioFirstList, expansionRatioSecondList, expansionRatioThirdList });
                case "TelecoilExpansionRatio":
                    var telecoilExpansionRatioFirstList = Enumerable.Repeat(1.00, 24).ToArray();
                    var telecoilExpansionRatioSecondList = Enumerable.Repeat(0.70, 24).ToArray();
                    // This is the only array here whose values vary by index: 0.30 at indexes 0
                    // and 1, falling by 0.025 per index to 0.20 at index 5, holding 0.20 through
                    // index 9 and 0.15 from index 10 to 23, for 24 values to match the other two.
                    var telecoilExpansionRatioThirdList = new double[] { 0.30, 0.30, 0.275, 0.25, 0.225, 0.20, 0.20, 0.20, 0.20, 0.20, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15, 0.15 };
                    return new IndexedValueTaper(new List<double[]> { telecoilExpansionRatioFirstList, telecoilExpansionRatioSecondList, telecoilExpansionRatioThirdList });
                case "MNR_SNROffsetdB":
                    // The first and third arrays are equal at -1.32, and the middle one is -2.78
                    // across all 16 indexes.
                    var noiseReductionFirstList = Enumerable.Repeat(-1.32, 16).ToArray();
                    var noiseReductionSecondList = Enumerable.Repeat(-2.78, 16).ToArray();
                    var noiseReductionThirdList = Enumerable.Repeat(-1.32, 16).ToArray();
                    return new IndexedValueTaper(new List<double[]> { noiseReductionFirstList, noiseReductionSecondList, noiseReductionThirdList });
                case "BNR_SNROffsetdB":
                    // The same first-and-third-equal pattern, at -6.59, with -7.67 in the middle.
                    var noiseReductionFirstListBinaural = Enumerable.Repeat(-6.59, 16).ToArray();
                    var noiseReductionSecondListBinaural = Enumerable.Repeat(-7.67, 16).ToArray();
                    var noiseReductionThirdListBinaural = Enumerable.Repeat(-6.59, 16).ToArray();
                    return new IndexedValueTaper(new List<double[]> { noiseReductionFirstListBinaural, noiseReductionSecondListBinaural, noiseReductionThirdListBinaural });
                case "MNR_GainRuleMaxAttendB":
                // Both names get one table: -11.99 in the first and third arrays and -10.02 in the
                // middle.
                case "BNR_GainRuleMaxAttendB":
                    var noiseReductionFirstListGainRuleMax = Enumerable.Repeat(-11.99, 16).ToArray();
                    var noiseReductionSecondListGainRuleMax = Enumerable.Repeat(-10.02, 16).ToArray();
                    var noiseReductionThirdListGainRuleMax = Enumerable.Repeat(-11.99, 16).ToArray();
                    return new IndexedValueTaper(new List<double[]> { noiseReductionFirstListGainRuleMax, noiseReductionSecondListGainRuleMax, noiseReductionThirdListGainRuleMax });
                default:
                    // Any other name, null included, is resolved by the base class.
                    return base.GetAdjustmentIndexedValueTaper(adjustmentName);
            }
        }
    }
}
