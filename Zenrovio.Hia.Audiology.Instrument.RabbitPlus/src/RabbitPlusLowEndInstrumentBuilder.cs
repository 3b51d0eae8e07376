/*
 * Adapts the QuailPlus low-end instrument builder for RabbitPlus. It swaps in its own taper lookup
 * and overrides the factories for the personal-assistant indicator adjustments and for accessory
 * microphone attenuation. Each indicator factory checks instrument features first and returns null
 * if they are missing; otherwise it passes the adjustment type to
 * TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType and returns what that gives.
 * Ready-to-assist factories need PersonalVoiceAssistant, while communication-failure factories
 * accept either PersonalVoiceAssistant or PersonalAssistantCommunicationFailureAlert. The
 * definition's NuanceTableMic feature controls both the accessory-mic attenuation object and an
 * extra Nuance adjustment added after the base class fills the instrument.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.RabbitPlus
{
  /// <summary>
  /// Everything not overridden here comes from the QuailPlus low-end builder, so factories for
  /// adjustments missing from this class follow the base behaviour.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class RabbitPlusLowEndInstrumentBuilder : QuailPlusLowEndInstrumentBuilder
  {
    /// <summary>
    /// Each call creates a new lookup; this builder does not cache one.
    /// </summary>
    public override HIATaperLookup GetTaperLookup() => (HIATaperLookup) new RabbitPlusLowEndTaperLookup();

    // PersonalAssistantReadyToAssistIndicatorEnabled
    protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
    {
      // Without PersonalVoiceAssistant the helper is skipped and null is returned. With it, the
      // result is whatever the helper returns for this instrument's CROS device type.
      return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
        ? (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorEnabledAdjustment>((IAudiologyInstrument) hiaInstrument)
        : (HIAInstrumentAdjustmentBase) null;
    }

    // PersonalAssistantReadyToAssistIndicatorFrequencyAdjustment
    protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
    {
      return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
        ? (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorFrequencyAdjustment>((IAudiologyInstrument) hiaInstrument)
        : (HIAInstrumentAdjustmentBase) null;
    }

    // PersonalAssistantReadyToAssistIndicatorLevelAdjustment
    protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
    {
      return hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant)
        ? (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantReadyToAssistIndicatorLevelAdjustment>((IAudiologyInstrument) hiaInstrument)
        : (HIAInstrumentAdjustmentBase) null;
    }

    // PersonalAssistantCommunicationFailureIndicatorEnabledAdjustment
    protected override HIAInstrumentAdjustmentBase
      CreatePersonalAssistantCommunicationFailureIndicatorEnabledAdjustment(HIAInstrument hiaInstrument)
    {
      // The negated AND returns null only when both features are absent. An instrument with just
      // PersonalAssistantCommunicationFailureAlert, or just PersonalVoiceAssistant, still reaches
      // the helper.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    // PersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment
    protected override HIAInstrumentAdjustmentBase
      CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
    {
      // Uses the same either-feature gate as the enabled adjustment, here for the frequency
      // adjustment.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    // PersonalAssistantCommunicationFailureIndicatorLevelAdjustment
    protected override HIAInstrumentAdjustmentBase
      CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
    {
      // Uses the same either-feature gate again, here for the level adjustment.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
    {
      // Unlike the indicator factories, this checks the instrument definition rather than Has. It
      // returns the stream-specific subclass, typed as the global adjustment, or null when the
      // definition lacks NuanceTableMic.
      return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic) ? (HIAGlobalStreamingAccessoryMicAttenuationAdjustment) new HIAStreamSpecificAccessoryMicAttenuationAdjustment() : (HIAGlobalStreamingAccessoryMicAttenuationAdjustment) null;
    }

    protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
      AudiologyInstrumentConfig audiologyInstrumentConfig,
      HIAInstrument audInst)
    {
      // The base fill runs first, so the inherited adjustments are attached before the
      // Nuance-specific one is considered.
      base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
      // Definitions without NuanceTableMic stop here and keep only what the base fill attached.
      if (!((AudiologyInstrumentBase) audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
        return;
      // Adds a new Nuance attenuation instance to this instrument through the static
      // HIAInstrumentBuilder helper.
      HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase) new HIANuanceAccessoryMicAttenuationAdjustment(), (IAudiologyInstrument) audInst);
    }
  }
}
