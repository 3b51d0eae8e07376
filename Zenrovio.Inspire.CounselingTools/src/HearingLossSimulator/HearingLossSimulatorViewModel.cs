/*
 * Drives a hearing loss simulator screen by choosing which audiogram to show (patient, normal or a
 * preset) for each ear, copying that choice's curves into one shared FittingAudiogram, and
 * exposing those curves, filled regions and an articulation index score as bindable properties.
 * Changing the mode or the side reloads the shared audiogram's curves, refreshes the toggle and
 * preset-button state, and sends an audiogram to the controller as the sound effect; when both
 * ears are shown in a non-Normal mode, that audiogram is a per-frequency best-of-both-ears curve.
 * Command handlers are registered by name at construction, while events are bound and state is
 * reset only when the view's Loaded handler or the report variant runs. Dispose reverses that
 * binding, unchecks wrapped preset buttons and stops any sound the controller reports as playing.
 * A print copy reads stored articulation index texts instead of computing them and hides playback
 * hints.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.CounselingTools.HearingLossSimulatorReport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.SoundEnvironments;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    /// <summary>
    /// View model shared by the live simulator view and its report, since it implements the report
    /// interface. Most state changes fan out into batches of property-change notifications, so
    /// bindings re-read derived properties such as the toggles, the curve point lists and the
    /// articulation index texts.
    /// </summary>
    public class HearingLossSimulatorViewModel : ViewModelBase, IDisposable, IHLSReportVM
    {
        private bool _displayCommonSounds;
        private bool _displaySpeechSounds;
        private bool _displaySpeechSpectrum;
        private bool _displayArticulationIndex;
        private bool _isPopupOpen;
        private string _presetToolTip = String.Empty;
        /// <summary>
        /// Starts binaural; RefreshModel may narrow it to one ear when the patient audiogram covers
        /// only one side.
        /// </summary>
        private Side _currentSide = Side.Binaural;
        private bool _isInitialized;
        private ObservableCollection<WrappedAudiogramPreset> _defaultAudiogramPresets;
        private ObservableCollection<WrappedAudiogramPreset> _mildAudiogramPresets;
        private ObservableCollection<WrappedAudiogramPreset> _moderateAudiogramPresets;
        private ObservableCollection<WrappedAudiogramPreset> _severeAudiogramPresets;
        private Brush _presetFillBrush;
        /// <summary>
        /// Never reassigned in this class: modes and sides replace its curves through SetATLCurve,
        /// SetUCLCurve and SetBoneThresholdCurve rather than replacing the object, so the
        /// PointChanged subscription made in BindToEvents stays attached to the instance in use.
        /// </summary>
        protected FittingAudiogram _currentlyDisplayedAudiogram =new FittingAudiogram(new Audiogram());
        /// <summary>
        /// Backing field for the mode; HearingLossSimulatorViewInitialized writes Unknown here
        /// directly because the public setter ignores Unknown.
        /// </summary>
        private HLSAudiogramMode _CurrentDisplayedAudiogramMode;
        /// <summary>
        /// Last preset chosen per side, with separate entries for Left, Right and Binaural; it is
        /// read through GetLastSelectedAudiogramPresetType, which falls back to the other side when
        /// a side holds Unknown.
        /// </summary>
        private Dictionary<Side, AudiogramPresetType> _lastSelectedAudiogramPresetTypes = new Dictionary<Side, AudiogramPresetType>(3);
        /// <summary>
        /// Every wrapped preset list created by WrapPresetList, so Dispose and
        /// UpdateAudiogramPresetViews can reach the preset buttons; a list whose property was never
        /// read is not in here.
        /// </summary>
        private List<ObservableCollection<WrappedAudiogramPreset>> _allPresetLists = new List<ObservableCollection<WrappedAudiogramPreset>>(4);
        /// <summary>
        /// Replaced in the constructor by the button template dictionary, which supplies the
        /// default preset brush and the brushes of wrapped presets.
        /// </summary>
        private ResourceDictionary buttonResources= new ResourceDictionary();
        /// <summary>
        /// True for the copy used in printing: articulation index texts are read back from
        /// Model.AIDict and the playback hints are hidden.
        /// </summary>
        private bool _isPrintCopy;
        /// <summary>
        /// Drawing overlay of the view, taken in HearingLossSimulatorViewInitialized; it stays null
        /// until then, which makes CanUndo false and UndoButtonClick do nothing.
        /// </summary>
        private DrawingUserControl _drawingUserControl;
        /// <summary>
        /// Watches the overlay's CanUndo dependency property and is kept so Dispose can detach the
        /// same handler.
        /// </summary>
        private DependencyPropertyDescriptor _descriptor;
        private DrawingMode _DrawingMode;
        private DelegateCommand _ExitDrawingModeCommand;



        /// <summary>
        /// Stores the collaborators, loads the button templates and seeds Model.AIDict, then
        /// registers the view's command handlers by name. No events are bound here; that waits for
        /// the view's Loaded handler.
        /// </summary>
        public HearingLossSimulatorViewModel(ICounselingToolsController controller, ICounselingToolsModel model,bool isPrintCopy)
            : base((IIsActive)null)
        {     
            Model = model;
            Controller = controller;
            _isPrintCopy = isPrintCopy;
            // The relative pack URI resolves inside this assembly; the 'as' cast leaves
            // buttonResources null if the loaded root is not a ResourceDictionary.
            buttonResources = Application.LoadComponent(new Uri("/Zenrovio.Inspire.CounselingTools;component/HearingLossSimulator/Resources/Templates/ButtonResources.xaml", UriKind.Relative)) as ResourceDictionary;

            // On a live copy DisplayArticulationIndex is still false here, so
            // GetArticulationIndexText stores null for each ear. On a print copy it returns the
            // text the model already holds for the side, or an empty string when the side has
            // none, and that value is written back.
            Model.AIDict[Side.Left] = GetArticulationIndexText(Side.Left);
            Model.AIDict[Side.Right] = GetArticulationIndexText(Side.Right);

            // Each handler is stored under a string key in a dictionary reached through a static
            // Instance, so the registrations are shared beyond this view model and the key text is
            // what links a command to its handler.
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("HearingLossSimulatorViewInitialized", new DelegateCommand(HearingLossSimulatorViewInitialized));
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("PresetToggleButtonClick", new DelegateCommand(PresetToggleButtonClick));
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("StopButtonClick", new DelegateCommand(StopButtonClick));
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("EnforceUncheckedAudiogramModeRulesToggleButtonUnchecked", new DelegateCommand(EnforceUncheckedAudiogramModeRulesToggleButtonUnchecked));
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("UndoButtonClick", new DelegateCommand(UndoButtonClick));
            HearingLossSimulatorViewCommandDictionary.Instance.AddCommand("SideToggleButtonUnChecked", new DelegateCommand(SideToggleButtonUnChecked));


        }

        /// <summary>
        /// Play sound
        /// </summary>
        /// <param name="sound"></param>
        public void PlaySound(string sound)
        {            
            Controller.OnTogglePlayStopSound(sound);
        }

        public ICounselingToolsModel Model { get; private set; }
        public ICounselingToolsController Controller { get; private set; }

        public bool DisplayCommonSounds
        {
            get { return _displayCommonSounds; }
            set
            {
                if (_displayCommonSounds != value)
                {
                    _displayCommonSounds = value;
                    RaisePropertyChanged(() => DisplayCommonSounds);
                    // The click-pictures message depends on this flag, so it is re-raised along
                    // with the flag itself.
                    RaisePropertyChanged(() => DisplayClickPicturesToPlaySoundsMessage);
                    OnPropertyChanged(null);
                }
            }
        }

        public bool DisplaySpeechSounds
        {
            get { return _displaySpeechSounds; }
            set
            {
                if (_displaySpeechSounds != value)
                {
                    _displaySpeechSounds = value;
                    RaisePropertyChanged(() => DisplaySpeechSounds);
                    // DisplaySpectrumPolygon is derived from this flag and from
                    // DisplaySpeechSpectrum, so both flag setters re-raise it.
                    RaisePropertyChanged(() => DisplaySpectrumPolygon);                    
                }
            }
        }

        public bool DisplaySpeechSpectrum
        {
            get { return _displaySpeechSpectrum; }
            set
            {
                if (_displaySpeechSpectrum != value)
                {
                    _displaySpeechSpectrum = value;
                    RaisePropertyChanged(() => DisplaySpeechSpectrum);
                    RaisePropertyChanged(() => DisplaySpectrumPolygon);
                    // The message also depends on this flag, alongside DisplayCommonSounds.
                    RaisePropertyChanged((() => DisplayClickPicturesToPlaySoundsMessage));                    
                }
            }
        }
                

        public bool DisplayClickPicturesToPlaySoundsMessage
        {
            // Hidden on print copies; otherwise it is shown when the speech spectrum or the common
            // sounds are on.
            get { return !_isPrintCopy && (DisplaySpeechSpectrum || DisplayCommonSounds); }
        }

        public bool DisplayStopSounds
        {
            get { return !_isPrintCopy; }
        }

        public bool DisplaySpectrumPolygon
        {
            get { return DisplaySpeechSpectrum || DisplaySpeechSounds; }
        }

        public bool DisplayArticulationIndex
        {
            get { return _displayArticulationIndex; }
            set
            {
                if (_displayArticulationIndex != value)
                {
                    _displayArticulationIndex = value;
                    // Raises the whole articulation index group, because the per-side and single
                    // displays derive from this flag, and reading the texts also rewrites
                    // Model.AIDict.
                    RaisePropertyChangedForArticulationIndex();
                }
            }
        }

        public bool DisplayArticulationIndexPerSide
        {
            get
            {
                // Two values are shown only when both ears are displayed, the index is on, the two
                // ears' texts differ and the mode is not Normal. For example, Patient mode with
                // differing left and right texts gives true, while identical texts fall back to
                // the single display.
                return ((CurrentSide == Side.Binaural && DisplayArticulationIndex) &&
                        (ArticulationIndexTextLeft != ArticulationIndexTextRight) &&
                        (CurrentlyDisplayedAudiogramMode != HLSAudiogramMode.Normal));
            }
        }

        public bool DisplayOneArticulationIndex
        {
            get
            {
                // Complement of the per-side display within a non-Normal mode; in Normal mode
                // neither display is shown, even when the index is on.
                return DisplayArticulationIndex && !DisplayArticulationIndexPerSide &&
                       CurrentlyDisplayedAudiogramMode != HLSAudiogramMode.Normal;
            }
        }

        public bool IsPopupOpen
        {
            get { return _isPopupOpen; }
            set
            {
                if (_isPopupOpen != value)
                {
                    _isPopupOpen = value;
                    RaisePropertyChanged(() => IsPopupOpen);
                }
            }
        }

        /// <summary>
        /// Used for binding to the mute button.
        /// </summary>
        public bool IsMuted
        {
            // No backing field: the controller owns the mute state and this property only forwards
            // it, and the setter raises a change even when the value is unchanged.
            get { return Controller.IsMuted; }
            set
            {
                Controller.IsMuted = value;
                RaisePropertyChanged(() => IsMuted);
            }
        }

        /// <summary>
        /// Set at the end of both initialization handlers; it raises no change notification.
        /// </summary>
        public bool IsInitialized
        {
            get { return _isInitialized; }
            set
            {
                if (_isInitialized != value)
                {
                    _isInitialized = value;                 
                }
            }
        }

        public AudiogramPresetType CurrentlySelectedAudiogramPresetKey
        {
            // Indexes Model.AudiogramPresets by the current side's last selection, so the getter
            // depends on the dictionary holding an entry for that value, which is Unknown after
            // RefreshModel.
            get { return Model.AudiogramPresets[CurrentlySelectedAudiogramPresetType].Key; }
            set
            {
                // Unknown and Separator are ignored, so they never become a selection; any other
                // value is stored for the current side and switches the display to Preset mode,
                // which reloads the curves.
                if (value != AudiogramPresetType.Unknown && value != AudiogramPresetType.Separator)
                {
                    CurrentlySelectedAudiogramPresetType = value;
                    CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Preset;
                }
            }
        }

        public ObservableCollection<WrappedAudiogramPreset> DefaultAudiogramPresets
        {
            get
            {
                // Built on first read; WrapPresetList also registers the new list in
                // _allPresetLists. The three lists below follow the same pattern.
                if (_defaultAudiogramPresets == null)
                {
                    _defaultAudiogramPresets = WrapPresetList(Model.DefaultAudiogramPresets);
                }
                return _defaultAudiogramPresets;
            }
        }



        public ObservableCollection<WrappedAudiogramPreset> MildAudiogramPresets
        {
            get
            {
                if (_mildAudiogramPresets == null)
                {
                    _mildAudiogramPresets = WrapPresetList(Model.MildAudiogramPresets);
                }
                return _mildAudiogramPresets;
            }
        }

        public ObservableCollection<WrappedAudiogramPreset> ModerateAudiogramPresets
        {
            get
            {
                if (_moderateAudiogramPresets == null)
                {
                    _moderateAudiogramPresets = WrapPresetList(Model.ModerateAudiogramPresets);
                }
                return _moderateAudiogramPresets;
            }
        }

        public ObservableCollection<WrappedAudiogramPreset> SevereAudiogramPresets
        {
            get
            {
                if (_severeAudiogramPresets == null)
                {
                    _severeAudiogramPresets = WrapPresetList(Model.SevereAudiogramPresets);
                }
                return _severeAudiogramPresets;
            }
        }

        public string ArticulationIndexText
        {

            // When both ears are shown, the single text uses the right ear.
            get { return CurrentSide.IsSingleSide() ? GetArticulationIndexText(CurrentSide) : GetArticulationIndexText(Side.Right); }

        }

        public string ArticulationIndexTextRight
        {
            get { return GetArticulationIndexText(Side.Right); }
        }

        public string ArticulationIndexTextLeft
        {
            get { return GetArticulationIndexText(Side.Left); }
        }

        /// <summary>
        ///     Text for the Articulation Index status bar
        /// </summary>
        public string GetArticulationIndexText(Side side)
        {
            // Print copies only read the text stored for the side and return an empty string when
            // the side has no entry. Live copies compute the index, format it with the translated
            // pattern in the current culture and write the result back to Model.AIDict.
            string articulationIndexText = string.Empty;

            if (this._isPrintCopy)
            {
                if (Model.AIDict.ContainsKey(side))
                {
                    articulationIndexText = Model.AIDict[side];
                }
            }
            else
            {
                articulationIndexText = String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ArticulationIndex1_space), CalculateArticulationIndex(side));
                // The stored text is null while the index display is off, so each getter read
                // keeps the stored value in step with DisplayArticulationIndex; the print branch
                // above reads these entries back.
                Model.AIDict[side] = DisplayArticulationIndex ? articulationIndexText : null;
            }

            return articulationIndexText;
        }

        /// <summary>
        /// Text describing the right audiogram
        /// </summary>        
        public string AudiogramTextRight
        {
            // InvariantCulture only governs the joining pattern; the label and the description are
            // already translated.
            get { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingLossSimulator_Right), GetAudiogramDescription(Side.Right)); }
        }

        /// <summary>
        /// Text describing the left audiogram
        /// </summary>        
        public string AudiogramTextLeft
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingLossSimulator_Left), GetAudiogramDescription(Side.Left)); }
        }

        public Brush PresetFillBrush
        {
            // Falls back to the 'hls_presetaudiogram' brush from the button templates until a
            // preset click sets one; Dispose clears it back to null.
            get { return _presetFillBrush ?? ((Brush)buttonResources["hls_presetaudiogram"]); }
            set
            {
                if (_presetFillBrush != value)
                {
                    _presetFillBrush = value;
                    RaisePropertyChanged(() => PresetFillBrush);
                }
            }
        }

        public string PresetToolTip
        {
            // An empty tooltip shows the translated default text; Dispose resets it to empty.
            get { return (string.IsNullOrEmpty(_presetToolTip) ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.HearingLossSimulator_CurrentAudiogramPreset) : _presetToolTip); }

            set
            {
                if (_presetToolTip != value)
                {
                    _presetToolTip = value;
                    RaisePropertyChanged(() => PresetToolTip);
                }
            }
        }

        public bool IsBinauralSupported
        {
            get { return true; }
        }

        public Side CurrentSide
        {
            get { return _currentSide; }
            set
            {

                // Order matters: OnCurrentSideChanged first reloads curves, toggles, preset views
                // and the sound effect for the new side. UpdateSideToggles then checks the side
                // against SupportedSide and may assign this property again, re-entering the setter
                // with the supported side before the index texts are re-raised.
                if (_currentSide != value)
                {
                    _currentSide = value;
                    OnCurrentSideChanged();
                    UpdateSideToggles();
                    RaisePropertyChangedForArticulationIndex();
                }
            }
        }



        public Side SupportedSide
        {
            get
            {
                // Disable Binaural and also enable a hearing aid if there is only one audiogram
                if (CurrentlyDisplayedAudiogramMode == HLSAudiogramMode.Patient)
                {
                    // Only Patient mode restricts the side: data on the right ear only gives
                    // Right, on the left ear only gives Left, and on neither gives None. With both
                    // ears, or in Normal or Preset mode, the result is Binaural.
                    if (!Model.IsPatientAudiogramAvailable(Side.Left) && Model.IsPatientAudiogramAvailable(Side.Right))
                    {
                        return Side.Right;
                    }
                    if (Model.IsPatientAudiogramAvailable(Side.Left) && !Model.IsPatientAudiogramAvailable(Side.Right))
                    {
                        return Side.Left;
                    }
                    if (!Model.IsPatientAudiogramAvailable(Side.Left) && !Model.IsPatientAudiogramAvailable(Side.Right))
                    {
                        return Side.None;
                    }
                }
                return Side.Binaural;
            }
        }



        public HLSAudiogramMode CurrentlyDisplayedAudiogramMode
        {
            get { return _CurrentDisplayedAudiogramMode; }
            set
            {
                // Unknown is ignored, so callers cannot reach Unknown through the setter; the
                // field is written directly where that state is needed.
                if (value == HLSAudiogramMode.Unknown) return;
                _CurrentDisplayedAudiogramMode = value;
                // A Preset selection for which the current side last chose Separator has no curves
                // to show, so the mode falls back to Normal.
                if (_CurrentDisplayedAudiogramMode == HLSAudiogramMode.Preset && GetLastSelectedAudiogramPresetType(CurrentSide) == AudiogramPresetType.Separator)
                {
                    _CurrentDisplayedAudiogramMode = HLSAudiogramMode.Normal;
                }
                // There is no equality check, so assigning the current mode again still reloads
                // both ears' curves from their source and raises every notification.
                UpdateCurrentlyDisplayedAudiogram(_CurrentDisplayedAudiogramMode, Side.Binaural);
                OnCurrentlyDisplayedAudiogramModeChanged();
                RaisePropertyChanged(() => CurrentlyDisplayedAudiogramMode);
                RaisePropertyChangedForArticulationIndex();
                RaisePropertyChangedForAudiogramCurves();
            }
        }

        public FittingAudiogramCurveType CurrentFittingAudiogramCurveType { get; private set; }
        public AudiogramPointType CurrentAudiogramPointType { get; private set; }

        public FittingAudiogram CurrentlyDisplayedAudiogram
        {
            get { return _currentlyDisplayedAudiogram; }
        }

        public Audiogram RawCurrentlyDisplayedAudiogram
        {
            // The underlying Audiogram of the shared FittingAudiogram; CreateAudiogramForSide
            // reads its curves from here.
            get { return CurrentlyDisplayedAudiogram.Audiogram; }

        }


        public string GetAudiogramDescription(Side side)
        {
            // Preset mode describes each side by that side's own last preset, so left and right
            // can differ; any other mode value yields an empty description.
            switch (CurrentlyDisplayedAudiogramMode)
            {
                case HLSAudiogramMode.Normal:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TFS_Normal);
                case HLSAudiogramMode.Patient:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TFS_Patient);
                case HLSAudiogramMode.Preset:
                    return TranslatePresetAudiogramName(GetLastSelectedAudiogramPresetType(side));
                default:
                    return String.Empty;
            }
        }

        public AudiogramPresetType CurrentlySelectedAudiogramPresetType
        {
            get
            {
                // Reads and writes go through the current side, so this property refers to a
                // different slot after CurrentSide changes.
                return GetLastSelectedAudiogramPresetType(CurrentSide);
            }
            set
            {
                SetLastSelectedAudiogramPresetType(CurrentSide, value);
            }
        }


        public AudiogramPresetType GetLastSelectedAudiogramPresetType(Side side)
        {
            // Example: if Left holds Unknown and Right holds a chosen preset, asking for Left
            // returns Right's preset. A side with no entry of its own and no entry for the other
            // side gives Unknown.
            AudiogramPresetType audiogramPresetType = AudiogramPresetType.Unknown;            
            if (_lastSelectedAudiogramPresetTypes.ContainsKey(side))
            {
                audiogramPresetType = _lastSelectedAudiogramPresetTypes[side];
            }
            if (audiogramPresetType == AudiogramPresetType.Unknown && _lastSelectedAudiogramPresetTypes.ContainsKey(side.OtherSide()))
            {
                audiogramPresetType = _lastSelectedAudiogramPresetTypes[side.OtherSide()];
            }

            return audiogramPresetType;
        }

        public void SetLastSelectedAudiogramPresetType(Side side, AudiogramPresetType audiogramPresetType)
        {
            // A single side writes only its own slot, while Binaural writes all three so each ear
            // and the binaural view agree. Any other side value stores nothing but still refreshes
            // the preset buttons.
            if (side.IsSingleSide())
            {
                _lastSelectedAudiogramPresetTypes[side] = audiogramPresetType;
            }
            if (side == Side.Binaural)
            {
                _lastSelectedAudiogramPresetTypes[Side.Binaural] = audiogramPresetType;
                _lastSelectedAudiogramPresetTypes[Side.Right] = audiogramPresetType;
                _lastSelectedAudiogramPresetTypes[Side.Left] = audiogramPresetType;
            }
            OnLastSelectedAudiogramPresetTypeChanged();
        }

        public bool PatientEnabled
        {
            // Enabled when either ear has a patient audiogram.
            get { return Model.IsPatientAudiogramAvailable(Side.Right) || Model.IsPatientAudiogramAvailable(Side.Left); }
            
        }

        public bool PatientAudiogramChecked
        {
            get { return CompareCurrentlyDisplayedAudiogramMode(HLSAudiogramMode.Patient); }
            set
            {
                // Only true switches the mode; false leaves the mode unchanged and just re-raises
                // the toggle group, so a toggle bound here returns to the state of the actual
                // mode. The two setters below behave the same way.
                if (value) CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Patient;
                UpdateAudiogramModeToggles();
            }
        }

        public bool NormalAudiogramChecked
        {
            get { return CompareCurrentlyDisplayedAudiogramMode(HLSAudiogramMode.Normal); }
            set
            {
                if (value) CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Normal;
                UpdateAudiogramModeToggles();
            }
        }

        public bool PresetAudiogramChecked
        {
            get { return CompareCurrentlyDisplayedAudiogramMode(HLSAudiogramMode.Preset); }
            set
            {
                if (value) CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Preset;
                UpdateAudiogramModeToggles();
            }
        }

        public bool PresetEnabled
        {
            // Disable for None and Custom
            get { return !(CurrentlySelectedAudiogramPresetType == AudiogramPresetType.Unknown || CurrentlySelectedAudiogramPresetType == AudiogramPresetType.Separator); }
            // Empty setter, so a two-way binding can write without effect; the getter stays
            // derived from the current side's last preset.
            set{}
        }

        public bool ShowLeftAudiogram
        {
            get
            {
                if (CurrentSide.IsSideIncluded(Side.Left))
                    return true;
                return false;
            }
        }

        public bool ShowRightAudiogram
        {
            get
            {
                if (CurrentSide.IsSideIncluded(Side.Right))
                    return true;
                return false;
            }
        }

        public SortedList<int, double> LeftBCPoints
        {
            // The Normal and NoResponse lists split the same curve by point type, so each type can
            // be bound to its own series; the BC lists come from the bone threshold curve and the
            // others from the air conduction curve.
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetBoneThresholdCurve(Side.Left).Curve, AudiogramPointType.Normal); }
        }

        public SortedList<int, double> RightBCPoints
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetBoneThresholdCurve(Side.Right).Curve, AudiogramPointType.Normal); }
        }

        public SortedList<int, double> RightAudiogramPoints
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Right).Curve, AudiogramPointType.Normal); }
        }
        public SortedList<int, double> LeftAudiogramPoints
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Left).Curve, AudiogramPointType.Normal); }
        }

        public SortedList<int, double> LeftBCPointsNoResponse
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetBoneThresholdCurve(Side.Left).Curve, AudiogramPointType.NoResponse); }
        }

        public SortedList<int, double> RightBCPointsNoResponse
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetBoneThresholdCurve(Side.Right).Curve, AudiogramPointType.NoResponse); }
        }

        public SortedList<int, double> RightAudiogramPointsNoResponse
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Right).Curve, AudiogramPointType.NoResponse); }
        }
        public SortedList<int, double> LeftAudiogramPointsNoResponse
        {
            get { return GetAudiogramCurveAsSortedList(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Left).Curve, AudiogramPointType.NoResponse); }
        }

        public PointCollection SpeechSpectrumPolygonPoints
        {
            get
            {
                // A fixed closed outline in frequency and dB coordinates: the first seven points
                // run from 250 to 6000 along one edge, and the last seven return from 6000 to 250
                // along the other. It does not depend on any audiogram.
                return new PointCollection
                {
                     new Point(250, 48),
                     new Point(500, 59),
                     new Point(1000, 56),
                     new Point(2000, 45),
                     new Point(3000, 40),
                     new Point(4000, 39.8),
                     new Point(6000, 40.3),
                     new Point(6000, 10.3),
                     new Point(4000, 9.5),

                     new Point(3000, 10.5),
                     new Point(2000, 15.5),
                     new Point(1000, 26.8),
                     new Point(500, 28.8),
                     new Point(250, 8.5)
                };
            }
        }

        public PointCollection RegionAboveLeftAudiogram
        {
            get
            {
                return ExtendedRegionAboveAudiogram(Side.Left);
            }
        }

        public PointCollection RegionAboveRightAudiogram
        {
            get
            {
                return ExtendedRegionAboveAudiogram(Side.Right);
            }
        }

        public PointCollection RegionAboveCombinedAudiograms
        {
            get
            {
                // Both ears are resampled onto the same frequency grid, so their points can be
                // compared index by index.
                PointCollection audiogramRight = GetAudiogramCurveAsPointCollection(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Right).Curve);
                PointCollection audiogramLeft = GetAudiogramCurveAsPointCollection(CurrentlyDisplayedAudiogram.GetATLCurve(Side.Left).Curve);
                PointCollection combinedAudiogramRegion = new PointCollection();

                audiogramRight = Sample(audiogramRight);
                audiogramLeft = Sample(audiogramLeft);

                // Because every non-empty line yields one sample per grid frequency, the counts
                // differ when exactly one ear's curve is empty, and then no combined region is
                // drawn; two empty curves also give an empty region.
                if (audiogramLeft.Count != audiogramRight.Count)
                {
                    return combinedAudiogramRegion;
                }

                for (int i = 0; i < audiogramRight.Count; i++)
                {
                    // The lower dB value is the better threshold, so the combined region follows
                    // the better ear at each frequency.
                    combinedAudiogramRegion.Add(audiogramRight[i].Y < audiogramLeft[i].Y ? audiogramRight[i] : audiogramLeft[i]);
                }

                if (combinedAudiogramRegion.Count > 0)
                {
                    double last = combinedAudiogramRegion.Last().Y;
                    double first = combinedAudiogramRegion.First().Y;

                    // Closes the outline: right to 10000 at the last level, across to -10 dB, back
                    // to 100, and to the first level, so the filled polygon covers the smaller-dB
                    // side of the better-ear line.
                    combinedAudiogramRegion.Add(new Point(10000, last));
                    combinedAudiogramRegion.Add(new Point(10000, -10));
                    combinedAudiogramRegion.Add(new Point(100, -10));
                    combinedAudiogramRegion.Add(new Point(100, first));
                }
                return combinedAudiogramRegion;
            }
        }

        /// <summary>
        /// Returns the side's air conduction line closed by four extra points at 10000 and 100 that
        /// reach negative infinity dB, so the polygon covers everything on the smaller-dB side of
        /// the line; an empty curve stays empty. The collection is freshly built, so appending to
        /// it does not touch the audiogram.
        /// </summary>
        private PointCollection ExtendedRegionAboveAudiogram(Side side)
        {
            PointCollection audiogram = GetAudiogramCurveAsPointCollection(CurrentlyDisplayedAudiogram.GetATLCurve(side).Curve);
            if (audiogram != null && audiogram.Count > 0)
            {
                double last = audiogram.Last().Y;
                double first = audiogram.First().Y;

                audiogram.Add(new Point(10000, last));
                audiogram.Add(new Point(10000, Double.NegativeInfinity));
                audiogram.Add(new Point(100, Double.NegativeInfinity));
                audiogram.Add(new Point(100, first));
            }
            return audiogram;
        }

        /// <summary>
        /// Resamples a line onto a fixed logarithmic grid from 100 up to, but not including, 10000,
        /// with each step 2.5 percent of the current frequency (100, 102.5, 105.06 and so on, about
        /// 187 points). Values are held flat before the first point and after the last, and
        /// interpolated linearly in log frequency between points. A null or empty input gives an
        /// empty result.
        /// </summary>
        private PointCollection Sample(PointCollection points)
        {
            PointCollection outPoints = new PointCollection();
            if (points == null || points.Count == 0)
            {
                return outPoints;
            }

            double minX = 100;
            double maxX = 10000;
            double step = 0.025;

            // step * 10^log10(x) equals 0.025 * x, so the grid is geometric rather than evenly
            // spaced.
            for (double x = minX; x < maxX; x += step * Math.Pow(10, Math.Log10(x)))
            {
                // With points in ascending frequency order, this loop adds at most one point for
                // each x: a clamp, an exact hit or one interpolated segment.
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Point a = points[i];
                    Point b = points[i + 1];
                    if (x < points.First().X)
                    {
                        outPoints.Add(new Point(x, points.First().Y));
                        break;
                    }
                    if (x > points.Last().X)
                    {
                        outPoints.Add(new Point(x, points.Last().Y));
                        break;
                    }
                    // An exact hit on a stored frequency keeps the stored point. The last point is
                    // never a, so an x equal to its frequency falls through to the fallback below.
                    if (a.X == x)
                    {
                        outPoints.Add(a);
                        break;
                    }
                    if (a.X < x && b.X > x)
                    {
                        // Linear in log frequency: for a = (1000, 20), b = (2000, 40) and x of
                        // about 1414, the fraction is about 0.5, so y is about 30.
                        double y = (Math.Log10(x) - Math.Log10(a.X)) / (Math.Log10(b.X) - Math.Log10(a.X)) * (b.Y - a.Y) + a.Y;
                        outPoints.Add(new Point(x, y));
                    }
                }

                // Fallback when the loop added nothing for x. It covers x exactly at the last
                // point's frequency, and single-point lines where the loop body never runs; both
                // cases use the last point's level.
                if (outPoints.Count == 0 || outPoints.Last().X != x)
                    outPoints.Add(new Point(x, points.Last().Y));
            }

            return outPoints;
        }

        /// <summary>
        /// Keeps only points of the requested type; SortedList.Add throws if a frequency repeats,
        /// so the curve must hold each frequency once.
        /// </summary>
        private SortedList<int, double> GetAudiogramCurveAsSortedList(AudiogramCurve curve, AudiogramPointType type)
        {
            SortedList<int, double> points = new SortedList<int, double>();
            for (int i = 0; i < curve.Count; i++)
            {
                if (curve.Values[i].AudiogramPointType == type)
                {
                    int frequency = curve.Keys[i];
                    double db = curve.Values[i].Value;
                    points.Add(frequency, db);
                }
            }
            return points;
        }

        /// <summary>
        /// Unlike the sorted lists, this keeps points of every type, in the curve's own key order.
        /// </summary>
        private PointCollection GetAudiogramCurveAsPointCollection(AudiogramCurve curve)
        {
            PointCollection points = new PointCollection();
            for (int i = 0; i < curve.Count; i++)
            {
                points.Add(new Point(curve.Keys[i], curve.Values[i].Value));
            }
            return points;
        }


        /// <summary>
        /// Used when re-initializing a context when opening it
        /// up the second time around.
        /// </summary>
        public void Dispose()
        {
            // Resets view state that outlives a session: it unchecks preset buttons in every
            // registered list and clears the chosen brush and tooltip, so reopening starts from
            // the defaults.
            foreach (ObservableCollection<WrappedAudiogramPreset> ob in _allPresetLists)
            {
                foreach (WrappedAudiogramPreset p in ob.Where(p => p != null && p.IsChecked))
                {
                    p.IsChecked = false;
                }
            }

            _presetFillBrush = null;
            _presetToolTip = String.Empty;

            // The descriptor and control are set only in HearingLossSimulatorViewInitialized, so
            // they are absent when the view was never loaded.
            if (_descriptor != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in HearingLossSimulatorViewInitialized.
                _descriptor.RemoveValueChanged(_drawingUserControl, new EventHandler(canUndo_Changed));
                _descriptor = null;
            }
            StopSounds(typeof(HearingLossSimulatorSoundTypes));
            // Also disables the controller's effect for the side showing at the moment.
            UnBindFromEvents();
        }

        /// <summary>
        /// Reads every public field of the given type through reflection, treats each non-empty
        /// string value as a sound name, and stops that sound if the controller reports it playing.
        /// GetValue(null) works for static fields and constants, which is what the type must hold.
        /// </summary>
        private void StopSounds(Type soundsType)
        {
            FieldInfo[] items = soundsType.GetFields();
            foreach (var item in items)
            {
                var sound = item.GetValue(null) as string;
                if (!String.IsNullOrEmpty(sound))
                {
                    if (Controller.IsSoundPlaying(sound))
                    {
                        Controller.StopSound(sound);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps each preset with the button templates and records the list in _allPresetLists;
        /// each call makes a new list, so each preset property calls it once, on its first read.
        /// </summary>
        private ObservableCollection<WrappedAudiogramPreset> WrapPresetList(List<AudiogramPreset> presets)
        {
            ObservableCollection<WrappedAudiogramPreset> wrappedPresets = new ObservableCollection<WrappedAudiogramPreset>();
            foreach (AudiogramPreset preset in presets)
            {
                wrappedPresets.Add(new WrappedAudiogramPreset(preset,buttonResources));
            }
            _allPresetLists.Add(wrappedPresets);
            return wrappedPresets;
        }

        /// <summary>
        /// If the Model is set, this method updates the audiograms of the current side or of both sides.
        /// </summary>
        private void UpdateAudiogram()
        {

            // A single side rebuilds only that side; Binaural, or any other side value, rebuilds
            // both ears.
            if (Model != null)
            {
                if (CurrentSide.IsSingleSide())
                {
                    CreateAudiogramForSide(CurrentSide);
                }
                else
                {
                    CreateAudiogramForSide(Side.Left);
                    CreateAudiogramForSide(Side.Right);
                }
            }
        }

        private void CreateAudiogramForSide(Side side)
        {
           

            // Reads from the raw Audiogram inside the shared FittingAudiogram, so it sees the
            // curves the current mode last loaded.
            AudiogramCurve atlCurve = RawCurrentlyDisplayedAudiogram.GetATLCurve(side);
            AudiogramCurve uclCurve = RawCurrentlyDisplayedAudiogram.GetUCLCurve(side);
            AudiogramCurve bcCurve = RawCurrentlyDisplayedAudiogram.GetBoneThresholdCurve(side);

            UpdateSeriesCollection(atlCurve, FittingAudiogramCurveType.ACL, side);
            UpdateSeriesCollection(uclCurve, FittingAudiogramCurveType.UCL, side);
            UpdateSeriesCollection(bcCurve, FittingAudiogramCurveType.BCL, side);
        }

        private void UpdateAudiogramPresetViews()
        {
            foreach (ObservableCollection<WrappedAudiogramPreset> presetList in _allPresetLists)
            {
                foreach (WrappedAudiogramPreset preset in presetList)
                {
                    // Each preset view compares itself with the current side's selection.
                    preset.Refresh(CurrentlySelectedAudiogramPresetType);
                }
            }
        }




        /// <summary>
        /// Builds a display copy of a curve; for air conduction curves with more than one point, it
        /// adds hidden padding points that stretch the line to 250 and 8000 Hz. Example: points
        /// from 500 Hz at 30 dB to 4000 Hz at 60 dB gain a hidden 250 Hz point at 30 dB before them
        /// and a hidden 8000 Hz point at 60 dB after them.
        /// </summary>
        private void UpdateSeriesCollection(AudiogramCurve curve,FittingAudiogramCurveType curveType,Side currentSide)
        {
           
            
            AudiometricCurve updatedCurve = new AudiometricCurve();
            // Holds the point count, which is used below to recognise the last key.
            int value = curve.Count;
            foreach (int hz in curve.Keys)
            {
                double db = curve[hz].Value;
                int frequency = hz;
                // Padding applies only to air conduction curves with at least two points; UCL and
                // bone curves are copied as they are.
                if (curveType == FittingAudiogramCurveType.ACL && curve.Count > 1)
                {
                    //Only add 250 if the first frequency is greater than 250
                    if (curve[hz] == curve.First().Value && frequency > 250)
                        updatedCurve.Add(new AudiometricPoint(250, db, AudiogramPointType.Normal, true));
                }
                // Copies each point with its own type, so no-response points keep that type.
                updatedCurve.Add(new AudiometricPoint(frequency, db, curve[hz].AudiogramPointType));
                
                //Add hidden extension points after last frequency
                if (curveType == FittingAudiogramCurveType.ACL && value > 1 && curve.IndexOfKey(hz) == (value - 1) && frequency < 8000)
                {
                    updatedCurve.Add(new AudiometricPoint(8000, db, AudiogramPointType.Normal, true));
                }
            }
        }

        /// <summary>
        /// Subscribes to audiogram edits, patient audiogram changes and controller effect updates,
        /// then sends the current sound effect at once. Callers run UnBindFromEvents first, so
        /// repeated Loaded events do not attach the handlers twice.
        /// </summary>
        private void BindToEvents()
        {
            CurrentlyDisplayedAudiogram.PointChanged += currentlyDisplayedAudiogram_PointChanged;
            Model.PatientAudiogramChanged += _model_PatientAudiogramChanged;
            Controller.UpdateEffectEvent += _controller_UpdateEffectEvent;
            UpdateSoundEffect();
        }

        private void UnBindFromEvents()
        {
            CurrentlyDisplayedAudiogram.PointChanged -= currentlyDisplayedAudiogram_PointChanged;
            Model.PatientAudiogramChanged -= _model_PatientAudiogramChanged;
            Controller.UpdateEffectEvent -= _controller_UpdateEffectEvent;
            // Turns the effect off for the side showing at the moment.
            Controller.DisableEffect(CurrentSide);
        }

        private void UpdateSideToggles()
        {
            RaisePropertyChanged(() => SupportedSide);
            // When SupportedSide does not include the current side, the side is replaced by
            // SupportedSide, which re-enters the CurrentSide setter.
            if (!SupportedSide.IsSideIncluded(CurrentSide))
            {
                CurrentSide = SupportedSide;
            }
            RaisePropertyChanged(() => CurrentSide);
        }

        private void OnCurrentSideChanged()
        {

            // Binaural needs both ears' curves reloaded in the current mode before the toggles,
            // preset views, sound effect and series are refreshed, in that order.
            if (CurrentSide == Side.Binaural)
            {
                UpdateCurrentlyDisplayedAudiogram(CurrentlyDisplayedAudiogramMode, Side.Right);
                UpdateCurrentlyDisplayedAudiogram(CurrentlyDisplayedAudiogramMode, Side.Left);
            }

            UpdateAudiogramModeToggles();
            UpdateAudiogramPresetViews();
            UpdateSoundEffect();
            UpdateAudiogram();
        }

        /// <summary>
        /// Sums four band scores from the air conduction line at 500, 1000, 2000 and 4000 Hz; each
        /// score lies between 0 and 25, so the result runs from 0 to 100. Example: thresholds of
        /// 10, 30, 50 and 40 dB score 25, 15, 0 and 5, giving 45.0.
        /// </summary>
        private double CalculateArticulationIndex(Side side)
        {
            double  freq500, freq1000, freq2000, freq4000;
            AudiogramCurve curve = CurrentlyDisplayedAudiogram.GetATLCurve(side).Curve;

            if (curve.Count > 0)
            {
                freq500 = GetPointValue(500, curve);
                freq1000 = GetPointValue(1000, curve);
                freq2000 = GetPointValue(2000, curve);
                freq4000 = GetPointValue(4000, curve);

                // Rounded to one decimal, with midpoints rounded away from zero.
                return Math.Round((freq500 + freq1000 + freq2000 + freq4000), 1, MidpointRounding.AwayFromZero);
            }
            //No audiogram is loaded, so return 0.0
            return 0.0;
        }

        /// <summary>
        /// Scores one frequency: 20 dB or better gives 25, 45 dB or worse gives 0, and between them
        /// the score is 45 minus the threshold, which meets 25 at 20 dB and 0 at 45 dB. A frequency
        /// missing from the curve is interpolated from the curve's other points.
        /// </summary>
        private double GetPointValue(int frequency, AudiogramCurve audioCurve)
        {
            double value;
            const double freqUpperRange = 20;
            const double freqLowerRange = 45;
            double score = 0;
            // Converted to a plain Curve so TryGetValue and InterpolateToFrequency are available.
            Curve curve = Audiogram.TranslateATLCurve(audioCurve);

            if (!curve.TryGetValue(frequency, out value))
            {
                value = curve.InterpolateToFrequency(frequency);
            }

            if (value <= freqUpperRange)
            {
                score = 25.0;
            }
            if (value >= freqLowerRange)
            {
                score = 0;
            }
            if (value > freqUpperRange && value < freqLowerRange)
            {
                score = freqLowerRange - value;
            }
            return score;
        }

        /// <summary>
        /// Copies the air conduction, UCL and bone curves for one ear from the mode's source into
        /// the shared audiogram; Binaural recurses into left and right.
        /// </summary>
        private void UpdateCurrentlyDisplayedAudiogram(HLSAudiogramMode newAudiogramMode, Side side)
        {
            

            if (side == Side.Binaural)
            {
                // Update current left and right audiograms
                UpdateCurrentlyDisplayedAudiogram(newAudiogramMode, Side.Left);
                UpdateCurrentlyDisplayedAudiogram(newAudiogramMode, Side.Right);
                return;
            }

            AudiogramCurve newATLCurve = null;
            AudiogramCurve newUCLCurve = null;
            AudiogramCurve newBCCurve = null;
            
            switch (newAudiogramMode)
            {
                case HLSAudiogramMode.Normal:
                    newATLCurve = Model.NormalAudiogram.GetATLCurve(side).Curve;
                    newUCLCurve = Model.NormalAudiogram.GetUCLCurve(side).Curve;
                    newBCCurve = Model.NormalAudiogram.GetBoneThresholdCurve(side).Curve;
                    break;
                case HLSAudiogramMode.Patient:
                    newATLCurve = Model.PatientAudiogram.GetATLCurve(side).Curve;
                    newUCLCurve = Model.PatientAudiogram.GetUCLCurve(side).Curve;
                    newBCCurve = Model.PatientAudiogram.GetBoneThresholdCurve(side).Curve;
                    break;
                case HLSAudiogramMode.Preset:
                    // With no preset chosen for this side or for the other side, the ear's curves
                    // are left as they were.
                    if (GetLastSelectedAudiogramPresetType(side) == AudiogramPresetType.Unknown)
                    {
                        return;
                    }

                    // Every ear is filled from the preset audiogram's right-side curves, so two
                    // ears sharing a preset show the same curves.
                    newATLCurve = Model.AudiogramPresets[GetLastSelectedAudiogramPresetType(side)].Audiogram.GetATLCurve(Side.Right);
                    newUCLCurve = Model.AudiogramPresets[GetLastSelectedAudiogramPresetType(side)].Audiogram.GetUCLCurve(Side.Right);
                    newBCCurve = Model.AudiogramPresets[GetLastSelectedAudiogramPresetType(side)].Audiogram.GetBoneThresholdCurve(Side.Right);
                    break;
                default:
                    // Any other mode, such as Unknown, throws; the mode setter already filters out
                    // Unknown.
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "Unhandled HLS Audiogram Mode: {0} - {1}", newAudiogramMode, side));
            }
            CurrentlyDisplayedAudiogram.SetATLCurve(side, newATLCurve);
            CurrentlyDisplayedAudiogram.SetUCLCurve(side, newUCLCurve);
            CurrentlyDisplayedAudiogram.SetBoneThresholdCurve(side, newBCCurve);
        }

        private void OnCurrentlyDisplayedAudiogramModeChanged()
        {
            UpdateAudiogramModeToggles();
        }

        private string TranslatePresetAudiogramName(AudiogramPresetType audiogramPresetType)
        {
            // The resource key is 'AudiogramPresetDescription_' followed by the enum member's
            // name.
            return UITranslator.GetString(String.Format(CultureInfo.InvariantCulture, "AudiogramPresetDescription_{0}", Enum.GetName(typeof(AudiogramPresetType), audiogramPresetType)));
        }

        /// <summary>
        /// Runs after an edit to the shown audiogram or a patient audiogram change: toggles, sound
        /// effect and series come first, then the side check, which may change CurrentSide.
        /// </summary>
        private void OnCurrentlyDisplayedAudiogramChanged()
        {
            UpdateAudiogramModeToggles();
            UpdateSoundEffect();
            UpdateAudiogram();
            UpdateSideToggles();
        }

        private void UpdateSoundEffect()
        {
            // In a binaural view with any mode other than Normal, the ears may differ, so the
            // effect receives a merged best-ear audiogram. Otherwise the shown audiogram is sent
            // for the current side, using Right when both ears are shown.
            if (CouldHaveDifferentAudiogramsPerSideInBinauralView())
            {
                ConstructHybridAudiogramWhichUsesBestHearingFromEachSide();
            }
            else
            {
                Controller.UpdateEffect(CurrentSide != Side.Binaural ? CurrentSide : Side.Right, CurrentlyDisplayedAudiogram);
            }
        }

        /// <summary>
        /// Starts from the right ear's air conduction points and, at each frequency both ears
        /// share, takes the lower left level. Example: right at 1000 Hz 40 dB and left at 1000 Hz
        /// 25 dB give 25 dB; a frequency only the left ear has is dropped. The merged curve is sent
        /// as the right side.
        /// </summary>
        private void ConstructHybridAudiogramWhichUsesBestHearingFromEachSide()
        {
            Audiogram audiogram = new Audiogram();
            AudiogramCurve lowestCurve = new AudiogramCurve();
            foreach (KeyValuePair<int, AudiogramPoint> audiogramPoint in GetATLCurveFromCurrentlySelectedAudiogram(Side.Right))
            {
                lowestCurve.Add(audiogramPoint.Key, audiogramPoint.Value);
            }
            foreach (KeyValuePair<int, AudiogramPoint> audiogramPoint in GetATLCurveFromCurrentlySelectedAudiogram(Side.Left))
            {
                if (lowestCurve.ContainsKey(audiogramPoint.Key) && lowestCurve[audiogramPoint.Key].Value > audiogramPoint.Value.Value)
                {
                    lowestCurve[audiogramPoint.Key] = audiogramPoint.Value;
                }
            }

            audiogram.SetATLCurve(Side.Right, lowestCurve);
            FittingAudiogram hybridAudiogram = new FittingAudiogram(audiogram);
            // The merged curve is set on both the raw Audiogram and its FittingAudiogram wrapper
            // before it goes to the controller.
            hybridAudiogram.SetATLCurve(Side.Right, lowestCurve);
            Controller.UpdateEffect(Side.Right, hybridAudiogram);
        }

        private AudiogramCurve GetATLCurveFromCurrentlySelectedAudiogram(Side side)
        {
            // Reads straight from the source for the active mode rather than from the shared
            // audiogram.
            if (PatientAudiogramChecked)
            {
                return Model.PatientAudiogram.GetATLCurve(side).Curve;
            }
            if (PresetAudiogramChecked)
            {
                // A selection with no preset entry gives an empty curve, so the merged curve is
                // empty as well.
                if (!Model.AudiogramPresets.ContainsKey(CurrentlySelectedAudiogramPresetType))
                    return new AudiogramCurve();
                return Model.AudiogramPresets[CurrentlySelectedAudiogramPresetType].Audiogram.GetATLCurve(side);
            }
            return Model.NormalAudiogram.GetATLCurve(side).Curve;
        }

        private bool CouldHaveDifferentAudiogramsPerSideInBinauralView()
        {
            // True in the binaural view with any mode other than Normal.
            return CurrentSide == Side.Binaural && !NormalAudiogramChecked;
        }

        private void OnLastSelectedAudiogramPresetTypeChanged()
        {
            UpdateAudiogramPresetViews();
        }

        /// <summary>
        /// When the single shown ear has lost its patient audiogram while Patient mode is active,
        /// that ear is loaded with normal data and the mode switches to Normal, which reloads both
        /// ears. Otherwise, in Patient mode, the patient curves are reloaded for the sides
        /// SupportedSide allows.
        /// </summary>
        private void DoPatientAudiogramChanged(Side side)
        {
            if (side.IsSingleSide() && !Model.IsPatientAudiogramAvailable(side))
            {
                if (CurrentlyDisplayedAudiogramMode == HLSAudiogramMode.Patient)
                {
                    UpdateCurrentlyDisplayedAudiogram(HLSAudiogramMode.Normal, side);
                    CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Normal;
                    return;
                }
            }
            else if (CurrentlyDisplayedAudiogramMode == HLSAudiogramMode.Patient)
            {
                UpdateCurrentlyDisplayedAudiogram(HLSAudiogramMode.Patient, SupportedSide);
            }
        }

        private bool CompareCurrentlyDisplayedAudiogramMode(HLSAudiogramMode audiogramMode)
        {
            return CurrentlyDisplayedAudiogramMode == audiogramMode;
        }

        private void UpdateAudiogramModeToggles()
        {
            RaisePropertyChanged(() => PatientAudiogramChecked);
            RaisePropertyChanged(() => PatientEnabled);
            RaisePropertyChanged(() => NormalAudiogramChecked);
            RaisePropertyChanged(() => PresetAudiogramChecked);
            RaisePropertyChanged(() => PresetEnabled);
            RaisePropertyChanged(() => ShowLeftAudiogram);
            RaisePropertyChanged(() => ShowRightAudiogram);
        }

        /// <summary>
        /// Resets the screen to its starting state: Patient mode when either ear has patient data
        /// and Normal otherwise, no preset chosen on any side, all overlays and drawing off, and a
        /// single ear selected when the patient audiogram covers only that ear.
        /// </summary>
        public void RefreshModel()
        {
            // Always start with the Patient  Audiogram unless it is null.
            if (Model.IsPatientAudiogramAvailable(Side.Right) || Model.IsPatientAudiogramAvailable(Side.Left))
            {
                CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Patient;
            }
            else
            {
                CurrentlyDisplayedAudiogramMode = HLSAudiogramMode.Normal;
            }
            // Cleared after the mode is set; Patient and Normal do not read the preset slots, and
            // the three slots are refilled with Unknown just below.
            _lastSelectedAudiogramPresetTypes.Clear();
            // Always start with nothing enabled
            DisplayArticulationIndex = false;
            DisplayCommonSounds = false;
            DisplaySpeechSounds = false;
            DisplaySpeechSpectrum = false;
            DrawingMode = DrawingMode.None;

            InitializeLastSelectedAudiogramPresetTypes(Side.Left, AudiogramPresetType.Unknown);
            InitializeLastSelectedAudiogramPresetTypes(Side.Right, AudiogramPresetType.Unknown);
            InitializeLastSelectedAudiogramPresetTypes(Side.Binaural, AudiogramPresetType.Unknown);

            // Only a one-sided patient audiogram moves the side; with both ears or neither, the
            // current side stays as it was.
            if (!Model.PatientAudiogramHasAudiogramOnSide(Side.Right) && Model.PatientAudiogramHasAudiogramOnSide(Side.Left) && CurrentSide != Side.Left)
            {
                CurrentSide = Side.Left;
            }
            else if (Model.PatientAudiogramHasAudiogramOnSide(Side.Right) && !Model.PatientAudiogramHasAudiogramOnSide(Side.Left) && CurrentSide != Side.Right)
            {
                CurrentSide = Side.Right;
            }

            UpdateAudiogramModeToggles();
            // Final refresh, so the toggles and the effect match the reset state even when no
            // setter above changed a value.
            UpdateSoundEffect();
        }

        /// <summary>
        /// Adds or overwrites the slot directly, without the preset-button refresh that
        /// SetLastSelectedAudiogramPresetType triggers.
        /// </summary>
        private void InitializeLastSelectedAudiogramPresetTypes(Side side, AudiogramPresetType audiogramPresetType)
        {
            if (!_lastSelectedAudiogramPresetTypes.ContainsKey(side))
            {
                _lastSelectedAudiogramPresetTypes.Add(side, audiogramPresetType);
            }
            else
            {
                _lastSelectedAudiogramPresetTypes[side] = audiogramPresetType;
            }
        }

        /// <summary>
        /// The method is the 'Loaded' event handler of the HearingLossSimulatorView.
        /// </summary>
        /// <param name="parameter"></param>
        public void HearingLossSimulatorViewInitialized(object parameter)
        {
            // A patient wrapper without an underlying audiogram clears the mode: Unknown is
            // written to the field because the setter would ignore it, and the three false
            // assignments only re-raise the toggle notifications.
            if (Model.PatientAudiogram != null && Model.PatientAudiogram.Audiogram == null)
            {
                _CurrentDisplayedAudiogramMode = HLSAudiogramMode.Unknown;
                PatientAudiogramChecked = false;
                PresetAudiogramChecked = false;
                NormalAudiogramChecked = false;
            }
            // Unbinding first keeps handlers from being attached twice when the view loads again;
            // removing a handler that is not attached does nothing.
            UnBindFromEvents();
            BindToEvents();

            DisplayArticulationIndex = false;
            // The parameter must be the view itself; any other object makes this cast throw.
            HearingLossSimulatorView view = (HearingLossSimulatorView)parameter;
            _drawingUserControl = view._drawingUserControl;
            _descriptor = DependencyPropertyDescriptor.FromProperty(DrawingUserControl.CanUndoProperty, typeof(DrawingUserControl));
            _descriptor.AddValueChanged(_drawingUserControl, canUndo_Changed);
            
            // Print copies keep the model's patient audiogram as it is.
            if (!_isPrintCopy)
            {
                Model.UpdatePatientAudiogram();
            }
            // Resets mode, side, presets and overlays before the view is marked initialized.
            RefreshModel();
            IsInitialized = true;
        }



        /// <summary>
        /// Initializes the view model for the report.
        /// </summary>
        public void HearingLossSimulatorViewInitializedForReport()
        {
            // Same patient check and rebinding as the Loaded handler, but without RefreshModel,
            // the drawing hook or the patient update, so the report keeps the mode, side and
            // selections already set.
            if (Model.PatientAudiogram != null && Model.PatientAudiogram.Audiogram == null)
            {
                _CurrentDisplayedAudiogramMode = HLSAudiogramMode.Unknown;
                PatientAudiogramChecked = false;
                PresetAudiogramChecked = false;
                NormalAudiogramChecked = false;
            }
            UnBindFromEvents();
            BindToEvents();

            IsInitialized = true;
        }

        /// <summary>
        /// The method is a command handler of the preset toggle buttons.
        /// </summary>
        /// <param name="parameter"></param>
        public void PresetToggleButtonClick(object parameter)
        {
            // The hard cast throws if the command parameter is not a ToggleButton; the button's
            // Tag carries the preset type.
            var button = (ToggleButton)parameter;
            var element = parameter as FrameworkElement;

            if (element.Tag != null && element.Tag is AudiogramPresetType)
            {
                // Through the key setter, this stores the preset for the current side and switches
                // to Preset mode. Unknown or Separator tags are ignored by that setter, though the
                // tracking and the lines below still run with the previous selection.
                CurrentlySelectedAudiogramPresetKey = (AudiogramPresetType)element.Tag;
                TrackData.HLSAudiogramPresetChanged(CurrentlySelectedAudiogramPresetKey.ToString());
                TrackData.HLSActionTaken("Preset Audiogram Clicked");
                AudiogramPreset presetAudiogram = Model.AudiogramPresets[CurrentlySelectedAudiogramPresetKey];

                // A temporary wrapper is made only to obtain the preset's brush for the summary
                // button.
                var preset = new WrappedAudiogramPreset(presetAudiogram, buttonResources);
                PresetFillBrush = preset.PresetBrush;
                PresetToolTip = presetAudiogram.TranslatedDescription;
                IsPopupOpen = false;
            }
        }
        /// <summary>
        /// The method handles the stop button click.
        /// It stops all playing simulator sounds.
        /// </summary>
        /// <param name="parameter"></param>
        public void StopButtonClick(object parameter)
        {
            TrackData.HLSActionTaken("Stop Sounds Clicked");
            StopSounds(typeof(HearingLossSimulatorSoundTypes));
        }

        public void EnforceUncheckedAudiogramModeRulesToggleButtonUnchecked(object parameter)
        {
            UpdateAudiogramModeToggles();
		}

        public void UndoButtonClick(object parameter)
        {
            TrackData.HLSActionTaken("Drawing Tools Clicked (Undo)");

            if (_drawingUserControl != null)
            {
                // CanUndo is also re-raised by canUndo_Changed whenever the overlay's own property
                // changes.
                _drawingUserControl.Undo();
                RaisePropertyChanged(() => CanUndo);
            }
        }

        /// <summary>
        /// Undo is offered only while a drawing mode is active and the overlay has something to
        /// undo.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                if (_drawingUserControl == null)
                {
                    return false;
                }

                if (this._DrawingMode == Zenrovio.Inspire.CounselingTools.DrawingMode.None)
                {
                    return false;
                }

                return _drawingUserControl.CanUndo;
            }
        }

        public bool IsDrawing
        {
            get
            {
                return (this._DrawingMode != Zenrovio.Inspire.CounselingTools.DrawingMode.None);
            }

        }

        public DrawingMode DrawingMode
        {
            get
            {
                return this._DrawingMode;
            }

            set
            {
                // There is no equality check, so every assignment raises the mode, IsDrawing and
                // CanUndo.
                this._DrawingMode = value;
                base.RaisePropertyChanged(() => this.DrawingMode);
                base.RaisePropertyChanged(() => IsDrawing);
                base.RaisePropertyChanged(() => CanUndo);
            }
        }

        public DelegateCommand ExitDrawingModeCommand
        {
            get
            {
                // Created once, on first read, and reused after that.
                if (this._ExitDrawingModeCommand == null)
                {
                    _ExitDrawingModeCommand = new DelegateCommand(ExitDrawingMode);
                }

                return _ExitDrawingModeCommand;
            }
        }

        private void ExitDrawingMode(object param)
        {
            this.DrawingMode = DrawingMode.None;
        }

        /// <summary>
        /// The method handles the side button toggles to make sure the selected side is one the current audiogram supports.
        /// </summary>
        /// <param name="parameter"></param>
        public void SideToggleButtonUnChecked(object parameter)
        {
            UpdateSideToggles();
        }
      
        public bool ShowLifestyleSolutions
        {
            get
            {
                bool show = false;
                // The theme string must parse as a boolean ('true' or 'false', in any case); any
                // other text makes bool.Parse throw a FormatException.
                if (bool.Parse(StringThemeManager.GetString(ThemeString.ShowLifestyleSolutions)))
                {
                    show = true;
                }
                return show;
            }
        }

        #region event

        /// <summary>
        /// handle drawing tool undo state change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canUndo_Changed(object sender, EventArgs e)
        {
            // Keeps the undo button in step with the overlay's own CanUndo property.
            RaisePropertyChanged(() => CanUndo);
        }

        /// <summary>
        /// Triggered when the audiogram is edited.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void currentlyDisplayedAudiogram_PointChanged(object sender, EventArgs e)
        {
            // Edits to the shown audiogram's points refresh the toggles, effect, series and side.
            OnCurrentlyDisplayedAudiogramChanged();
        }

        /// <summary>
        /// Triggered when an internal sound effect is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _controller_UpdateEffectEvent(object sender, EventArgs e)
        {
            // Re-sends the effect, merged or single, whenever the controller raises its update
            // event.
            UpdateSoundEffect();
        }

        /// <summary>
        /// Triggered when the PatientAudiogram has been changed on the model.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _model_PatientAudiogramChanged(object sender, EventArgs e)
        {
            // Order: first reconcile mode and curves with the new patient data, then refresh
            // toggles, effect, series and side, and finally re-raise the index texts and curve
            // point lists so bindings read the new curves.
            DoPatientAudiogramChanged(CurrentSide);
            UpdateAudiogramModeToggles();
            OnCurrentlyDisplayedAudiogramChanged();

            RaisePropertyChangedForArticulationIndex();
            RaisePropertyChangedForAudiogramCurves();
        }
        #endregion

        #region Bindings

        /// <summary>
        /// On live copies, bindings that re-read ArticulationIndexText and the per-side texts also
        /// rewrite Model.AIDict.
        /// </summary>
        private void RaisePropertyChangedForArticulationIndex()
        {
            RaisePropertyChanged(() => DisplayArticulationIndex);
            RaisePropertyChanged(() => ArticulationIndexText);
            RaisePropertyChanged(() => ArticulationIndexTextLeft);
            RaisePropertyChanged(() => ArticulationIndexTextRight);
            RaisePropertyChanged(() => DisplayArticulationIndexPerSide);
            RaisePropertyChanged(() => DisplayOneArticulationIndex);
        }

        /// <summary>
        /// Re-raises the eight point lists and the two single-ear regions after the curves change.
        /// </summary>
        private void RaisePropertyChangedForAudiogramCurves()
        {
            RaisePropertyChanged(() => RightAudiogramPoints);
            RaisePropertyChanged(() => LeftAudiogramPoints);

            RaisePropertyChanged(() => LeftBCPoints);
            RaisePropertyChanged(() => RightBCPoints);

            RaisePropertyChanged(() => RightAudiogramPointsNoResponse);
            RaisePropertyChanged(() => LeftAudiogramPointsNoResponse);

            RaisePropertyChanged(() => LeftBCPointsNoResponse);
            RaisePropertyChanged(() => RightBCPointsNoResponse);

            RaisePropertyChanged(() => RegionAboveLeftAudiogram);
            RaisePropertyChanged(() => RegionAboveRightAudiogram);
        }

        #endregion
    }
}
