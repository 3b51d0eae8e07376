namespace Zenrovio.Inspire.Main.MediaPlayer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Input;
    using System.Windows.Threading;
    using NAudio.Wave;
    using Zenrovio.DataTracking;
    using Zenrovio.DataTracking.DataTrackingObjects;
    using Zenrovio.Framework.Logging;
    using FMODWrapper;
    using Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore;
    using Zenrovio.Inspire.Framework.CustomMessageCore;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.Framework.SoundEnvironments;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using Zenrovio.Inspire.Framework.WaveForm;
    using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
    using Zenrovio.Shared.Controls.WPF;
    using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

    /// <summary>
    /// The <see cref="MediaPlayerManager"/> is used by the Inspire application to launch, display,
    /// operate and shutdown the media player popup.
    /// </summary>
    public class MediaPlayerManager : PropertyChangedViewModel, IMediaPlayerManager
    {
        #region Initializers

        /// <summary>
        /// The instance of the Instance to use for this session of the application.
        /// </summary>
        private static MediaPlayerManager _instance = null;

        /// <summary>
        /// Gets the singleton instance of the manager.
        /// </summary>
        /// <value>The singleton instance of the manager.</value>
        public static MediaPlayerManager Instance
        {
            get
            {
                // The lazy creation is not locked, so the first access is expected from a single
                // thread, namely the UI thread, given the DispatcherTimer created in Initialize.
                if (_instance == null)
                {
                    _instance = new MediaPlayerManager();
                    // Initialize runs after the constructor and before _instance is returned. Code
                    // it reaches that reads Instance gets this same object rather than recursing.
                    _instance.Initialize();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Sets up the MediaPlayerManager as a singleton
        /// </summary>
        private MediaPlayerManager()
        {
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            this._audioFilesManagement = AudioFilesManagementManager.Instance;

            // A copy is kept so the player's category list changes only through Reset, which is
            // run when the manager raises CategoryDataChanged.
            this._categories = _audioFilesManagement.AllCategories.Copy();
            // This assumes at least one category. Index 0 is also used as the fallback selection
            // elsewhere.
            this._selectedCategory = this.Categories[0];
            this._selectedAudioFile = null;

            // The subscription lives as long as the singleton. A data change stops playback and
            // reloads the categories.
            _audioFilesManagement.CategoryDataChanged += new AudioFilesManagementManager.CategoryDataChangedEventHandler(_audioFilesManagement_CategoryDataChanged);

            _inspireSpecialFolder = GetInspireSpecialMediaPlayerFolder();

            this._playingTimer = new DispatcherTimer();
            // The play timer fires every 25 ms, about 40 progress updates a second, to refresh the
            // position binding.
            this._playingTimer.Interval = new TimeSpan(0, 0, 0, 0, 25);
            this._playingTimer.Tick += new EventHandler(_progressTimer_Tick);

            _audioFileManagementPreferencesMenuItem = new MenuItem_Preferences_AudioFiles();
            this._launchAudioFileManagementPreferencesDelegateCommand = new DelegateCommand(LaunchAudioFileManagementPreferences, CanLaunchAudioFileManagementPreferences);

            this._stopDelegateCommand = new DelegateCommand(Stop, CanStop);
            this._playDelegateCommand = new DelegateCommand(Play, CanPlay);
            this._pauseDelegateCommand = new DelegateCommand(Pause, CanPause);
            this._recordDelegateCommand = new DelegateCommand(Record, CanRecord);
        }

        #endregion Initializers

        #region MediaPlayerDialog Show/Hide

        /// <summary>
        /// Gets a value indicating whether this instance has an instantiation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has instantiation; otherwise, <c>false</c>.
        /// </value>
        public static bool HasInstance
        {
            get
            {
                return _instance != null;
            }
        }

        private void _audioFilesManagement_CategoryDataChanged(object sender, EventArgs e)
        {
            Reset();
        }

        /// <summary>
        /// The MediaPlayerView displayed.
        /// </summary>
        private MediaPlayerView _mediaPlayerView;

        /// <summary>
        /// The dialog containing the MediaPlayerView displayed.
        /// </summary>
        private WPFDialog _mediaPlayerDialog;

        /// <summary>
        /// Displays the shared media player.  Will execute a callback method provided earlier upon closing.
        /// </summary>
        public void ShowMediaPlayer()
        {
            // Only one dialog exists at a time. A second call just restores a minimized window.
            if (this.IsMediaPlayerShowing)
            {
                if (this._mediaPlayerDialog.WindowState == WindowState.Minimized)
                {
                    this._mediaPlayerDialog.WindowState = WindowState.Normal;
                }

                return; // already open; don't need to start it again
            }

            // The flag is raised before the dialog is built, so a nested call during construction
            // returns early instead of opening another dialog.
            this.IsMediaPlayerShowing = true;

            InspireController.Instance.View.SetCursor(CursorType.General);

            try
            {
                this._mediaPlayerView = new MediaPlayerView();
                _mediaPlayerDialog = new WPFDialog
                {
                    Content = this._mediaPlayerView,
                    Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.GLOBAL_MEDIA_PLAYER),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.CanMinimize,
                    ShowInTaskbar = true
                };

                this._mediaPlayerDialog.SetValue(AutomationProperties.AutomationIdProperty, "MediaPlayerDialog");

                this._mediaPlayerView.DataContext = new MediaPlayerViewModel(this);

                // Setup close event handler
                this._mediaPlayerDialog.Closed += (sender, e) =>
                {
                    this.Stop();
                    this.IsMediaPlayerShowing = false;
                };

                // The volume and waveform are reapplied because a file may have been selected
                // while the dialog was closed.
                if (this.SelectedAudioFile != null)
                {
                    this.SetVolumeToSelectedAudioFileDefaultVolume();
                    this.ResetWaveform(this.SelectedAudioFile);
                }

                _mediaPlayerDialog.ShowNonModal(InspireController.Instance.View);
            }
            finally
            {
                // The cursor is restored even if building or showing the dialog throws.
                InspireController.Instance.View.RestoreCursor(CursorType.General);
            }
        }

        private bool _isMediaPlayerShowing;

        /// <summary>
        /// Gets a value indicating if the media player is currently being shown.
        /// </summary>
        public bool IsMediaPlayerShowing
        {
            get
            {
                return this._isMediaPlayerShowing;
            }

            private set
            {
                if (this._isMediaPlayerShowing != value)
                {
                    this._isMediaPlayerShowing = value;
                    this.OnMediaPlayerShowingChanged();
                }
            }
        }

        /// <summary>
        /// Occurs when the is media player showing changes.
        /// </summary>
        public event EventHandler IsMediaPlayerShowingChanged;

        private void OnMediaPlayerShowingChanged()
        {
            if (this.IsMediaPlayerShowingChanged != null)
            {
                this.IsMediaPlayerShowingChanged(this, EventArgs.Empty);
            }
        }

        private void ResetWaveform(AudioFile audioFile)
        {
            WFMData wfmData = new WFMData();

            bool isStandardAudioFile = audioFile.IsFMODSoundBank;
            string eventNameOrAudioFilePath = null;
            if (isStandardAudioFile)
            {
                eventNameOrAudioFilePath = audioFile.ID;
            }
            else
            {
                eventNameOrAudioFilePath = audioFile.AudioFilePath;
            }

            string locale = this.MediaPlayerSoundEnvironment.Locale;
            bool isWaveformAlreadyGenerated = this.IsWaveformAlreadyGenerated(eventNameOrAudioFilePath, isStandardAudioFile, locale);

            if (!isWaveformAlreadyGenerated)
            {
                // Attempt to get the waveform of the current media from the sound environment.
                wfmData = this.MediaPlayerSoundEnvironment.GetCurrentWaveform(locale);
            }

            // The fallback to the default-language waveform is used only for standard sound-bank
            // files that were asked for with a locale. It applies when that locale gave no
            // waveform data and no default .wfm exists yet.
            if (!isWaveformAlreadyGenerated && isStandardAudioFile && locale != string.Empty)
            {
                // If not alternate language file, then check to see if a default file is available.
                if (wfmData.Equals(default(WFMData)) && !this.IsWaveformAlreadyGenerated(eventNameOrAudioFilePath, isStandardAudioFile, string.Empty))
                {
                    // Attempt to read waveform from the default data.
                    locale = string.Empty;
                    // The locale is cleared so that the write in ResetWaveform uses the plain
                    // event name. The default file then serves every locale without one of its
                    // own.
                    eventNameOrAudioFilePath = audioFile.ID;
                    wfmData = this.MediaPlayerSoundEnvironment.GetCurrentWaveform();
                }
            }

            // When a waveform was already generated, wfmData is still the default value here.
            // ResetWaveform then takes the cache/file path rather than writing a new file.
            this.ResetWaveform(eventNameOrAudioFilePath, isStandardAudioFile, wfmData, locale);
        }

        /// <summary>
        /// Determines if waveform .wfm file exists or has already been cached in memory for fast lookup.
        /// </summary>
        /// <param name="eventNameOrAudioFilePath">Can be either an event name such as Classical, or a full audio file path such as C:\ProgramData\Zenrovio\Labs\Inspire 10.4.2\MediaMap\Media1.wav</param>
        /// <param name="isStandardAudioFile">Indicates if the audio file uses standard event names.</param>
        /// <param name="locale">Optional parameter specifying the locale of the audio file to look for (examples are en-us and es-us).  Empty string.Empty for the default store.  Only used if an event name is specified in the eventNameOrFmodEventUri parameter.</param>
        ///  <returns><see langword="true" /> A .wfm value is set in the WaveFormData property, indicating the value was retrieved; <see langword="false" /> Otherwise.</returns>
        public bool IsWaveformAlreadyGenerated(string eventNameOrAudioFilePath, bool isStandardAudioFile, string locale)
        {
            // If a standard audio file is requested, then the audioFile should be the name of the standard audio file, such as Classical
            // If not a standard file, then it should be the path to the audioFile.
            // If not a standard file, the file name and path will point to a media map file.
            // If a standard file is requested, the file will point to the AppDirectory\Data\MediaMap directory.
            string audioFileNameOrEventName = eventNameOrAudioFilePath;
            string audioFilePath = eventNameOrAudioFilePath;

            string wfmFileName;
            if (isStandardAudioFile)
            {
                if (locale == string.Empty)
                {
                    wfmFileName = audioFileNameOrEventName;
                }
                else
                {
                    wfmFileName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", audioFileNameOrEventName, locale);
                }
            }
            else
            {
                // Custom files are keyed by file name without folder or extension. Two files named
                // Media1 in different folders therefore share one .wfm.
                wfmFileName = Path.GetFileNameWithoutExtension(audioFilePath);
            }

            string wfmPath = Path.Combine(_inspireSpecialFolder, wfmFileName + WFM_FILE_EXTENSION);

            // The checksum comparison is evaluated after the cheaper checks as it is the most computationally expensive.
            if (_wfmDataCache.ContainsKey(wfmFileName)
                || (!isStandardAudioFile
                   && File.Exists(wfmPath)
                   && WaveFormGenerator.ReadMD5File(this.GetMD5Path(audioFilePath)) == WaveFormGenerator.GetCheckSum(audioFilePath))
                || (isStandardAudioFile
                   && File.Exists(wfmPath)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resets the waveform based on the specified eventNameOrFilePath param and the isStandardAudioFile param.
        /// </summary>
        /// <param name="eventNameOrAudioFilePath">Can be either an event name such as Classical, or a full audio file path such as C:\ProgramData\Zenrovio\Labs\Inspire 10.4.2\MediaMap\Media1.wav</param>
        /// <param name="isStandardAudioFile">Indicates if the audio file uses standard event names.</param>
        /// <param name="wfm">Optional wfmData that was already cached for a media file.</param>
        /// <param name="locale">Optional parameter specifying the locale of the audio file to look for (examples are en_us and es_us).  Empty string or null for the default store.  Only used if an event name is specified in the eventNameOrFmodEventUri parameter.</param>
        public void ResetWaveform(string eventNameOrAudioFilePath, bool isStandardAudioFile, WFMData wfm, string locale)
        {
            // This skip depends on _audioFileName, which holds the stripped name set below. For a
            // custom file the full path passed in never equals it, so the skip only happens for
            // standard files.
            if (_audioFileName != null && _audioFileName == eventNameOrAudioFilePath && this.HaveWaveformData)
            {
                return; // already have this data
            }

            // If a standard audio file is requested, then the audioFile should be the name of the standard audio file, such as Classical or Classical.en
            // If not a standard file, then it should be the path to the audioFile.
            // If not a standard file, the file name and path will point to a media map file.
            // If a standard file is requested, the file will point to the AppDirectory\Data\MediaMap directory.
            string audioFileNameOrEventName = eventNameOrAudioFilePath;
            // For example, "Classical" with locale "en-us" becomes "Classical.en-us". With an
            // empty locale it becomes "Classical.", which is never written as a key.
            string audioFileNameOrEventNameWithLocale = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", audioFileNameOrEventName, locale);
            if (!isStandardAudioFile)
            {
                audioFileNameOrEventName = Path.GetFileNameWithoutExtension(audioFileNameOrEventName);    // Strip the .wav file extension
            }

            // The default WFMData means the caller has no fresh data, so the waveform is read from
            // cache or disk. Otherwise the new data is persisted and cached.
            if (wfm.Equals(default(WFMData)))
            {
                if (_wfmDataCache.ContainsKey(audioFileNameOrEventNameWithLocale))
                {
                    wfm = _wfmDataCache[audioFileNameOrEventNameWithLocale];
                }
                else if (_wfmDataCache.ContainsKey(audioFileNameOrEventName))
                {
                    wfm = _wfmDataCache[audioFileNameOrEventName];
                }
                else
                {
                    string audioFilePath = Path.Combine(_inspireSpecialFolder, audioFileNameOrEventName + WFM_FILE_EXTENSION);
                    string audioLocaleFilePath = Path.Combine(_inspireSpecialFolder, audioFileNameOrEventNameWithLocale + WFM_FILE_EXTENSION);
                    // The locale file takes priority over the default file. ReadWFMData is called
                    // on the default path even when neither file exists.
                    if (File.Exists(audioLocaleFilePath))
                    {
                        wfm = WaveFormGenerator.ReadWFMData(audioLocaleFilePath);
                    }
                    else
                    {
                        wfm = WaveFormGenerator.ReadWFMData(audioFilePath);
                    }

                    // The cache key is always the name without locale, whichever file was read.
                    // Add throws if that key is already present, for example after a locale lookup
                    // missed the cache under its locale key.
                    _wfmDataCache.Add(audioFileNameOrEventName, wfm);
                }
            }
            else
            {
                // Create a locale wfm with certain name stem, this way it always replaces the the same file and does not over time, build up in number.
                string wfmFileName = locale == string.Empty ? audioFileNameOrEventName : string.Format(CultureInfo.InvariantCulture, "{0}.{1}", audioFileNameOrEventName, locale);
                WaveFormGenerator.WriteWFMData(wfmFileName + WFM_FILE_EXTENSION, wfm, _inspireSpecialFolder, isStandardAudioFile);

                // Create MD5 Checksum file given an audio file and a path to the stored MD5 file.
                if (!isStandardAudioFile)
                {
                    WaveFormGenerator.CreateCheckSumFile(eventNameOrAudioFilePath, this.GetMD5Path(eventNameOrAudioFilePath));
                }

                // The indexer replaces any entry already cached under this name. This can happen
                // when fresh data is supplied for a file whose waveform was cached earlier.
                _wfmDataCache[audioFileNameOrEventName] = wfm;
            }

            _audioFileName = audioFileNameOrEventName;

            // If we have a new wfm, update.
            this.Waveform = wfm;
        }

        #region Waveform

        private static string _inspireSpecialFolder;
        private string _audioFileName;
        private const string WFM_FILE_EXTENSION = ".wfm";
        private WFMData _waveform;

        /// <summary>
        /// Gets the .md5 file path for an audio file.
        /// </summary>
        /// <param name="path">The .wav file path.</param>
        /// <returns>The .md5 file path for the audio file.</returns>
        private string GetMD5Path(string path)
        {
            // The .md5 lives in the media player folder under the audio file's name, for example
            // Media1.wav becomes Media1.md5. It is keyed by name only, like the .wfm.
            return Path.ChangeExtension(Path.Combine(_inspireSpecialFolder, Path.GetFileName(path)), ".md5");
        }

        /// <summary>
        /// Gets the waveform data for the currently set AudioFile.
        /// </summary>
        public WFMData Waveform
        {
            get
            {
                return _waveform;
            }

            set
            {
                _waveform = value;
                base.RaisePropertyChanged(() => this.Waveform);
            }
        }

        /// <summary>
        /// Init a MediaPlayer Specific AppSession Folder once (after all AppSession Paths have been
        /// created) and cache it so it does not need to be executed each time.
        /// </summary>
        /// <returns>The Inspire MediaPlayer Special Folder</returns>
        private static string GetInspireSpecialMediaPlayerFolder()
        {
            string wfmSpecialFolder = Path.Combine(AppSettings.LocalApplicationDataDirectory, "MediaPlayer");
            if (!Directory.Exists(wfmSpecialFolder))
            {
                Directory.CreateDirectory(wfmSpecialFolder);
            }

            return wfmSpecialFolder;
        }

        /// <summary>
        /// Gets a value indicating if there is waveform data available for the currently selected AudioFile.
        /// </summary>
        public bool HaveWaveformData
        {
            get
            {
                WFMData wfm = this.Waveform;
                return !wfm.Equals(default(WFMData));
            }
        }
        #endregion Waveform
        #endregion MediaPlayerDialog Show/Hide

        #region Audio Controls

        private int _savedVolume;

        /// <summary>
        /// Gets or sets the volume of the current media.
        /// </summary>
        /// <value>
        /// The volume.
        /// </value>
        public int Volume
        {
            get
            {
                return this.MediaPlayerSoundEnvironment.Volume;
            }

            set
            {
                // The volume is applied and remembered only when something is loaded. With nothing
                // loaded the call is ignored and _savedVolume keeps its old value.
                if (this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    this.MediaPlayerSoundEnvironment.Volume = value;
                    this._savedVolume = value;
                    this.RaisePropertyChanged(() => this.Volume);
                }
            }
        }
        #endregion Audio Controls

        #region Category and AudioFile Lists

        private Categories _categories;

        /// <summary>
        /// Gets the Categories in this manager, including the categories from the Global store
        /// </summary>
        public Categories Categories
        {
            get
            {
                return this._categories;
            }
        }

        private Category _selectedCategory;

        /// <summary>
        /// Gets or sets the currently active category in the GUI.  In order to be able to remove the category, it must be selected first.
        /// </summary>
        /// <value>The active category.</value>
        public Category SelectedCategory
        {
            get
            {
                return this._selectedCategory;
            }

            set
            {
                this._selectedCategory = value;

                // When a category is selected, also update the selected SelectedAudioFile and UIDisplayAudioFile.
                if (this._selectedCategory != null && !AudioFiles.IsNullOrNoCount(this._selectedCategory.AudioFiles))
                {
                    // The current file stays selected if it belongs to the new category. Otherwise
                    // the first file is selected, which fires the full media change.
                    if (this._selectedAudioFile == null || (this._selectedAudioFile != null && !this._selectedCategory.AudioFiles.Contains(this._selectedAudioFile)))
                    {
                        //// Automatically select the first AudioFile in a category that has AudioFiles.
                        this.SelectedAudioFile = this._selectedCategory.AudioFiles[0];
                    }
                }

                this.RaisePropertyChanged(() => this.SelectedCategory);
                this.RaisePropertyChanged(() => this.SelectedCategoryAudioFiles);
                this.RaisePropertyChanged(() => this.SelectedAudioFile);
            }
        }

        /// <summary>
        /// Convenience method for the GUI to return the AudioFiles of the selected category.
        /// </summary>
        public AudioFiles SelectedCategoryAudioFiles
        {
            get
            {
                if (this.SelectedCategory == null)
                {
                    return new AudioFiles(); // empty
                }

                return this.SelectedCategory.AudioFiles;
            }
        }

        private AudioFile _selectedAudioFile;

        /// <summary>
        /// Gets or sets the selected AudioFile.
        /// </summary>
        /// <value>The selected AudioFile.</value>
        /// <remarks>
        /// This property does not return the currently playing Audio file. It returns the selected
        /// AudioFile in the GUI, regardless if it is playing or not. This property is also tied to
        /// the MediaPlayer.SelectedAudioFile property to ensure consistency in the event that the
        /// selected AudioFile is deleted in the AudioFilesManagementView. If the parent Category is
        /// unloaded or disconnected from the data store, the AudioFile of this property will also
        /// be set to null. Otherwise, the media will not be loaded or played.
        /// </remarks>
        public AudioFile SelectedAudioFile
        {
            get
            {
                return this._selectedAudioFile;
            }

            set
            {
                // Set the 'GUI' selected AudioFile, regardless if it is playing or not.
                this._selectedAudioFile = value;

                // If different AudioFile is selected, need to abort current media and start
                // switch the selected media to the next audio playing one.
                this.OnSelectedAudioFileChanged();

                this.RaisePropertyChanged(() => this.SelectedAudioFile);
                this.RaisePropertyChanged(() => this.CurrentPosition);
                this.RaisePropertyChanged(() => this.CurrentPositionString);
                this.RaisePropertyChanged(() => this.Duration);
                this.RaisePropertyChanged(() => this.DurationString);
            }
        }

        private void OnSelectedAudioFileChanged()
        {
            // Stop then restart playing media after changing the SelectedAudioFile to be played.
            bool isPlaying = this.PlayState == PlayState.Playing;
            if (isPlaying)
            {
                this.Stop();
            }

            // Ensure the selectedCategory is in sync with the selectedAudioFile
            if (this._selectedCategory != null && this._selectedAudioFile != null && !this._selectedCategory.AudioFiles.Contains(this._selectedAudioFile))
            {
                this.SelectedCategory = this.Categories[0];
            }

            bool isFmodEvent = this.SetCurrentMediaInSoundEnvironment(this.SelectedAudioFile);
            // A false result covers no file, a missing custom file, or an FMOD load failure. In
            // each case the waveform is cleared.
            if (isFmodEvent)
            {
                this.SetVolumeToSelectedAudioFileDefaultVolume();
                this.ResetWaveform(this.SelectedAudioFile);
            }
            else
            {
                // Shut off volume and waveform data
                this.Volume = 0;
                this.Waveform = new WFMData();
            }

            // Restart playing media
            if (isPlaying)
            {
                // Playback resumes on the new file only when the old one was playing. A paused
                // file is not resumed.
                this.Play(false);
            }

            // Update the state of the media controls (modes, some buttons may be enabled/disabled)
            this._playDelegateCommand.FireCanExecuteChanged();
            this._pauseDelegateCommand.FireCanExecuteChanged();
            this._stopDelegateCommand.FireCanExecuteChanged();
        }

        #endregion Category and AudioFile Lists

        #region Launch Audio File Managment Preferences View

        private DelegateCommand _launchAudioFileManagementPreferencesDelegateCommand;

        /// <summary>
        /// Gets the launch ImportAudio Files from the preferences view menu item.
        /// </summary>
        /// <value>The launch ImportAudio Files from the audio file managment preferences view menu item.</value>
        public ICommand LaunchAudioFileManagementPreferencesCommand
        {
            get
            {
                return this._launchAudioFileManagementPreferencesDelegateCommand;
            }
        }

        private bool CanLaunchAudioFileManagementPreferences(object o)
        {
            return _audioFileManagementPreferencesMenuItem.EnabledState() != MenuItemState.Disabled;
        }

        private MenuItem_Preferences_AudioFiles _audioFileManagementPreferencesMenuItem;

        /// <summary>
        /// Launch the AudioFilesManagementView in preferences
        /// </summary>
        /// <param name="o"></param>
        private void LaunchAudioFileManagementPreferences(object o)
        {
            this._audioFileManagementPreferencesMenuItem.Action();
        }

        #endregion Launch Audio File Managment Preferences View

        #region Media Controls (Play, Stop, Pause)

        private DelegateCommand _playDelegateCommand;
        private DelegateCommand _stopDelegateCommand;
        private DelegateCommand _pauseDelegateCommand;
        private DelegateCommand _recordDelegateCommand;

        public double CurrentPosition
        {
            get
            {
                if (!this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    return 0;
                }

                return this.MediaPlayerSoundEnvironment.CurrentPosition;
            }

            set
            {
                this.MediaPlayerSoundEnvironment.CurrentPosition = value;
                this.RaisePropertyChanged(() => this.CurrentPosition);
                this.RaisePropertyChanged(() => this.CurrentPositionString);
            }
        }

        /// <summary>
        /// Returns the current position in m:ss format.
        /// </summary>
        public string CurrentPositionString
        {
            get
            {
                if (!this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER__NO_AUDIO_FILE_LOADED);
                }
                else
                {
                    string returnString = this.MediaPlayerSoundEnvironment.CurrentPositionString;
                    if (returnString.Length > 0)
                    {
                        return returnString;
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER__TIME_UNKNOWN);
                    }
                }
            }
        }

        public double Duration
        {
            get
            {
                if (!this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    return 0;
                }

                return this.MediaPlayerSoundEnvironment.Duration;
            }
        }

        /// <summary>
        /// Gets the duration of the current audio file.  Returns 'No File Loaded' if there is nothing Loaded.
        /// </summary>
        public string DurationString
        {
            get
            {
                if (this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    return this.MediaPlayerSoundEnvironment.DurationString;
                }
                else
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER__NO_AUDIO_FILE_LOADED);
                }
            }
        }

        #region Play

        public void Play(bool playFromSoundPoint)
        {
            if (this.CanPlay(null))
            {
                MediaPlayerData mediaPlayerData = new MediaPlayerData();
                mediaPlayerData.PlayLocation = playFromSoundPoint ? "SoundPoint" : "Dialog";
                if (this.SelectedAudioFile.IsCustomAudioFile)
                {
                    mediaPlayerData.FilePlayed = "CUSTOM";
                }
                else
                {
                    mediaPlayerData.FilePlayed = this.SelectedAudioFile.ID;
                }

                TrackData.TrackMediaPlayer(mediaPlayerData);

                this.MediaPlayerSoundEnvironment.IsPlaying = true;
                this.OnPlayStateChanged();
                this._playingTimer.Start();
            }
        }

        /// <summary>
        /// Gets the play command.
        /// </summary>
        /// <value>The play command.</value>
        public ICommand PlayCommand
        {
            get
            {
                return this._playDelegateCommand;
            }
        }

        private bool CanPlay(object o)
        {
            PlayState playState = this.PlayState;
            return playState == PlayState.Stopped || playState == PlayState.Paused;
        }

        private void Play(object o)
        {
            this.Play(false);
        }
        #endregion Play

        #region Stop

        public void Stop()
        {
            this.Stop(null);
        }

        /// <summary>
        /// Gets the stop command.
        /// </summary>
        /// <value>The stop command.</value>
        public ICommand StopCommand
        {
            get
            {
                return this._stopDelegateCommand;
            }
        }

        private bool CanStop(object o)
        {
            return this.IsRecording || this.IsPlayingOrPaused;
        }

        private void Stop(object o)
        {
            if (this.CanStop(null))
            {
                // While recording there is no loaded sound to stop, so this branch only tears down
                // the capture. The else branch handles stopping playback.
                if (this.IsRecording)
                {
                    this.IsRecording = false;
                    if (this._waveIn != null)
                    {
                        try
                        {
                            // The handler is detached before StopRecording, so no further buffers
                            // go to the writer after it is closed below.
                            this._waveIn.DataAvailable -= new EventHandler<WaveInEventArgs>(this._waveIn_DataAvailable);
                            this._waveIn.StopRecording();
                            this._waveIn.Dispose();
                            this._waveIn = null;
                        }
                        catch
                        {
                        }
                    }

                    this._stopTime = DateTime.Now;
                    this._recordingTimer.Stop();

                    // The writer must be closed before the recording is added, because its WAV
                    // header is finalised on close and the file is then read for its waveform.
                    this._writer.Close();
                    this._writer.Dispose();

                    //// the temp file is added to the application and remains tied to the media player
                    //// to allow the user to add the clip to either the Global or Local store (depending
                    //// on which is active).
                    this.AddMostRecentRecordingToManager();
                    // The counter advances after the recording is added, so the next Record call
                    // writes to a new temp file name.
                    fileCount++;
                }
                else
                {
                    this.MediaPlayerSoundEnvironment.IsPlaying = false;
                    this._playingTimer.Stop();

                    // Update the progress so it resets.
                    this.RaisePropertyChanged(() => this.CurrentPosition);
                    this.RaisePropertyChanged(() => this.CurrentPositionString);
                }

                this.OnPlayStateChanged();
            }
        }
        #endregion Stop

        #region Pause

        public void Pause()
        {
            this.Pause(null);
        }

        /// <summary>
        /// Gets the pause command.
        /// </summary>
        /// <value>The pause command.</value>
        public ICommand PauseCommand
        {
            get
            {
                return this._pauseDelegateCommand;
            }
        }

        private bool CanPause(object o)
        {
            return this.IsPlaying;
        }

        private void Pause(object o)
        {
            if (this.CanPause(null))
            {
                this.MediaPlayerSoundEnvironment.IsPaused = true;
                this.OnPlayStateChanged();
                this._playingTimer.Stop();
            }
        }
        #endregion Pause

        #region Record

        /// <summary>
        /// Gets the record command.
        /// </summary>
        /// <value>The record command.</value>
        public ICommand RecordCommand
        {
            get
            {
                return this._recordDelegateCommand;
            }
        }

        /// <summary>
        /// Starts recording...
        /// </summary>
        public void Record()
        {
            Record(null);
        }

        private bool CanRecord(object o)
        {
            PlayState playState = this.PlayState;
            return playState == PlayState.Unloaded || playState == PlayState.Stopped;
        }

        private void Record(object o)
        {
            // The state is set to recording before the device check, so the buttons update at
            // once. It is rolled back in the else branch when there is no input device.
            this.IsRecording = true;
            this.OnPlayStateChanged();

            // When _waveIn is still set, for example after a failed dispose in Stop, nothing is
            // started, but IsRecording stays true until Stop is called.
            if (this._waveIn == null)
            {
                if (WaveIn.DeviceCount > 0)
                {
                    this._waveIn = new WaveIn();
                    this._waveIn.DeviceNumber = 0;
                    // The capture format is 8 kHz mono 16-bit. _waveIn_DataAvailable depends on
                    // the 2-byte sample size.
                    this._waveIn.WaveFormat = new WaveFormat(8000, 1);
                    this._waveIn.DataAvailable += new EventHandler<WaveInEventArgs>(this._waveIn_DataAvailable);

                    this._recordingTimer = new DispatcherTimer();
                    this._recordingTimer.Interval = new TimeSpan(0, 0, 0, 0, 25);
                    this._recordingTimer.Tick += new EventHandler(_recordingTimer_Tick);

                    // Both times are set to now so the elapsed display starts at 00:00 before the
                    // first timer tick.
                    this._startTime = this._stopTime = DateTime.Now;
                    this.RaisePropertyChanged(() => this.RecordingElapsedTime);

                    // The temp file name carries the current fileCount, for example
                    // InspireRecording1.wav for the first recording. An existing file of that name
                    // is overwritten.
                    this._path = Path.Combine(Path.GetTempPath(), string.Format(CultureInfo.InvariantCulture, RECORDING_FILENAME, fileCount.ToString(CultureInfo.InvariantCulture)));
                    this._writer = new WaveFileWriter(_path, this._waveIn.WaveFormat);

                    this._waveIn.StartRecording();
                    this._recordingTimer.Start();
                }
                else
                {
                    //// No WaveIn device found.
                    SimpleCustomWpfMessageBox.Show(
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER__NO_MIC_CAPABILITY_MESSAGE),
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER__NO_MIC_CAPABILITY_TITLE));

                    this.IsRecording = false;
                    this.OnPlayStateChanged();
                }
            }
        }

        private string _path;
        private const string RECORDING_FILENAME = "InspireRecording{0}.wav";

        private void _waveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            for (int i = 0; i < e.BytesRecorded; i += 2)
            {
                // Each sample is 16-bit little-endian PCM, so the high byte at i+1 is shifted over
                // the low byte at i and cast to short to keep the sign. For example, bytes 0x00,
                // 0x80 give -32768 and bytes 0xFF, 0x7F give 32767.
                int value = (short)((e.Buffer[i + 1] << 8) | e.Buffer[i]);
                if (Math.Abs(value) > this._maxLevel)
                {
                    this._maxLevel = Math.Abs(value);
                }
            }

            // _maxLevel is a double, so this is real division and the peak maps to about 0.0 to
            // 1.0. A full-scale -32768 sample gives exactly 1.0, and 16384 gives 0.5.
            this.ProcessSample(this._maxLevel / 32768);
            // The peak is cleared after each buffer, so InputLevel shows the loudest sample of the
            // latest buffer only and not a running maximum.
            this._maxLevel = 0D;

            // write the audio data, if we have been requested to
            this._writer.WriteData(e.Buffer, 0, e.BytesRecorded);
        }

        //// UI binding elements for the current recording

        private void ProcessSample(double inputLevel)
        {
            this._inputLevel = (float)inputLevel;
            this.RaisePropertyChanged(() => this.InputLevel);
        }

        public string RecordingElapsedTime
        {
            // The mm':'ss format drops hours, so 1 h 2 min 5 s shows as 02:05.
            get { return this._stopTime.Subtract(this._startTime).ToString("mm':'ss", CultureInfo.InvariantCulture); }
        }

        private float _inputLevel;

        public float InputLevel
        {
            get { return this._inputLevel; }
        }

        //// RecordingTimers and any needed member variables

        private WaveIn _waveIn;
        private double _maxLevel;
        private DispatcherTimer _recordingTimer;
        private DateTime _startTime;
        private DateTime _stopTime;
        private WaveFileWriter _writer;

        /// <summary>
        /// Each tick moves the stop time forward, so RecordingElapsedTime grows while recording.
        /// Stop sets it one last time.
        /// </summary>
        private void _recordingTimer_Tick(object sender, EventArgs e)
        {
            this._stopTime = DateTime.Now;
            this.RaisePropertyChanged(() => this.RecordingElapsedTime);
        }

        private void AddMostRecentRecordingToManager()
        {
            string UIRecordingName = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__RECORDING_2_0), fileCount.ToString(CultureInfo.CurrentCulture));

            // we don't want to add two files with the same display name so iterate until we find a unique one.
            while (this._audioFilesManagement.AllAudioFiles.Any(f => f.DisplayName == UIRecordingName))
            {
                fileCount++;
                UIRecordingName = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__RECORDING_2_0), fileCount.ToString(CultureInfo.CurrentCulture));
            }

            // The display name also serves as the ID here. RemoveRecordings relies on this when it
            // matches the selected file's ID against the recording prefix.
            var file = new AudioFile(UIRecordingName, "Custom", UIRecordingName, this._path, string.Empty, false);

            var addSucceeded = true;
            try
            {
                InspireController.Instance.View.SetCursor(CursorType.General);

                WFMData wfm = this.MediaPlayerSoundEnvironment.GetWaveformDataForFile(file.AudioFilePath);

                string recordings = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__RECORDINGS);

                // need to manage recordings categories ourselves
                Category recordingsCategory = this._audioFilesManagement.AllCategories.Where(e => e.ID.Equals(recordings)).FirstOrDefault();

                if (recordingsCategory == null)
                {
                    recordingsCategory = new Category(recordings, recordings, recordings);
                    this._audioFilesManagement.AddCategory(recordingsCategory);
                }

                // select this option so we do not need to change the items in AudioFilesManagementManager at all
                this._audioFilesManagement.SelectedCategory = recordingsCategory;
                this._audioFilesManagement.AddAudioFileToSelectedCategory(file);

                // each time a user records, we create a waveform for it so that re-load time is faster.
                // equally important - re-loading waveforms speeds up audio file management dialog too... can see that without any waveforms.
                string wfmSpecialFolder = GetInspireSpecialMediaPlayerFolder();

                // The waveform and checksum are written next to the recording so that
                // IsWaveformAlreadyGenerated's custom-file check finds a .wfm with a matching .md5
                // later.
                WaveFormGenerator.WriteWFMData(file.AudioFilePath, wfm, wfmSpecialFolder);
                string wfmPath = this.GetMD5Path(file.AudioFilePath);
                WaveFormGenerator.CreateCheckSumFile(file.AudioFilePath, wfmPath);

                // The category is set before the file so that OnSelectedAudioFileChanged does not
                // switch back to the first category. The new file is already in the selected
                // category by this point.
                this.SelectedCategory = recordingsCategory;
                this.SelectedAudioFile = file;
            }
            catch (FMODException ex)
            {
                addSucceeded = false;
                BasicLogManager.GetLogger(this.GetType()).Error("Eating FMOD exception during SetCurrentMedia, probably due to a corrupt media file.", ex);

                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GLOBAL_ERROR), UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__ADD_RECORDING_ERROR));
            }
            finally
            {
                InspireController.Instance.View.RestoreCursor(CursorType.General);
            }

            if (addSucceeded)
            {
                // The success dialog is modal and is opened from inside Stop. Stop therefore does
                // not return until the user closes it.
                RecordingAddedView recordingAddedView = new RecordingAddedView();
                // This assumes the current communications view is a CommunicationsView; the cast
                // throws otherwise.
                CommunicationsView communicationsView = (CommunicationsView)AppController.Instance.CommunicationsController.CurrentView;
                WPFDialog dialog = (WPFDialog)communicationsView.CommunicationsViewModel.FittingProxy.CreateWPFDialog(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GLOBAL_SUCCESS), true, recordingAddedView);
                var vm = new RecordingAddedViewModel(UIRecordingName, dialog);
                recordingAddedView.DataContext = vm;

                dialog.Width = 280;
                dialog.Height = 200;
                dialog.Content = recordingAddedView;
                // The size and content are set again after creation, with the dialog centred on
                // the screen rather than on an owner.
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialog.ShowDialog();
            }
        }

        #endregion Record

        #endregion Media Controls (Play, Stop, Pause)

        #region FMOD manipulation

        private AudioFilesManagementManager _audioFilesManagement;

        /// <summary>
        /// Timer for updating RemainingTime and progress.
        /// </summary>
        private DispatcherTimer _playingTimer;

        /// <summary>
        /// Handler for the progress timer tick.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _progressTimer_Tick(object sender, EventArgs e)
        {
            // Sets off the set to update the progress bar too.
            this.RaisePropertyChanged(() => this.CurrentPosition);
            this.RaisePropertyChanged(() => this.CurrentPositionString);
        }

        private bool SetCurrentMediaInSoundEnvironment(AudioFile audioFile)
        {
            // A custom file missing on disk is treated like no selection and clears the current
            // media. Sound-bank events are not checked on disk.
            if (audioFile == null || (!audioFile.IsFMODSoundBank && !System.IO.File.Exists(audioFile.AudioFilePath)))
            {
                MediaPlayerSoundEnvironment.SetCurrentMedia(string.Empty, false);
                return false; // do nothing.
            }

            bool addSucceeded = false;
            try
            {
                string eventNameOrAudioFilePath = audioFile.IsFMODSoundBank ? audioFile.ID : audioFile.AudioFilePath;
                this.MediaPlayerSoundEnvironment.SetCurrentMedia(eventNameOrAudioFilePath, audioFile.IsFMODSoundBank);
                this.OnPlayStateChanged();
                addSucceeded = true;
            }
            catch (FMODException ex)
            {
                BasicLogManager.GetLogger(this.GetType()).Error("Eating FMOD exception during SetCurrentMedia, probably due to a corrupt media file.", ex);
            }

            return addSucceeded;
        }

        private void SetVolumeToSelectedAudioFileDefaultVolume()
        {
            int defaultVolume;
            // A valid value from 0 to 100 is applied. A number out of range leaves the volume
            // unchanged, and an empty or non-numeric value restores the last volume set.
            if (int.TryParse(this.SelectedAudioFile.DefaultVolume, NumberStyles.Integer, CultureInfo.InvariantCulture, out defaultVolume))
            {
                if (defaultVolume >= 0 && defaultVolume <= 100)
                {
                    this.Volume = defaultVolume;
                }
            }
            else
            {
                this.Volume = this._savedVolume;
            }
        }

        #endregion FMOD manipulation

        #region Helper methods

        /// <summary>
        /// Reloads the original data.
        /// </summary>
        public void Reset()
        {
            this.Stop();

            this._categories = this._audioFilesManagement.AllCategories.Copy();

            this.RaisePropertyChanged(() => this.Categories);
            this.RaisePropertyChanged(() => this.SelectedCategory);
            this.RaisePropertyChanged(() => this.SelectedCategoryAudioFiles);
            this.RaisePropertyChanged(() => this.SelectedAudioFile);

            // After the copy, the old selected category object is no longer in the list. A new
            // copy therefore generally selects category 0 again, which also reselects a file.
            if (this.SelectedCategory == null || !this.Categories.Contains(this.SelectedCategory))
            {
                this.SelectedCategory = this.Categories[0];
            }
        }

        /// <summary>
        /// Forces the shutdown media player dialog.
        /// </summary>
        public void ForceShutdownMediaPlayerDialog()
        {
            if (this.IsMediaPlayerShowing)
            {
                this._mediaPlayerDialog.Close();
            }
        }

        #endregion Helper methods

        #region State Queries

        private IMediaPlayerSoundEnvironment MediaPlayerSoundEnvironment
        {
            get
            {
                // The sound environment is taken on first use, and the ForceStopped handler is
                // attached only once.
                if (this._mediaPlayerSoundEnvironment == null)
                {
                    this._mediaPlayerSoundEnvironment = SoundEnvironmentManager.Instance.MediaPlayerSoundEnvironment;
                    this._mediaPlayerSoundEnvironment.ForceStopped += new EventHandler(_mediaPlayerSoundEnvironment_ForceStopped);
                }

                return this._mediaPlayerSoundEnvironment;
            }
        }

        private void _mediaPlayerSoundEnvironment_ForceStopped(object sender, EventArgs e)
        {
            // If fitting proxy says to stop playback, then so should we.
            this.Stop();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is playing.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is playing; otherwise, <c>false</c>.
        /// </value>
        public bool IsPlaying
        {
            get
            {
                return this.PlayState == PlayState.Playing;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is paused.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is paused; otherwise, <c>false</c>.
        /// </value>
        public bool IsPaused
        {
            get
            {
                return this.PlayState == PlayState.Paused;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is playing or paused.
        /// </summary>
        /// <remarks>
        /// This is also a good property to verify whether or not the manager is actively using its internal sound environment.
        /// </remarks>
        public bool IsPlayingOrPaused
        {
            get
            {
                var playState = this.PlayState;
                return playState == PlayState.Playing || playState == PlayState.Paused;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is recording.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is recording; otherwise, <c>false</c>.
        /// </value>
        public bool IsRecording { get; private set; }

        /// <summary>
        /// Gets the state of the play.
        /// </summary>
        public PlayState PlayState
        {
            get
            {
                // Recording takes priority over every sound-environment state. Paused is checked
                // before playing because both flags may be set.
                if (this.IsRecording)
                {
                    return PlayState.Recording;
                }

                if (!this.MediaPlayerSoundEnvironment.EventOrSoundLoaded)
                {
                    return PlayState.Unloaded;
                }

                if (this.MediaPlayerSoundEnvironment.IsPaused)
                {
                    return PlayState.Paused;
                }

                if (this.MediaPlayerSoundEnvironment.IsPlaying)
                {
                    return PlayState.Playing;
                }

                return PlayState.Stopped;
            }
        }

        /// <summary>
        /// Occurs when the PlayState changes
        /// </summary>
        public event EventHandler PlayStateChanged;

        /// <summary>
        /// The command states are refreshed after each state change so the buttons follow
        /// PlayState.
        /// </summary>
        private void OnPlayStateChanged()
        {
            if (this.PlayStateChanged != null)
            {
                this.PlayStateChanged(this, EventArgs.Empty);
            }

            this.RaisePropertyChanged(() => this.IsPlaying);
            this.RaisePropertyChanged(() => this.IsPaused);
            this.RaisePropertyChanged(() => this.IsPlayingOrPaused);
            this.RaisePropertyChanged(() => this.IsRecording);

            this._playDelegateCommand.FireCanExecuteChanged();
            this._pauseDelegateCommand.FireCanExecuteChanged();
            this._stopDelegateCommand.FireCanExecuteChanged();
            this._recordDelegateCommand.FireCanExecuteChanged();
        }

        #endregion State Queries

        #region SoundPoint/Expert Assistant Launching

        /// <summary>
        /// Plays the media for the audio file whose id is passed in.
        /// </summary>
        /// <param name="audioFileID">The audio file id.</param>
        public void PlayFromSoundPoint(string audioFileID)
        {
            // An active play or pause keeps its current file, and the call only plays again. The
            // requested ID is then ignored.
            if (!IsPlayingOrPaused)
            {
                if (string.IsNullOrEmpty(audioFileID))
                {
                    return;
                }

                // Look up the audio file in the AudioFilesManagementManager; if it is found, select it.
                AudioFile audioFile = this._audioFilesManagement.AllAudioFiles[audioFileID];
                if (audioFile == null)
                {
                    return;
                }

                // The "List All" category is selected first so that the file found is always in
                // the selected category.
                this.SelectedCategory = this.Categories["List All"];
                this.SelectedAudioFile = audioFile; // will select it but not start playing it because the following call handles that for us.
            }

            // When already playing, CanPlay is false, so this does nothing.
            this.Play(true); // it does not care if it starts playing twice.
        }

        /// <summary>
        /// Used from Sound Point / Expert Assistant.
        /// </summary>
        /// <param name="audioFileID">The audio file ID.</param>
        /// <param name="showMediaPlayerDialog">if set to <c>true</c> [show media player dialog].</param>
        public void ShowFromExpertAssistant(string audioFileID, bool showMediaPlayerDialog)
        {
            if (string.IsNullOrEmpty(audioFileID))
            {
                return;
            }

            // ONLY IF play button has not been clicked...
            if (!this.IsPlayingOrPaused)
            {
                // Look up the audio file in the AudioFilesManagementManager.
                AudioFile audioFile = this._audioFilesManagement.AllAudioFiles[audioFileID];

                this.SelectedCategory = this.Categories["List All"];
                this.SelectedAudioFile = audioFile; // will select it but not start playing it because the following call handles that for us.            
            }

            if (showMediaPlayerDialog)
            {
                // this will show the dialog and populate it with things correctly
                this.ShowMediaPlayer();
            }
        }
        #endregion SoundPoint/Expert Assistant Launching

        #region Remnant of the old 10.X MediaPlayer code

        /// <summary>
        /// Gets a value indicating whether the MediaPlayer Dialog should initially be expanded to view the wave form.
        /// </summary>
        public bool IsWaveformInitiallyExpanded
        {
            get
            {
                MediaPlayerUserPreferencesFacade preferencesFacade = new MediaPlayerUserPreferencesFacade();
                return preferencesFacade.DisplayMediaPlayerWaveform;
            }
        }

        #endregion Remnant of the old 10.X MediaPlayer code

        #region Parent Controller methods

        /// <summary>
        /// Gets the sound point audio files available for binding to the cue combo box.
        /// </summary>
        public ObservableCollection<IMediaPlayerAudioFileDisplayItem> SoundPointAudioFiles
        {
            get
            {
                ObservableCollection<IMediaPlayerAudioFileDisplayItem> allAudioFiles = new ObservableCollection<IMediaPlayerAudioFileDisplayItem>();
                // This reads from Instance, not this, though for the singleton they are the same
                // object.
                Instance.Categories["SoundPoint"].AudioFiles.ForEach(audioFile =>
                    {
                        MediaPlayerAudioFileDisplayItem item = new MediaPlayerAudioFileDisplayItem();
                        if (string.IsNullOrEmpty(audioFile.DisplayName) == false)
                        {
                            item.DisplayName = audioFile.DisplayName;
                            item.AudioFileID = audioFile.ID;
                            allAudioFiles.Add(item);
                        }
                    });

                // The first audio files should always correspond to the selectable options
                // on the disclosure tab. Set the order of these options so that they appear in the correct order.
                MoveAudioFileDisplayItem(allAudioFiles, "SoundPointStimulus", 0);
                MoveAudioFileDisplayItem(allAudioFiles, "MaleFemale", 1);
                MoveAudioFileDisplayItem(allAudioFiles, "Crowd", 2);
                MoveAudioFileDisplayItem(allAudioFiles, "Classical", 3);

                // Add an empty item for combo box separator
                allAudioFiles.Add(new MediaPlayerAudioFileDisplayItem() { Separator = true });
                this.Categories["List All"].AudioFiles.ForEach(audioFile =>
                    {
                        MediaPlayerAudioFileDisplayItem item = new MediaPlayerAudioFileDisplayItem();
                        if (string.IsNullOrEmpty(audioFile.DisplayName) == false)
                        {
                            item.DisplayName = audioFile.DisplayName;
                            item.AudioFileID = audioFile.ID;
                            allAudioFiles.Add(item);
                        }
                    });

                return allAudioFiles;
            }
        }

        /// <summary>
        /// Moves Audio File display item.
        /// </summary>
        /// <param name="audioFilesList">The audio files list.</param>
        /// <param name="audioFileKey">The audio file key.</param>
        /// <param name="newIndex">The new index.</param>
        private static void MoveAudioFileDisplayItem(ObservableCollection<IMediaPlayerAudioFileDisplayItem> audioFilesList, string audioFileKey, int newIndex)
        {
            // The lookup relies on the display item's equality matching on AudioFileID. An item
            // already at index 0 or not found is not moved.
            var currentIndex = audioFilesList.IndexOf(new MediaPlayerAudioFileDisplayItem { AudioFileID = audioFileKey });
            if (currentIndex > 0)
            {
                audioFilesList.Move(currentIndex, newIndex);
            }
        }

        #endregion Parent Controller methods

        #region Recording-only Methods

        /// <summary>
        /// Method removals the recordings.
        /// </summary>
        public void RemoveRecordings()
        {
            // get the list of recorded files
            string displayNamePrefix = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__RECORDING_2_0).Replace("{0}", string.Empty);
            // Recordings are found by the translated display-name prefix, that is the "Recording
            // {0}" format with the placeholder removed. Any audio file whose display name begins
            // with that text counts as a recording.
            var filesToRemove = this._audioFilesManagement.AllAudioFiles.Where(a => a.DisplayName.StartsWith(displayNamePrefix));

            // The count is captured before anything is removed. The deferred query would return
            // fewer items on each iteration of the loop below.
            int filesToRemoveCount = filesToRemove.Count();
            if (filesToRemove.Count() == 0)
            {
                return;
            }

            // The selected file is cleared before removal so that playback of a recording stops
            // and the player does not point at a deleted file.
            if (this.SelectedAudioFile != null && this.SelectedAudioFile.ID.StartsWith(displayNamePrefix))
            {
                if (this.IsPlayingOrPaused)
                {
                    this.Stop();
                }

                this.SelectedAudioFile = null;
            }

            // May have multiple recordings, so keep list of recorded file titles,
            // remove the recordings and then remove the recordings category.
            string recordings = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEDIA_PLAYER_LIBRARY__RECORDINGS);

            // Managing recording categories directly.
            this._audioFilesManagement.SelectedCategory = this._audioFilesManagement.AllCategories.Where(c => c.ID == "List All").FirstOrDefault();

            // Remove the Recording file for the user's audio files list.
            for (int i = 0; i < filesToRemoveCount; i++)
            {
                // Index 0 is always taken because filesToRemove is a deferred query. After each
                // removal it is evaluated again against AllAudioFiles, so the next match moves to
                // the front. The count was taken once before the loop, so the loop runs that many
                // times.
                var recordingFile = filesToRemove.ElementAt(0);
                this._audioFilesManagement.SelectedAudioFiles = new List<AudioFile>() { recordingFile }; // remove it from AudioFilesManagement too.
                this._audioFilesManagement.RemoveSelectedAudioFileFromSelectedCategory();
            }

            // Remove the Recordings Category made for the user.
            Category recordingsCategory = this._audioFilesManagement.AllCategories.Where(e => e.ID.Equals(recordings)).FirstOrDefault();
            if (recordingsCategory != null)
            {
                this._audioFilesManagement.SelectedCategory = recordingsCategory;
                this._audioFilesManagement.RemoveSelectedCategory();
            }

            // remove temp files
            var tempFiles = Directory.GetFiles(Path.GetTempPath());
            var manageFiles = Directory.GetFiles(this._audioFilesManagement.MediaMapFolder);

            // This gives the recording file stem without the counter or extension. Any file path
            // containing it is treated as a recording, in both the temp folder and the media map
            // folder.
            string filenamePrefix = RECORDING_FILENAME.Replace("{0}.wav", string.Empty);
            try
            {
                // Failing to delete one file stops the cleanup of the remaining files, and the
                // error is swallowed.
                foreach (var file in tempFiles.Where(f => f.Contains(filenamePrefix)))
                {
                    File.Delete(file);
                }

                foreach (var file in manageFiles.Where(f => f.Contains(filenamePrefix)))
                {
                    File.Delete(file);
                }
            }
            catch
            {
            }

            // cleanup remaining memebers and selections.
            fileCount = 1;

            // After removal, the first file of the current category is reselected so the player is
            // not left empty.
            if (this.SelectedCategory != null && this.SelectedCategory.AudioFiles.Count > 0)
            {
                this.SelectedAudioFile = this.SelectedCategory.AudioFiles[0];
            }
        }

        /// <summary>
        /// This is static and shared by both the temp file name and the display name of each
        /// recording. It is incremented after each recording, and also while searching for an
        /// unused display name.
        /// </summary>
        private static int fileCount = 1;

        #endregion Recording-only Methods

        //// Store Waveforms statically for quicker access once retrieved in case sound player moves to another window.
        private static Dictionary<string, WFMData> _wfmDataCache = new Dictionary<string, WFMData>();
        private IMediaPlayerSoundEnvironment _mediaPlayerSoundEnvironment;
    }
}
