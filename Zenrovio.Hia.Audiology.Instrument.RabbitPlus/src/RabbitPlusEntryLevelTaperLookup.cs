/*
 * Supplies the entry-level tier's step values for five named adjustments and the labels for one of
 * them, passing every other name to the inherited QuailPlus entry-level lookup. GetAdjustmentTaper
 * builds a new Taper on each call, and FillPerformanceStringList gives one label per taper step.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.RabbitPlus
{
    /// <summary>
    /// TaperLookup for Rabbit Plus Entry Level
    /// </summary>
    ///
    /// <seealso cref="QuailPlusEntryLevelTaperLookup"/>
    public class RabbitPlusEntryLevelTaperLookup : QuailPlusEntryLevelTaperLookup
    {
        /// <summary>
        /// Gets the adjustment taper.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <returns> the taper </returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Matching is exact and case-sensitive, so other casings reach the base lookup. Each
            // MNR_AHL taper here has two steps: Ch0 stays at 0.0, while Ch1 pairs -1.5 with slope
            // 0.29688 at step 1.
            switch (adjustmentName)
            {
                case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom":
                    return new Taper(new List<double>() { 0.0, 0.0 });
                case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom":
                    return new Taper(new List<double>() { 0.0, -1.5 });
                case "MNR_AHL_SlopeBelowTk_Ch0_Custom":
                    return new Taper(new List<double>() { 0.0, 0.0 });
                case "MNR_AHL_SlopeBelowTk_Ch1_Custom":
                    return new Taper(new List<double>() { 0.0, 0.29688 });
                // Three steps, one for each label set in FillPerformanceStringList.
                case "NuanceTableMicStreamingMicrophoneAttenuation":
                    return new Taper(new List<double>() { 0.0, 50.0, 100.0 });
                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
        /// <summary>
        /// Fills the performance string list.
        /// </summary>
        /// <param name="adjustmentName">Name of the adjustment.</param>
        /// <param name="taperForThisAdjustment">The taper for this adjustment.</param>
        /// <returns>Array of strings</returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Labels stored in the inherited table take precedence over the three computed below.
            if (this.performanceStringTable.ContainsKey(adjustmentName))
            {
                return this.performanceStringTable[adjustmentName];
            }

            // The length comes from the taper passed in; writing indexes 0 to 2 needs at least
            // three steps, as GetAdjustmentTaper's taper has, or IndexOutOfRangeException is
            // thrown.
            var output = new string[taperForThisAdjustment.Count];
            if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
            {
                output[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.StrAccessoryMicAttenuationOff);
                output[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.StrAccessoryMicAttenuationModerate);
                output[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.StrAccessoryMicAttenuationMostAttn);
                return output;
            }
            // All other names, the MNR_AHL ones included, take their labels from the QuailPlus
            // entry-level lookup.
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
