/*
 * Supplies tapers and display labels for adjustments of the flagship Narwhal instrument, extending
 * the Koala flagship lookup. SpatialHearingEnabled gets a two-entry taper and disabled/enabled
 * labels. The tone-frequency adjustments get one shared five-entry taper with five labels, and
 * RemoteControlType gets three labels. Any other name is answered by the base class. The
 * two-argument label overload stores its results in the inherited performanceStringTable, keyed by
 * name. The three-argument overload rebuilds its array on each call and lets the caller replace
 * the trailing labels.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{
    public class NarwhalFlagshipTaperLookup : KoalaFlagshipTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "SpatialHearingEnabled":
                    // Two entries, so the label list below needs exactly indices 0 and 1: entry 0
                    // pairs with the disabled label, and entry 1 with the enabled one.
                    return new Taper(new[] { 0d, 1d });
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
                    // One shared taper for eighteen names, ordered from largest to smallest value.
                    // Its length of five is what the label code below relies on.
                    return new Taper(new[] { 2793.8, 2093d, 1396.9, 1046.5, 523.24 });
            }
            return base.GetAdjustmentTaper(adjustmentName);
        }
        
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A hit returns the stored array before any case is examined, so changes to the switch
            // below do not reach names that are already cached.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return (performanceStringTable[adjustmentName]);
            }
                

            // Sized by the taper count, so each case's taper must have at least as many entries as
            // the indices that case writes.
            var toReturn = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                case "SpatialHearingEnabled":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.disabled);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.enabled);
                    performanceStringTable.Add(adjustmentName, toReturn);
                    return (performanceStringTable[adjustmentName]);
                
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
                // PowerOnBeepTonesFrequency is absent from this list, so this overload hands it to
                // the base class even though a taper is defined for it above.
                case "Memory4IndicatorFrequency":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_med);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_low);
                    toReturn[3] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high_to_low);
                    toReturn[4] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_off);
                    // Because the cache was checked first, Add cannot hit an existing key here.
                    // Later calls for any of these names return this same array.
                    performanceStringTable.Add(adjustmentName, toReturn);
                    return (performanceStringTable[adjustmentName]);
                case "RemoteControlType":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption1);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption2);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption3);
                    // Not added to the cache, so each call allocates and translates these labels
                    // again.
                    return (toReturn);                    
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// For PowerOnBeepTonesFrequency and the four memory indicators, this overwrites the tail
        /// of the default five labels with the caller's list and returns the result without caching
        /// it.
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
                // The loop begins at the taper count minus the list length. With five entries and
                // a three-item list, indices 2 to 4 take list[0] to list[2], and only the high and
                // medium labels remain. The list must not be longer than the taper.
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
