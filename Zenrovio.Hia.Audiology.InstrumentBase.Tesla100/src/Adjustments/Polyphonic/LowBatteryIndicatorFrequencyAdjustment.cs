/*
 * Drives the low-battery warble-tone selection, including voice phrases that can take the place of
 * the tone. The constructor binds the parameter IDs the base class works with and caches where the
 * low-battery tone sits in the tone table, and OnParentSet then picks a near-field mirror memory.
 * A position change copies the tone selection and levels from MEMORY_TUNING2 into the working
 * copy, and also into the near-field working copy on NFMI receivers. UpdateTaper adds voice
 * phrases as extra positions, the voice-language hook rewrites the syllabus entry for the current
 * speech index, and the tokenizer methods snapshot and reset the tone selection in the same
 * memories.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    public class LowBatteryIndicatorFrequencyAdjustment : HIALowBatteryBeepTonesFrequency, IVoicePhraseAdjustment, IVoiceParameterTokenizer
    {
        /// <summary>
        /// Index and count of the audible low-battery entry in the tone specification table; both
        /// are fixed at construction and read only by GetWarbleToneFrequencies.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndex;
        private readonly int _tstWarbleToneCount;

        public LowBatteryIndicatorFrequencyAdjustment()
        {
            _tstWarbleToneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.LowBattery, IndicatorPresentationType.Audible);
            _tstWarbleToneCount = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.LowBattery, IndicatorPresentationType.Audible);
            m_asToneParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_WARBLE_TONE_USER_SELECT;
            m_speechIndexParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_WARBLE_TONE_SPEECH_SET_INDEX;
            m_toneSpecificationIndexFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_TONE_SPECIFICATION_INDEX;
            m_acousticLevelFirmwareParameter = ParamIdentifierAcoustic.P_LOW_BATTERY_BEEP_LEVEL;
            m_speechLevelParameter = ParamIdentifierAcoustic.P_LOW_BATTERY_BEEP_WARBLE_TONE_SPEECH_LEVEL;
            m_frequencyFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_FREQUENCY;
            m_chanIndexFirmwareParameter = ParamIdentifier.P_LOW_BATTERY_BEEP_CHAN_INDEX;
            m_memoryTypeID = MemoryTypeID.MEMORY_TUNING2;
        }


        protected override void OnParentSet()
        {
            // Chosen before base.OnParentSet runs; instruments that are not NFMI receivers get
            // NULL_MEMORY_ID.
            m_mirrorMemoryTypeID = ((IAudiologyInstrument)m_parentInstrument).IsNFMIReceiver() ? MemoryTypeID.MEMORY_NEARFIELD_TUNING2 : MemoryTypeID.NULL_MEMORY_ID;
            base.OnParentSet();
        }

        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument;
            MemoryTypeID workingMemory = MemoryTypeID.MEMORY_WORKING_COPY;


            // Each of the three values is copied at index 0 from tuning memory into the working
            // copy; the tone selection write passes false, while the two level writes use the
            // shorter overload.
            hiaInstrument.SetParamValue(workingMemory, m_asToneParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter, 0), false);
            hiaInstrument.SetParamValue(workingMemory, m_speechLevelParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_speechLevelParameter, 0));
            hiaInstrument.SetParamValue(workingMemory, m_acousticLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));

            if (ParentInstrument.IsNFMIReceiver())
            {
                SetParameterValueForTransmitterMemoryBlock(hiaInstrument);
            }
        }

        /// <summary>
        /// Makes the same three copies as the handler above, aimed at the near-field working copy;
        /// it is called only for NFMI receivers.
        /// </summary>
        private void SetParameterValueForTransmitterMemoryBlock(HIAInstrument hiaInstrument)
        {
            MemoryTypeID transmitterMemory = MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY;

            hiaInstrument.SetParamValue(transmitterMemory, m_asToneParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter, 0), false);
            hiaInstrument.SetParamValue(transmitterMemory, m_speechLevelParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_speechLevelParameter, 0));
            hiaInstrument.SetParamValue(transmitterMemory, m_acousticLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));
        }

        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            // Starts from the lookup's taper for this adjustment, and the loop below appends voice
            // phrase indices to it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);

            // Holds one false per lookup entry so the flags stay aligned with Taper as a true is
            // added for each phrase; for example, 3 tone entries and 2 phrases give 5 positions
            // flagged false, false, false, true, true.
            m_positionsForVoice = Enumerable.Repeat(false, Taper.Count).ToList();
            List<string> performanceStrings = new List<string>();

            // The string list begins with the voice-off synonym and gains one battery-modifier
            // string per phrase, and the lookup pairs this list with Taper.
            performanceStrings.Add(ParentInstrument.GetTranslatedSynonym(Synonyms.VoiceOff));
            foreach (VoiceSetPhrase voiceSetPhrase in data)
            {
                performanceStrings.Add(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Voice_BatteryModifier));

                Taper.Add(voiceSetPhrase.Index);
                m_positionsForVoice.Add(true);
                // Overwritten on each pass, so the last phrase's type wins; with no phrases the
                // field keeps its previous value.
                m_voicePhraseType = voiceSetPhrase.VoicePhraseType;
            }
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(m_name, performanceStrings.ToArray(), Taper);

            m_ToolTipList = m_performanceStringList;
            m_performanceListFilled = true;

            // With a single position there is nothing to choose, so the control is disabled.
            SetEnabled(Taper.Count > 1);

            // Catches a position left past the end of the taper; for example, position 4 with only
            // 3 entries falls back to the default frequency position.
            if (m_position >= Taper.Count)
            {
                SetPositionInternally(m_defaultFrequencyPosition);
            }
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Uses the table index and count cached in the constructor.
        /// </summary>
        public override int[] GetWarbleToneFrequencies()
        {
            return CommonAdjustmentFunctions.GetWarbleToneFrequencies(ParentInstrument, _tstWarbleToneCount, _tstWarbleToneSpecificationIndex);
        }

        /// <summary>
        /// When the voice language adjustment changes, we need to update the speech index after a delay(speech index has to change prior to the voice set)
        /// This method is called to update the speech set index after the time of the delay has passed since the voice language change 
        /// </summary>
        public void UpdatePhraseSpecificationOnVoiceLanguageChanged()
        {
            int voiceSetId = (int)ParentInstrument.Adjustments["VoiceLanguage"].Value;
            // Voice set 0 zeroes the start address, length and ID stored at the current speech
            // index; any other voice set looks up the entry in that set's directory instead.
            if (voiceSetId == 0)
            {
                int speechIndex = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                // Arguments are memory, parameter, index and value, so the speech index selects
                // the entry and 0 is written into it.
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_START_ADDR, speechIndex, 0, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_LENGTH, speechIndex, 0, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_ID, speechIndex, 0, false);
            }
            else
                SetSpeechParameters(voiceSetId);
        }

        private void SetSpeechParameters(int voiceSetID)
        {
            int speechIndex = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
            // The base address and length of the voice notification memory bound the directory
            // that the phrase data handler builds from the voice set, the base memory environments
            // and the indicators this instrument supports.
            var memoryBlock = ParentHIAInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS);

            Collection<VoiceNotificationDirectoryEntry> VoiceNotificationDirectory;
            ushort[] VoiceNotificationData;
            List<int> memoryEnvironmentTypes = ParentHIAInstrument.BaseMemories.Select(mem => (int)mem.MemoryEnvironment).ToList();

            List<PresentationBeepToneAdjustment> supportedDataLogIndicators =
                CommonAdjustmentFunctions.Tesla.GetVoiceIndicatorPhraseTypesThisInstrumentSupports(ParentHIAInstrument);

            VoicePhraseDataHandler.GetInstance(voiceSetID, supportedDataLogIndicators).GetVoiceNotificationData(memoryBlock.MemoryBlockSpecification.BaseInstrumentAddress, (uint)memoryBlock.Length, out VoiceNotificationDirectory, out VoiceNotificationData, memoryEnvironmentTypes);

            // Matches on speech set index; if no entry matches, nothing is written and the earlier
            // syllabus values stay.
            VoiceNotificationDirectoryEntry dirEntry = VoiceNotificationDirectory.FirstOrDefault(d => d.SpeechSetIndex == speechIndex);
            if (dirEntry != null)
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_START_ADDR, (int)dirEntry.SpeechSetIndex, dirEntry.SpeechSetEEPROMAddress, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_LENGTH, (int)dirEntry.SpeechSetIndex, dirEntry.SpeechSetSyllabusLength, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_VOICE_NOTIFICATIONS_WORKING_COPY, ParamIdentifier.P_VOICE_SYLLABUS_ID, (int)dirEntry.SpeechSetIndex, dirEntry.SpeechSetSyllabusID, false);
            }
        }

        #region IVoiceParameterTokenizer implementation
        /// <summary>
        /// Records the tone selection at index 0 from tuning memory and from the working copy; on
        /// NFMI receivers a child token adds the near-field working copy and near-field tuning
        /// memory.
        /// </summary>
        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            var retVal = new VoiceStateToken(Name, new List<ParameterToken>()
            {
                new ParameterToken(m_memoryTypeID, m_asToneParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter, 0)),
                new ParameterToken(MemoryTypeID.MEMORY_WORKING_COPY, m_asToneParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.MEMORY_WORKING_COPY, m_asToneParameter, 0)),
            });

            if (ParentInstrument.IsNFMIReceiver())
            {
                retVal.AddChildToken(new VoiceStateToken(Name,
                    new List<ParameterToken>()
                    {
                    new ParameterToken(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, m_asToneParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, m_asToneParameter, 0)),
                    new ParameterToken(MemoryTypeID.MEMORY_NEARFIELD_TUNING2, m_asToneParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.MEMORY_NEARFIELD_TUNING2, m_asToneParameter, 0)),
                    }
                ));
            }

            return retVal;
        }

        /// <summary>
        /// Writes 1 to the tone selection in the same memories that GetCurrentStateToken captures,
        /// touching the near-field pair only on NFMI receivers.
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_asToneParameter, 1);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_WORKING_COPY, m_asToneParameter, 1);

            if (ParentInstrument.IsNFMIReceiver())
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_NEARFIELD_TUNING2, m_asToneParameter, 0, 1);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.MEMORY_NEARFIELD_WORKING_COPY, m_asToneParameter, 0, 1);
            }
        }
        #endregion
    }
}
