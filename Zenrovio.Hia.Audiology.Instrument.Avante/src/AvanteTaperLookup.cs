/*
 * Maps adjustment names to taper values and matching display labels for Avante, and passes any
 * name it does not list to Roxo1TaperLookup. GetAdjustmentTaper builds a Taper from fixed values.
 * FillPerformanceStringList sizes its label array from that Taper's Count and stores the labels in
 * the inherited performanceStringTable, so later calls for the same name return the stored array.
 * Each label lines up with the taper entry at the same index.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;


namespace Zenrovio.Hia.Audiology.Instrument.Avante
{
    public class AvanteTaperLookup : Roxo1TaperLookup
    {
        /// <summary>
        /// Names match as exact, case-sensitive strings. The Expansion variants differ only in
        /// their second value: 0.7 for Expansion, 0.4 for ExpansionOTE and 0.3 for ExpansionRIC.
        /// </summary>
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            double[] tapers = null;
            switch (adjustmentName)
            {
                case "NoiseManagement":
                    tapers = new double[] { 0, -10 };
                    return new Taper(tapers);

                case "Expansion":
                    tapers = new double[] { 1.0, 0.7 };
                    return new Taper(tapers);

                case "ExpansionOTE":
                    tapers = new double[] { 1.0, 0.4 };
                    return new Taper(tapers);

                case "ExpansionRIC":
                    tapers = new double[] { 1.0, 0.3 };
                    return new Taper(tapers);

                case "CrossoverFrequency0":
                    // These are six descending values, one per crossover label built below, so
                    // index 0 (5750) pairs with the 6-channel label and index 5 (250) pairs with
                    // the 1-channel label.
                    tapers = new double[] { 5750, 3750, 2750, 1750, 750, 250 };
                    return new Taper(tapers);

                // Both wind noise names share one two-step taper.
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    tapers = new double[] { 0, 0.16667 };
                    return new Taper(tapers);

                default:
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }

        public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
        {
            // Stored labels are returned before the passed taper is read, so a later call with a
            // different Taper still gets the first array.
            if (performanceStringTable.ContainsKey(adjustmentName))
            {
                return performanceStringTable[adjustmentName];
            }

            // The array length comes from the passed taper. For CrossoverFrequency0, a Taper with
            // fewer than six entries makes the assignments below throw IndexOutOfRangeException.
            string[] s = new string[taperForThisAdjustment.Count];

            switch (adjustmentName)
            {
                case "NoiseManagement":
                // ExpansionOTE and ExpansionRIC are not listed here, so their labels come from the
                // base method.
                case "Expansion":
                case "WindNoiseGainReduction_ProAkustik":
                case "WindNoiseGainReduction":
                    s[0] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_Off);
                    s[1] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_On);
                    performanceStringTable.Add(adjustmentName, s);
                    return performanceStringTable[adjustmentName];

                case "CrossoverFrequency0":
                    s[0] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_8000Hz_6_channel);
                    s[1] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_7750Hz_5_channel);
                    s[2] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_5750Hz_4_channel);
                    s[3] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_3750Hz_3_channel);
                    s[4] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_1750Hz_2_channel);
                    s[5] = AudiologyTranslator.GetString(AudiologyStringKeys.PerformanceValue_100_Hz_750Hz_1_channel);
                    performanceStringTable.Add(adjustmentName, s);
                    return performanceStringTable[adjustmentName];

                default:
                    return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
            }
        }
    }
}
