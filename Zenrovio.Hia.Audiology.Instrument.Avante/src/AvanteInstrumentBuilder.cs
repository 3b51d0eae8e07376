/*
 * Adapts the Roxo1 instrument builder to the Avante model by overriding its protected factory and
 * table methods. Most adjustment factories return null. The low threshold and taper lookup
 * factories return Avante-specific types. The shutdown tone is created only for certain firmware
 * and calibration states. Fixed tables give four channels and eight bands, and their edges line up
 * with each other and with the crossover values in AvanteTaperLookup. Default crossover values are
 * written into every fitting memory after the base defaults. AvanteTaperLookup keeps its own value
 * tables and labels for a few adjustment names and passes all other names back to the Roxo1
 * lookup.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument.Avante.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Globalization;

using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Avante
{
    /// <summary>
    /// Every value here is fixed per model. Only SetFittingMDADefaultValues and
    /// CreateShutdownToneFrequency read the instrument passed in, and all the other overrides
    /// ignore their arguments.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AvanteInstrumentBuilder : Roxo1InstrumentBuilder
    {
        /// <summary>
        /// Runs the base defaults first so the crossover settings below overwrite them rather than
        /// being overwritten.
        /// </summary>
        protected override void SetFittingMDADefaultValues(HIAInstrument instrument)
        {
            // All four memories, indexes 0 to 3, get the same crossover setting; the cast assumes
            // FittingMDA implements IFittingMdaV1, otherwise the null result throws on the call.
            base.SetFittingMDADefaultValues(instrument);
            (instrument.FittingMDA as IFittingMdaV1).SetMemoryCrossover(0, 0, 3);
            (instrument.FittingMDA as IFittingMdaV1).SetMemoryCrossover(1, 0, 3);
            (instrument.FittingMDA as IFittingMdaV1).SetMemoryCrossover(2, 0, 3);
            (instrument.FittingMDA as IFittingMdaV1).SetMemoryCrossover(3, 0, 3);
        }

        /// <summary>
        /// Returning null means this model offers no such adjustment; the same holds for every
        /// override below that returns null.
        /// </summary>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return null;
        }

        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            return null;
        }

        /// <summary>
        /// The ai argument is ignored here, as it is in the other null overrides that take one, so
        /// the result never depends on the connected instrument.
        /// </summary>
        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// The definition is not consulted, so noise-only gain reduction is absent for every Avante
        /// definition.
        /// </summary>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(HIAInstrument instrument)
        {
            // Reads the calibration output limit at index 0; a value of 0 is treated as not
            // calibrated.
            double calOutputLimit = instrument.GetParamValue(MemoryTypeID.InstrumentCal, ParamIdentifier.CustomCalOutputLimit, 0);
            // Firmware ID 2 always gets a shutdown tone adjustment, whatever calibration limit was
            // read above.
            if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2)
            {
                return new HIAShutdownToneFrequency();
            }
            else if ((calOutputLimit >= 1.29 || (calOutputLimit == 0 && instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_01_06_00) >= 0)))
            {
                // For any other firmware, the tone exists when the limit is at least 1.29. It also
                // exists when the limit is exactly 0 and CompareFWDefVersion reports v12_01_06_00
                // or later, meaning a result of 0 or above. For example, 1.3 creates it, and 0
                // depends only on the firmware definition version.
                return new HIAShutdownToneFrequency();
            }
            else
            {
                // For example, a limit of 1.2, or a limit of 0 on a firmware definition older than
                // v12_01_06_00, ends here with no shutdown tone adjustment.
                return null;
            }
        }

        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            return null;
        }

        protected override HIAThresholdLowFrequencyFlat CreateThresholdLowFrequencyFlatAdjustment()
        {
            return null;
        }

        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }

        protected override HIAThresholdHighFrequencyFlat CreateThresholdHighFrequencyFlatAdjustment()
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

        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAOwnSpeechAttackReleaseAdjustment CreateHIAOwnSpeechAttackReleaseAdjustment()
        {
            return null;
        }

        protected override HIAOtherSpeechAttackReleaseAdjustment CreateHIAOtherSpeechAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIAMachineNoiseAttackRelease CreateHIAMachineNoiseAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        protected override HIACompressionAttackRelease CreateHIACompressionAttackRelease(IAudiologyInstrument ai)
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

        /// <summary>
        /// The low threshold adjustment uses the Avante per-channel threshold tables instead of the
        /// base tables.
        /// </summary>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            // The ai argument is not passed on, so every instrument gets the same kind of low
            // threshold adjustment.
            return new AvanteLowThresholdAdjustment();
        }

        /// <summary>
        /// Four contiguous channels cover 100 to 8000 Hz, and each high edge equals the next
        /// channel's low edge, for example 750 Hz between channels 0 and 1.
        /// </summary>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            switch (channelIndex)
            {
                // The inner channel edges, 750, 1750 and 3750 Hz, are the upper edges of bands 1,
                // 3 and 5 in CreateBand. Each channel therefore holds exactly two bands: channel 0
                // holds bands 0 and 1, and channel 3 holds bands 6 and 7.
                case 0:
                    lowFrequency = 100;
                    highFrequency = 750;
                    break;
                case 1:
                    lowFrequency = 750;
                    highFrequency = 1750;
                    break;
                case 2:
                    lowFrequency = 1750;
                    highFrequency = 3750;
                    break;
                case 3:
                    // The last channel ends at 8000 Hz, past band 7's upper edge of 7750 Hz, and
                    // the first channel starts at 100 Hz, above band 0's lower edge of 0 Hz.
                    lowFrequency = 3750;
                    highFrequency = 8000;
                    break;
                default:
                    // Any index outside 0 to 3 throws, so callers must not ask for more than four
                    // channels.
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an Avante.", channelIndex));
            }
        }

        /// <summary>
        /// Eight bands; each band's lower edge equals the previous band's upper edge, for example
        /// band 2 spans 750 to 1250 Hz with 1000 Hz as the third value.
        /// </summary>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            switch (index)
            {
                // Keep this ordered by the "index" parameter
                case 0:
                    // After the index, the arguments are the upper edge, the lower edge and a
                    // third frequency. The third value is the lower edge plus 250, for example 750
                    // + 250 = 1000 for band 2. Band 0 is the exception: its third value is 200
                    // rather than 250.
                    return new Band(index, 250, 0, 200, innerBandAdjustment, parentMemory);
                case 1:
                    return new Band(index, 750, 250, 500, innerBandAdjustment, parentMemory);
                case 2:
                    return new Band(index, 1250, 750, 1000, innerBandAdjustment, parentMemory);
                case 3:
                    return new Band(index, 1750, 1250, 1500, innerBandAdjustment, parentMemory);
                // Band widths grow with frequency. Band 0 is 250 Hz wide and bands 1 to 3 are 500
                // Hz wide, while bands 4 and 5 span 1000 Hz and bands 6 and 7 span 2000 Hz.
                case 4:
                    return new Band(index, 2750, 1750, 2000, innerBandAdjustment, parentMemory);
                case 5:
                    return new Band(index, 3750, 2750, 3000, innerBandAdjustment, parentMemory);
                case 6:
                    return new Band(index, 5750, 3750, 4000, innerBandAdjustment, parentMemory);
                case 7:
                    // The band upper edges 250, 750, 1750, 2750, 3750 and 5750 are the same six
                    // values as the CrossoverFrequency0 taper. Changing an edge here without
                    // changing that taper would leave a crossover position with no matching band
                    // boundary.
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
                default:
                    // Any index outside 0 to 7 throws.
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an Avante.", index));
            }
        }

        public override HIATaperLookup GetTaperLookup()
        {
            // A new AvanteTaperLookup is made on each call rather than shared. Its
            // NoiseManagement, Expansion, crossover and wind noise tables take the place of the
            // Roxo1 ones, and every other name still resolves through the base lookup.
            return new AvanteTaperLookup();
        }
    }
}
