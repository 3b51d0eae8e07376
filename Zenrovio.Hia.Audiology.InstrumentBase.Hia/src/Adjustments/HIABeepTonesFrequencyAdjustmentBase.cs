using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;

using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Indicator-sound adjustment whose taper holds beep frequencies first and, after UpdateTaper,
    /// voice phrase indexes; m_positionsForVoice runs parallel to the taper and marks which
    /// positions are voice prompts.
    /// </summary>
    public class HIABeepTonesFrequencyAdjustmentBase : HIAInstrumentAdjustmentBase, IPresentationAdjustment
    {
        #region Member Variables

        // Voice versus frequency variables
        protected int m_defaultFrequencyPosition;
        /// <summary>
        /// Per-channel writes loop from 0 through this index inclusive, so a value of 0 still
        /// writes channel 0 once.
        /// </summary>
        protected int m_maxChannelIndexToUse;
        protected double m_uniqueEnable;
        /// <summary>
        /// Must stay the same length as the taper; ChangeThingsThatAffectMyself and
        /// CalculateAndSetPerformanceString index it by position without a bounds check.
        /// </summary>
        protected List<bool> m_positionsForVoice;
        protected ParamIdentifier m_speechIndexParameter;
        protected ParamIdentifier m_speechIndexParameter2;
        protected ParamIdentifierAcoustic m_speechLevelParameter;
        protected ParamIdentifierAcoustic m_speechLevelParameter2;
        /// <summary>
        /// Indexed by processing channel when a mute position is chosen, so it needs at least
        /// m_maxChannelIndexToUse + 1 entries.
        /// </summary>
        protected List<VoiceSetPhrase> m_voiceSetPhraseData;
        protected int m_voicePhraseType = 0;

        protected bool Roxo1SupportsShutDownFrequency = false;

        protected Engineering.Firmware.Memory.MemoryTypeID m_memoryTypeID;
        /// <summary>
        /// Alert adjustment position remembered when leaving voice for tone, restored when voice is
        /// picked again.
        /// </summary>
        protected int m_savedSpeechCue;
        protected ParamIdentifierAcoustic m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.None;
        protected ParamIdentifierAcoustic m_acousticLevelFirmwareParameter2 = ParamIdentifierAcoustic.None;
        protected bool m_adjustmentSupportsFrequencies = true;
        protected ParamIdentifier m_asToneParameter = ParamIdentifier.None;
        protected ParamIdentifier m_asToneParameter2 = ParamIdentifier.None;
        protected ParamIdentifier m_frequencyFirmwareParameter = ParamIdentifier.None;
        protected ParamIdentifier m_frequencyFirmwareParameter2 = ParamIdentifier.None;
        protected string m_indicatorLevelAdjustmentName = "";
        protected string m_indicatorAlertAdjustmentName = string.Empty;
        protected ParamIdentifier m_chanIndexFirmwareParameter = ParamIdentifier.None;
        protected ParamIdentifier m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.None;
        protected ParamIdentifier m_sineGeneratorEnableFirmwareParameter = ParamIdentifier.None;
        protected ParamIdentifier m_uniqueToneEnableFirmwareParameter = ParamIdentifier.None;
        protected string m_indicatorLevelAdjustmentName2 = "";
        protected double m_sineGenEnable = 1.0;
        /// <summary>
        /// not_supported means no mirror block; MemoryBlocksToWrite then yields only the primary
        /// block.
        /// </summary>
        protected Engineering.Firmware.Memory.MemoryTypeID m_mirrorMemoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.not_supported;

        #endregion Member Variables

        #region Constructor(s)
        public HIABeepTonesFrequencyAdjustmentBase()
            : base()
        {
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Undo_TaperPositionChange);
            m_undoTextType = UndoTextType.Toning;
            m_memoryTypeID = Engineering.Firmware.Memory.MemoryTypeID.Processing1;
        }

        #endregion Constructor(s)

        #region Properties
        
        /// <summary>
        /// returns a list of memoryTypeIDs
        /// </summary>
        /// <remarks>Added to support mirror memory.</remarks>
        protected IEnumerable<Engineering.Firmware.Memory.MemoryTypeID> MemoryBlocksToWrite
        {
            // The primary block always comes first, so any loop over these blocks writes it before
            // the mirror.
            get
            {
                yield return m_memoryTypeID;

                if (m_mirrorMemoryTypeID != Engineering.Firmware.Memory.MemoryTypeID.not_supported)
                {
                    yield return m_mirrorMemoryTypeID;
                }
            }
        }

        /// <summary>
        /// The voice phrase type (speech, signOnPhrase, or signOffPhrase) that will be used
        /// </summary>
        public int VoicePhraseType
        {
            get
            {
                return m_voicePhraseType;
            }
        }

        public HIABeepTonesAlertAdjustmentBase AlertAdjustment
        {
            get
            {
                // Null when the named adjustment is missing or not an alert adjustment; callers
                // must check.
                return m_parentInstrument.Adjustments[m_indicatorAlertAdjustmentName] as HIABeepTonesAlertAdjustmentBase;
            }
        }

        /// <summary>
        /// Gets the adjustment type
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Toneing; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Brings the position back in line with firmware values. Trusted syncs move the position
        /// without writing parameters; untrusted ones may write them back unless a speech cue
        /// change is pending.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            double currentAdjustmentValue = this.Value;
            // figure out where we should really be
            double adjustmentValue;
            int position = this.GetPositionBasedOnParameters(out adjustmentValue);

            bool setByRocker = false;
            bool needsSpeechChange = false;
            IAdjustment selectedVoice = m_parentInstrument.Adjustments["VoiceLanguage"];
            // Only when the device is in voice mode (as-tone parameter is 0) and a voice language
            // adjustment exists, the selected voice may decide that the speech cue needs special
            // handling.
            if (hiaInstrument.GetParamDefinition(m_memoryTypeID, m_asToneParameter) != null
                && hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter) == 0 && selectedVoice != null)
            {
                double identifier = selectedVoice.Taper[selectedVoice.Position];
                // These voice identifiers are the only ones that trigger the speech cue check
                // below; others leave needsSpeechChange false.
                if (identifier == 15 || identifier == 16 || identifier == 63 || identifier == 64)
                {
                    needsSpeechChange = true;
                    int speechIndex = (int)hiaInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    double speechCueTechContext = hiaInstrument.GetParamValue(Engineering.Firmware.Memory.MemoryTypeID.Speech, ParamIdentifier.Speech_Cue_Tech_Context, speechIndex);
                    // A context of 0 keeps needsSpeechChange true, so the untrusted path below
                    // moves the position without rewriting parameters.
                    if (speechCueTechContext != 0)
                    {
                        // 599 = last previous position; 592 = need brief vc; 441 first time done
                        if (speechCueTechContext == 599 || speechCueTechContext == 592 || speechCueTechContext == 441)
                        {
                            setByRocker = true;  // Place holders for IDs not needing changes (e.g. 595 = Hearing Check; 400 = Volume)
                            needsSpeechChange = false;
                        }
                    }
                }

            }

            // ForceSyncPosition lets a subclass re-apply the position even when it has not
            // changed.
            if (this.ForceSyncPosition() || position != base.Position)
            {
                bool originalIndicatorsEventState;
                if (trusted)
                {
                    // Position change events are suppressed while syncing and the previous state
                    // is restored afterwards, so nested syncs do not re-enable events too early.
                    originalIndicatorsEventState = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    SetPositionInternallyWithoutParameterChanges(position);
                    CalculateAndSetPerformanceString(position);
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = originalIndicatorsEventState;
                }
                else
                {
                    originalIndicatorsEventState = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    if (needsSpeechChange)
                    {
                        SetPositionInternallyWithoutParameterChanges(position);
                        CalculateAndSetPerformanceString(position);
                    }
                    else
                    {
                        // Full internal set: this writes the tone or speech parameters for the new
                        // position through OnSetPositionInternally.
                        base.SetPositionInternally(position);
                    }
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = originalIndicatorsEventState;
                }
            }
            else
            {
                // Same position but a different firmware value: the parameters are rewritten to
                // match the position. newValue starts at double.MinValue, so a path that reads no
                // value still counts as different here.
                if (!trusted && currentAdjustmentValue != adjustmentValue) //Toning_Level equals AdjustmentValue
                {
                    // It was the exact same position, but the parameter values may have changed, make sure we are in sync
                    bool suppressedBefore = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    if (!setByRocker)
                    {
                        // Skipped when the rocker set the speech cue, so the device's cue is not
                        // overwritten by the taper value.
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(base.Position, position, position));
                    }
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = suppressedBefore;
                }
            }
        }
        
        /// <summary>
        /// a helper function used in method OnSyncPositionWithParameters() 
        /// </summary>
        /// <param name="newValue">is used to determine the case</param>
        /// <returns>the position based on the parameters based on the different cases</returns>
        private int GetPositionBasedOnParameters(out double newValue)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.ParentInstrument;
            int pos = 0;
            newValue = double.MinValue;
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoiceSignOnOffToneUXSettingsPosition))
            {
                // voice
                int asTone = (int)hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter);
                // An as-tone value of 0 means the indicator is in voice mode, so the speech index
                // picks the position.
                if (asTone == 0)
                {
                    // if m_positionsForVoice is null or have no position for voice prompts then just go to the default position
                    if (m_positionsForVoice == null || m_positionsForVoice.TrueForAll(p => !p))
                        return m_defaultFrequencyPosition;

                    newValue = hiaInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    pos = Taper.FindNearestPositionForValue(newValue);
                }
                else
                {
                    int currChannelIdx = (int)hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.Tone_Specification_Index);

                    // A tone specification index above 1 is treated as position 0 with no
                    // frequency read.
                    if (currChannelIdx > 1)
                    {
                        pos = 0;
                    }
                    else
                    {
                        int toneChannelIndex = (int)hiaInstrument.GetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter);
                        // The frequency is read from the DSP program config block at the channel
                        // given by the tone specification index parameter.
                        newValue = hiaInstrument.GetParamValue(Engineering.Firmware.Memory.MemoryTypeID.DspProgramConfig, m_frequencyFirmwareParameter, toneChannelIndex);
                        pos = Taper.FindNearestPositionForValue(newValue);
                    }
                }
            }
            else if (m_adjustmentSupportsFrequencies)
            {
                // Without an acoustic level parameter the current Value is reused, so the position
                // is found from the adjustment's own value.
                if (m_acousticLevelFirmwareParameter != ParamIdentifierAcoustic.None)
                {
                    newValue = hiaInstrument.GetParamValue(m_memoryTypeID, m_frequencyFirmwareParameter);
                }
                else
                {
                    newValue = Value;
                }

                pos = Taper.FindNearestPositionForValue(newValue);
            }
            else if (hiaInstrument.GetParamDefinition(m_memoryTypeID, m_asToneParameter) != null)
            {
                double asTone = hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter);

                if (asTone == 0)
                {
                    newValue = hiaInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    pos = Taper.FindNearestPositionForValue(newValue);
                }
                else
                {
                    // Tone mode on an adjustment without frequencies always maps to position 0.
                    pos = 0;
                }
            }
            return pos;
        }

        protected virtual bool ForceSyncPosition()
        {
            return false;
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Handle setting position and affecting parameters that are part of THIS adjustment (internally set)
            ChangeThingsThatAffectMyself(e, true);
        }

        /// <summary>
        /// External changes also run level and alert rules on other adjustments. Internal changes
        /// update only this adjustment.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Handle setting position and affecting parameters that are part of THIS adjustment (externally set)
            ChangeThingsThatAffectMyself(e, false);

            // Handle setting position and affecting parameters that are part of OTHER adjustments
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected virtual void ChangeThingsThatAffectMyself(Zenrovio.Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            if (m_acousticLevelFirmwareParameter != ParamIdentifierAcoustic.None)
            {
                if (m_positionsForVoice != null)
                {
                    // Only user-driven changes reset the tone taper enabled states; internal syncs
                    // leave them as they are.
                    if (!internalChange)
                    {
                        // Make sure the the rest of the tone positions are not disabled erroneously.
                        this.ParentInstrument.IndicatorMgr.ResetToneTaperEnabledState();
                    }

                    foreach (var memoryBlock in MemoryBlocksToWrite)
                    {
                        for (int i = 0; i <= m_maxChannelIndexToUse; i++)
                        {
                            // A nonzero taper value at a non-voice position is a tone frequency. A
                            // value of 0 at a non-voice position is mute, handled in the next
                            // branch.
                            if (!m_positionsForVoice[e.NewPosition] && Taper[e.NewPosition] != 0)
                            {
                                this.SetLevelAndFrequencyForTone(e, hiaInstrument);

                                // Level rules run only when coming from voice, from mute, or from
                                // a position beyond either list, because the previous level may
                                // not suit tones. Old positions past the end are checked first so
                                // the indexers cannot throw.
                                if ((m_positionsForVoice.Count <= e.OldPosition || Taper.Count <= e.OldPosition ||
                                            m_positionsForVoice[e.OldPosition] || Taper[e.OldPosition] == 0) // Was Voice or Mute
                                        && m_indicatorLevelAdjustmentName != "" && !internalChange)
                                {
                                    CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(ParentInstrument as HIAInstrument, m_indicatorLevelAdjustmentName, ParentInstrument.Side, ((IFittingMdaV1)ParentInstrument.FittingMDA).PediatricGroup);
                                }
                            }
                            else if (!m_positionsForVoice[e.NewPosition]) //Voice to mute
                            {
                                if (hiaInstrument.GetParamDefinition(memoryBlock, m_asToneParameter) != null)
                                {
                                    hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter, i, 1);

                                    if (m_sineGeneratorEnableFirmwareParameter != ParamIdentifier.None)
                                    {
                                        hiaInstrument.SetParamValue(memoryBlock, m_sineGeneratorEnableFirmwareParameter, i, m_sineGenEnable);
                                    }
                                    if (m_uniqueToneEnableFirmwareParameter != ParamIdentifier.None)
                                    {
                                        hiaInstrument.SetParamValue(memoryBlock, m_uniqueToneEnableFirmwareParameter, i, m_uniqueEnable);
                                    }
                                }
                                if (m_asToneParameter2 != ParamIdentifier.None && hiaInstrument.GetParamDefinition(memoryBlock, m_asToneParameter2) != null)
                                {
                                    hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter2, i, 1);
                                }
                                // Level rules run again only for the move from position 1 to
                                // position 0.
                                if (e.OldPosition == 1 && e.NewPosition == 0 && m_indicatorLevelAdjustmentName != "" && !internalChange)
                                {
                                    CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(ParentInstrument as HIAInstrument, m_indicatorLevelAdjustmentName, ParentInstrument.Side,
                                        ((IFittingMdaV1)ParentInstrument.FittingMDA).PediatricGroup);
                                }
                            }
                            else
                            {
                                // should be a voice phrase
                                // handle the case of signOnOff to voice or back
                                // Set tone to 0
                                hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter, i, 0);

                                //Sine
                                if (m_sineGeneratorEnableFirmwareParameter != ParamIdentifier.None)
                                {
                                    hiaInstrument.SetParamValue(memoryBlock, m_sineGeneratorEnableFirmwareParameter, i, 1);
                                }

                                //Unique tone
                                if (m_uniqueToneEnableFirmwareParameter != ParamIdentifier.None)
                                {
                                    hiaInstrument.SetParamValue(memoryBlock, m_uniqueToneEnableFirmwareParameter, i, 0);
                                }

                                if (m_asToneParameter2 != ParamIdentifier.None)
                                {
                                    hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter2, i, 0);
                                }


                                // Set the speech phrase parameters.
                                if (this.Taper[e.NewPosition] == -32767) // Mute (-32767)
                                {
                                    // set to the voice set phrase index for this processing channel
                                    hiaInstrument.SetParamValue(memoryBlock, m_speechIndexParameter, i, m_voiceSetPhraseData[i].Index);
                                }
                                else
                                {
                                    // Set the speech phrase parameters.
                                    hiaInstrument.SetParamValue(memoryBlock, m_speechIndexParameter, i, this.Taper[e.NewPosition]);
                                }

                                // Set the other speech parameter value if we're using signOnOff. 
                                if (m_speechIndexParameter2 != default(ParamIdentifier))
                                {
                                    if (this.Taper[e.NewPosition] == -32767) // Mute (-32767)
                                    {
                                        // set to the voice set phrase index for this processing channel
                                        hiaInstrument.SetParamValue(memoryBlock, m_speechIndexParameter2, i, m_voiceSetPhraseData[i].Index);
                                    }
                                    else
                                    {
                                        // Set the speech phrase parameter
                                        hiaInstrument.SetParamValue(memoryBlock, m_speechIndexParameter2, i, this.Taper[e.NewPosition]);
                                    }
                                }

                                // Set the level, too, if we have one.
                                double maxSpeechLevelForProduct = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType);
                                if (this.m_indicatorLevelAdjustmentName != "")
                                {
                                    var level = ((IAdjustment)m_parentInstrument.Adjustments[m_indicatorLevelAdjustmentName]).Value;
                                    // Example: a level of 95 dB with a product maximum of 90 dB
                                    // writes 90 dB.
                                    level = ((level < maxSpeechLevelForProduct) ? level : maxSpeechLevelForProduct);
                                    hiaInstrument.SetParamValue(memoryBlock, m_speechLevelParameter, i, level);
                                }
                                if (this.m_indicatorLevelAdjustmentName2 != "")
                                {
                                    var level = ((IAdjustment)m_parentInstrument.Adjustments[m_indicatorLevelAdjustmentName2]).Value;
                                    level = ((level < maxSpeechLevelForProduct) ? level : maxSpeechLevelForProduct);
                                    hiaInstrument.SetParamValue(memoryBlock, m_speechLevelParameter2, i, level);
                                }
                            }
                        }
                    }
                }
                else
                {
                    SetLevelAndFrequencyForTone(e, hiaInstrument);
                }
            }

            // Make sure additional values are set based on e.NewPosition... if any.
            this.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // The shown text is refreshed for every path, including when no parameters were
            // written.
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected virtual void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// helper function to ChangeThingsThatAffectMyself(), set the frequency according to the taper
        /// </summary>
        /// <param name="e">the position change holding the new frequency position</param>
        /// <param name="hiaInstrument">instrument the frequency reside in</param>
        protected virtual void SetLevelAndFrequencyForTone(AdjustmentPositionChangeAttemptedEventArgs e, HIAInstrument hiaInstrument)
        {
            // Get the current level before setting the frequency
            double totalAcousticLevel = hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, GroupIndex.None);
            double totalAcousticLevel2 = double.MinValue;

            // Get the current second level, if there is one
            if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
            {
                totalAcousticLevel2 = hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter2, GroupIndex.None);
            }

            // The shutdown frequency is saved first because writing the tone frequency resets it.
            // Only channel 1 is written on this path.
            if (Roxo1SupportsShutDownFrequency)
            {
                //Shutdown freq will be reset every time we set tone output freq
                double shutdownFreq = hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.Tone_ShutDown_Freq_0, GroupIndex.None);
                hiaInstrument.SetParamValue(m_memoryTypeID, this.m_frequencyFirmwareParameter, 1, this.Taper[e.NewPosition]);
                hiaInstrument.SetParamValue(m_memoryTypeID, ParamIdentifierAcoustic.Tone_ShutDown_Freq_0, 0, shutdownFreq);
            }
            else
            {
                this.SetFrequencyParameters(e.NewPosition);
            }

            // Read the levels again after the frequency change
            double newAcousticLevel = hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, GroupIndex.None);
            double newAcousticLevel2 = totalAcousticLevel2;
            if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
            {
                newAcousticLevel2 = hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter2, GroupIndex.None);
            }

            foreach (var memoryBlock in MemoryBlocksToWrite)
            {
                // Switch the indicator to tone
                for (int i = 0; i <= m_maxChannelIndexToUse; i++)
                {
                    if (hiaInstrument.GetParamDefinition(memoryBlock, m_asToneParameter) != null)
                    {
                        hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter, i, 1);
                    }
                    if (m_asToneParameter2 != ParamIdentifier.None && hiaInstrument.GetParamDefinition(memoryBlock, m_asToneParameter2) != null)
                    {
                        hiaInstrument.SetParamValue(memoryBlock, m_asToneParameter2, i, 1);
                    }
                }

                // Remember to reset the level before setting since the tone generator ASIC responds to this firmware change 
                // asynchronously and it actually turns the generators on based upon the firmware parameter value being set.
                // Whereas the frequency seems to be instantaneously set with a SetParamValue(), If the frequency output is off (0.0)
                // Then the ASIC (currently the firmware port and Simulink) has to restart and get the new value.
                if (newAcousticLevel != totalAcousticLevel || newAcousticLevel2 != totalAcousticLevel2)
                {
                    for (int i = 0; i <= m_maxChannelIndexToUse; i++)
                    {
                        hiaInstrument.SetParamValue(memoryBlock, m_acousticLevelFirmwareParameter, i, totalAcousticLevel);

                        if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
                        {
                            hiaInstrument.SetParamValue(memoryBlock, m_acousticLevelFirmwareParameter2, i, totalAcousticLevel2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// helper function to ChangeThingsThatAffectMyself(), allow the inherited class to overhide
        /// </summary>
        protected virtual void SetFrequencyParameters(int newPosition)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            for (int i = 0; i <= m_maxChannelIndexToUse; i++)
            {
                hiaInstrument.SetParamValue(m_memoryTypeID, m_frequencyFirmwareParameter, i, this.Taper[newPosition]);
                if (m_sineGeneratorEnableFirmwareParameter != ParamIdentifier.None)
                {
                    hiaInstrument.SetParamValue(m_memoryTypeID, m_sineGeneratorEnableFirmwareParameter, i, m_sineGenEnable);
                }
                if (m_uniqueToneEnableFirmwareParameter != ParamIdentifier.None)
                {
                    hiaInstrument.SetParamValue(m_memoryTypeID, m_uniqueToneEnableFirmwareParameter, i, m_uniqueEnable);
                }
                if (m_chanIndexFirmwareParameter != ParamIdentifier.None)
                {
                    // The DSP channel is derived from the frequency, truncated to an int.
                    int chanToUse = hiaInstrument.GetDSPChannelFromFrequency((int)this.Taper[newPosition]);
                    hiaInstrument.SetParamValue(m_memoryTypeID, m_chanIndexFirmwareParameter, i, chanToUse);
                }

                // For these beep tone index parameters the unique tone enable is forced to 1,
                // overriding m_uniqueEnable written above.
                if (m_chanIndexFirmwareParameter == ParamIdentifier.IPBeepToneIndex || m_chanIndexFirmwareParameter == ParamIdentifier.CIC1BeepToneIndex)
                {
                    // Interpreted platforms might not have the UniqueToneEnableFirmwareParameter but need to enable all channels.
                    if (m_uniqueToneEnableFirmwareParameter != ParamIdentifier.None)
                    {
                        hiaInstrument.SetParamValue(m_memoryTypeID, m_uniqueToneEnableFirmwareParameter, i, 1);
                    }
                }
            }
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // this should only occur when we need to change based upon a voice position or non-voice tone positions (vice versa)
            // or based upon the second adjustment on the taper changing presence or absence

            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            IFittingMdaV1 fittingMda = (IFittingMdaV1)ParentInstrument.FittingMDA;

            if (ParentInstrument.IndicatorMgr != null)
            {
                // reset the enable state of the current adjustment when moving through position changes
                this.ParentInstrument.IndicatorMgr.ResetIndividualToneTaperEnabledState(this);
            }

            // Indexes both positions with no bounds check; the voice flag list must cover the old
            // and new positions.
            if ((m_positionsForVoice != null && (m_positionsForVoice[e.NewPosition] != m_positionsForVoice[e.OldPosition])) // from voice to tone or vice versa
                    || (this.GetPresentationType(e.OldPosition).IsTone() != this.GetPresentationType(e.NewPosition).IsTone())) // on and off are considered a "tone"
            {
                HIAInstrument instrument = ParentInstrument as HIAInstrument;

                // Note: this rule is intentionally overlapping in some cases (it was derived from old audiogram rules)
                if (m_indicatorLevelAdjustmentName != "")
                {
                    CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(instrument, m_indicatorLevelAdjustmentName, ParentInstrument.Side, fittingMda.PediatricGroup);
                }

                if (m_indicatorLevelAdjustmentName2 != "")
                {
                    CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(instrument, m_indicatorLevelAdjustmentName2, ParentInstrument.Side, fittingMda.PediatricGroup);
                }
            }

            // The alert position and enabled state follow whether the indicator is in voice mode,
            // and the level is set to the average only when switching between voice and non-voice.
            if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Toning_HasAlertAdjustment))
            {
                // Sync alert adjustment enabled and position
                IndicatorPresentationType oldPosisionPresentationType = this.GetPresentationType(e.OldPosition);
                IndicatorPresentationType newPosisionPresentationType = this.GetPresentationType(e.NewPosition);
                this.SyncAlertAdjustmentAfterPositionChange(oldPosisionPresentationType.IsVoice(), newPosisionPresentationType.IsVoice());

                //We need to keep track of what voice we were wearing the last time we were on the voice taper, to restore
                // the position when switching back. This fixes multiple instances where FS changed the speech cue without
                // reflecting the fact in the audiologist taper
                if (oldPosisionPresentationType.IsVoice() != newPosisionPresentationType.IsVoice())
                {
                    // Uses the first level adjustment name if set, otherwise the second.
                    ParentInstrument.IndicatorMgr.SetNewlyEnabledIndicatorToAverageLevel((m_indicatorLevelAdjustmentName != "") ? m_indicatorLevelAdjustmentName : m_indicatorLevelAdjustmentName2);
                }
            }
        }

        /// <summary>
        /// Leaving voice stores the alert position and sets it to 0; returning to voice restores
        /// the stored value. Tone to tone and voice to voice leave the position unchanged.
        /// </summary>
        public virtual void SyncAlertAdjustmentAfterPositionChange(bool oldPositionWasVoice, bool newPositionIsVoice, bool updateEnabledState = true)
        {
            if (m_indicatorAlertAdjustmentName != string.Empty && m_parentInstrument.Adjustments[m_indicatorAlertAdjustmentName] != null)
            {
                var alertAdjustment = (HIAAdjustmentBase)m_parentInstrument.Adjustments[m_indicatorAlertAdjustmentName];
                if (oldPositionWasVoice && !newPositionIsVoice) // leaving voice to tone (all tones)
                {
                    m_savedSpeechCue = alertAdjustment.Position;
                    alertAdjustment.Position = 0;
                }
                else if (!oldPositionWasVoice & newPositionIsVoice)  // leaving all tones to voice
                {
                    alertAdjustment.Position = m_savedSpeechCue;
                }

                if (updateEnabledState)
                {
                    // Enabled state and sometimes position depend upon each other, so sync them up
                    alertAdjustment.SetEnabledInternal(this.CurrentPresentationType.IsVoice());
                }
            }
        }

        /// <summary>
        /// Tone positions show the frequency, for example 2000 becomes "2000 Hz". Voice and mute
        /// positions show the stored phrase text, and nothing changes when that list is null.
        /// </summary>
        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            if (m_positionsForVoice != null)
            {
                if (!m_positionsForVoice[position] && this.Taper[position] != 0)
                {
                    this.SetPerformanceString(this.Taper[position] + " Hz");
                }
                else if (m_performanceStringList != null)
                {
                    this.SetPerformanceString(m_performanceStringList[position]);
                }
            }
            else
            {
                this.SetPerformanceString(this.Taper[position] + " Hz");
            }
        }

        /// <summary>
        /// Rebuilds the taper as the frequency positions from the lookup followed by one position
        /// per voice phrase. Text slot 0 is the mute synonym. m_positionsForVoice must not be null
        /// here.
        /// </summary>
        public virtual void UpdateTaper(List<VoiceSetPhrase> data)
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            m_positionsForVoice.Clear();
            for (int i = 0; i < base.Taper.Count; i++)
            {
                m_positionsForVoice.Add(false);
            }
            string[] voicePhrases = new string[data.Count + 1];
            voicePhrases[0] = ParentInstrument.GetTranslatedSynonym(Synonyms.MUTE);
            int index = 1;
            foreach (VoiceSetPhrase phrase in data)
            {
                voicePhrases[index] = phrase.Text;
                m_taper.Add(phrase.Index);
                m_positionsForVoice.Add(true);

                // Only the last phrase's type is kept, so every phrase is assumed to share one
                // type.
                m_voicePhraseType = phrase.VoicePhraseType;
                ++index;
            }

            m_performanceStringList = (((HIAInstrument)m_parentInstrument).TaperLookup).FillPerformanceStringList(m_name, voicePhrases, m_taper);
            m_ToolTipList = m_performanceStringList;
            m_performanceListFilled = true;

            // With only one position there is nothing to choose, so the adjustment is disabled.
            SetEnabled(m_taper.Count > 1);

            // A stored position past the new end would index out of range, so it falls back to the
            // default frequency position.
            if (m_position >= m_taper.Count)
                SetPositionInternally(m_defaultFrequencyPosition);

            OnTaperChanged(new EventArgs());
        }

        /// <summary>
        /// Speech identifiers for sign on\off may differ from the speech cue.
        /// If an audiologist modifies any of the incorrectly indicated values the wrong
        /// speech cue will be applied because the saveState was updated with the wrong (sign on\off spec) values 
        /// Additionally, the UI will never know about the actual current value because the Speech_Cue remains unchanged 
        /// We need to keep track of what voice we were wearing the last time we were on the voice taper, to restore 
        /// the position when switching back. This fixes multiple instances where FS changed the speech cue without 
        /// reflecting the fact in the audiologist taper
        /// </summary>
        public int VoicePhraseIdentifier
        {
            get
            {
                // The speech index picks the Speech_Cue entry in the SpeechOnOff block. Without
                // the feature the getter returns 0 and the setter does nothing.
                if (ParentInstrument.Has(AudiologyFeature.VoiceSignOnOffToneUXSettingsPosition))
                {
                    double index = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    return (int)ParentHIAInstrument.GetParamValue(Engineering.Firmware.Memory.MemoryTypeID.SpeechOnOff, ParamIdentifier.Speech_Cue, (int)index);
                }

                return 0;
            }
            set
            {
                if (ParentInstrument.Has(AudiologyFeature.VoiceSignOnOffToneUXSettingsPosition))
                {
                    double index = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    ParentHIAInstrument.SetParamValue(Engineering.Firmware.Memory.MemoryTypeID.SpeechOnOff, ParamIdentifier.Speech_Cue, (int)index, value);
                }
            }
        }

        public IndicatorPresentationType CurrentPresentationType
        {
            get
            {
                return GetPresentationType(base.Position);
            }
        }

        /// <summary>
        /// Voice positions come first. Other positions are Tone when more than one non-voice
        /// position exists, otherwise OnOff. Position is not range-checked against Taper.Count.
        /// </summary>
        protected virtual IndicatorPresentationType GetPresentationType(int position)
        {
            if (m_positionsForVoice != null && 
                position < m_positionsForVoice.Count &&
                m_positionsForVoice[position])
            {
                return IndicatorPresentationType.Voice;
            }

            int nonVoicePositionCount = Taper.Count;
            if (m_positionsForVoice != null)
            {
                nonVoicePositionCount = m_positionsForVoice.FindAll(isVoice => !isVoice).Count;
            }

            if (nonVoicePositionCount > 1)
            {
                return IndicatorPresentationType.Tone;
            }

            return IndicatorPresentationType.OnOff;
        }

        public virtual bool IsSpeechAvailable
        {
            get
            {
                bool result = false;
                if (m_positionsForVoice != null)
                {
                    foreach (var isVoice in m_positionsForVoice)
                    {
                        if (isVoice)
                        {
                            result = true;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        #endregion Methods

        #region VSP USER SETTINGS
        public virtual void RefreshFirmwareParameterBasedOnVCIndex()
        {
        }
        #endregion

    }
}
