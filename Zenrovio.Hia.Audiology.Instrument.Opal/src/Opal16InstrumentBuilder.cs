/*
 * Decides which adjustment objects a 16-channel Opal instrument receives by overriding the factory
 * methods of Topaz16NXInstrumentBuilder. Each Create override returns a new adjustment, returns
 * null to leave that adjustment out, or chooses between the two by asking the instrument
 * definition whether it supports an AudiologyFeature.
 * FillInstrumentSpecificInstrumentsWithAdjustmentsObjects runs the base fill first. Then, only for
 * wireless-capable definitions, it adds the shared Opal wireless set and a chain of ear-to-ear,
 * beep-tone and phone-alert adjustments gated by feature and firmware checks. GetTaperLookup
 * supplies the Opal taper type.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument.Opal
{
    /// <summary>
    /// Inherits all Topaz 16 NX building behaviour and changes only the adjustment choices below
    /// and the taper lookup type.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=false)]
    public class Opal16InstrumentBuilder : Topaz16NXInstrumentBuilder
    {
        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The push-button mixed adjustment is created unconditionally; the instrument argument is
        /// not consulted.
        /// </summary>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        /// <summary>
        /// Medium push-and-hold and push-and-hold memory switching are both withheld for this model
        /// by returning null.
        /// </summary>
        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Among the Create overrides here, this is the only one that passes the instrument to the
        /// adjustment's constructor.
        /// </summary>
        protected override HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            return new HIAOverrideEarToEarAdjustment(ai);
        }

        /// <summary>
        /// Withheld when either HideAccessoriesScreen or HideStreamingAccessories is supported. A
        /// definition with only HideStreamingAccessories gets null; one with neither gets a new
        /// instance.
        /// </summary>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories) ? null : new HIAAudioStreamingOverrideEnabled();
        }

        /// <summary>
        /// Uses the same two hide checks as the streaming override above, so for a given definition
        /// both adjustments are present or both are absent.
        /// </summary>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen) || ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories) ? null : new HIAAudioStreamingMicrophoneEnabledPerMemory();
        }

        /// <summary>
        /// All five reminder factories from here return null, so this builder supplies no reminder
        /// beep or date-interval adjustments.
        /// </summary>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
        {
            return null;
        }

        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The feature-gated factories from here on follow one pattern: a new adjustment when the
        /// definition reports the feature, otherwise null.
        /// </summary>
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning) ? new HIASelfLearningEnable() : (HIASelfLearningEnable)null;
        }

        /// <summary>
        /// Takes the definition rather than the instrument, but checks the same
        /// AutomaticAdaptiveDirectionalityPlus feature as CreateHIAAADAvailableAdjustment, so both
        /// are produced together.
        /// </summary>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            return definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus) ? new HIADirectionalityPlusAdjustment() : (HIADirectionalityPlusAdjustment)null;
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus) ? new HIAAADAvailable() : (HIAAADAvailable)null;
        }

        /// <summary>
        /// Mode and mic gain share the Ear2EarPhoneStreaming check and are produced as a pair.
        /// </summary>
        protected override HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming) ? new HIAEarToEarPhoneStreamingMode() : (HIAEarToEarPhoneStreamingMode)null;
        }

        protected override HIAEarToEarPhoneStreamingMicGain CreateE2EPhoneStreamingMicGainAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Ear2EarPhoneStreaming) ? new HIAEarToEarPhoneStreamingMicGain() : (HIAEarToEarPhoneStreamingMicGain)null;
        }

        /// <summary>
        /// Chooses the DRVC variant only if the instrument's adjustment map already holds a
        /// "DigitalVolumeControl" key when this runs; otherwise it chooses the plain step-size
        /// adjustment. The result therefore depends on whether that adjustment was added earlier.
        /// </summary>
        protected override HIAVolumeControlStepSizeForDRVCAdjustment CreateVolumeControlStepSizeAdjustment(IAudiologyInstrument ai)
        {
            return ai.Adjustments.ContainsKey("DigitalVolumeControl") ? new HIAVolumeControlStepSizeForDRVCAdjustment() : (HIAVolumeControlStepSizeForDRVCAdjustment)new HIAVolumeControlStepSizeAdjustment();
        }

        /// <summary>
        /// Same selection rule as the step size: the DRVC reserve gain if "DigitalVolumeControl" is
        /// already among the adjustments, otherwise the plain reserve-gain adjustment.
        /// </summary>
        protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
        {
            return ai.Adjustments.ContainsKey("DigitalVolumeControl") ? new HIAReserveGainForDRVCAdjustment() : (HIAReserveGainForDRVCAdjustment)new HIAReserveGainAdjustment();
        }

        /// <summary>
        /// Returns the Opal-specific subclass rather than the base CPED adjustment when
        /// SurflinkMobile is supported.
        /// </summary>
        protected override HIACellPhoneEntertainmentDeviceEnabledAdjustment CreateCpedEnabledAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile) ? new OpalCellPhoneEntertainmentDeviceEnabledAdjustment() : (HIACellPhoneEntertainmentDeviceEnabledAdjustment)null;
        }

        /// <summary>
        /// The three phone alert tone factories share the SurflinkMobile gate with the CPED
        /// factory.
        /// </summary>
        protected override HIAPhoneAlertIndicatorToneEnabled CreatePhoneAlertIndicatorToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile) ? new HIAPhoneAlertIndicatorToneEnabled() : (HIAPhoneAlertIndicatorToneEnabled)null;
        }

        protected override HIAPhoneAlertIndicatorToneFrequency CreatePhoneAlertIndicatorToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile) ? new HIAPhoneAlertIndicatorToneFrequency() : (HIAPhoneAlertIndicatorToneFrequency)null;
        }

        protected override HIAPhoneAlertIndicatorToneLevel CreatePhoneAlertIndicatorToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SurflinkMobile) ? new HIAPhoneAlertIndicatorToneLevel() : (HIAPhoneAlertIndicatorToneLevel)null;
        }

        /// <summary>
        /// The special-feature beep tone adjustments are always constructed here. Whether they are
        /// added depends on the firmware and accessory-screen checks in the fill method.
        /// </summary>
        protected override HIASpecialFeatureBeepToneEnabled CreateSpecialFeatureBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureBeepToneEnabled();
        }

        protected override HIASpecialFeatureBeepToneFrequency CreateSpecialFeatureBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureBeepToneFrequency();
        }

        protected override HIASpecialFeatureUnlockBeepToneLevel CreateSpecialFeatureUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return new HIASpecialFeatureUnlockBeepToneLevel();
        }

        protected override HIAGMRActiveE2E CreateGMRActiveE2E(IAudiologyInstrument ai)
        {
            return new HIAGMRActiveE2E();
        }

        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // Base adjustments are added first, so everything below is appended after the Topaz
            // set, and the early returns never undo that work.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            // Non-wireless definitions stop here and receive only the base adjustments.
            if (!((AudiologyInstrumentBase)audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
                return;
            // Goes through the virtual GetWirelessCommonAdjustments, so a subclass can change the
            // shared set without rewriting this method.
            foreach (HIAInstrumentAdjustmentBase wirelessCommonAdjustment in this.GetWirelessCommonAdjustments((IAudiologyInstrument)audInst))
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(wirelessCommonAdjustment, (IAudiologyInstrument)audInst);
            // Added only with the Directional circuit feature; unlike the next two, it takes the
            // instrument in its constructor.
            if (((AudiologyInstrumentBase)audInst).Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)new OpalE2EDynamicDirectionalityEnabledAdjustment(audInst), (IAudiologyInstrument)audInst);
            // The machine-noise and wind-noise ear-to-ear adjustments are added for every wireless
            // definition.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)new OpalE2EMachineNoiseEnabledAdjustment(), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)new OpalE2EWindNoiseManagementEnabledAdjustment(), (IAudiologyInstrument)audInst);
            if (((AudiologyInstrumentBase)audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)new OpalE2ESelfCheckInitializationEnabledAdjustment(), (IAudiologyInstrument)audInst);
            // Second gate: firmware must be at the Evanston level or higher and
            // HideAccessoriesScreen must be unsupported. Failing either ends the method, which
            // also skips the phone alert block further down.
            if (!HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher((IAudiologyInstrument)audInst) || ((AudiologyInstrumentBase)audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen))
                return;
            // Calls the overridable factories rather than constructing the adjustments directly,
            // so a subclass override changes what is added here.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreateSpecialFeatureBeepToneEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreateSpecialFeatureBeepToneFrequencyAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreateSpecialFeatureUnlockBeepToneLevelAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            // Third gate, reached only past the second: the Evanston-and-CPED firmware check must
            // pass and HideStreamingAccessories must be unsupported.
            if (!HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigherAndSupportsCPED((IAudiologyInstrument)audInst) || ((AudiologyInstrumentBase)audInst).Definition.SupportsAudiologyFeature(AudiologyFeature.HideStreamingAccessories))
                return;
            // These factories check SurflinkMobile themselves and yield null when it is absent;
            // that result is passed to AddInstrumentAdjustmentToInstrument as is.
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreateCpedEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreatePhoneAlertIndicatorToneEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreatePhoneAlertIndicatorToneFrequencyAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)this.CreatePhoneAlertIndicatorToneLevelAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
        }

        /// <summary>
        /// Defaults to OpalCommonAdjustments; the fill method adds each returned item in
        /// enumeration order.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(IAudiologyInstrument ai)
        {
            return OpalCommonAdjustments.GetOpalCommonAdjustments(ai);
        }

        /// <summary>
        /// Returns a new lookup on every call. Opal16TaperLookup adds nothing to
        /// Topaz16NXTaperLookup, so the taper behaviour is the Topaz one.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return (HIATaperLookup)new Opal16TaperLookup();
        }
    }
}
