/*
 * Runs the on/off adjustment named "AADAvailable", which always ends up in the Off position. Any
 * attempt to change it, whether from sync or from outside, is routed through
 * ChangeThingsThatAffectMyself. That method rewrites the requested position to Off, writes 0 to
 * the RZViewBeaconInterval header parameter, disables the control and shows the Off performance
 * string. Syncing also refreshes the Directionality taper enabled states in every memory, so they
 * follow this forced state. The taper must be loaded in OnParentSet before any performance string
 * can be built.
 */
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAAADAvailable : HIAInstrumentAdjustmentBase, ISetEnablePropertyExternally
    {
        public HIAAADAvailable()
            : base()
        {
            m_name = "AADAvailable";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsdisplayFittingdirectionAvailable);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsdisplayFittingdirectionAvailable);
        }

        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Adjustment; } }

        protected override void OnParentSet()
        {
            // The taper must be set before the performance string is built, because
            // CalculateAndSetPerformanceString passes Taper to FillPerformanceStringList.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            CalculateAndSetPerformanceString(m_position);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double param = 0.0;
            double oldValue = Value;

            int newPosition = (int)OnOff.Off;
            int oldPosition = Position;
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            // The parameter is read only when the header defines it, so an instrument without
            // RZViewBeaconInterval does not fail here.
            if (hiaInstrument.GetParamDefinition(MemoryTypeID.Inst_Header, ParamIdentifier.RZViewBeaconInterval, 0) != null)
            {
                param = hiaInstrument.GetParamValue(MemoryTypeID.Inst_Header, ParamIdentifier.RZViewBeaconInterval);
            }

            newPosition = (int)OnOff.Off;
            // The device value is not used to choose the position: sync always pushes Off through
            // the same path as an internal change, which also writes 0 back to the instrument.
            OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));

            foreach (IMemory memory in ParentInstrument.GetAllMemories())
            {
                // The cast throws if a memory's "Directionality" entry has another type; null
                // entries are skipped.
                HIADirectionalityAdjustment psEnviroment = (HIADirectionalityAdjustment)memory.Adjustments["Directionality"];
                if (psEnviroment != null)
                {
                    psEnviroment.RefreshTaperEnabledStates();
                }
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

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //According to PAD code, the AAD Available feature send right after the AAD AVAILABLE GUI is clicked.
            e.NewPosition = (int)OnOff.Off;
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            hiaInstrument.SetParamValue(MemoryTypeID.Inst_Header, ParamIdentifier.RZViewBeaconInterval, 0d);
            // The control disables itself on every change, so the user cannot toggle it again from
            // the UI.
            Enable(false);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Other adjustments are refreshed only when e.NewPosition is On after
            // ChangeThingsThatAffectMyself has run.
            if(e.NewPosition == (int)OnOff.On)
            {
                foreach (IMemory memory in ParentInstrument.GetAllMemories())
                {
                    HIADirectionalityAdjustment psEnviroment = (HIADirectionalityAdjustment)memory.Adjustments["Directionality"];
                    if (psEnviroment != null)
                    {
                        psEnviroment.RefreshTaperEnabledStates();
                    }
                }

                foreach (IMemory memory in ParentInstrument.GetAllMemories())
                {
                    HIAFeedbackCancellationAdjustment psfc = (HIAFeedbackCancellationAdjustment)memory.Adjustments["FeedbackCancellation"];
                    if (psfc != null)
                    {
                        psfc.RefreshTaperEnabledStates();
                    }
                }
            }
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The list is built on first use and cached, so later calls only index into it; the
            // position must be a valid index into that list.
            if (m_performanceListFilled == false)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
