/*
 * Maps a taper position to the firmware parameter FREQ_TRANS_CANCELED_AT_MID_FREQ_TRANS_BAND_DB in
 * the firmware memory that matches the parent memory. Any position change writes the taper value
 * for the new position to the instrument and refreshes the performance string. Syncing reads that
 * parameter back, snaps it to the nearest taper position and reconciles the two. OnParentSet loads
 * the taper, so it has to run before any sync or position change.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public class HIAFBCMidFrequencyManagementAdjustment : HIAMemoryAdjustmentBase
    {
        public HIAFBCMidFrequencyManagementAdjustment()
        {
            m_name = "FeedbackCancellationMidFrequencyManagement";
            m_undoTextType = UndoTextType.TypeAndEarPlusParentheses;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Custom; }
        }

        protected override void OnParentSet()
        {
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.OriginalUndoFBCMidFrequencyMgmt);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyToolTipManage);

            // The taper is looked up by the Name set in the constructor, so that name must match a
            // key in the instrument's taper lookup.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            int parentPosition = Position;
            double parentValue = Value;
            MemoryTypeID settingsID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            double currentValue = parentInstrument.GetParamValue(settingsID, ParamIdentifier.FREQ_TRANS_CANCELED_AT_MID_FREQ_TRANS_BAND_DB);
            // The firmware value need not equal a taper entry exactly, so it is mapped to the
            // closest position.
            int currentPosition = Taper.FindNearestPositionForValue(currentValue);

            if (parentPosition == currentPosition)
            {
                // The position already matches, but the stored value is off (for example,
                // quantized). When untrusted, the value for that position is rewritten to the
                // firmware so the parameter lands exactly on the taper value.
                if (!trusted && (parentValue != currentValue))
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(parentPosition, currentPosition, currentPosition));
                }
            }
            else if (trusted)
            {
                // trusted indicates that there is nothing wrong with this position, and any associated parameters.
                SetPositionInternallyWithoutParameterChanges(currentPosition);
                CalculateAndSetPerformanceString(currentPosition);
            }
            else
            {
                // Untrusted and at a different position: the adjustment moves to the position read
                // from firmware through the base class's internal position path.
                SetPositionInternally(currentPosition);
            }

            IFittingMdaV1 fitting = (IFittingMdaV1)ParentMemory.ParentInstrument.FittingMDA;
            // The enabled state is recomputed on every sync from the parent memory's environment.
            UpdateEnabledState(fitting.GetMemoryEnvironment(ParentMemory.MemoryIndex));
        }

        public void UpdateEnabledState(MemoryEnvironment memoryEnvironment)
        {
            // The adjustment is disabled only in the Harth environment and enabled in every other
            // one.
            if (memoryEnvironment == MemoryEnvironment.Harth)
            {
                this.SetEnabledInternal(false);
            }
            else
            {
                this.SetEnabledInternal(true);
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// External changes first write this adjustment's own parameter, then run the hook for
        /// dependent adjustments.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;

            MemoryTypeID settingsID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Taper[e.NewPosition] is the value for that position, so e.NewPosition must be a
            // valid taper index.
            parentInstrument.SetParamValue(settingsID, ParamIdentifier.FREQ_TRANS_CANCELED_AT_MID_FREQ_TRANS_BAND_DB, Taper[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {

        }

        /// <summary>
        /// The performance strings are built once, on first use, and then indexed by position. The
        /// position must therefore lie within the list the taper lookup returns.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if(!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
