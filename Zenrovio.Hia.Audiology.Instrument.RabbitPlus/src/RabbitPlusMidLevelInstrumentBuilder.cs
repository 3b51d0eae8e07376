/*
 * Adapts the QuailPlus mid-level instrument builder for RabbitPlus with the same overrides as the
 * low-end variant: its own taper lookup, personal-assistant indicator factories and accessory-mic
 * attenuation. Indicator factories check features with Has, return null if they are missing, and
 * otherwise delegate to TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType.
 * Ready-to-assist adjustments need PersonalVoiceAssistant; communication-failure adjustments need
 * either PersonalVoiceAssistant or PersonalAssistantCommunicationFailureAlert. If the instrument
 * definition supports NuanceTableMic, a stream-specific attenuation object is returned and a
 * Nuance attenuation adjustment is added after the base fill.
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
  /// Adjustments without an override here are built by the QuailPlus mid-level builder.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = false)]
  public class RabbitPlusMidLevelInstrumentBuilder : QuailPlusMidLevelInstrumentBuilder
  {
    /// <summary>
    /// Returns a new mid-level lookup on each call, so the mid-level taper values below are the
    /// ones this builder exposes.
    /// </summary>
    public override HIATaperLookup GetTaperLookup() => (HIATaperLookup) new RabbitPlusMidLevelTaperLookup();

    // PersonalAssistantReadyToAssistIndicatorEnabled
    protected override HIAInstrumentAdjustmentBase CreatePersonalAssistantReadyToAssistIndicatorEnabledAdjustment(
      HIAInstrument hiaInstrument)
    {
      // Null is returned without calling the helper when PersonalVoiceAssistant is missing;
      // otherwise the helper's result is passed through.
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
      // The condition is true only when both features are absent. For example, an instrument with
      // PersonalAssistantCommunicationFailureAlert but no PersonalVoiceAssistant still gets the
      // helper's result.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorEnabledAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    // PersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment
    protected override HIAInstrumentAdjustmentBase
      CreatePersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment(HIAInstrument hiaInstrument)
    {
      // Applies the same either-feature rule to the frequency adjustment.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorFrequencyAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    // PersonalAssistantCommunicationFailureIndicatorLevelAdjustment
    protected override HIAInstrumentAdjustmentBase
      CreatePersonalAssistantCommunicationFailureIndicatorLevelAdjustment(HIAInstrument hiaInstrument)
    {
      // Applies the same either-feature rule to the level adjustment.
      return !hiaInstrument.Has(AudiologyFeature.PersonalVoiceAssistant) &&
             !hiaInstrument.Has(AudiologyFeature.PersonalAssistantCommunicationFailureAlert)
        ? (HIAInstrumentAdjustmentBase) null
        : (HIAInstrumentAdjustmentBase) TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<FaradayPersonalAssistantCommunicationFailureIndicatorLevelAdjustment>((IAudiologyInstrument) hiaInstrument);
    }

    protected override HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
    {
      // The check uses the definition's SupportsAudiologyFeature instead of Has. Supported
      // definitions get a stream-specific attenuation instance typed as the global adjustment;
      // others get null.
      return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic) ? (HIAGlobalStreamingAccessoryMicAttenuationAdjustment) new HIAStreamSpecificAccessoryMicAttenuationAdjustment() : (HIAGlobalStreamingAccessoryMicAttenuationAdjustment) null;
    }

    protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
      AudiologyInstrumentConfig audiologyInstrumentConfig,
      HIAInstrument audInst)
    {
      // Calling the base first means all inherited adjustments are attached before the Nuance one
      // is added.
      base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
      // Without NuanceTableMic in the definition, the instrument keeps only the base adjustments.
      if (!((AudiologyInstrumentBase) audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.NuanceTableMic))
        return;
      // Adds a new Nuance attenuation adjustment through the static HIAInstrumentBuilder helper.
      HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase) new HIANuanceAccessoryMicAttenuationAdjustment(), (IAudiologyInstrument) audInst);
    }
  }
}
