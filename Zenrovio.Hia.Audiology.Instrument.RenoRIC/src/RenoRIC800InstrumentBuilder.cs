/*
 * Configures an instrument on top of Roxo1InstrumentBuilder with eight channels and ten bands.
 * Most of the overridden factory methods return null unconditionally, covering beep tones,
 * self-diagnosis, voice language, reminder interval, threshold spectrum type, the attack/release
 * and gain-reduction features, quiet gain reduction and low threshold. The shutdown tone is
 * created only for firmware ID 2 or recent enough firmware. Fixed switch tables give each band's
 * and each channel's frequencies, and GetTaperLookup supplies a lookup that overrides two fast OCL
 * tapers and defers every other name to Roxo1TaperLookup.
 */
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;
using System.Globalization;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RenoRIC800InstrumentBuilder : Roxo1InstrumentBuilder
    {
        /// <summary>
        /// Creates the adjustment for Reminder Beep Tone Enabled.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Reminder Beep Tone Enabled.
        /// </returns>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            // Null comes back unconditionally here and in the other beep-tone, self-diagnosis and
            // voice-language overrides below, with no check on firmware or definition.
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Reminder Beep Tone Level.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Reminder Beep Tone Level.
        /// </returns>
        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Self Diag Fail Beep Tone Level.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Self Diag Fail Beep Tone Level.
        /// </returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Self Diag Fail Beep Tone Frequency.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Self Diag Fail Beep Tone Frequency.
        /// </returns>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Self Diag Pass Beep Tone Level.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Self Diag Pass Beep Tone Level.
        /// </returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Self Diag Pass Beep Tone Frequency.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Self Diag Pass Beep Tone Frequency.
        /// </returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for Voice Language.
        /// </summary>
        /// <returns>
        /// Creates the adjustment for Voice Language.
        /// </returns>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return null;
        }

        #region HIA Adjustments

        /// <summary>
        /// Creates the HIA adjustments.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the HIA adjustments.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the HIA adjustments.
        /// </summary>
        /// <param name="ai">The ai.</param>
        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the adjustment for SelfDiag Enable Adjustment.
        /// </summary>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            // fwVersion is read from the MEM_STND_MISC_F parameter at index 0, and a reading of 0
            // is treated as having no version, which sends the check to the firmware definition
            // version instead.
            double fwVersion = instrument.GetParamValue(MemoryTypeID.MEM_STND_MISC_F, ParamIdentifier.PARAM_ALL, 0);

            // Firmware ID 2 gets the adjustment whatever its version.
            if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2 /* FDCAPD */)
            {
                return new HIAShutdownToneFrequency();
            }
            else
            {
                // For example, a version of 1.30 or 1.29 creates the adjustment and 1.28 does not,
                // while 0 creates it only when CompareFWDefVersion against v12_01_06_00 returns
                // zero or more.
                if (fwVersion >= 1.29 || (fwVersion == 0 && instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(Zenrovio.Hia.Engineering.Firmware.FWDefVersion.v12_01_06_00) >= 0))
                {
                    return new HIAShutdownToneFrequency();
                }
            }

            // This is reached for any other firmware ID whose version is nonzero and below 1.29,
            // or whose version is zero with a definition comparing below v12_01_06_00.
            return null;
        }

        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            // Adjustment isn't available
            return null;
        }

        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }
        
        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            // Returning null because this memory does not contain Wind.
            return null;
        }

        protected override HIAOwnSpeechAttackReleaseAdjustment CreateHIAOwnSpeechAttackReleaseAdjustment()
        {
            return null;
        }

        protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Compression attack/release is withheld as well, along with every other attack/release
        /// factory in this builder.
        /// </summary>
        protected override HIACompressionAttackRelease CreateHIACompressionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIACompressionExpansionTransition CreateHIAExpansionAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAOwnSpeechGainReductionAdjustment CreateHIAOwnSpeechGainReductionAdjustment()
        {
            return null;
        }

        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            return null;
        }

        protected override HIAOtherSpeechGainReductionAdjustment CreateOtherSpeechGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <summary>
        /// This builder creates no low-threshold adjustment of any type.
        /// </summary>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Maps bands 0 to 9 to fixed frequency values. The third value of each band equals the
        /// second value of the band before (0, 250, 750 and so on up to 5750), so the ranges run
        /// without gaps from 0 to 7750. The fourth value lies inside its range, for example 500 for
        /// 250 to 750. Widths grow from 500 for bands 1 to 5 to 1000 for bands 6 to 8 and 2000 for
        /// band 9, and any other index throws AudiologyException.
        /// </summary>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            switch (index)
            {
                case 0:
                    // Band 0 starts at 0, while channel 0 starts at 100, so the lowest band
                    // reaches below the lowest channel.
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
                    // Band 9 stops at 7750, below channel 7's upper edge of 8000.
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an RenoRIC400.", index));
            }
        }
        /// <summary>
        /// Assigns each of the eight channels a frequency span in which every lowFrequency equals
        /// the previous channel's highFrequency, so the spans chain from 100 to 8000. Channel 1's
        /// span of 250 to 750 matches band 1, while channel 2's span of 750 to 1750 covers bands 2
        /// and 3. An index outside 0 to 7 throws AudiologyException.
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
                    // The last channel is the widest, from 5750 to 8000, while channels 2 to 6 are
                    // each 1000 wide.
                    highFrequency = 8000;
                    break;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an Catena.", channelIndex));
            }
        }

        [ExcludeFromCodeCoverage]
        public override HIATaperLookup GetTaperLookup()
        {
            // A new lookup is created on every call, and nothing is cached.
            return new RenoRIC800TaperLookup();
        }
	
        #endregion HIA Adjustments
    }
    
    /// <summary>
    /// Overrides the tapers for two named adjustments and passes every other name to
    /// Roxo1TaperLookup.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class RenoRIC800TaperLookup : Roxo1TaperLookup
    {
        public override Taper GetAdjustmentTaper(string adjustmentName)
        {
            // Names must match exactly. FAST and SLOW share a second entry of 0.05 and differ only
            // in the first entry, 0.2 against 0.75.
            switch (adjustmentName)
            {
                case "FastOCL_FAST":
                    return new Taper(new double[] { 0.2, 0.05 });
                case "FastOCL_SLOW":
                    return new Taper(new double[] { 0.75, 0.05 });
                default:
                    // A null name also lands here, because a C# string switch sends null to the
                    // default case.
                    return base.GetAdjustmentTaper(adjustmentName);
            }
        }
    }
}
