using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using ParamIdentifierAcoustic = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Compression threshold (low threshold, dB SPL) of a channel. Each product gives the taper and
    /// the default of every channel; the value is written as the compression threshold of every
    /// DSP channel of the channel.
    /// </summary>
    public abstract partial class HIALowThresholdAdjustment : HIAChannelAdjustmentBase
    {
        protected HIALowThresholdAdjustment()
        {
            m_name = "LowThreshold";
            m_undoText = m_name;
            m_ToolTipTextBase = m_name;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.WideDynamicRangeCompression; }
        }

        /// <summary>
        /// The taper of a channel, highest threshold first.
        /// </summary>
        protected abstract double[] LookUpTaperForChannel(int channelIndex);

        /// <summary>
        /// The default threshold of a channel; one of its taper values.
        /// </summary>
        protected abstract double LookUpDefaultTaperValueForChannel(int channelIndex);

        /// <summary>
        /// The product catalog's compression thresholds per channel.
        /// </summary>
        public virtual double[] DefaultCompressionThresholdsValuesFromProductCatalog { get; protected set; }

        public virtual void SetCompressionThresholdValuesPerChannel(double[] defaultCompressionThresholdsValuesFromProductCatalog)
        {
            DefaultCompressionThresholdsValuesFromProductCatalog = defaultCompressionThresholdsValuesFromProductCatalog;
        }

        protected HIAChannel Channel
        {
            get { return (HIAChannel)ParentChannel; }
        }

        protected override void OnParentSet()
        {
            int channelIndex = ParentChannel.ChannelIndex;
            m_taper = new Taper(LookUpTaperForChannel(channelIndex));
            m_position = m_taper.FindNearestPositionForValue(LookUpDefaultTaperValueForChannel(channelIndex));
        }

        protected override double GetPerformanceValue()
        {
            return Value;
        }

        /// <summary>
        /// Each DSP channel votes for the position nearest its compression threshold.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            int[] votes = new int[Taper.Count];
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                votes[Taper.FindNearestPositionForValue(instrument.GetParamValue(memory, ParamIdentifierAcoustic.CompressionThreshold, dsp.ChannelIndex))]++;
            }
            int newPosition = CommonAdjustmentFunctions.VoteOnPosition(votes);
            if (newPosition != Position)
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            WriteThreshold(e.NewPosition);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            WriteThreshold(e.NewPosition);
            ((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Moves the threshold and writes the channel's compression line again, so that the soft
        /// and loud gains (GSoft, GLoud) stay as they are.
        /// </summary>
        public void SetPositionInternallyPlusGainAdjustments(int newPosition)
        {
            IAdjustment gSoft = Channel.Adjustments["GSoft"];
            IAdjustment gLoud = Channel.Adjustments["GLoud"];
            SetPositionInternally(newPosition);
            if (gSoft != null && gLoud != null)
            {
                HIAGLoudAdjustment.WriteSpeechGains(Channel, gSoft.Value + Channel.MaxChannelGain, gLoud.Value + Channel.MaxChannelGain);
            }
        }

        private void WriteThreshold(int position)
        {
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                instrument.SetParamValue(memory, ParamIdentifierAcoustic.CompressionThreshold, dsp.ChannelIndex, Taper[position], true);
            }
        }
    }
}
