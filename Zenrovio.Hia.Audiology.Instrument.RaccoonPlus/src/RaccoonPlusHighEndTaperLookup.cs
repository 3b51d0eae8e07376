using InspireStringEnums;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.QuokkaPlus;

namespace Zenrovio.Hia.Audiology.Instrument.RaccoonPlus
{
    /// <summary>
    /// High-End RaccoonPlus instrument taper lookup
    /// </summary>
    public class RaccoonPlusHighEndTaperLookup : QuokkaPlusHighEndTaperLookup
    {
        /// <summary>
        /// Get a taper for the given adjustment for this instrument.
        /// </summary>
        /// <param name="adjustmentName">
        /// name of the ndf adjustment
        /// </param>
        /// <returns>
        /// The taper for the given adjustment.
        /// </returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // The name must match exactly; the comparison is case-sensitive.
            if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
            {
                // Three steps, with index 0, 1 and 2 holding 0, 50 and 100, labelled in that order
                // by FillPerformanceStringList.
                return new Taper(new[] { 0d, 50d, 100d });
            }
            return base.GetAdjustmentTaper(adjustmentName);
        }

        /// <summary>
        /// Get all the strings for the given performance spec.
        /// </summary>
        /// <param name="adjustmentName">
        /// Name of the performance or adjustment
        /// </param>
        /// <param name="taperForThisAdjustment">
        /// List of the values for which to get the performance strings.
        /// </param>
        /// <returns>
        /// The list of performance strings.
        /// </returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A table entry overrides the labels below, even for the attenuation adjustment.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The writes below assume the taper has at least three values, as GetAdjustmentTaper
            // returns for this name.
            var perfStringList = new string[taperForThisAdjustment.Count];
            if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
            {
                // Labels follow taper order: Off, Middle, On.
                perfStringList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.OnOff_Off); // 0
                perfStringList[1] = AudiologyTranslator.GetString(AudiologyStringKeys.Switchable_MiddleSetting); // 50
                perfStringList[2] = AudiologyTranslator.GetString(AudiologyStringKeys.OnOff_On); // 100
                return perfStringList;
            }

            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
