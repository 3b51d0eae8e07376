using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;
using System.Reflection;
using System.Globalization;
using Zenrovio.Hia.Audiology.Instrument.Catena.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;


namespace Zenrovio.Hia.Audiology.Instrument.Catena
{
    /// <summary>
    /// Generates new Catena HIAInstruments
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CatenaInstrumentBuilder : Roxo1InstrumentBuilder
    {
        /// <summary>
        /// Creates the shutdown tone frequency adjustment.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns></returns>
        protected override HIAShutdownToneFrequency CreateShutdownToneFrequency(InstrumentBase.Hia.HIAInstrument instrument)
        {
            // Reads the stored shutdown tone frequency from the mtFlexible4 memory, and the
            // decision below depends on its value. Zero is the fallback passed to the lookup.
            double magicNumberforZero = instrument.GetParamValue(Engineering.Firmware.Memory.MemoryTypeID.mtFlexible4, Engineering.Firmware.ParamIdentifier.ShutdownToneFrequency, 0);
            
            // ShutdownToneFrequency is visible within the magic number range since it is a condition of
            // Shutdown tone enablement that frequency be greater than 0
            if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2 /* Voda70 */)
            {
                // On Voda70 firmware the adjustment is always offered, whatever the stored value
                // is.
                return new HIAShutdownToneFrequency();
            }
            else if(magicNumberforZero >= 1.29 || 
                (magicNumberforZero == 0 && instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_01_06_00)>=0))
            {
                return new HIAShutdownToneFrequency();
            }
            else
            {
                 // A null return leaves this instrument without a shutdown tone frequency
                 // adjustment.
                 return null;
            }


        }

        /// <summary>
        /// Creates the voice language adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAVoiceLanguageAdjustment CreateVoiceLanguageAdjustment()
        {
            // Returning null means this family offers no voice language adjustment. The same holds
            // for every override below that returns null.
            return null;
        }

        /// <summary>
        /// Creates the no noise gain reduction.
        /// </summary>
        /// <returns></returns>
        protected override HIANoiseOnlyGainReduction CreateNoiseOnlyGainReduction(AudiologyInstrumentDefinition definition)
        {
            return null;
        }

        /// <summary>
        /// Gets the channel frequencies.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="lowFrequency">The low frequency.</param>
        /// <param name="highFrequency">The high frequency.</param>
        /// <exception cref="Zenrovio.Hia.Audiology.AudiologyException"></exception>
        protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
        {
            // Eight channels with contiguous ranges, where each high edge is the next channel's
            // low edge. They span 100 Hz to 8000 Hz. Channels 1 to 6 are 500 Hz or 1000 Hz wide,
            // while channel 7 covers 5750 Hz to 8000 Hz.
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
                    // Any index outside 0 to 7 throws, and neither out value is assigned.
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an Catena.", channelIndex));
            }
        }

        /// <summary>
        /// Creates the band.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="innerBandAdjustment">The inner band adjustment.</param>
        /// <param name="parentMemory">The parent memory.</param>
        /// <returns></returns>
        /// <exception cref="Zenrovio.Hia.Audiology.AudiologyException"></exception>
        protected override Band CreateBand(int index, HIABandAdjustment innerBandAdjustment, IMemory parentMemory)
        {
            // Twelve bands. The arguments after the index appear to be the upper edge, the lower
            // edge and the centre. Edges chain as in band 1 (250 to 750, centre 500). Bands 1 to 9
            // are 500 Hz wide, and bands 10 and 11 widen to 1000 Hz and 2000 Hz.
            switch (index)
            {
                case 0:
                    // Band 0 starts at 0 Hz, and its centre of 200 is not the midpoint of its
                    // range.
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
                    return new Band(index, 3250, 2750, 3000, innerBandAdjustment, parentMemory);
                case 7:
                    return new Band(index, 3750, 3250, 3500, innerBandAdjustment, parentMemory);
                case 8:
                    return new Band(index, 4250, 3750, 4000, innerBandAdjustment, parentMemory);
                case 9:
                    return new Band(index, 4750, 4250, 4500, innerBandAdjustment, parentMemory);
                case 10:
                    return new Band(index, 5750, 4750, 5000, innerBandAdjustment, parentMemory);
                case 11:
                    return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
                default:
                    // Any index outside 0 to 11 throws.
                    throw new AudiologyException(string.Format(CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an Catena.", index));
            }
        }
        /// <summary>
        /// Creates the reminder beep tone enabled.
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the reminder beep tone level.
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderBeepToneLevel CreateReminderBeepToneLevelAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the self diag fail beep tone level adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagFailBeepToneLevel CreateSelfDiagFailBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates the self diag fail and reminder beep tone frequency adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagFailAndReminderBeepToneFrequency CreateSelfDiagFailAndReminderBeepToneFrequency()
        {
            return null;
        }
        /// <summary>
        /// Creates the self diag pass beep tone level adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagPassBeepToneLevel CreateSelfDiagPassBeepToneLevel()
        {
            return null;
        }

        /// <summary>
        /// Creates the self diag pass beep tone frequency adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagPassBeepToneFrequency CreateSelfDiagPassBeepToneFrequency()
        {
            return null;
        }

        /// <summary>
        /// Creates the HIA telephone beep tones frequency adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        
        /// <summary>
        /// Creates the HIA standby beep tones frequency adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
        /// <summary>
        /// Creates the low battery beep tones frequency adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIALowBatteryBeepTonesFrequency CreateLowBatteryBeepTonesFrequency(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the reminder date interval adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIAReminderDateIntervalAdjustment CreateReminderDateIntervalAdjustment()
        {
            return null;
        }
        
        /// <summary>
        /// Creates the no noise attack release.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <summary>
        /// Creates the low threshhold adjustment.
        /// </summary>
        /// <param name="ai">The ai.</param>
        /// <returns></returns>
        protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
        {
            return new CatenaLowThresholdAdjustment();
        }

		/// <summary>
        /// Creates the selfdiagECcheckerrors enable.
        /// </summary>
        /// <returns></returns>
        protected override HIASelfDiagEnable CreateSelfDiagEnableAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Creates the noise management adjustment.
        /// </summary>
        /// <returns></returns>
        protected override HIANoiseManagementAdjustment CreateNoiseMgmtAdjustment()
        {
            return null;
        }

        /// <summary>
        /// Expansion is not offered. Quiet gain reduction is supplied through the same
        /// HIAExpansionAdjustment type instead.
        /// </summary>
        protected override HIAExpansionAdjustment CreateExpansionAdjustment()
        {
            return null;
        }

        protected override HIAExpansionAdjustment CreateQuietGainReduction()
        {
            // This returns a HIAQuietGainReductionAdjustment, which the return type implies is
            // also an HIAExpansionAdjustment.
            return new HIAQuietGainReductionAdjustment();
        }
        protected override HIAThresholdSpectrumType CreateThresholdSpectrumTypeAdjustment()
        {
            // Uses the family-specific type, so fixed-directional low channels get their raised
            // compression thresholds.
            return new CatenaThresholdSpectrumType();
        }
        /// <summary>
        /// Gets the taper lookup.
        /// </summary>
        /// <returns></returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // The taper lookup is shared with Roxo1 and is not specific to this family.
            return new Roxo1TaperLookup();
        }
    }
}
