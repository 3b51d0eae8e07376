/*
 * Per-memory switch for TV streaming, stored in that memory's Aud_TVStreamingMode parameter, where
 * position 0 means streaming on and position 1 means off. A change writes the parameter: 0 for
 * off, or 1 or 2 depending on the memory's microphone adjustment. When the instrument-wide
 * AudioStreamingEnabled adjustment is at 0, nothing is written and the requested position is
 * replaced by the old one. External changes then enable or disable the memory's microphone
 * adjustment and may turn on the instrument's TV auto streamer. OnSyncPositionWithParameters
 * reverses the mapping, setting the position from the parameter and changing only the Enabled
 * states of dependent adjustments.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAAudioStreamingOverrideEnabled : HIAMemoryAdjustmentBase, ISetEnablePropertyExternally, ICrosBiCrosAdjustment
    {
        public HIAAudioStreamingOverrideEnabled()
        {
            m_name = "AudioStreamingOverrideEnabled";
            // The adjustment starts at position 1, which this class treats as streaming off (mode
            // 0).
            m_position = 1;
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyFeatureStreaming);
            m_undoTextType = UndoTextType.ParameterTextBased;
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            // The memory index is mapped to its firmware memory type the same way the
            // instrument-wide adjustment does it.
            MemoryTypeID mType = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            double newValue = -1.0;

            // if AudioStreamingEnabled is OFF, and then user tries to turn on AMEBO adjust - do not allow the position change (no adjust event, or param change)
            if (hiaInstrument.Adjustments[AdjustmentNames.AudioStreamingEnabled].Position == 0)
            {
                // Resetting e.NewPosition to e.OldPosition tells the caller the change did not
                // happen. No parameter is written, and on the external path
                // ChangeThingsThatAffectOtherAdjustments then sees the old position.
                e.NewPosition = e.OldPosition;
                return;
            }
            else //streaming is on: adjust the AMEBO value for that mem
            {
                // Position 1 means off and writes mode 0.
                if (e.NewPosition == 1) //off
                {
                    newValue = 0.0;

                    // block AMEBO adjust in a telephone memory
                    MemoryEnvironment memEnv = ((IFittingMdaV1)hiaInstrument.FittingMDA).GetMemoryEnvironment(ParentMemory.MemoryIndex);
                    // When the two environments differ the target environment replaces the
                    // fitting-data one, so the telephone check below always uses
                    // ParentMemory.TargetMemoryEnvironment.
                    if (memEnv != this.ParentMemory.TargetMemoryEnvironment)
                    {
                        //override the value from the instrument
                        memEnv = this.ParentMemory.TargetMemoryEnvironment;
                    }

                    // Switching off in any telephone environment also disables this adjustment.
                    if (CommonAdjustmentFunctions.IsAnyTypeOfTelephone(memEnv))
                    {
                        //Disable telephone amebo
                        SetEnabled(false);
                    }
                }
                else //enable streaming
                {
                    // The memory must have a microphone adjustment here, since its Position is
                    // read directly. Microphone positions 0 to 3 select mode 2 and position 4
                    // selects mode 1, the same split the instrument-wide adjustment uses. Example:
                    // a microphone at position 2 writes 2.
                    HIAAdjustmentBase micPerMem = (HIAAdjustmentBase)ParentMemory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory];
                    switch (micPerMem.Position)
                    {
                        //This sets the firmware memory register that may later be
                        //used to determine whether streaming reception is active.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            newValue = 2;
                            break;
                        case 4:
                            newValue = 1;
                            break;
                    }

                    // The instrument's AudioStreamingMode position decides whether this override
                    // stays enabled: 0 (Auto) enables it, 1 (User) disables it, and other
                    // positions leave Enabled as it is.
                    switch (hiaInstrument.Adjustments[AdjustmentNames.AudioStreamingMode].Position)
                    {
                        case 0: //Auto
                            SetEnabled(true);
                            break;
                        case 1: //User
                            //Disable telephone amebo
                            SetEnabled(false);
                            break;
                    }
                }
            }

            // The parameter is always Aud_TVStreamingMode here, written for both on and off.
            hiaInstrument.SetParamValue(mType, ParamIdentifier.Aud_TVStreamingMode, newValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Position 1 (off): when no microphone streamer is enabled, the memory's microphone
            // adjustment is disabled and reset to its default position.
            if (e.NewPosition == 1)
            {
                if (!CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(m_parentInstrument))
                {
                    HIAAudioStreamingMicrophoneEnabledPerMemory hiaAudioStreamingMicrophoneEnabledPerMemory = ParentMemory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory] as HIAAudioStreamingMicrophoneEnabledPerMemory;
                    if (hiaAudioStreamingMicrophoneEnabledPerMemory != null)
                    {
                        hiaAudioStreamingMicrophoneEnabledPerMemory.SetEnabledInternal(false);
                        hiaAudioStreamingMicrophoneEnabledPerMemory.SetPositionInternally(hiaAudioStreamingMicrophoneEnabledPerMemory.GetDefaultPosition());
                    }
                }
            }
            else
            {
                //telecoil only type memories don't have mics
                if (ParentMemory.MemoryEnvironment != MemoryEnvironment.NeckLoop
                    && !CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(m_parentInstrument))
                {
                    // Any other position (on): the microphone adjustment is re-enabled and reset
                    // to its default, except in a NeckLoop memory or while a microphone streamer
                    // is enabled.
                    HIAAudioStreamingMicrophoneEnabledPerMemory hiaAudioStreamingMicrophoneEnabledPerMemory = ParentMemory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory] as HIAAudioStreamingMicrophoneEnabledPerMemory;
                    if (hiaAudioStreamingMicrophoneEnabledPerMemory != null)
                    {
                        hiaAudioStreamingMicrophoneEnabledPerMemory.SetEnabledInternal(true);
                        hiaAudioStreamingMicrophoneEnabledPerMemory.SetPositionInternally(hiaAudioStreamingMicrophoneEnabledPerMemory.GetDefaultPosition());
                    }
                }
            }

            // Changes in an auto streaming memory never reach the auto streamer from here.
            if (!ParentMemory.IsAutoStreamingMemory)
            {
                HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
                HIAAutoStreamingEnabledAdjustment hiaAutoStreamingEnabledAdjustment = hiaInstrument.Adjustments[AdjustmentNames.AutoStreamingEnabled] as HIAAutoStreamingEnabledAdjustment;
                if (hiaAutoStreamingEnabledAdjustment != null)
                {
                    if (e.NewPosition == 0)
                    {
                        // Counts standard-environment memories whose override is missing or at
                        // position 0 (on). Example: three standard memories, one at 0 and two at
                        // 1, give a count of 1 and the TV streamer is switched on; two at 0 give 2
                        // and nothing is switched.
                        int reallyOnCount = 0;
                        foreach (IMemory mem in hiaInstrument.Memories)
                        {
                            if (EnumExtensions.GetMemoryEnvironmentType(mem.MemoryEnvironment) == MemoryEnvironmentType.Standard)
                            {
                                //this will disable the amebo but don't bother tracking it anymore, because alg doesn't need to care about it
                                //just track whether user has streaming on in any standard memory adjustments
                                IMemoryAdjustment amebo = mem.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled];
                                if (amebo == null || amebo.Position == 0)
                                    reallyOnCount++;
                            }
                        }

                        if (reallyOnCount == 1)
                        {
                            hiaAutoStreamingEnabledAdjustment.SyncAutoStreamerEnabled(hiaInstrument, HIAAutoStreamingEnabledAdjustment.AudioStreamers.TVStreamer, true);
                        }
                    }

                    // The auto streaming state is rechecked after every external change in a
                    // non-auto-streaming memory, whichever branch ran.
                    hiaAutoStreamingEnabledAdjustment.CheckAutoStreamingState(true);
                }
            }
        }

        /// <summary>
        /// Exposes SetEnabled as a public method; Enable below does the same.
        /// </summary>
        public void SetEnabledToCallInternalMethod(bool enable)
        {
            SetEnabled(enable);
        }

        /// <summary>
        /// The string list is filled from the taper once, cached through m_performanceListFilled,
        /// and then indexed by position.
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

        protected override void OnParentSet()
        {
            // The taper is looked up by a literal name equal to m_name.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("AudioStreamingOverrideEnabled");
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // External changes also update the microphone adjustment and the auto streamer;
            // internal changes only write this memory's parameter.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.SingleAttributeAdjustment;
            }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)m_parentInstrument;
            MemoryTypeID mType = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double parameterValue = Value;
            // Mode 0 maps to position 1 (off), and any other value, including 1 and 2, maps to 0
            // (on).
            double streamingModeParamValue = hiaInstrument.GetParamValue(mType, ParamIdentifier.Aud_TVStreamingMode);

            int currPosition = Position;
            int newPosition = -1;
            if (streamingModeParamValue == 0)
                newPosition = 1;
            else
                newPosition = 0;

            // The position moves without writing parameters back, and only when it differs, so no
            // needless event is raised.
            if (currPosition != newPosition)
                SetPositionInternallyWithoutParameterChanges(newPosition);

            // Passing newPosition for all three event positions marks this as a resync, so
            // dependent adjustments only get Enabled changes.
            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
        }

       /// <summary>
       /// On Audiology optional write this gets hit
       /// </summary>
       /// <param name="e"></param>
        private void ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.NewPosition == 1)
            {
                // Only the microphone adjustment's Enabled state changes here and its position is
                // kept; the memory must have one, since the cast result is used directly.
                if (!CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(m_parentInstrument))
                    ((HIAAdjustmentBase)ParentMemory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory]).SetEnabledInternal(false);
            }
            else
            {
                // The NeckLoop check here uses the fitting-data environment, while
                // ChangeThingsThatAffectOtherAdjustments uses ParentMemory.MemoryEnvironment.
                MemoryEnvironment memEnv = ((IFittingMdaV1)m_parentInstrument.FittingMDA).GetMemoryEnvironment(ParentMemory.MemoryIndex);

                if (memEnv != MemoryEnvironment.NeckLoop && !CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(m_parentInstrument))
                    ((HIAAdjustmentBase)ParentMemory.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory]).SetEnabledInternal(true);
            }

            //recalc the auto streaming state in case user has amebo off on all mems but not and all off triggered
            HIAAutoStreamingEnabledAdjustment hiaAutoStreamingEnabledAdjustment = m_parentInstrument.Adjustments[AdjustmentNames.AutoStreamingEnabled] as HIAAutoStreamingEnabledAdjustment;
            if (hiaAutoStreamingEnabledAdjustment != null)
            {
                // The auto streaming state is rechecked on every sync, passing false where the
                // external path passes true.
                hiaAutoStreamingEnabledAdjustment.CheckAutoStreamingState(false);
            }
        }

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                // A new array listing Cros and BiCros is built on each read.
                return new CrosBiCrosDeviceType[]
                {
                    CrosBiCrosDeviceType.Cros,
                    CrosBiCrosDeviceType.BiCros
                };
            }
        }
    }
}
