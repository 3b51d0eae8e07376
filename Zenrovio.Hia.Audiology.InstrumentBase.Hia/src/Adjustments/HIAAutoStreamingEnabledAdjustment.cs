using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Instrument adjustment used to trigger all accessories to automatically turn on
    /// </summary>
    public class HIAAutoStreamingEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        #region Constructors

        public HIAAutoStreamingEnabledAdjustment()
        {
            this.m_name = "AutoStreamingEnabled";
            this.m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.InstAutoStreamingToolTip);
            this.m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Inst_AutoStreaming_UndoText);
            this.m_undoTextType = UndoTextType.NoArticle;
        }

        protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so the name set in the constructor must be in
            // place before the parent instrument is assigned.
            this.m_taper = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.GetAdjustmentTaper(this.m_name);
        }

        /// <summary>
        /// Sync reads the auto streaming flag from this one memory block, while
        /// SetAutoStreamingParameterValues writes it to every memory. Derived classes can point
        /// sync at another block.
        /// </summary>
        protected virtual MemoryTypeID MemBlockToUseDuringOnSync
        {
            get
            {
                return MemoryTypeID.Memory1;
            }
        }

        #endregion

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Only an external change touches the streaming memory's environment. Internal changes and
        /// syncs write this adjustment's own parameters only.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }

        #region OnSync

        /// <summary>
        /// Trusted sync with a moved position changes the position without writing parameters.
        /// Untrusted sync goes through the normal write path, but with the accessory and memory
        /// checks turned off, so the device value is kept rather than forced to 0.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstr = (HIAInstrument)this.ParentInstrument;
            double oldValue = this.Value;
            
            // Get system value
            double autoStreamSystemingValue = hiaInstr.GetParamValue(MemBlockToUseDuringOnSync, ParamIdentifier.FwAutoStreamingOn);

            // Set adjustment value
            int oldAdjustmentPosition = this.Position;
            int newAdjustmentPosition = this.Taper.FindNearestPositionForValue(autoStreamSystemingValue);

            // Are the same?
            if (oldAdjustmentPosition == newAdjustmentPosition)
            {
                if (!trusted)
                {
                    // The stored value may fall between taper points and still map to the same
                    // position. Rewriting it here puts the exact taper value back into every
                    // memory.
                    if (oldValue != autoStreamSystemingValue)
                    {
                        // Trying to set to same position, but parameter value is wrong, so do what the trusted one would do
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldAdjustmentPosition, newAdjustmentPosition, newAdjustmentPosition));
                    }
                }
            }
            // Must be different
            else
            {
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newAdjustmentPosition);
                    this.CalculateAndSetPerformanceString(newAdjustmentPosition);
                }
                else
                {
                    this.SetPositionWithoutCheckingDevicesOrMemoryValues(newAdjustmentPosition);
                }
            }
        }

        #endregion

        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.Processing;
            }
        }

        #endregion

        #region Helpers

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e, false);
        }

        private void SetPositionWithoutCheckingDevicesOrMemoryValues(int newPosition)
        {
            int originalNewPosition = newPosition;
            newPosition = this.EnsureValidNewPosition(newPosition);

            AdjustmentPositionChangeAttemptedEventArgs e = new AdjustmentPositionChangeAttemptedEventArgs(m_position, originalNewPosition, newPosition);
            m_position = newPosition;

            this.ChangeThingsThatAffectMyself(e, true);
            this.OnRecalculateIsMax();
            this.OnRecalculateIsMin();
        }

        /// <summary>
        /// When ignoreAccessoriesAndMemories is false, a request for position 1 is turned into 0
        /// unless a microphone streamer is on, or the TV streamer is on and some memory streams.
        /// The result is written back into e, so callers see the corrected position.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool ignoreAccessoriesAndMemories)
        {
            HIAInstrument hiaInstr = (HIAInstrument)(this.ParentInstrument);
            
            // Microphone accessory overrides everything
            if (!ignoreAccessoriesAndMemories && !CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(hiaInstr))
            {
                // Verify TV Streamer and at least one Memory is enabled
                if (!HIAAutoStreamingEnabledAdjustment.IsTVStreamerEnabled(hiaInstr) ||
                    !HIAAutoStreamingEnabledAdjustment.IsStreamingEnabledOnAnyMemory(hiaInstr))
                {
                    e.NewPosition = 0;
                }
            }

            // The adjustment is enabled here only when the result is 1. Disabling is left to
            // CheckAutoStreamingState.
            if (e.NewPosition == 1)
            {
                this.SetEnabled(true);
            }

            double streamingValue = this.Taper[e.NewPosition];
            this.SetAutoStreamingParameterValues(this.ParentInstrument, streamingValue);
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Sets the auto streaming value on all memories for a given value {0, 1}
        /// </summary>
        /// <param name="ai"></param>
        /// <param name="value"></param>
        protected virtual void SetAutoStreamingParameterValues(IAudiologyInstrument ai, double value)
        {
            // The ai argument is not used. The parent instrument is written instead, and every
            // memory gets the same value.
            HIAInstrument hiaInstr = ((HIAInstrument)this.ParentInstrument);
            foreach (IMemory mem in hiaInstr.GetAllMemories())
            {
                hiaInstr.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex), ParamIdentifier.FwAutoStreamingOn, value);
            }
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstr = (HIAInstrument)(this.ParentInstrument);
            // This runs only when the position really changed, and is skipped on devices with
            // filter based signal processing.
            if ((e.OldPosition != e.NewPosition) && 
                !this.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FilterBasedSignalProcessingDsp))
            {
                IMemory streamingMemory = ParentInstrument.Memories.FirstOrDefault(m => m.IsAutoStreamingMemory);

                if (streamingMemory != null)
                {
                    // Position 0 puts the streaming memory back to the Default environment, and
                    // any other position sets it to Streaming.
                    MemoryEnvironment desiredEnv = (e.NewPosition == 0) ? MemoryEnvironment.Default : MemoryEnvironment.Streaming;
                    if (streamingMemory.MemoryEnvironment != desiredEnv)
                    {
                        //If its linked, we gotta unlink it before we change the streaming memories environment otherwise the environment gets confused with front vs back memories
                        if (ParentInstrument.Memories.LinkedMemories.Contains(streamingMemory))
                        {
                            ParentInstrument.Memories.LinkedMemories.Remove(streamingMemory);
                            // On a BiCros device the matching memory on the other side is unlinked
                            // as well, so the two sides stay consistent.
                            if (streamingMemory.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros)
                            {
                                IAudiologyInstrument otherSideInstrument = streamingMemory.ParentInstrument.GetOtherSideInstrument();
                                otherSideInstrument.Memories.LinkedMemories.Remove(otherSideInstrument.GetMemory(streamingMemory.MemoryIndex));

                            }
                        }
                        streamingMemory.MemoryEnvironment = desiredEnv;
                    }
                }
            }
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The performance string list is built once, on first use, and the taper position then
            // indexes it directly.
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.FillPerformanceStringList(base.Name, base.Taper);
                this.m_performanceListFilled = true;
            }
            this.SetPerformanceString(this.m_performanceStringList[position]);
        }

        private static bool IsTVStreamerEnabled(HIAInstrument hiaInstrument)
        {
            if ((hiaInstrument.Adjustments["AudioStreamingEnabled"] != null) &&
                ((IPositionAdjustment)hiaInstrument.Adjustments["AudioStreamingEnabled"]).Position != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if any memory is set to use the TV Streamer
        /// This will return true if the memory has:
        /// * TV Streaming on 
        /// OR if the instrument supports below
        /// * phone and remote mic on
        /// * phone and minimobile on
        /// OR if MIC Streamer streamer enabled
        /// OR if Any accessory streamer supported
        /// 
        /// If instrument does not support remote or minimobile features then just checks TV streaming
        /// </summary>
        /// <param name="hiaInstrument"></param>
        /// <returns></returns>
        private static Boolean IsStreamingEnabledOnAnyMemory(HIAInstrument hiaInstrument)
        {
            // When either pair of features is present, streaming counts as available on some
            // memory without checking each memory.
            if (hiaInstrument.HasAll(AudiologyFeature.AudioStreamingEnabled, AudiologyFeature.HasRemoteMicEnabledAdjustment) ||
                hiaInstrument.HasAll(AudiologyFeature.HasAudioStreamingEnabledInMemories, AudiologyFeature.StreamingMemoryType))
            {
                return true;
            }

            // Mic streamer overrides
            if (CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(hiaInstrument))
            {
                return true;
            }

            return IsTVStreamingEnabledOnAnyMemory(hiaInstrument);
        }

        private static bool IsTVStreamingEnabledOnAnyMemory(HIAInstrument hiaInstrument)
        {
            foreach (IMemory memory in hiaInstrument.Memories)
            {
                // A normal memory that is not the auto streaming memory counts as streaming unless
                // its override adjustment exists and is on. A missing override counts as
                // streaming.
                if (!memory.IsAutoStreamingMemory && (memory.MemoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Normal))
                {
                    IMemoryAdjustment adjustment = memory.Adjustments["AudioStreamingOverrideEnabled"];
                    if ((adjustment == null) || (((IPositionAdjustment)adjustment).Position == 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        // END HELPERS

        /// <summary>
        /// Turning something on or off can effect auto streaming. Use this
        /// method to update the appropriate adjustments.
        /// </summary>
        /// <param name="hiaInstrument"></param>
        /// <param name="streamer"></param>
        /// <param name="turnOn"></param>
        public void SyncAutoStreamerEnabled(HIAInstrument hiaInstrument, AudioStreamers streamer, Boolean turnOn)
        {
            switch (turnOn)
            {
                case true:
                    // The auto streaming position follows a streamer only when that streamer is
                    // the one deciding it. The state check below then runs in every case.
                    if (this.Position == 0 && IsOnlyStreamer(hiaInstrument, streamer))
                    {
                        this.Position = 1;
                    }
                    break;
                case false:
                    if (this.Position == 1 && IsOnlyStreamer(hiaInstrument, streamer))
                    {
                        this.Position = 0;
                    }
                    break;
            }

            this.CheckAutoStreamingState();
        }


        /// <summary>
        /// Checks to see if the given streamer is the only one used.
        /// If so, we'll need to turn on Auto Streamer when it turns on
        /// or turn off Auto Streamer when it turns off
        /// </summary>
        /// <param name="hiaInstrument"></param>
        /// <param name="streamer"></param>
        /// <returns></returns>
        private Boolean IsOnlyStreamer(HIAInstrument hiaInstrument, AudioStreamers streamer)
        {
            IInstrumentAdjustment tvAdjustment = hiaInstrument.Adjustments["AudioStreamingEnabled"];
            IInstrumentAdjustment remoteMicAdjustment = hiaInstrument.Adjustments["RemoteMicEnabled"];
            IInstrumentAdjustment minimobileAdjustment = hiaInstrument.Adjustments["MiniMobileEnabled"];
            IInstrumentAdjustment cpedAdjustment = hiaInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            IInstrumentAdjustment lightningAdjustment = hiaInstrument.Adjustments["LightningAdapterEnabled"];

            // Returns true when none of the other four streamers is at position 1. An accessory
            // adjustment that is missing counts as off.
            if ((streamer == AudioStreamers.RemoteMic || (remoteMicAdjustment == null || ((IPositionAdjustment)remoteMicAdjustment).Position != 1)) &&
                (streamer == AudioStreamers.MiniMobile || (minimobileAdjustment == null || ((IPositionAdjustment)minimobileAdjustment).Position != 1)) &&
                (streamer == AudioStreamers.TVStreamer || (tvAdjustment == null || ((IPositionAdjustment)tvAdjustment).Position != 1)) &&
                (streamer == AudioStreamers.CPED || (cpedAdjustment == null || ((IPositionAdjustment)cpedAdjustment).Position != 1)) &&
                (streamer == AudioStreamers.LightningAdapter || (lightningAdjustment == null || ((IPositionAdjustment)lightningAdjustment).Position != 1)))
            {

                return true;
            }
            return false;
        }


        /// <summary>
        /// This determines the enabled state of this adjustmemt. If set to 
        /// 'enabled', it could trigger a position change if all H/A are not
        /// working.
        /// 
        /// Also determines if TV Streaming Override should turn on/off with this change.
        /// 
        /// Also determines if TV Streaming is enabled
        /// </summary>
        /// <param name="allowPositionChanges"></param>
        public void CheckAutoStreamingState(Boolean allowPositionChanges = true)
        {
            HIAInstrument hiaInstr = (HIAInstrument)this.ParentInstrument;

            // Mic streamer overrides
            // OR
            // TV Streamer and at least one memory is on
            if (CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(hiaInstr) || ((IsTVStreamerEnabled(hiaInstr)) && IsStreamingEnabledOnAnyMemory(hiaInstr)))
            {
                SetEnabled(true);
            }
            else
            {
                this.SetEnabled(false);

                // When allowPositionChanges is false, only the enabled state is updated. The
                // position stays as it is, even though the adjustment is now disabled.
                if (allowPositionChanges && this.Position != 0)
                {
                    this.Position = 0;
                }
            }

            // Check TV Streaming Override
            HIAAudioStreamingOverrideEnabled streamingOverride = hiaInstr.Memories.FirstOrDefault(x => x.IsAutoStreamingMemory)?.Adjustments["AudioStreamingOverrideEnabled"] as HIAAudioStreamingOverrideEnabled; // only memory that is possibly enabled
            if (streamingOverride != null)
            {
                // no tv streamer enabled that means no override
                if (Position == 1 && IsTVStreamerEnabled(hiaInstr) && !IsTVStreamingEnabledOnAnyMemory(hiaInstr))
                {
                    // turn on override
                    if (allowPositionChanges)
                    {
                        streamingOverride.Position = 1;
                    }
                    streamingOverride.Enable(false); // Disable override
                }
                    // tv streaming allowed but override isn't, turn off override
                else if (Position == 1 && IsTVStreamingEnabledOnAnyMemory(hiaInstr) && streamingOverride.Position == 1)
                {
                    if (allowPositionChanges)
                    {
                        streamingOverride.Position = 0;
                    }

                    streamingOverride.Enable(false); // Disable override 
                }
            }
        }
        #region Enums

        public enum AudioStreamers { TVStreamer, CPED, RemoteMic, MiniMobile, LightningAdapter }
        #endregion Enums

    }

}
