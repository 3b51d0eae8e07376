/*
 * Holds a memory's directional low-frequency roll-off as a discrete taper position backed by one
 * firmware parameter of that memory. The taper is looked up by name when the parent is set. A sync
 * reads the parameter and finds the nearest taper position. A trusted sync only moves the position
 * and its text. An untrusted sync also writes the taper value back when the stored value is off
 * the taper. Internal and external changes both write Taper[NewPosition] and refresh the
 * performance string; no other adjustment is touched.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Low-frequency roll-off of the directional microphone in a memory (Off, Optimized, Wide).
    /// The taper value is written to the memory's DirectionalLowFrequencyRollOffEnable parameter.
    /// The model adapter enables it only for occluding fittings.
    /// </summary>
    public class HIADirectionalLowFrequencyRollOffAdjustment : HIAMemoryAdjustmentBase
    {
        public HIADirectionalLowFrequencyRollOffAdjustment()
        {
            m_name = "DirectionalLowFrequencyRollOff";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.Directionality);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DirectionalityUndoText);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        protected override void OnParentSet()
        {
            // Loaded here; the sync and write paths index Taper without checking for null.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // The memory index of the parent memory is mapped to the firmware memory holding the
            // parameter.
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double rawValue = instrument.GetParamValue(memory, ParamIdentifier.DirectionalLowFrequencyRollOffEnable, 0);
            int oldPosition = Position;
            // Snaps to the nearest entry, so for a taper of 0, 1, 2 a stored 2 gives position 2
            // and a stored 0.4 gives position 0.
            int newPosition = Taper.FindNearestPositionForValue(rawValue);
            if (oldPosition == newPosition)
            {
                // Same position but the stored value is not the taper value: an untrusted sync
                // writes the taper value back, a trusted one leaves it.
                if (!trusted && rawValue != Taper[newPosition])
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
                // The position moves without a parameter write, so the performance string is set
                // explicitly.
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                // Untrusted: moving the position also writes the taper value through
                // OnSetPositionInternally.
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // The parameter receives the taper value for the new position.
            instrument.SetParamValue(memory, ParamIdentifier.DirectionalLowFrequencyRollOffEnable, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // The performance strings are filled once per adjustment and reused; a position
                // must lie within the list.
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
