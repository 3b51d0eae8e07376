/*
 * Sets up the Roxo1 instrument build for a two-channel, eight-band instrument. After the base
 * fitting defaults are applied, it writes one crossover setting per memory. A long run of
 * adjustment factories is overridden to return null, so this builder produces no object for those
 * adjustments. Only two factories here still build something: the low-threshold factory returns
 * RenoRIC200LowThresholdAdjustment, and the shutdown-tone factory returns an object or null
 * depending on the firmware ID and a version value read from the instrument. GetChannelFrequencies
 * and CreateBand set the frequency layout, and the channel split at 1750 lines up with the upper
 * edge of band 3. GetTaperLookup attaches RenoRIC200TaperLookup, so tapers and their labels come
 * from that class.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC
{
	[Obfuscation(Exclude = true, ApplyToMembers = false)]
	public class RenoRIC200InstrumentBuilder : Roxo1InstrumentBuilder
	{
		#region Protected Methods

		/// <summary>
		/// The base defaults run first, so the four SetMemoryCrossover calls are applied on top of
		/// them. The cast throws InvalidCastException if FittingMDA does not implement
		/// IFittingMdaV1.
		/// </summary>
		protected override void SetFittingMDADefaultValues(HIAInstrument instrument)
		{
			base.SetFittingMDADefaultValues(instrument);
			IFittingMdaV1 fittingMda = (IFittingMdaV1)instrument.FittingMDA;
			// First arguments 0 through 3 all get the same trailing arguments, 0 and 3. Any first
			// argument above 3 is left as the base defaults leave it.
			fittingMda.SetMemoryCrossover(0, 0, 3);
			fittingMda.SetMemoryCrossover(1, 0, 3);
			fittingMda.SetMemoryCrossover(2, 0, 3);
			fittingMda.SetMemoryCrossover(3, 0, 3);	
		}

		// Disabled adjustments for RenoRIC
		protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
		{
			// This override and every override below that returns null replace the base factory's
			// result with no object for that adjustment.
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
		protected override HIATelephoneBeepTonesFrequencyAdjustment CreateHIATelephoneBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAInstrumentAdjustmentBase CreateHIATelephoneBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIATelephoneBeepTonesLevelAdjustment CreateHIATelephoneBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAStandbyBeepTonesEnabledAdjustment CreateHIAStandbyBeepTonesEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAStandbyBeepTonesLevelAdjustment CreateHIAStandbyBeepTonesLevelAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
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
			// The value is read before the firmware-ID check, so the parameter is fetched even
			// when the ID alone decides the result.
			var fwVersion = (double)instrument.GetParamValue((MemoryTypeID)560, (ParamIdentifier)2, 0);

			// For firmware ID 2 the adjustment is created whatever the version value is.
			if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2)
			{
				return new HIAShutdownToneFrequency();
			}

			// At or above 1.29 the adjustment is created, so 1.29 and 1.40 pass and 1.10 falls
			// through to null. Only when the read value is exactly 0 does the decision move to the
			// firmware definition version, which must compare at or above v12_01_06_00.
			if (fwVersion >= 1.29 || (fwVersion == 0d && instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_01_06_00) >= 0))
			{
				return new HIAShutdownToneFrequency();
			}

			// Every other combination yields no shutdown-tone adjustment, the same as the disabled
			// factories.
			return null;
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
		protected override HIANoiseOnlyAttackRelease CreateHIANoiseOnlyAttackRelease(IAudiologyInstrument ai)
		{
			return null;
		}
		
		protected override HIAWindNoiseGainReductionAdjustment CreateHIAWindNoiseGainReductionAdjustment(IAudiologyInstrument ai)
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
		protected override HIALowThresholdAdjustment CreateLowThreshholdAdjustment(IAudiologyInstrument ai)
		{
			// This override builds an object rather than returning null: the RenoRIC200-specific
			// low-threshold subclass.
			return new RenoRIC200LowThresholdAdjustment();
		}
		protected override HIAIncludeLastMemoryInRotation CreateIncludeLastMemoryInRotationAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAPushAndHoldSwitchMemoriesEnabled CreatePushAndHoldSwitchMemoriesEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAAutomaticBeepTonesLevelChangeEnabledAdjustment CreateHIAAutomaticBeepTonesLevelChangeEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIADirectAudioInputAdjustment CreateDirectAudioInputAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		protected override HIAGMRReleaseTimeout CreateGMRReleaseTimeout()
		{
			return null;
		}

		protected override HIAAutocoilEnabledAdjustment CreateAutocoilEnabledAdjustment()
		{
			return null;
		}
		protected override HIAATREnabledAdjustment CreateATREnabledAdjustment()
		{
			return null;
		}
		protected override HIAMemoryChangeBeepTonesEnabled CreateIncludeMemoryInRotationAdjustment()
		{
			return null;
		}
		protected override HIAPushAndHoldSwitchPowerOnOffEnabled CreatePushAndHoldSwitchPowerOnOffEnabledAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}
		protected override HIAGestureLongPress CreateLongPressAdjustment(IAudiologyInstrument ai)
		{
			return null;
		}

		/// <summary>
		/// Two channels cover 100 to 8000 with no gap: index 0 is 100–1750 and index 1 is
		/// 1750–8000. The shared edge at 1750 matches the second argument of band 3 in CreateBand.
		/// Any other index throws AudiologyException.
		/// </summary>
		protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
		{
			switch (channelIndex)
			{
				case 0:
					lowFrequency = 100;
					highFrequency = 1750;
					break;
				case 1:
					lowFrequency = 1750;
					highFrequency = 8000;
					break;
				default:
					throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an RenoRIC200.", channelIndex));
			}
		}

		/// <summary>
		/// There are eight bands, indices 0–7. Each case's third argument repeats the previous
		/// case's second argument (0, 250, 750 … 5750), so the values chain without gaps, and the
		/// fourth argument lies between them; for example, index 4 passes 2750, 1750 and 2000. Any
		/// other index throws AudiologyException.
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
					return new Band(index, 2750, 1750, 2000, innerBandAdjustment, parentMemory);
				case 5:
					return new Band(index, 3750, 2750, 3000, innerBandAdjustment, parentMemory);
				case 6:
					return new Band(index, 5750, 3750, 4000, innerBandAdjustment, parentMemory);
				case 7:
					return new Band(index, 7750, 5750, 6000, innerBandAdjustment, parentMemory);
				default:
					throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an RenoRIC200.", index));
			}
		}
		#endregion

		#region Instrument Builder Overrides

		/// <summary>
		/// A new RenoRIC200TaperLookup is created on each call, so whatever a lookup stores in its
		/// own instance is not shared between calls.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new RenoRIC200TaperLookup();
		}
		#endregion
    }
}
