/*
 * Builds the adjustment set for Koala high-end instruments by overriding the factory hooks of the
 * Tesla instrument builder. Many hooks return null in place of an adjustment object, and others
 * substitute product-specific adjustment classes or create the object only when the instrument
 * definition reports a feature. FillInstrumentSpecificInstrumentsWithAdjustmentsObjects runs the
 * base fill first and then, for wireless-capable definitions, adds remote-control, streaming,
 * end-to-end and tone adjustments, each gated by definition features. CreateBand uses
 * GetChannelFrequencies and a crossover table to turn a band index from 0 to 19 into fixed
 * frequency edges. GetTaperLookup hands out the product's taper table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless;

namespace Zenrovio.Hia.Audiology.Instrument.Koala
{
    /// <summary>
    /// Tesla builder specialised for the Koala high-end product: each override replaces one base
    /// factory decision, so changing a return value here changes only which adjustment object this
    /// product receives for that hook.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Refactoring would not be better.")]
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class KoalaHighEndInstrumentBuilder : TeslaInstrumentBuilder
    {
        /// <summary>
        /// Returns the EDA-extended subclass, which still satisfies the base return type, so
        /// callers of the hook are unaffected by the substitution.
        /// </summary>
        protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(
            IAudiologyInstrument ai)
        {
            //Need to use the EDA Extended HIAWindNoiseGainReductionAdjustment here.
            return new HIAWindNoiseEDAGainReductionAdjustment();
        }

        protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
        {
            // The as-cast yields null instead of throwing when the instrument is not a
            // TeslaInstrument, so the feature builder then receives null; the product name is
            // passed as a fixed string.
            return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, "Koala");
        }
    
        /// <summary>
        /// Like the other null-returning overrides below, this returns no adjustment object for
        /// this product, whatever the instrument or definition reports.
        /// </summary>
        protected override HIADynDirSwitchingThresholds CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAAADAvailable CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIADynDirTransitionStep CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Iterator method: nothing runs until the caller enumerates it, so the GestureRotate check
        /// and the streaming factory calls happen during the foreach in the fill method, after the
        /// base fill has already run.
        /// </summary>
        protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(
            AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
        {
            // Gesture rotation is tied to whether the instrument already holds an adjustment keyed
            // "GestureRotate", not to a definition feature flag.
            if (ai.Adjustments.ContainsKey("GestureRotate"))
            {
                yield return new TeslaGestureRotateE2E();
            }

            // These three remote-control adjustments are yielded on every enumeration, with no
            // feature check.
            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new TeslaRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();

            // The cros-device-type factory can return null; only non-null results are yielded, so
            // the sequence has between three and six items.
            TeslaAudioStreamingEnabled teslaStreamingEnabled =
                CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingEnabled>(
                    ai);
            if (teslaStreamingEnabled != null)
            {
                yield return teslaStreamingEnabled;
            }

            // Same null filtering as for streaming enabled; streaming mode comes last in the
            // sequence.
            HIAAudioStreamingMode audioStreamingMode = CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingMode>(ai);
            if (audioStreamingMode != null)
            {
                yield return audioStreamingMode;
            }
        }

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
        /// Unlike most overrides here, push-button mixed is always created, without looking at the
        /// instrument.
        /// </summary>
        protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
        {
            return new HIAPushButtonMixed();
        }

        protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
        {
            return null;
        }

        protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
        {
            // Returns null whenever the cros-device-type factory does, so this adjustment depends
            // on the instrument's device type.
            return CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingOverrideEnabled>(ai);
        }

        /// <summary>
        /// Creates the Tesla subclass through the generic factory and returns it as the HIA base
        /// type that the override signature requires.
        /// </summary>
        protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
        {
            return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingMicrophoneEnabledPerMemory>(
                    ai);
        }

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
        /// Self learning is created only when the instrument's definition reports the SelfLearning
        /// feature, and otherwise null is returned.
        /// </summary>
        protected override HIASelfLearningEnable CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
        {
            if (!ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
            {
                return null;
            }
            return new HIASelfLearningEnable();
        }

        /// <summary>
        /// Reads the feature from the definition argument, not from an instrument, and returns null
        /// when AutomaticAdaptiveDirectionalityPlus is absent.
        /// </summary>
        protected override HIADirectionalityPlusAdjustment CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
        {
            if (definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
            {
                return new HIADirectionalityPlusAdjustment();
            }

            return null;
        }

        #region Instruments Lookup

        /// <summary>
        /// Order matters: the base fill runs first, then the wireless block appends its
        /// adjustments, so any instrument state the base sets up is already present when the
        /// wireless conditions are checked.
        /// </summary>
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(
         AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

            // Every addition in this block depends on the definition reporting Wireless; without
            // it the instrument gets only what the base fill added.
            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless)) 
            {
                IEnumerable<HIAInstrumentAdjustmentBase> teslaAdjustments = GetWirelessCommonAdjustments(
                        audInst.Definition,
                        audInst);
                // Enumerating here triggers the deferred iterator, so each yielded adjustment is
                // added in the order it was yielded.
                foreach (HIAInstrumentAdjustmentBase ai in teslaAdjustments)
                {
                    AddInstrumentAdjustmentToInstrument(ai, audInst);
                }

                // Dynamic directionality is added only when the circuit feature Directional is
                // present, a circuit-level check unlike the audiology-feature checks around it.
                if (audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
                {
                    AddInstrumentAdjustmentToInstrument(CreateE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
                }

                // Machine noise and wind noise end-to-end adjustments are added for every wireless
                // definition, with no further condition.
                AddInstrumentAdjustmentToInstrument(CreateE2EMachineNoiseEnabledAdjustment(audInst), audInst);
                AddInstrumentAdjustmentToInstrument(CreateE2EWindNoiseManagementEnabledAdjustment(audInst), audInst);
              
                // The self-check initialization object is created inline, not through a virtual
                // hook, so subclasses cannot replace it.
                if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    AddInstrumentAdjustmentToInstrument(new OpalE2ESelfCheckInitializationEnabledAdjustment(), audInst);
                }

                // Negated check: the beep tone, CPED and phone alert tone adjustments are added
                // only when the definition does not report HideAccessoriesScreen.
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

                // Music adaptation, remote mic and mini mobile adjustments are each added only
                // when the matching audiology feature is reported.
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
        }

        /// <summary>
        /// These three virtual hooks let a subclass swap the end-to-end adjustment classes without
        /// rewriting the fill method.
        /// </summary>
        protected virtual OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai)
        {
            return new OpalE2EMachineNoiseEnabledAdjustment();
        }

        protected virtual OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(
            IAudiologyInstrument ai)
        {
            return new OpalE2EWindNoiseManagementEnabledAdjustment();
        }

        /// <summary>
        /// Unlike its two siblings, this adjustment receives the instrument in its constructor.
        /// </summary>
        protected virtual OpalE2EDynamicDirectionalityEnabledAdjustment CreateE2EDynamicDirectionalityEnabledAdjustment(
                    HIAInstrument ai)
        {
            return new OpalE2EDynamicDirectionalityEnabledAdjustment(ai);
        }    
        #endregion

        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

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

        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return new NXVoiceLanguageAdjustment();
        }

        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return null;
        }

        protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(
        IAudiologyInstrument ai)
        {
            return new MorseIncludeLastMemoryInRotationAdjustment();
        }

        /// <summary>
        /// The quiet gain reduction hook returns the Tesla20 class through the
        /// HIAExpansionAdjustment type, while CreateExpansionAdjustment above returns null.
        /// </summary>
        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return new Tesla20QuietGainReductionAdjustment();
        }

        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Maps a channel index to its integer edge frequencies in Hz. No range check is done here:
        /// an index outside 0 to 19 makes the list indexer throw ArgumentOutOfRangeException, which
        /// is why CreateBand validates first.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // Lower edges for channels 0 to 19: most are spaced by 312.5, and the last steps widen
            // to 1250.
            List<double> belowValues = new List<double>()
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
                6562.5,
                7812.5// Spill over channel
            };
            // Upper edges: each entry equals the next channel's lower edge, so adjacent channels
            // meet without gaps.
            List<double> aboveValues = new List<double>()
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
                6562.5,
                7812.5,
                9687.5// Spill over channel
            };

            // Midpoint rounding away from zero turns half values up: channel 1 gives 312.5 to 313
            // and 625 to 625, and channel 19 gives 7812.5 to 7813 and 9687.5 to 9688.
            lowFrequency = Convert.ToInt32(Math.Round(belowValues[channelIndex], MidpointRounding.AwayFromZero));
            highFrequency = Convert.ToInt32(Math.Round(aboveValues[channelIndex], MidpointRounding.AwayFromZero));
        }

        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // Valid indices are 0 to 19 inclusive, matching the 20 entries in each frequency list
            // and in the crossover list below.
            if (index < 0 || index > 19)
            {
                throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Band index {0} is not supported for the Koala High End product", index));
            }

            int lowFreq;
            int highFreq;

            // Example: index 0 gives lowFreq 0 and highFreq 313 (312.5 rounded away from zero).
            GetChannelFrequencies(index, out lowFreq, out highFreq);

            // Crossover frequency per band, in the same index order as the edge lists; the last
            // two belong to the spill-over channels.
            List<int> crossOverList = new List<int>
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
                6300,
                7500,  //spill over
                8800,  //spill over
            };

            // Example: index 0 gives 150 and index 19 gives 8800, which lies between that band's
            // edges of 7813 and 9688.
            int nearLowFreq = crossOverList[index];

            // Arguments are passed in high, low, crossover order.
            return new Band(index, highFreq, lowFreq, nearLowFreq, innerBandAdjustment, parentMemory);
        }

        /// <summary>
        /// Returns a new lookup instance on each call, so its cached performance strings are not
        /// shared between calls.
        /// </summary>
        public override HIATaperLookup GetTaperLookup()
        {
            return new KoalaHighEndTaperLookup();
        }

        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override IFrequencySetProvider CreateFrequencySetProvider()
        {
            return new Audiology.TenkHzBandwidthFrequencySetProvider();
        }

        protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return new HIAMusicAdaptationAdjustment();
        }
    }
}
