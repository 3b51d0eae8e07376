/*
 * Supplies tapers and display labels for adjustments of the high-end Narwhal instrument,
 * overriding the Koala high-end lookup. It handles SpatialHearingEnabled as a two-state setting
 * and the tone-frequency adjustments as one shared five-value taper. It also supplies labels for
 * RemoteControlType, and leaves every other name to the base class. Label arrays line up by index
 * with the taper from GetAdjustmentTaper. The two-argument overload keeps them in the inherited
 * performanceStringTable, and the three-argument overload lets the caller override the trailing
 * labels of the power-on and memory indicators.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.Koala;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.Narwhal
{

    public class NarwhalHighEndTaperLookup : KoalaHighEndTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            switch (adjustmentName)
            {
                case "SpatialHearingEnabled":
                    // Index 0 is paired with the disabled label and index 1 with the enabled label
                    // in FillPerformanceStringList.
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
                    // Eighteen names share these five values, ordered from largest to smallest;
                    // each label array built below has one label per value, in the same order.
                    return new Taper(new[] { 2793.8, 2093d, 1396.9, 1046.5, 523.24 });
            }
            return base.GetAdjustmentTaper(adjustmentName);
        }
        
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Cached arrays are returned directly, as the same array object, and they take
            // precedence over every case below.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return (performanceStringTable[adjustmentName]);
            }
            
            // The size comes from the taper, so RemoteControlType relies on the base taper having
            // at least three entries.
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
                // PowerOnBeepTonesFrequency is not among these cases; in this overload it reaches
                // the base class.
                case "Memory4IndicatorFrequency":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_med);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_low);
                    toReturn[3] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_high_to_low);
                    toReturn[4] = AudiologyTranslator.GetString(AudiologyStringKeys.beep_frequency_off);
                    // Safe from duplicate keys, since execution only reaches this point when
                    // ContainsKey returned false above.
                    performanceStringTable.Add(adjustmentName, toReturn);
                    return (performanceStringTable[adjustmentName]);
                case "RemoteControlType":
                    toReturn[0] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption1);
                    toReturn[1] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption2);
                    toReturn[2] = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlTypeOption3);
                    // This result skips the cache, so repeated calls build new arrays.
                    return (toReturn);  
                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }

        /// <summary>
        /// For the power-on and memory indicator names, this returns the five default tone labels
        /// with the last list.Length entries taken from the caller. Other names go to the base
        /// overload.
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
                // For example, with a five-entry taper and a one-item list, only index 4 is
                // replaced by list[0]. A list with as many items as the taper replaces all five
                // labels, and a longer list is not allowed.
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
