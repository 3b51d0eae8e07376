/*
 * Gives twenty beep, indicator and accessory-volume tone adjustments a fixed five-step taper and
 * matching tone labels, and sends every other adjustment name to the inherited low-end lookup.
 * GetAdjustmentTaper supplies the step values. The two-argument FillPerformanceStringList turns a
 * taper into one label per step and caches that array in the inherited performanceStringTable. The
 * three-argument overload builds an uncached list that mixes default labels with labels from the
 * caller.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.Lion;

namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    public class NightHawkLowEndTaperLookup : LionLowEndTaperLookup
    {
        /// <summary>
        /// Names are matched by exact, case-sensitive comparison, and a null name reaches the
        /// default branch.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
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
                    // A new Taper is built on each call from the same five values, ordered highest
                    // to lowest. The label arrays below are filled index for index in this order.
                    return new Taper(new double[]
                    {
                        2793.8,
                        2093.0,
                        1396.9,
                        1046.5,
                        523.24
                    });

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cache hit returns the stored array itself, so every caller for a name shares one
            // instance and the taper argument is not read.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array is sized from the taper, but the case below writes indices 0 to 4, so a
            // taper with fewer than five steps makes those writes throw IndexOutOfRangeException.
            string[] performanceStringList = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                // These are the same names as in GetAdjustmentTaper except
                // PowerOnBeepTonesFrequency, whose labels therefore come from the base class.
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
                case "AccessoryVolumeMaxIndicatorFrequency":
                case "AccessoryVolumeMinIndicatorFrequency":
                case "AccessoryVolumeStepIndicatorFrequency":
                    performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T6);
                    performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T7);
                    performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T8);
                    performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T9);
                    performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T10);

                    // The array is cached only after all five labels are set, and the ContainsKey
                    // check above keeps Add from meeting a name that is already stored.
                    performanceStringTable.Add(adjustmentName, performanceStringList);

                    return performanceStringTable[adjustmentName];

                // For unlisted names the array allocated above is dropped and the base result is
                // returned instead.
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// Caller-supplied labels replace the trailing default labels, and this overload neither
        /// reads nor writes performanceStringTable.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            string[] performanceStringList = new string[taperForThisAdjustment.Count];

            // Only the power-on and four memory names take this path. The volume, tinnitus,
            // balance and accessory names go to the base overload here, even though they get the
            // five-step taper above.
            if (
                adjustmentName == "PowerOnBeepTonesFrequency"
                || adjustmentName == "Memory1IndicatorFrequency"
                || adjustmentName == "Memory2IndicatorFrequency"
                || adjustmentName == "Memory3IndicatorFrequency"
                || adjustmentName == "Memory4IndicatorFrequency"
            )
            {
                performanceStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T6);
                performanceStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T7);
                performanceStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T8);
                performanceStringList[3] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T9);
                performanceStringList[4] = AudiologyTranslator.GetString(AudiologyStringKeys.Instrument_Tone_T10);

                int i = 0;
                // The list is right-aligned into the array. With a five-step taper and a two-entry
                // list, j runs from 3 to 4, so slots 3 and 4 take list[0] and list[1], and slots 0
                // to 2 keep the T6, T7 and T8 labels. An empty list leaves every default in place.
                for (int j = taperForThisAdjustment.Count - list.Length; j < taperForThisAdjustment.Count; j++)
                {
                    performanceStringList[j] = list[i];
                    i++;
                }

                // A new array is returned on each call, so a caller that changes it affects no
                // other call.
                return performanceStringList;
            }
            else
            {
                return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
            }
        }
    }
}
