using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using ParamIdentifierAcoustic = Zenrovio.Hia.Engineering.Instrument.ParamIdentifierAcoustic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Gain of a channel for loud input (80 dB), relative to the channel's maximum gain. Together
    /// with GSoft (gain for soft input, 50 dB) it fixes the speech compression line of every DSP
    /// channel: the gain at the compression threshold and the gain at the noise management
    /// threshold are written so that the line passes through both points (the inverse of
    /// GainCalculator.CalculateAdjustmentsFromParams). A compression steeper than the maximum
    /// speech compression slope is not allowed.
    /// </summary>
    public class HIAGLoudAdjustment : HIAChannelAdjustmentBase
    {
        /// <summary>
        /// Input levels in dB SPL of the soft, average and loud speech points.
        /// </summary>
        public const double SoftInputLevel = 50.0;
        public const double AverageInputLevel = 65.0;
        public const double LoudInputLevel = 80.0;

        /// <summary>
        /// The highest speech compression ratio allowed (3:1, as for the music adaptation).
        /// </summary>
        private const double MaximumSpeechCompressionRatio = 3.0;

        public HIAGLoudAdjustment()
        {
            m_name = "GLoud";
            m_undoText = m_name;
            m_ToolTipTextBase = m_name;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Continuous; }
        }

        /// <summary>
        /// The steepest slope (gain change per dB of input) of the speech compression line;
        /// a ratio r gives a slope of 1/r - 1.
        /// </summary>
        protected virtual double MaxSpeechCompressionSlope
        {
            get { return (1.0 / MaximumSpeechCompressionRatio) - 1.0; }
        }

        protected HIAChannel Channel
        {
            get { return (HIAChannel)ParentChannel; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(GetTaperName(m_name, m_parentInstrument));
        }

        /// <summary>
        /// The 80 dB taper for matrices of more than 60 dB gain, else the 60 dB taper.
        /// </summary>
        internal static string GetTaperName(string adjustmentName, IAudiologyInstrument instrument)
        {
            return adjustmentName + (instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain > 60 ? "80" : "60");
        }

        protected override double GetPerformanceValue()
        {
            return Value;
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            OnSyncPositionWithParametersForBothGSoftAndGLoud(trusted);
        }

        /// <summary>
        /// Reads the compression line of every DSP channel; each DSP channel votes for the GSoft
        /// and GLoud positions nearest its soft and loud gain, and the majority wins. The loud
        /// position is then lowered until the compression is within the allowed slope. When the
        /// parameters are not trusted the line of the chosen positions is written back.
        /// </summary>
        protected internal virtual void OnSyncPositionWithParametersForBothGSoftAndGLoud(bool trusted)
        {
            HIAGSoftAdjustment gSoft = Channel.Adjustments["GSoft"] as HIAGSoftAdjustment;
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            double maxGain = Channel.MaxChannelGain;

            int[] softVotes = new int[gSoft == null ? 1 : gSoft.Taper.Count];
            int[] loudVotes = new int[Taper.Count];
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                double gainSoft, gainLoud;
                ReadSpeechGains(instrument, memory, dsp.ChannelIndex, SoftInputLevel, LoudInputLevel, out gainSoft, out gainLoud);
                if (gSoft != null)
                {
                    softVotes[gSoft.Taper.FindNearestPositionForValue(gainSoft - maxGain)]++;
                }
                loudVotes[Taper.FindNearestPositionForValue(gainLoud - maxGain)]++;
            }

            int softPosition = gSoft == null ? 0 : CommonAdjustmentFunctions.VoteOnPosition(softVotes);
            double softGain = gSoft == null ? maxGain : gSoft.Taper[softPosition] + maxGain;
            double slope = 0;
            int loudPosition = DecreaseGLoudPositionUntilItHasAValidCompressionSlope(CommonAdjustmentFunctions.VoteOnPosition(loudVotes), SoftInputLevel, softGain, LoudInputLevel, ref slope);

            if (gSoft != null && gSoft.Position != softPosition)
            {
                gSoft.SetPositionInternallyWithoutParameterChanges(softPosition);
            }
            if (Position != loudPosition)
            {
                SetPositionInternallyWithoutParameterChanges(loudPosition);
            }
            if (!trusted)
            {
                WriteSpeechGains(Channel, softGain, Taper[loudPosition] + maxGain);
            }
        }

        /// <summary>
        /// Lowers the position (more loud gain, less compression) until the slope from the soft
        /// point (threshold, softGain) to the loud point is not steeper than the maximum speech
        /// compression slope, or the top of the taper is reached. The slope of the result is
        /// returned through slope.
        /// </summary>
        protected int DecreaseGLoudPositionUntilItHasAValidCompressionSlope(int gLoudPosition, double threshold, double softGain, double loudLevel, ref double slope)
        {
            double maxGain = Channel.MaxChannelGain;
            slope = CalculateSlope(threshold, softGain, loudLevel, Taper[gLoudPosition] + maxGain);
            while (slope < MaxSpeechCompressionSlope && gLoudPosition > 0)
            {
                gLoudPosition--;
                slope = CalculateSlope(threshold, softGain, loudLevel, Taper[gLoudPosition] + maxGain);
            }
            return gLoudPosition;
        }

        private static double CalculateSlope(double lowLevel, double lowGain, double highLevel, double highGain)
        {
            return (highGain - lowGain) / (highLevel - lowLevel);
        }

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
        /// Keeps the soft gain and moves the loud end of the compression line, within the allowed
        /// compression.
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            double maxGain = Channel.MaxChannelGain;
            IAdjustment gSoft = Channel.Adjustments["GSoft"];
            double softGain = (gSoft == null ? 0 : gSoft.Value) + maxGain;
            double slope = 0;
            e.NewPosition = DecreaseGLoudPositionUntilItHasAValidCompressionSlope(e.NewPosition, SoftInputLevel, softGain, LoudInputLevel, ref slope);
            m_position = e.NewPosition;
            WriteSpeechGains(Channel, softGain, Taper[e.NewPosition] + maxGain);
        }

        /// <summary>
        /// The model of the memory changed with the gains.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// The gains of one DSP channel at two input levels, from its compression line.
        /// </summary>
        internal static void ReadSpeechGains(HIAInstrument instrument, MemoryTypeID memory, int dspChannel, double lowInput, double highInput, out double lowGain, out double highGain)
        {
            double threshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.CompressionThreshold, dspChannel);
            double noiseThreshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.NoiseManagementThreshold, dspChannel);
            double gainAtThreshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.GainAtCompThreshold, dspChannel);
            double gainAtNoiseThreshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.SpeechGainAtNoiseThreshold, dspChannel);
            GainCalculator.CalculateAdjustmentsFromParams(threshold, noiseThreshold, gainAtThreshold, gainAtNoiseThreshold, lowInput, highInput, out lowGain, out highGain);
        }

        /// <summary>
        /// Writes, for every DSP channel of the channel, the compression line through the soft
        /// point (50 dB, softGain) and the loud point (80 dB, loudGain): below the compression
        /// threshold the gain stays flat, so a threshold above the soft level takes the soft gain.
        /// </summary>
        internal static void WriteSpeechGains(HIAChannel channel, double softGain, double loudGain)
        {
            HIAInstrument instrument = (HIAInstrument)channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(channel.ParentMemory.MemoryIndex);
            foreach (HIAChannelFrequency dsp in channel.DSPChannels)
            {
                double threshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.CompressionThreshold, dsp.ChannelIndex);
                double noiseThreshold = instrument.GetParamValue(memory, ParamIdentifierAcoustic.NoiseManagementThreshold, dsp.ChannelIndex);
                double gainAtThreshold;
                double slope;
                if (SoftInputLevel < threshold)
                {
                    gainAtThreshold = softGain;
                    slope = CalculateSlope(threshold, gainAtThreshold, LoudInputLevel, loudGain);
                }
                else
                {
                    slope = CalculateSlope(SoftInputLevel, softGain, LoudInputLevel, loudGain);
                    gainAtThreshold = softGain + slope * (threshold - SoftInputLevel);
                }
                double gainAtNoiseThreshold = gainAtThreshold + slope * (noiseThreshold - threshold);
                instrument.SetParamValue(memory, ParamIdentifierAcoustic.GainAtCompThreshold, dsp.ChannelIndex, gainAtThreshold, true);
                instrument.SetParamValue(memory, ParamIdentifierAcoustic.SpeechGainAtNoiseThreshold, dsp.ChannelIndex, gainAtNoiseThreshold, true);
            }
        }
    }
}
