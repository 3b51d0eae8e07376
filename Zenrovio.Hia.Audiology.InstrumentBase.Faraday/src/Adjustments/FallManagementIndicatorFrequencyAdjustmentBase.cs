/*
 * Drives a fall-management alert indicator that can sound as a tone or as a spoken phrase, keeping
 * a taper with a single position whose value is either a voice phrase ID or 0 for tone.
 * OnParentSet seeds that tone-only taper, and UpdateTaper rebuilds it from the instrument's voice
 * phrase list by matching phrase master IDs through the name map. When a voice is presented,
 * SetSpeechParameters finds the matching entry in the global voice notification memory and writes
 * its address, syllabus length and syllabus ID at that entry's speech set index. TranslatedPhrase
 * is refreshed after each such change to follow the phrase text for the current position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Zenrovio.Framework.IO;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Audiology.Instrument.Opal;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FallManagementIndicatorFrequencyAdjustmentBase :
        HIABeepTonesFrequencyAdjustmentBase,
        IFallManagementIndicatorFrequency,
        ICrosBiCrosAdjustment
    {
        /// <summary>
        /// Text of the spoken phrase for the current position with its double quotes removed. It is
        /// set only by SetTranslatedTextField and stays empty while the indicator is a tone or no
        /// phrase data has been supplied.
        /// </summary>
        public string TranslatedPhrase { get; private set; }

        /// <summary>
        /// Voice phrase master IDs, compared both with VoicePhraseMaster in the phrase list and
        /// with VoicePhraseMasterID in the voice directory entries.
        /// </summary>
        private const int AlertCancelledId = 60; // Alert Cancelled
        private const int AlertReceivedId = 62; // Alert Received
        private const int AlertSentId = 63; // Alert Sent
        private const int CancelledId = 64; // Cancelled
        private const int ReceivedId = 66; // Received
        private const int SentId = 67; // Sent

        /// <summary>
        /// Maps each frequency adjustment name to the phrase master IDs that may voice it, a long
        /// form and a short form. m_name must be one of these three keys before UpdateTaper or
        /// SetSpeechParameters run, because the dictionary indexer throws KeyNotFoundException for
        /// any other name.
        /// </summary>
        private static readonly Dictionary<string, List<int>> FallManagementIndicatorFrequencyNameToVoicePhraseMasterMap
            = new Dictionary<string, List<int>>
            {
                {
                    "FallManagementAlertCancelledIndicatorFrequency",
                    new List<int> { AlertCancelledId, CancelledId }
                },
                {
                    "FallManagementAlertReceivedIndicatorFrequency",
                    new List<int> { AlertReceivedId, ReceivedId }
                },
                {
                    "FallManagementAlertSentIndicatorFrequency",
                    new List<int> { AlertSentId, SentId }
                }
            };

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="indicatorId">The ID of the HMI indicator</param>
        public FallManagementIndicatorFrequencyAdjustmentBase(IndicatorID indicatorId)
        {
            m_savedSpeechCue = 1; // Cough and Throat Clearing
            // Fixes the name of the linked cue-enabled adjustment from the indicator ID.
            // GetAlertAdjustmentName throws for any ID other than AlertSent, AlertReceived or
            // AlertCancelled, so construction fails for those IDs.
            m_indicatorAlertAdjustmentName = GetAlertAdjustmentName(indicatorId);
        }
        /// <summary>
        /// Gets the tones for warble
        /// </summary>
        /// <returns>A hardcoded array of tones for warble</returns>
        public int[] GetWarbleToneFrequencies()
        {
            // this is a speech indicator so it doesn't have warble
            return new int[0];
        }

        /// <summary>
        /// Gets the voice state token
        /// </summary>
        /// <returns>The voice state token</returns>
        public VoiceStateToken GetCurrentStateToken()
        {
            // The token holds a single parameter entry: the as-tone parameter at index 0 with its
            // current instrument value. This is the same parameter that ClearVoiceState and
            // EnableSpeech overwrite.
            return new VoiceStateToken(
                Name,
                new List<ParameterToken>
                    {
                        new ParameterToken(
                            m_memoryTypeID,
                            m_asToneParameter,
                            0,
                            ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter))
                    });
        }

        /// <summary>
        /// Resets the voice state back to tone
        /// </summary>
        public void ClearVoiceState()
        {            
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_asToneParameter, (double)SpeechOrToneTypes.Tone);
        }

        /// <summary>
        /// Enables the speech cues for fall management when going from tone to speech in taper recovery
        /// </summary> 
        public void EnableSpeech()
        {
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_asToneParameter, (double)SpeechOrToneTypes.Speech);
        }

        /// <summary>
        /// Gets the device types supported by this class
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get
            {
                return new[]
                    {
                        CrosBiCrosDeviceType.BiCros,
                        CrosBiCrosDeviceType.Cros
                    };
            }
        }

        /// <summary>
        /// Called after the parent association has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // Starts with one position of value 0, which GetPresentationType reads as tone, until
            // UpdateTaper supplies the phrase data.
            m_taper = new Taper(new double[] { 0 }); 

            SetEnabled(false); //when we Refresh we will account for enabled noise device state

            // Fills the performance list for the one-entry taper with the fixed "Tone Series"
            // text. Entry 0 of that list becomes the current performance string.
            m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(this.Name, new[] { "Tone Series" }, this.Taper);

            m_performanceString = m_performanceStringList[0];
            m_performanceListFilled = true;

            // Keeps one voice flag per taper entry, all false here because the seeded taper holds
            // no phrase.
            m_positionsForVoice = new List<bool>();
            for (int i = 0; i < m_taper.Count; ++i)
            {
                m_positionsForVoice.Add(false);
            }
        }

        /// <summary>
        /// Rebuilds the one-entry taper from the supplied phrases. The first phrase in list order
        /// whose master ID is listed under m_name supplies the taper value, the voice flag and the
        /// performance string. For example, with m_name "FallManagementAlertSentIndicatorFrequency"
        /// and a list holding a master-63 phrase ahead of a master-67 phrase, the taper becomes the
        /// 63 phrase's VoicePhraseID and the text comes from kIND_FAL_PHR_AlertSent. When nothing
        /// matches, the taper is [0] and the text is "Tone Series".
        /// </summary>
        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            // Position 0 is the only valid position after the rebuild, so it also serves as the
            // fallback position.
            m_defaultFrequencyPosition = 0;
            m_taper.Clear();
            m_positionsForVoice.Clear();

            // Kept for SetTranslatedTextField, which looks up phrase text by the voice phrase ID
            // stored in the taper.
            m_voiceSetPhraseData = data;

            // The query is deferred, so Any and First each enumerate data again.
            var selectedVoicePhrase = data.Where(
                phrase =>
                FallManagementIndicatorFrequencyNameToVoicePhraseMasterMap[m_name].Contains(phrase.VoicePhraseMaster));

            if (selectedVoicePhrase.Any())
            {
                var firstVoicePhrase = selectedVoicePhrase.First();
                m_taper.Add(firstVoicePhrase.VoicePhraseID);
                m_positionsForVoice.Add(true);
                m_voicePhraseType = firstVoicePhrase.VoicePhraseType;

                m_performanceString = GetPerformanceStringFromVoicePhrase(firstVoicePhrase);
            }
            else
            {
                m_taper.Add(0);
                m_positionsForVoice.Add(false);
                m_performanceString = "Tone Series";
            }

            m_performanceStringList =
                    ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                        m_name, new[] { m_performanceString }, Taper);
            // Tooltips show the same texts as the performance list.
            m_ToolTipList = m_performanceStringList;
            m_performanceListFilled = true;

            SetEnabled(false); //will account for enabled presentation device state

            // With a one-entry taper, any stored position of 1 or more is out of range and is
            // moved back to 0. OnTaperChanged is raised only after the taper, the strings and the
            // position agree.
            if (m_position >= m_taper.Count)
            {
                SetPositionInternally(m_defaultFrequencyPosition);
            }
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Rewrites the global voice notification entries when the voice language changes. Language
        /// 0 zeroes the address, syllabus length and syllabus entries at this indicator's stored
        /// speech index. Any other value reloads the matching phrase from that speech set.
        /// TranslatedPhrase is then refreshed for the current position.
        /// </summary>
        public void UpdatePhraseSpecificationOnVoiceLanguageChanged()
        {
            int voiceLanguage = (int)ParentInstrument.Adjustments["VoiceLanguage"].Value;
            if (voiceLanguage == 0)  // "No Speech Set" is always SpeechSetIndex 0
            {
                int speechSetId = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION, ParamIdentifier.VOICE_NOTIFICATION_SPOKEN_PHRASE_DATA_EEPROM_ADDRESS, speechSetId, 0);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION, ParamIdentifier.VOICE_NOTIFICATION_SPEECH_SYLLABUS_LENGTH, speechSetId, 0);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION, ParamIdentifier.VOICE_NOTIFICATION_SPEECH_SYLLABUS, speechSetId, 0);
            }
            else
            {
                SetSpeechParameters(voiceLanguage);   // Voice Language Index == Speech Set ID
            }

            SetTranslatedTextField(m_position);
        }

        /// <summary>
        /// Re-reads the presented value from the instrument. In speech mode it is the voice ID
        /// stored at this indicator's speech index; otherwise newValue stays double.MinValue.
        /// Because the taper has one position, the only line that can change is 0.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double origValue = Value;
            double newValue = double.MinValue;
            int currentPosition = this.Position;

            int currentLineOfChange = int.MinValue;
            int noiseAsTone = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter, 0);            
            currentLineOfChange = 0; // Indicator frequency should be position 0
            if (noiseAsTone == (int)SpeechOrToneTypes.Speech)
            {
                int indexSpeech = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter, 0);
                newValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION, ParamIdentifier.VOICE_NOTIFICATION_SPOKEN_PHRASE_VOICE_ID, indexSpeech);
            }
            SetTranslatedTextField(currentLineOfChange);

            // An untrusted sync at position 0 re-applies the position when the instrument value
            // differs from Value. In tone mode newValue stays double.MinValue, so the position is
            // re-applied whenever Value holds anything else.
            if ((currentPosition == currentLineOfChange)
                && (!trusted)
                && (origValue != newValue))
            {
                // Position change events from the indicator manager are suppressed only around the
                // internal re-apply. The earlier suppression state is put back rather than forced
                // to false, so any outer suppression stays in effect.
                var originalSuppressState = ParentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                ParentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;

                OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, currentLineOfChange, currentLineOfChange));

                ParentInstrument.IndicatorMgr.SuppressPositionChangeEvents = originalSuppressState;
            }
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e, bool internalChange)
        {
            // Speech parameters are written only when the new position presents a voice, with the
            // current VoiceLanguage value used as the speech set ID. The performance string and
            // the translated phrase are refreshed for both tone and voice.
            if (GetPresentationType(e.NewPosition) == IndicatorPresentationType.Voice)
            {
                int voiceLanguage = (int)ParentInstrument.Adjustments["VoiceLanguage"].Value;
                SetSpeechParameters(voiceLanguage);
            }

            CalculateAndSetPerformanceString(e.NewPosition);

            SetTranslatedTextField(e.NewPosition);
        }

        /// <summary>
        /// The position argument is not read. The choice rests only on the first taper entry, which
        /// is enough because the taper keeps one entry, and any nonzero phrase ID there means
        /// voice.
        /// </summary>
        protected override IndicatorPresentationType GetPresentationType(int position)
        {
            if (m_taper[0] != 0)
            {
                return IndicatorPresentationType.Voice;
            }

            return IndicatorPresentationType.Tone;   
        }

        /// <summary>
        /// Decodes the voice directory from the global voice notification data block. It uses the
        /// block's base address, its byte length and the integer memory environments of the base
        /// memories, limited to the phrase types the instrument supports.
        /// </summary>
        private void SetSpeechParameters(int voiceSetID)
        {
            //put the correct phrase in the speech parameters
            var voiceSetPhrases =
                ((EngineeringInstrument)this.ParentHIAInstrument).FirmwareData.MemoryBlockCollection.CreateOrFind(
                    MemoryTypeID.GLOBAL_VOICE_NOTIFICATION_DATA);

            Collection<VoiceNotificationDirectoryEntry> voiceDirectoryEntries;
            ushort[] speechSyllabus;
            var memoryEnvironments = ((AudiologyInstrumentBase)this.ParentHIAInstrument).BaseMemories
                .Select(mem => (int)mem.MemoryEnvironment).ToList();
            var supportedPhraseTypes =
                CommonAdjustmentFunctions.Tesla.GetVoiceIndicatorPhraseTypesThisInstrumentSupports(
                    (IAudiologyInstrument)this.ParentHIAInstrument);
            VoicePhraseDataHandler.GetInstance(voiceSetID, supportedPhraseTypes).GetVoiceNotificationData(
                voiceSetPhrases.MemoryBlockSpecification.BaseInstrumentAddress,
                (uint)((IByteBuffer)voiceSetPhrases).Length,
                out voiceDirectoryEntries,
                out speechSyllabus,
                memoryEnvironments);

            // Only the first directory entry whose master ID is listed for m_name is written, each
            // value at that entry's own SpeechSetIndex. When no entry matches, none of the three
            // parameters is written and their earlier values stay.
            var phrase = voiceDirectoryEntries.FirstOrDefault(
                d => FallManagementIndicatorFrequencyNameToVoicePhraseMasterMap[m_name].Contains(d.VoicePhraseMasterID));

            if (phrase != null)
            {
                // 10835 (speechIndex) (0-detailed info or "no speech chosen if no list", or this alert's #)
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION,
                    ParamIdentifier.VOICE_NOTIFICATION_SPOKEN_PHRASE_DATA_EEPROM_ADDRESS,
                    phrase.SpeechSetIndex, phrase.SpeechSetEEPROMAddress);

                // 10837 (speechSyllabusLengthIndex) (0-detailed info or "no speech chosen if no list", or this alert's #)
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION,
                    ParamIdentifier.VOICE_NOTIFICATION_SPEECH_SYLLABUS_LENGTH,
                    phrase.SpeechSetIndex, phrase.SpeechSetSyllabusLength);

                // 10836 (speechSyllabusIndex) (0-detailed info or "no speech chosen if no list", or this alert's #)
                ParentHIAInstrument.SetParamValue(MemoryTypeID.GLOBAL_VOICE_NOTIFICATION,
                    ParamIdentifier.VOICE_NOTIFICATION_SPEECH_SYLLABUS,
                    phrase.SpeechSetIndex, phrase.SpeechSetSyllabusID);
            }
        }

        /// <summary>
        /// Maps each of the six phrase master IDs to its translated label. Any other master returns
        /// the phrase's raw text inside the "zzz ( ... )" wrapper, untranslated. Calls from
        /// UpdateTaper never reach the default, because its filter uses these same six IDs.
        /// </summary>
        private static string GetPerformanceStringFromVoicePhrase(VoiceSetPhrase voiceSetPhrase)
        {
            InspireStringEnums.AudiologyStringKeys key;
            switch (voiceSetPhrase.VoicePhraseMaster)
            {
                case AlertCancelledId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_AlertCancelled;
                    break;
                case AlertReceivedId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_AlertReceived;
                    break;
                case AlertSentId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_AlertSent;
                    break;
                case CancelledId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_Cancelled;
                    break;
                case ReceivedId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_Received;
                    break;
                case SentId:
                    key = InspireStringEnums.AudiologyStringKeys.kIND_FAL_PHR_Sent;
                    break;
                default:
                    return "zzz ( " + voiceSetPhrase.Text + " )";
            }

            return AudiologyTranslator.GetString(key);
        }

        private static string GetAlertAdjustmentName(IndicatorID indicatorId)
        {
            switch (indicatorId)
            {
                case IndicatorID.AlertSent:
                    return "FallManagementAlertSentCueEnabled";

                case IndicatorID.AlertReceived:
                    return "FallManagementAlertReceivedCueEnabled";

                case IndicatorID.AlertCancelled:
                    return "FallManagementAlertCancelledCueEnabled";

                default:
                    throw new InvalidOperationException(
                        string.Format(
                            System.Globalization.CultureInfo.InvariantCulture,
                            "Unknown indicatorID for FallManagementCueEnabledAdjustment: {0}",
                            indicatorId));
            }
        }

        /// <summary>
        /// When the presentation is voice, position must be a valid taper index, because the taper
        /// value there is read as the phrase ID. If several phrases share that ID, the first one's
        /// text is used. For example, a stored text of "Sent" in quotes becomes Sent.
        /// </summary>
        private void SetTranslatedTextField(int position)
        {
            string translatedPhrase = "";

            if (GetPresentationType(position) == IndicatorPresentationType.Voice
                && m_voiceSetPhraseData != null)
            {
                double id = m_taper[position];
                var translatedString =
                    m_voiceSetPhraseData.Where(x => x.VoicePhraseID == id).Select(y => y.Text).FirstOrDefault();

                if (translatedString != null)
                {
                    translatedPhrase = translatedString.Replace("\"", "");
                }
            }

            TranslatedPhrase = translatedPhrase;
        }
    }
}
