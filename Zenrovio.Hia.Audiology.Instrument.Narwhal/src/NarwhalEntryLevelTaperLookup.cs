/*
 * Supplies value lists (tapers) and matching display labels for adjustments of the entry-level
 * Narwhal instrument. It overrides the Koala entry-level lookup for the tone-frequency adjustments
 * and the remote control type, and passes every other name to the base class. GetAdjustmentTaper
 * fixes a five-entry taper for the tone adjustments. The FillPerformanceStringList overloads then
 * build labels in which position i describes taper entry i. The two-argument overload caches its
 * results in the inherited performanceStringTable, while the three-argument overload builds a new
 * array on every call.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    public class NarwhalEntryLevelTaperLookup : KoalaEntryLevelTaperLookup
    {
        /// <summary>
        /// Names are matched exactly and case-sensitively. A name not listed here, including null,
        /// falls through to the base lookup.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIncreaseBeepTonesFrequency":
                case "VCDecreaseBeepTonesFrequency":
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
                    // All eighteen names get the same five values, ordered from largest to
                    // smallest. The label builders below write exactly indices 0 to 4, so they
                    // depend on this length.
                    return new Taper(new[] { 2793.8, 2093d, 1396.9, 1046.5, 523.24 });
            }
            return base.GetAdjustmentTaper(adjustmentName);
        }

        
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The cache is consulted before the switch, so any array already stored under this
            // name is returned as is. Callers receive the stored array itself, not a copy.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return (performanceStringTable[adjustmentName]);
            }
                
            // The array is sized from the taper, so the tone case needs at least five entries and
            // the remote control case at least three.
            var toReturn = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                case "VolumeControlBeepTonesFrequency":
                case "VCMaxBeepTonesFrequency":
                case "VCMinBeepTonesFrequency":
                case "VCIncreaseBeepTonesFrequency":
                case "VCDecreaseBeepTonesFrequency":
                case "TinnitusHomeIndicatorTonesFrequency":
                case "TinnitusMinIndicatorTonesFrequency":
                case "TinnitusMaxIndicatorTonesFrequency":
                case "TinnitusStepIndicatorTonesFrequency":
                case "BalanceHomeIndicatorTonesFrequency":
                case "BalanceMinIndicatorTonesFrequency":
                case "BalanceMaxIndicatorTonesFrequency":
                case "BalanceStepIndicatorTonesFrequency":
                // PowerOnBeepTonesFrequency has a taper above but is not listed here, so this
                // overload sends it to the base class.
                case "Memory1IndicatorFrequency":
                case "Memory2IndicatorFrequency":
                case "Memory3IndicatorFrequency":
                case "Memory4IndicatorFrequency":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_med);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_low);
                    toReturn[3] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high_to_low);
                    toReturn[4] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_off);
                    // Add cannot meet a duplicate key here, because the ContainsKey check above
                    // found none for this name.
                    performanceStringTable.Add(adjustmentName, toReturn);
                    return (performanceStringTable[adjustmentName]);
                case "RemoteControlType":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption1);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption2);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption3);
                    // Not stored in the cache, so these three labels are translated again on every
                    // call.
                    return (toReturn);
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// For the power-on and memory indicator names, this starts from the five default tone
        /// labels and replaces the last list.Length of them with the caller's strings. Other names
        /// go to the base overload.
        /// </summary>
        public override string[] FillPerformanceStringList(string adjustmentName, string[] list, Taper taperForThisAdjustment)
        {
            var toReturn = new string[taperForThisAdjustment.Count];
            if ((adjustmentName == "PowerOnBeepTonesFrequency") ||
                (adjustmentName == "Memory1IndicatorFrequency") ||
                (adjustmentName == "Memory2IndicatorFrequency") ||
                (adjustmentName == "Memory3IndicatorFrequency") ||
                (adjustmentName == "Memory4IndicatorFrequency"))
            {
                toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high);
                toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_med);
                toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_low);
                toReturn[3] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high_to_low);
                toReturn[4] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_off);
                // Example: with a five-entry taper and a two-item list, z runs 3 to 4, so list[0]
                // and list[1] replace the high-to-low and off labels. An empty list replaces
                // nothing. The list must not be longer than the taper, or z would start below
                // zero.
                for (int z = taperForThisAdjustment.Count - list.Length, i = 0; z < taperForThisAdjustment.Count; z++, i++)
                {
                    toReturn[z] = list[i];
                }
                return toReturn;
            }
            return base.FillPerformanceStringList(adjustmentName, list, taperForThisAdjustment);
        }
    }
}
