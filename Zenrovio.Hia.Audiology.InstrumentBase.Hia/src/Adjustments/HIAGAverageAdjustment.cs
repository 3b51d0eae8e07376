/*
 * Keeps a channel's average-input gain in step with the speech compression line that GSoft and
 * GLoud share. Setting a position writes a new line through the current soft gain and the new
 * average point using HIAGLoudAdjustment.WriteSpeechGains, then moves GLoud's position to match
 * without writing again. Syncing reads each DSP channel's gain back and settles the position by
 * vote. Taper values are relative to the channel's maximum gain, so every read and write adds or
 * subtracts MaxChannelGain.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Gain of a channel for average input (65 dB), relative to the channel's maximum gain: a
    /// point of the compression line between GSoft and GLoud. Setting it keeps the soft gain and
    /// turns the line through the new average point, which moves the loud gain.
    /// </summary>
    public class HIAGAverageAdjustment : HIAChannelAdjustmentBase
    {
        public HIAGAverageAdjustment()
        {
            m_name = "GAverage";
            m_undoText = m_name;
            m_ToolTipTextBase = m_name;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Continuous; }
        }

        protected HIAChannel Channel
        {
            get { return (HIAChannel)ParentChannel; }
        }

        protected override void OnParentSet()
        {
            // Uses the GLoud naming rule, so the taper is GAverage80 or GAverage60 depending on
            // the matrix gain.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(HIAGLoudAdjustment.GetTaperName(m_name, m_parentInstrument));
        }

        protected override double GetPerformanceValue()
        {
            return Value;
        }

        /// <summary>
        /// Each DSP channel votes for the position nearest its gain at 65 dB input.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)Channel.ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(Channel.ParentMemory.MemoryIndex);
            int[] votes = new int[Taper.Count];
            foreach (HIAChannelFrequency dsp in Channel.DSPChannels)
            {
                double averageGain, unused;
                HIAGLoudAdjustment.ReadSpeechGains(instrument, memory, dsp.ChannelIndex, HIAGLoudAdjustment.AverageInputLevel, HIAGLoudAdjustment.LoudInputLevel, out averageGain, out unused);
                // The gain read back is absolute, so subtracting MaxChannelGain puts it on the
                // taper's relative scale before the nearest position is picked.
                votes[Taper.FindNearestPositionForValue(averageGain - Channel.MaxChannelGain)]++;
            }
            int newPosition = CommonAdjustmentFunctions.VoteOnPosition(votes);
            if (newPosition != Position)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Unlike the internal path, an external change also raises the memory's model-changed
        /// event after the gains are written.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            double maxGain = Channel.MaxChannelGain;
            IAdjustment gSoft = Channel.Adjustments["GSoft"];
            // Without a GSoft adjustment the soft gain equals the average gain, so the slope is
            // zero and the line is flat.
            double softGain = (gSoft == null ? Taper[e.NewPosition] : gSoft.Value) + maxGain;
            double averageGain = Taper[e.NewPosition] + maxGain;
            double slope = (averageGain - softGain) / (HIAGLoudAdjustment.AverageInputLevel - HIAGLoudAdjustment.SoftInputLevel);
            // This extends the line from 50 to 80 dB: with max gain 40, GSoft -10 and GAverage
            // -15, soft is 30, average is 25, slope is -1/3 and loud is 30 - 10 = 20.
            double loudGain = softGain + slope * (HIAGLoudAdjustment.LoudInputLevel - HIAGLoudAdjustment.SoftInputLevel);
            HIAGLoudAdjustment.WriteSpeechGains(Channel, softGain, loudGain);
            var gLoud = Channel.Adjustments["GLoud"] as HIAAdjustmentBase;
            if (gLoud != null)
            {
                // GLoud takes the position nearest the new relative loud gain, -20 in the example,
                // and no parameters are written again.
                gLoud.SetPositionInternallyWithoutParameterChanges(gLoud.Taper.FindNearestPositionForValue(loudGain - maxGain));
            }
        }
    }
}
