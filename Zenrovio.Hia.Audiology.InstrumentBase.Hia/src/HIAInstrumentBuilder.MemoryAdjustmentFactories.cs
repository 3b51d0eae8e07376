/*
 * Factory methods that create the per-memory and per-instrument adjustment objects for the HIA
 * instrument builder, one method per adjustment kind. Each method either returns a fresh instance
 * or returns null. Null comes back in two cases: when the instrument, its definition or its parent
 * memory fails a feature, firmware or product-family check, or when the base version simply does
 * not supply that adjustment. The protected virtual methods let derived builders replace the
 * choice. The private ones fix it for every builder. The methods keep no state, so they can be
 * called in any order and any number of times.
 */
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        #region Adjustments

        protected virtual HIAOwnSpeechAttackReleaseAdjustment CreateHIAOwnSpeechAttackReleaseAdjustment()
        {
            return new HIAOwnSpeechAttackReleaseAdjustment();
        }

        /// <summary>
        /// The instrument argument is not read here. It is passed so that an override can pick a
        /// different adjustment per instrument; the base always creates a new instance.
        /// </summary>
        protected virtual HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(
            IAudiologyInstrument ai)
        {
            return new HIAOtherSpeechAttackReleaseAdjustment();
        }

        protected virtual HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return new HIANoiseOnlyAttackRelease();
        }

        protected virtual HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return new HIAMachineNoiseAttackRelease();
        }

        /// <summary>
        /// The choice depends on firmware. Instruments at Evanston firmware or later get no
        /// compression attack/release adjustment (null), and older firmware gets a new one.
        /// </summary>
        protected virtual HIACompressionAttackRelease CreateHIACompressionAttackRelease(IAudiologyInstrument ai)
        {
            if (IsEvanstonFirmwareVersionOrHigher(ai))
            {
                return null;
            }

            return new HIACompressionAttackRelease();
        }

        /// <summary>
        /// The method's name speaks of expansion attack/release, but the object it returns is a
        /// HIACompressionExpansionTransition; overrides must return that type or a subclass of it.
        /// </summary>
        protected virtual HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return new HIACompressionExpansionTransition();
        }

        protected virtual HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(
            IAudiologyInstrument ai)
        {
            return new HIAMachineNoiseGainReductionAdjustment();
        }

        protected virtual HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return new HIAOwnSpeechGainReductionAdjustment();
        }

        /// <summary>
        /// A new power-on adjustment is made on each call; the instrument argument is unused in
        /// this version.
        /// </summary>
        protected virtual HIAPowerOnAdjustment CreatePowerOnAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPowerOnAdjustment();
        }

        protected virtual HIANoiseManagementAdjustment CreateNoiseMgmtAdjustment()
        {
            return new HIANoiseManagementAdjustment();
        }

        protected virtual HIAFeedbackCancellationAdjustment CreateFeedBackAdjustment(IAudiologyInstrument ai)
        {
            return new HIAFeedbackCancellationAdjustment();
        }

        protected virtual HIAEnableMTAdjustment CreateEnableMTAdjustment()
        {
            return new HIAEnableMTAdjustment();
        }

        /// <summary>
        /// The base version supplies no telecoil microphone attenuation adjustment, so a non-null
        /// result can come only from an override. The telecoil-enabled and autocoil-enabled
        /// factories below, by contrast, always create one.
        /// </summary>
        protected virtual HIATelecoilMicAttenuationAdjustment CreateTelecoilMicAttenuationAdjustment()
        {
            return null;
        }

        protected virtual HIATelecoilEnabledAdjustment CreateTelecoilEnabledAdjustment()
        {
            return new HIATelecoilEnabledAdjustment();
        }

        protected virtual HIAAutocoilEnabledAdjustment CreateAutocoilEnabledAdjustment()
        {
            return new HIAAutocoilEnabledAdjustment();
        }

        protected virtual HIAATREnabledAdjustment CreateATREnabledAdjustment()
        {
            return new HIAATREnabledAdjustment();
        }

        /// <summary>
        /// The return type is the shared memory-adjustment base, so either directionality class can
        /// be returned. The older class that uses AAD parameters is chosen only when the definition
        /// has AlwaysUseAdaptiveDirectionality and lacks SupportsDirectionality. For example, a
        /// definition with both features gets HIADirectionalityAdjustment, and so does one with
        /// neither.
        /// </summary>
        protected virtual HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AlwaysUseAdaptiveDirectionality) &&
                !definition.SupportsAudiologyFeature(AudiologyFeature.SupportsDirectionality))
            {
                return new HIAOldDirectionalityUsingAADParameters();
            }

            return new HIADirectionalityAdjustment();
        }

        protected virtual HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(
            IAudiologyInstrument ai)
        {
            // Geneva firmware or later gets no directional low-frequency roll-off adjustment
            // (null); earlier firmware gets a new one.
            if (IsGenevaFirmwareVersionOrHigher(ai))
            {
                return null;
            }

            return new HIADirectionalLowFrequencyRollOffAdjustment();
        }

        protected virtual HIADirectAudioInputAdjustment CreateDirectAudioInputAdjustment(IAudiologyInstrument ai)
        {
            return new HIADirectAudioInputAdjustment();
        }

        /// <summary>
        /// The parent memory goes into the constructor, so each memory needs its own call and its
        /// own instance; one object must not be shared across memories.
        /// </summary>
        protected virtual HIAOverallMaxOutputMultiAdjustment CreateOverallMaxOutputMultiAdjustment(IMemory parentMemory)
        {
            return new HIAOverallMaxOutputMultiAdjustment(parentMemory);
        }

        protected virtual HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(
            IAudiologyInstrument ai)
        {
            // Null is returned when the firmware is Florence or later, or when the product family
            // is any of ESignia, SIHI, SIRIC or Pulsar. Families are compared by their integer
            // values after both sides are cast to int. For example, pre-Florence firmware with the
            // Pulsar family yields null, while pre-Florence firmware with any other family yields
            // a new HIADynDirSwitchingThresholds.
            if (IsFlorenceFirmwareVersionOrHigher(ai) || ((int)ai.Definition.AudiologyInstrumentConfig.ProductFamily ==
                                                          (int)ProductFamily.ESignia ||
                                                          (int)ai.Definition.AudiologyInstrumentConfig.ProductFamily ==
                                                          (int)ProductFamily.SIHI ||
                                                          (int)ai.Definition.AudiologyInstrumentConfig.ProductFamily ==
                                                          (int)ProductFamily.SIRIC ||
                                                          (int)ai.Definition.AudiologyInstrumentConfig.ProductFamily ==
                                                          (int)ProductFamily.Pulsar))
            {
                return null;
            }

            return new HIADynDirSwitchingThresholds();
        }

        /// <summary>
        /// It shares its return type with the dynamic-directionality factory above but returns null
        /// in the base, so only an override supplies a directional switching adjustment.
        /// </summary>
        protected virtual HIADynDirSwitchingThresholds CreateDirectionalSwitchingAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// This music factory and the four after it apply the same test: the memory's parent
        /// instrument must have HasRestructuredBitMap, or null is returned. parentMemory and its
        /// ParentInstrument are dereferenced without a null check, so both must be set before the
        /// call.
        /// </summary>
        protected virtual MultiAdjustmentBase CreateGainForSoftMusicMultiAdjustment(IMemory parentMemory)
        {
            if (parentMemory.ParentInstrument.Has(AudiologyFeature
                    .HasRestructuredBitMap))
            {
                return new HIAGainForSoftMusicMultiAdjustment(parentMemory);
            }

            return null;
        }

        protected virtual MultiAdjustmentBase CreateGainForLoudMusicMultiAdjustment(IMemory parentMemory)
        {
            if (parentMemory.ParentInstrument.Has(AudiologyFeature
                    .HasRestructuredBitMap))
            {
                return new HIAGainForLoudMusicMultiAdjustment(parentMemory);
            }

            return null;
        }

        /// <summary>
        /// The bass, mid and treble equaliser factories return MusicQuickFitAdjustmentBase, while
        /// the soft/loud gain factories above return MultiAdjustmentBase. An override must keep to
        /// the declared type of the one it replaces.
        /// </summary>
        protected virtual MusicQuickFitAdjustmentBase CreateBassMusicEqMultiAdjustment(IMemory parentMemory)
        {
            if (parentMemory.ParentInstrument.Has(AudiologyFeature
                    .HasRestructuredBitMap))
            {
                return new HIABassMusicEqMultiAdjustment(parentMemory);
            }

            return null;
        }

        protected virtual MusicQuickFitAdjustmentBase CreateMidMusicEqMultiAdjustment(
            IMemory parentMemory)
        {
            if (parentMemory.ParentInstrument.Has(AudiologyFeature
                    .HasRestructuredBitMap))
            {
                return new HIAMidMusicEqMultiAdjustment(parentMemory);
            }

            return null;
        }

        protected virtual MusicQuickFitAdjustmentBase CreateTrebleMusicEqMultiAdjustment(
            IMemory parentMemory)
        {
            if (parentMemory.ParentInstrument.Has(AudiologyFeature
                    .HasRestructuredBitMap))
            {
                return new HIATrebleMusicEqMultiAdjustment(parentMemory);
            }

            return null;
        }

        protected virtual HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return new HIAExpansionAdjustment();
        }

        /// <summary>
        /// Only the band number reaches the constructor, so each band needs its own call; the
        /// definition is ignored in the base.
        /// </summary>
        protected virtual HIABandAdjustment CreateBandAdjustment(int bandNumber, AudiologyInstrumentDefinition definition)
        {
            return new HIABandAdjustment(bandNumber);
        }

        protected virtual HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(
            AudiologyInstrumentDefinition definition)
        {
            return new HIAOtherSpeechGainReductionAdjustment();
        }

        protected virtual HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return new HIANoiseOnlyGainReduction();
        }

        protected virtual HIAGSoftAdjustment CreateGSoftAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new HIAGSoftAdjustment();
        }

        /// <summary>
        /// Soft and loud gain adjustments are always created, but the base supplies no average-gain
        /// adjustment; a non-null value here can come only from an override.
        /// </summary>
        protected virtual HIAGAverageAdjustment CreateGAverageAdjustment(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected virtual HIAGLoudAdjustment CreateGLoudAdjustment(AudiologyInstrumentDefinition definition)
        {
            return new HIAGLoudAdjustment();
        }

        protected virtual HIAMaxOutputAdjustment CreateMaxOutputAdjustment()
        {
            return new HIAMaxOutputAdjustment();
        }

        protected virtual HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            return new HIAThresholdSpectrumType();
        }

        protected virtual HIAThresholdLowFrequencyFlat CreateThresholdLowFrequencyFlatAdjustment()
        {
            return new HIAThresholdLowFrequencyFlat();
        }

        protected virtual HIAThresholdHighFrequencyFlat CreateThresholdHighFrequencyFlatAdjustment()
        {
            return new HIAThresholdHighFrequencyFlat();
        }

        protected virtual HIATelephoneEnabledAdjustment CreateTelephoneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new HIATelephoneEnabledAdjustment();
        }

        /// <summary>
        /// The factories from here through the audio-streaming ones all return null in the base.
        /// Each adjustment exists only if a derived builder overrides its method.
        /// </summary>
        protected virtual HIABalanceControlAdjustment CreateBalanceControlAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        protected virtual HIACrosBiCrosAdjustment CreateCrosBiCrosAdjustment(IAudiologyInstrument instrument)
        {
            return null;
        }

        /// <summary>
        /// Gated on SupportsDuplex, which is read from the instrument; without that feature there
        /// is no OCL-plus adjustment. The declared return type is the instrument-adjustment base
        /// class.
        /// </summary>
        protected virtual HIAInstrumentAdjustmentBase CreateOCLPlusEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.SupportsDuplex))
            {
                return new HIAOCLPlusEnabledAdjustment();
            }

            return null;
        }

        protected virtual HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        protected virtual HIAVolumeResetOnMemoryChangeEnabled CreateVolumeResetOnMemoryChangeEnabled(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIADynamicVolumeControl CreateDynamicVolumeControlAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAVolumeControlIndicatorStyle CreateVolumeControlIndicatorStyleAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIASpatialHearingEnabledAdjustment CreateSpatialHearingEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIANaturalEarEnabledAdjustment CreateNaturalEarEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            return null;
        }
        protected virtual HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// This is a yes/no hook, not a factory. The base answers false for every config. Being
        /// protected internal, it can also be called from elsewhere in the assembly, not only from
        /// subclasses.
        /// </summary>
        protected internal virtual bool BuildWithOccludedThinTubeEarHook(
            AudiologyInstrumentConfig config)
        {
            return false;
        }

        protected virtual HIAExperienceManagerLevelAdjustment CreateExperienceManagerLevel(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAOverrideEarToEarAdjustment CreateEarToEarOverrideAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return null;
        }

        protected virtual HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected virtual HIAEarToEarPhoneStreamingMode CreateE2EPhoneStreamingModeAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIAEarToEarPhoneStreamingMicGain CreateE2EPhoneStreamingMicGainAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// A data-log adjustment is created only for instruments that have the Libra feature; all
        /// others get null.
        /// </summary>
        protected virtual HIADataLogEnabledAdjustment CreateDataLogEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.Libra))
            {
                return new HIADataLogEnabledAdjustment();
            }

            return null;
        }

        /// <summary>
        /// Private and not virtual, so no subclass can change this choice. Like the range and gain
        /// factories below, it tests Forward_FrequencyTranslation on the definition, and so may be
        /// used before any instrument object exists.
        /// </summary>
        private HIAFrequencyTranslationEnabledAdjustment CreateFrequencyTranslationEnabledAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.Forward_FrequencyTranslation))
            {
                return new HIAFrequencyTranslationEnabledAdjustment();
            }

            return null;
        }

        /// <summary>
        /// The range factory is the only virtual one of the three frequency-translation
        /// adjustments; an override can change it without the enabled and gain adjustments
        /// following suit.
        /// </summary>
        protected virtual HIAFrequencyTranslationRangeAdjustment CreateFrequencyTranslationRangeAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.Forward_FrequencyTranslation))
            {
                return new HIAFrequencyTranslationRangeAdjustment();
            }

            return null;
        }

        private HIAFrequencyTranslationGainAdjustment CreateFrequencyTranslationGainAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.Forward_FrequencyTranslation))
            {
                return new HIAFrequencyTranslationGainAdjustment();
            }

            return null;
        }

        /// <summary>
        /// Unlike the three adjustments above, this tests the feature on the instrument itself
        /// through Has. It passes the instrument and memory index to the constructor, so each
        /// memory gets its own FrequencyTranslation.
        /// </summary>
        private FrequencyTranslation CreateFrequencyTranslation(IAudiologyInstrument ai, int memoryIndex)
        {
            if (ai.Has(AudiologyFeature.Forward_FrequencyTranslation))
            {
                return new FrequencyTranslation(ai, memoryIndex);
            }

            return null;
        }

        protected virtual HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Created only when the instrument has IncreasedFBCManagement; the FBC sensitivity factory
        /// just above returns null in the base in every case.
        /// </summary>
        protected virtual HIAFBCMidFrequencyManagementAdjustment CreateHIAFBCMidFrequencyManagementAdjustment(
            IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.IncreasedFBCManagement))
            {
                return new HIAFBCMidFrequencyManagementAdjustment();
            }

            return null;
        }

        /// <summary>
        /// The three generic fail-beep-tone factories (frequency, level, enabled) take no input and
        /// all return null in the base.
        /// </summary>
        protected virtual HIAGenericFailBeepToneFrequency CreateHIAGenericFailBeepToneFrequency()
        {
            return null;
        }

        protected virtual HIAGenericFailBeepToneLevel CreateHIAGenericFailBeepToneLevel()
        {
            return null;
        }

        protected virtual HIAGenericFailBeepToneEnabled CreateHIAGenericFailBeepToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// Both conditions must hold. AccessoryStreamingAutoMemory must be present and
        /// SupportsCellAccessoryVariation absent. An instrument with both features therefore gets
        /// null, and so does one with neither.
        /// </summary>
        protected virtual HIAAutoStreamingEnabledAdjustment CreateHIAAutoStreamingEnabled(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AccessoryStreamingAutoMemory) &&
                !ai.Has(AudiologyFeature.SupportsCellAccessoryVariation))
            {
                return new HIAAutoStreamingEnabledAdjustment();
            }

            return null;
        }

        protected virtual HIACellPhoneEntertainmentDeviceEnabledAdjustment CreateCpedEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected virtual HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// A remote-microphone adjustment is created only for instruments with the Quest feature.
        /// </summary>
        protected virtual HIARemoteMicEnabledAdjustment CreateRemoteMicEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.Quest))
            {
                return new HIARemoteMicEnabledAdjustment();
            }

            return null;
        }

        /// <summary>
        /// Gated on MiniMobileCapable; without it the result is null.
        /// </summary>
        protected virtual HIAMiniMobileEnabledAdjustment CreateMiniMobileEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.MiniMobileCapable))
            {
                return new HIAMiniMobileEnabledAdjustment();
            }

            return null;
        }

        /// <summary>
        /// The manager is built from the memory alone; the instrument argument is unused in the
        /// base. Each call therefore gives a separate manager bound to the memory passed in.
        /// </summary>
        protected virtual HIADirectionalityManager CreateDirectionalityManager(
            IAudiologyInstrument ai, IMemory memory)
        {
            return new HIADirectionalityManager(memory);
        }

        /// <summary>
        /// Private, so subclasses cannot change it. The test is written as a negative check on the
        /// definition: without HasRestructuredBitMap it returns null, otherwise a new MECO-enabled
        /// adjustment. This matches the bitmap test used by the music factories above.
        /// </summary>
        private HIAMusicMECOEnabledAdjustment CreateMusicMECOEnableAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            if (!definition.SupportsAudiologyFeature(AudiologyFeature.HasRestructuredBitMap))
            {
                return null;
            }
            else
            {
                return new HIAMusicMECOEnabledAdjustment();
            }
        }

        /// <summary>
        /// An auto-sleep adjustment is created only when the instrument reports the AutoSleep
        /// feature; otherwise null.
        /// </summary>
        protected virtual HIAAutoSleepEnabledAdjustment CreateAutoSleepAdjustment(
            IAudiologyInstrument ai)
        {
            if (ai.Has(AudiologyFeature.AutoSleep))
            {
                return new HIAAutoSleepEnabledAdjustment();
            }

            return null;
        }

        #endregion Adjustments
    }
}
