using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
	/// <summary>
	/// Channel of the Tatra-based families. The builder tags each channel with the frequency-range
	/// group that its model centre frequency falls in.
	/// </summary>
	public abstract class TatraChannel : HIAChannel
	{
		protected readonly AudiologyInstrumentDefinition definition;
		private FrequencyRangeGroupType _frequencyRangeGroupType = FrequencyRangeGroupType.None;

		protected internal TatraChannel(AudiologyInstrumentDefinition definition)
		{
			this.definition = definition;
		}

		public override FrequencyRangeGroupType FrequencyRangeGroupType
		{
			get { return _frequencyRangeGroupType; }
		}

		public void SetFrequencyRangeGroupType(FrequencyRangeGroupType frequencyRangeGroupType)
		{
			_frequencyRangeGroupType = frequencyRangeGroupType;
		}

		/// <summary>
		/// Maximum digital gain of the channel, read from the firmware on first use; setting NaN
		/// forces a fresh read.
		/// </summary>
		public override double MaxDigitalGain
		{
			get
			{
				if (double.IsNaN(m_maxDigitalGain))
				{
					MemoryTypeID memoryId = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
					m_maxDigitalGain = ((HIAInstrument)ParentMemory.ParentInstrument).GetParamValue(memoryId, ParamIdentifier.WDRC_MAXGAIN, DSPChannels[0].ChannelIndex);
				}
				return m_maxDigitalGain;
			}
			set
			{
				m_maxDigitalGain = value;
			}
		}

		/// <summary>
		/// Maximum channel gain: the maximum digital gain less the first physical volume control
		/// taper value.
		/// </summary>
		public override double MaxChannelGain
		{
			get
			{
				if (double.IsNaN(m_maxChannelGain))
				{
					double volumeControlOffset = ((List<double>)((HIAInstrument)ParentMemory.ParentInstrument).TaperLookup.GetAdjustmentTaper("PhysicalVolumeControl"))[0];
					m_maxChannelGain = MaxDigitalGain - volumeControlOffset;
				}
				return m_maxChannelGain;
			}
		}
	}

	/// <summary>
	/// Tatra channel with two compression stages: the threshold and ratio of the loud stage, and
	/// the ratio of the transition from soft to average.
	/// </summary>
	public abstract class TatraDualCompressionChannel : TatraChannel
	{
		protected internal TatraDualCompressionChannel(AudiologyInstrumentDefinition definition)
			: base(definition)
		{
		}

		public abstract double TransitionCompressionRatio { get; }

		public abstract double CompressionThreshold { get; }

		/// <summary>The performance number of the compression threshold is the threshold itself.</summary>
		public override double CompressionThresholdPerformanceNumber
		{
			get { return CompressionThreshold; }
		}
	}
}
