/*
 * Two fitting adjustments that map slider positions onto instrument parameters for automatic
 * acclimatization: a three-position mode control and a duration control. Each gets its tapers from
 * an injected lookup when its parent instrument is set. When its position changes, it writes
 * parameter values through the parent HIAInstrument. In OnSyncPositionWithParameters it reads
 * those parameters back and works out its position again. Both build a per-position list of
 * performance strings on first use, so every position passed on must be a valid index into that
 * list. Only external position changes run the step that may move the ExperienceManagerLevel
 * adjustment.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization.TaperLookup;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.AutoAcclimatization.Adjustments
{
    /// <summary>
    /// Positions 0, 1 and 2 mean off, on, and on while paused. The mode is not stored as one value:
    /// it is split into an AutoAccEnable flag in every non-custom memory and one
    /// AutoAccPausedStatus flag in system memory, written through the enable and pause tapers.
    /// </summary>
    internal class AutoAcclimatizationModeAdjustment : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        /// <summary>
        /// These hold the flag values written for each position. They stay null until OnParentSet
        /// runs, so indexing them in ChangeThingsThatAffectMyself before then throws.
        /// </summary>
        protected Taper _autoAccEnableTaper;
        protected Taper _autoAccPauseTaper;

        private readonly ITaperLookup<AutoAcclimatizationModeAdjustment> _taperLookup;

        public AutoAcclimatizationModeAdjustment(ITaperLookup<AutoAcclimatizationModeAdjustment> taperLookup)
        {
            _taperLookup = taperLookup;

            m_name = "AutoAcclimatization";
            m_ToolTipTextBase = "Auto Acclimatization";
            m_undoText = "Auto Acclimatization";
            m_undoTextType = UndoTextType.Name;
        }

        /// <summary>
        /// Loads all three tapers from the lookup. With the mode lookup the main taper is 0, 1, 2,
        /// and the enable and pause tapers give the flag values for each of those positions.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = _taperLookup.GetAdjustmentTaper(this);

            _autoAccEnableTaper = _taperLookup.GetNamedAdjustmentTaper(this, "AutoAcclimatizationEnable");
            _autoAccPauseTaper = _taperLookup.GetNamedAdjustmentTaper(this, "AutoAcclimatizationPause");
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }
        /// <summary>
        /// External changes also update other adjustments. Internal changes, including those made
        /// during sync, only rewrite this adjustment's own parameters.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiAInstrument = (HIAInstrument)m_parentInstrument;

            double syncValue = Value;
            int syncPosition = Position;
            bool autoAccuBoolValue = false;
            // The mode counts as enabled if any non-custom memory has AutoAccEnable equal to 1.
            // The loop stops at the first such memory, and with no non-custom memories the flag
            // stays false.
            foreach (IMemory mem in base.ParentInstrument.GetAllMemories().Where(m => !m.IsCustomMemory))
            {
                MemoryTypeID fwMem = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                autoAccuBoolValue = hiAInstrument.GetParamValue(fwMem, ParamIdentifier.AutoAccEnable, 0) == 1;

                if (autoAccuBoolValue)
                {
                    break;
                }
            }

            double modeValue;
            if (autoAccuBoolValue)
            {
                // Example: enable found and paused status 1 gives mode 2; enable found and paused
                // status 0 gives 1; no enable anywhere gives 0 whatever the paused status is.
                modeValue = hiAInstrument.GetParamValue(MemoryTypeID.SystemMemoryID, ParamIdentifier.AutoAccPausedStatus, 0) == 1 ? 2 : 1;
            }
            else
            {
                modeValue = 0;
            }

            int newSyncPosition = Taper.FindNearestPositionForValue(modeValue);

            // The same position with a different stored value means the parameters disagree with
            // the position. An untrusted sync then rewrites them by running the internal-change
            // handler for the current position, while a trusted sync leaves them as they are.
            if (syncPosition == newSyncPosition)
            {
                if ((!trusted) && (syncValue != modeValue))
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(syncPosition, newSyncPosition, newSyncPosition));
                }
            }
            else if (trusted)
            {
                // A trusted sync moves only the position, using the variant named for leaving
                // parameters unchanged.
                SetPositionInternallyWithoutParameterChanges(newSyncPosition);
            }
            else
            {
                SetPositionInternally(newSyncPosition);
            }

            CalculateAndSetPerformanceString(newSyncPosition);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Initial; }
        }

        /// <summary>
        /// Writes the enable-taper value for the new position into every non-custom memory and the
        /// pause-taper value into system memory. Example: position 2 writes enable 1 and paused 1,
        /// while position 0 writes enable 0 and paused 1.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiAInstrument = (HIAInstrument)this.ParentInstrument;

            foreach (IMemory mem in base.ParentInstrument.GetAllMemories().Where(m => !m.IsCustomMemory))
            {
                MemoryTypeID fwMemory = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                hiAInstrument.SetParamValue(fwMemory, ParamIdentifier.AutoAccEnable, 0, _autoAccEnableTaper[e.NewPosition], false);
            }

            hiAInstrument.SetParamValue(MemoryTypeID.SystemMemoryID, ParamIdentifier.AutoAccPausedStatus, 0, _autoAccPauseTaper[e.NewPosition], false);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only switching to position 1 moves ExperienceManagerLevel: to position 3 when the
            // definition supports ExperienceManagerMigration, otherwise to 2. The looked-up
            // adjustment must implement IPositionAdjustment or the cast throws.
            if (e.NewPosition == 1)
            {
                int nearestTransitionTimePosition = base.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ExperienceManagerMigration)
                                                    ? 3
                                                    : 2;
                ((IPositionAdjustment)base.ParentInstrument.Adjustments["ExperienceManagerLevel"]).Position = nearestTransitionTimePosition;
            }
        }

        /// <summary>
        /// Builds the string list from the lookup on first use only, then picks the entry for the
        /// position. For the mode lookup the list is Off, OnAndNotPaused, OnAndPaused, matching
        /// taper positions 0 to 2.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = _taperLookup.FillPerformanceStringList(this, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
        /// <summary>
        /// Returns a new one-element array on each read, holding the default value of
        /// CrosBiCrosDeviceType.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get { return new CrosBiCrosDeviceType[1]; }
        }
    }
	
	/// <summary>
	/// Stores a single duration value in system memory. Unlike the mode adjustment, its position
	/// maps straight to the taper value that is written.
	/// </summary>
	internal class AutoAccDurationAdjustment : HIAInstrumentAdjustmentBase
    {

        private ITaperLookup<AutoAccDurationAdjustment> _taperLookup;

        public AutoAccDurationAdjustment(ITaperLookup<AutoAccDurationAdjustment> taperLookup, bool enabled)
        {
            _taperLookup = taperLookup;

            m_name = "AutoAccDuration";
            // Starts at DefaultPosition, which is position 1, before any taper exists; OnParentSet
            // supplies the taper later.
            m_position = DefaultPosition;
            m_ToolTipTextBase = "Duration";
            m_undoText = "Duration";
            m_undoTextType = UndoTextType.Name;

            SetEnabled(enabled);
        }

        protected override void OnParentSet()
        {
            m_taper = _taperLookup.GetAdjustmentTaper(this);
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
            HIAInstrument hiAInstrument = (HIAInstrument)m_parentInstrument;
            double syncValue = Value;
            int syncPosition = Position;
            
            // Reads the stored duration and maps it to a position with the taper's
            // FindNearestPositionForValue. The sync rules below match those of the mode
            // adjustment.
            double syncDurationValue = hiAInstrument.GetParamValue(MemoryTypeID.SystemMemoryID, ParamIdentifier.AutoAccDuration);
            int newSyncDurationPosition = Taper.FindNearestPositionForValue(syncDurationValue);

            if (syncPosition == newSyncDurationPosition)
            {
                if ((!trusted) && (syncValue != syncDurationValue))
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(syncPosition, newSyncDurationPosition, newSyncDurationPosition));
                }
            }
            else if (trusted)
            {
                SetPositionInternallyWithoutParameterChanges(newSyncDurationPosition);
            }
            else
            {
                SetPositionInternally(newSyncDurationPosition);
            }
            CalculateAndSetPerformanceString(newSyncDurationPosition);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Initial; }
        }

        /// <summary>
        /// Writes Taper[position] to AutoAccDuration. For example, position 2 writes 47 with the
        /// base duration lookup or 1120 with the five-minute lookup.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.SystemMemoryID, ParamIdentifier.AutoAccDuration, 0, Taper[e.NewPosition], false);
            CalculateAndSetPerformanceString(e.NewPosition);
       }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
           
        }
        /// <summary>
        /// Uses the same first-use list as the mode adjustment. The duration lookups return seven
        /// labels, one per taper position.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = _taperLookup.FillPerformanceStringList(this, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        public int DefaultPosition
        {
            get { return 1; }
        }
        /// <summary>
        /// Fetched anew from the lookup on every read. With the five-minute lookup it equals the
        /// normal taper; otherwise it is the unrounded set, such as 11.67 for position 0.
        /// </summary>
        public Taper TaperBeforeRounding
        {
            get { return _taperLookup.GetNamedAdjustmentTaper(this, "DurationNotRounded"); }
        }
    }
}
