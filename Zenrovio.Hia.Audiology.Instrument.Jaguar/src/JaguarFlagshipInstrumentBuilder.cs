namespace Zenrovio.Hia.Audiology.Instrument.Jaguar
{
  using System;
  using System.Collections.Generic;
  using Adjustments;
  using Definition;
  using Hydra;
  using Impala.Adjustments;
  using Topaz;
  using Topaz.Adjustments;
  using InstrumentBase.Hia;
  using InstrumentBase.Hia.Adjustments;
  using InstrumentBase.Tatra100;
  using InstrumentBase.Tatra100.Adjustments;
  using InstrumentBase.Tatra100.Feature;
  using Services;

  /// <summary>
  /// Builder object for Jaguar 16 instrument
  /// </summary>
  public class JaguarFlagshipInstrumentBuilder : Topaz16InstrumentBuilder
  { 
    /// <summary>
    /// Retrieves the Jaguar flagship taper lookup for all Jaguar families
    /// </summary>
    /// <returns>Jaguar Taper Lookup Object</returns>
    public override HIATaperLookup GetTaperLookup()
    {
      // A new lookup is returned on every call, so callers that cache tapers do not share state
      // through this builder.
      return new JaguarFlagshipTaperLookup();
    }

    /// <summary>
    /// Creates HIATruLinkEnabled
    /// Since there are no design requirements this is a blank default
    /// instance. New instruments need to override this instance
    /// to apply instrument specific hia values.
    ///</summary>
    /// <param name="ai">Assigning instrument operation to Hia adjustment object</param>
    /// <returns>HIATruLinkEnabled</returns>
    protected override HIATruLinkEnabled CreateHIATruLinkEnabled(IAudiologyInstrument ai)
    {
      // A bare instance with no Jaguar-specific values; subclasses override this to supply their
      // own.
      return new HIATruLinkEnabled();
    }

    /// <summary>
    /// Creates HIAMemory
    ///</summary>
    /// <param name="ai">Instrument instance</param>
    /// <returns>HIAMemory instance</returns>
    protected override HIAMemory CreateMemory(IAudiologyInstrument ai)
    {
      return new JaguarMemory();
    }

    /// <summary>
    /// Creates HIAStandbyBeepTonesEnabledAdjustment
    /// Not supported so not overridden.
    ///</summary>
    /// <param name="ai">Instrument instance</param>
    /// <returns>Default null</returns>
    protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
    {
      // Returning null tells the base builder this family offers no standby beep tone setting.
      return null;
    }

    /// <summary>
    /// Creates SelfDiagEnableAdjustment
    /// Not supported so not overridden.
    ///</summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
    {
      // Null leaves self diagnostics out of the Jaguar family.
      return null;
    }

    /// <summary>
    /// Creates HIAVolumeControlBeepTonesEnabledAdjustment
    /// Not supported so not overridden.
    ///</summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAVolumeControlBeepTonesEnabledAdjustment CreateVCBeepToneEnabledAdjustment(IAudiologyInstrument ai)
    {
      // The three volume control beep tone builders all return null, so enabled, frequency and
      // level are left out together.
      return null;
    }

    /// <summary>
    /// Creates HIAVCBeepToneFrequencyAdjustment
    /// Not supported so not overridden.
    ///</summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAVolumeControlBeepTonesFrequencyAdjustment CreateVCBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
    {
      return null;
    }

    /// <summary>
    /// Creates HIAVolumeControlBeepTonesLevelAdjustment
    /// Not supported so not overridden.
    ///</summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAVolumeControlBeepTonesLevelAdjustment CreateVCBeepToneLevelAdjustment(IAudiologyInstrument ai)
    {
      return null;
    }

    /// <summary>
    /// Creates HIAReminderDateIntervalAdjustment
    /// Not supported so not overridden.
    /// </summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
    {
      // The five reminder builders all return null, so no reminder setting is offered; adding one
      // back needs its companions too.
      return null;
    }

    /// <summary>
    /// Creates HIAReminderBeepToneEnabled
    /// Not supported so not overridden.
    /// </summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
    {
      return null;
    }

    /// <summary>
    /// Creates HIAReminderBeepToneLevel
    /// Not supported so not overridden.
    /// </summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
    {
      return null;
    }

    /// <summary>
    /// Creates HIAReminderBeepToneAlert
    /// Not supported so not overridden.
    /// </summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
    {
      return null;
    }

    /// <summary>
    /// Creates HIAReminderBeepToneFrequency
    /// Not supported so not overridden.
    /// </summary>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
    {
      return null;
    }

    /// <summary>
    /// Creates HIACompressionExpansionTransition
    /// Not supported so not overridden.
    ///</summary>
    /// <param name="ai">Assigning instrument operation to Hia adjustment object</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
    {
      // Null removes the expansion attack and release transition that the Topaz 16 base would
      // otherwise build.
      return null;
    }

    /// <summary>
    /// Build step for comfort clarity adjustments -> HIAComfortClarityAdjustment
    /// Not supported, no instance is created.
    /// </summary>
    /// <returns>Default null</returns>
    protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
    {
      // Comfort clarity is not offered on this family.
      return null;
    }

    /// <summary>
    /// Creates HIALowBatteryBeepTonesAlert
    /// Since there are no design requirements this is a default instance.
    /// </summary>
    /// <param name="ai">The instrument instance whose adjustment value needs to be built.</param>
    /// <returns>Low battery tone alert Hia adjustment instance</returns>
    protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
    {
      // A default alert with no Jaguar-specific values.
      return new HIALowBatteryBeepTonesAlert();
    }

    /// <summary>
    /// Creates HIAVoiceLanguageAdjustment
    /// </summary>
    /// <returns>HIAVoiceLanguageAdjustment</returns>
    protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
    {
      // Voice language uses the NX implementation rather than the base type.
      return new NXVoiceLanguageAdjustment();
    }

    /// <summary>
    /// Creates HIAShutdownToneEnabled
    /// </summary>
    /// <returns>Default null</returns>
    protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
    {
      // The three shutdown tone builders all return null, so enabled, frequency and level are left
      // out together.
      return null;
    }

    /// <summary>
    /// Creates HIAShutdownToneFrequency
    /// </summary>
    /// <returns>Default null</returns>
    /// <param name="instrument">audiology instrument object</param>
    protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
    {
      return null;
    }

    /// <summary>
    /// Creates HIAShutdownToneLevel
    /// </summary>
    /// <returns>Default null</returns>
    protected override HIAShutdownToneLevel CreateShutdownToneLevel()
    {
      return null;
    }

    /// <summary>
    /// Creates HIANoiseOnlyAttackRelease
    /// </summary>
    /// <param name="ai">The instrument object instance being built.</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
    {
      // Null leaves out the noise-only attack and release setting.
      return null;
    }

    /// <summary>
    /// Creates HIAOtherSpeechAttackReleaseAdjustment - New to PATON Series Instrument.
    /// Not supported, no instance is created.
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>Default null</returns>
    /// <returns>No instance created</returns>
    protected override HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
    {
      // Null leaves out the other-speech attack and release setting.
      return null;
    }

    /// <summary>
    /// CreateReserveGainAdjustment
    /// Reserve gain for DRVC hydra instrument family and above
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>HydraReserveGainAdjustment instance</returns>
    protected override HIAReserveGainForDRVCAdjustment CreateReserveGainAdjustment(IAudiologyInstrument ai)
    {
      // Reserve gain reuses the Hydra implementation.
      return new HydraReserveGainAdjustment();
    }

    /// <summary>
    /// CreateIncludeLastMemoryInRotationAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>IncludeLastMemoryInRotationAdjustment instance</returns>
    protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
    {
      // Checked on the circuit definition; the gesture builder below asks the instrument
      // definition for the same LC feature.
      if (ai.Definition.CircuitDefinition.SupportsCircuitFeature(CircuitFeatures.LC))
      {
        return new MorseIncludeLastMemoryInRotationAdjustment();
      }

      // Without LC the last-memory-in-rotation setting is left out entirely rather than shown
      // disabled.
      return null;
    }

    /// <summary>
    /// Creates HIAPowerOnBeepToneAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>PowerOnBeepToneAdjustment instance</returns>
    protected override HIAPowerOnBeepTonesEnabledAdjustment CreatePowerOnBeepToneEnabledAdjustment(IAudiologyInstrument ai)
    {
      // The four power-on beep tone builders return plain base instances, so power-on tones are
      // offered with default values.
      return new HIAPowerOnBeepTonesEnabledAdjustment();
    }

    /// <summary>
    /// Creates HIAPowerOnBeepToneFrequencyAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>HIAPowerOnBeepToneFrequencyAdjustment instance</returns>
    protected override HIAPowerOnBeepTonesFrequencyAdjustment CreatePowerOnBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
    {
      return new HIAPowerOnBeepTonesFrequencyAdjustment();
    }

    /// <summary>
    /// Creates HIAPowerOnBeepToneLevelAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>HIAPowerOnBeepToneLevelAdjustment instance</returns>
    protected override HIAPowerOnBeepTonesLevelAdjustment CreatePowerOnBeepToneLevelAdjustment(IAudiologyInstrument ai)
    {
      return new HIAPowerOnBeepTonesLevelAdjustment();
    }

    /// <summary>
    /// Creates HIAPowerOnBeepToneAlert
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>HIAPowerOnBeepToneAlert instance</returns>
    protected override HIAPowerOnBeepTonesAlert CreatePowerOnBeepToneAlert(IAudiologyInstrument ai)
    {
      return new HIAPowerOnBeepTonesAlert();
    }

    /// <summary>
    /// Creates HIAMemoryChangeBeepToneAlert
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>HIAMemoryChangeBeepToneAlert instance</returns>
    protected override HIAMemoryChangeBeepTonesAlert CreateMemoryChangeBeepToneAlert(IAudiologyInstrument ai)
    {
      return new HIAMemoryChangeBeepTonesAlert();
    }

    /// <summary>
    /// CreateTruLinkStreamBoostMemoryChangeBeepToneEnableAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>TruLinkStreamBoostMemoryChangeBeepToneEnabled instance</returns>
    protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepToneEnabledAdjustment(IAudiologyInstrument ai)
    {
      // The stream boost memory change beep tone builders are typed as the general adjustment
      // base, so any adjustment type can be returned here.
      return new TruLinkStreamBoostMemoryChangeBeepToneEnabled();
    }

    /// <summary>
    /// CreateTruLinkStreamBoostMemoryChangeBeepToneFrequencyAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>TruLinkStreamBoostMemoryChangeBeepToneFrequency instance</returns>
    protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesFrequency(IAudiologyInstrument ai)
    {
      return new TruLinkStreamBoostMemoryChangeBeepToneFrequency();
    }

    /// <summary>
    /// CreateTruLinkStreamBoostMemoryChangeBeepToneLevelAdjustment
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>TruLinkStreamBoostMemoryChangeBeepToneLevel instance</returns>
    protected override HIAInstrumentAdjustmentBase CreateTruLinkStreamBoostMemoryChangeBeepTonesLevel(IAudiologyInstrument ai)
    {
      return new TruLinkStreamBoostMemoryChangeBeepToneLevel();
    }

    /// <summary>
    /// Creates HIAAADAvailable
    /// </summary>
    /// <param name="ai">instrument instance</param>
    /// <returns>Default null</returns>
    protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
    {
      // Null leaves the AAD availability setting out.
      return null;
    }

    /// <summary>
    /// Creates Directional adjustments
    /// </summary>
    /// <param name="definition">Audiology instrument Definition</param>
    /// <returns>Returns Directional adjustment instance</returns>
    protected override HIAMemoryAdjustmentBase CreateDirectionalAdjustment(AudiologyInstrumentDefinition definition)
    {
      // Directionality uses the Tatra adjustment for every definition; the definition argument is
      // not consulted.
      return new TatraDirectionalityAdjustment();
    }

    /// <summary>
    /// Build method for Wind Noise Gain Reduction adjustment
    /// </summary>
    /// <param name="ai">vantage instrument base instance</param>
    /// <returns>adjustment object</returns>
    protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
    {
      // The EDA variant is built here; its value steps come from the wind noise entries in the
      // taper lookups.
      return new HIAWindNoiseEDAGainReductionAdjustment();
    }

    /// <summary>
    /// Create HIAFBCSensitivityAdjustment adjustment
    /// </summary>
    /// <param name="ai">vantage instrument base instance</param>
    /// <returns>adjustment object</returns>
    protected override HIAFBCSensitivityAdjustment CreateHIAFBCSensitivityAdjustment(IAudiologyInstrument ai)
    {
      return new HIAFBCSensitivityAdjustment();
    }

    /// <summary>
    /// Creation method for HIADirectionalityPlusAdjustment
    /// </summary>
    /// <param name="definition">audiology instrument Definition</param>
    /// <returns>DirectionalityPlusAdjustment for audiology instrument</returns>
    protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
    {
      // DirectionalityPlus is gated on the stream boost gain offset feature, not on a
      // directionality feature.
      if (definition.SupportsAudiologyFeature(AudiologyFeature.TruLinkStreamBoostGainOffsetAdjustment))
      {
        return new HIADirectionalityPlusAdjustment();
      }

      // Definitions without that feature get no DirectionalityPlus setting.
      return null;
    }

    /// <summary>
    /// Create HIADynDirSwitchingThresholdsAdjustment adjustment
    /// </summary>
    /// <param name="ai">vantage instrument base instance</param>
    /// <returns>adjustment object</returns>
    protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
    {
      // Its three thresholds come from the Jaguar flagship taper, -46, -49 and -52.
      return new ImpalaDynDirSwitchingThresholds();
    }

    /// <summary>
    /// Create HIADynDirTransitionStepAdjustment adjustment
    /// </summary>
    /// <param name="ai">vantage instrument base instance</param>
    /// <returns>adjustment object</returns>
    protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
    {
      // The transition step takes its steps of 10, 5 and 2 from the Jaguar flagship taper.
      return new ImpalaDirectionalTimeConstants();
    }

    /// <summary>
    /// Creates HIAGestureShortPress
    /// </summary>
    /// <param name="ai">Audiology instrument</param>
    /// <returns>Short press adjustment, or null when not supported</returns>
    protected override HIAGestureShortPress CreateShortPressAdjustment(IAudiologyInstrument ai)
    {
      // Starts null so that instruments without LC get no short press setting.
      HIAGestureShortPress shortPressAdjustment = null;

      if (ai.Definition.SupportsCircuitFeature(CircuitFeatures.LC))
      {
        shortPressAdjustment = new JaguarGestureShortPress();
      }

      return shortPressAdjustment;
    }

    /// <summary>
    /// Creates HIAGestureExtendedPress
    /// </summary>
    /// <param name="ai">Audiology instrument</param>
    /// <returns>Default null</returns>
    protected override HIAGestureExtendedPress CreateExtendedPressAdjustment(IAudiologyInstrument ai)
    {
      // Extended press is not offered on this family.
      return null;
    }

    /// <summary>
    /// Creates HIAPushButtonMixed
    /// </summary>
    /// <param name="ai">Audiology instrument</param>
    /// <returns>HIAPushButtonMixed</returns>
    protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
    {
      return new HIAPushButtonMixed();
    }

    /// <summary>
    /// Creates HIAPushAndHoldSwitchMemoriesEnabled
    /// Jaguar does not use this adjustment, Returns null
    /// </summary>
    /// <param name="ai">Audiology instrument</param>
    /// <returns>Default null</returns>
    protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
    {
      // Push-and-hold memory switching is left out; push button behaviour comes from the mixed
      // adjustment above.
      return null;
    }

    /// <summary>
    /// Creates TatraInstrumentFeatureBuilder Instance
    /// </summary>
    /// <param name="instrument">The instrument instance to build</param>
    /// <returns>TatraInstrumentFeatureBuilder instance</returns>
    protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
    {
      // The as cast yields null when the instrument is not a TatraInstrument, and the builder then
      // receives null.
      return new TatraInstrumentFeatureBuilder<TatraInstrument>(instrument as TatraInstrument, "Jaguar");
    }

    /// <summary>
    /// fills instrument specific hia adjustments into instrument object
    /// </summary>
    /// <param name="audiologyInstrumentConfig">audiology instrumennt configuration settings</param>
    /// <param name="audInst">hia instrument containing hia adjustment</param>
    protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
    {
      // The base fill runs first so the Jaguar additions come after the shared adjustments.
      base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

      // Every Jaguar instrument registers this naming service, whether or not it has wireless.
      IMemoryEnvironmentNamingService appleCategoryLogic = new AppleCategoryLogic(audInst);
      audInst.ExternalServices.RegisterService<IMemoryEnvironmentNamingService>(appleCategoryLogic);

      // Wireless common, dynamic directionality and noise control lock tones are added only when
      // the definition has the wireless common feature.
      if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.JaguarWirelessCommon))
      {
        // Empty unless a subclass overrides it, so the flagship itself adds no common adjustments
        // here.
        foreach (var commonAdjustment in GetWirelessCommonAdjustments())
        {
          AddInstrumentAdjustmentToInstrument(commonAdjustment, audInst);
        }

        //DynamicDirectionality adjustment set
        if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.FSMono))
        {
          // Dynamic directionality needs both wireless common and FSMono.
          AddInstrumentAdjustmentToInstrument(new JaguarE2EDynamicDirectionalityAdjustment(), audInst);
        }

        // The three noise control lock beep tone adjustments, enabled, frequency and level, are
        // always added together.
        AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneEnabled(), audInst);
        AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneFrequency(), audInst);
        AddInstrumentAdjustmentToInstrument(new HIANoiseControlLockBeepToneLevel(), audInst);
      }
    }

    /// <summary>
    /// Gets wireless Jaguar record and playback and CLEAR adjustments
    /// </summary>
    /// <returns>Collection of wireless Jaguar record and playback adjustment instances</returns>
    protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments() { yield break; }
  }
}
