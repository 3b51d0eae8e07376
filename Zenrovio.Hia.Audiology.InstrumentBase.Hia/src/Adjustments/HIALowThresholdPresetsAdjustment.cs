namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using System;
    using System.Collections.Generic;
    using InspireStringEnums;
    using InstrumentBase.Hia;
    using Instrument;
    using TargetGeneration;

    /// <summary>
    /// HIALowThresholdPresetsAdjustment
    /// </summary>
    public class HIALowThresholdPresetsAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Initializes a new instance of the HIALowThresholdPresetsAdjustment class.
        /// </summary>
        public HIALowThresholdPresetsAdjustment()
            : base()
        {
            m_name = "LowThresholdPresets";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.LowThresholdPresets);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.LowThresholdPresetsActive);
            m_reverseUndoSuffix = true;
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
        /// Called when the value used to set the parent objects is
        /// assigned to those objects.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
            LoadToolTipList();
        }

        private void LoadToolTipList()
        {
            // Make the tooltip list
            var toolTipList = new List<string>
                {
                    AudiologyTranslator.GetString(AudiologyStringKeys.NormalThreshold),
                    AudiologyTranslator.GetString(AudiologyStringKeys.HighThreshold),
                    AudiologyTranslator.GetString(AudiologyStringKeys.VeryHighThreshold),
                    AudiologyTranslator.GetString(AudiologyStringKeys.MarginalThreshold)
                };
            m_ToolTipList = toolTipList.ToArray();
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed internally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called when the position of this adjustment would be changed externally.
        /// </summary>
        /// <param name="e">details of the position change attempt</param>
        /// <exception cref="ArgumentNullException">e is null</exception>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectLowThresholdAdjustments(e);
            ChangeThingsThatAffectLowThresholdPresetsActive(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Nothing lives in firmware
        }

        /// <summary>
        /// Synchronizes the position of this adjustment with its parameters.
        /// </summary>
        /// <param name="trusted">true if the parameter values are trusted; otherwise, false.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            IMemory memory = ParentMemory;

            //
            // Make the necessary checks to determine whether or not it's a threshold case or
            // one of the active statuses
            //
            var computedPreset = true;
            var computedActive = true;
            double setting = -1;

            // Only the first channel is ever checked for a mixed state: a preset position (1, 3,
            // 5) or anything else outside 0, 2, 4, 6 ends the loop at once.
            foreach (IChannel channel in memory.Channels)
            {
                // Determine if any of the low thresholds are off
                if (channel.Adjustments["LowThreshold"].Position == 0
                    || channel.Adjustments["LowThreshold"].Position == 2
                    || channel.Adjustments["LowThreshold"].Position == 4
                    || channel.Adjustments["LowThreshold"].Position == 6)
                {
                    computedPreset = false;
                }
                else
                {
                    computedPreset = true;
                    break;
                }

                if (setting == -1)
                {
                    setting = channel.Adjustments["LowThreshold"].Position;
                }

                // Every channel must hold the same even position as the first for a preset to be
                // active.
                if (channel.Adjustments["LowThreshold"].Position != setting)
                {
                    computedActive = false;
                    break;
                }
            }

            // Mixed channel values or a non-preset position leave no preset active.
            if (!computedActive || computedPreset)
            {
                // No preset
                var presetActive =
                    ParentMemory.Adjustments["LowThresholdPresetsActive"] as HIAAdjustmentBase;
                presetActive.SetPositionInternally(0);
            }
            else if (computedActive)
            {
                //
                // Convert the low threshold setting into the preset value using the values for each channel.
                //
                int newAdjuestmentPosition = 0;
                // The channel value maps back to a preset in reverse of the setter: 0 gives 3, 2
                // gives 2, 4 gives 1, 6 gives 0.
                switch ((int)setting)
                {
                    case 0:
                        newAdjuestmentPosition = 3;
                        break;
                    case 2:
                        newAdjuestmentPosition = 2;
                        break;
                    case 4:
                        newAdjuestmentPosition = 1;
                        break;
                    case 6:
                        newAdjuestmentPosition = 0;
                        break;
                }

                // This is set to an Active Setting!
                SetPositionInternally(newAdjuestmentPosition);

                var presetActive = ParentMemory.Adjustments["LowThresholdPresetsActive"] as HIAAdjustmentBase;

                // Sync the low threshold controls
                presetActive.SetPositionInternally(1); // any on position value should work
            }
        }

        internal void SetPositionInternallyPlusLowThresholdAdjustments(int newPosition)
        {
            var e = new AdjustmentPositionChangeAttemptedEventArgs(
                                                                    m_position,
                                                                    newPosition,
                                                                    newPosition);

            // The preset position is stored first and then pushed down to every channel's low
            // threshold.
            SetPositionInternally(newPosition);
            ChangeThingsThatAffectLowThresholdAdjustments(e);
        }

        private void ChangeThingsThatAffectLowThresholdAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IMemory memory = ParentMemory;
            int newAdjustmentSetting = 0;
            // Preset 0 to 3 maps to channel position 6, 4, 2, 0; any other preset falls through to
            // 0.
            switch (e.NewPosition)
            {
                case 0:
                    newAdjustmentSetting = 6;
                    break;
                case 1:
                    newAdjustmentSetting = 4;
                    break;
                case 2:
                    newAdjustmentSetting = 2;
                    break;
                case 3:
                    newAdjustmentSetting = 0;
                    break;
                default:
                    break;
            }

            foreach (IChannel channel in memory.Channels)
            {
                var lowThreshold = channel.Adjustments["LowThreshold"] as HIALowThresholdAdjustment;
                lowThreshold.SetPositionInternallyPlusGainAdjustments(newAdjustmentSetting);
            }
        }

        private void ChangeThingsThatAffectLowThresholdPresetsActive(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var presetActive = ParentMemory.Adjustments["LowThresholdPresetsActive"] as HIAAdjustmentBase;
            // Picking a preset from outside always marks presets active again.
            presetActive.SetPositionInternally(1);
        }
    }
}
