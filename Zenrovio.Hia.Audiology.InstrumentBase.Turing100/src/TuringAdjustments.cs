/*
 * Implements the Turing instrument's adjustments, each mapping a taper position to firmware
 * parameter values and reading those values back into a position. The stream-boost memory-change
 * tone adjustment turns its position into either a beep frequency or a speech phrase index in
 * memories 4 and 5. It reads the first of those memories when syncing from the instrument and
 * restores the tone levels that a frequency write disturbs. The three beep-tone enabled
 * adjustments each mirror their base class's result into one extra stereo parameter, and the
 * reserve gain adjustment only sets its defaults. The volume control converts between its own dB
 * taper and the digital volume taper index kept in every memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using SystemParamIdentifier100 = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Turing100.Adjustments
{
    /// <summary>
    /// Each position's taper value is either a tone frequency or a speech phrase index;
    /// m_positionsForVoice holds one flag per position saying whether that position is a voice
    /// tone.
    /// </summary>
    public class TuringTruLinkStreamBoostMemoryChangeBeepToneFrequency : TruLinkStreamBoostMemoryChangeBeepToneFrequency
    {
        /// <summary>
        /// Every write goes to each index in this array, while every read-back uses only the first
        /// entry, so the first memory acts as the reference copy.
        /// </summary>
        protected int[] m_memoryIndexesToUse;

        public TuringTruLinkStreamBoostMemoryChangeBeepToneFrequency() : base()
        {
            // Memories 4 and 5 receive identical values, and memory 4 (index 0 of the array) is
            // the one read back during sync.
            m_memoryIndexesToUse = new int[] { 4, 5 };
            // OnParentSet looks up the taper by this name, so it must be set before the parent
            // instrument is assigned.
            m_name = "TruLinkStreamBoostMemoryChangeBeepToneFrequency";
            m_indicatorLevelAdjustmentName = "TruLinkStreamBoostMemoryChangeBeepToneLevel";
            m_frequencyFirmwareParameter = (SystemParamIdentifier100)10402;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.MemoryChangeIndicatorToneLevel;

            m_asToneParameter = (SystemParamIdentifier100)10395;
            m_speechIndexParameter = (SystemParamIdentifier100)10399;
            m_speechLevelParameter = ParamIdentifierAcoustic.MemoryChangeIndicatorSpeechLevel;

            // With this false, OnSyncPositionWithParameters derives the position from the tone and
            // speech index parameters rather than from the frequency parameter.
            m_adjustmentSupportsFrequencies = false;

            // Starts empty and gets one entry per taper position in OnParentSet.
            m_positionsForVoice = new List<bool>();
        }

        protected override void OnParentSet()
        {
            // The taper must be loaded first, because the performance strings, the enabled state
            // and the size of the voice flag list are all derived from it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            // The performance strings are built from the taper together with one translated
            // synonym, and the first one becomes the current string until a position is applied.
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, new String[] { ParentInstrument.GetTranslatedSynonym((Synonyms)28) }, Taper);
            m_performanceString = (String)m_performanceStringList.GetValue(0);
            m_performanceListFilled = true;

            // A taper with a single position offers no choice, so the adjustment is disabled in
            // that case.
            SetEnabled(Taper.Count > 1);
            // The list is cleared before it is refilled so that setting the parent again does not
            // add extra entries. Keeping its count equal to Taper.Count keeps indexing by
            // e.NewPosition in range in ChangeThingsThatAffectMyself. In this class every flag is
            // false.
            m_positionsForVoice.Clear();
            for (int positionPosition = 0; positionPosition < Taper.Count; positionPosition++)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Derives the position the firmware values imply, then either re-applies the current
        /// position or moves to the new one. A trusted sync only updates the position and
        /// performance string. An untrusted sync may push parameter values back to the instrument.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.ParentInstrument;
            double val = Value;
            // If no branch below assigns ster, it stays at double.MinValue and newPosition stays
            // 0, so the later check val != ster is true for any real Value.
            double ster = double.MinValue;
            int oldPosition = Position;
            int newPosition = 0;

            if (m_adjustmentSupportsFrequencies == true)
            {
                if (m_acousticLevelFirmwareParameter != ParamIdentifierAcoustic.None)
                {
                    ster = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_frequencyFirmwareParameter, m_memoryIndexesToUse[0]);
                }
                else
                {
                    ster = val;
                }
                newPosition = Taper.FindNearestPositionForValue(ster);
            }
            else
            {
                // When the as-tone parameter exists in the first memory, a value of 0 means a
                // speech phrase is selected and the position is the one nearest to the speech
                // index; any other value gives position 0. When the parameter is undefined, the
                // position stays 0.
                if (hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter, m_memoryIndexesToUse[0]) != null)
                {
                    if (hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_asToneParameter, m_memoryIndexesToUse[0]) == 0)
                    {
                        ster = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter, m_memoryIndexesToUse[0]);
                        newPosition = Taper.FindNearestPositionForValue(ster);
                    }
                    else
                    {
                        newPosition = 0;
                    }
                }
            }

            // Find out if one of the voice tones is selected
            Boolean isValidVoiceTone = false;
            Boolean isValidToneWithOverlay = false;

            // Find out what current language is
            IAdjustment voiceOutputAdjustment = m_parentInstrument.Adjustments["VoiceLanguage"];
            // The voice checks run only when the as-tone parameter is defined and 0 and a
            // VoiceLanguage adjustment exists; otherwise both flags stay false.
            if ((hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter, m_memoryIndexesToUse[0]) != null) &&
                (hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_asToneParameter, m_memoryIndexesToUse[0]) == 0) &&
                (voiceOutputAdjustment != null))
            {
                // The language is read as the taper value at the VoiceLanguage adjustment's
                // current position and is compared against four fixed values.
                double languageValue = voiceOutputAdjustment.Taper[((IPositionAdjustment)voiceOutputAdjustment).Position];
                // Check to see if language / locale is valid for voice tones
                if ((languageValue == 15) ||
                    (languageValue == 16) ||
                    (languageValue == 63) ||
                    (languageValue == 64))
                {
                    isValidVoiceTone = true;
                    // The speech index currently stored in the first memory selects which entry of
                    // memory type 62 is read next.
                    int phraseSetIndex = (int)hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter, m_memoryIndexesToUse[0]);
                    // A nonzero model value that matches one of three listed values marks an
                    // overlay tone. That clears isValidVoiceTone, so the two flags are never both
                    // true.
                    double paramModel = hiaInstrument.GetParamValue((MemoryTypeID)62, (SystemParamIdentifier100)718, phraseSetIndex);
                    if (paramModel != 0)
                    {
                        if ((paramModel == 599) ||
                            (paramModel == 592) ||
                            (paramModel == 441))
                        {
                            isValidToneWithOverlay = true;
                            isValidVoiceTone = false;
                        }
                    }
                }
            }

            // If the position has not changed in response to a change then reset the adjustment position.
            if (ForceSyncPosition() == false && oldPosition == newPosition)
            {
                // The position is unchanged here. Only an untrusted sync whose Value differs from
                // the firmware-derived value re-applies the same position, so that the parameters
                // are rewritten to match it. This step is skipped for overlay tones, which leaves
                // their parameters as they are.
                if (trusted == false && val != ster)
                {
                    // The suppress flag is saved and restored rather than set back to false, so a
                    // caller that had already suppressed position-change events keeps that
                    // setting.
                    Boolean savedSuppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    if (isValidToneWithOverlay == false)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = savedSuppressPositionChangeEvents;
                }
            }
            else // The position changed, set the adjustment position and the performance string
            {
                // A trusted change moves the position and refreshes the performance string without
                // writing any parameters.
                if (trusted == true)
                {
                    Boolean savedSuppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = savedSuppressPositionChangeEvents;
                }
                else
                {
                    Boolean savedSuppressPositionChangeEvents = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;

                    // An untrusted change to a valid voice tone is handled like a trusted one, so
                    // its speech parameters stay as read. Every other untrusted change goes
                    // through SetPositionInternally, the path that applies the parameter changes.
                    if (isValidVoiceTone == true)
                    {
                        SetPositionInternallyWithoutParameterChanges(newPosition);
                        CalculateAndSetPerformanceString(newPosition);
                    }
                    else
                    {
                        SetPositionInternally(newPosition);
                    }

                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = savedSuppressPositionChangeEvents;
                }
            }
        }

        // Change values in Hi para that may have been set to invalid values in response to a change in 
        // m_position.  THIS METHOD DOES NOT NEED TO ALL WRITE PARAMETERS TO THE INSTRUMENT. The parameters
        // are written in a separate call that is made in response to an m_position change event.		

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, Boolean internalChange)
        {
            // Example: a user move from position 0 (taper 0) to position 2 (a nonzero frequency)
            // takes the first branch for each memory. It writes the frequency, and because the old
            // taper value was 0 it also runs the beep-tone level rules.
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;

            // See if the parameters in the instrument are enabled
            if (m_acousticLevelFirmwareParameter != ParamIdentifierAcoustic.None)
            {
                // Without voice flags the method falls back to a plain frequency and level update,
                // with no level rules and no speech parameters.
                if (m_positionsForVoice != null)
                {
                    // Change beep tones enabled state
                    if (internalChange == false)
                    {
                        // The tone taper enabled state is reset only for changes that do not come
                        // from inside the adjustment itself.
                        ParentInstrument.IndicatorMgr.ResetToneTaperEnabledState();
                    }

                    // The branch is chosen from e.NewPosition, which is the same on every pass, so
                    // each memory index takes the same branch. The first branch calls
                    // SetLevelAndFrequencyForTone, which loops over all memories again, so with
                    // two indexes those writes happen twice.
                    foreach (int memoryIndex in m_memoryIndexesToUse)
                    {
                        // There are three cases. A non-voice position with a nonzero taper value
                        // is a tone frequency. A non-voice position with a taper value of 0 turns
                        // the tone parameters on without a frequency. A voice position writes the
                        // speech parameters.
                        if ((m_positionsForVoice[e.NewPosition] == false) && (Taper[e.NewPosition] != 0))
                        {
                            SetLevelAndFrequencyForTone(e, hiaInstrument);
                            // The level rules run only when entering a tone position from an old
                            // position that was out of range, a voice position or a zero-valued
                            // position. They also need a level adjustment name and a change that
                            // is not internal.
                            if (((m_positionsForVoice.Count <= e.OldPosition) || (Taper.Count <= e.OldPosition)
                                || m_positionsForVoice[e.OldPosition] || Taper[e.OldPosition] == 0)
                                && (m_indicatorLevelAdjustmentName != "")
                                && (internalChange == false))
                            {
                                CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(
                                    ParentInstrument as HIAInstrument,
                                    m_indicatorLevelAdjustmentName,
                                    ParentInstrument.Side,
                                    (ParentInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                            }
                        }
                        // Check to see if this is voice tone and also has a brand premium tone
                        else if (m_positionsForVoice[e.NewPosition] == false)
                        {
                            // Check to see if we have an ASToneParameter to use (i.e. in ATWB the Tristan and TampOnatatn don't have it)
                            if (hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter, 0) != null)
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter, memoryIndex, 1, false);

                                // Set the sine and unique tone firmware parameters to be in sync with the adjustment to support the setting of the beep tones (Volume Control->2G tones)
                                if (m_sineGeneratorEnableFirmwareParameter != SystemParamIdentifier100.None)
                                {
                                    // The sine and unique enable values come from fields rather
                                    // than constants, unlike the voice branch below, which writes
                                    // fixed values.
                                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_sineGeneratorEnableFirmwareParameter, memoryIndex, m_sineGenEnable, false);
                                }
                                if (m_uniqueToneEnableFirmwareParameter != SystemParamIdentifier100.None)
                                {
                                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_uniqueToneEnableFirmwareParameter, memoryIndex, m_uniqueEnable, false);
                                }
                            }

                            // The second as-tone parameter is used only when its identifier is set
                            // and it is defined in memory 0.
                            if (m_asToneParameter2 != SystemParamIdentifier100.None)
                            {
                                if (hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter2, 0) != null)
                                {
                                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter2, memoryIndex, 1, false);
                                }
                            }

                            // Play overlay if the adjustment level has changed from a voice tone level to a tone level.
                            if (e.OldPosition == 1 &&
                                e.NewPosition == 0 &&
                                m_indicatorLevelAdjustmentName != "" &&
                                internalChange == false)
                            {
                                // Only a move from position 1 to position 0 triggers the level
                                // rules in this branch; any other move into a zero-valued position
                                // leaves levels untouched.
                                CommonAdjustmentFunctions.ExecuteBeepTonesLevelRules(
                                    ParentInstrument as HIAInstrument,
                                    m_indicatorLevelAdjustmentName,
                                    ParentInstrument.Side,
                                    (ParentInstrument.FittingMDA as IFittingMdaV1).PediatricGroup);
                            }
                        }
                        else
                        {
                            // Voice tones need the as-tone parameter at 0, the sine generator at 1
                            // and the unique tone at 0, which is the reverse of the tone settings
                            // above.
                            hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter, memoryIndex, 0, false);

                            // Set the sine and unique tone firmware parameters to be in sync with the adjustment to support the setting of the voice tones
                            if (m_sineGeneratorEnableFirmwareParameter != SystemParamIdentifier100.None)
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_sineGeneratorEnableFirmwareParameter, memoryIndex, 1, false);
                            }
                            if (m_uniqueToneEnableFirmwareParameter != SystemParamIdentifier100.None)
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_uniqueToneEnableFirmwareParameter, memoryIndex, 0, false);
                            }

                            if (m_asToneParameter2 != SystemParamIdentifier100.None)
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter2, memoryIndex, 0, false);
                            }

                            // Check to see if we have a overlay phrase for the voice tone (Brand Premium plus tones)
                            if (Taper[e.NewPosition] == -32767)
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter, memoryIndex, m_voiceSetPhraseData[memoryIndex].Index, false);
                            }
                            else
                            {
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter, memoryIndex, Taper[e.NewPosition], false);
                            }

                            // Support an alternative for Java rules for "locating" voice tones
                            if (m_speechIndexParameter2 != 0)
                            {
                                if (Taper[e.NewPosition] == -32767)
                                {
                                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter2, memoryIndex, m_voiceSetPhraseData[memoryIndex].Index, false);
                                }
                                else
                                {
                                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechIndexParameter2, memoryIndex, Taper[e.NewPosition], false);
                                }
                            }

                            // The speech level is capped at the product's maximum. For example, a
                            // level adjustment at 9 with a maximum of 6 writes 6, while a level of
                            // 4 writes 4.
                            double maxIndicatorLevelInDb = hiaInstrument.MaxIndicatorSpeechLevelIn_dB(ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType);

                            if (m_indicatorLevelAdjustmentName != "")
                            {
                                // Both the level adjustment and its speech parameter are looked up
                                // by name, so the name must match an adjustment in the parent's
                                // collection.
                                double speechIndicatorLevel = ((IAdjustment)m_parentInstrument.Adjustments[m_indicatorLevelAdjustmentName]).Value;
                                speechIndicatorLevel = Math.Min(speechIndicatorLevel, maxIndicatorLevelInDb);
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechLevelParameter, memoryIndex, speechIndicatorLevel);
                            }
                            // See if we need to apply the same value to a secondary parameter (in ATWB only Roxo 3 or higher)
                            if (m_indicatorLevelAdjustmentName2 != "")
                            {
                                double speechIndicatorLevel = ((IAdjustment)m_parentInstrument.Adjustments[m_indicatorLevelAdjustmentName2]).Value;
                                speechIndicatorLevel = Math.Min(speechIndicatorLevel, maxIndicatorLevelInDb);
                                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_speechLevelParameter2, memoryIndex, speechIndicatorLevel);
                            }
                        }
                    }
                }
                else
                {
                    SetLevelAndFrequencyForTone(e, hiaInstrument);
                }
            }

            // This hook runs for every position change, whichever branch was taken, and the
            // subclasses below extend it with one extra parameter each.
            ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // The performance string is set last, after all parameter writes for the new position.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Writes the frequency for the new position and turns on the tone parameters. Both tone
        /// levels are read before and after the writes, and if either read-back differs, the
        /// earlier values are written back to every memory. This way a frequency change never
        /// changes the levels.
        /// </summary>
        protected override void SetLevelAndFrequencyForTone(AdjustmentPositionChangeAttemptedEventArgs e, HIAInstrument hiaInstrument)
        {
            double toneLevel = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter, m_memoryIndexesToUse[0]);
            // double.MinValue stands for "no second level" here, and the before and after copies
            // stay equal when the second parameter is absent.
            double toneLevel2 = double.MinValue;

            if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
            {
                toneLevel2 = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter2, m_memoryIndexesToUse[0]);
            }

            // In this mode the frequency goes only into memory index 1 rather than into each
            // listed memory. Parameter 265 in memory 0 is read before that write and written back
            // after it, so its value survives the change.
            if (Roxo1SupportsShutDownFrequency == true)
            {
                double systemShutDownFrequency = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, (ParamIdentifierAcoustic)265, 0);
                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_frequencyFirmwareParameter, 1, Taper[e.NewPosition], false);
                hiaInstrument.SetParamValue(MemoryTypeID.Stereo, (ParamIdentifierAcoustic)265, 0, systemShutDownFrequency);
            }
            else
            {
                foreach (int memoryIndex in m_memoryIndexesToUse)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_frequencyFirmwareParameter, memoryIndex, Taper[e.NewPosition], false);

                    // Support setting of related nonVol firmware parameters.  This is an adaptation of TuringBeepTonesFrequency to support SB
                    // changes.  The setting of these parameters should be changed to be less hard coded and take into account different
                    // products and algorithms.  i.e. support a group of parameters to set and not just one.
                    if (m_sineGeneratorEnableFirmwareParameter != SystemParamIdentifier100.None)
                    {
                        hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_sineGeneratorEnableFirmwareParameter, memoryIndex, m_sineGenEnable, false);
                    }
                    if (m_uniqueToneEnableFirmwareParameter != SystemParamIdentifier100.None)
                    {
                        hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_uniqueToneEnableFirmwareParameter, memoryIndex, m_uniqueEnable, false);
                    }
                    if (m_chanIndexFirmwareParameter != SystemParamIdentifier100.None)
                    {
                        // The DSP channel is derived from the frequency after truncation to an
                        // integer.
                        int chanIndex = hiaInstrument.GetDSPChannelFromFrequency((int)Taper[e.NewPosition]);
                        hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_chanIndexFirmwareParameter, memoryIndex, chanIndex, false);
                    }
                    // For these two channel index parameter ids, the unique tone enable is forced
                    // to 1 and overrides the m_uniqueEnable value written just above.
                    if ((int)m_chanIndexFirmwareParameter == 769 || (int)m_chanIndexFirmwareParameter == 100)
                    {
                        if (m_uniqueToneEnableFirmwareParameter != SystemParamIdentifier100.None)
                            hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_uniqueToneEnableFirmwareParameter, memoryIndex, 1, false);
                    }
                }
            }

            // The levels are read again from the first memory to detect whether the writes above
            // moved them.
            double toneLevel_afterw = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter, m_memoryIndexesToUse[0]);
            double toneLevel2_after = toneLevel2;
            if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
            {
                toneLevel2_after = hiaInstrument.GetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter2,
                    m_memoryIndexesToUse[0]);
            }

            foreach (int memoryIndex in m_memoryIndexesToUse)
            {
                // The definition is checked in the first memory, but the value is set in every
                // listed memory.
                if (hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter, m_memoryIndexesToUse[0]) != null)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter, memoryIndex, 1, false);
                }

                if (m_asToneParameter2 != SystemParamIdentifier100.None &&
                    hiaInstrument.GetParamDefinition(MemoryTypeID.Stereo, m_asToneParameter2, m_memoryIndexesToUse[0]) != null)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_asToneParameter2, memoryIndex, 1, false);
                }
            }

            // Example: if the level reads 5 before the writes and 3 after, the value 5 is written
            // back to each memory. If both reads agree, no level write happens.
            if (toneLevel_afterw != toneLevel || toneLevel2_after != toneLevel2)
            {
                foreach (int memoryIndex in m_memoryIndexesToUse)
                {
                    hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter, memoryIndex, toneLevel);

                    if (m_acousticLevelFirmwareParameter2 != ParamIdentifierAcoustic.None)
                    {
                        hiaInstrument.SetParamValue(MemoryTypeID.Stereo, m_acousticLevelFirmwareParameter2,
                            memoryIndex, toneLevel2);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds one step to the base behaviour: the new position number itself, not its taper value, is
    /// written to a stereo parameter in memory 0.
    /// </summary>
    public class HIATuringNoiseControlBeepToneEnabled : HIANoiseControlLockBeepToneEnabled
    {
        public HIATuringNoiseControlBeepToneEnabled()
            : base()
        {
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            ((HIAInstrument)ParentInstrument).SetParamValue(MemoryTypeID.Stereo,
                                                                (SystemParamIdentifier100)10676,
                                                                0,
                                                                (double)e.NewPosition,
                                                                false);
        }
    }

    /// <summary>
    /// Adds one step to the base behaviour: the taper value at the new position is written to a
    /// stereo parameter in memory 0.
    /// </summary>
    public class HIATuringDTMFUnlockBeepToneEnabled : HIADTMFUnlockBeepToneEnabled
    {
        public HIATuringDTMFUnlockBeepToneEnabled()
            : base()
        {
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            ((HIAInstrument)ParentHIAInstrument).SetParamValue(MemoryTypeID.Stereo,
                                                                (SystemParamIdentifier100)10666,
                                                                0,
                                                                m_taper[e.NewPosition],
                                                                false);
        }
    }

    /// <summary>
    /// Adds one step to the base behaviour: the taper value at the new position is written into the
    /// same stereo parameter for each index in ChannelIndexesToUse.
    /// </summary>
    public class HIATuringStandbyBeepTonesEnabledAdjustment : HIAStandbyBeepTonesEnabledAdjustment
    {
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // The value is read once before the loop, so every channel receives the same
            // selection.
            double stbyBeepTonesSelection = Taper[e.NewPosition];
            foreach (int channelIndex in ChannelIndexesToUse)
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.Stereo,
                                                    (SystemParamIdentifier100)10687,
                                                    channelIndex,
                                                    stbyBeepTonesSelection,
                                                    false);
            }
        }
    }

    /// <summary>
    /// Sets the Turing defaults for reserve gain: position 3 with a 4 dB step, and 2 and 4 are the
    /// only valid step sizes.
    /// </summary>
    public class HIATuringReserveGainAdjustment : HIAReserveGainAdjustment
    {
        public HIATuringReserveGainAdjustment()
            : base()
        {
            m_position = 3;
            _stepSize = 4;

            ValidStepSizes = new List<int>(new int[] { 2, 4 });
        }

        /// <summary>
        /// A step size of 2 loads the taper named by AdjustmentTaperNameFor2dBStepSize; any other
        /// step size loads the 4 dB taper.
        /// </summary>
        private void LoadTapers()
        {
            switch (_stepSize)
            {
                case 2:
                    m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentTaperNameFor2dBStepSize);
                    break;
                default:
                    m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("HIAReserveGainAdjustment_Step4dB");
                    break;
            }
        }

        protected override void SetVolumeControlRange()
        {
        }
    }

    /// <summary>
    /// A volume control whose taper holds values that are offset from the displayed dB. The
    /// firmware stores the setting as a position in the digital volume taper, written to parameter
    /// 127 of every memory.
    /// </summary>
    public class HIATuringVolumeControlAdjustment : HIADTMFVolumeControlAdjustment
    {
        /// <summary>
        /// This value is added to a taper value to give the displayed volume; for example, a taper
        /// value of -4 is shown as 6 followed by the dB suffix.
        /// </summary>
        internal const int VC_LOWEST_TAPER_VALUE_IN_DB = 10;
        /// <summary>
        /// The suffix is translated once when the object is created, so it does not change if the
        /// UI language changes later.
        /// </summary>
        private readonly string _performanceStringSuffix = " " + AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlDb);

        public HIATuringVolumeControlAdjustment (Definition.Style style) : base()
        {
            m_name = "DTMFVolumeControl";
            // Position 6 is the default position until a sync with the instrument moves it.
            m_position = 6;
            
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjTooltip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.VolumeControlAdjUndo);
        }

        protected override void OnParentSet ()
        {
            // The digital taper must be loaded here, because both sync and
            // ChangeThingsThatAffectMyself convert positions through it.
            _digitalVCTaper = CommonAdjustmentFunctions.GetDigitalVolumeControlTaper(m_parentInstrument);

            // The taper name is always this adjustment's name followed by "Digital", whatever the
            // instrument.
            HIAInstrument parentHiaInstrument = (HIAInstrument)ParentInstrument;
            string strTaperName = null;

            // Always Digital VC Taper for Turing
            strTaperName = m_name + "Digital";

            // Load the appropriate taper name for the invalid test
            m_taper = parentHiaInstrument.TaperLookup.GetAdjustmentTaper (strTaperName);
        }

        /// <summary>
        /// The nonvolatile parameter 127 holds an index into the digital taper. The value at that
        /// index is mapped to the nearest position of this adjustment's own taper, and the result
        /// is compared with the current position.
        /// </summary>
        protected override void OnSyncPositionWithParameters (bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            int oldPosition = m_position;
            double val = Value;

            double digitalVC = hiaInstrument.GetParamValue (MemoryTypeID.NonVolatile, (SystemParamIdentifier100)127, 0);
            // The cast requires the digital taper to be a List<double>, and the stored index must
            // fall within it. For example, a stored value of 3 selects element 3 of the digital
            // taper.
            digitalVC = ((List<double>)_digitalVCTaper)[(int)digitalVC];

            // The value is truncated toward zero before the lookup, so -2.5 becomes -2.
            int newPosition = Taper.FindNearestPositionForValue ((int)digitalVC);

            if (oldPosition == newPosition)
            {
                // The position is unchanged here, and only an untrusted sync whose Value differs
                // from the digital value re-applies the position to rewrite the parameters.
                if (trusted == false && val != digitalVC)
                {
                    OnSetPositionInternally (new AdjustmentPositionChangeAttemptedEventArgs (oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                // A trusted change only moves the position and refreshes the string; an untrusted
                // one uses SetPositionInternally. In either case a model-changed event is then
                // raised for each memory.
                if (trusted == true)
                {
                    SetPositionInternallyWithoutParameterChanges (newPosition);
                    CalculateAndSetPerformanceString (newPosition);
                }
                else
                {
                    SetPositionInternally (newPosition);
                }
                
                //REDMINE 1255
                foreach (IMemory memory in (List<IMemory>)ParentInstrument.Memories)
                {
                    ((HIAModelAdapter)m_parentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
                }
            }

            // Check to see if the digital volume control value changed via nvol block
            // If it has, then set the appropriate parameters so the system know the 
            // value has changed.
            if (!trusted)
            {
                // Every untrusted sync updates the tone index through the common helper, even when
                // the position did not change.
                CommonAdjustmentFunctions.SetDigitalVC2GToneIndex((HIAInstrument)m_parentInstrument);
            }
        }

        // This adjustment overrides as it is a Physical Volume Control (and they are special)
        protected override void OnSetPositionInternally (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // No need to edit adjustments
            ChangeThingsThatAffectMyself (e);
        }

        // This adjustment overrides as it is a Physical Volume Control (and they are special)
        protected override void OnSetPositionExternally (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // No need to edit adjustments -- but  we need to edit others! weird, but handled by PhysicalVolumeControl
            ChangeThingsThatAffectMyself (e);
            // Only external changes go on to recalculate the volume indicators; internal changes
            // stop after updating this adjustment's own parameters.
            ChangeThingsThatAffectOtherAdjustments (e);
        }

        // change things that the VC affects ... all OTHER adjustments for PHYSICAL VC's
        // Input: AdjustmentPositionChangedEventArgs e
        protected override void ChangeThingsThatAffectMyself (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // This is the reverse of the sync mapping: this taper's value is matched to the
            // nearest digital taper position, and that index is the value written to each memory.
            double currAdjustedTaperValue = Taper[e.NewPosition];
            int digitalVC = _digitalVCTaper.FindNearestPositionForValue(currAdjustedTaperValue);

            HIAInstrument hiaInstrument = GetHIAInstrument();

            foreach (IMemory memory in ParentInstrument.GetAllMemories())
            {      
                // Each memory index is converted to its firmware memory type, so parameter 127 is
                // set in every memory.
                MemoryTypeID memory_id = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);
                hiaInstrument.SetParamValue(memory_id, (SystemParamIdentifier100)127, digitalVC);
            }

            //REDMINE 1255
            foreach (IMemory memory in ParentInstrument.GetAllMemories())
            {
                ((HIAModelAdapter)m_parentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(memory.MemoryIndex);
            }

            // start ATWB-655
            if(((AudiologyInstrumentBase)hiaInstrument).Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo((Firmware)3))
            {
                // This step applies only from firmware level 3 on, and it reads two parameters
                // from the TrickleS memory.
                double TS_TABLE_ADJUST_DB = hiaInstrument.GetParamValue(MemoryTypeID.TrickleS, (SystemParamIdentifier100)82);
                double IMD_LEVEL_INDEX = hiaInstrument.GetParamValue(MemoryTypeID.TrickleS, (SystemParamIdentifier100)11108);

                // The offset uses the digital taper index, not a dB value, and is clamped at 0.
                // For example, an index of 5 with an adjust of 8 and a level index of 2 gives -1,
                // which is written as 0.
                double UL_OFFSET = digitalVC - TS_TABLE_ADJUST_DB +  IMD_LEVEL_INDEX;
                
                UL_OFFSET = Math.Max(UL_OFFSET, 0);

                hiaInstrument.SetParamValue(MemoryTypeID.TrickleS, (SystemParamIdentifier100)11106, UL_OFFSET);
            }
            // finish ATWB-655
            CalculateAndSetPerformanceString (e.NewPosition);
        }

        private HIAInstrument GetHIAInstrument()
        {
            return (HIAInstrument)ParentInstrument;
        }

        protected override void ChangeThingsThatAffectOtherAdjustments (AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators
                (base.ParentInstrument, true, false);
        }

        /// <summary>
        /// The displayed volume is the taper value plus VC_LOWEST_TAPER_VALUE_IN_DB, formatted with
        /// the current culture and followed by the translated suffix.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            double uiVolumeControlIn_dB = Taper[position] + VC_LOWEST_TAPER_VALUE_IN_DB;
            SetPerformanceString(uiVolumeControlIn_dB.ToString(CultureInfo.CurrentCulture) + _performanceStringSuffix);            
        }
    }
}
