using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using ParamIdentifierAcoustic = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Base of the memory adjustments that set the compression thresholds of a range of HIA
    /// channels (the threshold spectrum type and the low/high frequency flat thresholds). Each
    /// position stands for one compression threshold per DSP channel, which the derived adjustment
    /// works out; the threshold is written only while the spectrum type lets this adjustment
    /// decide.
    /// </summary>
    public abstract class HIAThresholdFrequencyAdjustmentBase : HIAMemoryAdjustmentBase
    {
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.WideDynamicRangeCompression; }
        }

        /// <summary>
        /// The HIA channels this adjustment applies to.
        /// </summary>
        public abstract int[] ChannelRange { get; }

        /// <summary>
        /// True when the current threshold spectrum type lets this adjustment write the
        /// thresholds.
        /// </summary>
        protected abstract bool SpectrumTypeAllowsThisToBeChangedRightNow();

        /// <summary>
        /// The compression threshold of one DSP channel of an HIA channel for a position.
        /// </summary>
        protected abstract double OnGetCompressionThreshold(int channelIndex, int dspChannelIndexForThisHiaChannel, int position);

        protected abstract void CalculateAndSetPerformanceString(int position);

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Writes the thresholds of the new position into every DSP channel of the channel range
        /// (when the spectrum type allows it) and shows the new position.
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (SpectrumTypeAllowsThisToBeChangedRightNow())
            {
                WriteCompressionThresholds(e.NewPosition);
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// The model of the memory changed with the thresholds.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((HIAModelAdapter)ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Writes the thresholds of the current position again, e.g. when the position stays but
        /// the spectrum type changed.
        /// </summary>
        public void ReCalculateFirmware()
        {
            ChangeThingsThatAffectMyself(new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));
        }

        private void WriteCompressionThresholds(int position)
        {
            var instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID firmwareMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            foreach (int channelIndex in ChannelRange)
            {
                if (channelIndex >= ParentMemory.Channels.Count)
                {
                    continue;
                }
                var channel = (HIAChannel)ParentMemory.Channels[channelIndex];
                for (int dsp = 0; dsp < channel.DSPChannels.Length; dsp++)
                {
                    instrument.SetParamValue(firmwareMemory, ParamIdentifierAcoustic.CompressionThreshold,
                        channel.DSPChannels[dsp].ChannelIndex, OnGetCompressionThreshold(channelIndex, dsp, position), true);
                }
            }
        }
    }
}
