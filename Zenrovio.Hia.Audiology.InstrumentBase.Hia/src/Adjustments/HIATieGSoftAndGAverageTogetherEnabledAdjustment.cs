/*
 * Adjustment held permanently at Off. Sync treats the parameters as always Off and moves any other
 * position back. Every position change rewrites the requested position to Off before refreshing
 * the performance string. External changes then store that Off position directly in m_position.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIATieGSoftAndGAverageTogetherEnabledAdjustment : HIAMemoryAdjustmentBase
    {
        public HIATieGSoftAndGAverageTogetherEnabledAdjustment()
        {
            m_name = "TieGSoftAndGAvgTogether";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.TieGSoftAndGAvgTogetherUndoText);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.PreviousValueIsPreserved; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
            int physicalPosition = Position;
            // No parameter is read; Off is the fixed target of every sync.
            const int positionFromParameters = (int)OnOff.Off;

            // At Off, an untrusted sync still re-runs the internal change to refresh the
            // performance string, while a trusted one does nothing.
            if (physicalPosition == positionFromParameters)
            {
                if (!trusted)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(physicalPosition, positionFromParameters, positionFromParameters));
                }
            }
            else
            {
                if (trusted)
                {
                    // The trusted path sets the position without parameter changes and refreshes
                    // the performance string explicitly.
                    SetPositionInternallyWithoutParameterChanges(positionFromParameters);
                    CalculateAndSetPerformanceString(positionFromParameters);
                }
                else
                {
                    SetPositionInternally(positionFromParameters);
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
            // Stored after ChangeThingsThatAffectMyself has rewritten NewPosition, so m_position
            // always ends up Off whatever was requested.
            m_position = e.NewPosition;
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The event args object is modified in place, so any caller holding it also sees Off
            // as the new position.
            e.NewPosition = (int) OnOff.Off;
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            // Built once from the taper and indexed by position. Off must be a valid index in the
            // list.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
    }
}
