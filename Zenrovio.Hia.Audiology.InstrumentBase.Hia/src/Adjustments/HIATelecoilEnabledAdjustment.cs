using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Manual telecoil on/off for one memory. The coil parameters of the memory follow telecoil or
    /// autocoil being on, and the adjustments that depend on a coil (directionality, noise
    /// features...) follow the combined telecoil, autocoil and non-acoustic stream state, as for
    /// the autocoil adjustment.
    /// </summary>
    public class HIATelecoilEnabledAdjustment : HIAMemoryAdjustmentBase
    {
        public HIATelecoilEnabledAdjustment()
        {
            m_name = "TelecoilEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TeleCoilEnabled);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TeleCoilEnabled);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            CalculateAndSetPerformanceString(m_position);
            // The position is kept by the adjustment; an untrusted sync writes it to the memory
            // parameters again and tells the dependent adjustments.
            if (!trusted)
            {
                CommonAdjustmentFunctions.SetTelecoilParametersForMemory(ParentMemory as HIAMemory);
                ChangeThingsThatAffectOtherAdjustments(new AdjustmentPositionChangeAttemptedEventArgs(m_position, m_position, m_position));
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

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The coil parameters are set from the adjustment positions, so the new position is
            // taken first.
            m_position = e.NewPosition;
            CommonAdjustmentFunctions.SetTelecoilParametersForMemory(ParentMemory as HIAMemory);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            bool isTelecoilOrAutocoilEnabled = e.NewPosition > 0;
            IAdjustment autocoil = ParentMemory.Adjustments["AutocoilEnabled"];
            if (autocoil != null)
            {
                isTelecoilOrAutocoilEnabled |= ((IPositionAdjustment)autocoil).Position > 0;
            }
            isTelecoilOrAutocoilEnabled |= ParentMemory.TargetMemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            CommonAdjustmentFunctions.SetDependentAdjustmentsForAutocoilTelecoil(ParentMemory, isTelecoilOrAutocoilEnabled);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
