/*
 * Carries a TV-streaming-related adjustment change in an event args object, and implements an
 * instrument-wide on/off streaming mode adjustment that stores its state inverted in the global
 * StreamingAdaptEnableFlag parameter. A position change is refused, by resetting the attempt's
 * NewPosition to OldPosition, while the instrument's AudioStreamingEnabled adjustment is Off or
 * the taper marks the target disabled. Internal changes only write the flag and resync each
 * memory's AudioStreamingOverrideEnabled adjustment. External changes also set the favorite
 * button, push the mode to the overrides of all memories and recheck auto streaming. Syncing reads
 * the global flag and each memory's ModesAudioStreamEnableFlag back into a position, then sets
 * which memories' overrides can be edited.
 */
using System;
using System.Collections.Generic;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Translation;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Event data naming which adjustment affecting TV streaming mode changed and the position it
    /// moved to; HIAAudioStreamingMode passes one to
    /// CommonAdjustmentFunctions.SetAudioStreamingOverride. Both properties stay settable after
    /// construction.
    /// </summary>
    public class HIAAudioStreamingAdjustmentsEventArgs : EventArgs
    {
        public HIAAudioStreamingAdjustmentsEventArgs(AdjustmentAffectingTVSMode adjBeingChanged, int newPosition)
        {
            this.m_adjBeingChanged = adjBeingChanged;
            this.m_newPosition = newPosition;
        }
        private AdjustmentAffectingTVSMode m_adjBeingChanged;
	    public AdjustmentAffectingTVSMode AdjBeingChanged
	    {
		    get { return m_adjBeingChanged; }
		    set { m_adjBeingChanged = value; }
	    }
	
        private int m_newPosition;
        public int NewPosition
        {
            get { return m_newPosition; }
            set { m_newPosition = value; }
        }
    }

    /// <summary>
    /// Instrument-level adjustment whose taper is looked up by the name assigned in the
    /// constructor, so OnParentSet relies on m_name already holding that key.
    /// </summary>
    public class HIAAudioStreamingMode : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        public HIAAudioStreamingMode()
            : base()
        {
            m_name = "AudioStreamingMode";
            m_ToolTipTextBase = AudiologyTranslator.GetString(Instrument.HiaAudiologyInstrumentAvmShared.StringKey.AudioStreamingModeToolTip2.ToString());
            m_undoText = AudiologyTranslator.GetString(Hia.HiaInstrumentAvmShared.StringKey.AudioStreamingUpdate.ToString());
            m_undoTextType = UndoTextType.CompleteText;
        }

        /// <summary>
        /// The taper key is m_name, set in the constructor; the parent instrument must be an
        /// HIAInstrument or the cast throws.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Internal changes touch only this adjustment's own parameter and the resync of the
        /// per-memory overrides; they do not reach the favorite button or auto streaming.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// The self update runs first, so any veto it writes into e.NewPosition is already in place
        /// when the propagation step reads it.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Rebuilds the position from firmware. A global StreamingAdaptEnableFlag of 1.0 forces
        /// Off. Otherwise the mode is On when any memory's ModesAudioStreamEnableFlag is 1.0 or
        /// 2.0, and Off when none is. Example: a global flag of 0.0 and the third memory at 2.0
        /// gives On.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument engineeringInstrument = (HIAInstrument)this.ParentInstrument;
            // This starting value is always replaced by one of the three branches below.
            double calculatedPosition = (double)OnOff.On;
            double envFlag = engineeringInstrument.GetParamValue(MemoryTypeID.EnvGlobal, ParamIdentifier.StreamingAdaptEnableFlag, 0);

            double enabledState = 0.0;
            bool otherEnablingFlagInEffect = false;
            // Stops at the first memory whose flag is 1.0 or 2.0; any other value, such as 0.0,
            // keeps the search going, and with no memories the result stays false.
            foreach (IMemory memory in engineeringInstrument.GetAllMemories())
            {
                MemoryTypeID currentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                enabledState = engineeringInstrument.GetParamValue(currentMemory, ParamIdentifier.ModesAudioStreamEnableFlag);
                if( enabledState == 1.0 || enabledState == 2.0 )
                {
                    otherEnablingFlagInEffect = true;
                    break;
                }
            }
            
            int currentPosition = Position;
            // The global flag outranks the per-memory flags and has the opposite sense to the
            // position, because ChangeThingsThatAffectMyself writes On into it for an Off
            // position.
            if( envFlag == 1.0 )
            {
                calculatedPosition = (double)OnOff.Off;
            }
            else if(  otherEnablingFlagInEffect )
            {
                calculatedPosition = (double)OnOff.On;
            }
            else
            {
                calculatedPosition = (double)OnOff.Off;
            }

            // Maps the On/Off value to the nearest taper position, so the stored position is a
            // taper index.
            int newPosition = Taper.FindNearestPositionForValue(calculatedPosition);
            // The position is replaced without parameter writes only when it changed, but the
            // performance string below is refreshed in every case.
            if(currentPosition != newPosition)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }
            CalculateAndSetPerformanceString(newPosition);

            // Override enabled states are recomputed only while AudioStreamingEnabled is On; the
            // constructed event args carry newPosition as the old, new and requested position.
            if (((IPositionAdjustment)ParentInstrument.Adjustments["AudioStreamingEnabled"]).Position == (int)OnOff.On)
            {
                ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition)); 
            }
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.WholeNumber; }
        }
        
        /// <summary>
        /// Validates and applies a new position. It vetoes by copying OldPosition into NewPosition
        /// and returning when streaming is disabled instrument-wide or the taper disables the
        /// target. Otherwise it writes the inverted global flag, updates the performance string and
        /// resyncs every memory's override adjustment.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAAdjustmentBase audioStreamingEnabledAdjustment = (HIAAdjustmentBase)ParentInstrument.Adjustments["AudioStreamingEnabled"];
            // EnabledStates is indexed by the requested position, so that position must lie within
            // the taper's range.
            if (audioStreamingEnabledAdjustment.Position == (int)OnOff.Off || !Taper.EnabledStates[e.NewPosition])
            {
                e.NewPosition = e.OldPosition;
                return;
            }
 
            HIAInstrument engineeringInstrument = (HIAInstrument)ParentInstrument;
            
            // (631) (8430) Set Streaming Adapt Enable Flag
            if (e.NewPosition == (int)OnOff.Off)
            {
                // Inverted mapping: an Off position stores On in StreamingAdaptEnableFlag and any
                // other position stores Off, which matches the envFlag == 1.0 check in
                // OnSyncPositionWithParameters.
                engineeringInstrument.SetParamValue(MemoryTypeID.EnvGlobal, ParamIdentifier.StreamingAdaptEnableFlag, (double)OnOff.On);
            }
            else
            {
                engineeringInstrument.SetParamValue(MemoryTypeID.EnvGlobal, ParamIdentifier.StreamingAdaptEnableFlag, (double)OnOff.Off);
            }

            CalculateAndSetPerformanceString(e.NewPosition);

            //sync override to this parameter
            foreach (IMemory memory in engineeringInstrument.GetAllMemories())
            {
                // Memories without an AudioStreamingOverrideEnabled adjustment are skipped; the
                // rest reread their position as trusted so they follow the flag just written.
                if (memory.Adjustments["AudioStreamingOverrideEnabled"] != null)
                    ((HIAAdjustmentBase)memory.Adjustments["AudioStreamingOverrideEnabled"]).SyncPositionWithParameters(true);
            }

        }

        /// <summary>
        /// Propagates an accepted mode change beyond this adjustment. It repeats the veto check,
        /// and in the external path it runs after ChangeThingsThatAffectMyself, so a rejected
        /// target arrives here already reset to the old position.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAAdjustmentBase audioStreamingEnabledAdjustment = (HIAAdjustmentBase)ParentInstrument.Adjustments["AudioStreamingEnabled"];
            if (audioStreamingEnabledAdjustment.Position == (int)OnOff.Off || !Taper.EnabledStates[e.NewPosition])
            {
                e.NewPosition = e.OldPosition;
                return;
            }

            // Only turning the mode On touches the favorite button, and only if some accessory
            // supports it and the adjustment exists, is enabled and is not already Favorite.
            if (e.NewPosition == (int)OnOff.On)
            {
                HIAAdjustmentBase favoriteButtonAdjustment = (HIAAdjustmentBase)ParentInstrument.Adjustments["RemoteControlSpecialFeature"];

                // if an accessory supports the favorite button and the adjustment is enabled and not set to Favorite, set it to Favorite.
                if (ParentInstrument.DoesAnyAccessorySupportTheFavoriteButton() &&
                    favoriteButtonAdjustment != null &&
                    favoriteButtonAdjustment.Enabled &&
                    favoriteButtonAdjustment.Position != (int)RemoteControlSpecialFeature.Favorite)
                {
                    favoriteButtonAdjustment.SetPositionInternally((int)RemoteControlSpecialFeature.Favorite);
                }
            }

            // if the audio streaming adjustment is turned on or off, change all memories to match
            CommonAdjustmentFunctions.SetAudioStreamingOverride(ParentInstrument, new HIAAudioStreamingAdjustmentsEventArgs(AdjustmentAffectingTVSMode.AudioStreamingMode, e.NewPosition));
            // Runs after the overrides are updated, so the auto streaming check sees their new
            // state; a missing AutoStreamingEnabled entry is null and is skipped.
            HIAAutoStreamingEnabledAdjustment autoStreamingEnabledAdjustment = (HIAAutoStreamingEnabledAdjustment)ParentInstrument.Adjustments["AutoStreamingEnabled"];
            if (autoStreamingEnabledAdjustment != null)
            {
                autoStreamingEnabledAdjustment.CheckAutoStreamingState(true); 
            }

        }

        /// <summary>
        /// Sets only the Enabled property of each memory's AudioStreamingOverrideEnabled adjustment
        /// and never its position; it is reached from OnSyncPositionWithParameters while
        /// AudioStreamingEnabled is On.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // With the mode On, every override is disabled; memories without an override
            // adjustment are skipped.
            if (e.NewPosition == (int)OnOff.On)
            {
                foreach (IMemory memory in ParentInstrument.GetAllMemories())
                {
                    if (memory.Adjustments["AudioStreamingOverrideEnabled"] != null)
                        ((HIAAdjustmentBase)memory.Adjustments["AudioStreamingOverrideEnabled"]).SetEnabledInternal(false);
                }
            }
            else  // OnOff.Off
            {
                // With the mode Off, each memory's environment from the fitting data decides
                // whether its override can be edited.
                foreach (IMemory memory in ParentInstrument.GetAllMemories())
                {
                    bool enabled = false;
                    switch (((IFittingMdaV1)memory.ParentInstrument.FittingMDA).GetMemoryEnvironment(memory.MemoryIndex))
                    {
                        case MemoryEnvironment.AudStrm_AlarmClock:
                        case MemoryEnvironment.AudStrm_DoorBell:
                        case MemoryEnvironment.AudStrm_EAS_EmergencyBeep:
                        case MemoryEnvironment.AudStrm_EAS_Alarm:
                        case MemoryEnvironment.AudStrm_EAS_LoudCategory:
                        case MemoryEnvironment.AudStrm_LoopInput:
                        case MemoryEnvironment.AudStrm_LoopInput1:
                        case MemoryEnvironment.AudStrm_LoopInput2:
                        case MemoryEnvironment.AudStrm_LoopInputAuto:
                        case MemoryEnvironment.AudStrm_LoopInputAuto1:
                        case MemoryEnvironment.AudStreamMidvSpch:
                        case MemoryEnvironment.StrmAuto_Atd:
                        case MemoryEnvironment.StrmAuto_Atd_Omni:
                        case MemoryEnvironment.StrmAuto_Atd_Soft:
                        case MemoryEnvironment.StrmAuto_Midv:
                        case MemoryEnvironment.StrmAuto_Midv_Omni:
                        case MemoryEnvironment.StrmAuto_Midv_Soft:
                        case MemoryEnvironment.StrmAuto_Atd_Hpa2:
                        case MemoryEnvironment.StrmAuto_Atd_Omni_Hpa2:
                        case MemoryEnvironment.StrmAuto_Midv_Hpa2:
                        case MemoryEnvironment.StrmAuto_Midv_Omni_Hpa2:
                            // Alarm, door bell, emergency, loop input and automatic streaming
                            // environments keep the override disabled; every other environment
                            // enables it.
                            enabled = false;
                            break;
                        default:
                            enabled = true;
                            break;
                    }

                    if ((HIAAdjustmentBase)memory.Adjustments["AudioStreamingOverrideEnabled"] != null)
                    {
                        // Auto-streaming memories are disabled whatever their environment. For
                        // example, a memory with a default environment but IsAutoStreamingMemory
                        // true still gets false.
                        if (memory.IsAutoStreamingMemory)
                            ((HIAAdjustmentBase)memory.Adjustments["AudioStreamingOverrideEnabled"]).SetEnabledInternal(false);
                        else
                            ((HIAAdjustmentBase)memory.Adjustments["AudioStreamingOverrideEnabled"]).SetEnabledInternal(enabled);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the performance string list from the taper on first use and marks it filled
        /// through m_performanceListFilled; later calls only index it, so position must be a valid
        /// index into that list.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        #region ICrosBiCrosAdjustment Members

        /// <summary>
        /// Builds a new two-element array on each read, so only NoCrosOrBiCros and IsBiCros are
        /// reported as supported.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new[] { CrosBiCrosDeviceType.NoCrosOrBiCros, CrosBiCrosDeviceType.IsBiCros };
            }
        }

        #endregion
    }
}
