/*
 * Drives a multi-step wizard that moves between session and live instruments on one or both sides,
 * exposing Next, Back and Cancel commands whose enablement follows the current step. The step
 * builder supplies the steps, the wizard data and the step-list view model. The steps sit in a
 * collection view whose current position is the current step, and every move shifts that view and
 * StepsViewModel together. A listener marks the instruments as completely read, which gates Next;
 * when all sides are identical it also runs the smart copy, triggers the early close action and
 * raises InstrumentsAreReady. Closing, by Cancel or by stepping past the last step, sends the
 * collected tracking record and raises CloseCommandExecuted.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows.Data;
    using Zenrovio.DataTracking;
    using Zenrovio.DataTracking.DataTrackingObjects;
    using global::Zenrovio.Hia.Audiology;
    using global::Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using global::Zenrovio.Inspire.Controls.General.WPF;
    using global::Zenrovio.Inspire.Framework.FittingLogicCore;
    using global::Zenrovio.Shared.Controls.WPF;
    using Hia.Audiology.Definition;
    using Framework.FittingLogicCore.FeatureCommandParameters;
    using Framework.GlobalResources;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SwapFitViewModel : BinauralFittingViewModel
    {
        #region private vars

        /// <summary>
        /// These are created lazily by their property getters. _NextCommand exists from the
        /// constructor on, because the NextCommand getter is read there, while _CancelCommand and
        /// _BackCommand appear only once their properties are first read.
        /// </summary>
        private DelegateCommand _CancelCommand;
        private DelegateCommand _NextCommand;
        private DelegateCommand _BackCommand;

        /// <summary>
        /// Backing value for NextText; null or empty means the translated default Next label is
        /// shown.
        /// </summary>
        private string _NextText;
        /// <summary>
        /// Step view models from the step builder, in wizard order; also the source of _viewSource.
        /// </summary>
        private readonly ObservableCollection<ISwapFitWizardViewModel> _wizardViewModels;
        /// <summary>
        /// Watches the current step's CanGoForward, CanGoBack and CanBeCanceled; a new observer
        /// replaces it each time the current step changes.
        /// </summary>
        private PropertyObserver<ISwapFitWizardViewModel> _PropertyObserver;
        private SwapFitWizardData _WizardData;

        /// <summary>
        /// Wraps the steps in a collection view so that its current position marks the current
        /// step.
        /// </summary>
        private readonly CollectionViewSource _viewSource = new CollectionViewSource();
        /// <summary>
        /// Tracking record filled in at construction and sent when the wizard closes; it stays null
        /// when there is no wizard data.
        /// </summary>
        private SwapFitData _dataTrackingSwapFitData;
        private ICommunicationsServiceProvider _CommunicationsServiceProvider;
        private ISwapFitWizardStepBuilder _StepBuilder;

        /// <summary>
        /// Given by SetEarlyCloseAction; together with _canCloseEarly it lets the early close
        /// happen whichever arrives first, this action or instrument readiness.
        /// </summary>
        private Action _EarlyCloseAction;
        /// <summary>
        /// Set when identical instruments became ready before any early close action was given, so
        /// SetEarlyCloseAction runs the action at once.
        /// </summary>
        private bool _canCloseEarly = false;

        #endregion

        [ImportingConstructor]
        public SwapFitViewModel(ISwapFitWizardStepBuilder stepBuilder, ProgressViewModel progressViewModel,
            ICommunicationsServiceProvider communicationsServiceProvider,
            IFittingViewModelContext context)
            : base(context)
        {
            this.ProgressViewModel = progressViewModel;
            _StepBuilder = stepBuilder;

            // Reading NextCommand here creates _NextCommand, so the builder's steps receive the
            // same command instance this class exposes, along with the progress callback.
            stepBuilder.BuildSteps(this.ProgressViewModel.UpdateProgress, NextCommand);
            _WizardData = stepBuilder.WizardData;
            // Must be set before the listener is created, since WaitForAllAidsCompletelyRead uses
            // it to choose between listening on both sides and only on the wizard's side.
            AreAllSidesIdentical = _WizardData.AreAllSidesIdentical();

            #region DT
            // Reads the session instruments from _WizardData and the live ones from _LeftFI and
            // _RightFI, so _WizardData has to be assigned first.
            InitializeDataTracking();
            #endregion

            this._CommunicationsServiceProvider = communicationsServiceProvider;
            WaitForAllAidsCompletelyRead(communicationsServiceProvider);

            InstrumentsViewModel = new SwapFitInstrumentsViewModel(_WizardData, context);

            _wizardViewModels = stepBuilder.WizardSteps;
            StepsViewModel = stepBuilder.StepsViewModel;

            // Must precede WireChangeHandlers, which observes the view's current item, and that
            // item is the first step once the source is set.
            _viewSource.Source = _wizardViewModels;

            WireChangeHandlers();
            // Nothing else in this class raises this property, so bindings see the value as
            // computed here.
            RaisePropertyChanged(() => CrosDeviceTypesAreMismatched);
        }

        public event EventHandler InstrumentsAreReady;

        public bool InstrumentsCompletelyRead { get; private set; }

        public bool AreAllSidesIdentical { get; private set; }

        /// <summary>
        /// For each side whose devices are flagged identical, passes that side's session instrument
        /// and live instrument to the concrete step builder's copy helper; a side that is not
        /// flagged is left untouched.
        /// </summary>
        private void PerformSmartCopyOnAnySideWithIdenticalLiveAndSessionAids()
        {
            if (_WizardData.AreLeftDevicesIdentical)
            {
                (_StepBuilder as SwapFitWizardStepBuilder)._CopyHelper.DoSmartCopyFitting(_WizardData.LeftSessionInstrument, _LeftFI.Instrument, Side.Left);
            }

            if (_WizardData.AreRightDevicesIdentical)
            {
                (_StepBuilder as SwapFitWizardStepBuilder)._CopyHelper.DoSmartCopyFitting(_WizardData.RightSessionInstrument, _RightFI.Instrument, Side.Right);
            }
        }

        /// <summary>
        /// Stores the action for the listener to call. If the instruments were already ready, the
        /// action runs immediately, so callers may set it before or after readiness.
        /// </summary>
        public void SetEarlyCloseAction(Action earlyCloseAction)
        {
            _EarlyCloseAction = earlyCloseAction;
            if (_canCloseEarly)
            {
                _EarlyCloseAction();
            }
        }

        private void OnInstrumentsAreReady()
        {
            if (InstrumentsAreReady != null)
            {
                InstrumentsAreReady(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds one source and destination record for each side that is included in the swap and
        /// has a session instrument: the source comes from the session instrument and the
        /// destination from that side's live instrument. A side that is excluded or has no session
        /// instrument leaves its fields unset, and with no wizard data the record itself is never
        /// created.
        /// </summary>
        private void InitializeDataTracking()
        {
            if (_WizardData != null)
            {
                _dataTrackingSwapFitData = new SwapFitData();
                _dataTrackingSwapFitData.Side = (int)_WizardData.SwapFitSide;

                if (_WizardData.SwapFitSide.IsSideIncluded(Side.Left))
                {
                    if (_WizardData.LeftSessionInstrument != null)
                    {
                        SwapFitData.SwapFitDataInstrument dataTrackingSource = new SwapFitData.SwapFitDataInstrument();
                        dataTrackingSource.ProductFamily = _WizardData.LeftSessionInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToString();
                        dataTrackingSource.Matrix = _WizardData.LeftSessionInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
                        dataTrackingSource.Style = _WizardData.LeftSessionInstrument.Definition.AudiologyInstrumentConfig.StyleID;
                        dataTrackingSource.DesignGroup = _WizardData.LeftSessionInstrument.Definition.AudiologyInstrumentConfig.DesignGroupID;
                        dataTrackingSource.CircuitFeaturePackage = _WizardData.LeftSessionInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
                        dataTrackingSource.FirmwareConfigVersion = _WizardData.LeftSessionInstrument.FirmwareConfig.ToString();

                        SwapFitData.SwapFitDataInstrument liveLeftInstrument = new SwapFitData.SwapFitDataInstrument();
                        liveLeftInstrument.ProductFamily = _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToString();
                        liveLeftInstrument.Matrix = _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
                        liveLeftInstrument.Style = _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.StyleID;
                        liveLeftInstrument.DesignGroup = _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.DesignGroupID;
                        liveLeftInstrument.CircuitFeaturePackage = _LeftFI.Instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
                        liveLeftInstrument.FirmwareConfigVersion = _LeftFI.Instrument.FirmwareConfig.ToString();

                        _dataTrackingSwapFitData.LeftSource = dataTrackingSource;
                        _dataTrackingSwapFitData.LeftDest = liveLeftInstrument;
                    }
                }

                if (_WizardData.SwapFitSide.IsSideIncluded(Side.Right))
                {
                    if (_WizardData.RightSessionInstrument != null)
                    {
                        SwapFitData.SwapFitDataInstrument dataTrackingSource = new SwapFitData.SwapFitDataInstrument();
                        dataTrackingSource.ProductFamily = _WizardData.RightSessionInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToString();
                        dataTrackingSource.Matrix = _WizardData.RightSessionInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
                        dataTrackingSource.Style = _WizardData.RightSessionInstrument.Definition.AudiologyInstrumentConfig.StyleID;
                        dataTrackingSource.DesignGroup = _WizardData.RightSessionInstrument.Definition.AudiologyInstrumentConfig.DesignGroupID;
                        dataTrackingSource.CircuitFeaturePackage = _WizardData.RightSessionInstrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
                        dataTrackingSource.FirmwareConfigVersion = _WizardData.RightSessionInstrument.FirmwareConfig.ToString();

                        SwapFitData.SwapFitDataInstrument liveRightInstrument = new SwapFitData.SwapFitDataInstrument();
                        liveRightInstrument.ProductFamily = _RightFI.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToString();
                        liveRightInstrument.Matrix = _RightFI.Instrument.Definition.AudiologyInstrumentConfig.Matrix.ToString();
                        liveRightInstrument.Style = _RightFI.Instrument.Definition.AudiologyInstrumentConfig.StyleID;
                        liveRightInstrument.DesignGroup = _RightFI.Instrument.Definition.AudiologyInstrumentConfig.DesignGroupID;
                        liveRightInstrument.CircuitFeaturePackage = _RightFI.Instrument.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID;
                        liveRightInstrument.FirmwareConfigVersion = _RightFI.Instrument.FirmwareConfig.ToString();

                        _dataTrackingSwapFitData.RightSource = dataTrackingSource;
                        _dataTrackingSwapFitData.RightDest = liveRightInstrument;
                    }
                }
             
            }
        }

        /// <summary>
        /// Listens on both sides when all sides are identical, otherwise only on the wizard's own
        /// side.
        /// </summary>
        private void WaitForAllAidsCompletelyRead(ICommunicationsServiceProvider communicationsServiceProvider)
        {
            new InstrumentIsReadyListener(AreAllSidesIdentical ? Side.Both : _WizardData.SwapFitSide, communicationsServiceProvider, delegate(Side side)
            {
                // In the identical case the smart copy runs and readiness is recorded. The early
                // close action then runs now, or is deferred through _canCloseEarly until
                // SetEarlyCloseAction supplies it.
                if (AreAllSidesIdentical)
                {
                    PerformSmartCopyOnAnySideWithIdenticalLiveAndSessionAids();
                    InstrumentsCompletelyRead = true;
                    if (_EarlyCloseAction != null)
                        _EarlyCloseAction();
                    else
                        _canCloseEarly = true;
                    // Raised after the early close handling, so subscribers already see
                    // InstrumentsCompletelyRead as true.
                    OnInstrumentsAreReady();
                   
                }
                else 
                {
                    InstrumentsCompletelyRead = true;
                    // Next is the only command that depends on InstrumentsCompletelyRead, so only
                    // its can-execute state is refreshed.
                    NextCommand.FireCanExecuteChanged();
                }
            });
        }

        /// <summary>
        /// Returns true in four cases. The first two are an included side whose live instrument is
        /// a Cros device while the opposite session instrument is missing or also Cros, checked for
        /// left and then right. The last two are a single-side swap whose own session instrument is
        /// Cros. Example: SwapFitSide is Left, the live left is not Cros and the session left is
        /// Cros; the third check matches, so the result is true whatever the second check gives.
        /// </summary>
        public bool CrosDeviceTypesAreMismatched
        {
            get
            {
                if (_WizardData.SwapFitSide.IsSideIncluded(Side.Left))
                {
                    if (_LeftFI.Instrument != null && _LeftFI.Instrument.CrosBiCrosDeviceType ==
                         CrosBiCrosDeviceType.Cros)
                    {
                        if (_WizardData.RightSessionInstrument == null ||
                             _WizardData.RightSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                        {
                            return true;
                        }
                    }
                }

                if (_WizardData.SwapFitSide.IsSideIncluded(Side.Right))
                {
                    if (_RightFI.Instrument != null && _RightFI.Instrument.CrosBiCrosDeviceType ==
                         CrosBiCrosDeviceType.Cros)
                    {
                        if (_WizardData.LeftSessionInstrument == null ||
                             _WizardData.LeftSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                        {
                            return true;
                        }
                    }
                }

                if (_WizardData.SwapFitSide == Side.Left &&
                    _WizardData.LeftSessionInstrument != null &&
                    _WizardData.LeftSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                {
                    return true;
                }

                if (_WizardData.SwapFitSide == Side.Right &&
                    _WizardData.RightSessionInstrument != null &&
                    _WizardData.RightSessionInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                {
                    return true;
                }

                return false;
            }
        }
        
        public SwapFitInstrumentsViewModel InstrumentsViewModel { get; private set; }

        public ISwapFitStepsViewModel StepsViewModel { get; private set; }

        public ProgressViewModel ProgressViewModel { get; private set; }

        /// <summary>
        /// Like Title below, this falls back to a default, here false, when the view has no current
        /// item.
        /// </summary>
        public bool ShowProgressBar
        {
            get
            {
                if (CurrentItem == null)
                {
                    return false;
                }

                return CurrentItem.ShowSwapFitProgress;
            }
        }

        public string Title
        {
            get
            {
                if (CurrentItem != null)
                {
                    return CurrentItem.Title;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// The view's current position is the wizard's current step; only GoToNextContent and
        /// GoToPreviousContent move it.
        /// </summary>
        public ICollectionView WizardSteps
        {
            get { return _viewSource.View; }
        }

        /// <summary>
        /// Null when the view is positioned before the first step or after the last one.
        /// </summary>
        public ISwapFitWizardViewModel CurrentItem
        {
            get
            {
                return WizardSteps.CurrentItem as ISwapFitWizardViewModel;
            }
        }


        /// <summary>
        /// The text to be displayed on the next button, taken from the current step.
        /// </summary>
        public string NextText
        {
            // Whenever the stored text is null or empty, falls back to the translated default Next
            // text and caches it in the field.
            get
            {
                if (string.IsNullOrEmpty(_NextText))
                {
                    _NextText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.SwapFit_Next);
                } return _NextText;
            }

            set { _NextText = value; RaisePropertyChanged(() => NextText); }
        }

        /// <summary>
        ///     The next command
        /// </summary>
        public DelegateCommand NextCommand
        {
            get
            {
                if (_NextCommand == null)
                {
                    // Created once. The constructor reads this property, so the field is set
                    // before any step or handler uses it.
                    _NextCommand = new DelegateCommand
                        (arg => GoToNextContent(null),
                        arg => CanGoToNextContent(null));
                }
                return _NextCommand;
            }
        }
        public DelegateCommand BackCommand
        {
            get
            {
                if (_BackCommand == null)
                {
                    _BackCommand = new DelegateCommand
                        (p => GoToPreviousContent(null),
                        arg => CanGoBack(null));
                }
                return _BackCommand;
            }
        }
        public DelegateCommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    // Cancelling closes the wizard with isCanceled true; this class asks for no
                    // confirmation.
                    _CancelCommand = new DelegateCommand
                        (obj => FireCloseCommandExecuted(true),
                        arg => CanCancel(null));
                }
                return _CancelCommand;
            }
        }

        /// <summary>
        /// Raised with isCanceled true for Cancel and false after stepping past the last step.
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;


        protected override void SetActive()
        {
            base.SetActive();
        }

        /// <summary>
        /// Stops the current step's capability changes from refreshing the commands; SetActive only
        /// calls the base and does not rewire them.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            UnwireChangeHandlers();
        }

        /// <summary>
        /// Does nothing when no handler is attached, so the tracking record is sent only when
        /// someone listens. Otherwise it unbinds a SelectOptions step, sends the tracking record
        /// and raises the event.
        /// </summary>
        private void FireCloseCommandExecuted(bool isCanceled)
        {
            if (this.CloseCommandExecuted != null)
            {
                if (CurrentItem != null && CurrentItem is SelectOptionsViewModel)
                {
                    ((SelectOptionsViewModel) CurrentItem).UnBind();
                }

                TrackData.TrackSwapFit(_dataTrackingSwapFitData);

                SideHelper sides = new SideHelper(Side.None);

                if (_RightFI.Instrument != null)
                {
                    sides.Add(Side.Right);
                }

                if (_LeftFI.Instrument != null)
                {
                    sides.Add(Side.Left);
                }

                this.CloseCommandExecuted(this, new CloseCommandEventArgs(isCanceled));
            }
        }

        /// <summary>
        /// Back and Cancel follow only the step's own flags, but Next also waits for
        /// InstrumentsCompletelyRead.
        /// </summary>
        private bool CanGoToNextContent(object param)
        {
            return CurrentItem != null && InstrumentsCompletelyRead && CurrentItem.CanGoForward;
        }

        private bool CanGoBack(object param)
        {
            return CurrentItem != null && CurrentItem.CanGoBack;
        }

        private bool CanCancel(object param)
        {
            return CurrentItem != null && CurrentItem.CanBeCanceled;
        }

        /// <summary>
        /// Mirrors GoToNextContent without the close check. The leaving step is unbound and
        /// unobserved, the view and StepsViewModel move back one, the instrument sides are updated,
        /// and the new step is set up.
        /// </summary>
        private void GoToPreviousContent(object param)
        {
            if (CurrentItem != null)
            {
                if (CurrentItem is SelectOptionsViewModel)
                {
                    ((SelectOptionsViewModel) CurrentItem).UnBind();
                }

                UnwireChangeHandlers();
            }

            // The view and StepsViewModel move together so that both keep pointing at the same
            // step.
            WizardSteps.MoveCurrentToPrevious();
            StepsViewModel.MoveCurrentStepToPrevious();
            UpdateInstrumentsViewModel();

            SetupNewCurrentItem();
        }

        /// <summary>
        /// When the current step is waiting for a go-forward notification, Next is handed to that
        /// step and the wizard does not move; only the title is refreshed. Otherwise the wizard
        /// advances and closes with isCanceled false once it moves past the last step.
        /// </summary>
        private void GoToNextContent(object param)
        {
            // we are about to perform swap fitting checks, mark that we are at the stage where the swap fit begins,
            // not counting the initial checks - per DT
            if (CurrentItem != null && this.CurrentItem.IsWaitingForGoForwardNotification)
            {
                _dataTrackingSwapFitData.BeginClicked = true;
            }
            if (CurrentItem != null && this.CurrentItem.IsWaitingForGoForwardNotification)
            {
                CurrentItem.GoForward();
                RaisePropertyChanged(()=>Title);
                return;
            }

            if (CurrentItem != null)
            {
                if (CurrentItem is SelectOptionsViewModel)
                {
                    ((SelectOptionsViewModel) CurrentItem).UnBind();
                }

                UnwireChangeHandlers();
            }

            WizardSteps.MoveCurrentToNext();
            StepsViewModel.MoveCurrentStepToNext();
            UpdateInstrumentsViewModel();

            // True right after the last step was left, when CurrentItem is null, so the wizard
            // closes instead of setting up a new step.
            if (WizardSteps.IsCurrentAfterLast)
            {
                FireCloseCommandExecuted(false);
            }
            else
            {
                SetupNewCurrentItem();
            }
        }

        private void AutomaticallyCompleteStepIfThisIsTheLastStep()
        {
            if (WizardSteps.CurrentItem == _wizardViewModels.Last())
            {
                StepsViewModel.CompleteCurrentStepWithoutMoving();
            }
        }

        /// <summary>
        /// Shows only the current step's side when it differs from the wizard's side; otherwise it
        /// shows all sides, including when there is no current step. Example: wizard side Both and
        /// a step on Left give ShowOnlySide(Left).
        /// </summary>
        private void UpdateInstrumentsViewModel()
        {
            if (CurrentItem != null && CurrentItem.SwapFitSide != _WizardData.SwapFitSide)
            {
                this.InstrumentsViewModel.ShowOnlySide(CurrentItem.SwapFitSide);
            }
            else
            {
                this.InstrumentsViewModel.ShowAllSides();
            }
        }

        /// <summary>
        /// Runs after a move. It refreshes all three commands and the bound properties for the new
        /// step, takes the Next text from the step, rewires the observer to it, and binds it if it
        /// is a SelectOptions step. It uses the _CancelCommand and _BackCommand fields, which exist
        /// only after their properties have been read.
        /// </summary>
        private void SetupNewCurrentItem()
        {
            _CancelCommand.FireCanExecuteChanged();
            _NextCommand.FireCanExecuteChanged();
            _BackCommand.FireCanExecuteChanged();
            RaisePropertyChanged(() => CurrentItem);
            RaisePropertyChanged(() => Title);
            // An empty ForwardText makes NextText show the default label.
            this.NextText = CurrentItem.ForwardText;
            RaisePropertyChanged(() => ShowProgressBar);
            WireChangeHandlers();

            if (CurrentItem is SelectOptionsViewModel)
            {
                ((SelectOptionsViewModel) CurrentItem).Bind();
            }
        }

        /// <summary>
        /// Unregisters any previous observer first, then makes a fresh one for the current step, so
        /// each flag change refreshes only its own command.
        /// </summary>
        private void WireChangeHandlers()
        {
            if (_PropertyObserver != null)
            {
                UnwireChangeHandlers();
            }

            _PropertyObserver = new PropertyObserver<ISwapFitWizardViewModel>(CurrentItem);
            _PropertyObserver.RegisterHandler(wizardStep => wizardStep.CanGoForward, update =>
            {
                _NextCommand.FireCanExecuteChanged();
            });

            _PropertyObserver.RegisterHandler(wizardStep => wizardStep.CanGoBack, update =>
            {
                _BackCommand.FireCanExecuteChanged();
            });

            _PropertyObserver.RegisterHandler(wizardStep => wizardStep.CanBeCanceled, update =>
            {
                _CancelCommand.FireCanExecuteChanged();
            });
        }

        /// <summary>
        /// Acts on whichever observer was created last; the constructor creates the first one, so
        /// later calls have an observer to work on.
        /// </summary>
        private void UnwireChangeHandlers()
        {
            _PropertyObserver.UnregisterHandler(wizardStep => wizardStep.CanGoForward);
            _PropertyObserver.UnregisterHandler(wizardStep => wizardStep.CanGoBack);
            _PropertyObserver.UnregisterHandler(wizardStep => wizardStep.CanBeCanceled);
        }
    }
}
