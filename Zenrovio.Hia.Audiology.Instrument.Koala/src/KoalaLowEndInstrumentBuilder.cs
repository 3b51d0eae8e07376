namespace Zenrovio.Hia.Audiology.Instrument.Koala;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Wireless;
using Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments;

/// <summary>
/// Builder for the Koala Low-End product.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = false)]
public class KoalaLowEndInstrumentBuilder : TeslaInstrumentBuilder
{
    /// <summary>
    /// Create Wind Noise adjustment.
    /// </summary>
    /// <param name="ai">The IAudiologyInstrument to use when constructing adjustments.</param>
    /// <returns>The new adjustment.</returns>
    protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
    {
        return new HIAWindNoiseEDAGainReductionAdjustment();
    }

    /// <summary>
    /// Creates a feature builder for this and derived instruments.
    /// </summary>
    /// <param name="instrument">The instrument that will hold the feature reference.</param>
    /// <returns>A new instrument feature builder.</returns>
    protected override ITatraFeatureBuilder CreateFeatureBuilder(IAudiologyInstrument instrument)
    {
        // This platform name is passed to the feature builder together with the instrument cast to
        // TeslaInstrument. The as cast gives null for any other instrument type.
        const string InstrumentPlatform = "Koala";
        return new TatraInstrumentFeatureBuilder<TeslaInstrument>(instrument as TeslaInstrument, InstrumentPlatform);
    }

    /// <summary>
    /// Creates the HIADynDirSwitchingThresholds adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new HIADynDirSwitchingThresholds adjustment.</returns>
    protected override HIADynDirSwitchingThresholds? CreateDynDirSwitchingThresholdsAdjustment(IAudiologyInstrument ai)
    {
        // Returning null leaves this adjustment off this model. Many overrides below return null
        // in the same way.
        return null;
    }

    /// <summary>
    /// Creates the AADAdjustment adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new created AADAdjustment adjustment.</returns>
    protected override HIAAADAvailable? CreateHIAAADAvailableAdjustment(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates the DynDirTransitionStep  adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new created DynDirTransitionStep  adjustment.</returns>
    protected override HIADynDirTransitionStep? CreateHIADynDirTransitionStep(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates the SelfDiagEnable adjustment.
    /// </summary>
    /// <returns>The new SelfDiagEnable adjustment.</returns>
    protected override HIASelfDiagEnable? CreateSelfDiagEnableAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Gets list of adjustments common to wireless Tahiti, Quattro and Koala.
    /// </summary>
    /// <param name="definition">The instrument definition.</param>
    /// <param name="ai">The audiology instrument.</param>
    /// <returns>List of adjustments common to wireless Tahiti, Quattro and Koala.</returns>
    [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity", Justification = "Accepted-Bloc")]
    protected virtual IEnumerable<HIAInstrumentAdjustmentBase> GetWirelessCommonAdjustments(AudiologyInstrumentDefinition definition, IAudiologyInstrument ai)
    {
        // The gesture-rotate ear-to-ear adjustment is added only if an adjustment with the key
        // "GestureRotate" is already registered on the instrument. It therefore depends on that
        // adjustment having been added earlier in the build.
        if (ai.Adjustments.ContainsKey("GestureRotate"))
        {
            yield return new TeslaGestureRotateE2E();
        }

        yield return new OpalRemoteControlEnabledAdjustment();
        yield return new TeslaRemoteControlSpecialFeatureAdjustment();
        yield return new OpalRemoteControlTypeAdjustment();
        // This helper returns null when the CROS device type does not support the adjustment. Null
        // results are skipped here so that no null is added to the instrument.
        TeslaAudioStreamingEnabled audioStreaming = CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingEnabled>(ai);
        if (audioStreaming != null)
        {
            yield return audioStreaming;
        }

        HIAAudioStreamingMode hiaAudioStreaming = CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingMode>(ai);
        if (hiaAudioStreaming != null)
        {
            yield return hiaAudioStreaming;
        }
    }

    /// <summary>
    /// Creates the ComfortClarity adjustment.
    /// </summary>
    /// <returns>The new HIAComfortClarityAdjustment adjustment.</returns>
    protected override HIAComfortClarityAdjustment? CreateComfortClarityAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the HIAMachineNoiseAttackRelease adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new HIAMachineNoiseAttackRelease adjustment.</returns>
    protected override HIAMachineNoiseAttackRelease? CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates Wind Noise Attack and Release Time adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new HIAWindNoiseAttackReleaseAdjustment adjustment.</returns>
    protected override HIAWindNoiseAttackReleaseAdjustment? CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates PushButtonMixedAdjustment adjustment.
    /// </summary>
    /// <param name="ai">The AudiologyInstrument that the adjustment is created for.</param>
    /// <returns>The new PushButtonMixed adjustment.</returns>
    protected override HIAPushButtonMixed CreatePushButtonMixedAdjustment(IAudiologyInstrument ai)
    {
        return new HIAPushButtonMixed();
    }

    /// <summary>
    /// Creates the MediumPushAndHoldEnabled adjustment.
    /// </summary>
    /// <returns>The new MediumPushAndHoldEnabled adjustment.</returns>
    protected override HIAMediumPushAndHoldEnabled CreateMediumPushAndHoldEnabled()
    {
        // The return type is not marked nullable, but the method returns null all the same.
        return null;
    }

    /// <summary>
    /// Creates the Push and Hold Switch Memories Enabled adjustment.
    /// </summary>
    /// <param name="ai">The AudiologyInstrument that the adjustment is created for.</param>
    /// <returns>The new Push and Hold Switch Memories Enabled adjustment.</returns>
    protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates the AudioStreamingOverrideEnabled adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new AudioStreamingOverrideEnabled adjustment.</returns>
    protected override HIAAudioStreamingOverrideEnabled CreateAudioStreamingOverrideEnabled(IAudiologyInstrument ai)
    {
        // This returns null when the CROS device type does not support the adjustment. Null also
        // means the instrument gets no such adjustment.
        return CreateAdjustmentIfSupportedByCrosDeviceType<HIAAudioStreamingOverrideEnabled>(ai);
    }

    /// <summary>
    /// Creates the Audio Streaming Microphone Enabled per Memory adjustment.
    /// </summary>
    /// <param name="ai">The AudiologyInstrument that the adjustment is created for.</param>
    /// <returns>The new Audio Streaming Microphone Enabled per Memory adjustment.</returns>
    protected override HIAAudioStreamingMicrophoneEnabledPerMemory CreateAudioStreamingMicrophoneEnabledPerMemory(IAudiologyInstrument ai)
    {
        // The return type is the base HIA type, but a Tesla subtype is created.
        return CreateAdjustmentIfSupportedByCrosDeviceType<TeslaAudioStreamingMicrophoneEnabledPerMemory>(ai);
    }

    /// <summary>
    /// Creates the Reminder Beetp Tone Enabled adjustment.
    /// </summary>
    /// <returns>The new Reminder Beetp Tone Enabled.</returns>
    protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the ReminderBeepTone Level adjustment.
    /// </summary>
    /// <returns>The new ReminderBeepToneLevel adjustment.</returns>
    protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the ReminderBeepTone Frequency adjustment.
    /// </summary>
    /// <returns>The new ReminderBeepToneFrequency adjustment.</returns>
    protected override HIAReminderBeepToneFrequency CreateReminderBeepToneFrequencyAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the Reminder Beep Tone Alert adjustment.
    /// </summary>
    /// <returns>The new Reminder Beep Tone Alert.</returns>
    protected override HIAReminderBeepToneAlert CreateReminderBeepToneAlert()
    {
        return null;
    }

    /// <summary>
    /// Creates the ReminderDateIntervalAdjustment adjustment.
    /// </summary>
    /// <returns>The new ReminderDateIntervalAdjustment adjustment.</returns>
    protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the self-learning enabled adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new adjustment.</returns>
    protected override HIASelfLearningEnable? CreateSelfLearningEnableAdjustment(IAudiologyInstrument ai)
    {
        // Self-learning is offered only when the definition supports SelfLearningAndSupportsAAR.
        // Otherwise it returns null.
        if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning))
        {
            return new HIASelfLearningEnable();
        }
        else
        {
            return null;
        }
    }

    /// <inheritdoc/>
    protected override HIADirectionalityPlusAdjustment? CreateDirectionalityPlusAdjustment(AudiologyInstrumentDefinition definition)
    {
        if (definition.SupportsAudiologyFeature(AudiologyFeature.AutomaticAdaptiveDirectionalityPlus))
        {
            return new HIADirectionalityPlusAdjustment();
        }
        else
        {
            return null;
        }
    }

    /// <inheritdoc cref="HIAInstrumentBuilder"/>
    [SuppressMessage("Microsoft.Design", "CA1502:AvoidExcessiveComplexity")]
    protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
    {
        // The base adjustments are added first. The additions below extend that set and do not
        // replace it.
        base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);

        // Everything inside this block is added only for models that support the Wireless feature.
        // Remote mic and mini mobile are checked separately below, so non-wireless models can
        // still receive them.
        if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.Wireless))
        {
            foreach (HIAInstrumentAdjustmentBase ai in this.GetWirelessCommonAdjustments(audInst.Definition, audInst))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(ai, audInst);
            }

            // Dynamic directionality for ear-to-ear communication needs both the Phosphorus
            // catalog and the ThinPlus circuit feature.
            if (audInst.Definition.Catalog == Catalog.Phosphorus && audInst.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new OpalE2EDynamicDirectionalityEnabledAdjustment(audInst), audInst);
            }

            if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(new OpalE2ESelfCheckInitializationEnabledAdjustment(), audInst);
            }
            
            // The special-feature beep tones, the CPED setting and the phone alert tones are added
            // only when the definition lacks UnlockInSingleMemory.
            if (!audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.HideAccessoriesScreen))
            {
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateSpecialFeatureBeepToneEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateSpecialFeatureBeepToneFrequencyAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateSpecialFeatureUnlockBeepToneLevelAdjustment(audInst), audInst);          
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateCpedEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreatePhoneAlertIndicatorToneEnabledAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreatePhoneAlertIndicatorToneFrequencyAdjustment(audInst), audInst);
                HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreatePhoneAlertIndicatorToneLevelAdjustment(audInst), audInst);
            }
        }

        if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.RemoteMicCapable))
        {
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateRemoteMicEnabledAdjustment(audInst), audInst);
        }

        if (audInst.Definition.SupportsAudiologyFeature(AudiologyFeature.MiniMobileCapable))
        {
            HIAInstrumentBuilder.AddInstrumentAdjustmentToInstrument(this.CreateMiniMobileEnabledAdjustment(audInst), audInst);
        }
    }

    /// <summary>
    /// Creates the Self Diag Fail and Reminder Beep Tone Frequency adjustment.
    /// </summary>
    /// <returns>The new Self Diag Fail and Reminder Beep Tone Frequency adjustment.</returns>
    protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
    {
        return null;
    }

    /// <summary>
    /// Create a shutdown tone frequency adjustment.
    /// </summary>
    /// <param name="instrument">The HIAInstrument the adjustment will belond to.</param>
    /// <returns>The new shutdown tone frequency adjustment.</returns>
    protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
    {
        return null;
    }

    /// <summary>
    /// Create a shutdown tone level adjustment.
    /// </summary>
    /// <returns>The new shutdown tone Level adjustment.</returns>
    protected override HIAShutdownToneLevel CreateShutdownToneLevel()
    {
        return null;
    }

    /// <summary>
    /// Create a shutdown tone enabled adjustment.
    /// </summary>
    /// <returns>The new shutdown tone enabled  adjustment.</returns>
    protected override HIAShutdownToneEnabled CreateShutdownToneEnabled()
    {
        return null;
    }

    /// <summary>
    /// Creates the voice language adjustment.
    /// </summary>
    /// <returns>The new NXVoiceLanguageAdjustment adjustment.</returns>
    protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
    {
        return new NXVoiceLanguageAdjustment();
    }

    /// <summary>
    /// Creates the expansion adjustment.
    /// </summary>
    /// <returns>The new expansion adjustment.</returns>
    protected override HIAExpansionAdjustment CreateExpansionAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the OwnSpeechGainReduction adjustment.
    /// </summary>
    /// <returns>The new exOwnSpeechGainReduction adjustment.</returns>
    protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
    {
        return null;
    }

    /// <summary>
    /// Creates the IncludeLastMemoryInRotation adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new IncludeLastMemoryInRotation adjustment.</returns>
    protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
    {
        return new MorseIncludeLastMemoryInRotationAdjustment();
    }

    /// <summary>
    /// Creates the quiet gain reduction adjustment.
    /// </summary>
    /// <returns>The new quiet gain reduction adjustment.</returns>
    protected override HIAExpansionAdjustment CreateQuietGainReduction()
    {
        return new Tesla12QuietGainReductionAdjustment();
    }

    /// <summary>
    /// Creates the HIANoiseOnlyAttackRelease adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being built for.</param>
    /// <returns>The new HIANoiseOnlyAttackRelease adjustment.</returns>
    protected override HIANoiseOnlyAttackRelease? CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <inheritdoc/>
    protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
    {
        // Both tables hold 12 entries, for channels 0 to 11, and the low edge of channel n equals
        // the high edge of channel n-1. An index outside 0..11 throws ArgumentOutOfRangeException
        // from the list indexer. Edit both lists together and keep the nominal list in CreateBand
        // the same length.
        List<double> lowChannelFrequencies = new List<double>
        {
            0.000,    // 0  -	0
            312.5,    // 1  - 312.5
            625.000,  // 2  - 625
            937.5,    // 3  - 937.5
            1250.000, // 4  - 1250
            1562.5,   // 5  - 1562.5
            1875.000, // 6  - 1875
            2187.5,   // 7  - 2187.5
            2500.000, // 8  - 2500
            3125.0,   // 9  - 3125
            4375.0,   // 10 - 4375
            5312.5    // 11 - 5312.5
        };

        // The edges step by 312.5 Hz up to 2500 Hz and then widen: channel 8 spans 2500 to 3125
        // and channel 11 spans 5312.5 to 7812.5.
        List<double> highChannelFrequencies = new List<double>
        {
            312.500, // 0
            625.000, // 1
            937.500, // 2
            1250.00, // 3
            1562.50, // 4
            1875.00, // 5
            2187.50, // 6
            2500.00, // 7
            3125.00, // 8
            4375.00, // 9
            5312.50, // 10
            7812.50  // 11
        };

        // Each channel edge is rounded half away from zero, so 312.5 becomes 313 and 937.5 becomes
        // 938, while 625 stays 625. The low edge of one channel and the high edge of the previous
        // channel come from the same value, so adjacent channels still meet at the same integer.
        lowFrequency  = Convert.ToInt32(Math.Round(lowChannelFrequencies[channelIndex],  MidpointRounding.AwayFromZero));
        highFrequency = Convert.ToInt32(Math.Round(highChannelFrequencies[channelIndex], MidpointRounding.AwayFromZero));
    }

    /// <inheritdoc/>
    protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
    {
        // The range check matches the 12 entries in the frequency tables and in the nominal list
        // below. If the check and the tables get out of step, an out-of-range index fails inside a
        // list indexer instead of giving this message.
        if (index < 0 || index > 11)
        {
            throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Band index {0} is not supported for the Koala High End product", index));
        }

        this.GetChannelFrequencies(index, out int lowFrequency, out int highFrequency);

        // There is one nominal frequency per band, and each lies inside its band's edges. For
        // example, band 9 spans 3125 to 4375 and has a nominal value of 3900.
        List<int> nominalFrequency = new List<int>()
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
            3900,
            4800,
            6300
        };

        // Band takes the high edge before the low edge, which is the reverse of the order
        // GetChannelFrequencies returns them.
        return new Band(index, highFrequency, lowFrequency, nominalFrequency[index], innerBandAdjustment, parentMemory);
    }

    /// <inheritdoc/>
    public override HIATaperLookup GetTaperLookup()
    {
        return new KoalaLowEndTaperLookup();
    }

    /// <summary>
    /// Creates the Expansion Attack and Release adjustment.
    /// </summary>
    /// <param name="ai">The instrument the adjustment is being created for.</param>
    /// <returns>The new Expansion Attack and Release adjustment.</returns>
    protected override HIACompressionExpansionTransition? CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Creates a frequency set provider.
    /// </summary>
    /// <returns>A frequency set provider.</returns>
    protected override IFrequencySetProvider CreateFrequencySetProvider()
    {
        // This provider is used for the frequency sets. Its name pairs a 10 kHz firmware with an 8
        // kHz product bandwidth, and the highest channel edge above is 7812.5 Hz.
        return new TenkHzFirmwareEightkHzProductBandwidthFrequencySetProvider();
    }

    /// <inheritdoc/>
    protected override HIADirectionalLowFrequencyRollOffAdjustment CreateDirLowFreqRollOffAdjustment(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <inheritdoc/>
    protected override HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
    {
        return null;
    }

    /// <inheritdoc />
    protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
    {
        return new TatraMachineNoiseGainReductionAdjustment();
    }
}
