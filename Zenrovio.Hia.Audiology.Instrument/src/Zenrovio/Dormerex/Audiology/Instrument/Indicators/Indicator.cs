/*
 * Builds the sounds a user can choose for each voice indicator and tracks how much of a fixed
 * memory budget the choices use. An Indicator fills its Sounds dictionary with fixed tones and
 * with voice phrase rows that IVoiceData returns for its language and type. The cue indicator
 * instead gets only the first cue row, already selected. Indicators keeps one Indicator per
 * VoiceIndicator, holding the cue apart, and listens to SelectedSoundChanged on each indicator in
 * its dictionary. On every change it recomputes PercentOccupied and enables or disables the
 * unselected sounds according to whether they still fit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Engineering.Data;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.Indicators
{
    #region Indicator Class

    /// <summary>
    /// The sounds available for one VoiceIndicator in one language, plus the current choice. Sounds
    /// is filled with Dictionary.Add, which throws on a repeated key, so two data rows with the
    /// same ID for one indicator would make construction fail.
    /// </summary>
    public class Indicator
    {
        private int _languageId;
        private VoiceIndicator _voiceIndicator;
        private Dictionary<SoundKey, Sound> _sounds;
        private Sound _selectedSound;
        private bool _enabled = true;

        /// <summary>
        /// Field initializers run before any constructor body, so this translated text is already
        /// set when GetToneSounds runs from the constructor.
        /// </summary>
        protected readonly string WarbleTone = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgWarbleTone);

        /// <summary>
        /// Leaves Sounds null and builds nothing. A subclass using this constructor has to assign
        /// Sounds before any fill method adds to it, as InstrumentIndicator does.
        /// </summary>
        protected Indicator()
        {
        }

        /// <summary>
        /// Sets VoiceIndicator and LanguageId first because every fill method queries by them.
        /// Sounds is created next because the fill methods add to it. The cue gets only its single
        /// sound. Every other indicator gets tones first and then voice sounds, and MemoryChange
        /// gets one combined sound per gender instead of one sound per phrase. GetCue may set
        /// SelectedSound here, but no handler can be subscribed yet, so that change reaches no one.
        /// </summary>
        public Indicator(VoiceIndicator voiceIndicator, int languageId)
        {

            VoiceIndicator = voiceIndicator;
            LanguageId = languageId;

            Sounds = new Dictionary<SoundKey, Sound>();

            if (VoiceIndicator == VoiceIndicator.Cue)
            {
                GetCue();
            }
            else
            {
                GetToneSounds();
                if ((VoiceIndicator == VoiceIndicator.MemoryChange))
                {
                    GetVoiceSoundsAndPhrases();
                }
                else
                {
                    GetVoiceSounds();
                }
            }
        }

        /// <summary>
        /// Indicators subscribes to SelectedSoundChanged to keep its memory total up to date.
        /// </summary>
        public event EventHandler SelectedSoundChanged;
        public event EventHandler SoundsChanged;
        public event EventHandler EnabledChanged;

        /// <summary>
        /// The null check is needed because raising an event that has no subscribers would throw
        /// NullReferenceException.
        /// </summary>
        protected virtual void OnSelectedSoundChanged(EventArgs e)
        {
            if (SelectedSoundChanged != null)
            {
                SelectedSoundChanged(this, e);
            }
        }

        protected virtual void OnSoundsChanged(EventArgs e)
        {
            if (SoundsChanged != null)
            {
                SoundsChanged(this, e);
            }
        }

        protected virtual void OnEnabledChanged(EventArgs e)
        {
            if (EnabledChanged != null)
            {
                EnabledChanged(this, e);
            }
        }

        public Dictionary<SoundKey, Sound> Sounds
        {
            get { return _sounds; }
            set { _sounds = value; }
        }

        public Sound SelectedSound
        {
            get { return _selectedSound; }
            // When there is no current selection, the value is always stored and the event always
            // fires, even when null is assigned to null. Otherwise the event fires only when
            // Sound.Equals reports a difference. Sound does not override Equals, so that
            // comparison is by reference.
            set
            {
                if (_selectedSound == null || !_selectedSound.Equals(value))
                {
                    _selectedSound = value;
                    OnSelectedSoundChanged(EventArgs.Empty);
                }
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    OnEnabledChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Returns a translated label for the indicator type. Values the switch does not list, such
        /// as Cue, give an empty string.
        /// </summary>
        public string Name
        {
            get
            {
                var translationKey = string.Empty;

                switch (VoiceIndicator)
                {
                    case VoiceIndicator.MemoryChange:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceMemoryChange);
                        break;
                    case VoiceIndicator.Standby:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceStandBy);
                        break;
                    case VoiceIndicator.SelfCheckPass:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceSelfTestOk);
                        break;
                    case VoiceIndicator.SelfCheckFail:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceSelfTestOk);
                        break;
                    case VoiceIndicator.LowBattery:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceLowBattery);
                        break;
                    case VoiceIndicator.Telephone:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceTelephoneMode);
                        break;
                    case VoiceIndicator.VolumeControl:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgVoiceVolumeControl);
                        break;
                    case VoiceIndicator.Shutdown:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgSoundShutdown);
                        break;
                    case VoiceIndicator.Reminder:
                        translationKey = AudiologyTranslator.GetString(AudiologyStringKeys.IndicatorMsgSoundReminder);
                        break;
                }
                return translationKey;
            }
        }

        public VoiceIndicator VoiceIndicator
        {
            get { return _voiceIndicator; }
            protected set { _voiceIndicator = value; }
        }

        public int LanguageId
        {
            get { return _languageId; }
            protected set { _languageId = value; }
        }

        /// <summary>
        /// Runs the constructor's fill again for a new language. The selection is cleared first,
        /// which raises SelectedSoundChanged so the owner's memory total stops counting this
        /// indicator's old sound. Only then are the old sounds dropped. GetToneSounds is virtual,
        /// so a subclass's tone list is used here too.
        /// </summary>
        internal virtual void RefreshSounds(int languageId)
        {
            LanguageId = languageId;

            SelectedSound = null;

            Sounds.Clear();

            if (VoiceIndicator == VoiceIndicator.Cue)
            {
                GetCue();
            }
            else
            {
                GetToneSounds();
                if ((VoiceIndicator == VoiceIndicator.MemoryChange))
                {
                    GetVoiceSoundsAndPhrases();
                }
                else
                {
                    GetVoiceSounds();
                }
            }
        }

        /// <summary>
        /// Adds one Voice sound per row that matches this language and the indicator's enum value,
        /// cast to int. For example, TEXT Hello with GENDERDESCRIPTION Female gives Text "Hello" -
        /// Female, and the FileName joins the language description, gender and text with an .mp3
        /// ending. Gender is parsed ignoring case, and a description that parses to no Gender name
        /// makes Enum.Parse throw ArgumentException.
        /// </summary>
        protected void GetVoiceSounds()
        {
            var language = new Language(LanguageId);

            var engineeringFactory = new EngineeringDataFactory();
            var voiceData = engineeringFactory.Create("IVoiceData") as IVoiceData;
            var dataTable = voiceData.GetVoicePhrasePerLanguageAndType(LanguageId, (int)VoiceIndicator);

            foreach (DataRow row in dataTable.Rows)
            {
                var sound = new Sound
                {
                    Id = (int)row["ID"],
                    Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\" - {1}", row["TEXT"], row["GENDERDESCRIPTION"]),
                    Size = (int)row["DATASIZEINBYTES"],
                    SoundType = SoundType.Voice,
                    FileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}_{2}.mp3", language.UnTranslatedText, row["GENDERDESCRIPTION"], row["TEXT"])
                };

                sound.Gender = (Gender)Enum.Parse(typeof(Gender), row["GENDERDESCRIPTION"].ToString(), true);
                Sounds.Add(new SoundKey(sound.SoundType, sound.Id), sound);
            }
        }

        /// <summary>
        /// Groups the rows by gender into one sound per gender instead of one per row. Each
        /// matching row becomes a Phrase holding that row's ID and size. Matching uses exact,
        /// case-sensitive comparison with the enum name. A gender with no matching rows produces no
        /// sound.
        /// </summary>
        protected void GetVoiceSoundsAndPhrases()
        {
            var language = new Language(LanguageId);

            var engineeringFactory = new EngineeringDataFactory();
            var voiceData = engineeringFactory.Create("IVoiceData") as IVoiceData;
            var dataTable = voiceData.GetVoicePhrasePerLanguageAndType(LanguageId, (int)VoiceIndicator);

            // One for male, one for female. 
            foreach (var genderName in Enum.GetNames(typeof(Gender)))
            {
                var sound = new Sound();
                var sb = new StringBuilder();
                var size = 0;
                foreach (DataRow row in dataTable.Rows)
                {
                    if (genderName == row["GENDERDESCRIPTION"].ToString())
                    {
                        var phrase = new Phrase();
                        phrase.PhraseId = (int)row["ID"];
                        phrase.Size = (int)row["DATASIZEINBYTES"];
                        sound.Phrases.Add(phrase);

                        sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\", ", row["TEXT"]);
                        size += (int)row["DATASIZEINBYTES"];
                    }
                }
                // Worked example: Female rows Hello (ID 7, 300 bytes) and Bye (ID 9, 200 bytes)
                // give Text "Hello", "Bye" - Female. The sound gets Size 500, Id 7 from its first
                // phrase, and a FileName ending in _Female_All.mp3.
                if (sound.Phrases.Count > 0)
                {
                    // Every appended phrase ends in a comma and a space, so this removes the
                    // separator left after the last phrase.
                    if (sb.ToString().EndsWith(", "))
                    {
                        sb.Remove(sb.Length - 2, 2);
                    }
                    sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, " - {0}", genderName);
                    sound.Id = sound.Phrases[0].PhraseId;
                    sound.Text = sb.ToString();
                    sound.Size = size;
                    sound.SoundType = SoundType.Voice;
                    sound.FileName = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}_All.mp3", language.UnTranslatedText, genderName);

                    sound.Gender = (Gender)Enum.Parse(typeof(Gender), genderName);
                    Sounds.Add(new SoundKey(sound.SoundType, sound.Id), sound);
                }
            }
        }

        /// <summary>
        /// VolumeControl, Shutdown and MemoryChange get five fixed tones, each keyed by its
        /// frequency from 500 to 3000. Every other type gets a single warble tone with id 0. All
        /// tones have Size 0, so they never use up memory. Their Selected flag is separate from
        /// Indicator.SelectedSound.
        /// </summary>
        protected virtual void GetToneSounds()
        {
            if (VoiceIndicator == VoiceIndicator.VolumeControl || VoiceIndicator == VoiceIndicator.Shutdown ||
                VoiceIndicator == VoiceIndicator.MemoryChange)
            {
                CreateTone(500, "500 Hz", 0, SoundType.Tone, true, true);
                CreateTone(1000, "1000 Hz", 0, SoundType.Tone, true, true);
                CreateTone(1500, "1500 Hz", 0, SoundType.Tone, true, true);
                CreateTone(2000, "2000 Hz", 0, SoundType.Tone, true, true);
                CreateTone(3000, "3000 Hz", 0, SoundType.Tone, true, true);
            }
            else
            {
                CreateTone(0, WarbleTone, 0, SoundType.Tone, true, true);
            }
        }

        private void CreateTone(int id, string text, int size, SoundType soundType, bool selected, bool enabled)
        {
            var sound = new Sound();
            sound.Id = id;
            sound.Text = text;
            sound.Size = size;
            sound.SoundType = soundType;
            sound.Selected = selected;
            sound.Enabled = enabled;
            Sounds.Add(new SoundKey(soundType, id), sound);
        }

        /// <summary>
        /// Uses only the first matching row. The sound is typed as a Tone with an empty FileName
        /// and becomes the selection straight away. When no rows match, the cue has no sounds and
        /// no selection.
        /// </summary>
        private void GetCue()
        {
            var engineeringFactory = new EngineeringDataFactory();
            var voiceData = engineeringFactory.Create("IVoiceData") as IVoiceData;
            var dataTable = voiceData.GetVoicePhrasePerLanguageAndType(LanguageId, (int)VoiceIndicator);

            if (dataTable.Rows.Count > 0)
            {
                var sound = new Sound();
                sound.Id = (int)dataTable.Rows[0]["ID"];
                sound.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\" - {1}", dataTable.Rows[0]["TEXT"],
                                           dataTable.Rows[0]["GENDERDESCRIPTION"]);
                sound.Size = (int)dataTable.Rows[0]["DATASIZEINBYTES"];
                sound.SoundType = SoundType.Tone;
                sound.FileName = string.Empty;
                sound.Gender = (Gender)Enum.Parse(typeof(Gender), dataTable.Rows[0]["GENDERDESCRIPTION"].ToString(), true);
                Sounds.Add(new SoundKey(sound.SoundType, sound.Id), sound);
                SelectedSound = sound;
            }
        }

        /// <summary>
        /// A key that is not in Sounds clears the selection instead of throwing. Both outcomes go
        /// through the SelectedSound setter and its change event.
        /// </summary>
        internal void SelectSound(SoundKey soundKey)
        {
            SelectedSound = Sounds.ContainsKey(soundKey) ? Sounds[soundKey] : null;
        }
    }
    #endregion

    #region Indicators Class

    /// <summary>
    /// Keeps one Indicator per VoiceIndicator and holds the cue in CueIndicator, outside the
    /// dictionary. Selection changes feed a single memory calculation against MaximumMemorySize.
    /// </summary>
    public class Indicators : Dictionary<VoiceIndicator, Indicator>
    {
        private IAudiologyInstrument _instrument;
        private Indicator _cueIndicator;
        private int _languageId;
        private int _percentOccupied;
        private int _maximumMemorySize;
        /// <summary>
        /// The budget that the summed Size values of all selected sounds are measured against.
        /// MaximumMemorySize is set only in the constructors.
        /// </summary>
        private const int DefaultMaxMemorySize = 10000;

        public event EventHandler PercentOccupiedChanged;
        public event EventHandler LanguageChanged;

        protected virtual void OnPercentOccupiedChanged(EventArgs e)
        {
            if (PercentOccupiedChanged != null)
            {
                PercentOccupiedChanged(this, e);
            }
        }

        /// <summary>
        /// Refreshes every indicator in the dictionary before raising LanguageChanged, so listeners
        /// already see the new language's sounds. Each refresh clears a selection and so triggers a
        /// memory recalculation.
        /// </summary>
        protected virtual void OnLanguageChanged(EventArgs e)
        {
            foreach (var indicator in Values)
            {
                indicator.RefreshSounds(LanguageId);
            }
            if (LanguageChanged != null)
            {
                LanguageChanged(this, e);
            }
        }

        /// <summary>
        /// Sets the field directly so that no LanguageChanged is raised during construction. Every
        /// VoiceIndicator value gets an indicator.
        /// </summary>
        public Indicators(int languageId)
        {
            _languageId = languageId;
            MaximumMemorySize = DefaultMaxMemorySize;
            GetIndicators();
        }

        /// <summary>
        /// Instrument has to be set before GetInstrumentIndictors, because that method reads the
        /// instrument's adjustments.
        /// </summary>
        public Indicators(int languageId, IAudiologyInstrument instrument)
        {
            _languageId = languageId;
            MaximumMemorySize = DefaultMaxMemorySize;
            Instrument = instrument;

            GetInstrumentIndictors();
        }

        public IAudiologyInstrument Instrument
        {
            get { return _instrument; }
            private set { _instrument = value; }
        }

        public int MaximumMemorySize
        {
            get { return _maximumMemorySize; }
            private set { _maximumMemorySize = value; }
        }

        public int PercentOccupied
        {
            get { return _percentOccupied; }
            private set
            {
                if (_percentOccupied != value)
                {
                    _percentOccupied = value;
                    OnPercentOccupiedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Assigning the current value does nothing. Any other value rebuilds the sounds of the
        /// dictionary indicators.
        /// </summary>
        public int LanguageId
        {
            get { return _languageId; }
            internal set
            {
                if (_languageId != value)
                {
                    _languageId = value;
                    OnLanguageChanged(EventArgs.Empty);
                }
            }
        }

        public Indicator CueIndicator
        {
            get { return _cueIndicator; }
            private set { _cueIndicator = value; }
        }

        /// <summary>
        /// The handler is attached only after each indicator is constructed, so the cue's
        /// preselection inside its constructor causes no recalculation. Later cue changes do cause
        /// one.
        /// </summary>
        private void GetIndicators()
        {
            foreach (var voiceIndicator in Enum.GetValues(typeof(VoiceIndicator)))
            {
                VoiceIndicator indicatorType = (VoiceIndicator)voiceIndicator;
                var indicator = new Indicator(indicatorType, LanguageId);
                indicator.SelectedSoundChanged += indicator_SelectedSoundChanged;

                if (indicatorType == VoiceIndicator.Cue)
                {
                    CueIndicator = indicator;
                }
                else
                {
                    Add(indicatorType, indicator);
                }
            }
        }

        /// <summary>
        /// In instrument mode the cue is a plain Indicator without the handler. For each other
        /// type, IndicatorAdjustments supplies the names of its enabled and frequency adjustments.
        /// The indicator is added only when the instrument has the enabled adjustment, so the
        /// dictionary can hold fewer entries than the enum has values.
        /// </summary>
        private void GetInstrumentIndictors()
        {
            var adjustments = new IndicatorAdjustments();

            foreach (VoiceIndicator voiceIndicator in Enum.GetValues(typeof(VoiceIndicator)))
            {
                if (voiceIndicator == VoiceIndicator.Cue)
                {
                    CueIndicator = new Indicator(voiceIndicator, LanguageId);
                }
                else
                {
                    var adjustment = adjustments[voiceIndicator];
                    if (Instrument.Adjustments[adjustment.EnabledAdjustment] != null)
                    {
                        var indicator = new InstrumentIndicator(Instrument, voiceIndicator, LanguageId, adjustment.EnabledAdjustment, adjustment.FrequencyAdjustment);
                        indicator.SelectedSoundChanged += indicator_SelectedSoundChanged;
                        Add(voiceIndicator, indicator);
                    }
                }
            }
        }

        /// <summary>
        /// Indicators without a selected sound are left out of the map. Each included indicator
        /// maps to a key built from its selected sound's type and id.
        /// </summary>
        public void GetSelectedIndicators()
        {
            var indicatorSelections = new IndicatorSelections(LanguageId);

            foreach (var indicator in Values)
            {
                if (indicator.SelectedSound != null)
                {
                    indicatorSelections.Selections.Add(indicator.VoiceIndicator, new SoundKey(indicator.SelectedSound.SoundType, indicator.SelectedSound.Id));
                }
            }
        }

        /// <summary>
        /// An indicator missing from the map loses its selection. A key that is not in an
        /// indicator's Sounds also clears it, through SelectSound. CueIndicator is not in Values
        /// and is left as it is.
        /// </summary>
        public void SetSelectedIndicators(IndicatorSelections selections)
        {
            foreach (var indicator in Values)
            {
                if (selections.Selections.ContainsKey(indicator.VoiceIndicator))
                {
                    indicator.SelectSound(selections.Selections[indicator.VoiceIndicator]);
                }
                else
                {
                    indicator.SelectedSound = null;
                }
            }
        }

        /// <summary>
        /// Adds up the Size of the cue's selection and of every dictionary selection. Example with
        /// the default 10000: selections of 3000 and 1234 use 4234 and leave 5766 free, and
        /// PercentOccupied becomes Convert.ToInt32(42.34), which is 42. Convert.ToInt32 rounds
        /// halves to even, so 250 bytes gives 2.5, which becomes 2.
        /// </summary>
        protected void indicator_SelectedSoundChanged(object sender, EventArgs e)
        {
            var totalUsedMemory = 0;
            var availableMemory = 0;

            if (CueIndicator.SelectedSound != null)
            {
                totalUsedMemory = CueIndicator.SelectedSound.Size;
            }

            foreach (var indicator in Values)
            {
                if (indicator.SelectedSound != null)
                {
                    totalUsedMemory += indicator.SelectedSound.Size;
                }
            }

            // When the total reaches or passes the maximum, including exactly 10000,
            // PercentOccupied is 100 and availableMemory stays 0. Only zero-size sounds such as
            // tones then stay enabled.
            if (MaximumMemorySize > totalUsedMemory)
            {
                availableMemory = MaximumMemorySize - totalUsedMemory;
                PercentOccupied = Convert.ToInt32(((double)totalUsedMemory / (double)MaximumMemorySize) * 100);
            }
            else
            {
                PercentOccupied = 100;
            }

            // Each indicator's selected sound keeps its state. Every other sound is enabled only
            // if it fits in the remaining free space, and that space still counts the indicator's
            // own current pick as used. For example, with 9000 of 10000 used, a 1500-byte sound is
            // disabled even when the indicator's current pick is 2000 bytes. Sounds of
            // CueIndicator are not visited.
            foreach (var indicator in Values)
            {
                foreach (var sound in indicator.Sounds.Values)
                {
                    if (indicator.SelectedSound != null)
                    {
                        if (!indicator.SelectedSound.Equals(sound))
                            sound.Enabled = sound.Size <= availableMemory;
                    }
                    else
                    {
                        sound.Enabled = sound.Size <= availableMemory;
                    }
                }
            }
        }
    }

    #endregion

    #region IndicatorSelections Class

    /// <summary>
    /// Carries a language id and a map from indicator type to chosen sound key. Every constructor
    /// starts with an empty map, and the language id cannot change after construction.
    /// </summary>
    public class IndicatorSelections
    {
        public IndicatorSelections(int languageId)
            : this(languageId, true)
        {
        }

        private Dictionary<VoiceIndicator, SoundKey> _Selections = new Dictionary<VoiceIndicator, SoundKey>();

        internal IndicatorSelections(int languageId, bool setDefaultSelections)
        {
            _LanguageId = languageId;
        }

        public IndicatorSelections(int languageId, Gender gender)
        {
            _LanguageId = languageId;
        }

        int _LanguageId;
        public int LanguageId
        {
            get { return _LanguageId; }
        }

        /// <summary>
        /// SetSelectedIndicators reads this map. An indicator with no entry has its selection
        /// cleared.
        /// </summary>
        public Dictionary<VoiceIndicator, SoundKey> Selections
        {
            get { return _Selections; }
        }

        public bool Equals(IndicatorSelections selections)
        {
            return false;
        }
    }
    #endregion

}
