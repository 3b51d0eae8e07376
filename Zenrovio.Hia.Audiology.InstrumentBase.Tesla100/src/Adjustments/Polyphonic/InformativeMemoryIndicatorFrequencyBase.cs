/*
 * Lets one hearing-instrument memory choose its indicator: a tone, or a spoken phrase from the
 * current voice set. The indicator's list of choices starts with the base entries from the taper
 * lookup, and phrase IDs from the voice set are appended after them, filtered by memory
 * environment, telephone mode and the exclusion tables. A parallel array records the presentation
 * type of each position, and most methods index it by position alongside m_taper and
 * m_performanceStringList. A position change writes either tone parameters or voice wave bytes
 * plus speech index entries to the instrument, and OnSyncPositionWithParameters reverses this by
 * reading those parameters back into a position. OnParentSet must run first, because it fills the
 * memory type ID, the taper and the type array that everything else reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.Services;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using VoicePhraseDataHandler = Zenrovio.Hia.Engineering.Instrument.VoicePhraseDataHandler;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Abstract base for the memory indicator adjustment; subclasses supply MemoryIndex through its
    /// protected setter, and IsTelephone, the taper name and most parameter reads depend on that
    /// index being set before OnParentSet runs.
    /// </summary>
    public abstract class InformativeMemoryIndicatorFrequencyBase : HIABeepTonesFrequencyAdjustmentBase, IMemoryVoicePhraseAdjustment, IVoiceParameterTokenizer, IRefreshPositionBasedOnMemoryEnvironment
    {
        /// <summary>
        /// Start index and tone count of the pure-tone entries in the TST for the two fixed
        /// indicator IDs, computed once per instance; GetWarbleToneFrequencies picks one pair
        /// according to IsTrulinkOrStreamBoostMemory.
        /// </summary>
        private readonly int _tstWarbleToneSpecificationIndexTrulinkStreamBoost = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.TrulinkStreamBoostLoudness, IndicatorPresentationType.PureTone);
        private readonly int _tstWarbleToneCountTrulinkStreamBoost = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.TrulinkStreamBoostLoudness, IndicatorPresentationType.PureTone);
        private readonly int _tstWarbleToneSpecificationIndexTelephone = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorID.TelephoneLoudness, IndicatorPresentationType.PureTone);
        private readonly int _tstWarbleToneCountTelephone = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorID.TelephoneLoudness, IndicatorPresentationType.PureTone);
        /// <summary>
        /// Phrases read through ExcludedPhraseList when the non-telephone taper is built; any
        /// candidate whose VoicePhraseMaster casts to a member of this list is dropped before
        /// positions are numbered, unlike ExcludedPhrasesDictionary entries, which are kept but
        /// disabled.
        /// </summary>
        protected List<MemoryIndicatorPhrases> _excludedPhraseList;
        /// <summary>
        /// Phrase master kept among the extra phrases under the special rules of UseSpecialVARules,
        /// even though it has a default environment.
        /// </summary>
        private const int NormalVoicePhraseMaster = 44;
        /// <summary>
        /// Phrase master used as the default phrase under the special rules, and removed from the
        /// alphabetical list so it does not appear twice.
        /// </summary>
        private const int HomeVoicePhraseMaster = 32;
        /// <summary>
        /// Taken from the parent instrument in OnParentSet; its only use here is to supply
        /// m_memoryTypeID for MemoryIndex.
        /// </summary>
        protected MemoryIndicatorManager _memoryIndicatorManager;
        /// <summary>
        /// Sub-taper holding only the first contiguous run of SilenceOrUndefined values;
        /// EnsurePureToneTaper builds it on demand and UpdateTaper nulls it, so it always reflects
        /// the latest taper layout.
        /// </summary>
        private Taper _pureToneTaper;
        // Fitting logic requires that we do not process pure tones at all so we use an index offset.
        private int _pureToneTaperOffset;
        /// <summary>
        /// Presentation type per taper position, index-aligned with m_taper; it is replaced
        /// whenever the taper is rebuilt and can hold trailing slots beyond Taper.Count when
        /// phrases are filtered out after it is sized.
        /// </summary>
        private IndicatorPresentationType[] _taperPresentationType;
        /// <summary>
        /// Phrase master of the voice position that was selected before new phrase data arrived, or
        /// -1 if that position was not Voice; the rebuild uses it to find the same phrase, under
        /// its new VoicePhraseID, in another voice set.
        /// </summary>
        private int _oldVoicePhraseMaster;
        /// <summary>
        /// Voice phrase masters that are disabled, keyed by voice set.
        /// </summary>
        public static readonly Dictionary<int, List<int>> ExcludedPhrasesDictionary = new Dictionary<int, List<int>>()
        {
            {147, new List<int>(){ 56 } },
            {148, new List<int>(){ 56 } },
            {151, new List<int>(){ 32, 56 } },
            {152, new List<int>(){ 32, 56 } },
            {153, new List<int>(){ 56 } },
            {154, new List<int>(){ 56 } },
            {155, new List<int>(){ 56 } },
            {156, new List<int>(){ 56 } },
            {157, new List<int>(){ 56 } },
            {158, new List<int>(){ 56 } },
            {159, new List<int>(){ 56 } },
            {160, new List<int>(){ 56 } },
            {161, new List<int>(){ 56 } },
            {162, new List<int>(){ 56 } },
            {163, new List<int>(){ 56 } },
            {164, new List<int>(){ 56 } },
            {165, new List<int>(){ 56 } },
            {166, new List<int>(){ 56 } },
            {167, new List<int>(){ 56 } },
            {168, new List<int>(){ 56 } },
            {169, new List<int>(){ 43, 56 } },
            {170, new List<int>(){ 43, 56 } },
            {171, new List<int>(){ 56 } },
            {172, new List<int>(){ 56 } },
            {173, new List<int>(){ 56 } },
            {174, new List<int>(){ 56 } },
            {175, new List<int>(){ 56 } },
            {176, new List<int>(){ 56 } },
            {177, new List<int>(){ 31, 36, 56 } },
            {178, new List<int>(){ 31, 36, 56 } },
            {179, new List<int>(){ 56 } },
            {180, new List<int>(){ 56 } },
            {181, new List<int>(){ 56 } },
            {182, new List<int>(){ 56 } },
            {183, new List<int>(){ 58, 56 } },
            {184, new List<int>(){ 58, 56 } },
            {185, new List<int>(){ 56 } },
            {186, new List<int>(){ 56 } },
            {187, new List<int>(){ 56 } },
            {188, new List<int>(){ 56 } },
            {189, new List<int>(){ 56 } },
            {190, new List<int>(){ 56 } },
            {191, new List<int>(){ 56 } },
            {192, new List<int>(){ 56 } },
            {193, new List<int>(){ 56 } },
            {194, new List<int>(){ 56 } },
            {195, new List<int>(){ 56 } },
            {196, new List<int>(){ 56 } },
            {197, new List<int>(){ 43, 56 } },
            {198, new List<int>(){ 43, 56 } },
            {199, new List<int>(){ 38, 56 } },
            {200, new List<int>(){ 38, 56 } },
            {201, new List<int>(){ 56 } },
            {202, new List<int>(){ 56 } },
            {203, new List<int>(){ 56 } },
            {204, new List<int>(){ 56 } },
            {205, new List<int>(){ 56 } },
            {208, new List<int>(){ 56 } },
            {209, new List<int>(){ 56 } },
            {210, new List<int>(){ 56 } },
            {211, new List<int>(){ 56 } }
        };
        private int VoiceSetID
        {
            // The VoiceLanguage adjustment's value doubles as the voice set ID, which keys both
            // ExcludedPhrasesDictionary and the VoicePhraseDataHandler instance.
            get { return (int)ParentInstrument.Adjustments[nameof(VoiceLanguage)].Value; }
        }

        private List<MemoryIndicatorPhrases> ExcludedPhraseList
        {
            get { return _excludedPhraseList; }
        }

        /// <summary>
        /// Gets the number phrase from index.
        /// </summary>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException">Unsupported memory index</exception>
        protected static MemoryIndicatorPhrases GetNumberPhrase(int memoryIndex)
        {
            // Memory indices 0 to 3 map to phrases One to Four and any other index throws;
            // UpdateTaper routes indices 4 and 5 away from the callers of this method, so only
            // ordinary memories reach it.
            switch (memoryIndex)
            {
                case 0:
                    return MemoryIndicatorPhrases.One;
                case 1:
                    return MemoryIndicatorPhrases.Two;
                case 2:
                    return MemoryIndicatorPhrases.Three;
                case 3:
                    return MemoryIndicatorPhrases.Four;
                default:
                    {
                        throw new NotSupportedException("Unsupported memory index");
                    }
            }
        }

        /// <summary>
        /// Gets the parent engineering instrument.
        /// </summary>
        private EngineeringInstrument ParentEngineeringInstrument
        {
            get { return (EngineeringInstrument)ParentHIAInstrument; }
        }

        /// <summary>
        /// Gets the currently translated phrase.
        /// </summary>
        /// <value>The name of the translated.</value>
        public string TranslatedPhrase
        {
            // Set only by SetTranslatedTextField: the phrase text without double quotes for a
            // voice position, and an empty string otherwise.
            get;
            private set;
        }

        /// <summary>
        /// Gets the index into the total memory set for this frequency.
        /// </summary>
        public int MemoryIndex { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether this adjustment is currently available, or if any supporting content is available.
        /// </summary>
        public override bool IsSpeechAvailable
        {
            get
            {
                // Scans positions up to Taper.Count and returns true at the first one that is
                // enabled and whose presentation type reports IsVoice(), so a voice entry that is
                // disabled by the exclusion table does not count.
                for (int i = 0; i < Taper.Count; i++)
                {
                    if (Taper.EnabledStates[i] && _taperPresentationType[i].IsVoice())
                    {
                        return true;
                    }
                } // for

                return false;
            }
        }

        /// <summary>
        /// Gets the number phrases 1-4.
        /// </summary>
        /// <value>The number phrases.</value>
        protected List<MemoryIndicatorPhrases> NumberPhrases => new List<MemoryIndicatorPhrases>
        {
            MemoryIndicatorPhrases.One,
            MemoryIndicatorPhrases.Two,
            MemoryIndicatorPhrases.Three,
            MemoryIndicatorPhrases.Four
        };

        /// <summary>
        /// Occurs when [parent instrument set].
        /// </summary>
        protected override void OnParentSet()
        {
            // The order matters: the memory type ID comes from the manager, and the taper name
            // depends on IsTelephone, which reads this memory's environment through the fitting
            // MDA.
            _memoryIndicatorManager = ((TeslaInstrument)m_parentInstrument).MemoryIndicatorMgr;
            m_memoryTypeID = _memoryIndicatorManager.GetIndicatorMemoryTypeID(MemoryIndex);
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(GetAdjustmentTaperName());
            _taperPresentationType = new IndicatorPresentationType[m_taper.Count];
            // Telephone base entries are typed PureTone and all others SilenceOrUndefined, the
            // same split that UpdateTaper and SetToneParameters use, so EnsurePureToneTaper finds
            // tone entries only for non-telephone memories.
            IndicatorPresentationType taperPresentationType = IsTelephone ? IndicatorPresentationType.PureTone : IndicatorPresentationType.SilenceOrUndefined;

            for (int i = 0; i < m_taper.Count; i++)
            {
                _taperPresentationType[i] = taperPresentationType;
            }
        }

        private string GetAdjustmentTaperName()
        {
            if (IsTelephone)
            {
                // A telephone memory uses its own taper, looked up as m_name with "_Telephone"
                // appended (for a name X, "X_Telephone"); the same name is passed when the
                // performance strings are filled, so taper and strings stay paired.
                return string.Format(CultureInfo.InvariantCulture, "{0}_Telephone", m_name);
            }
            else
            {
                return m_name;
            }
        }

        private MemoryEnvironment CurrentMemoryEnvironment
        {
            // Read fresh from the fitting MDA on every access, so IsTelephone, IndicatorType and
            // the taper variant change as soon as this memory's environment changes, with nothing
            // cached here.
            get { return ((IFittingMdaV1)ParentHIAInstrument.FittingMDA).GetMemoryEnvironment(MemoryIndex); }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            // The previous value and phrase are kept so that a sync which lands on the same
            // position can still tell whether the indicator content changed underneath it.
            double prevValue = Value;
            // Branches that force position 0 never read a value, so newValue stays at
            // Double.MinValue and takes part in the prevValue comparison below as is.
            double newValue = Double.MinValue;
            // On a trusted sync the taper is rebuilt for the current environment without moving
            // the position, so the value search below runs against this environment's phrase IDs.
            if (trusted)
            {
                //update first before searching for position.
                UpdateTaper(CurrentMemoryEnvironment, false);
            }

            //Find Position
            int prevPosition = Position;
            int newPosition = int.MinValue;
            // Phrase masters differ between positions that can share a number after a rebuild, so
            // a change of phrase is checked apart from the position.
            var prevVoicePhraseUniqueID = VoicePhraseUniqueID;

            // The as-tone flag decides how the parameters are read: SetSpeechWaveDataAndParameters
            // writes 0 for voice and SetToneParameters writes 1 for tones.
            var asTone = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter);

            if (IsTelephone)
            {
                // For voice, the memory's speech index selects an entry in the speech wave index
                // table, and that entry's syllabus ID is the value the taper holds as the phrase
                // ID.
                if (asTone == 0)
                {
                    var speechIndexParameterValue = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    newValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SyllabusID, speechIndexParameterValue);
                    // The second argument is the position returned when the value is absent, a
                    // behaviour that the -1 check in SetCorrectPosition depends on; here a missing
                    // phrase falls back to position 0.
                    newPosition = Taper.FindPositionForValue(newValue, 0);
                }
                else
                {
                    // A telephone memory in tone mode has only one meaningful tone choice, so the
                    // position is fixed at 0.
                    newPosition = 0;
                }
            }
            else
            {
                if (asTone == 0)
                {
                    var speechIndexParameterValue = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_speechIndexParameter);
                    newValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SyllabusID, speechIndexParameterValue);
                    newPosition = Taper.FindPositionForValue(newValue, 0);
                    // Records the phrase master of the syllabus just read, or 0 when the syllabus
                    // ID is not positive, so the comparison below can detect a changed phrase.
                    VoicePhraseUniqueID = newValue > 0
                        ? m_voiceSetPhraseData.FirstOrDefault(p => p.VoicePhraseID == (int)newValue).VoicePhraseMaster
                        : 0;
                }
                else if (IsTrulinkOrStreamBoostMemory)
                {
                    // These memories use only warble tones written elsewhere, so tone mode always
                    // maps to position 0.
                    newPosition = 0;
                }
                else
                {
                    //iterate through taper
                    var toneSpecificationIndexParameterValue = (int)ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter);
                    // The memory's tone specification index points into the tone specification
                    // table, and the frequency stored there is matched against the tone part of
                    // the taper.
                    newValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.ToneSpecificationIndices, m_frequencyFirmwareParameter, toneSpecificationIndexParameterValue);
                    EnsurePureToneTaper();
                    // Only the tone run is searched, so a frequency can never resolve to a voice
                    // phrase ID; for example, if the run began at taper position 2 and its match
                    // were index 1, the position would be 3.
                    newPosition = (_pureToneTaper.FindNearestPositionForValue(newValue)) + _pureToneTaperOffset;
                }
            }

            if (prevPosition != newPosition)
            {
                // Position-change events are suppressed while the position is updated from
                // hardware values, and the flag's previous value is restored afterwards rather
                // than cleared, so suppression set by a caller stays in force.
                bool origSuppress = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                SetPositionInternally(newPosition);
                m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = origSuppress;
            }
            else
            {
                //Need to reassert the position state if the value or phrase changed while the position stayed the same.
                if ((!trusted && prevValue != newValue) || prevVoicePhraseUniqueID != VoicePhraseUniqueID)
                {
                    bool origSuppress = m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents;
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = true;
                    // Runs the internal position-set handling with old and new both equal to the
                    // unchanged position, again with events suppressed.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(prevPosition, newPosition, newPosition));
                    m_parentInstrument.IndicatorMgr.SuppressPositionChangeEvents = origSuppress;
                }
            }
        }

        /// <summary>
        /// This is where Memory-fitting works. Because Informative Memory Indicators are just pure tones, we will let OnPositionChanged reload the parameters to the memory
        /// before sending this new one to the hardware.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs eventArgs, bool internalChange)
        {
            // Without this feature nothing is written, and the performance string and memory names
            // are left untouched as well.
            if (!ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingMemoryIndicatorTones))
            {
                return;
            }

            // Voice and PhraseVoice positions hold a VoicePhraseID as their taper value, so the
            // cast gives the phrase whose wave data is downloaded.
            if ((GetPresentationType(eventArgs.NewPosition) == IndicatorPresentationType.Voice ||
                GetPresentationType(eventArgs.NewPosition) == IndicatorPresentationType.PhraseVoice))
            {
                var voicePhraseId = (int)m_taper[eventArgs.NewPosition];
                SetSpeechWaveDataAndParameters(voicePhraseId);
            }
            else
            {
                // Every other presentation type, including SilenceOrUndefined and PureTone, is
                // written as tone parameters for this position.
                SetToneParameters(eventArgs.NewPosition);
            } // if I'm going to be speech

            // Runs after the parameter writes so the performance string and the names describe the
            // position now on the instrument.
            CalculateAndSetPerformanceString(eventArgs.NewPosition);
            UpdateMemoryNames(eventArgs.NewPosition);
        }

        /// <summary>
        /// Sets the tone parameters.
        /// </summary>
        /// <param name="position">The position.</param>
        private void SetToneParameters(int position)
        {
            // Tone mode is flagged first; for memories where IsTrulinkOrStreamBoostMemory is true
            // this flag is the only tone parameter written.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_asToneParameter, 1);
            // The acoustic level is captured before the tone writes so that it can be put back if
            // those writes altered it.
            var oldAcousticLevel = ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0);


            if (!IsTrulinkOrStreamBoostMemory)
            {
                // Same telephone-to-PureTone mapping as OnParentSet; it selects which range of the
                // tone specification table this indicator uses.
                var presentationType = IsTelephone ? IndicatorPresentationType.PureTone : IndicatorPresentationType.SilenceOrUndefined;
                var indicatorId = IndicatorIDExtensions.FromMemoryIndex(MemoryIndex);

                var toneSpecificationIndex = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(indicatorId, presentationType);
                var toneCount = CommonAdjustmentFunctions.GetToneCountInTST(indicatorId, presentationType);
                // Start index, tone count and repeat count all come from the TST for this memory's
                // indicator ID and are written unchanged to the memory.
                var repeatCount = CommonAdjustmentFunctions.GetToneRepeatCountInTST(indicatorId, presentationType);

                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter, toneSpecificationIndex);
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_NumberOfToneIterations, toneCount);
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_RepeatCount, repeatCount);

                // A telephone memory keeps the frequencies from the table; other memories get
                // polyphonic frequency parameters derived from the taper value at this position.
                if (!IsTelephone)
                {
                    CommonAdjustmentFunctions.Tesla.SetFrequencyParametersForPolyphonicPureToneIndicators(
                        ParentHIAInstrument,
                        indicatorId,
                        m_memoryTypeID,
                        Taper[position]);
                }
            } // if we're not for a TrulinkStreamBoostMemory
            // The level is restored only when it differs from the captured value, which avoids a
            // redundant parameter write.
            if (ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0) != oldAcousticLevel)
            {
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0, oldAcousticLevel);
            } // if actual and old values differ
        }

        /// <summary>
        /// Updates the memory names.
        /// </summary>
        /// <param name="position">The position.</param>
        private void UpdateMemoryNames(int position)
        {
            // TranslatedPhrase is updated first; then the naming service, if one is registered
            // (the null-conditional call skips it otherwise), refreshes the memory names.
            SetTranslatedTextField(position);
            ParentInstrument.ExternalServices.GetService<IMemoryEnvironmentNamingService>()?.RefreshMemoryNames();
        }

        public void ClearIndicatorBytes()
        {
            // Asks the data handler for the empty voice data for this memory's slot within the
            // VoiceIndicatorWaveData block, then writes those bytes at the entry's address as a
            // byte offset in the block, and finally stores the entry's syllabus ID in the speech
            // wave index table.
            var presentationTypes = CommonAdjustmentFunctions.Tesla.GetVoiceIndicatorPhraseTypesThisInstrumentSupports((IAudiologyInstrument)ParentHIAInstrument);
            var manager = VoicePhraseDataHandler.GetInstance(VoiceSetID, presentationTypes);
            var block = ParentEngineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.VoiceIndicatorWaveData);
            manager.GetEmptyVoiceNotificationDataForMemory(block.MemoryBlockSpecification.BaseInstrumentAddress, (uint)block.Length, MemoryIndex, out var entry, out var bytes);
            var eepromSpeechSetAddr = ParentEngineeringInstrument.GetByteOffsetAddress(MemoryTypeID.VoiceIndicatorWaveData, entry.SpeechSetEEPROMAddress);
            ParentEngineeringInstrument.SetMemoryValues(MemoryTypeID.VoiceIndicatorWaveData, eepromSpeechSetAddr, bytes);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SyllabusID, (int)entry.SpeechSetIndex, entry.SpeechSetSyllabusID, false);
        }

        /// <summary>
        /// Sets the speech wave data and parameters for the given voice phrase.
        /// </summary>
        /// <param name="voicePhraseID">The voice phrase uid to be updated.</param>
        /// <param name="updateSpecificationOnly">if set to <c>true</c> [update specification only].</param>
        /// <exception cref="System.Exception"></exception>
        private void SetSpeechWaveDataAndParameters(int voicePhraseID, bool updateSpecificationOnly = false)
        {
            // With updateSpecificationOnly set, as on a language change, the as-tone flag, the
            // wave bytes and VoicePhraseUniqueID are left alone and only the index table entries
            // are rewritten.
            if (!updateSpecificationOnly)
            {
                ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_asToneParameter, 0);
            }

            // Voice playback always gets a repeat count of 0, whichever mode is used.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_RepeatCount, 0);
            
            // The wave data block is created if it does not exist yet; its base address and length
            // bound where the handler may place this memory's phrase.
            var block = ParentEngineeringInstrument.FirmwareData.MemoryBlockCollection.CreateOrFind(MemoryTypeID.VoiceIndicatorWaveData);
            var presentationTypes = CommonAdjustmentFunctions.Tesla.GetVoiceIndicatorPhraseTypesThisInstrumentSupports((IAudiologyInstrument)ParentHIAInstrument);
            var manager = VoicePhraseDataHandler.GetInstance(VoiceSetID, presentationTypes);

            // The handler returns the index table entry and the bytes for this phrase and memory
            // slot; null bytes make the method throw below.
            manager.GetVoiceNotificationDataForPhrase(
                block.MemoryBlockSpecification.BaseInstrumentAddress,
                (uint)block.Length,
                voicePhraseID,
                MemoryIndex,
                out var voiceEntry,
                out var dataBytes);

            if (dataBytes != null)
            {
                // The three index table fields are written at the entry's SpeechSetIndex, which is
                // the slot OnSyncPositionWithParameters reads back through the memory's speech
                // index.
                ParentHIAInstrument.SetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SpeechSetSEEPROMAddr, (int)voiceEntry.SpeechSetIndex, voiceEntry.SpeechSetEEPROMAddress, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SyllabusLength, (int)voiceEntry.SpeechSetIndex, voiceEntry.SpeechSetSyllabusLength, false);
                ParentHIAInstrument.SetParamValue(MemoryTypeID.SpeechWaveDataIndices, ParamIdentifier.SpeechWaveDataIndices_SyllabusID, (int)voiceEntry.SpeechSetIndex, voiceEntry.SpeechSetSyllabusID, false);
                if (!updateSpecificationOnly)
                {
                    // The entry's EEPROM address is converted to a byte offset within the
                    // VoiceIndicatorWaveData block before the bytes are written.
                    var eepromSpeechSetAddr = ParentEngineeringInstrument.GetByteOffsetAddress(MemoryTypeID.VoiceIndicatorWaveData, voiceEntry.SpeechSetEEPROMAddress);

                    // In a cloud fitting the bytes are not written locally; they go out through
                    // the download request with the side name and the offset.
                    if (ParentInstrument.IsCloudFitting)
                    {
                        ParentInstrument.OnRemoteFittingVoiceIndicatorDownloadRequested(ParentInstrument.Side.ToString(), Convert.ToInt32(eepromSpeechSetAddr), dataBytes);
                    }
                    else
                    {
                        ParentEngineeringInstrument.SetMemoryValues(MemoryTypeID.VoiceIndicatorWaveData, eepromSpeechSetAddr, dataBytes);
                    }

                    // First throws InvalidOperationException if the voice set has no phrase with
                    // the entry's syllabus ID, because the syllabus ID is matched here as a
                    // VoicePhraseID.
                    VoicePhraseUniqueID = m_voiceSetPhraseData.First(p => p.VoicePhraseID == voiceEntry.SpeechSetSyllabusID).VoicePhraseMaster;
                }
            }
            else
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "Voice Indicator data for Voice Set ID -> {0} Memory Environment -> {1} either does not exist or is too large.", VoiceSetID, CurrentMemoryEnvironment));
            }
        }

        /// <summary>
        /// Gets the type of the presentation.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        protected override IndicatorPresentationType GetPresentationType(int position)
        {
            // Indexes the array directly, so the position must be below the length of the array
            // built by the last taper rebuild.
            return _taperPresentationType[position];
        }

        /// <summary>
        /// Sets the translated text field.
        /// </summary>
        /// <param name="position">The position.</param>
        private void SetTranslatedTextField(int position)
        {

            // Only Voice and PhraseVoice positions have a phrase to name; First throws if the
            // phrase data lacks the taper's ID, and quotation marks are removed from the text.
            if (_taperPresentationType[position] == IndicatorPresentationType.Voice || _taperPresentationType[position] == IndicatorPresentationType.PhraseVoice)
            {
                var id = m_taper[position];
                TranslatedPhrase = m_voiceSetPhraseData.Where(x => x.VoicePhraseID == id).Select(y => y.Text).First().Replace("\"", "");
            }
            else
            {
                TranslatedPhrase = "";
            }
        }

        /// <summary>
        /// Adjusts the performance string.
        /// </summary>
        /// <param name="position">The position.</param>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            // The list is indexed by position, and UpdateTaper refills it whenever the taper
            // changes, so the two lists must have the same layout.
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Syncs the alert adjustment after position change.
        /// </summary>
        /// <param name="oldPositionWasVoice">if set to <c>true</c> [old position was voice].</param>
        /// <param name="newPositionIsVoice">if set to <c>true</c> [new position is voice].</param>
        /// <param name="updateEnabledState">if True, update the alert's enabled state from its new position when changed.</param>
        public override void SyncAlertAdjustmentAfterPositionChange(bool oldPositionWasVoice, bool newPositionIsVoice, bool updateEnabledState = true)
        {
            // Nothing happens when no alert adjustment name is set or the adjustment is not found.
            if (m_indicatorAlertAdjustmentName != String.Empty && m_parentInstrument.Adjustments[m_indicatorAlertAdjustmentName] != null)
            {
                var alert = (HIAAdjustmentBase)m_parentInstrument.Adjustments[m_indicatorAlertAdjustmentName];
                // Gathers the other status indicators, excluding this one by frequency name; the
                // casts below treat every status indicator's Frequency as this base type.
                var indicators = m_parentInstrument.IndicatorMgr.Indicators.Values.Where(i => i.Group == IndicatorGroupType.Status && i.Frequency.Name != Name);
                var standardIndicators = indicators.Where(i => !((InformativeMemoryIndicatorFrequencyBase)(i.Frequency)).IsTelephone);
                var standardIndicatorAlerts = standardIndicators.Where(i => (i.Alert != null)).Select(i => i.Alert);
                var telephoneIndicators = indicators.Where(i => ((InformativeMemoryIndicatorFrequencyBase)(i.Frequency)).IsTelephone);
                var telephoneIndicatorAlerts = telephoneIndicators.Where(i => (i.Alert != null)).Select(i => i.Alert);

                // A group's alert position is On if any alert in that group is On, and Off
                // otherwise, including when the group has no alerts.
                int standardAlertPos = (standardIndicatorAlerts.Any(a => ((IPositionAdjustment)a).Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On) ? (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On : (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off);
                int telephoneAlertPos = (telephoneIndicatorAlerts.Any(a => ((IPositionAdjustment)a).Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On) ? (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On : (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off);

                int posToUseForAlerts;
                bool useTelephonePosition;

                // useTelephonePosition is true when another indicator in this indicator's own
                // group, telephone or standard, is voice and has its Enable adjustment On.
                if (IsTelephone)
                {
                    useTelephonePosition = telephoneIndicators.Any(i => i.IsVoice && ((IPositionAdjustment)i.Enable).Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On);
                    posToUseForAlerts = telephoneAlertPos;
                }
                else
                {
                    useTelephonePosition = standardIndicators.Any(i => i.IsVoice && ((IPositionAdjustment)i.Enable).Position == (int)Zenrovio.Hia.Audiology.Instrument.OnOff.On);
                    posToUseForAlerts = standardAlertPos;
                }

                // Leaving voice saves the alert position in m_savedSpeechCue and turns the alert
                // Off.
                if (oldPositionWasVoice && !newPositionIsVoice)
                {
                    m_savedSpeechCue = alert.Position;
                    alert.Position = (int)Zenrovio.Hia.Audiology.Instrument.OnOff.Off;
                }
                else if (!oldPositionWasVoice & newPositionIsVoice)
                {
                    // Entering voice copies the group's alert position when another voice
                    // indicator in the group is enabled, and otherwise restores m_savedSpeechCue;
                    // for example, a standard indicator whose standard neighbour is enabled voice
                    // with its alert On gets On, whatever was saved.
                    alert.Position = useTelephonePosition ? posToUseForAlerts : m_savedSpeechCue;
                }

                // The alert is enabled only while this indicator's current presentation is voice.
                if (updateEnabledState)
                    alert.SetEnabledInternal(CurrentPresentationType.IsVoice());
            }
        }

        /// <summary>
        /// Worked out on every call from the live memory environment, so there is no stale
        /// telephone state between environment changes.
        /// </summary>
        public MemoryIndicatorType IndicatorType => CurrentMemoryEnvironment.IsEnvironmentWithTelephoneIndicator()
            ? MemoryIndicatorType.Telephone
            : MemoryIndicatorType.MemoryChange;

        public bool IsTelephone => IndicatorType.Equals(MemoryIndicatorType.Telephone);


        public void SetDefaultIndicatorForMemoryCurrentEnvironment()
        {
            // Takes the environment from the parent instrument's memory object, whereas most other
            // paths here read it through the fitting MDA.
            MemoryEnvironment memoryEnvironment = ParentHIAInstrument.GetMemory(MemoryIndex).MemoryEnvironment;
            SetDefaultIndicatorForMemory(memoryEnvironment);
        }

        public void RefreshAvailableIndicators()
        {
            // Rebuilds the taper for the current environment and lets the rebuild move the
            // position.
            UpdateTaper(CurrentMemoryEnvironment);
        }

        /// <summary>
        /// Sets the default indicator for memory based on Memory Environment.
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment.</param>
        public void RefreshBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            SetDefaultIndicatorForMemory(memoryEnvironment);
        }

        public void SetDefaultIndicatorForMemory(MemoryEnvironment environment)
        {
            // The taper is always rebuilt for the given environment first, even when there is no
            // phrase data to pick a default from.
            UpdateTaper(environment);

            if (m_voiceSetPhraseData != null)
            {
                int newPosition;
                // Stays -1 when no default phrase is selected, for the tone, position-0 and
                // fallback cases.
                var defaultvoicephrase = -1;
                if (environment.IsEnvironmentWithTelephoneIndicator())
                {
                    if (m_voiceSetPhraseData.Count > 0)
                    {
                        // The telephone default is the phrase whose master is Phone_loud; First
                        // throws if the voice set has no such phrase, and a missing position falls
                        // back to 0.
                        defaultvoicephrase = m_voiceSetPhraseData.First(d => d.VoicePhraseMaster == (int)MemoryIndicatorPhrases.Phone_loud).VoicePhraseID;
                        newPosition = Taper.FindPositionForValue(defaultvoicephrase, 0);
                    }
                    else
                    {
                        newPosition = 0;
                    }
                }
                else if (IsTrulinkOrStreamBoostMemory)
                {
                    newPosition = 0;
                }
                else
                {
                    // If there is no phrase data, or the environment is DTC or Standard, the position falls
                    // back to the tone default.
                    if (m_voiceSetPhraseData.Count > 0 && environment != MemoryEnvironment.DTC && environment != MemoryEnvironment.Normal)
                    {
                        // The environment's default phrase is looked up in all phrase data, not
                        // only in the filtered taper candidates; if its ID is not in the taper,
                        // the search returns the last position.
                        defaultvoicephrase = GetVoicePhraseDefault(environment, m_voiceSetPhraseData, UseSpecialVARules(environment)).VoicePhraseID;
                        var lastindex = Taper.Count - 1;
                        newPosition = Taper.FindPositionForValue(defaultvoicephrase, lastindex);
                    }
                    else
                    {
                        // Tone fallback: UpdateTaper has just set this to 3 for ordinary memories.
                        newPosition = m_defaultFrequencyPosition;
                    }
                }

                // When the target equals the current position but the phrase differs,
                // PositionReset re-applies it instead of assigning the same number again.
                if ((VoicePhraseUniqueID != defaultvoicephrase) && (newPosition == Position))
                {
                    PositionReset();
                }
                else
                {
                    Position = newPosition;
                }
            }
        }

        public IndicatorPresentationType[] GetIndicatorPresentationType()
        {
            // Returns the live array, so callers see every later rebuild, and any change they make
            // to its elements lands in this adjustment's state.
            return _taperPresentationType;
        }

        public override void UpdateTaper(List<VoiceSetPhrase> data)
        {
            // Before the phrase data is replaced, the phrase master of a selected Voice position
            // is recorded, so the rebuild can find the same phrase in the new data; PhraseVoice
            // and tone positions record -1.
            if (m_voiceSetPhraseData != null && m_voiceSetPhraseData.Count > 0 && _taperPresentationType[m_position] == IndicatorPresentationType.Voice)
            {
                _oldVoicePhraseMaster = m_voiceSetPhraseData.First(x => x.VoicePhraseID == (int)m_taper[m_position]).VoicePhraseMaster;
            }
            else
            {
                _oldVoicePhraseMaster = -1;
            }
            // The new data is assigned before the rebuild, which reads m_voiceSetPhraseData; the
            // translated text is then refreshed for whatever position the rebuild left.
            m_voiceSetPhraseData = data;
            UpdateTaper(CurrentMemoryEnvironment);
            SetTranslatedTextField(m_position);
        }

        public void UpdatePhraseSpecificationOnVoiceLanguageChanged()
        {
            var voiceLanguageEnum = (int)ParentInstrument.Adjustments[nameof(VoiceLanguage)].Value;
            // A language value of 0 skips the wave index rewrite, but the memory names are
            // refreshed in every case.
            if (voiceLanguageEnum != 0)
            {
                IndicatorPresentationType presentationtype = CurrentPresentationType;
                if (presentationtype.IsVoice())
                {
                    // On a voice position the current taper value is the phrase ID, and only its
                    // index table entries are rewritten for the new language.
                    SetSpeechWaveDataAndParameters((int)Value, true);
                }
            }
            UpdateMemoryNames(m_position);
        }

        /// <summary>
        /// Updates the taper.
        /// </summary>
        /// <param name="newEnvironment">The new environment.</param>
        /// <param name="updatePosition">if set to <c>true</c> [update position].</param>
        private void UpdateTaper(MemoryEnvironment newEnvironment, bool updatePosition = true)
        {
            // excludedphrases stays null for voice sets missing from the table; both consumers
            // allow for null.
            ExcludedPhrasesDictionary.TryGetValue(VoiceSetID, out var excludedphrases);
            m_taper.Clear();
            // A fresh taper from the lookup holds only the base entries; the voice phrase IDs are
            // appended by the environment-specific builders below.
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(GetAdjustmentTaperName());
            // Drops the cached tone sub-taper so the next EnsurePureToneTaper call rescans the new
            // layout.
            _pureToneTaper = null;
            var names = new List<string>();
            if (IsTelephone)
            {
                // Telephone memories default to position 1, the first entry after the single base
                // tone when a default phrase is appended.
                m_defaultFrequencyPosition = 1;
                UpdateTaperForTelephone(names, excludedphrases, updatePosition);
            }
            else if (IsTrulinkOrStreamBoostMemory)
            {
                //TrulinkStreamBoostMemory only supports one phrase (warble tones). We will not include a position-1 option.
                m_defaultFrequencyPosition = 0;

                // These memories get no voice entries; every base entry is typed PureTone, so
                // EnsurePureToneTaper finds nothing to collect.
                _taperPresentationType = new IndicatorPresentationType[m_taper.Count];
                for (int i = 0; i < m_taper.Count; i++)
                {
                    _taperPresentationType[i] = IndicatorPresentationType.PureTone;
                }

                // no frequencies once we are warbling.
                m_adjustmentSupportsFrequencies = false;
            }
            else
            {
                // Ordinary memories fall back to position 3 when no phrase default applies.
                m_defaultFrequencyPosition = 3;
                UpdateTaperForMemoryEnvironment(newEnvironment, names, excludedphrases, updatePosition);
            }

            // names holds only the appended voice entries, in taper order, and is combined with
            // the taper to give one performance string per position.
            m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                GetAdjustmentTaperName(),
                names.ToArray(), Taper);
            // If the rebuilt taper is shorter than the old position (say position 7 against 6
            // entries), the position is reset to the default, but only when the caller allows
            // position changes.
            if (m_position >= Taper.Count & updatePosition)
            {
                SetPositionInternally(m_defaultFrequencyPosition);
            }
            // Marks the performance list as filled after each rebuild.
            m_performanceListFilled = true;
        }

        /// <summary>
        /// Whether to use specialty voice ID parsing rules for certain memory environments
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        private bool UseSpecialVARules(MemoryEnvironment env)
        {
            // The special rules apply only to the Home environment and only when the translator
            // reports the "VA" target audience.
            return env == MemoryEnvironment.Home && AudiologyTranslator.TargetAudience() == "VA";
        }

        /// <summary>
        /// Updates the taper for memory environment.
        /// </summary>
        /// <param name="newEnvironment">The new environment.</param>
        /// <param name="names">The names.</param>
        /// <param name="updatePosition">if set to <c>true</c> [update position].</param>
        private void UpdateTaperForMemoryEnvironment(MemoryEnvironment newEnvironment, List<string> names, List<int> excludephrases, bool updatePosition)
        {
            bool addNumbers = true;
            bool rebuildTaper = true;
            List<VoiceSetPhrase> nonDefaultUnFilteredData = new List<VoiceSetPhrase>();
            //if phrases are null or count = 0.. add nothing
            if (rebuildTaper || addNumbers)
            {
                if (m_voiceSetPhraseData != null)
                {
                    // Candidates are phrases of type 2 whose master is not in ExcludedPhraseList;
                    // with no phrase data the list stays empty and only base entries remain.
                    nonDefaultUnFilteredData = m_voiceSetPhraseData
               .Where(d => d.VoicePhraseType == 2 && !ExcludedPhraseList.Contains((MemoryIndicatorPhrases)d.VoicePhraseMaster)).ToList();
                }
            }

            // The array is sized for the base entries plus every candidate, before the default,
            // special-rule and Tinnitus filters run, so it can be longer than the final taper.
            var taperNumbered = nonDefaultUnFilteredData.Count + m_taper.Count;
            _taperPresentationType = new IndicatorPresentationType[taperNumbered];

            int taperPresentPosition = 0;
            // Base entries are typed SilenceOrUndefined; these are the tone positions that
            // EnsurePureToneTaper and the sync search use.
            for (; taperPresentPosition < m_taper.Count; taperPresentPosition++)
            {
                _taperPresentationType[taperPresentPosition] = IndicatorPresentationType.SilenceOrUndefined;
            }

            VoiceSetPhrase defaultPhrase = default(VoiceSetPhrase);
            // Voice entries are added only when candidates exist and the environment is neither
            // DTC nor Normal; otherwise the taper keeps just its tone entries.
            if (nonDefaultUnFilteredData.Any() && newEnvironment != MemoryEnvironment.DTC && newEnvironment != MemoryEnvironment.Normal)
            {
                //Numbers should always be first in taper
                if (addNumbers)
                {
                    // The number phrase for this memory goes first and is typed PhraseVoice; for
                    // MemoryIndex 2 that is Three. It is removed from the candidates so it cannot
                    // be added again, and First throws if the set lacks it.
                    var numberdata = nonDefaultUnFilteredData.First(p => p.VoicePhraseMaster == (int)GetNumberPhrase(MemoryIndex));
                    m_taper.Add(numberdata.VoicePhraseID);
                    names.Add(Translate(numberdata.VoicePhraseMaster, numberdata.VoicePhraseID));
                    _taperPresentationType[taperPresentPosition++] = IndicatorPresentationType.PhraseVoice;
                    nonDefaultUnFilteredData.Remove(numberdata);
                    defaultPhrase = numberdata;
                }

                var oldphrasename = -1;
                if (rebuildTaper)
                {
                    var runSpecialVARules = UseSpecialVARules(newEnvironment);
                    // DTCUser memories get no environment default, so defaultPhrase remains the
                    // number phrase, which SetCorrectPositionForDtc then selects.
                    if (newEnvironment.GetMemoryEnvironmentType() != MemoryEnvironmentType.DTCUser)
                    {
                        // The environment default follows the number phrase; it stays among the
                        // candidates, but the DefaultEnvironmentID filter below keeps it from
                        // appearing twice.
                        defaultPhrase = GetVoicePhraseDefault(newEnvironment, nonDefaultUnFilteredData, runSpecialVARules);
                        m_taper.Add(defaultPhrase.VoicePhraseID);
                        names.Add(Translate(defaultPhrase.VoicePhraseMaster, defaultPhrase.VoicePhraseID));
                        _taperPresentationType[taperPresentPosition++] = IndicatorPresentationType.Voice;
                    }

                    // Phrases tied to a default environment are left out of the alphabetical list,
                    // except that the special rules keep the NormalVoicePhraseMaster phrase and
                    // then drop the HomeVoicePhraseMaster phrase, which is already the default.
                    var nonDefaultData = nonDefaultUnFilteredData.Where(p => !p.DefaultEnvironmentID.HasValue || (runSpecialVARules && p.VoicePhraseMaster == NormalVoicePhraseMaster));
                    if (runSpecialVARules)
                    {
                        nonDefaultData = nonDefaultData.Where(p => p.VoicePhraseMaster != HomeVoicePhraseMaster);
                    }

                    if (!ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingTinnitus))
                    {
                        // Without tinnitus fitting, a phrase is dropped by its text "Tinnitus",
                        // not by its master.
                        nonDefaultData = nonDefaultData.Where(p => p.Text != "Tinnitus");
                    }
                    // The remaining phrases are added in order of their untranslated text; when
                    // one matches the phrase master recorded before the data change, its new ID is
                    // kept for SetCorrectPosition.
                    foreach (VoiceSetPhrase vsp in nonDefaultData.OrderBy(p => p.Text))
                    {
                        if (vsp.VoicePhraseMaster == _oldVoicePhraseMaster)
                        {
                            oldphrasename = vsp.VoicePhraseID;
                        }
                        m_taper.Add(vsp.VoicePhraseID);
                        names.Add(Translate(vsp.VoicePhraseMaster, vsp.VoicePhraseID));
                        _taperPresentationType[taperPresentPosition++] = IndicatorPresentationType.Voice;
                    }
                    // Excluded masters from ExcludedPhrasesDictionary stay in the taper but are
                    // disabled, so position numbers do not shift; the telephone builder removes
                    // them instead.
                    UpdateTaperEnabledStates(excludephrases, nonDefaultData);
                }
                if (updatePosition)
                {
                    // DTCUser memories always move to the number phrase; others try to keep the
                    // previously selected phrase.
                    if (newEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.DTCUser)
                    {
                        SetCorrectPositionForDtc(defaultPhrase, names);
                    }
                    else
                    {
                        SetCorrectPosition(defaultPhrase, oldphrasename, names);
                    }

                }
            }// end of if statement to restrict if there are total phrases
            // Ordinary memories are marked as supporting frequencies, unlike the telephone and
            // fixed-tone variants.
            m_adjustmentSupportsFrequencies = true;
        }

        /// <summary>
        /// Updates the enabled state for the current taper for all phrases that should not be present.
        /// </summary>
        /// <param name="excludephrases">List of exclusion phrases.</param>
        /// <param name="nonDefaultUnFilteredData">The filter phrases for this memory.</param>
        private void UpdateTaperEnabledStates(List<int> excludephrases, IEnumerable<VoiceSetPhrase> nonDefaultUnFilteredData)
        {
            // Exclusions are applied only when EnabledStates is as long as the taper; otherwise
            // nothing is disabled.
            if (m_taper.Count == m_taper.EnabledStates.Length)
            {
                foreach (VoiceSetPhrase vsp in nonDefaultUnFilteredData.OrderBy(p => p.Text))
                {
                    // The comparison with true treats a null exclusion list as excluding nothing.
                    if (excludephrases?.Contains(vsp.VoicePhraseMaster) == true)
                    {
                        var toSetPos = m_taper.FindPositionForValue(vsp.VoicePhraseID);
                        m_taper.EnabledStates[toSetPos] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default voice indicator phrase for a given memory environment and memory index from the data provided.
        /// </summary>
        /// <param name="newEnvironment">The new environment.</param>
        /// <param name="voicePhrases">The voice phrases.</param>
        /// <param name="runSpecialVARules">Whether to do special VA mapping rules</param>
        /// <returns>The default voice indicator phrase.</returns>
        private VoiceSetPhrase GetVoicePhraseDefault(MemoryEnvironment newEnvironment, List<VoiceSetPhrase> voicePhrases, bool runSpecialVARules)
        {
            // Precedence: special rules first, then the mixed-fitting fix, then the DTCUser number
            // phrase, then a match on environment ID; every FirstOrDefault branch returns
            // default(VoiceSetPhrase) when nothing matches.
            if (runSpecialVARules) // special VA mapping rules
            {
                return voicePhrases.FirstOrDefault(p => p.VoicePhraseMaster == HomeVoicePhraseMaster);
            }
            if (MixedFittingRequiresLoopNormalFix(newEnvironment))
            {
                return voicePhrases.FirstOrDefault(p => p.DefaultEnvironmentID == 30);
            }
            if (newEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.DTCUser)
            {
                // First throws if the number phrase is missing from the list it receives, which in
                // UpdateTaperForMemoryEnvironment has already had the number phrase removed.
                return voicePhrases.First(p => p.VoicePhraseMaster == (int)GetNumberPhrase(MemoryIndex));
            }

            // A phrase counts as the default when its DefaultEnvironmentID equals the
            // environment's integer value.
            return voicePhrases.FirstOrDefault(p => p.DefaultEnvironmentID == (int)newEnvironment);
        }

        /// <summary>
        /// Queries if a mixed fitting maps the home environment to normal (30) because the other side uses normal.
        /// </summary>
        /// <param name="newEnvironment">The new environment.</param>
        /// <returns>True if mixed loop is true.</returns>
        private bool MixedFittingRequiresLoopNormalFix(MemoryEnvironment newEnvironment)
        {
            // Each check returns false early, so the fix applies only to wireless families that
            // pass IsNapaOrNewer, only when the memory is not eligible for a telecoil environment,
            // and only for Home with an other side whose same memory is Normal.
            var productFamily = ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily;
            if (!productFamily.IsNapaOrNewer() || productFamily.IsWiredProductFamily())
            {
                return false;
            }

            if (MemoryBase.IsEligibleForTelecoilEnvironmentInList(ParentInstrument))
            {
                return false;
            }

            if (newEnvironment == MemoryEnvironment.Home)
            {
                var otherSide = ParentInstrument.GetOtherSideInstrument();
                if (otherSide == null)
                {
                    return false;
                }

                return otherSide.GetMemory(MemoryIndex)?.MemoryEnvironment == MemoryEnvironment.Normal;
            }

            return false;
        }

        /// <summary>
        /// Updates the taper for telephone.
        /// </summary>
        /// <param name="names">The names.</param>
        /// <param name="updatePosition">if set to <c>true</c> [update position].</param>
        private void UpdateTaperForTelephone(List<string> names, List<int> excludephrases, bool updatePosition)
        {
            var telephonephrases = new List<VoiceSetPhrase>();
            if (m_voiceSetPhraseData != null)
            {
                // Telephone candidates are phrases of type 2's counterpart, type 3; with no phrase
                // data the list stays empty.
                telephonephrases = m_voiceSetPhraseData.Where(d => d.VoicePhraseType == 3).ToList();
            }

            // Both queries are deferred over the type-3 list, so they keep reading that list after
            // the variable is reassigned; only the first phrase with a default environment is
            // used.
            IEnumerable<VoiceSetPhrase> defaultPhrases = telephonephrases.Where(p => p.DefaultEnvironmentID.HasValue).Take(1);
            IEnumerable<VoiceSetPhrase> nonDefaultPhrases = telephonephrases.Where(p => p.DefaultEnvironmentID == null);

            //Default phrase first.
            telephonephrases = defaultPhrases.Union(nonDefaultPhrases).ToList();

            // Sized before excluded phrases are skipped, so the array can have unused trailing
            // slots.
            var totalPhraseCount = telephonephrases.Count + m_taper.Count;

            _taperPresentationType = new IndicatorPresentationType[totalPhraseCount];
            int taperPresentPosition = 0;
            for (; taperPresentPosition < m_taper.Count; taperPresentPosition++)
            {
                // Telephone base entries are typed PureTone, which keeps them out of the tone
                // sub-taper.
                _taperPresentationType[taperPresentPosition] = IndicatorPresentationType.PureTone;
            }

            var oldphrasename = -1;
            if (telephonephrases.Any())
            {
                // First throws if there are telephone phrases but none has a default environment.
                VoiceSetPhrase defaultPhrase = defaultPhrases.First();
                m_taper.Add(defaultPhrase.VoicePhraseID);
                names.Add(Translate(defaultPhrase.VoicePhraseMaster, defaultPhrase.VoicePhraseID));
                _taperPresentationType[taperPresentPosition++] = IndicatorPresentationType.Voice;

                foreach (VoiceSetPhrase vsp in nonDefaultPhrases.OrderBy(p => p.Text).Except(defaultPhrases))
                {
                    // The previous phrase's new ID is recorded even when that phrase is excluded
                    // below; its lookup then fails and SetCorrectPosition falls back to the
                    // default phrase.
                    if (vsp.VoicePhraseMaster == _oldVoicePhraseMaster)
                    {
                        oldphrasename = vsp.VoicePhraseID;
                    }

                    // Unlike the non-telephone builder, excluded masters are not added at all
                    // here, so the positions after them shift down.
                    if (excludephrases == null || !excludephrases.Contains(vsp.VoicePhraseMaster))
                    {
                        m_taper.Add(vsp.VoicePhraseID);
                        names.Add(Translate(vsp.VoicePhraseMaster, vsp.VoicePhraseID));
                        _taperPresentationType[taperPresentPosition++] = IndicatorPresentationType.Voice;
                    }
                }
                if (updatePosition)
                {
                    SetCorrectPosition(defaultPhrase, oldphrasename, names);
                }
            }// end of if statement to restrict if there are total phrases

            // Telephone tapers do not offer frequency choices.
            m_adjustmentSupportsFrequencies = false;
        }

        /// <summary>
        /// Sets the position of the indicator phrase based on list of excluded phrases.
        /// </summary>
        /// <param name="defaultPhrase">The default phrase.</param>
        /// <param name="intendedphrase">The intendedphrase.</param>
        /// <param name="names">The names.</param>
        private void SetCorrectPosition(VoiceSetPhrase defaultPhrase, int intendedphrase, List<string> names)
        {
            // Acts only when the current position lies after the default phrase and a voice phrase
            // was selected before the rebuild; a current position on a tone or on the default is
            // left alone.
            var pos = m_taper.FindPositionForValue(defaultPhrase.VoicePhraseID);

            if (m_position > pos
                && _oldVoicePhraseMaster > 0)
            {
                // Example: base entries at 0 to 2 and the default at 3, with the old phrase found
                // again at 5; if the position is 6, it moves to 5 when 5 is enabled, and to 3 when
                // the phrase is gone (a lookup of -1 returns -1) or disabled.
                var newOldPos = m_taper.FindPositionForValue(intendedphrase, -1);

                if (newOldPos != m_position)
                {
                    // The performance strings are refilled before the position is set, because
                    // UpdateTaper fills them only after this method returns, and the position
                    // change indexes them.
                    m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                        GetAdjustmentTaperName(),
                        names.ToArray(), Taper);
                    SetPositionInternally(newOldPos != -1 && m_taper.EnabledStates[newOldPos] ? newOldPos : pos);
                }
            }
        }

        /// <summary>
        /// Sets the correct position for dtc.
        /// </summary>
        /// <param name="defaultPhrase">The default phrase.</param>
        /// <param name="names">The names.</param>
        private void SetCorrectPositionForDtc(VoiceSetPhrase defaultPhrase, List<string> names)
        {
            // DTC memories always move to the default phrase position when they are not on it
            // already.
            var pos = m_taper.FindPositionForValue(defaultPhrase.VoicePhraseID);

            if (pos != m_position)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(
                    GetAdjustmentTaperName(),
                    names.ToArray(), Taper);
                SetPositionInternally(pos);
            }
        }

        /// <summary>
        /// Ensure the pure tone taper is present and correct. The default taper is one long list, however we need part
        /// of it without the voice phrases.
        /// </summary>
        private void EnsurePureToneTaper()
        {
            // Rebuilt when missing or empty. The scan collects the first contiguous run of
            // SilenceOrUndefined entries and stops at the first other type after it; for types
            // PureTone, Silence, Silence, Voice, Silence the offset is 1 and the sub-taper holds
            // entries 1 and 2.
            if (_pureToneTaper == null || _pureToneTaper.Count == 0)
            {
                _pureToneTaperOffset = int.MinValue;
                List<double> pureToneList = new List<double>();
                for (int i = 0; i < Taper.Count; i++)
                {
                    if (_taperPresentationType[i] == IndicatorPresentationType.SilenceOrUndefined)
                    {
                        if (_pureToneTaperOffset == int.MinValue)
                        {
                            _pureToneTaperOffset = i;
                        }

                        pureToneList.Add(Taper[i]);
                    }
                    else if (pureToneList.Count > 0)
                    {
                        break;
                    }
                }

                _pureToneTaper = new Taper(pureToneList);
            }
        }

        private static string Translate(int voicePhraseMaster, int phraseID)
        {
            // Maps a phrase master to its localized label; any master not listed yields a marker
            // string, such as "zzz ( 60 )" for 60.
            switch (voicePhraseMaster)
            {
                case 13:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.One
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.N1);
                case 14:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Two
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.N2);
                case 15:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Three
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.N3);
                case 16:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Four
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.N4);
                case 44:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Normal
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LCG_READY_NORMAL_MEM);
                case 49:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Static
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Static);
                case 48:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Keep_on_driving
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.KOD);
                case 46:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Almost_there
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AlmstThr);
                case 31:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Roundabout_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.RndBanE);
                case 40:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Park_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ParkBanE);
                case 39:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Food_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.FoodBanE);
                case 32:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Home_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HomeBanE);
                case 33:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Night_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.NigBanE);
                case 55:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Answered_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AnswerBanE);
                case 56:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Unanswered_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ReturnOrUnanswered);
                case 45:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Announcement_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.AnnounceBanE);
                case 50:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Ringing_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.RingBanE);
                case 58:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Silence_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Silence);
                case 53:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Piano_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PianoBanE);
                case 29:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Top_Orleans_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TopOrleans);
                case 42:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Lennox_away_BanE
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LennoxAwayBanE);
                case 52:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Lennox_door_BanE
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.LennoxDoorBanE);
                case 35:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Cruise_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CruiseBanE);
                case 30:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Spartan_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SpartanLabel);
                case 47:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Sand_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SandLabel);
                case 41:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Horseshoes_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.HorseShoesBanE);
                case 28:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Cookies_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CookiesLabel);
                case 54:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Tablefan_BanE_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.TableFanBanE);
                case 17:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Phone_loud
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PhnLoudLabel);
                case 51:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Phone_quiet
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PhnOldLabel);
                case 34:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Mobile_phone
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MblPhnLabel);
                case 43:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Macaw_away_BanE
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.MacawAwayBanE);
                case 38:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Escargot_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.EscArgotBanE);
                case 37:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Bands_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.BandsBanE);
                case 36:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Apex_BanE_label
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ApexBanE);
                case 59:  // = Zenrovio.Hia.Audiology.Instrument.MemoryIndicatorPhrases.Tinnitus
                    return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Tinnitus);

                default:
                    return "zzz ( " + voicePhraseMaster + " )";
            }
        }

        /// <summary>
        /// Gets an array of frequencies for warble tones (two-tone flip) alerts.
        /// </summary>
        /// <returns>The engineering values of the warble tone frequencies.</returns>
        public int[] GetWarbleToneFrequencies()
        {
            // memoryIndex actually holds a tone count; with a count of 3 and a start index of 10,
            // the loop reads table entries 10, 11 and 12.
            int memoryIndex = IsTrulinkOrStreamBoostMemory ? _tstWarbleToneCountTrulinkStreamBoost : _tstWarbleToneCountTelephone;
            int specIndex = IsTrulinkOrStreamBoostMemory ? _tstWarbleToneSpecificationIndexTrulinkStreamBoost : _tstWarbleToneSpecificationIndexTelephone;
            int[] warbleToneEngineeringValues = new int[memoryIndex];
            for (int i = 0; i < warbleToneEngineeringValues.Length; i++)
            {
                warbleToneEngineeringValues[i] = (int)ParentHIAInstrument.GetParamValue(MemoryTypeID.ToneSpecificationIndices, m_frequencyFirmwareParameter, specIndex + i);
            }

            return warbleToneEngineeringValues;
        }

        /// <summary>
        /// Gets if this is a trulink memory or streamboost
        /// </summary>
        public bool IsTrulinkOrStreamBoostMemory
        {
            // Memory indices 4 and 5 are the two fixed-tone memories that every taper and sync
            // branch treats apart.
            get { return (MemoryIndex == 4) || (MemoryIndex == 5); } // trulink or streamboost memory
        }

        /// <summary>
        /// Gets or sets the voice phrase unique identifier.
        /// <para>This is not the actual position, because the position is not persisted. However, we don't have any reason
        /// to preserve the position when there is another routine that sets the max phrases and structures.</para>
        /// </summary>
        /// <value>
        /// The voice phrase unique identifier.
        /// </value>
        public int VoicePhraseUniqueID { get; set; }


        /// <summary>
        /// Gets the english voice phrase.
        /// </summary>
        /// <value>
        /// The english voice phrase.
        /// </value>
        public string EnglishVoicePhrase
        {
            get
            {
                // Casts the master to MemoryIndicatorPhrases; a value with no enum member prints
                // as its number.
                return ((MemoryIndicatorPhrases)VoicePhraseUniqueID).ToString();
            }
        }

        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            // Captures the as-tone flag, the tone specification index, the tone iteration count
            // and the repeat count, each at index 0 of this memory's parameters.
            List<ParameterToken> parameterTokens = new List<ParameterToken>() {new ParameterToken(m_memoryTypeID, m_asToneParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_asToneParameter)) ,
                 new ParameterToken(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_toneSpecificationIndexFirmwareParameter)) ,
                 new ParameterToken(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_NumberOfToneIterations, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_NumberOfToneIterations)) ,
                 new ParameterToken(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_RepeatCount, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.IndicatorToneAudioParameters_RepeatCount))};

            if (!IsTelephone)
            {
                // Non-telephone memories also capture amplitude and centre frequency for every
                // table entry in the indicator's SilenceOrUndefined tone range.
                var start = CommonAdjustmentFunctions.GetToneSpecificationIndexInTST(IndicatorIDExtensions.FromMemoryIndex(MemoryIndex), IndicatorPresentationType.SilenceOrUndefined);
                var count = CommonAdjustmentFunctions.GetToneCountInTST(IndicatorIDExtensions.FromMemoryIndex(MemoryIndex), IndicatorPresentationType.SilenceOrUndefined);
                for (var tt = 0; tt < count; tt++)
                {
                    parameterTokens.Add(new ParameterToken(MemoryTypeID.ToneSpecificationIndices, ParamIdentifier.ToneSpecificationIndices_PolyphonicToneVolumeAmplitude, start + tt,
                        ParentHIAInstrument.GetParamValue(MemoryTypeID.ToneSpecificationIndices, ParamIdentifier.ToneSpecificationIndices_PolyphonicToneVolumeAmplitude, start + tt)));
                    parameterTokens.Add(new ParameterToken(MemoryTypeID.ToneSpecificationIndices, ParamIdentifier.ToneSpecificationIndices_PolyphonicToneCenterFrequency, start + tt,
                         ParentHIAInstrument.GetParamValue(MemoryTypeID.ToneSpecificationIndices, ParamIdentifier.ToneSpecificationIndices_PolyphonicToneCenterFrequency, start + tt)));
                }
            }
            return new VoiceStateToken(Name, parameterTokens);
        }

        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            // Switches the memory back to tone mode at the default position, using that position's
            // taper value as the frequency source for non-telephone memories.
            SetToneParameters(m_defaultFrequencyPosition);
        }
    } // class
} // namespace
