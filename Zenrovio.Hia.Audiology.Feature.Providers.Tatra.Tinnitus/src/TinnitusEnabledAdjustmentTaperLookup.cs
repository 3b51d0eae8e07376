using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using System.Text;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Maps the tinnitus on/off adjustment to two steps whose second value depends on the device's
    /// CROS/BiCROS type.
    /// </summary>
    internal class TinnitusEnabledAdjustmentTaperLookup<I> : AdjustmentTaperLookupBase<I>, ITaperLookup<HIATinnitusEnabledAdjustment> where I : IAudiologyInstrument
    {
        /// <summary>
        /// Constructor for a TinnitusEnabledAdjustmentTaperLookup
        /// </summary>
        /// <param name="instrument">Instrument used for the TinnitusEnabledAdjustmentTaperLookup</param>
        public TinnitusEnabledAdjustmentTaperLookup(I instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Function to get the taper for the provided adjustment
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <returns>The taper for the provided adjustment</returns>
        public Taper GetAdjustmentTaper(HIATinnitusEnabledAdjustment adjustment)
        {
            // For a CrosBother device both steps hold 0.0, so the setting cannot be turned off.
            // For any other type the second step holds 1.0, the off value.
            double disabledValue = (adjustment.ParentMemory.ParentInstrument.CrosBiCrosDeviceType == Definition.CrosBiCrosDeviceType.CrosBother) ? 0.0 : 1.0;
            // Step 0 always holds 0.0. Only step 1 changes with the device type.
            return new Taper(new double[] { 0.0, disabledValue });
        }

        /// <summary>
        /// Function to fill the performance string list for the provided adjustment and taper
        /// </summary>
        /// <param name="adjustment">Adjustment to get performance string list for</param>
        /// <param name="taper">Taper for the provided adjustment</param>
        /// <returns>Performance string list for the provided adjustment and taper</returns>
        public string[] FillPerformanceStringList(HIATinnitusEnabledAdjustment adjustment, Taper taper)
        {
            // Uses the same device type test as the taper, so the labels match the values: two
            // "On" labels when both values are 0.0.
            bool isCrosBother = adjustment.ParentMemory.ParentInstrument.CrosBiCrosDeviceType == Audiology.Definition.CrosBiCrosDeviceType.CrosBother;
            string[] performanceStrings = new string[2];
            performanceStrings[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.On);
            // For any other device type the second step shows the off label, matching its 1.0
            // value.
            if (!isCrosBother)
            {
                performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.BiCros_Off);
            }
            else
            {
                performanceStrings[1] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.On);
            }
            return performanceStrings;
        }

        /// <summary>
        /// Function to get a named taper scaling curve
        /// </summary>
        /// <param name="adjustment">Adjustment to get taper for</param>
        /// <param name="name">Name of taper scaling curve</param>
        /// <returns>Taper scaling factor for the provided adjustment and name</returns>
        public Taper GetNamedAdjustmentTaper(HIATinnitusEnabledAdjustment adjustment, string name)
        {
            // No named curves exist for the on/off setting, so every name gives null.
            return null;
        }
    }
}
