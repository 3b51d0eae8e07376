/*
 * Keeps the telephone switch and telephone beep tone parameters of a memory in step with its
 * position: 1 turns them on, and any other value turns them off. An internal change updates only
 * these parameters and the performance string. An external change or an untrusted sync also
 * recomputes the combined coil state from the non-acoustic stream, telecoil and autocoil, and
 * passes that state to the shared dependent-adjustment routine.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Telephone on/off for one memory: position 1 switches the memory's telephone switch and
    /// telephone beep tone parameters on (the family memory decides what they are). The coil-type
    /// adjustments of the memory (directionality and the noise features) follow it, which is why
    /// it is synchronized after all other telephone controls.
    /// </summary>
    public class HIATelephoneEnabledAdjustment : HIAMemoryAdjustmentBase, ICrosBiCrosAdjustment
    {
        public HIATelephoneEnabledAdjustment()
        {
            m_name = "TelephoneEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Telephone);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            // Only these two device types are listed, and a new array is made on each get.
            get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType.BtCros }; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // A sync keeps m_position as it is and never reads it back from the parameters.
            CalculateAndSetPerformanceString(m_position);
            if (!trusted)
            {
                // An untrusted sync rewrites both parameter groups from the kept position. For
                // example, position 1 turns both on, and position 0 turns both off.
                SetTelephoneParameters(m_position == 1);
                ChangeThingsThatAffectOtherAdjustments();
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This class stores the position itself before switching the parameters.
            m_position = e.NewPosition;
            SetTelephoneParameters(e.NewPosition == 1);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void SetTelephoneParameters(bool telephoneOn)
        {
            // If the parent memory is not an HIAMemory, this cast throws InvalidCastException.
            HIAMemory memory = (HIAMemory)ParentMemory;
            memory.TurnTelephoneSwitchParametersOnOrOff(telephoneOn);
            memory.TurnTelephoneBeepToneParametersOnOrOff(telephoneOn);
        }

        private void ChangeThingsThatAffectOtherAdjustments()
        {
            // The dependent adjustments read this position themselves; the coil state is the
            // combined telecoil, autocoil and non-acoustic stream state.
            bool isCoilActive = ParentMemory.TargetMemoryEnvironment.IsReceiveStreamFromNonAcousticEnvironment();
            // A missing telecoil or autocoil adjustment counts as off instead of causing an error.
            foreach (string coilAdjustmentName in new[] { "TelecoilEnabled", "AutocoilEnabled" })
            {
                IAdjustment coilAdjustment = ParentMemory.Adjustments[coilAdjustmentName];
                // Once any source is on, the state stays true. For example, with no stream,
                // telecoil at 0 and autocoil at 1, the result is true.
                isCoilActive |= coilAdjustment != null && ((IPositionAdjustment)coilAdjustment).Position > 0;
            }
            // The telephone position itself is not part of this state. If every coil source is
            // off, the dependent adjustments get false even while telephone is on.
            CommonAdjustmentFunctions.SetDependentAdjustmentsForAutocoilTelecoil(ParentMemory, isCoilActive);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            // The list is filled once and then indexed by position, so the position must lie
            // within the taper.
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
