/*
 * Supplies a high-end device with the taper table and display strings for twenty named indicator
 * and beep tone adjustments, and sends all other names to the inherited Lion high-end lookup.
 * GetAdjustmentTaper gives those names one shared shape of five descending values. The first
 * FillPerformanceStringList overload labels those values with five translated strings and caches
 * the array per name in performanceStringTable. The second overload handles only the power-on name
 * and the four memory indicator names: it lets caller-supplied strings replace the last slots and
 * keeps no cache.
 */
namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    using System.Collections.Generic;

    using InspireStringEnums;

    using Zenrovio.Hia.Audiology.Instrument.Lion;

    /// <summary>
    ///  Custom taper lookup class for nighthawk - high end device
    /// </summary>
    public class NightHawkHighEndTaperLookup : LionHighEndTaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper table.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns>
        /// Taper table.
        /// </returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Matching is exact and case-sensitive; any name that differs even slightly uses the
            // base taper.
            switch (adjustmentName)
            {
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIntermediateBeepTonesFrequency":
                case "TinnitusHomeIndicatorTonesFrequency":
                case "TinnitusMinIndicatorTonesFrequency":
                case "TinnitusMaxIndicatorTonesFrequency":
                case "TinnitusStepIndicatorTonesFrequency":
                case "BalanceHomeIndicatorTonesFrequency":
                case "BalanceMinIndicatorTonesFrequency":
                case "BalanceMaxIndicatorTonesFrequency":
                case "BalanceStepIndicatorTonesFrequency":
                case "Memory1IndicatorFrequency":
                case "Memory2IndicatorFrequency":
                case "Memory3IndicatorFrequency":
                case "Memory4IndicatorFrequency":
                case "PowerOnBeepTonesFrequency":
                case "AccessoryVolumeMaxIndicatorFrequency":
                case "AccessoryVolumeMinIndicatorFrequency":
                case "AccessoryVolumeStepIndicatorFrequency":
                    // Index 0 holds the largest value and index 4 the smallest. Both
                    // FillPerformanceStringList overloads write labels at indexes 0 to 4 in this
                    // same order, so this list and those writes must change together.
                    var taper = new List<double> { 2793.8, 2093, 1396.9, 1046.5, 523.24 };

                    return new Taper(taper);
                // Unlisted names, including null, are resolved by the Lion high-end lookup.
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        /// <summary>
        /// Fills the performance string list. This function is called from the base set PerformanceString method
        /// If you want to fill in any custom SG/FR adjustment PerformanceStrings then override this method.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <param name="taperForThisAdjustment">Taper for this adjustment.</param>
        /// <returns>
        /// New string containing the performance strings.
        /// </returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached name returns early. This keeps the later Add from meeting a duplicate key
            // and means one array instance is reused for that name.
            if (this.performanceStringTable.ContainsKey(adjustmentName))
            {
                return this.performanceStringTable[adjustmentName];
            }

            // The array length comes from the taper count, and indexes 0 to 4 are written below. A
            // taper from GetAdjustmentTaper for these names has exactly five values, so every slot
            // is filled.
            var performanceStringList = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIntermediateBeepTonesFrequency":
                case "TinnitusHomeIndicatorTonesFrequency":
                case "TinnitusMinIndicatorTonesFrequency":
                case "TinnitusMaxIndicatorTonesFrequency":
                case "TinnitusStepIndicatorTonesFrequency":
                case "BalanceHomeIndicatorTonesFrequency":
                case "BalanceMinIndicatorTonesFrequency":
                case "BalanceMaxIndicatorTonesFrequency":
                case "BalanceStepIndicatorTonesFrequency":
                case "Memory1IndicatorFrequency":
                case "Memory2IndicatorFrequency":
                case "Memory3IndicatorFrequency":
                case "Memory4IndicatorFrequency":
                case "PowerOnBeepTonesFrequency":
                case "AccessoryVolumeMaxIndicatorFrequency":
                case "AccessoryVolumeMinIndicatorFrequency":
                case "AccessoryVolumeStepIndicatorFrequency":
                    // The strings follow taper order, so the label at index 1 describes the value
                    // 2093.
                    performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeHundredFiftyOne);
                    performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeHundredFifty);
                    performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.FourHundredSeventeen);
                    performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.FiveHundredSixtyFour);
                    performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.FourHundredSixtyThree);

                    // The array is returned from the table, so the first call and every cached
                    // call return the same object.
                    this.performanceStringTable.Add(adjustmentName, performanceStringList);
                    return this.performanceStringTable[adjustmentName];
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// Each call allocates a fresh array and leaves performanceStringTable untouched, so any
        /// caller changes to the result do not reach the cache.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            var performanceStringList = new string[taperForThisAdjustment.Count];

            // This set is narrower than the twenty names in the other methods; the tone frequency
            // names for volume control, tinnitus, balance and accessory volume all fall through to
            // the base overload.
            if (adjustmentName == "PowerOnBeepTonesFrequency" || 
                adjustmentName == "Memory1IndicatorFrequency" ||
                adjustmentName == "Memory2IndicatorFrequency" ||
                adjustmentName == "Memory3IndicatorFrequency" ||
                adjustmentName == "Memory4IndicatorFrequency")
            {
                performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeHundredFiftyOne);
                performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.ThreeHundredFifty);
                performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.FourHundredSeventeen);
                performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.FiveHundredSixtyFour);
                performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.FourHundredSixtyThree);

                // The supplied strings fill the final list.Length slots in order. For example, a
                // taper count of 5 and a three-item list puts list[0], list[1] and list[2] into
                // slots 2, 3 and 4, and slots 0 and 1 keep their defaults. A list longer than the
                // taper count would give a negative start index.
                var j = 0;
                for (var i = taperForThisAdjustment.Count - list.Length; i < taperForThisAdjustment.Count; i++)
                {
                    performanceStringList[i] = list[j];
                    j++;
                }

                return performanceStringList;
            }

            // Names outside the set are resolved by the Lion high-end overload with the same
            // arguments.
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }
    }
}
