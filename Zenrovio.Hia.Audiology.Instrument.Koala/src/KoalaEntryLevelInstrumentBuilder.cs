/*
 * Builds the adjustment set for one product line by overriding the factory hooks of the Tesla
 * instrument builder. Each Create method returns a product-specific adjustment, the base one, or
 * null, and most choices hinge on the definition's catalog or on the audiology features it
 * reports. FillInstrumentSpecificInstrumentsWithAdjustmentsObjects runs the base fill first. For
 * wireless definitions only, it then adds the shared wireless, tone and accessory adjustments,
 * several of which come from the catalog-gated overrides at the end of the class.
 * GetChannelFrequencies and CreateBand together fix ten contiguous bands, and GetTaperLookup
 * returns a KoalaEntryLevelTaperLookup for per-adjustment tapers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    [Obfuscation(ApplyToMembers = false, Exclude = true)]
    public class KoalaEntryLevelInstrumentBuilder : TeslaInstrumentBuilder
    {
        #region GainReduction

        
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(
            IAudiologyInstrument ai)
        {
            // Wind-noise gain reduction is null only for the NXITEWIRELESS catalog, and every
            // other catalog gets the EDA variant; machine-noise gain reduction further down uses
            // the same catalog split.
            return ai.Definition.Catalog == Catalog.NXITEWIRELESS
                ? (HIAWindNoiseGainReductionAdjustment) null
                : (HIAWindNoiseGainReductionAdjustment) new HIAWindNoiseEDAGainReductionAdjustment();
        }

        #endregion

        #region Environmentals

        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as-cast gives null when the instrument is not a TeslaInstrument, and that null
            // goes to the feature builder together with the string "Koala".
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Koala");
        }

        /// <summary>
        /// Like the other overrides here that return null unconditionally, this creates no
        /// dynamic-directionality threshold object for any definition or catalog.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region AutoAdjustments

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        #endregion

        #region Setup Adjustments

        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        

        /// <summary>
        /// Because this is an iterator, none of its body runs until
        /// FillInstrumentSpecificInstrumentsWithAdjustmentsObjects enumerates it, which happens
        /// after the base fill. The GestureRotate lookup therefore sees whatever adjustments the
        /// instrument holds at that point.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // The gesture-rotate adjustment is yielded only when the instrument already carries an
            // adjustment keyed "GestureRotate", and this check runs on the first step of
            // enumeration, before any yielded item has been added.
            if (ai.Adjustments.ContainsKey("GestureRotate"))
                yield return (HIAInstrumentAdjustmentBase)new TeslaGestureRotateE2E();
            // The (x ? 0 : 1) != 0 form is true exactly when the definition does not report
            // RemoteControl, so the three remote-control adjustments and the streaming pair below
            // are yielded only for such definitions.
            if ((ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl) ? 0 : 1) != 0)
            {
                yield return (HIAInstrumentAdjustmentBase)new OpalRemoteControlEnabledAdjustment();
                yield return (HIAInstrumentAdjustmentBase) new TeslaRemoteControlSpecialFeatureAdjustment();
                yield return (HIAInstrumentAdjustmentBase)new OpalRemoteControlTypeAdjustment();
                // Streaming adjustments are further limited to definitions that do not report
                // HideAccessoriesScreen. Each comes from
                // CreateAdjustmentIfSupportedByCrosDeviceType and is yielded only when that helper
                // returns non-null, so zero, one or both may appear.
                if ((ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen) ? 0 : 1) != 0)
                {
                    TeslaAudioStreamingEnabled streamingEnabledAdjustment = TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingEnabled>(ai);
                    if (streamingEnabledAdjustment != null)
                        yield return (HIAInstrumentAdjustmentBase) streamingEnabledAdjustment;
                    HIAAudioStreamingMode streamingModeAdjustment = TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingMode>(ai);
                    if (streamingModeAdjustment != null)
                        yield return (HIAInstrumentAdjustmentBase) streamingModeAdjustment;
                }
            }
        }
        #endregion

        #region User Adjustments

        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Unlike most overrides in this class, push-button mixed always gets a fresh
        /// HIAPushButtonMixed, whatever the instrument's catalog or features.
        /// </summary>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }
        #endregion

        #region UI And Feature Adjustments

        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }
        #endregion

        #region Audio Streaming

        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            // The NXSpecialEditionANSI catalog has already returned null above. Otherwise all
            // three feature checks must pass: Wireless reported, HideAccessoriesScreen not
            // reported and RemoteControl not reported. Even then the CrosDeviceType helper may
            // still return null. For example, a Wireless definition that also reports
            // RemoteControl gets null.
            if ((ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless) && !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen)) && (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl)))
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingOverrideEnabled>(ai);
            return null;
        }

        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(
            IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            // Same catalog and feature conditions as CreateAudioStreamingOverrideEnabled, but the
            // helper is asked for the Tesla per-memory type, which is returned through the HIA
            // base type.
            if ((ai.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless) && !ai.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen)) && (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteControl)))
                return TeslaInstrumentBuilder.CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingMicrophoneEnabledPerMemory>(ai);
            return  null;
        }
        #endregion

        #region ReminderBeepsTones

        /// <summary>
        /// All five reminder beep-tone factories in this region return null, whatever the
        /// instrument.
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
        #endregion

        #region Self Learning

        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning) ? new HIASelfLearningEnable() : (HIASelfLearningEnable)null;
        }
        #endregion

        #region Directionality Plus

        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(
            AudiologyInstrumentDefinition definition)
        {
            return definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus) ? new HIADirectionalityPlusAdjustment() : (HIADirectionalityPlusAdjustment)null;
        }
        #endregion

        /// <summary>
        /// Order matters here. The base fill runs first, so everything below is added on top of its
        /// adjustments, and GetWirelessCommonAdjustments can see them. Definitions without Wireless
        /// stop right after the base fill. For wireless ones the sequence is: the shared wireless
        /// adjustments; self-check initialization if SelfDiagnostics is reported; the tone and Cped
        /// group unless HideAccessoriesScreen is reported; remote mic if RemoteMicCapable; and
        /// mini-mobile last if MiniMobileCapable.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            if ((audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless) ? 0 : 1) != 0)
                return;
            // Each adjustment is added as soon as the iterator yields it, so adds to the
            // instrument happen between steps of GetWirelessCommonAdjustments.
            foreach (var adjustment in GetWirelessCommonAdjustments(audInst.Definition, audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(adjustment, (IAudiologyInstrument)audInst);
            }
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)new OpalE2ESelfCheckInitializationEnabledAdjustment(), (IAudiologyInstrument)audInst);
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen))
            {
                // Six of these seven factories are overridden at the end of this class and return
                // null for the NXSpecialEditionANSI catalog. CreateCpedEnabledAdjustment is not
                // overridden in this class.
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateSpecialFeatureBeepToneEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateSpecialFeatureBeepToneFrequencyAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateSpecialFeatureUnlockBeepToneLevelAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateCpedEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreatePhoneAlertIndicatorToneEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreatePhoneAlertIndicatorToneFrequencyAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreatePhoneAlertIndicatorToneLevelAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            }
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteMicCapable))
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateRemoteMicEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
            // Mini-mobile is checked last with an early return, so anything appended after this
            // point would be skipped for definitions without MiniMobileCapable.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MiniMobileCapable))
                return;
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument((HIAInstrumentAdjustmentBase)CreateMiniMobileEnabledAdjustment((IAudiologyInstrument)audInst), (IAudiologyInstrument)audInst);
        }

        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// All three DTMF unlock beep-tone factories return null, as does the self-diagnosis fail
        /// and reminder tone frequency above.
        /// </summary>
        protected override HIADTMFUnlockBeepToneFrequency CreateDTMFUnlockBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADTMFUnlockBeepToneLevel CreateDTMFUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADTMFUnlockBeepToneEnabled CreateDTMFUnlockBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIALowBatteryBeepTonesAlert CreateLowBatteryBeepToneAlert(IAudiologyInstrument ai)
        {
            // Definitions with PolyphonicToneGeneration get the LowBatteryCueEnabledAdjustment
            // variant, and all others get a plain HIALowBatteryBeepTonesAlert, so this override
            // never returns null.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.PolyphonicToneGeneration))
                return (HIALowBatteryBeepTonesAlert) new LowBatteryCueEnabledAdjustment();
            return new HIALowBatteryBeepTonesAlert();
        }

        /// <summary>
        /// None of the three shutdown-tone adjustments (frequency, level and enabled) is created
        /// for this product.
        /// </summary>
        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return null;
        }

        protected override HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return null;
        }

        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return null;
        }

        #region VoiceLanguage

        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }
        #endregion VoiceLanguage

        #region Expansion

        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }
        #endregion Expansion

        #region OwnSpeechGainReduction

        protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return null;
        }
        #endregion OwnSpeechGainReduction

        #region IncludeLstMemInRotation
        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            return new MorseIncludeLastMemoryInRotationAdjustment();
        }
        #endregion


        /// <summary>
        /// Quiet gain reduction is typed as HIAExpansionAdjustment, and it is the only
        /// expansion-typed object this builder creates, because CreateExpansionAdjustment returns
        /// null. The taper lookup gives Expansion and the QuietGainReduction names one shared
        /// taper.
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new Tesla10QuietGainReductionAdjustment();
        }

        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        #region Channel Frequencies

        /// <summary>
        /// The two parallel ten-entry tables make each stop equal the next start, so the ten bands
        /// tile 0 to 7812.5 without gaps. Half-hertz edges round away from zero: index 0 gives 0 to
        /// 313 and index 2 gives 625 to 938, whereas default to-even rounding would turn 312.5 into
        /// 312. A channelIndex outside 0..9 makes the List indexer throw
        /// ArgumentOutOfRangeException. The tables are rebuilt on every call.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            List<double> startFrequencies = new List<double>()
            {
                0, 312.5, 625, 937.5, 1250, 1875, 2500, 3125, 4375, 5312.5
            };
            List<double> stopFrequency = new List<double>()
            {
                312.5, 625, 937.5, 1250, 1875, 2500, 3125, 4375, 5312.5, 7812.5
            };
            lowFrequency = Convert.ToInt32(Math.Round(startFrequencies[channelIndex], MidpointRounding.AwayFromZero));
            highFrequency = Convert.ToInt32(Math.Round(stopFrequency[channelIndex], MidpointRounding.AwayFromZero));
        }

        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // The range 0..9 matches the ten-entry tables in GetChannelFrequencies, and checking
            // it first means a bad index raises AudiologyException before any table is indexed.
            if (index < 0 || index > 9)
                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture,
                    "Band index {0} is not supported for the Koala High End product", (object) index));
            int lowFrequency;
            int highFrequency;
            GetChannelFrequencies(index, out lowFrequency, out highFrequency);
            // Each location value lies inside its band's edges. For index 4 the edges are 1250 and
            // 1875 and the location is 1700, and for index 9 they are 5313 and 7813 with 6300.
            var soundLevelsList = new List<int>() {150, 500, 750, 1100, 1700, 2000, 2700, 3900, 4800, 6300};
            int locationFrequency = soundLevelsList[index];
            // Band takes the high edge before the low edge, so highFrequency comes before lowFrequency.
            return new Band(index, highFrequency, lowFrequency, locationFrequency, (IAdjustment) innerBandAdjustment, parentMemory);
        }
        #endregion

        public override HIATaperLookup GetTaperLookup()
        {
            return (HIATaperLookup) new KoalaEntryLevelTaperLookup();
        }

        /// <summary>
        /// The value 1250 coincides with the shared edge between band 3 (938 to 1250) and band 4
        /// (1250 to 1875) in GetChannelFrequencies.
        /// </summary>
        protected override int QuickFitLowHighSeparationFrequency => 1250;

        #region Nmrt Adjustments

        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        #endregion

        #region Frequency Configurations

        protected override IFrequencySetProvider CreateFrequencySetProvider()
        {
            return (IFrequencySetProvider) new TenkHzFirmwareEightkHzProductBandwidthFrequencySetProvider();
        }

        #endregion

        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return (HIADirectionalLowFrequencyRollOffAdjustment) null;
        }

        protected override HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return null;
        }

        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(
           IAudiologyInstrument ai)
        {
            return ai.Definition.Catalog == Catalog.NXITEWIRELESS
                ? (HIAMachineNoiseGainReductionAdjustment)null
                : (HIAMachineNoiseGainReductionAdjustment)new TatraMachineNoiseGainReductionAdjustment();
        }

        /// <summary>
        /// The six beep-tone and phone-alert-tone factories from here on share one rule: the
        /// NXSpecialEditionANSI catalog gets null, and every other catalog falls through to the
        /// base builder. They are the factories called in the tone group of
        /// FillInstrumentSpecificInstrumentsWithAdjustmentsObjects.
        /// </summary>
        protected override HIASpecialFeatureBeepToneEnabled CreateSpecialFeatureBeepToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreateSpecialFeatureBeepToneEnabledAdjustment(ai);
        }

        protected override HIASpecialFeatureBeepToneFrequency CreateSpecialFeatureBeepToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreateSpecialFeatureBeepToneFrequencyAdjustment(ai);
        }

        protected override HIASpecialFeatureUnlockBeepToneLevel CreateSpecialFeatureUnlockBeepToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreateSpecialFeatureUnlockBeepToneLevelAdjustment(ai);
        }

        protected override HIAPhoneAlertIndicatorToneEnabled CreatePhoneAlertIndicatorToneEnabledAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreatePhoneAlertIndicatorToneEnabledAdjustment(ai);
        }

        protected override HIAPhoneAlertIndicatorToneFrequency CreatePhoneAlertIndicatorToneFrequencyAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreatePhoneAlertIndicatorToneFrequencyAdjustment(ai);
        }

        protected override HIAPhoneAlertIndicatorToneLevel CreatePhoneAlertIndicatorToneLevelAdjustment(IAudiologyInstrument ai)
        {
            if (ai.Definition.Catalog == Catalog.NXSpecialEditionANSI)
                return null;
            return base.CreatePhoneAlertIndicatorToneLevelAdjustment(ai);
        }
    }
}
