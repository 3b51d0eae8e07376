using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Gain of a channel for soft input (50 dB), relative to the channel's maximum gain. It moves
    /// the soft end of the compression line that GLoud keeps (the loud gain stays), and the
    /// bands of the channel, which are stored relative to GSoft, are written again.
    /// </summary>
    public class HIAGSoftAdjustment : HIAChannelAdjustmentBase
    {
        public HIAGSoftAdjustment()
        {
            m_name = "GSoft";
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
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(HIAGLoudAdjustment.GetTaperName(m_name, m_parentInstrument));
        }

        protected override double GetPerformanceValue()
        {
            return Value;
        }

        /// <summary>
        /// GSoft is read together with GLoud (one compression line), so the GLoud adjustment
        /// syncs both.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var gLoud = Channel.Adjustments["GLoud"] as HIAGLoudAdjustment;
            if (gLoud != null)
            {
                gLoud.OnSyncPositionWithParametersForBothGSoftAndGLoud(trusted);
            }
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

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            double maxGain = Channel.MaxChannelGain;
            IAdjustment gLoud = Channel.Adjustments["GLoud"];
            double loudGain = (gLoud == null ? Taper[e.NewPosition] : gLoud.Value) + maxGain;
            HIAGLoudAdjustment.WriteSpeechGains(Channel, Taper[e.NewPosition] + maxGain, loudGain);
            foreach (HIABandAdjustment band in Channel.GetContainedBands())
            {
                band.RefreshFirmwareParamters(Taper[e.NewPosition]);
            }
        }

        /// <summary>
        /// The model of the memory changed with the gains.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((HIAModelAdapter)Channel.ParentMemory.ParentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(Channel.ParentMemory.MemoryIndex);
        }
    }
}
