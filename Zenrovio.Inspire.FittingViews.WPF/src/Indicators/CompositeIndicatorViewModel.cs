/*
 * Presents one group of hearing-instrument indicators on a fitting screen, for each side: enable
 * state, stimulus, tone and speech levels, scheme and alert tone. It also provides commands to
 * reset levels, step levels, push a tone to the instrument and play a demo through the PC
 * speakers. The constructor builds the demo commands first and then the per-group child view
 * models from the model's indicator groups. SetActive and SetInactive subscribe and unsubscribe
 * the indicator, best-fit, memory, tone-generator and scheme events, and create and dispose the
 * per-side proxies. Almost every event ends in RefreshAdjustmentViewModels(bool), which rebuilds
 * the adjustment contexts, recomputes the available, selected and enabled sides, and re-queries
 * every command. A change of the volume-control indicator style instead runs
 * RecreateIndicatorsAfterSchemeChange, which rebuilds the model dictionaries, commands and child
 * view models.
 */
using Zenrovio.DataTracking;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.SoundPoint.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using static Zenrovio.Inspire.Framework.FittingLogicCore.BestFitter;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore.Indicators;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.SoundEnvironments.FMOD;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    /// <summary>
    /// Composite view model for one indicator group; IDisposable only releases the two level
    /// contexts, while all event wiring is undone in SetInactive.
    /// </summary>
    public class CompositeIndicatorViewModel : AdjustmentFittingViewModel, IDisposable
    {
        #region Constructors

        /// <summary>
        /// The tone sequence provider is mandatory and checked; the model is stored as given and is
        /// dereferenced immediately by the two refresh calls below.
        /// </summary>
        public CompositeIndicatorViewModel(CompositeIndicatorModel model, IGenerateToneSequenceProvider generateToneSequenceProvider, IFittingViewModelContext context)
            : base(context)
		{
            if (generateToneSequenceProvider == null) throw new ArgumentNullException("The 'IGenerateToneSequenceProvider' service must be implemented by the passed in serviceProvider.");

            _model = model;
            _generateToneSequences = generateToneSequenceProvider;
            // Order matters: RefreshIndividualIndicators looks up each group's commands in
            // _pushToTestCommand and _playThroughSpeakersCommand by primary IndicatorID, so those
            // dictionaries must exist first.
            RefreshDemoPlayCommands();
            RefreshIndividualIndicators();
        }

        #endregion

        #region Public Commands

        #region ResetCommand

        /// <summary>
        /// Created lazily on first access and then reused, so FireCanExecuteChanged calls elsewhere
        /// always reach the same instance the view is bound to.
        /// </summary>
        private DelegateCommand _resetCommand;
        public DelegateCommand ResetCommand
        {
            get
            {
                return _resetCommand
                    ?? (_resetCommand = new DelegateCommand(ExecuteReset, CanExecuteReset));
            }
        }

        /// <summary>
        /// Resets every model indicator on each single side of CurrentSide, whether or not that
        /// side is in AvailableSide, and with no enable check. Tracking uses the indicator from the
        /// final lookup only.
        /// </summary>
        private void ExecuteReset(object parameter)
        {
            // Overwritten by every lookup, including ones that return null. With two attributes
            // where the second is missing on the last side, this ends as null and no tracking
            // event is sent.
            IIndicator? lastIIndicator = null;
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                {
                    lastIIndicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                    if (lastIIndicator != null)
                    {
                        lastIIndicator.Reset();
                    }
                }
            }

            if (lastIIndicator?.Enable != null)
            {
                TrackData.TrackIndicatorScreenAction("Indicator Reset Clicked", lastIIndicator.Enable.Name);
            }
        }

        /// <summary>
        /// True as soon as one indicator on an available single side is enabled and has a level
        /// performance string that is neither empty nor exactly "=". Only then does Reset have
        /// something to act on.
        /// </summary>
        private bool CanExecuteReset(object parameter)
        {
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (AvailableSide.IsSideIncluded(side))
                {
                    foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                    {
                        IIndicator? indicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                        if (indicator != null && indicator.IsEnabled() && indicator.LevelPerformanceString != "=" && !string.IsNullOrEmpty(indicator.LevelPerformanceString))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The same test as the command's CanExecute, exposed for binding; refresh paths raise its
        /// change together with the reset commands' CanExecuteChanged.
        /// </summary>
        public bool CanReset
        {
            get { return CanExecuteReset(null); }
        }

        #endregion

        #region ResetToneCommand

        private DelegateCommand _resetToneCommand;
        public DelegateCommand ResetToneCommand
        {
            get
            {
                return _resetToneCommand
                    ?? (_resetToneCommand = new DelegateCommand(ExecuteResetTone, CanExecuteResetTone));
            }
        }

        /// <summary>
        /// Resets only non-voice indicators, grouped in one binaural event transaction named by the
        /// translated tone-reset text, so the resets on both sides form a single transaction.
        /// </summary>
        private void ExecuteResetTone(object parameter)
        {
            // Unlike ExecuteReset, this is assigned only when an indicator was actually reset, so
            // tracking names the last reset tone indicator or is skipped when none was reset.
            IIndicator? lastIIndicator = null;

            using (FittingDataManager.CreateBinauralEventTransaction(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GroupIndicatorTonesResetTransaction)))
            {
                foreach (Side side in CurrentSide.GetSingleSideIterator())
                {
                    foreach (IndicatorAttributes indicatorAttributes in _model.IndicatorAttributes)
                    {
                        IIndicator? indicator = GetIndicator(indicatorAttributes.IndicatorID, side);
                        if (indicator != null && !indicator.IsVoice)
                        {
                            indicator.Reset();
                            lastIIndicator = indicator;
                        }
                    }
                }
            }

            // Tracking runs after the transaction's using block has ended.
            if (lastIIndicator?.Enable != null)
            {
                TrackData.TrackIndicatorScreenAction("Indicator Reset Clicked", lastIIndicator.Enable.Name);
            }
        }

        /// <summary>
        /// Same rule as CanExecuteReset, restricted to indicators whose IsVoice is false.
        /// </summary>
        private bool CanExecuteResetTone(object parameter)
        {
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (AvailableSide.IsSideIncluded(side))
                {
                    foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                    {
                        IIndicator? indicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                        if (indicator != null && indicator.IsEnabled() && indicator.LevelPerformanceString != "=" && !string.IsNullOrEmpty(indicator.LevelPerformanceString) && !indicator.IsVoice)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region ResetSpeechCommand

        private DelegateCommand _resetSpeechCommand;
        public DelegateCommand ResetSpeechCommand
        {
            get
            {
                return _resetSpeechCommand
                    ?? (_resetSpeechCommand = new DelegateCommand(ExecuteResetSpeech, CanExecuteResetSpeech));
            }
        }

        /// <summary>
        /// Speech counterpart of ExecuteResetTone: resets only indicators with IsVoice true, inside
        /// a transaction named by the speech-reset text.
        /// </summary>
        private void ExecuteResetSpeech(object parameter)
        {
            IIndicator? lastIIndicator = null;

            using (FittingDataManager.CreateBinauralEventTransaction(UITranslator.GetString(InspireStringEnums.InspireStringKeys.GroupIndicatorSpeechResetTransaction)))
            {
                foreach (Side side in CurrentSide.GetSingleSideIterator())
                {
                    foreach (IndicatorAttributes indicatorAttributes in _model.IndicatorAttributes)
                    {
                        IIndicator? indicator = GetIndicator(indicatorAttributes.IndicatorID, side);
                        if (indicator != null && indicator.IsVoice)
                        {
                            indicator.Reset();
                            lastIIndicator = indicator;
                        }
                    }
                }
            }

            if (lastIIndicator?.Enable != null)
            {
                TrackData.TrackIndicatorScreenAction("Indicator Reset Clicked", lastIIndicator.Enable.Name);
            }
        }

        /// <summary>
        /// Same rule as CanExecuteReset, restricted to indicators whose IsVoice is true.
        /// </summary>
        private bool CanExecuteResetSpeech(object parameter)
        {
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                if (AvailableSide.IsSideIncluded(side))
                {
                    foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                    {
                        IIndicator? indicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                        if (indicator != null && indicator.IsEnabled() && indicator.LevelPerformanceString != "=" && !string.IsNullOrEmpty(indicator.LevelPerformanceString) && indicator.IsVoice)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region Increment/Decrement Commands

        #region IncrementToneCommand

        /// <summary>
        /// PreviewableCommand wrapper whose inner DelegateCommand forwards to the active tone level
        /// adjustment; RefreshPresentationLevelAdjustmentContext copies the inner adjustment's
        /// tooltip onto it.
        /// </summary>
        private PreviewableCommand _incrementToneCommand;
        public PreviewableCommand IncrementToneCommand
        {
            get
            {
                return _incrementToneCommand
                    ?? (_incrementToneCommand = new PreviewableCommand
                    {
                        BasicCommand = new DelegateCommand(ExecuteIncrementToneCommand, CanExecuteIncrementToneCommand)
                    });
            }
        }

        /// <summary>
        /// Delegates the step to the tone level context's active adjustment, which is a
        /// MultiToneLevelAdjustmentProxy built by GetLevelAdjustment. It tracks with the name of
        /// the enabled adjustment's active adjustment, then re-queries its own CanExecute so the
        /// button reflects the new level.
        /// </summary>
        private void ExecuteIncrementToneCommand(object parameter)
        {
            PresentationToneLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.Execute(parameter);
            TrackData.TrackIndicatorScreenAction("Indicator Level Increased", EnabledAdjustmentContext.ActiveAdjustment.Name);
            (IncrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Two routes enable the button. First, when some side allows manual enable changes, the
        /// inner command decides. Second, when no side does but some side is selected, the inner
        /// command decides only for sound-card voice/noise volume, personal assistant and tuning
        /// assistant indicators. A missing context or active adjustment yields false.
        /// </summary>
        private bool CanExecuteIncrementToneCommand(object parameter)
        {
            if (EnableAdjustmentEnabledSide != Side.None)
            {
                return PresentationToneLevelAdjustmentContext?.ActiveAdjustment?.IncrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            else if (SelectedSide != Side.None && (IndicatorID == IndicatorID.SoundCardVoiceVolume
                || IndicatorID == IndicatorID.SoundCardNoiseVolume
                || IndicatorID.IsPersonalAssistantIndicator()
                || IndicatorID.IsTuningAssistantIndicator()))
            {
                return PresentationToneLevelAdjustmentContext?.ActiveAdjustment?.IncrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            return false;
        }

        #endregion

        #region DecrementToneCommand

        /// <summary>
        /// Mirror of IncrementToneCommand that steps the tone level down.
        /// </summary>
        private PreviewableCommand _decrementToneCommand;
        public PreviewableCommand DecrementToneCommand
        {
            get
            {
                return _decrementToneCommand
                    ?? (_decrementToneCommand = new PreviewableCommand
                    {
                        BasicCommand = new DelegateCommand(ExecuteDecrementToneCommand, CanExecuteDecrementToneCommand)
                    });
            }
        }

        /// <summary>
        /// Delegates to the active tone level adjustment's decrement and re-queries its own
        /// CanExecute afterwards.
        /// </summary>
        private void ExecuteDecrementToneCommand(object parameter)
        {
            PresentationToneLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.Execute(parameter);
            TrackData.TrackIndicatorScreenAction("Indicator Level Decreased", EnabledAdjustmentContext.ActiveAdjustment.Name);
            (DecrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Same two-route rule as CanExecuteIncrementToneCommand, applied to the inner decrement
        /// command.
        /// </summary>
        private bool CanExecuteDecrementToneCommand(object parameter)
        {
            if (EnableAdjustmentEnabledSide != Side.None)
            {
                return PresentationToneLevelAdjustmentContext?.ActiveAdjustment?.DecrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            else if (SelectedSide != Side.None && (IndicatorID == IndicatorID.SoundCardVoiceVolume
                || IndicatorID == IndicatorID.SoundCardNoiseVolume
                || IndicatorID.IsPersonalAssistantIndicator()
                || IndicatorID.IsTuningAssistantIndicator()))
            {
                return PresentationToneLevelAdjustmentContext?.ActiveAdjustment?.DecrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            return false;
        }

        #endregion

        #region IncrementSpeechCommand

        /// <summary>
        /// Speech-level step command. Unlike the tone commands, it has no exception for the
        /// sound-card or assistant indicators.
        /// </summary>
        private PreviewableCommand _incrementSpeechCommand;
        public PreviewableCommand IncrementSpeechCommand
        {
            get
            {
                return _incrementSpeechCommand
                    ?? (_incrementSpeechCommand = new PreviewableCommand
                    {
                        BasicCommand = new DelegateCommand(ExecuteIncrementSpeechCommand, CanExecuteIncrementSpeechCommand)
                    });
            }
        }

        /// <summary>
        /// Forwards to the speech level context's active adjustment. It tracks using the enabled
        /// adjustment's name, not the speech level adjustment's name.
        /// </summary>
        private void ExecuteIncrementSpeechCommand(object parameter)
        {
            PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.Execute(parameter);
            TrackData.TrackIndicatorScreenAction("Indicator Level Increased", EnabledAdjustmentContext.ActiveAdjustment.Name);
            (IncrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Enabled only while some side allows manual enable changes and the inner speech increment
        /// command can execute; a null context or active adjustment gives false.
        /// </summary>
        private bool CanExecuteIncrementSpeechCommand(object parameter)
        {
            if (EnableAdjustmentEnabledSide != Side.None)
            {
                return PresentationSpeechLevelAdjustmentContext?.ActiveAdjustment?.IncrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            return false;
        }

        #endregion

        #region DecrementSpeechCommand

        private PreviewableCommand _decrementSpeechCommand;
        public PreviewableCommand DecrementSpeechCommand
        {
            get
            {
                return _decrementSpeechCommand
                    ?? (_decrementSpeechCommand = new PreviewableCommand
                    {
                        BasicCommand = new DelegateCommand(ExecuteDecrementSpeechCommand, CanExecuteDecrementSpeechCommand)
                    });
            }
        }

        /// <summary>
        /// Forwards to the speech level adjustment's decrement and re-queries this command
        /// afterwards.
        /// </summary>
        private void ExecuteDecrementSpeechCommand(object parameter)
        {
            PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.Execute(parameter);
            TrackData.TrackIndicatorScreenAction("Indicator Level Decreased", EnabledAdjustmentContext.ActiveAdjustment.Name);
            (DecrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// Same gate as CanExecuteIncrementSpeechCommand, applied to the inner decrement command.
        /// </summary>
        private bool CanExecuteDecrementSpeechCommand(object parameter)
        {
            if (EnableAdjustmentEnabledSide != Side.None)
            {
                return PresentationSpeechLevelAdjustmentContext?.ActiveAdjustment?.DecrementCommand.BasicCommand.CanExecute(parameter) ?? false;
            }
            return false;
        }

        #endregion

        #endregion

        #region InformationCommand
        
        private DelegateCommand _informationCommand;
        public DelegateCommand InformationCommand
        {
            get
            {
                return _informationCommand
                    ?? (_informationCommand = new DelegateCommand(ExecuteInformation, CanExecuteInformation));
            }
        }

        /// <summary>
        /// Shows three translated scheme-information paragraphs separated by blank lines in an
        /// OK-only information box; the final argument is the dialog's identifier string.
        /// </summary>
        private void ExecuteInformation(object parameter)
        {
            SimpleCustomWpfMessageBox.Show(
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorSchemeInformation1) + Environment.NewLine + Environment.NewLine +
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorSchemeInformation2) + Environment.NewLine + Environment.NewLine +
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorSchemeInformation3),
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.MsgBoxInformation),
                System.Windows.Forms.MessageBoxButtons.OK,
                Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon.Information,
                "Dialog_IndicatorSchemeInformation");
        }

        /// <summary>
        /// Always executable; RefreshSchemeControls still raises its CanExecuteChanged alongside
        /// the scheme properties.
        /// </summary>
        private bool CanExecuteInformation(object parameter)
		{
            return true;
        }

        #endregion

        #endregion

        #region Public Properties

        public string Label => _model.Label;

        /// <summary>
        /// Only the telephone sound-card indicator has a sub-label: the performance string of the
        /// instrument's "RemoteControlSpecialFeature" adjustment, or null when that adjustment does
        /// not exist.
        /// </summary>
        public string? SubLabel
        {
            get
            {
                if (_model.IndicatorID == IndicatorID.SoundCardTelephonePhone)
                {
                    return GetACurrentFittingInstrument().GetAdjustment("RemoteControlSpecialFeature")?.PerformanceString;
                }
                return null;
            }
        }

        public IndicatorGroup IndicatorGroup => _model.IndicatorGroup;

        /// <summary>
        /// Replaced as a whole list by RefreshIndividualIndicators, never edited in place, so
        /// bindings see a new collection after each scheme change.
        /// </summary>
        private IEnumerable<CompositeIndividualIndicatorViewModel> _individualIndicators;
        public IEnumerable<CompositeIndividualIndicatorViewModel> IndividualIndicators
        {
            get
            {
                return _individualIndicators;
            }
            private set
            {
                SetProperty(ref _individualIndicators, value, "IndividualIndicators");
            }
        }

        /// <summary>
        /// Per-item enable checkboxes are shown only for tinnitus, volume, balance and accessory
        /// indicator groups; the test uses the model's IndicatorID.
        /// </summary>
        public bool ShowEnabledCheckboxesOnIndividualItems => IndicatorID.IsTinnitusIndicator() || IndicatorID.IsVolumeIndicator() || IndicatorID.IsBalanceIndicator() || IndicatorID.IsAccessoryIndicator();

        /// <summary>
        /// Nullable-boolean variant of the enable adjustment, rebuilt only when
        /// RefreshAdjustmentViewModels is called with true.
        /// </summary>
        private BinauralNullableBooleanAdjustmentCompositeViewModel _enabledAdjustmentWithIndeterminateState;
        public BinauralNullableBooleanAdjustmentCompositeViewModel EnabledAdjustmentWithIndeterminateState
        {
            get
            {
                return _enabledAdjustmentWithIndeterminateState;
            }
            private set
            {
                SetProperty(ref _enabledAdjustmentWithIndeterminateState, value, "EnabledAdjustmentWithIndeterminateState");
            }
        }

        /// <summary>
        /// Reads the feature flag from whichever current fitting instrument
        /// GetACurrentFittingInstrument returns, not from both sides.
        /// </summary>
        public bool SupportsInformativeIndicators
        {
            get
            {
                return GetACurrentFittingInstrument().Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeIndicators);
            }
        }

        /// <summary>
        /// Tone covers both Tone and Both presentation types; AnyIndicatorIs applies the enable,
        /// side and memory-type checks.
        /// </summary>
        public bool AnyIndicatorIsTone
        {
            get
            {
                return AnyIndicatorIs(IndicatorPresentationType.Tone, IndicatorPresentationType.Both);
            }
        }

        /// <summary>
        /// Speech covers Voice and SpeechAndVoice presentation types.
        /// </summary>
        public bool AnyIndicatorIsSpeech
        {
            get
            {
                return AnyIndicatorIs(IndicatorPresentationType.Voice, IndicatorPresentationType.SpeechAndVoice);
            }
        }

        #region Side dependent brush binding names

        /// <summary>
        /// Resource key of the icon brush shown for both sides together; set by
        /// RefreshIndicatorTypeChanges and null when the sides disagree.
        /// </summary>
        private string _binauralIndicatorTypeBrushName;
        public string BinauralIndicatorTypeBrushName
        {
            get
            {
                return _binauralIndicatorTypeBrushName;
            }
            private set
            {
                if (_binauralIndicatorTypeBrushName != value)
                {
                    _binauralIndicatorTypeBrushName = value;
                    OnPropertyChanged("BinauralIndicatorTypeBrushName");
                }
            }
        }

        /// <summary>
        /// Per-side brush keys are written by SetIndicatorTypeBrushName, so any side not passed
        /// there is routed here.
        /// </summary>
        private string _leftIndicatorTypeBrushName;
        public string LeftIndicatorTypeBrushName
        {
            get
            {
                return _leftIndicatorTypeBrushName;
            }
            private set
            {
                if (_leftIndicatorTypeBrushName != value)
                {
                    _leftIndicatorTypeBrushName = value;
                    OnPropertyChanged("LeftIndicatorTypeBrushName");
                }
            }
        }

        /// <summary>
        /// Written only when the side is Right; every other side value goes to the left brush.
        /// </summary>
        private string _rightIndicatorTypeBrushName;
        public string RightIndicatorTypeBrushName
        {
            get
            {
                return _rightIndicatorTypeBrushName;
            }
            private set
            {
                if (_rightIndicatorTypeBrushName != value)
                {
                    _rightIndicatorTypeBrushName = value;
                    OnPropertyChanged("RightIndicatorTypeBrushName");
                }
            }
        }

        #endregion

        /// <summary>
        /// True when any available side's primary indicator uses voice; set at the end of
        /// RefreshIndicatorTypeChanges.
        /// </summary>
        private bool _isVoice;
        public bool IsVoice
        {
            get { return _isVoice; }
            private set { SetProperty(ref _isVoice, value, "IsVoice"); }
        }

        /// <summary>
        /// StimulusSide depends on this flag, so a real change also raises StimulusSide's change.
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    RaisePropertyChanged(() => StimulusSide);
                }
            }
        }

        private Side _selectedSide;
        /// <summary>
        /// Set only by RefreshSideInfo. On change it marks each side's stimulus and alert proxies
        /// TempDisabled when that side is outside AvailableSide. RefreshSideInfo sets AvailableSide
        /// first, so this reads the fresh value. The flags are not touched when only AvailableSide
        /// changes.
        /// </summary>
        public Side SelectedSide
        {
            get
            {
                return _selectedSide;
            }
            private set
            {
                if (_selectedSide != value)
                {
                    _selectedSide = value;
                    RaisePropertyChanged<Side>(() => SelectedSide);

                    // update stimulus adjustments' TempDisabled property
                    foreach (Side side in CurrentSide.GetSingleSideIterator())
                    {
                        if (_stimulusAdjustments.ContainsKey(side))
                        {
                            _stimulusAdjustments[side].TempDisabled = !AvailableSide.IsSideIncluded(side);
                        }
                        if (_alertAdjustments.ContainsKey(side))
                        {
                            _alertAdjustments[side].TempDisabled = !AvailableSide.IsSideIncluded(side);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Side on which the stimulus selector applies, or None. With AvailableSide Binaural,
        /// SelectedSide Left and IsSelected false, the result is Left. With SelectedSide None and
        /// IsSelected true, it is AvailableSide. SelectedSide set with IsSelected true gives None,
        /// and so does AvailableSide None.
        /// </summary>
        public Side StimulusSide
        {
            get
            {
                Side side = Side.None;
                if (AvailableSide != Side.None)
                {
                    if (SelectedSide != Side.None && !IsSelected)
                    {
                        side = SelectedSide;
                    }
                    else if (SelectedSide == Side.None && IsSelected)
                    {
                        side = AvailableSide;
                    }
                }

                return side;
            }
        }

        /// <summary>
        /// Union of single sides that hold at least one available model indicator after the
        /// telephone and memory filters in RefreshSideInfo.
        /// </summary>
        private Side _availableSide;
        public Side AvailableSide
        {
            get
            {
                return _availableSide;
            }
            private set
            {
                SetProperty(ref _availableSide, value, "AvailableSide");
            }
        }

        /// <summary>
        /// Sides where an available indicator does not PreventManualChanges; the increment and
        /// decrement commands require this to be non-None.
        /// </summary>
        private Side _enableAdjustmentEnabledSide;
        public Side EnableAdjustmentEnabledSide
        {
            get { return _enableAdjustmentEnabledSide; }
            private set { SetProperty(ref _enableAdjustmentEnabledSide, value, "EnableAdjustmentEnabledSide"); }
        }

        public IndicatorID IndicatorID
        {
            get
            {
                return _model.IndicatorID;
            }
        }

        /// <summary>
        /// Holds the primary indicator's WaveFileString from the first side in CurrentSide that has
        /// one, or an empty string.
        /// </summary>
        private string _spokenPhrase;
        public string SpokenPhrase
        {
            get { return _spokenPhrase; }
            set
            {
                if (_spokenPhrase != value)
                {
                    _spokenPhrase = value;
                    OnPropertyChanged("SpokenPhrase");
                }
            }
        }

        /// <summary>
        /// Set from outside with no change notification. CanExecutePlayThroughSpeakers reads it, so
        /// it only takes effect when the play commands are next re-queried.
        /// </summary>
        public bool IsSoundCardAvailable { get; set; }

        /// <summary>
        /// Rebuilt by RefreshAdjustmentViewModels(true) from the model's per-side enable
        /// adjustments.
        /// </summary>
        public BinauralBooleanAdjustmentCompositeViewModel EnabledAdjustmentContext { get; private set; }

        /// <summary>
        /// Created in SetActive and disposed in SetInactive. RefreshAdjustmentViewModels calls
        /// SetAdjustment on both contexts, so it needs SetActive to have run.
        /// </summary>
        public IndividualIndicatorPerformanceStringContext TonePerformanceStringContext { get; private set; }

        public IndividualIndicatorPerformanceStringContext SpeechPerformanceStringContext { get; private set; }

        /// <summary>
        /// Rebuilt per memory from GetToneLevelUpDownAdjustment; its active adjustment's inner
        /// commands are hooked to BasicCommand_CanExecuteChanged.
        /// </summary>
        public UpDownBinauralAdjustmentViewModel PresentationToneLevelAdjustmentContext { get; private set; }

        public UpDownBinauralAdjustmentViewModel PresentationSpeechLevelAdjustmentContext { get; private set; }

        /// <summary>
        /// A new instance is created on every RefreshIndicatorTypeChanges call from the alert
        /// adjustments that pass the memory-type filter.
        /// </summary>
        public SpeechAlertToneAdjustmentViewModel AlertAdjustmentContext { get; private set; }

        private BinauralOptionAdjustmentCompositeViewModel _stimulusAdjustmentContext;
        /// <summary>
        /// The setter raises the change on every assignment, even when the same instance is
        /// assigned again.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel StimulusAdjustmentContext
        {
            get { return _stimulusAdjustmentContext; }
            private set
            {
                _stimulusAdjustmentContext = value;
                OnPropertyChanged("StimulusAdjustmentContext");
            }
        }

        private BinauralOptionAdjustmentCompositeViewModel _schemeAdjustment;
        /// <summary>
        /// Binaural view model over each instrument's "VolumeControlIndicatorStyle" adjustment,
        /// rebuilt in RefreshSchemeAdjustmentViewModel.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel SchemeAdjustment
        {
            get
            {
                return _schemeAdjustment;
            }
            set
            {
                SetProperty(ref _schemeAdjustment, value, "SchemeAdjustment");
            }
        }

        /// <summary>
        /// True only in binaural view with changeable schemes when the left and right selected
        /// choice IDs differ. Both sides' adjustments are dereferenced, so it must only be read
        /// when both exist.
        /// </summary>
        public bool SchemesAreDifferent
        {
            get
            {
                return CurrentSide == Side.Binaural
                    && SupportsChangingSchemes
                    && !SchemeAdjustment.LeftAdjustment.SelectedChoice.ID.Equals(SchemeAdjustment.RightAdjustment.SelectedChoice.ID);
            }
        }

        /// <summary>
        /// Only groups containing a volume indicator can change schemes, and only when the scheme
        /// view model has an active adjustment.
        /// </summary>
        public bool SupportsChangingSchemes
        {
            get
            {
                if (IndividualIndicators.Any(i => i.ID.IsVolumeIndicator()))
                {
                    return SchemeAdjustment?.ActiveAdjustment != null;
                }
                return false;
            }
        }

        /// <summary>
        /// Combines the scheme-style warnings for the instruments of every supported side; null or
        /// empty means no warning.
        /// </summary>
        public string? IndicatorSchemeWarning
        {
            get
            {
                return InstrumentAlertWatch.GetIndicatorSchemeStyleWarnings(SupportedSide.GetSingleSideIterator().Select(x => GetInstrument(x)));
            }
        }

        /// <summary>
        /// Formats the translated label with no arguments, so the translated text comes back as the
        /// label.
        /// </summary>
        public string IndicatorSchemeLabel
        {
            get
            {
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorSchemeSettingsLabel));
            }
        }

        /// <summary>
        /// Hides any warning text whenever scheme changing is not supported.
        /// </summary>
        public bool ShowIndicatorSchemeWarning
        {
            get
            {
                if (!SupportsChangingSchemes)
                    return false;
                return !string.IsNullOrEmpty(IndicatorSchemeWarning);
            }
        }

        #endregion

        #region Adjustment Setup

        /// <summary>
        /// Rebuilds the model dictionaries, commands and child view models first, in the
        /// constructor's order, because the active model may have changed since construction.
        /// </summary>
        protected override void SetActive()
        {
            _model.RefreshDictionaries();
            RefreshDemoPlayCommands();
            RefreshIndividualIndicators();

            // The generator events re-query the push-to-test commands, whose CanExecute reads the
            // generator's InProgress state.
            _generateToneSequences.ToneSequenceGenerator.FeatureCommandInitiated += ToneSequenceGenerator_FeatureCommandInitiated;
            _generateToneSequences.ToneSequenceGenerator.FeatureCommandCompleted += ToneSequenceGenerator_FeatureCommandCompleted;

            // Per supported side: hook the indicator events, build one stimulus proxy over all
            // indicators' frequency adjustments, and one alert proxy from the first indicator that
            // has an Alert. Dictionary.Add throws on a duplicate side, so SetActive must not run
            // twice without a SetInactive, which clears both dictionaries.
            foreach (Side singleSide in SupportedSide.GetSingleSideIterator())
            {
                IList <IIndicator> indicators = GetIndicators(singleSide).AsList();
                if (indicators.Any())
                {
                    SubscribeToIndicatorEvents(indicators);

                    _stimulusAdjustments.Add(singleSide, new MultiIndicatorStimulusAdjustmentProxy(indicators.Select(delegate (IIndicator indicator) { return indicator.Frequency; })));

                    indicators.Where(indicator => indicator.Alert != null)
                        .ForEach(delegate (IIndicator indicator)
                    {
                        // Only the first alert-bearing indicator per side is wrapped; later alerts
                        // on the same side are skipped by this key check.
                        if (!_alertAdjustments.ContainsKey(singleSide))
                        {
                            _alertAdjustments.Add(singleSide, new IndicatorStimulusAdjustmentProxy(indicator.Alert));
                        }
                    });
                }

                FittingInstrument fittingInstrument = GetInstrument(singleSide);

                // Every instrument's best fitter toggles the indicator subscriptions, so changes
                // made during a best fit do not each start a refresh.
                fittingInstrument.BestFitter.BestFitStarting += bestFitter_BestFitStarting;
                fittingInstrument.BestFitter.BestFitComplete += bestFitter_BestFitComplete;
                // First throws when the instrument has no memory whose index matches the
                // indicator's memory index, so each memory indicator needs an existing memory.
                foreach (IndicatorID indicatorID in indicators.Where(x => x.ID.IsMemoryIndicator()).Select(x => x.ID))
                {
                    fittingInstrument.Instrument.GetAllMemories().First(x => x.MemoryIndex == indicatorID.MemoryIndex()).MemoryEnvironmentChanged += Memory_MemoryEnvironmentChanged;
                }
            }

            // Registers the enable adjustments of each supported instrument with the model before
            // GetEnabledAdjustment reads them during refresh.
            AddSupportedEnabledAdjustmentsToModel();

            // Iterates CurrentSide, not SupportedSide. SetInactive unsubscribes over CurrentSide
            // as well, so the two only match when CurrentSide is unchanged between them.
            foreach (Side singleSide in CurrentSide.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = GetInstrument(singleSide);
                fittingInstrument.SameInstrumentConnectedChanged += Instrument_SameInstrumentConnectedChanged;

                // For volume groups, tinnitus and balance enable changes refresh the scheme
                // controls, and a scheme style change rebuilds the whole group. The "as" casts
                // assume each enable adjustment is an IPositionAdjustment.
                if (IndicatorID.IsVolumeIndicator())
                {
                    IndicatorManager indicatorManager = fittingInstrument.Instrument.IndicatorMgr;

                    foreach (IndicatorID tinnitusIndicatorID in indicatorManager.TinnitusIndicators)
                    {
                        IPositionAdjustment enableAdjustment = indicatorManager.Indicators[tinnitusIndicatorID].Enable as IPositionAdjustment;
                        enableAdjustment.PositionChangeAttempted += Enable_PositionChangeAttempted;
                    }
                    foreach (IndicatorID balanceIndicatorID in indicatorManager.BalanceIndicators)
                    {
                        IPositionAdjustment enableAdjustment = indicatorManager.Indicators[balanceIndicatorID].Enable as IPositionAdjustment;
                        enableAdjustment.PositionChangeAttempted += Enable_PositionChangeAttempted;
                    }

                    IAdjustment? schemeAdjustment = fittingInstrument.GetAdjustment(
                        "VolumeControlIndicatorStyle");
                    if (schemeAdjustment != null)
                    {
                        schemeAdjustment.PositionChangeAttempted += CompositeIndicatorViewModel_PositionChangeAttempted;
                    }
                }
            }

            // Child view models are activated only after the parent's subscriptions are in place.
            foreach (CompositeIndividualIndicatorViewModel viewModel in IndividualIndicators)
            {
                viewModel.IsActive = true;
            }

            // Created just before base.SetActive so that they exist for any refresh that base
            // activation triggers.
            SpeechPerformanceStringContext = new IndividualIndicatorPerformanceStringContext(_FittingViewModelContext);
            TonePerformanceStringContext = new IndividualIndicatorPerformanceStringContext(_FittingViewModelContext);

            base.SetActive();
        }

        /// <summary>
        /// Undoes SetActive after the base deactivation: child view models first, then generator,
        /// indicator, best-fit and memory hooks, proxies, model enable adjustments, scheme hooks,
        /// contexts and level proxies.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            foreach (CompositeIndividualIndicatorViewModel viewModel in IndividualIndicators)
            {
                viewModel.IsActive = false;
            }

            _generateToneSequences.ToneSequenceGenerator.FeatureCommandInitiated -= ToneSequenceGenerator_FeatureCommandInitiated;
            _generateToneSequences.ToneSequenceGenerator.FeatureCommandCompleted -= ToneSequenceGenerator_FeatureCommandCompleted;

            // Unsubscribe from indicator events and dispose adjustment proxies
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                // Looks up each model indicator directly and skips sides where it is missing; the
                // alert unsubscribe is repeated here on top of UnsubscribeFromIndicatorEvents.
                foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                {
                    IIndicator? lastIIndicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                    if (lastIIndicator != null)
                    {
                        UnsubscribeFromIndicatorEvents(lastIIndicator);

                        if (lastIIndicator.Alert != null)
                        {
                            lastIIndicator.Alert.EnabledChanged -= IndicatorAlertEnable_EnabledChanged;
                        }
                        if (_stimulusAdjustments.ContainsKey(side))
                        {
                            _stimulusAdjustments[side].Dispose();
                        }
                        if (_alertAdjustments.ContainsKey(side))
                        {
                            _alertAdjustments[side].Dispose();
                        }
                    }
                }

                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.BestFitter.BestFitStarting -= bestFitter_BestFitStarting;
                fittingInstrument.BestFitter.BestFitComplete -= bestFitter_BestFitComplete;
                // The memory lookup is the same as in SetActive, so a memory indicator whose
                // memory has disappeared makes First throw here too.
                foreach (IndicatorID indicatorID in GetIndicators(side).Where(x => x.ID.IsMemoryIndicator()).Select(x => x.ID))
                {
                    fittingInstrument.Instrument.GetAllMemories().First(x => x.MemoryIndex == indicatorID.MemoryIndex()).MemoryEnvironmentChanged -= Memory_MemoryEnvironmentChanged;
                }
            }

            // Pairs with AddSupportedEnabledAdjustmentsToModel in SetActive, so the model holds no
            // instrument adjustments while this view is inactive.
            _model.ClearEnabledAdjustments();

            foreach (IndicatorStimulusAdjustmentProxy stimulusAdjustment in _stimulusAdjustments.Values)
            {
                stimulusAdjustment.Dispose();
            }
            foreach (IndicatorStimulusAdjustmentProxy alertAdjustment in _alertAdjustments.Values)
            {
                alertAdjustment.Dispose();
            }
            // Clearing is required because SetActive adds the per-side proxies with
            // Dictionary.Add.
            _stimulusAdjustments.Clear();
            _alertAdjustments.Clear();

            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.SameInstrumentConnectedChanged -= Instrument_SameInstrumentConnectedChanged;

                if (IndicatorID.IsVolumeIndicator())
                {
                    IndicatorManager indicatorManager = fittingInstrument.Instrument.IndicatorMgr;

                    foreach (IndicatorID tinnitusIndicatorID in indicatorManager.TinnitusIndicators)
                    {
                        IPositionAdjustment enableAdjustment = indicatorManager.Indicators[tinnitusIndicatorID].Enable as IPositionAdjustment;
                        enableAdjustment.PositionChangeAttempted -= Enable_PositionChangeAttempted;
                    }
                    foreach (IndicatorID balanceIndicatorID in indicatorManager.BalanceIndicators)
                    {
                        IPositionAdjustment enableAdjustment = indicatorManager.Indicators[balanceIndicatorID].Enable as IPositionAdjustment;
                        enableAdjustment.PositionChangeAttempted -= Enable_PositionChangeAttempted;
                    }

                    IAdjustment? schemeAdjustment = fittingInstrument.GetAdjustment(
                        "VolumeControlIndicatorStyle");
                    if (schemeAdjustment != null)
                    {
                        schemeAdjustment.PositionChangeAttempted -= CompositeIndicatorViewModel_PositionChangeAttempted;
                    }
                }
            }

            // These contexts are recreated by the next SetActive, so nothing may read them between
            // here and then.
            TonePerformanceStringContext.Dispose();
            SpeechPerformanceStringContext.Dispose();

            // Detaches from the current level adjustments' inner commands so the disposed proxies
            // cannot re-query this view model's commands.
            if (PresentationToneLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
            }
            if (PresentationSpeechLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
            }

            // Proxies cached per memory by GetLevelAdjustment are disposed here; the
            // null-conditional tolerates null entries.
            foreach (MultiToneLevelAdjustmentProxy toneLevelAdjustmentProxy in _multiToneLevelAdjustmentProxies.Values)
            {
                toneLevelAdjustmentProxy?.Dispose();
            }
            _multiToneLevelAdjustmentProxies.Clear();
        }

        /// <summary>
        /// In a binaural-capable fitting with changeable schemes, differing
        /// "VolumeControlIndicatorStyle" positions trigger a full rebuild and an early return that
        /// skips the base handler. For example, left 0 and right 1 rebuild; a null on one side
        /// against a number on the other also counts as different.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            if (SupportedSide == Side.Binaural &&
                SupportsChangingSchemes)
            {
                int? left = _LeftFI?.GetAdjustment("VolumeControlIndicatorStyle")?.Position;
                int? right = _RightFI?.GetAdjustment("VolumeControlIndicatorStyle")?.Position;
                if (left != right)
                {
                    RecreateIndicatorsAfterSchemeChange();
                    return;
                }
            }
            // Normal path: rebuild adjustments and scheme bindings, then let the base react.
            RefreshAdjustmentViewModels();
            RefreshSchemeControls();

            base.OnSideChanged(e);
        }

        /// <summary>
        /// The parameterless refresh always includes the enable adjustments, so events routed here
        /// rebuild everything.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            RefreshAdjustmentViewModels(true);
        }

        /// <summary>
        /// Returns null when the side's instrument has no audiology instrument or its indicator
        /// manager lacks this ID; GetInstrument itself must return a non-null fitting instrument.
        /// </summary>
        protected IIndicator? GetIndicator(IndicatorID indicatorID, Side side)
        {
            IAudiologyInstrument? ai = GetInstrument(side).Instrument;
            if (ai != null && ai.IndicatorMgr.Indicators.ContainsKey(indicatorID))
            {
                return ai.IndicatorMgr.Indicators[indicatorID];
            }
            return null;
        }

        /// <summary>
        /// A child matches only when it has a presentation type from the list, supports the memory
        /// type on some side, and its enable adjustment is enabled and selected on a CurrentSide
        /// side. It must also exist on CurrentSide.
        /// </summary>
        protected virtual bool AnyIndicatorIs(params IndicatorPresentationType[] presentationTypesToLookFor)
        {
            return IndividualIndicators.Any(indicator =>
            {
                if (indicator.IndicatorType.HasValue &&
                    presentationTypesToLookFor.Contains(indicator.IndicatorType.Value))
                {
                    if (indicator.IsRightMemoryTypeSupported || indicator.IsLeftMemoryTypeSupported)
                    {
                        if (indicator.EnabledAdjustment.IsEnabled &&
                            CurrentSide.GetSingleSideIterator().Any(side => indicator.EnabledAdjustment.GetAdjustment(side)?.IsSelected ?? false))
                        {
                            return indicator.ExistsOnSide(CurrentSide);
                        }
                    }
                }
                return false;
            });
        }

        /// <summary>
        /// When the indicator's frequency adjustment is a presentation adjustment, an HIA scheme
        /// adjustment maps the ID to its underlying indicator first. The voice sequence is chosen
        /// only for the Voice presentation type; every other type plays the tone sequence. The
        /// indicator is dereferenced without a null check, so callers pass an ID enabled on that
        /// side.
        /// </summary>
        protected virtual ToneSequence DetermineToneSequenceToPlay(Side side, IndicatorID indicatorID)
        {
            IAudiologyInstrument ai = GetInstrument(side).Instrument;

            if (GetIndicator(indicatorID, side).Frequency is IPresentationAdjustment presentationAdjustment)
            {
                IndicatorID indicator = indicatorID;
                if (ai.Adjustments["VolumeControlIndicatorStyle"] is HIAVolumeControlIndicatorStyle schemeAdj)
                {
                    indicator = schemeAdj.DetermineUnderlyingIndicator(indicatorID);
                }
                return presentationAdjustment.CurrentPresentationType != IndicatorPresentationType.Voice
                    ? _model.IndicatorAttributesById[indicator].ToneSequence
                    : _model.IndicatorAttributesById[indicator].VoiceIndicator;
            }
            return _model.IndicatorAttributesById[indicatorID].ToneSequence;
        }

        /// <summary>
        /// Yields one summary per CurrentSide side whose indicator exists and is enabled, evaluated
        /// lazily by the caller.
        /// </summary>
        protected virtual IEnumerable<IndicatorToneSummary> GetIndicatorSummaries(IndicatorID indicatorID)
        {
            // SideOrder used to make sure Left is played before right
            IOrderedEnumerable<Side> sidesInOrder = CurrentSide.GetSingleSideIterator().OrderBy(side =>
            {
                // Sort key: CROS devices 1, BiCROS 2, otherwise Left 0 and anything else 1. Left
                // normal plus right CROS plays left then right; left BiCROS plus right normal
                // plays right first. OrderBy is stable, so equal keys keep iterator order.
                switch (GetInstrument(side)?.Instrument?.CrosBiCrosDeviceType)
                {
                    case CrosBiCrosDeviceType.Cros:
                        return 1;
                    case CrosBiCrosDeviceType.BiCros:
                        return 2;
                    default:
                        return GetInstrument(side)?.Instrument?.Side == Side.Left ? 0 : 1;
                }
            });

            foreach (var side in sidesInOrder)
            {
                IIndicator? indicator = GetIndicator(indicatorID, side);
                if (indicator != null && indicator.IsEnabled())
                {
                    yield return new IndicatorToneSummary(indicator.WaveFileKey, indicator.PreAlertCueFileKey, indicator.PostAlertCueFileKey, indicator.PlayAnAlertBeforeIndicator, indicator.PlayAnAlertAfterIndicator);
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Push-to-test CanExecute reads InProgress and IsCommandAvailable, so it is re-queried
        /// when a generator command starts, completes, or the connected instrument changes.
        /// </summary>
        private void ToneSequenceGenerator_FeatureCommandInitiated(object? sender, SideEventArgs e)
        {
            _pushToTestCommand.ForEach(delegate (KeyValuePair<IndicatorID, CommandWithName> kvp)
            {
                (kvp.Value.Command as DelegateCommand).FireCanExecuteChanged();
            });
        }

        private void ToneSequenceGenerator_FeatureCommandCompleted(object? sender, FeatureCommandCompletedEventArgs e)
        {
            _pushToTestCommand.ForEach(delegate (KeyValuePair<IndicatorID, CommandWithName> kvp)
            {
                (kvp.Value.Command as DelegateCommand).FireCanExecuteChanged();
            });
        }
        private void Instrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            _pushToTestCommand.ForEach(delegate (KeyValuePair<IndicatorID, CommandWithName> kvp)
            {
                (kvp.Value.Command as DelegateCommand).FireCanExecuteChanged();
            });
        }

        /// <summary>
        /// The discarded cast throws if the sender is not a child indicator view model. Only an
        /// EnabledAdjustment change affects the tone and speech flags.
        /// </summary>
        private void IndicatorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _ = (CompositeIndividualIndicatorViewModel)sender;
            if (e.PropertyName == "EnabledAdjustment")
            {
                RaisePropertyChanged(() =>  AnyIndicatorIsSpeech);
                RaisePropertyChanged(() => AnyIndicatorIsTone);
            }
        }

        /// <summary>
        /// A memory environment change can alter which enable adjustments apply, so they are added
        /// to the model again.
        /// </summary>
        private void Memory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            AddSupportedEnabledAdjustmentsToModel();
        }

        /// <summary>
        /// Any change in an inner level command's executability is passed on to all four outer step
        /// commands, since one handler serves both contexts.
        /// </summary>
        private void BasicCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            (IncrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
            (DecrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
            (IncrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
            (DecrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();
        }

        /// <summary>
        /// A position change attempt on an enable adjustment rebuilds the enable contexts too; a
        /// plain EnabledChanged below refreshes the rest without them.
        /// </summary>
        private void IndicatorEnable_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshAdjustmentViewModels(true);
        }
        private void IndicatorEnable_EnabledChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels(false);
        }
        /// <summary>
        /// Alert enable changes only affect the icons and the alert context, so only
        /// RefreshIndicatorTypeChanges runs.
        /// </summary>
        private void IndicatorAlertEnable_EnabledChanged(object sender, EventArgs e)
        {
            RefreshIndicatorTypeChanges();
        }

        /// <summary>
        /// A taper change only rebuilds the stimulus context. The side pairs are built as in
        /// RefreshAdjustmentViewModels, and the first pair selects the factory.
        /// </summary>
        private void IndicatorFrequency_TaperChanged(object sender, EventArgs e)
        {
            List<GenericPair<IIndicator>> indicators = new List<GenericPair<IIndicator>>();
            foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
            {
                GenericPair<IIndicator> indicatorPair = new GenericPair<IIndicator>(null, null);
                foreach (Side singleSide in CurrentSide.GetSingleSideIterator())
                {
                    indicatorPair.SetValue(singleSide, GetIndicator(indicatorAttribute.IndicatorID, singleSide));
                }
                indicators.Add(indicatorPair);
            }
            StimulusAdjustmentContext = RefreshAdjustmentViewModel(StimulusAdjustmentContext, GetStimulusOptionAdjustmentViewModelFactory(indicators.First()), GetStimulusAdjustment);
        }

        private void Indicator_IndicatorAvailableChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Switching between voice and tone changes level contexts, performance strings and icons,
        /// so both refreshes run.
        /// </summary>
        private void Indicator_IsVoiceChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels(false);
            RefreshIndicatorTypeChanges();
        }

        private void Indicator_WaveFileStringChanged(object sender, EventArgs e)
        {
            RefreshSpokenPhrase();
        }

        /// <summary>
        /// A level string change alters what the reset commands and AnyIndicatorIs report, so their
        /// states are re-raised after the refresh.
        /// </summary>
        private void indicator_LevelPerformanceStringChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels(false);
            ResetCommand.FireCanExecuteChanged();
            ResetToneCommand.FireCanExecuteChanged();
            ResetSpeechCommand.FireCanExecuteChanged();
            RaisePropertyChanged(() => CanReset);
            RaisePropertyChanged(() => AnyIndicatorIsSpeech);
            RaisePropertyChanged(() => AnyIndicatorIsTone);
        }

        /// <summary>
        /// Unhooks every model indicator on every supported side while a best fit runs;
        /// BestFitComplete hooks them again and does one full refresh.
        /// </summary>
        private void bestFitter_BestFitStarting(object? sender, BestFitter.BestFitStartingEventArgs e)
        {
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                {
                    IIndicator? indicator = GetIndicator(indicatorAttribute.IndicatorID, side);
                    if (indicator != null)
                    {
                        UnsubscribeFromIndicatorEvents(indicator);
                    }
                }
            }
        }

        /// <summary>
        /// Resubscribes from a fresh lookup of the indicators and then performs the single refresh
        /// that replaces the suppressed per-change refreshes.
        /// </summary>
        private void bestFitter_BestFitComplete(object? sender, BestFitter.BestFitCompleteEventArgs e)
        {
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                IList<IIndicator> indicators = GetIndicators(side).AsList();
                if (indicators.Any())
                {
                    SubscribeToIndicatorEvents(indicators);
                }
            }
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Tinnitus and balance enable changes can change the scheme warning, so only the scheme
        /// bindings are re-raised.
        /// </summary>
        private void Enable_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshSchemeControls();
        }

        /// <summary>
        /// A scheme style change reorders and re-forms the indicator set, so the whole group is
        /// rebuilt.
        /// </summary>
        private void CompositeIndicatorViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RecreateIndicatorsAfterSchemeChange();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Keyed by each group's primary IndicatorID and replaced wholesale by
        /// RefreshDemoPlayCommands; children hold the contained DelegateCommand instances.
        /// </summary>
        private IDictionary<IndicatorID, CommandWithName> _pushToTestCommand;
        private IDictionary<IndicatorID, CommandWithName> _playThroughSpeakersCommand;

        private readonly CompositeIndicatorModel _model;
        private readonly IGenerateToneSequenceProvider _generateToneSequences;

        /// <summary>
        /// Per-side stimulus and alert proxies exist only between SetActive and SetInactive;
        /// GetStimulusAdjustment returns null outside that window.
        /// </summary>
        private readonly Dictionary<Side, IndicatorStimulusAdjustmentProxy> _stimulusAdjustments = new Dictionary<Side, IndicatorStimulusAdjustmentProxy>();
        private readonly Dictionary<Side, IndicatorStimulusAdjustmentProxy> _alertAdjustments = new Dictionary<Side, IndicatorStimulusAdjustmentProxy>();
        /// <summary>
        /// One level proxy per memory. GetLevelAdjustment disposes and replaces it on every call,
        /// and SetInactive disposes the rest.
        /// </summary>
        private readonly Dictionary<IMemory, MultiToneLevelAdjustmentProxy> _multiToneLevelAdjustmentProxies = new Dictionary<IMemory, MultiToneLevelAdjustmentProxy>();

        /// <summary>
        /// For each group the first attribute is the primary; both closures capture the loop-local
        /// primary, so each command targets its own group. Duplicate primary IDs across groups
        /// would make Add throw. The dictionaries are fully built before being assigned.
        /// </summary>
        private void RefreshDemoPlayCommands()
        {
            // Generate Push to test commands from the Master Model
            var newPushTestCommands = new Dictionary<IndicatorID, CommandWithName>();
            foreach (var indicatorGroup in _model.IndicatorGroups)
            {
                IndicatorAttributes primary = indicatorGroup.First();
                DelegateCommand command = new DelegateCommand(delegate (object parameter) { ExecutePushToTest(primary.IndicatorID); }, delegate (object parameter) { return CanExecutePushToTest(primary.IndicatorID); });
                CommandWithName commandWithName = new CommandWithName(primary.Label, primary.IndicatorID.ToString(), command);
                newPushTestCommands.Add(primary.IndicatorID, commandWithName);
            }
            _pushToTestCommand = newPushTestCommands;

            var newPlayTestCommands = new Dictionary<IndicatorID, CommandWithName>();
            foreach (var indicatorGroup in _model.IndicatorGroups)
            {
                IndicatorAttributes primary = indicatorGroup.First();
                DelegateCommand command = new DelegateCommand(delegate (object parameter) { ExecutePlayThroughSpeakers(primary.IndicatorID); }, delegate (object parameter) { return CanExecutePlayThroughSpeakers(primary.IndicatorID); });
                CommandWithName commandWithName = new CommandWithName(primary.Label, primary.IndicatorID.ToString(), command);
                newPlayTestCommands.Add(primary.IndicatorID, commandWithName);
            }
            _playThroughSpeakersCommand = newPlayTestCommands;
        }

        /// <summary>
        /// Detaches from the old children before building new ones, so the discarded children no
        /// longer drive AnyIndicatorIs notifications.
        /// </summary>
        private void RefreshIndividualIndicators()
        {
            // The CompositeIndividualIndicatorViewModel instances need to be recreated after the indicatorModel has been changed when changing schemes
            IEnumerable<CompositeIndividualIndicatorViewModel>? oldIndicators = IndividualIndicators;
            if (oldIndicators != null)
            {
                oldIndicators.ForEach(indicator => indicator.PropertyChanged -= IndicatorPropertyChanged);
            }

            List<CompositeIndividualIndicatorViewModel> individualIndicators = new List<CompositeIndividualIndicatorViewModel>();
            foreach (var indicatorGroup in _model.IndicatorGroups)
            {
                IndicatorAttributes primary = indicatorGroup.First();
                // The indexers throw KeyNotFoundException if the demo command dictionaries were
                // not rebuilt from the same model groups.
                DelegateCommand pushToTestCommand = _pushToTestCommand[primary.IndicatorID].Command;
                DelegateCommand playThroughSpeakersCommand = _playThroughSpeakersCommand[primary.IndicatorID].Command;
                CompositeIndividualIndicatorViewModel compositeIndividualIndicatorViewModel = new CompositeIndividualIndicatorViewModel(_FittingViewModelContext, indicatorGroup, pushToTestCommand, playThroughSpeakersCommand, _generateToneSequences);
                compositeIndividualIndicatorViewModel.PropertyChanged += IndicatorPropertyChanged;
                individualIndicators.Add(compositeIndividualIndicatorViewModel);
            }

            // Sort reorders only volume groups according to the current scheme; the setter raises
            // IndividualIndicators' change.
            IndividualIndicators = Sort(individualIndicators);
        }

        /// <summary>
        /// The "as" cast means a non-IPositionAdjustment enable adjustment throws
        /// NullReferenceException here. Alerts are optional, while Enable and Frequency are
        /// dereferenced unconditionally.
        /// </summary>
        private void SubscribeToIndicatorEvents(IList<IIndicator> indicators)
        {
            indicators.ForEach(indicator => (indicator.Enable as IPositionAdjustment).PositionChangeAttempted += IndicatorEnable_PositionChangeAttempted);
            indicators.ForEach(indicator => indicator.Enable.EnabledChanged += IndicatorEnable_EnabledChanged);
            indicators.Where(indicator => indicator.Alert != null).ForEach(indicator => indicator.Alert.EnabledChanged += IndicatorAlertEnable_EnabledChanged);
            indicators.ForEach(indicator => indicator.Frequency.TaperChanged += IndicatorFrequency_TaperChanged);
            indicators.ForEach(indicator => indicator.IndicatorAvailableChanged += Indicator_IndicatorAvailableChanged);
            indicators.ForEach(indicator => indicator.IsVoiceChanged += Indicator_IsVoiceChanged);
            indicators.ForEach(indicator => indicator.WaveFileStringChanged += Indicator_WaveFileStringChanged);
            indicators.ForEach(indicator => indicator.LevelPerformanceStringChanged += indicator_LevelPerformanceStringChanged);
        }

        /// <summary>
        /// Exact mirror of SubscribeToIndicatorEvents for one indicator; removing a handler that is
        /// not attached has no effect on .NET events.
        /// </summary>
        private void UnsubscribeFromIndicatorEvents(IIndicator indicator)
        {
            IPositionAdjustment positionAdjustment = indicator.Enable as IPositionAdjustment;
            positionAdjustment.PositionChangeAttempted -= IndicatorEnable_PositionChangeAttempted;
            indicator.Enable.EnabledChanged -= IndicatorEnable_EnabledChanged;

            if (indicator.Alert != null)
            {
                indicator.Alert.EnabledChanged -= IndicatorAlertEnable_EnabledChanged;
            }
            indicator.Frequency.TaperChanged -= IndicatorFrequency_TaperChanged;
            indicator.IndicatorAvailableChanged -= Indicator_IndicatorAvailableChanged;
            indicator.IsVoiceChanged -= Indicator_IsVoiceChanged;
            indicator.WaveFileStringChanged -= Indicator_WaveFileStringChanged;
            indicator.LevelPerformanceStringChanged -= indicator_LevelPerformanceStringChanged;
        }

        /// <summary>
        /// Rebuilds in dependency order: enable contexts, stimulus, level and scheme contexts, then
        /// side info, performance strings, phrase and icons, and finally command states.
        /// RefreshSideInfo must precede RefreshIndicatorTypeChanges and the step-command queries
        /// because both read AvailableSide, SelectedSide and EnableAdjustmentEnabledSide.
        /// </summary>
        private void RefreshAdjustmentViewModels(bool refreshEnableAdj)
        {
            if (refreshEnableAdj)
            {
                BooleanAdjustmentViewModelFactory booleanFactory = new BooleanAdjustmentViewModelFactory()
                {
                    Name = Label,
                    GetToolTip = GetAdjustmentToolTip
                };
                EnabledAdjustmentContext = RefreshAdjustmentViewModel(EnabledAdjustmentContext, booleanFactory, GetEnabledAdjustment, true);
                OnPropertyChanged("EnabledAdjustmentContext");

                NullableBooleanAdjustmentViewModelFactory nullableEnabledAdjustmentFactory = new NullableBooleanAdjustmentViewModelFactory();
                EnabledAdjustmentWithIndeterminateState = RefreshAdjustmentViewModel(EnabledAdjustmentWithIndeterminateState, nullableEnabledAdjustmentFactory, GetEnabledAdjustmentWithIndeterminateState, true);
            }

            // Builds one left/right pair per model attribute, leaving a side null when it is
            // outside CurrentSide or the indicator is missing there.
            List<GenericPair<IIndicator>> indicators = new List<GenericPair<IIndicator>>();
            foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
            {
                GenericPair<IIndicator> indicatorPair = new GenericPair<IIndicator>(null, null);
                foreach (Side singleSide in CurrentSide.GetSingleSideIterator())
                {
                    indicatorPair.SetValue(singleSide, GetIndicator(indicatorAttribute.IndicatorID, singleSide));
                }
                indicators.Add(indicatorPair);
            }

            // First throws when the model has no attributes; only the first pair selects the
            // stimulus factory.
            OptionAdjustmentViewModelFactory stimulusOptionAdjustmentViewModelFactory = GetStimulusOptionAdjustmentViewModelFactory(indicators.First());
            StimulusAdjustmentContext = RefreshAdjustmentViewModel(StimulusAdjustmentContext, stimulusOptionAdjustmentViewModelFactory, GetStimulusAdjustment);
            RefreshPresentationLevelAdjustmentContext();

            RefreshSchemeAdjustmentViewModel();

            OnPropertyChanged("PresentationToneLevelAdjustmentContext");
            OnPropertyChanged("PresentationSpeechLevelAdjustmentContext");
            OnPropertyChanged("StimulusAdjustmentContext");

            RefreshSideInfo();

            // Each generic side gets its indicators only while active and inside CurrentSide;
            // otherwise null clears that side of the performance string context.
            foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
            {
                SpeechPerformanceStringContext.SetAdjustment(side, IsActive && CurrentSide.IsSideIncluded(side) ? GetSpeechIndicator(side) : null);
                TonePerformanceStringContext.SetAdjustment(side, IsActive && CurrentSide.IsSideIncluded(side) ? GetToneIndicator(side) : null);
            }

            RaisePropertyChanged<IndividualIndicatorPerformanceStringContext>(() => SpeechPerformanceStringContext);
            RaisePropertyChanged<IndividualIndicatorPerformanceStringContext>(() => TonePerformanceStringContext);

            RaisePropertyChanged(() => AnyIndicatorIsSpeech);
            RaisePropertyChanged(() => AnyIndicatorIsTone);

            RefreshSpokenPhrase();

            RefreshIndicatorTypeChanges();

            // Each push-to-test and play-through-speakers CanExecute calls RefreshSideInfo again
            // while being re-queried.
            _pushToTestCommand.ForEach(delegate (KeyValuePair<IndicatorID, CommandWithName> kvp)
            {
                (kvp.Value.Command).FireCanExecuteChanged();
            });

            ResetCommand.FireCanExecuteChanged();
            ResetToneCommand.FireCanExecuteChanged();
            ResetSpeechCommand.FireCanExecuteChanged();
            RaisePropertyChanged(() => CanReset);

            (IncrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();

            (DecrementToneCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();

            (IncrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();

            (DecrementSpeechCommand.BasicCommand as DelegateCommand).FireCanExecuteChanged();

            _playThroughSpeakersCommand.ForEach(delegate (KeyValuePair<IndicatorID, CommandWithName> kvp)
            {
                (kvp.Value.Command).FireCanExecuteChanged();
            });

            RaisePropertyChanged(() => StimulusSide);
        }

        /// <summary>
        /// Unhooks the old active adjustments' inner commands before rebuilding, then hooks the new
        /// ones, so no stale proxy keeps raising into BasicCommand_CanExecuteChanged. The outer
        /// commands' tooltips are copied from the new inner commands.
        /// </summary>
        private void RefreshPresentationLevelAdjustmentContext()
        {
            if (PresentationToneLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
            }

            // GetToneLevelUpDownAdjustment is called per memory and replaces that memory's cached
            // proxy, so each rebuild disposes the previous level proxies.
            PresentationToneLevelAdjustmentContext = RefreshAdjustmentViewModel(PresentationToneLevelAdjustmentContext, GetToneLevelUpDownAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorPresentationLevelSettings));
            if (PresentationToneLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;
                PresentationToneLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;

                if (IncrementToneCommand != null)
                {
                    IncrementToneCommand.ToolTip = PresentationToneLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.ToolTip;
                }
                if (DecrementToneCommand != null)
                {
                    DecrementToneCommand.ToolTip = PresentationToneLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.ToolTip;
                }
            }

            if (PresentationSpeechLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged -= BasicCommand_CanExecuteChanged;
            }

            PresentationSpeechLevelAdjustmentContext = RefreshAdjustmentViewModel(PresentationSpeechLevelAdjustmentContext, GetSpeechLevelUpDownAdjustment, UITranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorPresentationVoicesLevel));
            if (PresentationSpeechLevelAdjustmentContext?.ActiveAdjustment != null)
            {
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;
                PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.BasicCommand.CanExecuteChanged += BasicCommand_CanExecuteChanged;

                if (IncrementSpeechCommand != null)
                {
                    IncrementSpeechCommand.ToolTip = PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.IncrementCommand.ToolTip;
                }
                if (DecrementSpeechCommand != null)
                {
                    DecrementSpeechCommand.ToolTip = PresentationSpeechLevelAdjustmentContext.ActiveAdjustment.DecrementCommand.ToolTip;
                }
            }
        }

        /// <summary>
        /// Accumulates three side unions over all model attributes on CurrentSide: available,
        /// enabled for manual change, and selected. It then publishes them with AvailableSide
        /// first, because the SelectedSide setter reads AvailableSide.
        /// </summary>
        private void RefreshSideInfo()
        {
            var availableSides = new SideHelper();
            var selectedSides = new SideHelper();
            var enabledSides = new SideHelper();

            foreach (var side in CurrentSide.GetSingleSideIterator())
            {
                foreach (IndicatorAttributes indicatorAttribute in _model.IndicatorAttributes)
                {
                    var indicator = GetIndicator(indicatorAttribute.IndicatorID, side);

                    // For a telephone attribute, when neither instrument has a memory in a
                    // telephone environment, break leaves the attribute loop for this side. Any
                    // attributes after it on this side are then not counted.
                    if (indicatorAttribute.SupportsTelephone)
                    {
                        // Telephone indicators only count when a memory uses a telephone environment
                        if (!Instruments.Either((fi, fiSide) => fi.Instrument != null && fi.Instrument.Memories.Any(mem => mem.MemoryEnvironment.IsEnvironmentWithTelephoneIndicator())))
                        {
                            break;
                        }
                    }
                    else if (indicatorAttribute.IndicatorID.IsMemoryIndicator())
                    {
                        // A memory indicator whose memory is in a telephone environment is skipped
                        // with continue. For example, memory 2 in a telephone environment does not
                        // count toward any side union.
                        IMemory? memory = Instruments.GetValue(side).Instrument.GetMemory(indicatorAttribute.MemoryIndex);
                        if (memory != null && memory.MemoryEnvironment.IsEnvironmentWithTelephoneIndicator())
                        {
                            continue;
                        }
                    }

                    // An available indicator always counts toward AvailableSide; enabled counts
                    // toward SelectedSide, and allowing manual changes counts toward
                    // EnableAdjustmentEnabledSide.
                    if (indicator != null && indicator.IsIndicatorAvailable)
                    {
                        //Sides can only be temporarily disabled, if that's the reason for the indicator being disabled then skipit
                        if (!indicator.PreventManualChanges)
                        {
                            enabledSides.Add(side);
                        }

                        if (indicator.IsEnabled())
                        {
                            selectedSides.Add(side);
                        }

                        availableSides.Add(side);
                    }
                }
            }

            AvailableSide = availableSides.Side;
            EnableAdjustmentEnabledSide = enabledSides.Side;
            SelectedSide = selectedSides.Side;
        }

        /// <summary>
        /// The factory receives ShouldApplySchemeChangesBinaurally as a delegate, so the binaural
        /// decision is made when the factory calls it, not here.
        /// </summary>
        private void RefreshSchemeAdjustmentViewModel()
        {
            SchemeAdjustment = RefreshAdjustmentViewModel(SchemeAdjustment,
                new Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFactories.IndicatorSchemeOptionAdjustmentViewModelFactory(ShouldApplySchemeChangesBinaurally),
                side => GetInstrument(side).Instrument.Adjustments["VolumeControlIndicatorStyle"]);
        }

        /// <summary>
        /// Scheme changes go to both sides in binaural view or with a wireless link.
        /// </summary>
        private bool ShouldApplySchemeChangesBinaurally()
        {
            return CurrentSide == Side.Binaural || IsWireless;
        }

        /// <summary>
        /// Adds each supported side's instrument to the model; called on activation and again on
        /// every memory environment change.
        /// </summary>
        private void AddSupportedEnabledAdjustmentsToModel()
        {
            foreach (Side side in SupportedSide.GetSingleSideIterator())
            {
                _model.AddEnabledAdjustment(GetInstrument(side).Instrument);
            }
        }

        /// <summary>
        /// The choice of factory follows the first CurrentSide instrument. If it supports
        /// informative indicators, the Gen3 factory is used and also told whether either instrument
        /// has that feature.
        /// </summary>
        private OptionAdjustmentViewModelFactory GetStimulusOptionAdjustmentViewModelFactory(GenericPair<IIndicator> indicators)
        {
            bool hasThirdPartyTranslator = _LeftFI?.Source == FittingInstrumentSource.ThirdParty ||
                _RightFI?.Source == FittingInstrumentSource.ThirdParty;

            bool gen3Device = GetAudiologyInstruments(CurrentSide).FirstOrDefault()?.Definition.SupportsAudiologyFeature(AudiologyFeature.InformativeIndicators) ?? false;
            if (gen3Device)
            {
                return new Gen3StimulusOptionAdjustmentViewModelFactory(indicators, Instruments.Either((fi, side) => fi?.Instrument?.Has(AudiologyFeature.InformativeIndicators) == true));
            }
            return new StimulusOptionAdjustmentViewModelFactory(indicators);
        }

        private void RefreshSpokenPhrase()
        {
            SpokenPhrase = GetPresentationString();
        }

        /// <summary>
        /// Only volume groups are reordered, using the left instrument when CurrentSide includes
        /// Left and the right one otherwise. No scheme adjustment means the original order is kept.
        /// </summary>
        private IEnumerable<CompositeIndividualIndicatorViewModel> Sort(List<CompositeIndividualIndicatorViewModel> individualIndicators)
        {
            if (!_model.IndicatorID.IsVolumeIndicator())
            {
                return individualIndicators;
            }

            FittingInstrument? fittingInstrument =
                CurrentSide.IsSideIncluded(Side.Left)
                ? _LeftFI
                : _RightFI;

            IAdjustment? schemeAdj = fittingInstrument.GetAdjustment(
                       "VolumeControlIndicatorStyle");
            if (schemeAdj == null)
            {
                return individualIndicators;
            }

            // Scheme position 1 ranks Front before Back. OrderBy is stable, so unranked IDs, which
            // score 0, keep their order alongside SoftVolume.
            return individualIndicators.OrderBy(
                x => GetVCIndicatorRank(x.ID, schemeAdj.Position == 1));
        }

        /// <summary>
        /// Ranks: SoftVolume 0; with isScheme2, Front 1 and Back 2, otherwise Back 1 and Front 2;
        /// UpDown and PeakOverride 3; Parent 4; anything else 0.
        /// </summary>
        private int GetVCIndicatorRank(IndicatorID indicatorID, bool isScheme2)
        {
            switch (indicatorID)
            {
                case IndicatorID.VolumeControlSoftVolume:
                    return 0;
                case IndicatorID.VolumeControlFront:
                    return isScheme2 ? 1 : 2;
                case IndicatorID.VolumeControlBack:
                    return isScheme2 ? 2 : 1;
                case IndicatorID.VolumeControlUpDown:
                case IndicatorID.VolumeControlPeakOverride:
                    return 3;
                case IndicatorID.VolumeControlParent:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Repeats SetActive's rebuild sequence under a wait cursor, activates the new children and
        /// refreshes everything. The finally restores the cursor even if a step throws.
        /// </summary>
        private void RecreateIndicatorsAfterSchemeChange()
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                _model.RefreshDictionaries();
                RefreshDemoPlayCommands();
                RefreshIndividualIndicators();

                foreach (CompositeIndividualIndicatorViewModel viewModel in IndividualIndicators)
                {
                    viewModel.IsActive = true;
                }
                RefreshAdjustmentViewModels();
                RefreshSchemeControls();

                RaisePropertyChanged(() => IndividualIndicators);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        /// <summary>
        /// Re-raises the scheme-related properties that are computed on read and re-queries the
        /// information command.
        /// </summary>
        private void RefreshSchemeControls()
        {
            RaisePropertyChanged("ShowIndicatorSchemeWarning");
            RaisePropertyChanged("IndicatorSchemeWarning");
            RaisePropertyChanged("SchemesAreDifferent");
            InformationCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Chooses icon brushes per available side from the primary indicator, then a combined
        /// brush: chimes when both sides are voice and chimes, speech when both are voice, tone
        /// when neither is voice, otherwise null. For example, left voice and right tone give null.
        /// </summary>
        private void RefreshIndicatorTypeChanges()
        {
            SideHelper speechSides = new SideHelper();
            SideHelper chimeSides = new SideHelper();

            // Sides outside AvailableSide keep their previous per-side brush, unless AvailableSide
            // is None, which clears both.
            foreach (Side side in AvailableSide.GetSingleSideIterator())
            {
                IIndicator? indicator = GetIndicator(side);
                // GetIndicator(side) can return null when the group's first member is missing on this side.
                if (indicator == null)
                {
                    continue;
                }
                if (indicator.IsVoice)
                {
                    speechSides.Add(side);
                }
                if (indicator.IsChimes)
                {
                    chimeSides.Add(side);
                }

                SetIndicatorTypeBrushName(side, indicator.IsChimes, indicator.IsVoice);
            }

            string? binauralBrush = null;
            if (AvailableSide == Side.Binaural)
            {
                if (speechSides.Side == Side.Binaural && chimeSides.Side == Side.Binaural)
                {
                    binauralBrush = "indicatorChimesBinauralIcon";
                }
                else if (speechSides.Side == Side.Binaural)
                {
                    binauralBrush = "indicatorSpeechBinauralIcon";
                }
                else if (speechSides.IsNone)
                {
                    binauralBrush = "indicatorToneBinauralIcon";
                }
            }
            else if (AvailableSide == Side.None)
            {
                binauralBrush = null;
                foreach (var side in SideHelper.GenericBinauralSingleSideIterator)
                    SetIndicatorTypeBrushName(side, null);
            }

            BinauralIndicatorTypeBrushName = binauralBrush;

            IsVoice = !speechSides.IsNone;

            List<IAdjustment> alerts = new List<IAdjustment>();

            // Collects alert adjustments from all supported sides; informative memory indicators
            // contribute only when their memory type equals GetMemoryIndicatorType's result.
            foreach (Side currentSide in SupportedSide.GetSingleSideIterator())
            {
                foreach (IIndicator indicator in GetIndicators(currentSide))
                {
                    if (indicator.Alert != null)
                    {
                        InformativeMemoryIndicatorBase informativeMemoryIndicator = indicator as InformativeMemoryIndicatorBase;
                        if (informativeMemoryIndicator == null || informativeMemoryIndicator.MemoryIndicatorType == GetMemoryIndicatorType())
                        {
                            alerts.Add(indicator.Alert);
                        }
                    }
                }
            }
            AlertAdjustmentContext = new SpeechAlertToneAdjustmentViewModel(ViewModelContext.BinauralTransactionManager, alerts, this);
            RaisePropertyChanged(() => AlertAdjustmentContext);
        }

        /// <summary>
        /// Non-voice always gets the tone icon; voice gets chimes when IsChimes, else speech.
        /// IsChimes is ignored for non-voice indicators.
        /// </summary>
        private void SetIndicatorTypeBrushName(Side side, bool isChimes, bool isVoice)
        {
            if (side == Side.Right)
            {
                SetIndicatorTypeBrushName(side, (!isVoice) ? "indicatorToneRightSideIcon" : (isChimes) ? "indicatorChimesRightSideIcon" : "indicatorSpeechRightSideIcon");
            }
            else
            {
                SetIndicatorTypeBrushName(side, (!isVoice) ? "indicatorToneLeftSideIcon" : (isChimes) ? "indicatorChimesLeftSideIcon" : "indicatorSpeechLeftSideIcon");
            }
        }

        /// <summary>
        /// Any side other than Right, including None, writes the left brush.
        /// </summary>
        private void SetIndicatorTypeBrushName(Side side, string brushName)
        {
            if (side == Side.Right)
            {
                RightIndicatorTypeBrushName = brushName;
            }
            else
            {
                LeftIndicatorTypeBrushName = brushName;
            }
        }

        /// <summary>
        /// Lazily yields this side's voice indicators. Informative memory indicators pass only as
        /// NapaSpeech in a group without telephone attributes, or as TelephoneSpeech in a group
        /// with one. The instrument is not null-checked.
        /// </summary>
        private IEnumerable<IIndicator> GetSpeechIndicator(Side side)
        {
            var ai = GetInstrument(side).Instrument;

            var IndicatorAttributes = _model.IndicatorAttributes.Select(i => i.IndicatorID);

            foreach (var indicator in IndicatorAttributes)
            {
                if (ai.IndicatorMgr.Indicators.ContainsKey(indicator) && ai.IndicatorMgr.Indicators[indicator].IsVoice)
                {
                    if (ai.IndicatorMgr.Indicators[indicator] is InformativeMemoryIndicatorBase informativeMemoryIndicator)
                    {
                        bool telephoneIndicator = _model.IndicatorAttributes.Any(i => i.SupportsTelephone);

                        if ((informativeMemoryIndicator.MemoryIndicatorType == MemoryIndicatorType.NapaSpeech && !telephoneIndicator)
                            || (informativeMemoryIndicator.MemoryIndicatorType == MemoryIndicatorType.TelephoneSpeech && telephoneIndicator))
                        {
                            yield return informativeMemoryIndicator;
                        }
                    }
                    else
                    {
                        yield return ai.IndicatorMgr.Indicators[indicator];
                    }
                }
            }
        }

        /// <summary>
        /// Same filter as GetSpeechIndicator applied to non-voice indicators, so informative memory
        /// indicators still must match the NapaSpeech or TelephoneSpeech type.
        /// </summary>
        private IEnumerable<IIndicator> GetToneIndicator(Side side)
        {
            var ai = GetInstrument(side).Instrument;

            var IndicatorAttributes = _model.IndicatorAttributes.Select(i => i.IndicatorID);

            foreach (var indicator in IndicatorAttributes)
            {
                if (ai.IndicatorMgr.Indicators.ContainsKey(indicator) && !ai.IndicatorMgr.Indicators[indicator].IsVoice)
                {
                    if (ai.IndicatorMgr.Indicators[indicator] is InformativeMemoryIndicatorBase informativeMemoryIndicator)
                    {
                        bool telephoneIndicator = _model.IndicatorAttributes.Any(i => i.SupportsTelephone);

                        if ((informativeMemoryIndicator.MemoryIndicatorType == MemoryIndicatorType.NapaSpeech && !telephoneIndicator)
                            || (informativeMemoryIndicator.MemoryIndicatorType == MemoryIndicatorType.TelephoneSpeech && telephoneIndicator))
                        {
                            yield return informativeMemoryIndicator;
                        }
                    }
                    else
                    {
                        yield return ai.IndicatorMgr.Indicators[indicator];
                    }
                }
            }
        }

        /// <summary>
        /// The group's primary indicator is the model's first attribute; First throws when the
        /// model has no attributes.
        /// </summary>
        private IIndicator? GetIndicator(Side side)
        {
            IAudiologyInstrument? ai = GetInstrument(side).Instrument;
            IndicatorID indicator = _model.IndicatorAttributes.First().IndicatorID;
            if (ai != null && ai.IndicatorMgr.Indicators.ContainsKey(indicator))
            {
                return ai.IndicatorMgr.Indicators[indicator];
            }
            return null;
        }

        /// <summary>
        /// Deferred query that re-runs GetIndicator on every enumeration; callers needing a stable
        /// set use AsList, as SetActive does.
        /// </summary>
        private IEnumerable<IIndicator> GetIndicators(Side side)
        {
            return _model.IndicatorAttributes.Select(x => GetIndicator(x.IndicatorID, side)).Where(x => x != null);
        }

        /// <summary>
        /// Takes the phrase from the first CurrentSide side that has the primary indicator, in
        /// iterator order.
        /// </summary>
        private string GetPresentationString()
        {
            foreach (Side side in CurrentSide.GetSingleSideIterator())
            {
                IIndicator? indicator = GetIndicator(side);
                if (indicator != null)
                {
                    return indicator.WaveFileString;
                }
            }
            return string.Empty;
        }

        private IAdjustment? GetEnabledAdjustment(FittingInstrument fi)
        {
            return _model.GetEnabledAdjustment(fi.Side);
        }
        private IAdjustment? GetEnabledAdjustmentWithIndeterminateState(FittingInstrument fi)
        {
            return _model.GetEnabledAdjustmentWithIndeterminateState(fi.Side);
        }

        private string? GetAdjustmentToolTip(IAdjustment adjustment, Side side)
        {
            return adjustment.ToolTipTextWithSide;
        }

        /// <summary>
        /// Tone level covers Tone and Both presentation types, narrowed by the group's memory
        /// indicator type.
        /// </summary>
        private IUpDownAdjustment? GetToneLevelUpDownAdjustment(IMemory memory)
        {
            List<IndicatorPresentationType> presentationTypes = new List<IndicatorPresentationType>() { IndicatorPresentationType.Tone, IndicatorPresentationType.Both };
            return GetLevelAdjustment(memory, presentationTypes, GetMemoryIndicatorType());
        }

        private IUpDownAdjustment? GetSpeechLevelUpDownAdjustment(IMemory memory)
        {
            List<IndicatorPresentationType> presentationTypes = new List<IndicatorPresentationType>() { IndicatorPresentationType.Voice, IndicatorPresentationType.SpeechAndVoice };
            return GetLevelAdjustment(memory, presentationTypes, GetMemoryIndicatorType());
        }

        /// <summary>
        /// All unless some attribute is a NAPA voice indicator; then TelephoneSpeech when any
        /// attribute supports telephone, else NapaSpeech.
        /// </summary>
        private MemoryIndicatorType GetMemoryIndicatorType()
        {
            MemoryIndicatorType memoryIndicatorType = MemoryIndicatorType.All;
            if (_model.IndicatorAttributes.Any(a => a.IsNapaVoiceIndicator))
            {
                memoryIndicatorType = _model.IndicatorAttributes.Any(a => a.SupportsTelephone) ? MemoryIndicatorType.TelephoneSpeech : MemoryIndicatorType.NapaSpeech;
            }

            return memoryIndicatorType;
        }

        /// <summary>
        /// Disposes any earlier proxy for this memory, then gathers the enabled indicators on the
        /// memory's side whose presentation type is listed. The cast throws when a frequency
        /// adjustment is not an IPresentationAdjustment. A specific memory type also keeps only
        /// informative memory indicators of that type. An empty result returns null; otherwise a
        /// new proxy over their Level adjustments is cached for this memory.
        /// </summary>
        private IUpDownAdjustment? GetLevelAdjustment(IMemory memory, List<IndicatorPresentationType> presentationTypes, MemoryIndicatorType indicatorType)
        {
            if (_multiToneLevelAdjustmentProxies.ContainsKey(memory))
            {
                MultiToneLevelAdjustmentProxy? toneLevelAdjustmentProxy = _multiToneLevelAdjustmentProxies[memory];
                _multiToneLevelAdjustmentProxies.Remove(memory);
                toneLevelAdjustmentProxy.Dispose();
            }

            IEnumerable<IIndicator> levelEnabledIndicators = GetIndicators(memory.ParentInstrument.Side).Where(i => i.IsEnabled() && presentationTypes.Contains(((IPresentationAdjustment)i.Frequency).CurrentPresentationType));
            if (indicatorType != MemoryIndicatorType.All)
            {
                levelEnabledIndicators = levelEnabledIndicators.Where(i => i is InformativeMemoryIndicatorBase informativeMemoryIndicator && informativeMemoryIndicator.MemoryIndicatorType == indicatorType);
            }
            if (levelEnabledIndicators == null || levelEnabledIndicators.Count() == 0)
            {
                return null;
            }

            MultiToneLevelAdjustmentProxy newToneLevelAdjustmentProxy = new MultiToneLevelAdjustmentProxy(levelEnabledIndicators.Select(i => i.Level));
            _multiToneLevelAdjustmentProxies.Add(memory, newToneLevelAdjustmentProxy);
            return newToneLevelAdjustmentProxy;
        }

        /// <summary>
        /// Returns null before SetActive, after SetInactive, or for a side without indicators.
        /// </summary>
        private IAdjustment? GetStimulusAdjustment(Side side)
        {
            if (_stimulusAdjustments.ContainsKey(side))
            {
                return _stimulusAdjustments[side];
            }

            return null;
        }

        /// <summary>
        /// True if the indicator is enabled on any single side of the argument that is also in
        /// AvailableSide. A missing indicator on an available side counts as not enabled.
        /// </summary>
        private bool IsIndicatorEnabled(Side side, IndicatorID indicatorID)
        {
            bool enabled = false;

            // For example, with side Binaural and AvailableSide Left, only the left indicator is
            // checked.
            foreach (Side singleSide in side.GetSingleSideIterator())
            {
                if (AvailableSide.IsSideIncluded(singleSide))
                {
                    enabled |= GetIndicator(indicatorID, singleSide)?.IsEnabled() == true;
                }
            }

            return enabled;
        }

        /// <summary>
        /// Skips sides without a fitting instrument or audiology instrument instead of failing.
        /// </summary>
        private IEnumerable<IAudiologyInstrument> GetAudiologyInstruments(Side side)
        {
            return side.GetSingleSideIterator()
                .Select(x => GetInstrument(x))
                .Where(x => x != null && x.Instrument != null)
                .Select(x => x.Instrument);
        }

        /// <summary>
        /// Executes the play command to push to test the tone on the device.
        /// </summary>
        /// <param name="indicatorID">Indicator to push to test.</param>
        private void ExecutePushToTest(IndicatorID indicatorID)
        {
            // Each CurrentSide side whose associated indicators include one enabled there gets the
            // first such indicator's tone sequence set, and joins the side set passed to Begin.
            // The tracked sequence is from the last qualifying side, or Off when none qualify.
            SideHelper sideHelper = new SideHelper();
            ToneSequence toneSequence = ToneSequence.Off;

            foreach (var singleSide in CurrentSide.GetSingleSideIterator())
            {
                if (_model.AssociatedIndicatorsDictionary.ContainsKey(indicatorID) && _model.AssociatedIndicatorsDictionary[indicatorID].Any(indicator => IsIndicatorEnabled(singleSide, indicator)))
                {
                    var enabledAssociatedIndicator = _model.AssociatedIndicatorsDictionary[indicatorID].First(indicator => IsIndicatorEnabled(singleSide, indicator));
                    toneSequence = DetermineToneSequenceToPlay(singleSide, enabledAssociatedIndicator);
                    _generateToneSequences.SetToneSequence(singleSide, toneSequence);
                    sideHelper.Add(singleSide);
                }
            }

            // Begin runs even when no side qualified, with an empty side set.
            _generateToneSequences.ToneSequenceGenerator.Begin(sideHelper.Side);
            _pushToTestCommand[indicatorID].Command.FireCanExecuteChanged();
            TrackData.TrackIndicatorScreenAction("Indicator Tone Played", toneSequence.ToString());
        }

        /// <summary>
        /// Determines whether a specific tone can be played.
        /// </summary>
        /// <param name="indicatorId">Tone to check for.</param>
        /// <returns>True if playable.</returns>
        private bool CanExecutePushToTest(IndicatorID indicatorId)
        {
            // Calls RefreshSideInfo on every query, which can update side properties as a side
            // effect. Needs an associated indicator enabled on a side whose generator command is
            // available, and no generator command in progress.
            bool enabled = false;
            RefreshSideInfo();
            foreach (var singleSide in CurrentSide.GetSingleSideIterator())
            {
                if (_model.AssociatedIndicatorsDictionary.ContainsKey(indicatorId))
                {
                    foreach (var indicator in _model.AssociatedIndicatorsDictionary[indicatorId])
                    {
                        enabled |= IsIndicatorEnabled(singleSide, indicator) && _generateToneSequences.ToneSequenceGenerator.IsCommandAvailable(singleSide);
                    }
                }
            }

            return enabled && !_generateToneSequences.ToneSequenceGenerator.InProgress;
        }

        /// <summary>
        /// Executes the play command to play the prototype indicator tone.
        /// </summary>
        /// <param name="indicatorID">Indicator to push to test.</param>
        private void ExecutePlayThroughSpeakers(IndicatorID indicatorID)
        {
            // Plays each summary's sounds in sequence under a wait cursor. The pre-alert cue is
            // included only when either instrument has informative indicators, while the
            // post-alert cue only needs its own flag.
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            try
            {
                // Distinct uses IndicatorToneSummary's equality to drop repeats before playback.
                List<IndicatorToneSummary> indicatorFilesAndWait = GetIndicatorSummaries(indicatorID).Distinct().ToList();

                foreach (IndicatorToneSummary indicatorWithoutWait in indicatorFilesAndWait)
                {
                    List<string> audioFilesToPlay = new List<string>();

                    if (indicatorWithoutWait.PreAlertCueActive)
                    {
                        if (Instruments.Either((fi, side) => fi?.Instrument?.Has(AudiologyFeature.InformativeIndicators) == true))
                        { 
                            audioFilesToPlay.Add(indicatorWithoutWait.PreAlertCueFileKey);
                        }
                    }
                    audioFilesToPlay.Add(indicatorWithoutWait.IndicatorFileKey);
                    if (indicatorWithoutWait.PostAlertCueActive)
                    {
                        audioFilesToPlay.Add(indicatorWithoutWait.PostAlertCueFileKey);
                    }
                    SoundEnvironmentManagerBase.Instance.IndicatorsSoundEnvironment.PlaySoundsSequentially(audioFilesToPlay);

                    // Thread.Sleep blocks the calling thread for 2000 ms after each summary when
                    // there are several, including after the last; two summaries add four seconds.
                    if (indicatorFilesAndWait.Count() > 1)
                    {
                        Thread.Sleep(2000);
                    }

                    TrackData.TrackIndicatorScreenAction("Indicator Tone Demo Played", indicatorWithoutWait.IndicatorFileKey);
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        private bool CanExecutePlayThroughSpeakers(IndicatorID indicatorId)
        {
            // Enabled when any associated indicator is enabled on an available CurrentSide side
            // and IsSoundCardAvailable is true; RefreshSideInfo runs first on every query.
            bool enabled = false;
            RefreshSideInfo();
            if (_model.AssociatedIndicatorsDictionary.ContainsKey(indicatorId))
            {
                foreach (IndicatorID indicator in _model.AssociatedIndicatorsDictionary[indicatorId])
                {
                    enabled |= IsIndicatorEnabled(CurrentSide, indicator);
                }
            }
            return enabled && IsSoundCardAvailable;
        }
        #endregion

        #region IDisposable members

        public void Dispose()
        {
            // Only the two level contexts are released here; subscriptions and proxies are
            // released by SetInactive.
            PresentationToneLevelAdjustmentContext.AttemptDispose();
            PresentationSpeechLevelAdjustmentContext.AttemptDispose();
        }

        #endregion
    }
}
