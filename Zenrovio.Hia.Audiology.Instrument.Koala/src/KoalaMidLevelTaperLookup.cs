/*
 * Maps adjustment names to two-point Taper values and to pairs of translated performance strings,
 * and hands any name it does not list to the TeslaTaperLookup base. GetAdjustmentTaper builds a
 * new Taper on every call. FillPerformanceStringList caches each string array it builds in
 * performanceStringTable under the adjustment name and returns the cached array on later calls. It
 * sizes that array from the taper it is given, so callers should pass the taper returned for the
 * same name.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Creates a taper lookup for the KoalaMidLevelLookup model instruments.
    /// </summary>
    public class KoalaMidLevelTaperLookup : TeslaTaperLookup
    {
        /// <summary>
        /// This method returns the taper for an adjustment
        /// </summary>
        /// <param name="adjustmentName"></param>
        /// <returns></returns>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names must match exactly. Suffixed variants such as _ProAkustik, IIC or Mandarin
            // either share a case with the plain name or get their own pair.
            switch (adjustmentName)
            {
                case "SMNRMaximumAttenuation":
                case "SMNRMaximumAttenuationIIC_ProAkustik":
                case "SMNRMaximumAttenuationIIC":
                    return new Taper(new double[] { -1, -6 });
                case "SMNRMaximumAttenuationMandarin":
                    return new Taper(new double[] { -1, -6.631 });
                case "SMNRMinimumAttenuation":
                    return new Taper(new double[] { -3, -3 });
                case "SMNRMinimumAttenuationMandarin":
                    return new Taper(new double[] { -5, -5 });
                case "SMNRExpansionThresholdOffsetSlope":
                    return new Taper(new[] { 0, 0.423 });
                case "AHLPerLevelMandarin":
                    return new Taper(new[] { 0, -0.1875 });
                case "SNROffsetDefault":
                    return new Taper(new[] { 3.763, 3.763 });
                case "SNROffsetDefaultIIC":
                    return new Taper(new[] { 3.763, 3.763 });
                case "SNROffsetDefaultMandarin":
                    return new Taper(new[] { 3.48, 3.48 });
                case "AHLPerLevel":
                    return new Taper(new[] { -1, -0.17 });
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    // 12.0 / 96.0 is 0.125, so this taper runs from 0 to 0.125.
                    return new Taper(new[] { 0, 12.0 / 96.0 });
                case "Expansion":
                case "ExpansionRIC":
                case "QuietGainReductionCUSTOM_ProAkustik":
                case "QuietGainReductionCUSTOM":
                case "QuietGainReductionRIC_ProAkustik":
                case "QuietGainReductionRIC":
                    // Mixing int and double literals makes new[] infer double[], so { 1, 0.7 }
                    // becomes a double array, just as the explicit double[] cases do.
                    return new Taper(new[] { 1, 0.7 }); // Kg
                case "MachineNoiseGainReduction":
                    return new Taper(new[] { 0, 0.078 });
                case "MusicAdaptation":
                case "MusicAdaptation_MusicMemoryEnvironment":
                    return new Taper(new double[] { 0, 1 });
            }

            // Names not matched above are resolved by the Tesla lookup.
            return base.GetAdjustmentTaper(adjustmentName);
        }

        /// <summary>
        /// This method contains an ordered enum of instrument performance strings
        /// </summary>
        /// <param name="adjustmentName"></param>
        /// <param name="taperForThisAdjustment"></param>
        /// <returns></returns>
        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // A cached array is returned as the same instance each time, so a change one caller
            // makes to an element is seen by later callers.
            if(performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The cases below write indexes 0 and 1, so the taper's Count must be at least 2 or
            // the write throws IndexOutOfRangeException. Any slots past index 1 stay null.
            string[] strings = new string[taperForThisAdjustment.Count];
            switch(adjustmentName)
            {
                case "Expansion":
                case "QuietGainReduction_ProAkustik":
                case "QuietGainReduction":
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                case "MachineNoiseGainReduction":
                case "NoiseOnlyGainReduction":
                case "SingleMicNoiseReduction":
                case "MusicAdaptation":
                case "SingleMicNoiseReduction_ProAkustik":
                    strings[0] = AudiologyTranslator.GetString(AudiologyStringKeys.strepsils);
                    strings[1] = AudiologyTranslator.GetString(AudiologyStringKeys.formaldehyde); // Noticeable effect - >= 6 dB reduction
                    // This runs only after ContainsKey found no entry, so a name is stored once
                    // and later calls return it at the check above.
                    performanceStringTable.Add(adjustmentName, strings);
                    return strings;
                case "MusicAdaptation_MusicMemoryEnvironment":
                    strings[0] = AudiologyTranslator.GetString(AudiologyStringKeys.zoloftwvrung2); // natural hearing
                    strings[1] = AudiologyTranslator.GetString(AudiologyStringKeys.formaldehyde); // Noticeable effect - >= 6 dB reduction
                    performanceStringTable.Add(adjustmentName, strings);
                    return strings;
            }
            // Strings for unlisted names come from the base and are not added to the table here.
            return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
        }
    }
}
