/*
 * Builds SlothPlus flagship instruments on top of the RabbitPlus flagship builder, replacing its
 * taper lookup and its three tuning-assistant "ready to assist" adjustments (enabled, frequency,
 * level). Each adjustment is created through TeslaInstrumentBuilder with a Faraday adjustment
 * type, and only when the instrument has the TuningAssistant feature. After the base indicator
 * managers are added, those adjustments, looked up by name in the instrument's adjustment map,
 * feed a PersonalAssistantIndicator. That step finds nothing to wire unless the adjustments are
 * already in the map.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.RabbitPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Indicators;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.Instrument.SlothPlus
{
    /// <summary>
    /// Summary description for SlothPlusFlagshipInstrumentBuilder.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SlothPlusFlagshipInstrumentBuilder : RabbitPlusFlagshipInstrumentBuilder
    {
        /// <summary>
        /// Returns a fresh SlothPlus lookup on every call rather than a shared instance.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new SlothPlusFlagshipTaperLookup();
        }

        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            base.AddIndicatorManagers(audInst);

            // Only the enabled key gates this block, so the frequency and level lookups below rely
            // on being present whenever it is.
            if (audInst.Adjustments.ContainsKey("TuningAssistantReadyToAssistIndicatorEnabled"))
            {
                IInstrumentAdjustment enabledAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorEnabled"];
                IInstrumentAdjustment freqAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorFrequency"];
                IInstrumentAdjustment levelAdjustment = audInst.Adjustments["TuningAssistantReadyToAssistIndicatorLevel"];

                // The constructor takes level before frequency, the reverse of the order the
                // adjustments are read above.
                var personalAssistantIndicator = new PersonalAssistantIndicator(IndicatorID.TuningAssistantReadyToAssist, enabledAdjustment, levelAdjustment, freqAdjustment);
                audInst.IndicatorMgr.Indicators.Add(IndicatorID.TuningAssistantReadyToAssist, personalAssistantIndicator);
            }
        }

        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
        {
            // Returning null when the instrument lacks the TuningAssistant feature means no
            // enabled adjustment is produced for it; the frequency and level methods below follow
            // the same rule.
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

        protected override HIAInstrumentAdjustmentBase CreateTuningAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
        {
            return hiaInstrument.Has(AudiologyFeature.TuningAssistant)
                ? TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayTuningAssistantReadyToAssistIndicatorLevelAdjustment>(hiaInstrument)
                : null;
        }
    }
}
