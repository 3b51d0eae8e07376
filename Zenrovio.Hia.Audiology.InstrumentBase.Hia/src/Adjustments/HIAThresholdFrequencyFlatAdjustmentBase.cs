using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
	/// <summary>
	/// Base for the low- and high-frequency flat threshold adjustments. Each position maps to a
	/// compression threshold that is the channel's augmented threshold shifted by how far the taper
	/// value sits from the default taper value.
	/// </summary>
	public abstract class HIAThresholdFrequencyFlatAdjustmentBase : HIAThresholdFrequencyAdjustmentBase
	{
		#region Methods

		protected HIAThresholdFrequencyFlatAdjustmentBase() { }

		/// <summary>
		/// Gets the default thresholdFlat taper value
		/// </summary>
		/// <returns></returns>
		public abstract double GetDefaultTaperValue();

		/// <summary>
		/// Gets the default thresholdFlat position
		/// </summary>
		/// <returns></returns>
		public abstract int GetDefaultPosition();

		/// <summary>
		/// Determines if the Adjustment Spectrum type allows the "FLAT"
		/// </summary>
		/// <returns>Returns true if the ThresholdSpectrumType is flat else false</returns>
		protected override bool SpectrumTypeAllowsThisToBeChangedRightNow()
		{
			// this method assumes memory and model indexes are correct by design.
			if (ParentMemory.Adjustments["ThresholdSpectrumType"] != null)
			{
				// Position 3 of the spectrum type adjustment is the flat choice, so the flat
				// adjustments are editable only while flat is selected.
				if (((IPositionAdjustment)ParentMemory.Adjustments["ThresholdSpectrumType"]).Position == 3) //indicates the flat option
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				// With no spectrum type adjustment in the memory, nothing restricts the flat
				// adjustments and they stay changeable.
				return true;
			}
		}

		/// <summary>
		/// Calculates and sets the performance string
		/// </summary>
		/// <param name="position">Position</param>
		protected override void CalculateAndSetPerformanceString(int position)
		{
			// The performance text is the raw taper value, formatted with the current culture.
			SetPerformanceString(Taper[position].ToString(CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Synces up Position with paramters
		/// </summary>
		/// <param name="trusted">trusted flag</param>
		protected override void OnSyncPositionWithParameters(bool trusted)
		{
			var parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
			var firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
			var oldValue = Value;

			// Need to map from the firmware number to the specific audiologyValue.
			// Doing this dance until Audiology and Firmware agree upon what this 
			// number means.

			// get current threshold frequency from instument (hidden inside paramter state)
			var attenuationLevel = parentInstrument.GetParamValue(firmwareMemory, 
                Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic.CompressionThreshold, this.ChannelRange[0]);
			var oldPosition = base.Position;

			// Get audiology taperization for compression thresholds
			int taperCount = Taper.Count;
			// The candidate thresholds are built from only the first channel in ChannelRange, and
			// that channel's first DSP channel, so the match rests on that one channel.
			var optavaCompressThresholdTaper = new double[taperCount];
			for (int i = 0; i < taperCount; i++)
			{
				optavaCompressThresholdTaper[i] = OnGetCompressionThreshold(this.ChannelRange[0], 0, i);
			}
			// find the optava compresssion threshold that matches with the DSP attenutatin

			var currentOptavaCompressThresholdTaper = new Taper(optavaCompressThresholdTaper);
			// The firmware value is matched to the nearest computed threshold rather than looked
			// up exactly, so any firmware value lands on some position.
			int optavaCompressThresholdPosition = currentOptavaCompressThresholdTaper.FindNearestPositionForValue(attenuationLevel);

			// Same position: a non-trusted sync still pushes the position back to the parameters
			// when the stored value differs from the firmware level, so the device matches the
			// audiology value again.
			if (oldPosition == optavaCompressThresholdPosition)
			{
				if (!trusted && oldValue != attenuationLevel)
				{
					OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, optavaCompressThresholdPosition, optavaCompressThresholdPosition));
				}
				return;
			}

			// A trusted sync takes the firmware as correct, so it moves the position without
			// writing any parameters and only refreshes the text.
			if (trusted)
			{
				SetPositionInternallyWithoutParameterChanges(optavaCompressThresholdPosition);
				CalculateAndSetPerformanceString(optavaCompressThresholdPosition);
				return;
			}

			SetPositionInternally(optavaCompressThresholdPosition);
		}

		/// <summary>
		/// Provides the computed value for a given position
		/// </summary>
		/// <param name="position">adjustment position</param>
		/// <param name="channelIndex">channel index</param>
		/// <param name="dspChannelIndexForThisHiaChannel">dsp channel index for this hia channel</param>
		/// <returns>returns computed/offset compression threshold taper</returns>
		protected override double OnGetCompressionThreshold(int channelIndex, int dspChannelIndexForThisHiaChannel, int position)
		{
			var channel = (ParentMemory.Channels[channelIndex]) as HIAChannel;
			var augmentedCompressionThreshold = CommonFunctions.LookupAugmentedCompressionThreshold(channel.DSPChannels[dspChannelIndexForThisHiaChannel].LowFrequency, 
                channel.DSPChannels[dspChannelIndexForThisHiaChannel].HighFrequency, ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig);
			// The offset is zero at the default position. For example, with a default taper value
			// of 5 and Taper[position] of 8, the result is the augmented threshold plus 3.
			return augmentedCompressionThreshold + (Taper[position] - GetDefaultTaperValue());
		}

		#endregion
	}
}
