namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using InspireStringEnums;
    using InstrumentBase.Hia;
    using Instrument;
    using TargetGeneration;

    /// <summary>
    /// Low threshold presets active adjustment
    /// </summary>
    public class HIALowThresholdPresetsActiveAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Initializes a new instance of the HIALowThresholdPresetsActiveAdjustment class.
        /// </summary>
        public HIALowThresholdPresetsActiveAdjustment()
            : base()
        {
            m_name = "LowThresholdPresetsActive";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.LowThresholdPresets);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.LowThresholdPresetsActive);
            m_reverseUndoSuffix = true;
        }

        /// <summary>
        /// Called when the value used to set the parent objects is
        /// assigned to those objects.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            // The display string is set as soon as the taper is known, since the sync never moves
            // this adjustment.
            CalculateAndSetPerformanceString(m_position);
        }

        /// <summary>
        /// Gets the type of adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.WideDynamicRangeCompression;
            }
        }

        /// <summary>
        /// Synchronizes the position of this adjustment with its parameters.
        /// </summary>
        /// <param name="trusted">true if the parameter values are trusted; otherwise, false.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // Adjustment not stored in firmware
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed internally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        /// <exception cref="AdjustmentException">An exception occurred while trying to evaluate whether or not
        /// trying to change the position of the adjustment was acceptable.</exception>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed externally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        /// <exception cref="AdjustmentException">An exception occurred while trying to evaluate whether or not
        /// trying to change the position of the adjustment was acceptable.</exception>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Off cannot be picked from outside; resetting the new position to the old one keeps
            // the preset active.
            if (e.NewPosition == 0)
            {
                // Have to keep this preset active
                e.NewPosition = e.OldPosition;
            }
            else
            {
                ChangeThingsThatAffectMyself(e);
                ChangeThingsThatAffectOtherAdjustments(e);
            }
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // the firmware has no parameter for this position
            Position = e.NewPosition;
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.NewPosition == 0)
            {
                // Do not change it for off
                return;
            }

            // Re-applies the current preset so every channel's low threshold matches it again.
            HIALowThresholdPresetsAdjustment presetAdjustment =
                ParentMemory.Adjustments["LowThresholdPresets"]
                    as HIALowThresholdPresetsAdjustment;

            presetAdjustment.SetPositionInternallyPlusLowThresholdAdjustments(presetAdjustment.Position);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList =
                    ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
