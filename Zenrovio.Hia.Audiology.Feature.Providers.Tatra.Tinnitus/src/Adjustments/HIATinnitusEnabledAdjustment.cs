/*
 * Keeps one memory's EnhPwr firmware value in step with this adjustment's position, and keeps the
 * fitting MDA flag that reports whether any memory has tinnitus enabled. Every position change
 * goes through ChangeThingsThatAffectMyself, which writes the taper value to EnhPwr, rescans all
 * memories for the MDA flag and updates the performance string. External changes also notify the
 * tinnitus user control level controller. OnSyncPositionWithParameters goes the other way: it
 * reads EnhPwr back and snaps the position to the nearest taper entry. OnParentSet must run before
 * any set or sync, because all of them index into the taper.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments
{
    internal class HIATinnitusEnabledAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// True only while a sync is pushing a position change, so that
        /// ChangeThingsThatAffectMyself skips its telephone-environment refusal; the finally blocks
        /// reset it even when the call throws.
        /// </summary>
        private bool _syncingAdjustment = false;
        private ITaperLookup<HIATinnitusEnabledAdjustment> _taperLookup;

        public HIATinnitusEnabledAdjustment(ITaperLookup<HIATinnitusEnabledAdjustment> taperLookup)
        {
            _taperLookup = taperLookup;
            this.m_name = "TinnitusEnabled";
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusMaximumLevelTooltip);
            this.m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TinnitusEnabledAdjustmentUndoText);
            this.m_undoTextType = UndoTextType.EnableDisable;
            this.m_reverseUndoSuffix = true;
        }

        protected override void OnParentSet()
        {
            // The taper is loaded here, not in the constructor, and every position, value and
            // performance-string lookup below depends on it.
            this.m_taper = _taperLookup.GetAdjustmentTaper(this); ;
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

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var instrument = (HIAInstrument)m_parentInstrument;

            var currentAdjustmentValue = this.Value;
            var currentAdjustmentPosition = this.Position;
            var memoryIdx = CommonAdjustmentFunctions.GetFirmwareMemory(
                              this.ParentMemory.MemoryIndex);

            // Get the param value from the device
            double enabledValue = instrument.GetParamValue(memoryIdx, ParamIdentifier.EnhPwr);
            // The device value is snapped to a position. For example, with a taper of [0, 1] and
            // EnhPwr reading 1, nearestPos is 1.
            int nearestPos = Taper.FindNearestPositionForValue(enabledValue);
            if (currentAdjustmentPosition == nearestPos)
            {
                // The position already matches, but the stored value differs from the device. An
                // untrusted sync then re-runs the set path at the same position, which rewrites
                // EnhPwr from the taper and refreshes the MDA flag.
                if (!trusted && currentAdjustmentValue != enabledValue)
                {
                    _syncingAdjustment = true;
                    try
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentAdjustmentPosition, nearestPos, nearestPos));
                    }
                    finally
                    {
                        _syncingAdjustment = false;
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    // A trusted device value is adopted as the position without writing anything
                    // back to the parameter.
                    SetPositionInternallyWithoutParameterChanges(nearestPos);
                }
                else
                {
                    _syncingAdjustment = true;
                    try
                    {
                        // An untrusted sync moves the position through the normal path, which
                        // writes the taper value back to EnhPwr.
                        SetPositionInternally(nearestPos);
                    }
                    finally
                    {
                        _syncingAdjustment = false;
                    }
                }
            }

            // The performance string is refreshed on every sync, even when the position did not
            // change.
            CalculateAndSetPerformanceString(nearestPos);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.BuiltIn; }
        }

        /// <summary>
        /// Changes things that affect myself.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // In a telephone-related environment, changes that do not come from a sync are refused
            // by restoring the old position, so nothing is written.
            if (!_syncingAdjustment && this.ParentMemory.MemoryEnvironment.IsTelephoneRelatedEnvironment())
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            var instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;
            var memoryIdx = CommonAdjustmentFunctions.GetFirmwareMemory(
                              this.ParentMemory.MemoryIndex);

            // The parameter receives the taper value at the new position, not the position index
            // itself.
            var enabledValue = Taper[e.NewPosition];

            instrument.SetParamValue(memoryIdx, ParamIdentifier.EnhPwr, enabledValue);
            // This runs after the write so that the scan of memories sees the new EnhPwr value.
            UpdateTinnitusEnabledMDAFlag();
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void UpdateTinnitusEnabledMDAFlag()
        {
            var instrument = (HIAInstrument)this.ParentMemory.ParentInstrument;

            // The flag is only kept when the MDA supports IFittingMdaV6; otherwise nothing
            // happens.
            var mda = instrument.FittingMDA as Audiology.Instrument.IFittingMdaV6;

            if (mda != null)
            {
                bool atLeastOneMemoryHasTinnitusEnabled = false;
                // ToList makes a separate list, so the custom memory can be added without changing
                // BaseMemories. The custom memory counts only when it is loaded with user
                // settings.
                var activeMemories = instrument.BaseMemories.ToList();
                var cm = instrument.GetCustomMemory();
                if (cm != null && cm.IsCustomMemoryLoadedWithUserSettings)
                {
                    activeMemories.Add(cm);
                }

                foreach (var activeMemory in activeMemories)
                {
                    var memoryIdx = CommonAdjustmentFunctions.GetFirmwareMemory(
                                  activeMemory.MemoryIndex);
                    // A memory counts as enabled only when element 0 of EnhPwr equals exactly 1.
                    // The scan stops at the first match.
                    bool memoryHasTinnitusEnabled = instrument.GetParamValue(memoryIdx, ParamIdentifier.EnhPwr, 0) == 1;
                    if (memoryHasTinnitusEnabled)
                    {
                        atLeastOneMemoryHasTinnitusEnabled = true;
                        break;
                    }
                }
                // The flag is written whether it is true or false, so turning off the last enabled
                // memory clears it.
                mda.IsTinnitusEnabledInAnyMemory = atLeastOneMemoryHasTinnitusEnabled;
            }
        }

        /// <summary>
        /// Changes things that affect other adjustments. Should not be called by the setposition from Base.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This runs only for external changes. If the instrument has no tinnitus user control
            // feature, no notification is sent.
            var tinnitusUserControlFeature = m_parentInstrument.GetFeature<ITinnitusUserControlFeature>();

            if (tinnitusUserControlFeature != null)
            {
                tinnitusUserControlFeature.GetLevelController().RespondToTinnitusStimulusNewPosition();
            }
        }
        protected void CalculateAndSetPerformanceString(int position)
        {
            // The performance string list is built from the current taper on first use and then
            // cached through m_performanceListFilled. The position must be a valid index into the
            // list.
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList = _taperLookup.FillPerformanceStringList(this, this.Taper);
                this.m_performanceListFilled = true;
            }
            SetPerformanceString(this.m_performanceStringList[position]);
        }

        public void DisableFromFeatureProvider()
        {
            this.SetEnabled(false);
        }

        public void EnableFromFeatureProvider()
        {
            this.SetEnabled(true);
        }
    }
}
