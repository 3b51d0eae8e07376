/*
 * Extends the RaccoonPlus mid-level builder with Urial mid-level tapers and a tuning-assistant
 * ready-to-assist indicator. The enabled, frequency and level adjustments are created only for
 * instruments having the TuningAssistant feature, and are null otherwise. AddIndicatorManagers
 * looks those three up by name in audInst.Adjustments, builds a PersonalAssistantIndicator from
 * them and adds it to the instrument's indicator manager.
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
    public class UrialMidLevelInstrumentBuilder : RaccoonPlusMidLevelInstrumentBuilder
    {
        public override HIATaperLookup GetTaperLookup()
        {
            return new UrialMidLevelTaperLookup();
        }

        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // The parent's indicators are added before this one, and the override only appends.
            base.AddIndicatorManagers(audInst);

            // Tuning Assistant
            if (audInst.Adjustments.ContainsKey("TuningAssistantReadyToAssistIndicatorEnabled"))
            {
                // Only this key is checked before entering the block. The frequency and level
                // lookups that follow rely on those entries being present alongside it.
                var isEnabledAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorEnabled"];
                var frequencyAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorFrequency"];
                var levelAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorLevel"];

                // Argument order is enabled, level and then frequency, which differs from the
                // order the adjustments were fetched in.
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
        /// Gives null for instruments without AudiologyFeature.TuningAssistant. Otherwise
        /// CreateAdjustmentIfSupportedByCrosDeviceType decides whether the Faraday adjustment is
        /// produced.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                    ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorEnabledAdjustment>(hiaInstrument)
                    : null;
        }

        /// <summary>
        /// The same feature gate is applied to the frequency adjustment type.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                   ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorFrequencyAdjustment>(hiaInstrument)
                   : null;
        }

        /// <summary>
        /// All three factories share the gate, so a feature-less instrument gets no
        /// tuning-assistant indicator adjustments from them.
        /// </summary>
        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                   ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument)
                   : null;
        }
    }
}
