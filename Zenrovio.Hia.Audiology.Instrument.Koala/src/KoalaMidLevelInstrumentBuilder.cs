using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless;


namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Koala100MidLevelInstrumentBuilder
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class KoalaMidLevelInstrumentBuilder : TeslaInstrumentBuilder
    {
        /// <summary>
        /// Creates the HIA wind noise gain reduction adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns></returns>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // Wind noise gain reduction uses the EDA variant for this model.
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <summary>
        /// Create the feature builder for the instrument type
        /// </summary>
        /// <param name="instrument">The instrument to create the builder for</param>
        /// <returns>A feature builder for the supplied instrument</returns>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The "Koala" string is passed to the feature builder together with the instrument
            // cast to TeslaInstrument; the cast gives null for any other instrument type.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Koala");
        }

        /// <summary>
        /// Creates the dynamic transitions switching table adjustment.
        /// </summary>
        /// <param name="ai">The instrument to create the adjustment for.</param>
        /// <returns>A dynamic transitions switching table adjustment</returns>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            // Returning null means this model offers no dynamic directionality switching
            // thresholds.
            return null;
        }

        /// <summary>
        /// Creates the HIAAAD available adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>The HIAAAD available adjustment</returns>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the dynamic directionality transition step adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>
        /// The dynamic directionality transition step adjustment.
        /// </returns>
        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the self diag adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Gets the common wireless streaming adjustments.
        /// </summary>
        /// <param name="definition">The instrument definition.</param>
        /// <param name="ai">The instrument.</param>
        /// <returns>an Enumerable of HIAInstrument Adjustments</returns>
       protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
           // The gesture rotate adjustment is offered only when the instrument already carries a
           // "GestureRotate" entry.
           if (ai.Adjustments.ContainsKey("GestureRotate"))
           {
               yield return new TeslaGestureRotateE2E();
           }

            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new TeslaRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();

            // Streaming adjustments depend on the CROS device type; a null result means the type
            // does not support them, and they are skipped rather than yielded as null.
            TeslaAudioStreamingEnabled audioStreamingEnabled = CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingEnabled>(ai);
            if (audioStreamingEnabled != null)
            {
                yield return audioStreamingEnabled;
            }

            HIAAudioStreamingMode audioStreamingMode = CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingMode>(ai);
            if (audioStreamingMode != null)
            {
                yield return audioStreamingMode;
            }
        }

        /// <summary>
        /// Creates the comfort clarity adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the HIA machine noise attack and release adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns></returns>
        protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the HIA wind noise attack release adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns> A HIA wind noise attack release adjustment</returns>
        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the push button mixed adjustment 
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>push button mixed adjustment</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {          
            // The push button mixed adjustment is built without reference to the instrument.
            return new HIAPushButtonMixed();
        }
        /// <summary>
        /// Creates medium push and hold enabled adjustment
        /// </summary>
        /// <returns>medium push and hold enabled adustment</returns>
        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        /// <summary>
        /// Creates the push and hold switch memories enabled adjustment
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>The push and hold switch memories enabled adjustment</returns>
        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        
        /// <summary>
        /// This method will return an HIA audio streaming override enabled adjustment object
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Depends on the CROS device type, so this may return null.
            return CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingOverrideEnabled>(ai);
        }

        /// <summary>
        /// This method will return an HIA audio streaming enabled microphone per memory adjustment object
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // A Tesla-specific subtype is built here; it may be null when the CROS device type
            // does not support it.
            return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingMicrophoneEnabledPerMemory>(ai);
        }

        /// <summary>
        /// This method will return an HIA reminder tone enabled adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA reminder tone level adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA reminder tone frequency adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA reminder Beep tone alert adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA reminder date interval adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA self learning enabled adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            // Self learning is offered only when the definition lists the SelfLearning feature;
            // otherwise there is no adjustment.
            return ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning) ? new HIASelfLearningEnable() : null;
        }

        /// <summary>
        /// This method will return an HIA Directionality Plus adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            // Directionality Plus is offered only when the definition supports it.
            return definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus) ? new HIADirectionalityPlusAdjustment() : null;
        }

        /// <summary>
        /// Adds the instrument specific adjustments to the instrument
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            
            // Base adjustments are added first, so they are present even when the wireless feature
            // is absent and this method returns early.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Every adjustment added below requires wireless support; instruments without it keep
            // only the base set.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless))
            {
                return;
            }

            foreach (HIAInstrumentAdjustmentBase ai in GetWirelessCommonAdjustments(audInst.Definition, audInst))
            {
                AddInstrumentAdjustmentToInstrument(ai, audInst);
            }

            //E2E directionality
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                // Dynamic directionality is added only for the Enhanced2EarCog circuit, while
                // machine noise and wind noise below are added for every wireless instrument.
                AddInstrumentAdjustmentToInstrument(CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }
            AddInstrumentAdjustmentToInstrument(CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
            AddInstrumentAdjustmentToInstrument(CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);

            //fit-to-trigger
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
            {
                AddInstrumentAdjustmentToInstrument(new OpalE2ESelfCheckInitializationEnabledAdjustment(), audInst);
            }

            //audible alerts
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen))
            {
                AddInstrumentAdjustmentToInstrument(CreateSpecialFeatureBeepToneEnabledAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateSpecialFeatureBeepToneFrequencyAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateSpecialFeatureUnlockBeepToneLevelAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateCpedEnabledAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreatePhoneAlertIndicatorToneEnabledAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreatePhoneAlertIndicatorToneFrequencyAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreatePhoneAlertIndicatorToneLevelAdjustment(audInst), audInst);
            }

            //Music Adaptation
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicAdaptation))
            {
                AddInstrumentAdjustmentToInstrument(new E2EMusicAdaptationEnabled(), audInst);
            }

            //Remote Mic
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteMicCapable))
            {
                AddInstrumentAdjustmentToInstrument(CreateRemoteMicEnabledAdjustment(audInst), audInst);
            }

            //Mini-Mobile
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MiniMobileCapable))
            {
                AddInstrumentAdjustmentToInstrument(CreateMiniMobileEnabledAdjustment(audInst), audInst);
            }
        }

        /// <summary>
        /// This method will return an HIA E2E machine noise enabled adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EMachineNoiseEnabledAdjustment();
        }

        /// <summary>
        /// This method will return an HIA wind noise management enabled adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EWindNoiseManagementEnabledAdjustment();
        }

        /// <summary>
        /// This method will return an HIA E2E dynamic directionality enabled adjustment.
        /// </summary>
        /// <returns></returns>
        protected virtual OpalE2EDynamicDirectionalityEnabledAdjustment CreateE2EDynamicDirectionalityEnabledAdjustment(HIAInstrument ai)
        {
            return new OpalE2EDynamicDirectionalityEnabledAdjustment(ai);
        }        

        /// <summary>
        /// This method will return an HIA Self Diag Fail And Reminder Beep Tone Frequency adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Creates the shutdown tone frequency adjustment.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns></returns>
        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return null;
        }

        /// <summary>
        /// Creates the shutdown tone level adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates the shutdown tone enabled adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return null;
        }

        /// <summary>
        /// This method will return an HIA voice language adjustment
        /// </summary>
        /// <returns></returns>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        /// <summary>
        /// Creates the expansion adjustment for a given definition.
        /// </summary>
        /// <returns>The adjustment</returns>
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the own speech gain reduction adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the include last memory in rotation adjustment.
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            return new MorseIncludeLastMemoryInRotationAdjustment();
        }

        /// <summary>
        /// Creates the Quiet Gain Reduction adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Quiet gain reduction uses the 16-band Tesla variant, matching the sixteen bands
            // defined below.
            return new Tesla16QuietGainReductionAdjustment();
        }

        /// <summary>
        /// Creates the HIA noise only attack and release adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>The HIA noise only attack release adjustment</returns>
        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Gets the low and high frequencies of a channel.
        /// </summary>
        /// <returns></returns>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // Band edges in Hz, indexed by channel 0 to 15; each high edge equals the next
            // channel's low edge, so the bands tile 0 to 9687.5 Hz with no gaps. Both lists must
            // stay sixteen long and in step with the target list in CreateBand.
            List<double> lowFrequencies = new List<double> { 0, 312.5, 625, 937.5, 1250, 1562.5, 1875, 2187.5, 2500, 2812.5, 3125, 4062.5, 4375, 5312.5, 6562.5, 7812.5 };
            List<double> highFrequencies = new List<double> { 312.5, 625, 937.5, 1250, 1562.5, 1875, 2187.5, 2500, 2812.5, 3125, 4062.5, 4375, 5312.5, 6562.5, 7812.5, 9687.5 };

            // Edges are rounded half away from zero before the int conversion, so 312.5 becomes
            // 313 and 937.5 becomes 938; Convert.ToInt32 alone would round half to even and give
            // 312.
            lowFrequency = Convert.ToInt32(Math.Round(lowFrequencies[channelIndex], MidpointRounding.AwayFromZero));
            highFrequency = Convert.ToInt32(Math.Round(highFrequencies[channelIndex], MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Creates a band for the instrument
        /// </summary>
        /// <param name="index"></param>
        /// <param name="innerBandAdjustment"></param>
        /// <param name="parentMemory"></param>
        /// <returns></returns>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // Only indices 0 to 15 have entries in the frequency and target tables; without this
            // check the list lookups below would throw ArgumentOutOfRangeException instead of an
            // AudiologyException.
            if (index < 0 || index > 15)
            {
                throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "Band index {0} is not supported for the Koala High End product", index));
            }
            int lowFrequency, highFrequency;
            GetChannelFrequencies(index, out lowFrequency, out highFrequency);
            // Target frequency per band, one entry per index; each value lies inside its band, for
            // example index 3 targets 1100 Hz within 938 to 1250 Hz.
            int targetFrequency = new List<int> { 150, 500, 750, 1100, 1400, 1700, 2000, 2300, 2700, 3000, 3600, 4200, 4800, 6300, 7500, 8800 }[index];
            // Band takes the high frequency before the low one, so the argument order here is the
            // reverse of what GetChannelFrequencies returns.
            return new Band(index, highFrequency, lowFrequency, targetFrequency, innerBandAdjustment, parentMemory);
        }

        /// <summary>
        /// This method generates a taper lookup based on the instrument message type.
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            return new KoalaMidLevelTaperLookup();
        }

        /// <summary>
        /// This method will return an HIA expansion attack and release adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>The HIA compression expansion adjustment.</returns>
        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Create the frequency set provider
        /// </summary>
        /// <returns>The frequency set provider</returns>
        protected override IFrequencySetProvider CreateFrequencySetProvider()
        {
            // The frequency set provider is the 10 kHz bandwidth one, consistent with the top band
            // edge of 9687.5 Hz.
            return new TenkHzBandwidthFrequencySetProvider();
        }

        /// <summary>
        /// Create the directional low frequency roll-off adjustment
        /// </summary>
        /// <param name="ai">The definition to create the adjustment for.</param>
        /// <returns>A new adjustment</returns>
        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }


        /// <summary>
        /// Creates the music adaptation adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return new HIAMusicAdaptationAdjustment();
        }
    }
}
