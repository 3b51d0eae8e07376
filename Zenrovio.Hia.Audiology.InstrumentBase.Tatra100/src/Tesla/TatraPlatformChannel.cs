using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Channel that the Tatra builder gives families without a channel of their own. The ratios and threshold are read from the firmware
	/// parameters of the channel's DSP channels, and the model centre is the centre of its range.
	/// </summary>
	public class TatraPlatformChannel : TatraDualCompressionChannel
	{
		protected internal TatraPlatformChannel(AudiologyInstrumentDefinition definition)
			: base(definition)
		{
			// The Tatra DSP channels span 0 Hz up to the 8000 Hz firmware bandwidth.
			m_minFrequency = 0;
			m_maxFrequency = 8000;
		}

		/// <summary>
		/// Ratio of the soft-to-average transition: from the centre input and output levels of
		/// the first DSP channel and the soft and average gains; never below 1.
		/// </summary>
		public override double TransitionCompressionRatio
		{
			get
			{
				MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
				HIAInstrument instr = (HIAInstrument)ParentMemory.ParentInstrument;

				double inputLevel = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_INPUT, DSPChannels[0].ChannelIndex);
				double outputLevel = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_OUTPUT, DSPChannels[0].ChannelIndex);
				double gain = MaxChannelGain + ((IAdjustment)Adjustments["GAverage"]).Value;
				double gsoft = MaxChannelGain + ((IAdjustment)Adjustments["GSoft"]).Value;

				return ToCompressionRatio(CommonAdjustmentFunctions.CalculateSlope(outputLevel, gsoft, inputLevel, gain), "The compression slope results in a speech compression ratio of infinity.");
			}
		}

		/// <summary>The average of the centre output levels of the channel's DSP channels.</summary>
		public override double CompressionThreshold
		{
			get
			{
				HIAInstrument instr = (HIAInstrument)ParentMemory.ParentInstrument;
				MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
				double cts = 0;

				foreach (HIAChannelFrequency channel in DSPChannels)
				{
					cts += instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_OUTPUT, channel.ChannelIndex);
				}

				return cts / DSPChannels.Length;
			}
		}

		/// <summary>
		/// A music memory derives the ratio from the speech and centre input levels and the soft and
		/// loud gains; any other memory reads it from the first DSP channel.
		/// </summary>
		public override double CompressionRatio
		{
			get
			{
				MemoryTypeID mem = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
				HIAInstrument instr = (HIAInstrument)ParentMemory.ParentInstrument;

				if (ParentMemory.IsMusicMECOMemory())
				{
					double sil = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_SPEECH_INPUT, DSPChannels[0].ChannelIndex);
					double sol = instr.GetParamValue(mem, ParamIdentifierAcoustic.C_WDRC_CENTER_INPUT, DSPChannels[0].ChannelIndex);
					double gain = MaxChannelGain + ((IAdjustment)Adjustments["GLoud"]).Value;
					double gsoft = MaxChannelGain + ((IAdjustment)Adjustments["GSoft"]).Value;

					return ToCompressionRatio(CommonAdjustmentFunctions.CalculateSlope(sol, gsoft, sil, gain), "The compression slope results in a compression ratio of infinity.");
				}

				return instr.GetParamValue(mem, ParamIdentifier.C_WDRC_N_OF, DSPChannels[0].ChannelIndex);
			}
		}

		/// <summary>The centre of the channel's frequency range.</summary>
		public override int ModelCenterFrequency
		{
			get { return (LowFrequency + HighFrequency) / 2; }
		}

		/// <summary>
		/// A gain slope as a compression ratio, 1 / (slope + 1); a ratio below 1 is reported as 1.
		/// </summary>
		private static double ToCompressionRatio(double slope, string infinityMessage)
		{
			double ratio = 1 / (slope + 1);
			if (double.IsInfinity(ratio))
			{
				throw new AudiologyException(infinityMessage);
			}
			return ratio < 1 ? 1 : ratio;
		}
	}
}
