/*
 * Maps the performance text for noise reduction adjustments, covering both the _ProAkustik and
 * plain names, where the parent lookup covers only _ProAkustik.
 */
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument.IndriInchworm
{
    /// <summary>
    /// Leech/Indri/Inchworm high-end instrument taper lookup.
    /// </summary>
    internal class LeechHighEndTaperLookup : IndriInchwormHighEndTaperLookup
    {
        /// <inheritdoc/>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // The array length follows the taper, so the two writes need at least two entries. For
            // "WindNoiseGainReduction", the parent taper {0, 0.125, 0.25} gives three entries, and
            // ret[2] is left null.
            var ret = new string[taperForThisAdjustment.Count];
            switch (adjustmentName)
            {
                case "QuietGainReduction_ProAkustik":
                case "SMNRMaximumAttenuation_ProAkustik":
                case "WindNoiseGainReduction_ProAkustik":
                case "SingleMicNoiseReduction_ProAkustik":
                case "QuietGainReduction":
                case "SMNRMaximumAttenuation":
                case "WindNoiseGainReduction":
                case "SingleMicNoiseReduction":
                    ret[0] = AudiologyTranslator.GetString(AudiologyStringKeys.TwoChannel_Increased_Gain_Reduction);
                    ret[1] = AudiologyTranslator.GetString(AudiologyStringKeys.OneChannel_Increased_Gain_Reduction);
                    return ret;
            }

            // Any other name falls through to the high-end parent's mapping.
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
