using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Impala;
using Zenrovio.Hia.Audiology.Instrument.Impala.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Builder that creates Koala flagship device.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class KoalaFlagshipInstrumentBuilder : TeslaInstrumentBuilder
    {
        /// <summary>
        /// Creates HIA Wind Noise Gain Reduction adjustment.
        /// </summary>
        /// <param name="ai">Audiology instrument.</param>
        /// <returns>HIAWindNoiseGainReductionAdjustment object.</returns>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        /// <summary>
        /// Create tatra feature builder
        /// </summary>
        /// <param name="instrument">instrument</param>
        /// <returns>
        /// feature builder
        /// </returns>
        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The "as" cast yields null when the instrument is not a TeslaInstrument, and the
            // builder receives that null.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Koala");
        }
        /// <summary>
        /// Create Dynamic Directionality switching thresholds
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return new ImpalaDynDirSwitchingThresholds();
        }

        /// <summary>
        /// Create Hia AAD enabled adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <returns>hia adjustment</returns>
        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            // Overrides in this class that return null leave the corresponding adjustment out for
            // this model.
            return null;
        }

        /// <summary>
        /// Create Hia Dynamic Directionality dynamic to fixed directionality transition step adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return new ImpalaDirectionalTimeConstants();
        }

        /// <summary>
        /// Create Hia Self Diagnosis Enable adjustment
        /// </summary>
        /// <returns>
        /// hia adjustment
        /// </returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Gets the adjustments common to instruments with wireless communication capabilities
        /// </summary>
        /// <param name="definition">The Audiology Definition.</param>
        /// <param name="ai">The Audiology Instrument.</param>
        /// <returns>The HIAInstrumentAdjustmentBase adjustments list.</returns>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // The GestureRotate E2E adjustment depends on a "GestureRotate" adjustment already
            // being present, so it relies on the base fill having run before this enumeration.
            if (ai.Adjustments.ContainsKey("GestureRotate"))
            {
                yield return new TeslaGestureRotateE2E();
            }

            // The three remote-control adjustments are yielded on every wireless device, with no
            // feature check.
            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new TeslaRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();

            // CreateAdjustmentIfSupportedByCrosDeviceType can return null, and a null result is
            // skipped rather than yielded.
            var adjustment = CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingEnabled>(ai);
            if (adjustment != null)
            {
                yield return adjustment;
            }

            var streamingModeAdjustment = CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingMode>(ai);
            if (streamingModeAdjustment != null)
            {
                yield return streamingModeAdjustment;
            }
        }

        /// <summary>
        /// Create HIA Comfort Clarity Adjustment
        /// </summary>
        /// <returns>
        /// HIAComfortClarityAdjustment
        /// </returns>
        protected override HIAComfortClarityAdjustment CreateComfortClarityAdjustment()
        {
            return null;
        }

        /// <summary>
        /// creates the machine noise attack and release adjustment
        /// </summary>
        /// <param name="ai">The audiology isntrument that is being configured.</param>
        /// <returns>The itesla machine noise attack and release adjustment</returns>
        protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return new TatraMachineNoiseAttackRelease();
        }

        /// <summary>
        /// creates the wind noise attack and release adjustment
        /// </summary>
        /// <param name="ai">The audiology isntrument that is being configured.</param>
        /// <returns>The itesla wind noise attack and release adjustment.</returns>
        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return new TatraWindNoiseAttackReleaseAdjustment();
        }

        /// <summary>
        /// Create Push button mode adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <returns>HIAPushButtonMixed adjustment</returns>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        /// <summary>
        /// create medium push and hold enabled adjustment
        /// </summary>
        /// <returns>
        /// hia push and hold enable adjustment
        /// </returns>
        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        /// <summary>
        /// Create push and hold memory rotation adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <returns>hia memory roation adjustment</returns>
        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the Audio Streaming override enabled adjustment.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        /// <returns>The Audio Streaming override enabled adjustment.</returns>
        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // This may return null, following the same CROS device-type rule that is used for the
            // streaming adjustments in GetWirelessCommonAdjustments.
            return CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingOverrideEnabled>(ai);
        }

        /// <summary>
        /// Create audio streaming microphone enabled per memory adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <returns>hia adjustment</returns>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            // The type argument is the Tesla per-memory subtype, while the cast is to the HIA base
            // type that the override returns.
            return (HIAAudioStreamingMicrophoneEnabledPerMemory)CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingMicrophoneEnabledPerMemory>(ai);
        }

        #region ReminderBeepTone
        /// <summary>
        /// Create Reminder Beep Tone Enabled Adjustment
        /// </summary>
        /// <returns>HIAReminderBeepToneEnabled Adjustment</returns>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Create Reminder Beep Tone Level Adjustment
        /// </summary>
        /// <returns>HIAReminderBeepToneLevel Adjustment</returns>
        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Create Reminder Beep Tone Frequency Adjustment
        /// </summary>
        ///  <returns>HIAReminderBeepToneFrequency Adjustment</returns>
        protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Create Reminder Beep Tone Alert
        /// </summary>
        ///  <returns>HIAReminderBeepToneAlert</returns>
        protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
        {
            return null;
        }
        #endregion ReminderBeepTone

        #region Reminder
        /// <summary>
        /// Create Reminder Date Interval Adjustment
        /// </summary>
        ///  <returns>HIAReminderDateIntervalAdjustment</returns>
        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }
        #endregion Reminder

        #region HIA Self Learning
        /// <summary>
        /// Create Hia Self Learning Enable adjustment
        /// </summary>
        /// <param name="ai">Audiology instrument.</param>
        /// <returns>A HIASelfLearningEnable object.</returns>
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            // Self-learning is offered only when the definition lists the SelfLearning feature.
            // Otherwise the result is null, the same as for the adjustments this model omits.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                return new HIASelfLearningEnable();
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Create Directionality Plus adjustment
        /// </summary>
        /// <returns>HIADirectionalityPlusAdjustment</returns>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            // The Directionality Plus adjustment exists only for definitions that list the
            // DirectionalityPlus feature.
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
            {
                return new HIADirectionalityPlusAdjustment();
            }

            return null;
        }

        /// <summary>
        /// Fill in instrument specific instruments with adjustments.
        /// </summary>
        /// <param name="audiologyInstrumentConfig">Audiology instrument configuration object.</param>
        /// <param name="audInst">Audiology Instrument to hold adjustments.</param>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
            AudiologyInstrumentConfig audiologyInstrumentConfig,
            HIAInstrument audInst)
        {
            // The base adjustments are added first. Everything after this point is added only for
            // wireless-enabled definitions.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Without the WirelessEnabled feature, none of the wireless, E2E, beep-tone,
            // phone-alert, remote-mic or mini-mobile adjustments below are added.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless))
            {
                return;
            }

            var instrumentDefinition = audInst.Definition;

            foreach (var adjustment in GetWirelessCommonAdjustments(instrumentDefinition, audInst))
            {
                AddInstrumentAdjustmentToInstrument(adjustment, audInst);
            }

            // The E2E dynamic directionality adjustment is added only when the definition also has
            // the Tesla circuit feature. Machine-noise and wind-noise E2E are added
            // unconditionally on wireless devices.
            if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                AddInstrumentAdjustmentToInstrument(CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }

            AddInstrumentAdjustmentToInstrument(CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
            AddInstrumentAdjustmentToInstrument(CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
            {
                AddInstrumentAdjustmentToInstrument(new OpalE2ESelfCheckInitializationEnabledAdjustment(), audInst);
            }

            // These seven beep-tone, CPED and phone-alert adjustments are added only when the
            // Hack2016Folder4Params feature is absent. The condition is inverted compared with the
            // other feature checks in this method.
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

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MusicAdaptation))
            {
                AddInstrumentAdjustmentToInstrument(new E2EMusicAdaptationEnabled(), audInst);
            }

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteMicCapable))
            {
                AddInstrumentAdjustmentToInstrument(CreateRemoteMicEnabledAdjustment(audInst), audInst);
            }

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MiniMobileCapable))
            {
                AddInstrumentAdjustmentToInstrument(CreateMiniMobileEnabledAdjustment(audInst), audInst);
            }
        }

        /// <summary>
        /// Creates the e2e machine noise adjustment.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        /// <returns>OpalE2EMachineNoiseEnabledAdjustment adjustment</returns>
        protected virtual OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EMachineNoiseEnabledAdjustment();
        }

        /// <summary>
        /// Creates the e2e wind noise management enabled adjustment.
        /// </summary>
        /// <param name="ai">The audiology instrument.</param>
        /// <returns>OpalE2EWindNoiseManagementEnabledAdjustment adjustment</returns>
        protected virtual OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EWindNoiseManagementEnabledAdjustment();
        }

        /// <summary>
        /// Creates the e2e dynamic directionality enabled adjustment.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <returns>OpalE2EDynamicDirectionalityEnabledAdjustment adjustment</returns>
        protected virtual OpalE2EDynamicDirectionalityEnabledAdjustment CreateE2EDynamicDirectionalityEnabledAdjustment(HIAInstrument ai)
        {
            return new OpalE2EDynamicDirectionalityEnabledAdjustment(ai);
        }

        /// <summary>
        /// Create HIA Self Diagnosis Fail and Reminder Beep Tone Frequency Adjustment
        /// </summary>
        /// <returns>
        /// HIASelfDiagFailAndReminderBeepToneFrequency Adjustment
        /// </returns>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Create HIA Shutdown Frequency Adjustment
        /// </summary>
        /// <returns>HIA Shutdown Frequency Adjustment</returns>
        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            return null;
        }

        /// <summary>
        /// Create HIA Shutdown Level Adjustment
        /// </summary>
        /// <returns>HIA Shutdown Level Adjustment</returns>
        protected override HIAShutdownToneLevel CreateShutdownToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Create HIA Shutdown Tone Enable Adjustment
        /// </summary>
        /// <returns>HIA Shutdown Tone Enable Adjustment</returns>
        protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
        {
            return null;
        }

        #region voice language
        /// <summary>
        /// Create HIA Voice Language Adjustment
        /// </summary>
        /// <returns>HIA Voice Language Adjustment</returns>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }
        #endregion

        #region NXExpansionAdjustment
        /// <summary>
        /// create expansion adjustment
        /// </summary>
        /// <returns>HIA compression expansion transition adjustment</returns>
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }
        #endregion NXExpansionAdjustment

        #region OwnSpeechGainReduction
        /// <summary>
        /// create own speech gain reduction adjustment
        /// </summary>
        /// <returns>own speech gain reduction adjusment</returns>
        protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return null;
        }
        #endregion OwnSpeechGainReduction

        /// <summary>
        /// Create include last memory in rotation adjustment
        /// </summary>
        /// <param name="ai">audiology instrument</param>
        /// <returns>hia adjustment</returns>
        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
        {
            return new MorseIncludeLastMemoryInRotationAdjustment();
        }

        /// <summary>
        /// create quiet gain reduction
        /// </summary>
        /// <returns>hia quiet gain reduction</returns>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // Quiet gain reduction uses the Tesla 24-channel expansion adjustment, while
            // CreateExpansionAdjustment returns null for this model.
            return new Tesla24QuietGainReductionAdjustment();
        }

        /// <summary>
        /// creates the noise only attack and release adjustment
        /// </summary>
        /// <param name="ai">The audiology isntrument that is being configured.</param>
        /// <returns>The itesla noise only attack and release adjustment.</returns>
        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// gets the channel frequencies
        /// </summary>
        /// <param name="channelIndex">channel index</param>
        /// <param name="lowFrequency">Low Frequency</param>
        /// <param name="highFrequency">High Frequency</param>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // Lower band edges in Hz, one per channel for channels 0 to 23. Each entry equals the
            // previous channel's upper edge, so the bands tile the range without gaps. The spacing
            // is 312.5 Hz up to 5312.5 and 625 Hz after that, for example 5312.5 to 5937.5.
            List<double> lowSet = new List<double>
            {
                 0,
                 312.5,
                 625,
                 937.5,
                 1250,
                 1562.5,
                 1875,
                 2187.5,
                 2500,
                 2812.5,
                 3125,
                 3437.5,
                 3750,
                 4062.5,
                 4375,
                 4687.5,
                 5000,
                 5312.5,
                 5937.5,
                 6562.5,
                 7187.5,
                 7812.5,
                 8437.5,
                 9062.5
            };

            // Upper band edges in Hz. highSet[i] always equals lowSet[i + 1], and the last edge is
            // 9687.5. Both lists must keep 24 entries in the same order, or a channel gets
            // mismatched edges.
            List<double> highSet = new List<double>
            {
                 312.5,
                 625,
                 937.5,
                 1250,
                 1562.5,
                 1875,
                 2187.5,
                 2500,
                 2812.5,
                 3125,
                 3437.5,
                 3750,
                 4062.5,
                 4375,
                 4687.5,
                 5000,
                 5312.5,
                 5937.5,
                 6562.5,
                 7187.5,
                 7812.5,
                 8437.5,
                 9062.5,
                 9687.5
            };

            // Rounding is away from zero, so half-hertz edges round up: 312.5 becomes 313, 937.5
            // becomes 938 and 5937.5 becomes 5938, which makes adjacent integer edges agree
            // between the low and high sets.
            lowFrequency = System.Convert.ToInt32(Math.Round(lowSet[channelIndex], MidpointRounding.AwayFromZero));
            // An index outside 0 to 23 throws ArgumentOutOfRangeException from the list indexer.
            // CreateBand checks the range before calling this method, but other callers get no
            // check.
            highFrequency = System.Convert.ToInt32(Math.Round(highSet[channelIndex], MidpointRounding.AwayFromZero));
        }

        #region Hia Bands
        /// <summary>
        /// create band
        /// </summary>
        /// <param name="index">band index</param>
        /// <param name="innerBandAdjustment">inner band adjustment</param>
        /// <param name="parentMemory">parent memory</param>
        /// <returns>band</returns>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // The band index selects an entry from the three 24-entry tables below, so it has to
            // stay within 0 to 23. This check turns an out-of-range index into an
            // AudiologyException before any list indexing takes place.
            if (index < 0 || index > 23)
            {
                throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Band index {0} is not supported for the Koala flagship product", index));
            }
            
            GetChannelFrequencies(index, out int lowFrequency, out int highFrequency);

            // Centre frequency in Hz for each band, indexed the same way as the edge tables. Each
            // value lies inside its band. For example, band 1 spans 313 to 625 Hz and has its
            // centre at 500. Band 0 starts at 0 Hz, so its centre of 150 is not a midpoint.
            List<int> centerFrequencies = new List<int>
            {
                150,
                500,
                750,
                1100,
                1400,
                1700,
                2000,
                2300,
                2700,
                3000,
                3300,
                3600,
                3900,
                4200,
                4500,
                4800,
                5200,
                5600,
                6300,
                6900,
                7500,
                8100,
                8800,
                9400,
            };

            var centerFrequency = centerFrequencies[index];

            // Band's constructor takes the high frequency before the low frequency, which is the
            // reverse of the out-parameter order used by GetChannelFrequencies.
            var audiologyBand = new Band(index, highFrequency, lowFrequency, centerFrequency, innerBandAdjustment, parentMemory);
            return audiologyBand;
        }
        #endregion  Hia Bands

        #region External Code
        /// <summary>
        /// Gets the taper lookup for Flagship 24 Channel.
        /// </summary>
        /// <returns>Taper Lookup for Flagship 24 Channel.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            return new KoalaFlagshipTaperLookup();
        }

        #endregion External Code

        #region HIA Compression and Expansion Transition for TELSA Circuit
        /// <summary>
        /// Create hia compression expasion xtransition
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>null</returns>
        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }
        #endregion HIA Compression and Expansion Transition for TELSA Circuit

        #region Frequency Set
        /// <summary>
        /// Create the FrequencySetProvider
        /// </summary>
        /// <returns>FrequencySetProvider</returns>
        protected override IFrequencySetProvider CreateFrequencySetProvider()
        {
            return new TenkHzBandwidthFrequencySetProvider();
        }
        #endregion

        #region Hia DirectionalLowFrequencyRollOffAdjustment
        /// <summary>
        /// Create Hia directional low frequency roll off adjustment
        /// </summary>
        /// <param name="ai">Audiology Instrument</param>
        /// <returns>null, DirLowFrequencyRollOff is not supported</returns>
        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        #endregion

        #region Music Adaptation Area Adjustment

        /// <summary>   
        /// create the music adaptation
        /// </summary>   
        /// <returns>HIAMusicAdaptationAdjustment</returns>   
        protected override HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return new HIAMusicAdaptationAdjustment();
        }
        #endregion Music Adaptation Area Adjustment
    }
}
