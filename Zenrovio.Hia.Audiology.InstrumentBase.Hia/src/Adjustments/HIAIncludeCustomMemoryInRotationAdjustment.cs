/*
 * Maps the "IncludeCustomMemoryInRotation" adjustment onto element 4 of the UnifiedMemoryUI
 * parameter in the serial-number memory. Sync reads that element, snaps it to the nearest taper
 * position and either moves silently (trusted) or re-applies it (untrusted). Internal and external
 * changes both write the taper value of the new position back to the same element and refresh the
 * performance string. The taper is loaded in OnParentSet and is needed before any sync or change.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAIncludeCustomMemoryInRotationAdjustment : HIAInstrumentAdjustmentBase
    {
        public HIAIncludeCustomMemoryInRotationAdjustment()
            : base()
        {
            m_name = "IncludeCustomMemoryInRotation";

            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsdisplayFittingincludemutiplememoryasindecustommemory);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsdisplayFittingincludemutiplememoryasindecustommemory_appCommandUndo_caption);
        }

        protected override void OnParentSet()
        {
            m_taper = Instrument.TaperLookup.GetAdjustmentTaper(m_name);
        }

        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Adjustment; } }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = Instrument;
            double oldValue = Value;
            int oldPosition = Position;
            double param = hiaInstrument.GetParamValue(MemoryTypeID.Serial_Number, ParamIdentifier.UnifiedMemoryUI, 4);
            // The nearest position is used, so a device value that lies between taper values still
            // maps to a position instead of failing.
            int newPosition = Taper.FindNearestPositionForValue(param);

            if (oldPosition == newPosition)
            {
                // Same position with a differing raw value on an untrusted sync re-applies the
                // position, which overwrites the device value with the taper value.
                if (!trusted && (oldValue != param))
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    // The trusted path moves without writing the parameter and refreshes the
                    // performance string itself.
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);   
                }
                else
                {
                    SetPositionInternally(newPosition);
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
            ChangeThingsThatAffectOtherAdjustments();
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Writes only index 4 of UnifiedMemoryUI, the same element that sync reads.
            Instrument.SetParamValue(MemoryTypeID.Serial_Number, ParamIdentifier.UnifiedMemoryUI, 4, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }
        
        private void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (m_performanceListFilled == false)
            {
                // The list is built once from the taper and cached; later calls only index it by
                // position.
                m_performanceStringList = Instrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        private HIAInstrument Instrument
        {
            get
            {
                // The direct cast throws InvalidCastException if the parent is not an
                // HIAInstrument.
                return (HIAInstrument)ParentInstrument;
            }
        }
    }
}
