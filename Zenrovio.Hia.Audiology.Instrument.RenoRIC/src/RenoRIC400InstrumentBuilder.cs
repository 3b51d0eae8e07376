/*
 * Applies the same fitting defaults, shutdown-tone rule, low-threshold pattern and eight-band
 * layout as RenoRIC200InstrumentBuilder, but divides the range into four channels. It also
 * overrides a shorter list of factories to null. The telephone and standby beep-tone enable and
 * level factories are not overridden here, and neither are wind-noise gain reduction, memory
 * rotation, push-and-hold, direct audio input, autocoil and several others. GetTaperLookup
 * attaches RenoRIC400TaperLookup, which of the shown lookups is the only one that defines a
 * wind-noise gain-reduction taper.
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
	public class RenoRIC400InstrumentBuilder : Roxo1InstrumentBuilder
	{
		#region Protected Methods

		/// <summary>
		/// The base defaults run first, and then memories 0 through 3 get the same trailing
		/// crossover arguments, 0 and 3. The cast throws InvalidCastException if FittingMDA does
		/// not implement IFittingMdaV1.
		/// </summary>
		protected override void SetFittingMDADefaultValues(HIAInstrument instrument)
		{
			base.SetFittingMDADefaultValues(instrument);
			IFittingMdaV1 fittingMda = (IFittingMdaV1)instrument.FittingMDA;
			fittingMda.SetMemoryCrossover(0, 0, 3);
			fittingMda.SetMemoryCrossover(1, 0, 3);
			fittingMda.SetMemoryCrossover(2, 0, 3);
			fittingMda.SetMemoryCrossover(3, 0, 3);
		}

		// Disabled adjustments for RenoRIC
		protected override HIAReminderBeepToneEnabled CreateReminderBeepToneEnabledAdjustment()
		{
			// This override and every override below that returns null give no object for that
			// adjustment in place of the base factory's result.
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
		protected override HIAStandbyBeepTonesFrequencyAdjustment CreateHIAStandbyBeepTonesFrequencyAdjustment(IAudiologyInstrument ai)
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
			// The value is read before the firmware-ID check, so it is fetched even when the ID
			// alone decides the result.
			var fwVersion = (double)instrument.GetParamValue((MemoryTypeID)560, (ParamIdentifier)2, 0);

			if (instrument.FirmwareData.FirmwareConfig.FirmwareID == 2)
			{
				return new HIAShutdownToneFrequency();
			}

			// Firmware ID 2 passes above. Otherwise a value at or above 1.29 passes, for example
			// 1.30, while 1.10 returns null. A value of exactly 0 defers to the firmware
			// definition version, which must compare at or above v12_01_06_00.
			if (fwVersion >= 1.29 || (fwVersion == 0d && instrument.FirmwareData.FirmwareConfig.CompareFWDefVersion(FWDefVersion.v12_01_06_00) >= 0))
			{
				return new HIAShutdownToneFrequency();
			}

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
			// This override builds an object instead of returning null: the RenoRIC400-specific
			// low-threshold subclass.
			return new RenoRIC400LowThresholdAdjustment();
		}

		/// <summary>
		/// Four channels cover 100–8000 with no gaps: 100–750, 750–1750, 1750–3750 and 3750–8000.
		/// Each inner edge (750, 1750, 3750) equals the second argument of band 1, 3 or 5 in
		/// CreateBand. Any other index throws AudiologyException.
		/// </summary>
		protected override void GetChannelFrequencies(int channelIndex, out int lowFrequency, out int highFrequency)
		{
			switch (channelIndex)
			{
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
					lowFrequency = 3750;
					highFrequency = 8000;
					break;
				default:
					throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "ChannelIndex {0} is not supported for an RenoRIC400.", channelIndex));
			}
		}

		/// <summary>
		/// There are eight bands, indices 0–7. Each case's third argument repeats the previous
		/// case's second argument, starting from 0 at index 0, and the fourth lies between them;
		/// for example, index 6 passes 5750, 3750 and 4000. Other indices throw.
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
					throw new AudiologyException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "BandIndex {0} is not supported for an RenoRIC400.", index));
			}
		}
		#endregion

		#region Instrument Builder Overrides

		/// <summary>
		/// Each call returns a new RenoRIC400TaperLookup, so per-instance lookup state is not
		/// shared between calls.
		/// </summary>
		public override HIATaperLookup GetTaperLookup()
		{
			return new RenoRIC400TaperLookup();
		}
		#endregion
    }
}
