/*
 * Ties a memory's direct audio input mode to a discrete taper position. The mode is read and
 * written through the instrument's dedicated DAIMode accessors for the firmware memory mapped from
 * the memory index. A sync snaps the stored mode to the nearest taper position. It then either
 * moves only the position (trusted) or also rewrites the parameter (untrusted). An external change
 * additionally refreshes the feedback canceller's enabled positions, which an internal change does
 * not.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Direct audio input mode of a memory (Off, Full, Universal only, Various). The taper value is
    /// the DAIMode parameter of the memory, as for the advanced direct audio input.
    /// </summary>
    public class HIADirectAudioInputAdjustment : HIAMemoryAdjustmentBase
    {
        public HIADirectAudioInputAdjustment()
        {
            m_name = "DirectAudioInput";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DirectAudioInput);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DirectAudioInputUndo);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }

        protected override void OnParentSet()
        {
            // The taper must be loaded before a sync, since every other method indexes it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // The adjustment's memory index is mapped to the firmware memory whose DAIMode is
            // read.
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double rawValue = instrument.GetDAIModeParamValue(memory, ParamIdentifier.DAIMode);
            int oldPosition = Position;
            // With a taper of 0, 1, 2, 3, a stored 1 gives position 1; a stored value between two
            // entries takes the nearest one.
            int newPosition = Taper.FindNearestPositionForValue(rawValue);
            if (oldPosition == newPosition)
            {
                // The position already matches, but the stored mode is not exactly the taper
                // value, so an untrusted sync writes Taper[position] back.
                if (!trusted && rawValue != Taper[newPosition])
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
                // Trusted sync keeps the parameter as read; the performance string is set here
                // because no write path runs.
                CalculateAndSetPerformanceString(newPosition);
            }
            else
            {
                SetPositionInternally(newPosition);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// The feedback canceller's automatic position depends on the direct audio input.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // The as cast yields null when the entry is not a feedback cancellation adjustment,
            // and then nothing is refreshed.
            var feedbackCancellation = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            if (feedbackCancellation != null)
            {
                feedbackCancellation.RefreshTaperEnabledStates();
            }
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // Writes the taper value of the new position, not the position index.
            instrument.SetDAIModeParamValue(memory, ParamIdentifier.DAIMode, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                // Built from the taper on first use and cached; positions index this list.
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
