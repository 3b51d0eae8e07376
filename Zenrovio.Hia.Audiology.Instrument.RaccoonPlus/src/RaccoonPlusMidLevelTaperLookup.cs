/*
 * Supplies the taper and display labels for the table-mic streaming microphone attenuation in the
 * mid-level tier, matching RaccoonPlusLowEndTaperLookup. It passes other adjustment names to the
 * QuokkaPlus mid-level lookup.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.Instrument.RaccoonPlus
{
    public class RaccoonPlusMidLevelTaperLookup : QuokkaPlusMidLevelTaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
            {
                // Three steps, 0, 50 and 100, at indices 0 to 2, which the three labels below
                // fill.
                return new Taper(new List<double>
                {
                    0.0,
                    50.0,
                    100.0
                });
            }

            return base.GetAdjustmentTaper(adjustmentName);
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // An entry already in the table takes precedence over the labels built below,
            // including for the table-mic name.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // Sized from the caller's taper; the writes below need a Count of at least 3.
            var performanceStrings = new string[taperForThisAdjustment.Count];

            if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
            {
                // Labels follow taper order, from index 0 for 0 up to index 2 for 100.
                performanceStrings[0] = AudiologyTranslator.GetString(
                    AudiologyStringKeys.NUANCE_RACCOON_ACC_MIC_ATTENUATION_LOSS6_KEY);
                performanceStrings[1] = AudiologyTranslator.GetString(
                    AudiologyStringKeys.NUANCE_RACCOON_ACC_MIC_ATTENUATION_STANDARD_KEY);
                performanceStrings[2] = AudiologyTranslator.GetString(
                    AudiologyStringKeys.NUANCE_RACCOON_ACC_MIC_ATTENUATION_GAIN6_KEY);

                return performanceStrings;
            }

            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
