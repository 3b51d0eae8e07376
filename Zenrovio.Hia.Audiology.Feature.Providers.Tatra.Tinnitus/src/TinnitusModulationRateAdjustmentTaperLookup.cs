using System.Text;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Maps the modulation rate adjustment to four steps, with labels and named curves that hold
    /// one value for each step.
    /// </summary>
    internal class TinnitusModulationRateAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<HIATinnitusModulationRateAdjustment> where I : IAudiologyInstrument
    {
        /// <summary>
        /// Constructor for a TinnitusModulationRateAdjustmentTaperLookup
        /// </summary>
        /// <param name="instrument">Instrument used for the TinnitusModulationRateAdjustmentTaperLookup</param>
        public TinnitusModulationRateAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Function to fill the performance string list for the provided adjustment and taper
        /// </summary>
        /// <param name="adjustment">Adjustment to get performance string list for</param>
        /// <param name="taper">Taper for the provided adjustment</param>
        /// <returns>Performance string list for the provided adjustment and taper</returns>
        public string[] FillPerformanceStringList(HIATinnitusModulationRateAdjustment adjustment, Taper taper)
        {
            string[] performanceStrings = new string[4];
            // Labels in order of rising rate: 0 Hz, the "PT2" rate, 1 Hz, then 5 Hz, at the same
            // indexes as taper steps 0 to 3.
            performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRate_0Hz);
            performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRate_PT2Hz);
            performanceStrings[2] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRate_1Hz);
            performanceStrings[3] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusModulationRate_5Hz);
            return performanceStrings;
        }

        /// <summary>
        /// Function to get the taper for the provided adjustment
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <returns>The taper for the provided adjustment</returns>
        public Taper GetAdjustmentTaper(HIATinnitusModulationRateAdjustment adjustment)
        {
            // Step values 0 to 3 match the four labels. Each named curve below also needs four
            // entries.
            return new Taper(new double[] { 0, 1, 2, 3 });
        }

        /// <summary>
        /// Function to get a named taper scaling curve
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <param name="name">Name of taper scaling curve</param>
        /// <returns>Taper scaling factor for the provided adjustment and name</returns>
        public Taper GetNamedAdjustmentTaper(HIATinnitusModulationRateAdjustment adjustment, string name)
        {
            // Each named curve gives the value to use for a given rate step. For example, at step
            // 2 (1 Hz) the three curves give 1, 2 and 3.
            switch (name)
            {
                // At step 0 (0 Hz) this curve holds 0 and at every other step it holds 1, so only
                // steps 1 to 3 get 1.
                case "TinnitusTherapyFluctuationControlEnable":
                    return new Taper(new double[] { 0, 1, 1, 1 });
                // Channel 0 holds 4 at the two lowest rate steps, then 2, then 1.
                case "TinnitusTherapyPowerFluctuationCh0":
                    return new Taper(new double[] { 4, 4, 2, 1 });
                // Channel 1 holds 8 at the two lowest rate steps, then 3, then 2.
                case "TinnitusTherapyPowerFluctuationCh1":
                    return new Taper(new double[] { 8, 8, 3, 2 });
                // Any other name, including null, gives null. Names are matched by exact,
                // case-sensitive string comparison.
                default:
                    return null;
            }
        }
    }
}
