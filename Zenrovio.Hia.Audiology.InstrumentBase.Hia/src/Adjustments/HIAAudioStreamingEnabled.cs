/*
 * Keeps one instrument-wide on/off adjustment for TV audio streaming in step with the firmware
 * parameters and with the other streaming adjustments. An external change runs
 * OnSetPositionExternally, which writes the global enable flag and a streaming mode for every
 * memory. It then resyncs the AudioStreamingMode and per-memory AudioStreamingOverrideEnabled
 * adjustments from those parameters and updates the override, remote control, TV streamer and
 * indicator state. An internal change only writes the parameters. OnSyncPositionWithParameters
 * goes the other way: it derives the position from the stored parameters and then only flips the
 * Enabled state of dependent adjustments, leaving their positions and parameters alone.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// In the write paths position 0 means streaming off and any other position means on; the sync
    /// path maps the values 0.0 and 1.0 through the taper to find those positions.
    /// </summary>
    public class HIAAudioStreamingEnabled : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Every read and write of the global flag and of the per-memory mode in this class goes
        /// through these two virtual properties, so a subclass can move the whole logic onto other
        /// firmware parameters.
        /// </summary>
        protected virtual ParamIdentifier StreamingEnabledParameter { get { return ParamIdentifier.Aud_StreamingEnabled; } }
        protected virtual ParamIdentifier StreamingModeParameter { get { return ParamIdentifier.Aud_TVStreamingMode; } }

        public HIAAudioStreamingEnabled()
        {
            m_name = "AudioStreamingEnabled";
            m_undoTextType = UndoTextType.ParameterTextBased;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.TOOLTIP_AudioStreamingEnabled_Base);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyFeatureStreaming);
        }

        protected override void OnParentSet()
        {
            // The taper is resolved by this adjustment's name only once a parent instrument
            // exists, because the lookup lives on the HIAInstrument.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // An internal change writes only this adjustment's own parameters and resyncs the mode
            // and override adjustments; the override, remote control and auto streamer updates are
            // left out.
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // An external change also pushes the new state to the override, remote control,
            // streaming mode and auto streamer adjustments, and does so after the parameters have
            // been written.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            double parameterValue = Value;
            double newValue = -1.0;

            // The global enable flag is read from the VoandGen memory type, the same place
            // ChangeThingsThatAffectMyself writes it.
            double streamingEnabledParamValue = hiaInstrument.GetParamValue(MemoryTypeID.VoandGen, StreamingEnabledParameter, 0);

            double streamingModeParamValue = 0;
            bool isAMemoryEnabled = false;
            //read the streaming mode parameter from each memory
            foreach (IMemory mem in hiaInstrument.GetAllMemories())
            {
                // A memory counts as streaming when its mode is 1 or 2, the two values written
                // when enabling; the loop stops at the first match. Example: modes 0, 2, 0 set
                // isAMemoryEnabled at the second memory and the loop ends.
                MemoryTypeID memTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                streamingModeParamValue = hiaInstrument.GetParamValue(memTypeID, StreamingModeParameter);
                if (streamingModeParamValue == 1 || streamingModeParamValue == 2)
                {
                    isAMemoryEnabled = true;
                    break;
                }
            }

            int currPosition = Position;
            // Either source is enough: a global flag of 1.0 or any active memory gives 1.0, so the
            // adjustment reads as on even when the global flag is 0.
            if (streamingEnabledParamValue == 1.0 || isAMemoryEnabled)
                newValue = 1.0;
            else
                newValue = 0.0;

            // The position comes from the taper rather than from the value itself, so the mapping
            // of 0.0 and 1.0 to positions is defined by the taper.
            int newPosition = Taper.FindNearestPositionForValue(newValue);

            // Moving without parameter changes avoids writing back the values just read; skipping
            // when the position is unchanged avoids a needless position event.
            if (currPosition != newPosition)
                SetPositionInternallyWithoutParameterChanges(newPosition);

            CalculateAndSetPerformanceString(newPosition);
            // Old, requested and new positions are all newPosition because this is a resync, not a
            // change; only the Enabled states of dependent adjustments are updated.
            ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(new AdjustmentPositionChangeAttemptedEventArgs(newPosition, newPosition, newPosition));
        }

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.SingleAttributeAdjustment;
            }
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            // Turning off clears the global flag and writes mode 0 to every memory, which is what
            // the sync path reads as off.
            if (e.NewPosition == 0)
            {
                hiaInstrument.SetParamValue(MemoryTypeID.VoandGen, StreamingEnabledParameter, 0.0);
                foreach (IMemory mem in hiaInstrument.GetAllMemories())
                {
                    MemoryTypeID memTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                    hiaInstrument.SetParamValue(memTypeID, StreamingModeParameter, 0.0);
                }
            }
            else // streaming should be turned on
            {
                hiaInstrument.SetParamValue(MemoryTypeID.VoandGen, StreamingEnabledParameter, 1.0);

                foreach (IMemory mem in hiaInstrument.GetAllMemories())
                {
                    // First throws InvalidOperationException when the memory's environment list
                    // has no entry for its current environment, so every memory must have one.
                    EnvironmentItem currentEnv = mem.GetEnvironmentList().First(o => o.MemoryEnvironment == mem.MemoryEnvironment);

                    // Telephone, telephone-position and music environment types, plus the
                    // phone-switch and streaming-reception memories, get mode 0 even while
                    // streaming is being turned on.
                    MemoryTypeID memTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                    //telephone and music are disabled and phone2 (should this be disabled?) and streaming reception (will I ever physically enable this memory?)
                    if (currentEnv.MemoryEnvironmentType == MemoryEnvironmentType.Telephone
                        || currentEnv.MemoryEnvironmentType == MemoryEnvironmentType.TelephonePosition
                        || currentEnv.MemoryEnvironmentType == MemoryEnvironmentType.Music
                        || mem.MemoryEnvironment == MemoryEnvironment.LeftRightPhoneEnableSwitch
                        || mem.MemoryEnvironment == MemoryEnvironment.StreamingReception)
                        hiaInstrument.SetParamValue(memTypeID, StreamingModeParameter, 0.0);
                    else //all others are turned on, if allowed
                    {
                        // A memory with no microphone adjustment of this type gets no mode written
                        // and keeps whatever value it had.
                        HIAAudioStreamingMicrophoneEnabledPerMemory micPerMem = mem.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory] as HIAAudioStreamingMicrophoneEnabledPerMemory;
                        if (micPerMem != null)
                        {
                            // A disabled microphone adjustment contributes its default position
                            // instead of its current one. Example: enabled at position 4 writes
                            // mode 1; enabled at 2, or disabled with a default other than 4,
                            // writes mode 2.
                            int localPosition = micPerMem.Enabled ? micPerMem.Position : micPerMem.GetDefaultPosition();

                            hiaInstrument.SetParamValue(memTypeID, StreamingModeParameter, localPosition == 4 ? 1 : 2); // turn on mic streaming if user enabled
                        }

                    }
                }
            }

            // The performance string is indexed by the new position, so that position must be a
            // valid index into the taper's string list.
            CalculateAndSetPerformanceString(e.NewPosition);

            // the audio streaming mode adjustment is based-off of the audio streaming enable and AMEBO adjustments.
            if (hiaInstrument.Adjustments[AdjustmentNames.AudioStreamingMode] != null)
            {
                ((HIAAdjustmentBase)hiaInstrument.Adjustments[AdjustmentNames.AudioStreamingMode]).SyncPositionWithParameters(true);
            }

            // to turn off (set to 0) AMEBO adjust for each memory
            foreach (IMemory memory in hiaInstrument.GetAllMemories())
            {
                // With the default mode parameter, each override adjustment derives its position
                // from its memory's Aud_TVStreamingMode, so this resync must follow the writes
                // above; memories that received mode 0 end up at position 1 (off).
                if (memory.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled] != null)
                {
                    ((HIAAdjustmentBase)memory.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled]).SyncPositionWithParameters(true);
                }
            }
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The override helper runs on every external change, before the on/off branch and
            // whatever the new position.
            CommonAdjustmentFunctions.SetAudioStreamingOverride(ParentInstrument, new HIAAudioStreamingAdjustmentsEventArgs(AdjustmentAffectingTVSMode.ChangeDoesntAffectATVS, e.NewPosition));

            // Only position 1 counts as enabled here; any other value takes the disabled branch.
            if (e.NewPosition == 1) //streaming enabled
            {
                // Enabling assigns the remote control's special feature to start/stop streaming;
                // the disabled branch leaves that feature as it is.
                CommonAdjustmentFunctions.SetRemoteControlSpecialFeatureToStartStopStreaming(ParentInstrument);

                if (ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode] != null)
                {
                    ((HIAAdjustmentBase)ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode]).SetEnabledInternal(true);
                }

                //turn on auto streamer
                SyncAutoStreamerEnabled((HIAInstrument)ParentInstrument, true);
            }
            else //streaming disabled
            {
                //disable whereever its enabled
                if (ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode] != null)
                {
                    ((HIAAdjustmentBase)ParentInstrument.Adjustments[AdjustmentNames.AudioStreamingMode]).SetEnabledInternal(false);
                }

                //turn off auto streamer
                SyncAutoStreamerEnabled((HIAInstrument)ParentInstrument, false);
            }

            //recalculate indicators
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
        }

        /// <summary>
        /// this method is only invoked on Audiology write
        /// </summary>
        /// <param name="e"></param>
        private void ChangeThingsThatAffectOtherAdjustments_EnabledPropertyOnly(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The as cast gives null when the adjustment is absent or of another type, and every
            // use below checks for that.
            HIAAdjustmentBase hiaAudioStreamingAdjustment = ((HIAInstrument)ParentInstrument).Adjustments[AdjustmentNames.AudioStreamingMode] as HIAAdjustmentBase;

            // Position 0 disables; every other position takes the enable branch.
            if (e.NewPosition == 0) //streaming disabled
            {
                //disable whereever its enabled
                if (hiaAudioStreamingAdjustment != null)
                {
                    hiaAudioStreamingAdjustment.SetEnabledInternal(false);
                }

                // With streaming off, every memory's override adjustment is disabled, whatever its
                // environment.
                foreach (IMemory mem in ParentInstrument.GetAllMemories())
                {
                    //set to not applicable
                    HIAAdjustmentBase amebo = (HIAAdjustmentBase)mem.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled];
                    if (amebo != null)
                    {
                        amebo.SetEnabledInternal(false);
                    }

                    //set not applicable for telephone amigos
                    if (!CommonAdjustmentFunctions.IsAMicrophoneStreamerEnabled(ParentInstrument))
                    {
                        // Microphone adjustments are disabled only when no microphone streamer is
                        // enabled on the instrument; the check is repeated for each memory.
                        HIAAdjustmentBase amicrophones = (HIAAdjustmentBase)mem.Adjustments[AdjustmentNames.AudioStreamingMicrophoneEnabledPerMemory];
                        if (amicrophones != null)
                        {
                            amicrophones.SetEnabledInternal(false);
                        }
                    }
                }
            }
            else //streaming enabled
            {
                if (hiaAudioStreamingAdjustment != null)
                {
                    hiaAudioStreamingAdjustment.SetEnabledInternal(true);
                }

                // Enabling leaves microphone adjustments untouched and only decides, per memory,
                // whether the override adjustment is enabled.
                foreach (IMemory mem in ParentInstrument.GetAllMemories())
                {
                    // telephone and music memory are disabled
                    MemoryEnvironment memEnv = ((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(mem.MemoryIndex);
                    // The environment comes from the fitting data for the memory index, not from
                    // the memory object; each telephone, music, phone-switch and
                    // streaming-reception variant listed keeps the override disabled.
                    bool enable = false;
                    switch (memEnv)
                    {
                        case MemoryEnvironment.Telephone:
                        case MemoryEnvironment.Telephone1:
                        case MemoryEnvironment.StreamingReception:
                        case MemoryEnvironment.TelephonePosition1:
                        case MemoryEnvironment.TelephonePosition2:
                        case MemoryEnvironment.TelephonePosition3:
                        case MemoryEnvironment.TelephonePosition4:
                        case MemoryEnvironment.TelephonePosition5:
                        case MemoryEnvironment.LeftRightPhoneEnableSwitch:
                        case MemoryEnvironment.Music:
                        case MemoryEnvironment.Music1:
                        case MemoryEnvironment.Music2:
                        case MemoryEnvironment.Music3:
                        case MemoryEnvironment.TelephoneHA:
                        case MemoryEnvironment.TelephoneHA1:
                        case MemoryEnvironment.TelephoneHA2:
                        case MemoryEnvironment.TelephoneFM:
                        case MemoryEnvironment.TelephoneFM1:
                        case MemoryEnvironment.TelephoneFM2:
                        case MemoryEnvironment.TelephoneT:
                        case MemoryEnvironment.TelephoneT1:
                            enable = false;
                            break;
                        default:
                            enable = true;
                            break;
                    }

                    //if enabled
                    HIAAdjustmentBase amebo = (HIAAdjustmentBase)mem.Adjustments[AdjustmentNames.AudioStreamingOverrideEnabled];
                    // Auto streaming memories always get the override disabled, whatever their
                    // environment.
                    if (amebo != null)
                    {
                        // if auto streaming memory disable AMEBO adjust, else set apprioprately
                        if (mem.IsAutoStreamingMemory)
                        {
                            amebo.SetEnabledInternal(false);
                        }
                        else
                            amebo.SetEnabledInternal(enable);

                    }
                }
            }
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The string list is built from the taper on first use and cached through
            // m_performanceListFilled, so later calls only index it.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        private static void SyncAutoStreamerEnabled(HIAInstrument hiaInstrument, bool turnOn)
        {
            // Does nothing when the instrument has no auto streaming adjustment; otherwise only
            // the TV streamer is switched.
            HIAAutoStreamingEnabledAdjustment hiaAutoStreamingEnabledAdjustment = hiaInstrument.Adjustments[AdjustmentNames.AutoStreamingEnabled] as HIAAutoStreamingEnabledAdjustment;
            if (hiaAutoStreamingEnabledAdjustment != null)
            {
                hiaAutoStreamingEnabledAdjustment.SyncAutoStreamerEnabled(hiaInstrument, HIAAutoStreamingEnabledAdjustment.AudioStreamers.TVStreamer, turnOn);
            }
        }

    }
}
