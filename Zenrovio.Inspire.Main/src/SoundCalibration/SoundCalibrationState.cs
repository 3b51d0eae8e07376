using System;
using System.Collections;
using System.Drawing;
using System.Text;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using InspireStringEnum = InspireStringEnums;

namespace Zenrovio.Inspire.Main.SoundCalibration {
    /// <summary>
    /// This class defines a singleton object that maintains the state of a sound calibration session.
    /// </summary>
    public sealed class SoundCalibrationState {
        /// <summary>
        /// Defines constant <strong>Zenrovio.Inspire.Main.SoundCalibration.SoundCalibrationState.CALIBRATED</strong>
        /// as "Calibrated".
        /// </summary>
        private const string CALIBRATED = "Calibrated";
        /// <summary>
        /// Defines constant <strong>Zenrovio.Inspire.Main.SoundCalibration.SoundCalibrationState.NOTCALIBRATED</strong>
        /// as "NotCalibrated".
        /// </summary>
        private const string NOTCALIBRATED = "NotCalibrated";
        /// <summary>
        /// Defines private field <strong>_instance</strong> as the instance of this class.
        /// </summary>
        private static SoundCalibrationState _instance = null;
        /// <summary>
        /// Defines private field <strong>_currentStage</strong> as the current stage of the calibration sequence.
        /// </summary>
        private CalibrationStage _currentStage = CalibrationStage.Undefined;
        /// <summary>
        /// Defines private field <strong>_previousStage</strong> as the previous stage of the calibration sequence.
        /// </summary>
        private CalibrationStage _previousStage = CalibrationStage.Undefined;
        /// <summary>
        /// Defines private field <strong>_initializing</strong> as a flag that determines whether the sound calibration state object
        /// is being initialized.
        /// </summary>
        private bool _initializing = false;
        /// <summary>
        /// Defines private field <strong>_currentSpeakerSetup</strong> as the current speaker setup chosen by the user.
        /// </summary>
        private SpeakerSetup _currentSpeakerSetup = SpeakerSetup.Undefined;
        /// <summary>
        /// Defines private field <strong>_currentSpeaker</strong> as the currently selected speaker.
        /// </summary>
        private SpeakerPosition _currentSpeaker = SpeakerPosition.Undefined;
        /// <summary>
        /// Defines private field <strong>_currentHelpText</strong> as the current help text string.
        /// </summary>
        private string _currentHelpText = string.Empty;
        /// <summary>
        /// Defines private field <strong>_realTimeManager</strong> as the real time manager.
        /// </summary>
        private RealTimeManager _realTimeManager = null;
        /// <summary>
        /// Defines private field <strong>_soundCalibrationEnvironment</strong> as the sound calibration environment.
        /// </summary>
        private ISoundCalibrationEnvironment _soundCalibrationEnvironment = null;
        /// <summary>
        /// Defines field <strong>_speakerInformation</strong> as a hash table of speaker information.
        /// </summary>
        private Hashtable _speakerInformation = null;
        /// <summary>
        /// Defines field <strong>_buttonInformation</strong> as a hash table of button information.
        /// </summary>
        private Hashtable _buttonInformation = null;
        /// <summary>
        /// Defines private, static variable to denote if the Sound Calibration screen was reached. 
        /// </summary>
        private static bool _wasSoundCalibrationDialogDisplayed = false;


        /// <summary>
        /// Defines private field <strong>_isCalibrationComplete</strong> as a flag that determines whether the sound calibration 
        /// process is complete. 
        /// </summary>
        private bool _isCalibrationComplete = false;

        /// <summary>
        /// Implements private constructor.
        /// </summary>
        private SoundCalibrationState() {
        }
        /// <summary>
        /// Gets the instance associated with the current application domain.
        /// </summary>
        public static SoundCalibrationState Instance {
            // Get property
            get {
                // The object is created on first access and reused until ReleaseInstance is
                // called.
                if (_instance == null) {
                    _instance = new SoundCalibrationState();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Releases the instance associated with the current application domain.
        /// </summary>
        public static void ReleaseInstance() {
            // After this call, the next Instance access builds a new, uninitialized object.
            // Initialize must run again before its tables are used.
            _instance = null;
        }
        /// <summary>
        /// Gets the initializing flag.
        /// </summary>
        public bool Initializing {
            // Get property
            get { return _initializing; }
        }
        /// <summary>
        /// Gets the sound calibration environment.
        /// </summary>
        public ISoundCalibrationEnvironment SoundCalibrationEnvironment {
            // Get property
            get { return _soundCalibrationEnvironment; }
        }
        /// <summary>
        /// Gets the speaker position currently active.
        /// </summary>
        public SpeakerPosition CurrentSpeaker {
            // Get property
            get { return _currentSpeaker; }
        }
        /// <summary>
        /// Gets a flag that determines whether the currently selected speaker is playing its signal.
        /// </summary>
        public bool IsCurrentSpeakerPlaying {
            // Get property
            get {
                SpeakerInformation information = GetSpeakerInformation(CurrentSpeaker);
                if (information == null) {
                    return false;
                }
                else {
                    // Playing is defined purely as the speaker being in the Volume state. A
                    // position with no registered speaker counts as not playing.
                    return (information.CalibrationState == SpeakerCalibrationState.Volume);
                }
            }
        }
        /// <summary>
        /// Gets the CalibrationStage enumeration representing the current stage of the calibration sequence.
        /// </summary>
        public CalibrationStage CurrentStage {
            // Get property
            get { return _currentStage; }
        }


        /// <summary>
        /// Gets the CalibrationStage enumeration representing the previous stage of the calibration sequence 
        /// when the current sound calibration state is paused.
        /// </summary>
        private CalibrationStage PreviousStage {
            // Get property
            get { return _previousStage; }
        }
        /// <summary>
        /// Gets the current help text string.
        /// </summary>
        public string CurrentHelpText {
            // Get property
            get { return _currentHelpText; }
        }
        /// <summary>
        /// Gets a flag that determines whether the calibration process is paused.
        /// </summary>
        private bool IsPaused {
            // Get property
            get { return (_currentStage == CalibrationStage.Paused); }
        }
        /// <summary>
        /// Gets the SpeakerSetup enumeration representing the current speaker setup chosen by the user.
        /// </summary>
        public SpeakerSetup CurrentSpeakerSetup {
            // Get property
            get { return _currentSpeakerSetup; }
        }
        /// <summary>
        /// Gets the real time manager.
        /// </summary>
        public RealTimeManager RealTimeManager {
            // Get property
            get { return _realTimeManager; }
        }

        /// <summary>
        /// Gets a flag indicating if the calibration process is complete.
        /// </summary>
        public bool IsCalibrationComplete {
            get { return _isCalibrationComplete; }
        }

        /// <summary>
        /// This method initializes the sound calibration state.
        /// </summary>
        /// <param name="realTimeManager">Real time manager.</param>
        public void Initialize(RealTimeManager realTimeManager) {
            // The flag opens the window in which AddButton and AddSpeaker are allowed; outside it
            // they throw InvalidOperationException.
            _initializing = true;
            _isCalibrationComplete = false;
            _realTimeManager = realTimeManager;
            // The try/finally clears the initializing flag even if setup throws, so later calls to
            // AddButton or AddSpeaker are always rejected.
            try {
                SpeakerCalibrationState state;
                int setup = -1;
                // Every speaker starts with the same state, taken from the persisted calibration
                // data. A machine already marked "Calibrated" shows all speakers as calibrated
                // before anything is played.
                if (WasSystemCalibrated()) {
                    state = SpeakerCalibrationState.Calibrated;
                }
                else {
                    state = SpeakerCalibrationState.NotCalibrated;
                }
                _currentStage = CalibrationStage.Undefined;
                _previousStage = CalibrationStage.Undefined;
                _currentHelpText = string.Empty;
                _buttonInformation = new Hashtable();
                _speakerInformation = new Hashtable();
                // The calibration sound environment must be made active before its environment
                // object is read on the next line.
                SoundEnvironmentManager.Instance.SetActiveSoundEnvironment(SoundEnvironment.SoundCalibration, false);
                _soundCalibrationEnvironment = SoundEnvironmentManager.Instance.SoundCalibrationEnvironment;
                AddButton(CalibrationButton.Start);
                AddButton(CalibrationButton.SpeakerVolume);
                AddButton(CalibrationButton.ChannelVolume);
                AddButton(CalibrationButton.Help);

                // Each AddSpeaker call links a position to the next one, so the speakers form a
                // closed ring. SpeakerVolumeButtonClicked walks this ring until it gets back to
                // the current speaker, so every NextPosition must lead back around to the start.
                setup = _soundCalibrationEnvironment.SoundEnvironmentSpeakerSetup;
                switch ((SpeakerSetup)setup) {
                    case SpeakerSetup.TwoSpeaker:
                    _currentSpeakerSetup = SpeakerSetup.TwoSpeaker;
                    // In the two-speaker ring each speaker points to the other: right front, then
                    // left front, then right front again.
                    AddSpeaker(SpeakerPosition.TrueRightFront, SpeakerPosition.TrueLeftFront, state);
                    AddSpeaker(SpeakerPosition.TrueLeftFront, SpeakerPosition.TrueRightFront, state);
                    break;

                    case SpeakerSetup.SixSpeaker:
                    _currentSpeakerSetup = SpeakerSetup.SixSpeaker;
                    // This ring has five entries: right front center, right front, right rear,
                    // left rear, left front, and back to right front center.
                    AddSpeaker(SpeakerPosition.TrueRightFrontCenter, SpeakerPosition.TrueRightFront, state);
                    AddSpeaker(SpeakerPosition.TrueRightFront, SpeakerPosition.TrueRightRear, state);
                    AddSpeaker(SpeakerPosition.TrueRightRear, SpeakerPosition.TrueLeftRear, state);
                    AddSpeaker(SpeakerPosition.TrueLeftRear, SpeakerPosition.TrueLeftFront, state);
                    AddSpeaker(SpeakerPosition.TrueLeftFront, SpeakerPosition.TrueRightFrontCenter, state);
                    break;

                    // Any other setup value registers no speakers. IsChannelCalibrationComplete
                    // then returns true because there is nothing to check.
                    default:
                    _currentSpeakerSetup = SpeakerSetup.None;
                    break;
                }
            }
            finally {
                _initializing = false;
            }
            // This runs after the finally block, so the Start stage is set only when setup did not
            // throw. Because the stage was reset to _undefined above, the call always counts as a
            // change and refreshes the help text and buttons.
            SetStage(CalibrationStage.Start);
        }
        /// <summary>
        /// Add a button to the calibration state.
        /// </summary>
        /// <param name="button">Button to add.</param>
        private void AddButton(CalibrationButton button) {
            if (!Initializing) {
                throw new InvalidOperationException(UITranslator.GetString(InspireStringEnum.InspireStringKeys.Error_NotInitializingSoundCalibrationState_EXT_MSG));
            }
            ButtonInformation information = new ButtonInformation(button);
            _buttonInformation.Add(button, information);
        }
        /// <summary>
        /// Add a speaker to the calibration state.
        /// </summary>
        /// <param name="position">Speaker position.</param>
        /// <param name="nextPosition">Next position around the speaker ring.</param>
        /// <param name="state">Calibration state of the speaker.</param>
        private void AddSpeaker(SpeakerPosition position, SpeakerPosition nextPosition, SpeakerCalibrationState state) {
            if (position == SpeakerPosition.Undefined) {
                throw new ArgumentException(UITranslator.GetString(InspireStringEnum.InspireStringKeys.Error_UndefinedSpeakerPosition_EXT_MSG), "position");
            }
            if (!Initializing) {
                throw new InvalidOperationException(UITranslator.GetString(InspireStringEnum.InspireStringKeys.Error_NotInitializingSoundCalibrationState_EXT_MSG));
            }
            SpeakerInformation information = new SpeakerInformation(position, nextPosition);
            information.CalibrationState = state;
            _speakerInformation.Add(position, information);
        }
        /// <summary>
        /// Get button information associated with a given button.
        /// </summary>
        /// <param name="button">Button to get information for.</param>
        /// <returns>Return button information.</returns>
        private ButtonInformation GetButtonInformation(CalibrationButton button) {
            ButtonInformation information = null;
            // A Hashtable indexer returns null for a missing key, so callers must handle a null
            // result.
            information = (ButtonInformation)_buttonInformation[button];
            return information;
        }
        /// <summary>
        /// Get speaker information associated with a given speaker position.
        /// </summary>
        /// <param name="position">Position to get information for.</param>
        /// <returns>Return speaker information.</returns>
        private SpeakerInformation GetSpeakerInformation(SpeakerPosition position) {
            SpeakerInformation information = null;
            information = (SpeakerInformation)_speakerInformation[position];
            return information;
        }
        /// <summary>
        /// Get image associated with a given speaker position.
        /// </summary>
        /// <param name="position">Position to get image for.</param>
        /// <returns>Return image.</returns>
        public Image GetSpeakerImage(SpeakerPosition position) {
            Image image = null;
            SpeakerInformation information = GetSpeakerInformation(position);
            if (information != null) {
                image = information.SpeakerImage;
            }
            return image;
        }
        /// <summary>
        /// Get calibration state of a given position.
        /// </summary>
        /// <param name="position">Position to get calibration state for.</param>
        /// <returns>Return calibration state.</returns>
        public SpeakerCalibrationState GetCalibrationState(SpeakerPosition position) {
            SpeakerCalibrationState state = SpeakerCalibrationState.Undefined;
            SpeakerInformation information = GetSpeakerInformation(position);
            if (information != null) {
                state = information.CalibrationState;
            }
            return state;
        }
        /// <summary>
        /// Determine whether a button is currently enabled.
        /// </summary>
        /// <param name="button">The button to test.</param>
        /// <returns>Return true if the button is enabled. Return false otherwise.</returns>
        public bool IsButtonEnabled(CalibrationButton button) {
            bool enabled = false;
            ButtonInformation information = GetButtonInformation(button);
            if (information != null) {
                enabled = information.Enabled;
            }
            return enabled;
        }
        /// <summary>
        /// Get text associated with a given button.
        /// </summary>
        /// <param name="button">Button to get text for.</param>
        /// <returns>Return text of the given button.</returns>
        public string GetButtonText(CalibrationButton button) {
            string buttonText = string.Empty;
            ButtonInformation information = GetButtonInformation(button);
            if (information != null) {
                buttonText = information.Text;
            }
            return buttonText;
        }
        /// <summary>
        /// Sets the speaker calibration state.
        /// </summary>
        /// <param name="position">The speaker position.</param>
        /// <param name="state">The speaker calibration state.</param>
        /// <returns>True if the speaker calibration state changed, false if not.</returns>
        private bool SetCalibrationState(SpeakerPosition position, SpeakerCalibrationState state) {
            bool changed;
            SpeakerInformation information;
            information = GetSpeakerInformation(position);
            if (information == null) {
                return false;
            }
            information.CalibrationState = state;
            changed = true;
            return changed;
        }
        /// <summary>
        /// Set button information (button text, and whether the button is enabled based on 
        /// the current calibration stage).
        /// </summary>
        /// <remarks>
        /// This method is called whenever user causes a state change.
        /// </remarks>
        private void SetButtonInformation() {
            // Labels and enabled states are recomputed for all buttons from the current stage.
            // This runs in the finally block of every SetStage call that gets past the first two
            // checks.
            foreach (ButtonInformation information in _buttonInformation.Values) {
                information.Text = GetButtonText(information.Button, CurrentStage);
                information.Enabled = GetButtonEnabled(information.Button, CurrentStage);
            }
        }
        /// <summary>
        /// Gets a flag that determines whether the system is currently calibrating.
        /// </summary>
        public bool IsCalibrating {
            // Get property
            get {
                switch (CurrentStage) {
                    case CalibrationStage.CalibratingChannels:
                    case CalibrationStage.CalibratingVolume:
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Gets a flag that determines whether all channels have been calibrated.
        /// </summary>
        public bool IsChannelCalibrationComplete {
            // Get property
            get {
                SpeakerInformation information = null;
                foreach (DictionaryEntry entry in _speakerInformation) {
                    information = (SpeakerInformation)entry.Value;
                    // This loop returns true for an empty table, for example when no speaker setup
                    // was recognised.
                    if (information.CalibrationState != SpeakerCalibrationState.Calibrated) {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Perform calibration operations based on user selections.
        /// </summary>
        /// <param name="button">The button that was clicked.</param>
        public void ButtonClicked(CalibrationButton button) {
            switch (button) {
                case CalibrationButton.Start:
                StartButtonClicked();
                break;

                case CalibrationButton.SpeakerVolume:
                SpeakerVolumeButtonClicked();
                break;

                case CalibrationButton.ChannelVolume:
                ChannelVolumeButtonClicked();
                break;
            }
        }
        /// <summary>
        /// Sets the current sound calibration stage.
        /// </summary>
        /// <param name="stage">The calibration stage.</param>
        /// <returns>True if the calibration stage changed, false if not.</returns>
        private bool SetStage(CalibrationStage stage) {
            // A stage equal to the current one returns false without refreshing the help text or
            // buttons.
            if (stage == CalibrationStage.Undefined) {
                throw new ArgumentException(UITranslator.GetString(InspireStringEnum.InspireStringKeys.Error_CanNotSetUndefinedStageInSoundCalibrationState_EXT_MSG), "stage");
            }
            if (stage == CurrentStage) {
                return false;
            }
            try {
                // Unpaused is never stored as a stage. It restores the stage that was saved when
                // pausing and records Paused as the previous stage. The early return still runs
                // the finally block, so the help text and buttons are refreshed.
                if (stage == CalibrationStage.Unpaused) { 
                    if (CurrentStage != CalibrationStage.Paused) { 
                        return false;
                    }
                    _currentStage = _previousStage;
                    _previousStage = CalibrationStage.Paused;
                    // Only calibrating stages restart the current speaker's signal. A pause taken
                    // from Start or Complete restores the stage without changing any speaker.
                    if (IsCalibrating) {
                        SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Volume);
                    }
                    return true;
                }
                // While paused, every request except Unpaused is ignored. This keeps the saved
                // previous stage intact so it can be restored.
                if (CurrentStage == CalibrationStage.Paused) {
                    return false;
                }
                // The old stage is saved before switching, so Paused can later hand it back
                // through Unpaused.
                _previousStage = CurrentStage;
                _currentStage = stage;
                switch (stage) {
                    case CalibrationStage.CalibratingChannels:
                    // Clearing the persisted data means WasSystemCalibrated returns false from
                    // here until the user confirms on the Complete stage.
                    MachineConfigurationData.Instance.SoundCalibrationData = string.Empty;
                    SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Volume);
                    break;
                    case CalibrationStage.CalibratingVolume:
                    // Volume calibration always begins at the first speaker of the ring for the
                    // current setup. With no setup, the current speaker stays as it was.
                    if (CurrentSpeakerSetup == SpeakerSetup.SixSpeaker) {
                        _currentSpeaker = SpeakerPosition.TrueRightFrontCenter;
                    }
                    else if (CurrentSpeakerSetup == SpeakerSetup.TwoSpeaker) {
                        _currentSpeaker = SpeakerPosition.TrueRightFront;
                    }
                    SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Volume);
                    break;

                    case CalibrationStage.Paused:
                    // Pausing only mutes a speaker that is currently playing, meaning it is in the
                    // Volume state.
                    if (IsCurrentSpeakerPlaying) {
                        SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Muting);
                    }
                    break;
                }
            }
            finally {
                // While paused, the help text describes the interrupted stage rather than the
                // pause itself.
                if (CurrentStage == CalibrationStage.Paused) {
                    _currentHelpText = GetHelpText(RealTimeManager == null, PreviousStage, CurrentSpeakerSetup, CurrentSpeaker);
                }
                else {
                    _currentHelpText = GetHelpText(RealTimeManager == null, CurrentStage, CurrentSpeakerSetup, CurrentSpeaker);
                }
                SetButtonInformation();
            }
            return true;
        }
        /// <summary>
        /// Callback when the start button is clicked.
        /// </summary>
        private void StartButtonClicked() {
            // The Start button does three jobs. It starts calibration from Start, resumes from
            // Paused, and pauses from any other stage. It is disabled on Complete.
            if (CurrentStage == CalibrationStage.Start) {
                SetStage(CalibrationStage.CalibratingVolume);
            }
            else if (CurrentStage == CalibrationStage.Paused) {
                SetStage(CalibrationStage.Unpaused);
            }
            else {
                SetStage(CalibrationStage.Paused);
            }
        }
        /// <summary>
        /// Callback when the speaker volume button is clicked.
        /// </summary>
        private void SpeakerVolumeButtonClicked() {
            SpeakerPosition position = CurrentSpeaker;
            SpeakerInformation information = GetSpeakerInformation(position);
            SpeakerPosition nextPosition = information.NextPosition;

            switch (CurrentStage) {
                case CalibrationStage.CalibratingVolume:
                case CalibrationStage.CalibratingChannels:
                // The current speaker is marked calibrated and every other speaker around the ring
                // is reset to NotCalibrated. For example, in the five-entry ring at right front
                // center, that speaker becomes Calibrated, the other four become NotCalibrated,
                // and right front becomes current.
                information.CalibrationState = SpeakerCalibrationState.Calibrated;
                position = information.NextPosition;
                // The walk stops when it returns to the current speaker, so it ends only because
                // the ring is closed.
                while (position != CurrentSpeaker) {
                    information = GetSpeakerInformation(position);
                    information.CalibrationState = SpeakerCalibrationState.NotCalibrated;
                    position = information.NextPosition;
                }
                _currentSpeaker = nextPosition;
                // The first press moves from volume to channel calibration, and SetStage starts
                // the new speaker's signal. Later presses stay in the same stage, so the signal
                // and help text are updated here directly. The buttons do not change because the
                // stage is the same.
                if (CurrentStage == CalibrationStage.CalibratingVolume) {
                    SetStage(CalibrationStage.CalibratingChannels);
                }
                else {
                    SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Volume);
                    _currentHelpText = GetHelpText(RealTimeManager == null, CurrentStage, CurrentSpeakerSetup, CurrentSpeaker);
                }
                break;

                case CalibrationStage.Complete:
                // Calibration is persisted only when the user confirms on the Complete stage.
                // WasSystemCalibrated reads this value back.
                MachineConfigurationData.Instance.SoundCalibrationData = CALIBRATED;
                _isCalibrationComplete = true;
                break;
            }
        }
        /// <summary>
        /// Callback when the channel volume button is clicked.
        /// </summary>
        private void ChannelVolumeButtonClicked() {
            SpeakerInformation information = GetSpeakerInformation(CurrentSpeaker);
            SpeakerPosition nextPosition = information.NextPosition;
            switch (CurrentStage) {
                case CalibrationStage.CalibratingChannels:
                // Each press confirms the current speaker. Once every speaker is Calibrated, the
                // stage moves to Complete; otherwise the signal moves on to the next speaker in
                // the ring.
                information.CalibrationState = SpeakerCalibrationState.Calibrated;
                if (IsChannelCalibrationComplete) {
                    SetStage(CalibrationStage.Complete);
                }
                else {
                    _currentSpeaker = nextPosition;
                    SetCalibrationState(CurrentSpeaker, SpeakerCalibrationState.Volume);
                    _currentHelpText = GetHelpText(RealTimeManager == null, CurrentStage, CurrentSpeakerSetup, CurrentSpeaker);
                }
                break;
            }
        }
        /// <summary>
        /// Tests whether the system was calibrated in this or a prior session.
        /// </summary>
        /// <returns>True if the system was calibrated, false if not.</returns>
        public static bool WasSystemCalibrated() {
            string data = MachineConfigurationData.Instance.SoundCalibrationData;
            // The comparison is case-insensitive and culture-invariant, so "calibrated" also
            // matches. Null or any other value yields false.
            return (string.Compare(data, CALIBRATED, true, System.Globalization.CultureInfo.InvariantCulture) == 0);
        }

        /// <summary>
        /// Test whether the system was calibrated or the sound calibration dialog has been shown. Tested when determining if other software dialogs should be displayed.
        /// </summary>
        /// <returns>True if the system was calibrated or the dialog has been shown; false otherwise.</returns>
        public static bool WasSystemCalibratedOrDialogShown() {
            // This is true after a successful calibration, or once the dialog has been flagged as
            // shown in this process, even if calibration was never finished.
            return WasSystemCalibrated() || WasSoundCalibrationDialogDisplayed;
        }

        /// <summary>
        /// Gets or  sets true if the Sound Calibration Dialog was displayed.  Default state is false. 
        /// </summary>
        public static bool WasSoundCalibrationDialogDisplayed {
            get { return _wasSoundCalibrationDialogDisplayed; } 
            set { _wasSoundCalibrationDialogDisplayed = value; }
        }

        /// <summary>
        /// Get theme image for a given location.
        /// </summary>
        /// <param name="position">Speaker position.</param>
        /// <param name="calibrationState">Calibration state.</param>
        /// <returns>Return image.</returns>
        private static ThemeImage GetThemeImage(SpeakerPosition position, SpeakerCalibrationState calibrationState) {
            // Muting uses the same image as NotCalibrated. Positions or states not listed here
            // fall through to _undefined, and that produces no image.
            switch (position) {
                case SpeakerPosition.TrueRightFrontCenter:
                switch (calibrationState) {
                    case SpeakerCalibrationState.NotCalibrated:
                    case SpeakerCalibrationState.Muting:
                    return ThemeImage.SoundCalibrationTrgNotCalibrated;

                    case SpeakerCalibrationState.Calibrated:
                    return ThemeImage.SoundCalibrationTrgCalibrated;

                    case SpeakerCalibrationState.Volume:
                    return ThemeImage.SoundCalibrationTrgVolume;
                }
                break;

                case SpeakerPosition.TrueRightRear:
                case SpeakerPosition.TrueLeftRear:
                switch (calibrationState) {
                    case SpeakerCalibrationState.NotCalibrated:
                    case SpeakerCalibrationState.Muting:
                    return ThemeImage.SoundCalibrationTrrTrlNotCalibrated;

                    case SpeakerCalibrationState.Calibrated:
                    return ThemeImage.SoundCalibrationTrrTrlCalibrated;

                    case SpeakerCalibrationState.Volume:
                    return ThemeImage.SoundCalibrationTrrTrlVolume;
                }
                break;

                case SpeakerPosition.TrueRightFront:
                case SpeakerPosition.TrueLeftFront:
                switch (calibrationState) {
                    case SpeakerCalibrationState.NotCalibrated:
                    case SpeakerCalibrationState.Muting:
                    return ThemeImage.SoundCalibrationTrfTlfNotCalibrated;

                    case SpeakerCalibrationState.Calibrated:
                    return ThemeImage.SoundCalibrationTrfTlfCalibrated;

                    case SpeakerCalibrationState.Volume:
                    return ThemeImage.SoundCalibrationTrfTlfVolume;
                }
                break;

                case SpeakerPosition.LeftCenter:
                switch (calibrationState) {
                    case SpeakerCalibrationState.NotCalibrated:
                    case SpeakerCalibrationState.Muting:
                    return ThemeImage.SoundCalibrationLcNotCalibrated;

                    case SpeakerCalibrationState.Calibrated:
                    return ThemeImage.SoundCalibrationLcCalibrated;

                    case SpeakerCalibrationState.Volume:
                    return ThemeImage.SoundCalibrationLcVolume;
                }
                break;

                case SpeakerPosition.TrueRightCenter:
                switch (calibrationState) {
                    case SpeakerCalibrationState.NotCalibrated:
                    case SpeakerCalibrationState.Muting:
                    return ThemeImage.SoundCalibrationRcNotCalibrated;

                    case SpeakerCalibrationState.Calibrated:
                    return ThemeImage.SoundCalibrationRcCalibrated;

                    case SpeakerCalibrationState.Volume:
                    return ThemeImage.SoundCalibrationRcVolume;
                }
                break;
            }
            return ThemeImage._undefined;
        }
        /// <summary>
        /// Get position name for a given location.
        /// </summary>
        /// <param name="position">Speaker position to get a position name for.</param>
        /// <returns>Return position name.</returns>
        private static string GetPositionName(SpeakerPosition position) {
            switch (position) {
                case SpeakerPosition.TrueLeftFront:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_LeftFront_UI_EXT);

                case SpeakerPosition.TrueRightFront:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_RightFront_UI_EXT);

                case SpeakerPosition.TrueRightFrontCenter:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_RightFrontCenter_UI_EXT);

                case SpeakerPosition.TrueLeftRear:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_LeftRear_UI_EXT);

                case SpeakerPosition.TrueRightRear:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_RightRear_UI_EXT);

                case SpeakerPosition.LeftCenter:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_LeftCenter_UI_EXT);

                case SpeakerPosition.TrueRightCenter:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.Device_RightCenter_UI_EXT);
            }
            return string.Empty;
        }
        /// <summary>
        /// Get help text based on a given calibration stage, speaker setup, and speaker position.
        /// </summary>
        /// <param name="usingSlm">True if using an SLM, false if not.</param>
        /// <param name="stage">Calibration stage.</param>
        /// <param name="setup">Speaker setup.</param>
        /// <param name="position">Speaker position.</param>
        /// <returns>Return help text.</returns>
        private static string GetHelpText(bool usingSlm, CalibrationStage stage, SpeakerSetup setup, SpeakerPosition position) {
            string helpText = string.Empty;
            switch (stage) {
                case CalibrationStage.Start:
                    // With no real time manager the caller passes true, which selects the SLM
                    // wording. Setups other than two- or six-speaker get empty text.
                    if (usingSlm) {
                        if (setup == SpeakerSetup.SixSpeaker) {
                            helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Setup_SlmSixSpeaker_UI_EXT);
                        }
                        else if (setup == SpeakerSetup.TwoSpeaker) {
                            helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Setup_SlmTwoSpeaker_UI_EXT);
                        }
                    }
                    else {
                        if (setup == SpeakerSetup.SixSpeaker) {
                            helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Setup_SixSpeaker_UI_EXT);
                        }
                        else if (setup == SpeakerSetup.TwoSpeaker) {
                            helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Setup_TwoSpeaker_UI_EXT);
                        }
                    }
                    break;

                case CalibrationStage.CalibratingVolume:
                    if (usingSlm) {
                        helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Volume_Slm_UI_EXT);
                    }
                    else {
                        helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Volume_UI_EXT);
                    }
                    break;

                case CalibrationStage.CalibratingChannels:
                    if (usingSlm) {
                        helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Start_Slm_UI_EXT);
                    }
                    else {
                        helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Start_UI_EXT);
                    }
                    break;

                case CalibrationStage.Complete:
                helpText = UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_Pause_UI_EXT);
                break;
            }
            // The chosen text is used as a format string, with the current speaker's position name
            // as argument {0}. For a stage with no text, the result is an empty string.
            return System.String.Format(
                System.Globalization.CultureInfo.CurrentCulture,
                helpText,
                GetPositionName(position)
            );
        }
        /// <summary>
        /// Get button text based on the given button and calibration stage.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="stage">The calibration stage.</param>
        /// <returns>Return the button text.</returns>
        private static string GetButtonText(CalibrationButton button, CalibrationStage stage) {
            switch (button) {
                case CalibrationButton.Start:
                switch (stage) {
                    case CalibrationStage.Undefined:
                    case CalibrationStage.Start:
                    case CalibrationStage.Complete:
                    return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_StartButton_UI_EXT);

                    case CalibrationStage.Paused:
                    return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_UnpauseButton_UI_EXT);
                }
                // Every stage not listed above, such as the calibrating stages, labels the Start
                // button as Pause.
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_PauseButton_UI_EXT);

                case CalibrationButton.SpeakerVolume:
                if (stage == CalibrationStage.Complete) {
                    return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_VolumeCompleteButton_UI_EXT);
                }
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_VolumeButton_UI_EXT);

                case CalibrationButton.ChannelVolume:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_ChannelVolumeButton_UI_EXT);

                case CalibrationButton.Help:
                return UITranslator.GetString(InspireStringEnum.InspireStringKeys.SoundCalibration_HelpButton_UI_EXT);
            }
            return string.Empty;
        }
        /// <summary>
        /// Get button enabled status for a given button based on the current calibration stage.
        /// </summary>
        /// <param name="button">The button.</param>
        /// <param name="stage">The calibration stage.</param>
        /// <returns>Return true if the button is enabled, false if not.</returns>
        private static bool GetButtonEnabled(CalibrationButton button, CalibrationStage stage) {
            // Before the first stage is set, every button is disabled, including Help.
            if (stage == CalibrationStage.Undefined) {
                return false;
            }
            switch (button) {
                case CalibrationButton.SpeakerVolume:
                // The speaker volume button stays enabled on Complete, where it acts as the
                // confirm action that persists the calibration.
                switch (stage) {
                    case CalibrationStage.CalibratingVolume:
                    case CalibrationStage.CalibratingChannels:
                    case CalibrationStage.Complete:
                    return true;
                }
                return false;

                case CalibrationButton.ChannelVolume:
                if (stage == CalibrationStage.CalibratingChannels) {
                    return true;
                }
                return false;

                case CalibrationButton.Start:
                return (stage != CalibrationStage.Complete);

                case CalibrationButton.Help:
                return true;
            }
            return false;
        }

        /// <summary>
        /// Private inner class represents a button information.
        /// </summary>
        private sealed class ButtonInformation {
            /// <summary>
            /// Defines private field <strong>_button</strong> as the calibration button.
            /// </summary>
            private CalibrationButton _button;
            /// <summary>
            /// Defines private field <strong>_text</strong> as the button text.
            /// </summary>
            private string _text = string.Empty;
            /// <summary>
            /// Defines private field <strong>_enabled</strong> as a flag which determines if the button is enabled.
            /// </summary>
            private bool _enabled;

            /// <summary>
            /// Gets the calibration button.
            /// </summary>
            public CalibrationButton Button {
                get { return _button; }
            }
            /// <summary>
            /// Gets or sets a flag which determines if the button is enabled.
            /// </summary>
            public bool Enabled {
                get { return _enabled; }
                set { _enabled = value; }
            }
            /// <summary>
            /// Gets or sets the button text.
            /// </summary>
            public string Text {
                get { return _text; }
                set { _text = value; }
            }
            /// <summary>
            /// Implements public constructor.
            /// </summary>
            /// <param name="button">The calibration button.</param>
            public ButtonInformation(CalibrationButton button) {
                _button = button;
            }
        }
        /// <summary>
        /// Private inner class represents speaker information.
        /// </summary>
        private sealed class SpeakerInformation {
            /// <summary>
            /// Defines private field <strong>_calibrationState</strong> as the speaker calibration state.
            /// </summary>
            private SpeakerCalibrationState _calibrationState = SpeakerCalibrationState.Undefined;
            /// <summary>
            /// Defines private field <strong>_position</strong> as the speaker position.
            /// </summary>
            private SpeakerPosition _position;
            /// <summary>
            /// Defines private field <strong>_nextPosition</strong> as the speaker position that is next in the
            /// speaker ring.
            /// </summary>
            private SpeakerPosition _nextPosition;
            /// <summary>
            /// Defines private field <strong>_positionName</strong> as the name of the speaker position.
            /// </summary>
            private string _positionName = string.Empty;
            /// <summary>
            /// Defines private field <strong>_image</strong> as the image associated with the
            /// speaker position in its current calibration state.
            /// </summary>
            private Image _image = null;
            /// <summary>
            /// Gets the speaker position.
            /// </summary>
            public SpeakerPosition Position {
                get { return _position; }
            }
            /// <summary>
            /// Gets the speaker position that is next in the speaker ring.
            /// </summary>
            public SpeakerPosition NextPosition {
                get { return _nextPosition; }
            }
            /// <summary>
            /// Gets the name of the speaker position.
            /// </summary>
            public string PositionName {
                get { return _positionName; }
            }
            /// <summary>
            /// Gets or sets the calibration state.
            /// </summary>
            public SpeakerCalibrationState CalibrationState {
                get { return _calibrationState; }
                set {
                    // Changing the state drops the cached image, so the next SpeakerImage read
                    // loads the picture that matches the new state.
                    _image = null;
                    _calibrationState = value;
                }
            }
            /// <summary>
            /// Gets the image associated with the speaker position in its current calibration state.
            /// </summary>
            public Image SpeakerImage {
                get {
                    // The image is loaded lazily from the theme and cached until the state
                    // changes. It stays null when no theme image is mapped for this position and
                    // state.
                    if (_image == null) {
                        ThemeImage themeImage = GetThemeImage(Position, CalibrationState);
                        if (themeImage != ThemeImage._undefined) {
                            _image = ThemeManager.Instance.GetThemeImage(themeImage);
                        }
                    }
                    return _image;
                }
            }
            /// <summary>
            /// Implements public constructor.
            /// </summary>
            /// <param name="position">Speaker position.</param>
            /// <param name="nextPosition">Next speaker position in the speaker ring.</param>
            public SpeakerInformation(SpeakerPosition position, SpeakerPosition nextPosition) {
                // Both ends of the ring link must be defined, because the ring walk follows
                // NextPosition without checking it.
                if (position == SpeakerPosition.Undefined) {
                    throw new ArgumentException("The speaker position specified cannot be undefined.", "position");
                }
                if (nextPosition == SpeakerPosition.Undefined) {
                    throw new ArgumentException("The next speaker position specified cannot be undefined.", "nextPosition");
                }
                _position = position;
                _nextPosition = nextPosition;
                // The position name is resolved once, when the object is built, so it uses the
                // language that is active at that moment.
                _positionName = GetPositionName(position);
            }
        }
    }
}
