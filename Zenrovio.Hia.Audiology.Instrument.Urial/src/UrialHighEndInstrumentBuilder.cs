/*
 * Extends the RaccoonPlus high-end builder with Urial high-end tapers and a tuning-assistant
 * ready-to-assist indicator. Three Create overrides produce the enabled, frequency and level
 * adjustments only when the instrument has the TuningAssistant feature, and return null otherwise.
 * AddIndicatorManagers reads adjustments with those names from audInst.Adjustments, wires them
 * into a PersonalAssistantIndicator and registers it with the instrument's indicator manager.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RaccoonPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.Urial
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class UrialHighEndInstrumentBuilder : RaccoonPlusHighEndInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new UrialHighEndTaperLookup();
        }

        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // The parent's indicators are registered first, and this method only adds to what the
            // base call set up.
            base.AddIndicatorManagers(audInst);

            // Tuning Assistant
            if (audInst.Adjustments.ContainsKey("TuningAssistantReadyToAssistIndicatorEnabled"))
            {
                // Only the enabled key is tested. The frequency and level entries below are read
                // by index, so they must exist whenever the enabled one does.
                var isEnabledAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorEnabled"];
                var frequencyAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorFrequency"];
                var levelAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorLevel"];

                // The constructor takes level before frequency, which is the reverse of the fetch
                // order above. Swapping these arguments would mix up the two adjustments.
                var tuningAssistantReadyIndicatorManager =
                    new PersonalAssistantIndicator(
                        IndicatorID.TuningAssistantReadyToAssist,
                        isEnabledAdjustment,
                        levelAdjustment,
                        frequencyAdjustment);

                audInst.IndicatorMgr.Indicators.Add(
                    IndicatorID.TuningAssistantReadyToAssist,
                    tuningAssistantReadyIndicatorManager);
            }
        }

        /// <summary>
        /// Returns null when the instrument lacks AudiologyFeature.TuningAssistant. Otherwise
        /// CreateAdjustmentIfSupportedByCrosDeviceType decides whether the Faraday enabled
        /// adjustment is created.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                    ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument)
                    : null;
        }

        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                   ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument)
                   : null;
        }

        /// <summary>
        /// The same feature gate applies to all three adjustments, so an instrument without the
        /// feature gets none of them.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                   ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument)
                   : null;
        }
    }

}
