/*
 * Configures a Roxo1 instrument build for Alias hardware by overriding the base builder's factory
 * hooks. Most hooks return null in place of an adjustment object. Only the shutdown tone frequency
 * is created conditionally, based on a parameter read from the instrument and on its firmware
 * configuration. The builder also sets a fixed layout of ten bands and eight channels by index,
 * and supplies an AliasTaperLookup for taper and label lookups.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Alias.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;

namespace Zenrovio.Hia.Audiology.Instrument.Alias;

[Obfuscation(Exclude = true, ApplyToMembers = false)]
public class AliasInstrumentBuilder : Roxo1InstrumentBuilder
{
    /// <summary>
    /// This and the other null-returning Create overrides below cover the beep-tone, reminder,
    /// self-diagnostic, voice-language, attack/release and gain-reduction adjustments, plus the
    /// threshold-spectrum and low-threshold ones; none of them reads the ai, definition or
    /// instrument argument it receives.
    /// </summary>
    protected override HIAReminderBeepToneEnabled? CreateReminderBeepToneEnabledAdjustment()
    {
        return null;
    }

    protected override HIAReminderBeepToneLevel? CreateReminderBeepToneLevelAdjustment()
    {
        return null;
    }

    protected override HIASelfDiagFailBeepToneLevel? CreateSelfDiagFailBeepToneLevel()
    {
        return null;
    }

    protected override HIASelfDiagFailAndReminderBeepToneFrequency?
        CreateSelfDiagFailAndReminderBeepToneFrequency()
    {
        return null;
    }

    protected override HIASelfDiagPassBeepToneLevel? CreateSelfDiagPassBeepToneLevel()
    {
        return null;
    }

    protected override HIASelfDiagPassBeepToneFrequency? CreateSelfDiagPassBeepToneFrequency()
    {
        return null;
    }

    protected override HIAVoiceLanguageAdjustment? CreateVoiceLanguageAdjustment()
    {
        return null;
    }

    protected override HIATelephoneBeepTonesFrequencyAdjustment? CreateHIATelephoneBeepTonesFrequencyAdjustment(
        IAudiologyInstrument ai) => null;

    protected override HIAStandbyBeepTonesFrequencyAdjustment? CreateHIAStandbyBeepTonesFrequencyAdjustment(
        IAudiologyInstrument ai) => null;

    protected override HIALowBatteryBeepTonesFrequency? CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai) =>
        null;

    protected override HIASelfDiagEnable? CreateSelfDiagEnableAdjustment()
    {
        return null;
    }

    protected override HIAShutdownToneFrequency? CreateShutdownToneFrequency(HIAInstrument instrument)
    {
        // The value comes from memory mMemory0 at pLocalMemStart, index 0, and is read before the
        // firmware check, so the read happens on every call, including for firmware ID 2.
        var sxoProdLvl = instrument.GetParamValue(
            Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID.mMemory0,
            Zenrovio.Hia.Engineering.Firmware.ParamIdentifier.pLocalMemStart, 0);

        // Firmware ID 2 gets the shutdown tone regardless of the value just read.
        if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2)
        {
            return new HIAShutdownToneFrequency();
        }

        // Otherwise the tone is created when the value is at least 1.29, or when it is exactly 0
        // and the firmware definition version compares equal to or later than
        // FWDefVersionOrela_1_6_0. For example, 1.3 creates it, 1.2 returns null, and 0 depends
        // only on the version check.
        if (sxoProdLvl >= 1.29 ||
            (sxoProdLvl == 0 &&
             instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(
                 Zenrovio.Hia.Engineering.Firmware.FWDefVersion.FWDefVersionOrela_1_6_0) >= 0))
        {
            return new HIAShutdownToneFrequency();
        }

        return null;
    }

    protected override HIAThresholdSpectrumType? CreateThresholdSpectrumTypeAdjustment()
    {
        return null;
    }

    protected override HIANoiseOnlyGainReduction? CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
    {
        return null;
    }

    protected override HIAReminderDateIntervalAdjustment? CreateReminderDateIntervalAdjustment()
    {
        return null;
    }

    protected override HIAWindNoiseAttackReleaseAdjustment? CreateHIAWindNoiseAttackReleaseAdjustment(
        IAudiologyInstrument ai) => null;

    protected override HIAOwnSpeechAttackReleaseAdjustment? CreateHIAOwnSpeechAttackReleaseAdjustment() => null;

    protected override HIAMachineNoiseAttackRelease? CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai) =>
        null;

    protected override HIACompressionAttackRelease? CreateHIACompressionAttackRelease(IAudiologyInstrument ai) => null;


    protected override HIAOtherSpeechAttackReleaseAdjustment? CreateHIAOtherSpeechAttackReleaseAdjustment(
        IAudiologyInstrument ai) => null;

    protected override HIANoiseOnlyAttackRelease? CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai) => null;

    protected override HIACompressionExpansionTransition? CreateHIAExpansionAttackRelease(
        IAudiologyInstrument ai) => null;


    protected override HIAMachineNoiseGainReductionAdjustment? CreateHIAMachineNoiseGainReductionAdjustment(
        IAudiologyInstrument ai) => null;

    protected override HIAOwnSpeechGainReductionAdjustment? CreateHIAOwnSpeechGainReductionAdjustment()
    {
        return null;
    }

    protected override HIAExpansionAdjustment? CreateQuietGainReduction()
    {
        return null;
    }

    protected override HIAOtherSpeechGainReductionAdjustment? CreateOtherSpeechGainReduction(
        AudiologyInstrumentDefinition definition)
    {
        return null;
    }


    protected override HIALowThresholdAdjustment? CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
    {
        return null;
    }

    /// <summary>
    /// Maps band index 0–9 to a fixed Band. In each case the third argument repeats the second
    /// argument of the band before, starting from 0 for band 0 and reaching 7750 as the second
    /// argument of band 9.
    /// </summary>
    protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
    {
        switch (index)
        {
            case 0:
                return new Band(index, 250, 0, 200, innerBandAdjustment, parentMemory);
            case 1:
                return new Band(index, 750, 250, 500, innerBandAdjustment, parentMemory);
            case 2:
                return new Band(index, 1250, 750, 1000, innerBandAdjustment, parentMemory);
            case 3:
                return new Band(index, 1750, 1250, 1500, innerBandAdjustment, parentMemory);
            case 4:
                return new Band(index, 2250, 1750, 2000, innerBandAdjustment, parentMemory);
            case 5:
                return new Band(index, 2750, 2250, 2500, innerBandAdjustment, parentMemory);
            case 6:
                return new Band(index, 3750, 2750, 3000, innerBandAdjustment, parentMemory);
            case 7:
                return new Band(index, 4750, 3750, 4000, innerBandAdjustment, parentMemory);
            case 8:
                return new Band(index, 5750, 4750, 5000, innerBandAdjustment, parentMemory);
            case 9:
                return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
        }

        // Any other index, including a negative one, falls through the switch to this exception.
        throw new AudiologyException(
            $"BandIndex {index} is not supported for an Avante.");
    }

    /// <summary>
    /// Fills in the low and high frequency of channels 0–7. Each channel's low value equals the
    /// previous channel's high value, so the eight channels span 100 to 8000 without gaps. Their
    /// inner edges (250, 750, 1750, 2750, 3750, 4750 and 5750) all appear among the band values
    /// above; channel 2, for instance, runs from 750 to 1750, the range from band 2's third
    /// argument to band 3's second.
    /// </summary>
    protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
    {
        switch (channelIndex)
        {
            case 0:
                lowFrequency = 100;
                highFrequency = 250;
                break;
            case 1:
                lowFrequency = 250;
                highFrequency = 750;
                break;
            case 2:
                lowFrequency = 750;
                highFrequency = 1750;
                break;
            case 3:
                lowFrequency = 1750;
                highFrequency = 2750;
                break;
            case 4:
                lowFrequency = 2750;
                highFrequency = 3750;
                break;
            case 5:
                lowFrequency = 3750;
                highFrequency = 4750;
                break;
            case 6:
                lowFrequency = 4750;
                highFrequency = 5750;
                break;
            case 7:
                lowFrequency = 5750;
                highFrequency = 8000;
                break;
            default:
                // Indexes outside 0 to 7 throw before either out value is assigned.
                throw new AudiologyException(
                    $"ChannelIndex {channelIndex} is not supported for an Catena.");
        }
    }

    /// <summary>
    /// Creates a new AliasTaperLookup on each call rather than reusing one.
    /// </summary>
    public override HIATaperLookup GetTaperLookup()
    {
        return new AliasTaperLookup();
    }
}
