/*
 * Drives the acoustic options dialog for both ears. It wraps each side's acoustic-option and
 * receiver-change managers in side view models, copies binaural edits from one side to the other,
 * and decides which of OK, Update, Cancel and Close are offered. SetActive opens an undo
 * transaction, captures the starting selections and subscribes to selection, resistive-ID and
 * connection events, and SetInactive removes them. OK and Update pass through
 * CanChangesBeCommitted, which may ask a ConfirmClearingData subscriber before clearing feature
 * data, and then commit the transaction. Update hands cloned instruments to a
 * ReceiverUpdatingManager, whose completion handler rebinds the sides and opens a new transaction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Style = Zenrovio.Hia.Audiology.Definition.Style;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    /// <summary>
    /// MEF creates a new instance for each import because of the NonShared policy. The undo
    /// transaction, the original choices and the clones therefore belong to one dialog instance and
    /// are not shared between imports.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AcousticOptionsViewModel : Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.AdjustmentFittingViewModel
    {
        #region data members
        /// <summary>
        /// This is the left selection captured in SetActive. CanChangesBeCommitted and
        /// CommitAcousticOptionsChanges compare against it by reference, and
        /// UpdateManager_UpdateCompleted replaces it only when the left side updated successfully.
        /// </summary>
        private IAcousticOption _LeftOriginalChoice;
        /// <summary>
        /// This is the right counterpart of _LeftOriginalChoice. It is captured at activation and
        /// advanced only after a successful right-side receiver update.
        /// </summary>
        private IAcousticOption _RightOriginalChoice;
        private DeviceType _RightDeviceType;
        private DeviceType _LeftDeviceType;
        /// <summary>
        /// This is true while the undo transaction begun in SetActive, or reopened after a rollback
        /// or an update, has been neither committed, rolled back nor aborted. Close and Cancel
        /// check it so they do not end a transaction twice.
        /// </summary>
        private bool _TransactionStillActive;
        /// <summary>
        /// Either side's selection-changed handler sets this. Close and Cancel use it to pick
        /// between rolling back the transaction (dirty) and aborting it (clean). It is reset on
        /// activation and after each completed update.
        /// </summary>
        private bool _IsDirty;
        private IReceiverChangeProvider _ReceiverChangeProvider;
        private IInitialNavigationProvider _InitialNavigationProvider;
        private IFittingSourceService _fittingSourceContextProvider;
        private IReceiverChangeInProgressProvider _receiverChangeInProgressProvider;
        /// <summary>
        /// A new manager is created by each PerformReceiverUpdate. Its Status,
        /// SuccessfullyUpdatedSide and FailedSide are read by the completion handler and by
        /// RebindAfterReceiverUpdate.
        /// </summary>
        private ReceiverUpdatingManager _updateManager;
        private AcousticOptionsSideViewModel _LeftViewModel;
        private AcousticOptionsSideViewModel _RightViewModel;
        private ReceiverUpdateSideViewModel _LeftReceiverUpdateVM;
        private ReceiverUpdateSideViewModel _RightReceiverUpdateVM;
        private bool _IsBinauralSession;
        private ImageSource _RightDeviceImage;
        private ImageSource _LeftDeviceImage;
        private bool _InformationPopupIsOpen;
        private ImageSource _LeftReceiverImage;
        private ImageSource _RightReceiverImage;
        private bool _ShouldMirrorLeftImage;
        private string _LeftVentText;
        private string _RightVentText;
        private string _LeftVentToolTip;
        private string _RightVentToolTip;
        private bool _HasRIDReceiverLeft;
        private bool _HasRIDReceiverRight;
        /// <summary>
        /// When set, a Pending state switches the buttons to Close and hides Cancel. It is set on
        /// reconnect after a completed update and cleared by any new selection or resistive-ID
        /// state change.
        /// </summary>
        private bool _WasDeviceDisconnected;
        /// <summary>
        /// This is true when the last completed update ended in any status other than Completed.
        /// Like the disconnect flag, it makes a Pending state offer Close instead of Cancel.
        /// </summary>
        private bool _PreviousReceiverUpdateFailed;
        /// <summary>
        /// This is the state that drives the OK, Update, Cancel and Close buttons, the combo
        /// enablement and the receiver update area. It starts at None until RefreshRICReceiverState
        /// or a selection change sets it.
        /// </summary>
        private ReceiverChangeUpdateState _ReceiverUpdateState = ReceiverChangeUpdateState.None;
        private DelegateCommand _InformationButtonCommand;
        private DelegateCommand _OKButtonCommand;
        private DelegateCommand _UpdateButtonCommand;
        private DelegateCommand _CloseButtonCommand;
        private DelegateCommand _CancelButtonCommand;
        /// <summary>
        /// The clone made for a right-side update is kept across retries, so a second Update reuses
        /// it. It is cleared after a successful right update and in SetInactive.
        /// </summary>
        private IAudiologyInstrument _RightCloneForReceiverChange;
        /// <summary>
        /// This is the left counterpart of _RightCloneForReceiverChange, with the same lifetime.
        /// </summary>
        private IAudiologyInstrument _LeftCloneForReceiverChange;
        #endregion

        /// <summary>
        /// As a property import, MEF fills this after the importing constructor has run. It is only
        /// used from SetActive and OnSideChanged.
        /// </summary>
        [Import]
        public IAcousticOptionsService AccousticOptionsService { get; set; }

        #region construction

        /// <summary>
        /// The side view models and receiver update view models are created here. On an initial
        /// fitting the recommended receiver may be preset before any list is built.
        /// </summary>
        [ImportingConstructor]
        public AcousticOptionsViewModel(IFittingViewModelContext context, IReceiverChangeProvider receiverChangeProvider,
                          IInitialNavigationProvider initialNavigationProvider,
                          IFittingSourceService fittingContextProvider,
                          IReceiverChangeInProgressProvider receiverChangeInProgressProvider)
            : base(context)
        {
            _ReceiverChangeProvider = receiverChangeProvider;
            _InitialNavigationProvider = initialNavigationProvider;

            // The third argument tells the side view model whether an instrument is present on
            // that side. The fourth tells it whether the side supports the receiver change prompt.
            _LeftViewModel = new AcousticOptionsSideViewModel(_LeftFI.AcousticOptionSideManager,
                                                              _LeftFI.ReceiverChangeSideManager,
                                                              _LeftFI.Instrument != null, LeftSupportsCoburn);
            _RightViewModel = new AcousticOptionsSideViewModel(_RightFI.AcousticOptionSideManager,
                                                               _RightFI.ReceiverChangeSideManager,
                                                               _RightFI.Instrument != null, RightSupportsCoburn);
            // The receiver update view models start unbound. SetActive binds them to each side's
            // receiver change manager once the in-progress flags are known.
            _LeftReceiverUpdateVM = new ReceiverUpdateSideViewModel();
            _RightReceiverUpdateVM = new ReceiverUpdateSideViewModel();

            _fittingSourceContextProvider = fittingContextProvider;

            _receiverChangeInProgressProvider = receiverChangeInProgressProvider;

            // On an initial fitting, each side that supports the prompt, has never been prompted
            // and has no interrupted change is preset to the recommended receiver. This happens
            // before SetActive binds the lists.
            if (IsInitialFitting)
            {
                // The result includes only the sides whose fitting MDA explicitly records that the
                // prompt has not occurred. For example, left false and right true gives Left only.
                var occurrenceSide = GetReceiverChangePromptOccurred();

                //Set to recommended receiver, when the device has currently never prompted for receiver change.
                if (LeftSupportsCoburn && occurrenceSide.IsSideIncluded(Side.Left) && !LeftHasInProgressFlag)
                {
                    // This replaces the side's receiver selection with the recommended type before
                    // SetActive captures the original choices. The preset therefore becomes part
                    // of the baseline and does not count as a change.
                    _LeftFI.ReceiverChangeSideManager.SetToRecommendedReceiverType();
                }
                if (RightSupportsCoburn && occurrenceSide.IsSideIncluded(Side.Right) && !RightHasInProgressFlag)
                {
                    _RightFI.ReceiverChangeSideManager.SetToRecommendedReceiverType();
                }
            }
        }
        #endregion

        #region AdjustmentViewModel overrides
        protected override void SetActive()
        {
            // The device types are set before anything else because the vent text, the device
            // images and the receiver images further down all branch on them.
            SetDeviceTypes();
            base.SetActive();
            
            // Every activation opens an undo transaction. Commit ends it; close and cancel roll it
            // back or abort it. _TransactionStillActive tracks whether it is still open.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoAcousticOption), FeatureSupportedSide);
            // The flag is set right after the transaction begins, so Close and Cancel can find it
            // open. _IsDirty is cleared so that an activation with no edits aborts instead of
            // rolling back.
            _TransactionStillActive = true;
            _IsDirty = false;
            // The side view models are bound to their managers before the lists are built and
            // before any selection-changed handler is attached.
            _LeftViewModel.Bind();
            _RightViewModel.Bind();

            if (_RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange ||
                _LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
            {
                // On an initial fitting with at least one live side that supports receiver change,
                // the in-progress flags are read here. This happens before BuildLists, so
                // ShowEmptyOption is already set when the lists are filled.
                if (IsInitialFitting)
                    RefreshInProgress();
            }

            _LeftViewModel.BuildLists();
            _RightViewModel.BuildLists();
            // Both selection handlers are attached only after the lists are built. SetInactive
            // detaches them, so each activation holds one subscription per side.
            _LeftViewModel.AcousticSelectionChanged += _LeftViewModel_AcousticSelectionChanged;
            _RightViewModel.AcousticSelectionChanged += _RightViewModel_AcousticSelectionChanged;

            //8762 starts listening for CROS RID HERE!!
            _LeftFI.ReceiverChangeSideManager.ResistiveIDStateChange += ReceiverChangeSideManager_ResistiveIDStateChange;
            // Both sides' managers feed one shared handler, which uses the sender to find the side
            // that changed.
            _RightFI.ReceiverChangeSideManager.ResistiveIDStateChange += ReceiverChangeSideManager_ResistiveIDStateChange;
            // A completed resistive-ID read re-evaluates the receiver state and the buttons
            // through a handler shared by both sides.
            _LeftFI.ReceiverChangeSideManager.ResistiveIDInfoRead += ReceiverChangeSideManager_ResistiveIDInfoRead;
            _RightFI.ReceiverChangeSideManager.ResistiveIDInfoRead += ReceiverChangeSideManager_ResistiveIDInfoRead;

            
            // Acoustic plumbing changes are observed for the current side, and listening is
            // renewed when the side changes.
            AccousticOptionsService.ListenForAcousticPlumbingChange(CurrentSide, this);

            if (_RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange ||
                _LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
            {
                // The CROS out-of-sync check runs after the lists exist and before the original
                // choices are taken. Any receiver it copies across is therefore part of the
                // baseline.
                CheckForCrosRIDOutOfSync();
            }

            // These references are the baseline for detecting changed selections at commit time.
            // They are taken after the constructor preset and after the CROS sync.
            _LeftOriginalChoice = _LeftFI.AcousticOptionSideManager.SelectedAcousticOption;
            _RightOriginalChoice = _RightFI.AcousticOptionSideManager.SelectedAcousticOption;
            // A session counts as binaural only when both sides have an instrument.
            IsBinauralSession = _LeftFI.Instrument != null && _RightFI.Instrument != null;

            InformationButtonCommand = new DelegateCommand(ExecuteInformationButton);
            // Earpiece visibility is computed before the vent text, images and receiver pictures
            // are refreshed from the current selections.
            SetEarpieceVisibility();
            RefreshEarpieceRelatedUIComponents();
            // Passing true refreshes both device images whatever the device type. Later refreshes
            // after a selection change only touch BTE sides.
            SetDeviceImages(true);
            SetReceiverImages();

            // The null state argument lets the receiver update view model derive its own status
            // from the manager, the in-progress flag and the CROS transmitter flag.
            _LeftReceiverUpdateVM.Bind(_LeftFI.ReceiverChangeSideManager, LeftHasInProgressFlag,
                                      default(ReceiverChangeUpdateState?), IsLeftCrosTransmitter());
            _RightReceiverUpdateVM.Bind(_RightFI.ReceiverChangeSideManager, RightHasInProgressFlag,
                                       default(ReceiverChangeUpdateState?), IsRightCrosTransmitter());
            // Reading OKButtonCommand here creates the command lazily before its CanExecute is
            // re-queried.
            OKButtonCommand.FireCanExecuteChanged();
            // The command is created here, before the read-complete handler that uses the field
            // directly is subscribed.
            UpdateButtonCommand.FireCanExecuteChanged();

            // The instrument handlers are attached only on sides with an instrument. SetInactive
            // uses the same test to detach them.
            if (_RightFI.Instrument != null)
            {
                _RightFI.SameInstrumentConnectedChanged += OnSameInstrumentConnectedChanged;
                _RightFI.ReadCompleteStateChanged += FittingInstrument_ReadCompleteStateChanged;
            }
            if (_LeftFI.Instrument != null)
            {
                _LeftFI.SameInstrumentConnectedChanged += OnSameInstrumentConnectedChanged;
                _LeftFI.ReadCompleteStateChanged += FittingInstrument_ReadCompleteStateChanged;
            }

            if (_RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange ||
                _LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
            {
                // This sets ReceiverUpdateState from the flags, the resistive-ID receivers and any
                // pending matrix. It runs after the receiver update view models are bound, because
                // ReceiverUpdateVisibility reads their status.
                RefreshRICReceiverState();
            }

            // force update of these
            RaisePropertyChanged(() => PendingReceiverMatrixAvailable);
            // These getters are computed from the managers with no backing field, so the view is
            // told to re-read them explicitly.
            RaisePropertyChanged(() => PendingReceiverChangeAvailable);
            RaisePropertyChanged(() => ReceiverUpdateVisibility);
            RaisePropertyChanged(() => CancelButtonVisibility);
        }
        
        /// <summary>
        /// Teardown mirrors SetActive. The side view models are unbound, then the selection,
        /// resistive-ID and instrument event subscriptions are removed, and base.SetInactive runs
        /// last.
        /// </summary>
        protected override void SetInactive()
        {
            _LeftViewModel.Unbind();
            _RightViewModel.Unbind();
            _LeftViewModel.AcousticSelectionChanged -= _LeftViewModel_AcousticSelectionChanged;
            _RightViewModel.AcousticSelectionChanged -= _RightViewModel_AcousticSelectionChanged;

            //8762 stops listening for CROS RID HERE!
            _LeftFI.ReceiverChangeSideManager.ResistiveIDStateChange -= ReceiverChangeSideManager_ResistiveIDStateChange;
            // The removals must match the subscriptions in SetActive one for one, or a closed
            // dialog would keep receiving resistive-ID events.
            _RightFI.ReceiverChangeSideManager.ResistiveIDStateChange -= ReceiverChangeSideManager_ResistiveIDStateChange;
            _LeftFI.ReceiverChangeSideManager.ResistiveIDInfoRead -= ReceiverChangeSideManager_ResistiveIDInfoRead;
            _RightFI.ReceiverChangeSideManager.ResistiveIDInfoRead -= ReceiverChangeSideManager_ResistiveIDInfoRead;

            // Unbinding the update view models detaches them from the receiver change managers
            // until the next SetActive binds them again.
            _LeftReceiverUpdateVM.Unbind();
            _RightReceiverUpdateVM.Unbind();

            // Clones are dropped when the view closes, so the next update clones the instruments
            // again.
            _LeftCloneForReceiverChange = null;
            _RightCloneForReceiverChange = null;

            if (_RightFI.Instrument != null)
            {
                _RightFI.SameInstrumentConnectedChanged -= OnSameInstrumentConnectedChanged;
                _RightFI.ReadCompleteStateChanged -= FittingInstrument_ReadCompleteStateChanged;
            }
            if (_LeftFI.Instrument != null)
            {
                _LeftFI.SameInstrumentConnectedChanged -= OnSameInstrumentConnectedChanged;
                _LeftFI.ReadCompleteStateChanged -= FittingInstrument_ReadCompleteStateChanged;
            }
            base.SetInactive();
        }
        
        /// <summary>
        /// This re-reads the in-progress flags and the resistive-ID presence, then picks Pending or
        /// None. For example, a right side flagged with a resistive-ID receiver gives Pending. A
        /// left side flagged with no resistive-ID receiver, not a transmitter, and with no matrix
        /// difference gives None.
        /// </summary>
        private void RefreshRICReceiverState()
        {
            RefreshInProgress();
            // Each of these setters calls RefreshButtonState, so Cancel visibility follows the
            // resistive-ID presence at once.
            HasRIDReceiverRight = _RightFI.ReceiverChangeSideManager.ResistiveIDReceiver != null;
            HasRIDReceiverLeft = _LeftFI.ReceiverChangeSideManager.ResistiveIDReceiver != null;

            // A flagged side is treated as pending only if it has a resistive-ID receiver or is a
            // CROS transmitter. Otherwise only a displayed matrix change makes it pending.
            if (((RightHasInProgressFlag) && (HasRIDReceiverRight || IsRightCrosTransmitter())) ||
                (LeftHasInProgressFlag && (HasRIDReceiverLeft || IsLeftCrosTransmitter())))
            {
                ReceiverUpdateState = ReceiverChangeUpdateState.Pending;
            }
            else
            {
                ReceiverUpdateState = PendingReceiverMatrixAvailable
                                          ? ReceiverChangeUpdateState.Pending
                                          : ReceiverChangeUpdateState.None;
            }
        }

        /// <summary>
        /// Listening is renewed for the new side before the base class handles the change.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            AccousticOptionsService.ListenForAcousticPlumbingChange(CurrentSide, this);
            base.OnSideChanged(e);
        }
        #endregion

        #region Bindable Properties
        /// <summary>
        /// The setter raises no change notification. Replacing the side view model from outside
        /// does not update existing bindings.
        /// </summary>
        public AcousticOptionsSideViewModel LeftSideViewModel
        {
            get { return _LeftViewModel; }
            set { _LeftViewModel = value; }
        }

        public AcousticOptionsSideViewModel RightSideViewModel
        {
            get { return _RightViewModel; }
            set { _RightViewModel = value; }
        }

        public DeviceType RightDeviceType
        {
            get { return _RightDeviceType; }
            set
            {
                _RightDeviceType = value;
                RaisePropertyChanged(() => RightDeviceType);
            }
        }

        public DeviceType LeftDeviceType
        {
            get { return _LeftDeviceType; }
            set
            {
                _LeftDeviceType = value;
                RaisePropertyChanged(() => LeftDeviceType);
            }
        }

        private bool _showAcceptButtons = true;
        public bool ShowAcceptButtons
        {
            get { return _showAcceptButtons; }
            set
            {
                _showAcceptButtons = value;
                RaisePropertyChanged(() => ShowAcceptButtons);
            }
        }

        public bool IsBinauralSession
        {
            get { return _IsBinauralSession; }
            set
            {
                _IsBinauralSession = value;
                RaisePropertyChanged(() => IsBinauralSession);
            }
        }

        /// <summary>
        /// This is true when any present side has a pending matrix or a pending receiver type other
        /// than None. It differs from PendingReceiverMatrixAvailable, which compares the displayed
        /// matrix with the current one.
        /// </summary>
        public bool PendingReceiverChangeAvailable
        {
            get
            {
                return (_RightFI.Instrument != null && (_RightFI.ReceiverChangeSideManager.PendingChangeMatrix != null ||
                                                         _RightFI.ReceiverChangeSideManager.PendingChangeReceiverType !=
                                                         RICReceiverTypeEnum.None)) ||
                       (_LeftFI.Instrument != null && (_LeftFI.ReceiverChangeSideManager.PendingChangeMatrix != null ||
                                                        _LeftFI.ReceiverChangeSideManager.PendingChangeReceiverType !=
                                                        RICReceiverTypeEnum.None));
            }
        }

        public bool PendingReceiverMatrixAvailable
        {
            get
            {
                // && binds tighter than ||, so each side is checked on its own. An absent
                // instrument never contributes.
                return _LeftFI.Instrument != null && _LeftFI.ReceiverChangeSideManager.DisplayMatrix != _LeftFI.ReceiverChangeSideManager.CurrentMatrix ||
                    _RightFI.Instrument != null && _RightFI.ReceiverChangeSideManager.DisplayMatrix != _RightFI.ReceiverChangeSideManager.CurrentMatrix;
            }
        }

        public Visibility ReceiverUpdateVisibility
        {
            get
            {
                // Collapsed removes the area when no side is live and supports receiver change.
                // Hidden keeps the layout space while nothing is pending.
                if (_LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange ||
                    _RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
                {
                    // In Pending, the area is shown only if at least one side's update view model
                    // also reports Pending. Updating and Completed always show it while a side is
                    // live.
                    if (ReceiverUpdateState == ReceiverChangeUpdateState.Updating ||
                        ReceiverUpdateState == ReceiverChangeUpdateState.Completed ||
                        (ReceiverUpdateState == ReceiverChangeUpdateState.Pending &&
                         (_LeftReceiverUpdateVM?.Status == ReceiverChangeUpdateState.Pending ||
                          _RightReceiverUpdateVM?.Status == ReceiverChangeUpdateState.Pending)))
                    {
                        return Visibility.Visible;
                    }
                    else
                        return Visibility.Hidden;
                }
                return Visibility.Collapsed;
            }
        }

        private bool _AllowReceiverChangeUpdate = true;
        public bool AllowReceiverChangeUpdate
        {
            get { return _AllowReceiverChangeUpdate; }
            set
            {
                _AllowReceiverChangeUpdate = value;
                RaisePropertyChanged(() => AllowReceiverChangeUpdate);
            }
        }

        public ImageSource RightDeviceImage
        {
            get { return _RightDeviceImage; }
            set
            {
                _RightDeviceImage = value;
                RaisePropertyChanged(() => RightDeviceImage);
            }
        }

        public ImageSource LeftDeviceImage
        {
            get { return _LeftDeviceImage; }
            set
            {
                _LeftDeviceImage = value;
                RaisePropertyChanged(() => LeftDeviceImage);
            }
        }

        /// <summary>
        /// CanChangesBeCommitted resets this to false each time it runs.
        /// </summary>
        public bool LaunchReceiverUpdate { get; set; }
        /// <summary>
        /// The value is read from the navigation provider on every access, so it follows any change
        /// made there.
        /// </summary>
        public bool IsInitialFitting
        {
            get { return _InitialNavigationProvider.IsInitial; }
        }

        public bool InformationPopupIsOpen
        {
            get { return _InformationPopupIsOpen; }
            set
            {
                SetProperty(ref _InformationPopupIsOpen, value, () => InformationPopupIsOpen);
            }
        }

        /// <summary>
        /// The setter raises no notification. RefreshEarpieceRelatedUIComponents raises it
        /// explicitly after deciding the value.
        /// </summary>
        public Visibility ShowInfoButton { get; set; }

        public ImageSource LeftReceiverImage
        {
            get { return _LeftReceiverImage; }
            set
            {
                _LeftReceiverImage = value;
                RaisePropertyChanged(() => LeftReceiverImage);
            }
        }

        public ImageSource RightReceiverImage
        {
            get { return _RightReceiverImage; }
            set
            {
                _RightReceiverImage = value;
                RaisePropertyChanged(() => RightReceiverImage);
            }
        }

        /// <summary>
        /// Only the left image carries a mirroring flag, because GetDeviceImage flags packaged
        /// pictures for the left side only.
        /// </summary>
        public bool ShouldMirrorLeftImage
        {
            get { return _ShouldMirrorLeftImage; }
            set
            {
                _ShouldMirrorLeftImage = value;
                RaisePropertyChanged(() => ShouldMirrorLeftImage);
            }
        }

        public string LeftVentText
        {
            get { return _LeftVentText; }
            set
            {
                _LeftVentText = value;
                RaisePropertyChanged(() => LeftVentText);
            }
        }

        public string RightVentText
        {
            get { return _RightVentText; }
            set
            {
                _RightVentText = value;
                RaisePropertyChanged(() => RightVentText);
            }
        }

        public string LeftVentToolTip
        {
            get { return _LeftVentToolTip; }
            set
            {
                _LeftVentToolTip = value;
                RaisePropertyChanged(() => LeftVentToolTip);
            }
        }

        public string RightVentToolTip
        {
            get { return _RightVentToolTip; }
            set
            {
                _RightVentToolTip = value;
                RaisePropertyChanged(() => RightVentToolTip);
            }
        }

        #region Private helper properties

        /// <summary>
        /// These are set only by SetEarpieceVisibility and raise no change notification.
        /// </summary>
        public Visibility RightEarpieceVisibility { get; private set; }
        public Visibility LeftEarpieceVisibility { get; private set; }

        /// <summary>
        /// The left side supports the receiver change prompt only when an instrument is present and
        /// its definition reports the CoBurNRICReceiverChangePrompt feature. This gates the preset,
        /// the vent text, the tracking and the receiver images.
        /// </summary>
        private bool LeftSupportsCoburn
        {
            get
            {
                return _LeftFI.Instrument != null &&
                       _LeftFI.Instrument.Definition.SupportsAudiologyFeature(
                           AudiologyFeature.CoBurNRICReceiverChangePrompt);
            }
        }

        private bool RightSupportsCoburn
        {
            get
            {
                return _RightFI.Instrument != null &&
                       _RightFI.Instrument.Definition.SupportsAudiologyFeature(
                           AudiologyFeature.CoBurNRICReceiverChangePrompt);
            }
        }

        /// <summary>
        /// A follow-up session gets the message about discarding the incomplete change. An initial
        /// fitting gets the plain incomplete-change message.
        /// </summary>
        public string IncompleteReceiverChangeMessage
        {
            get
            {
                if (!IsInitialFitting)
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IncompleteReceiverChangeDiscard);
                else
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.IncompleteReceiverChange);
            }
        }
        #endregion

        /// <summary>
        /// InProgressFlagSide is filled by RefreshInProgress from each instrument's fitting MDA and
        /// starts at None.
        /// </summary>
        private Side _inProgressFlagSide = Side.None;
        public Side InProgressFlagSide
        {
            get { return _inProgressFlagSide; }
            set
            {
                _inProgressFlagSide = value;
                RaisePropertyChanged(() => InProgressFlagSide);
                // The recovery dialog is suppressed whenever either side carries an in-progress
                // flag, and re-enabled once neither does.
                AppController.Instance.SuppressRecoveryDialogDueToReceiverChange = _inProgressFlagSide.IsSideIncluded(Side.Left) || _inProgressFlagSide.IsSideIncluded(Side.Right);
            }
        }

        /// <summary>
        /// These flags drive the OK, Update, Close and Cancel paths and the receiver images.
        /// </summary>
        public bool RightHasInProgressFlag
        {
            get { return InProgressFlagSide.IsSideIncluded(Side.Right); }
        }

        public bool LeftHasInProgressFlag
        {
            get { return InProgressFlagSide.IsSideIncluded(Side.Left); }
        }

        public ReceiverUpdateSideViewModel LeftReceiverUpdateVM
        {
            get { return _LeftReceiverUpdateVM; }
            set
            {
                _LeftReceiverUpdateVM = value;
                RaisePropertyChanged(() => LeftReceiverUpdateVM);
            }
        }

        public ReceiverUpdateSideViewModel RightReceiverUpdateVM
        {
            get { return _RightReceiverUpdateVM; }
            set
            {
                _RightReceiverUpdateVM = value;
                RaisePropertyChanged(() => RightReceiverUpdateVM);
            }
        }

        /// <summary>
        /// For example, Completed while connected leaves the combos enabled, and Completed while
        /// disconnected disables them. Pending while connected enables them unless this is a cloud
        /// fitting.
        /// </summary>
        public bool EnableAllCombos
        {
            get
            {
                // Combos lock during an update, after a completed update while disconnected, and
                // always in cloud fitting.
                return (ReceiverUpdateState != ReceiverChangeUpdateState.Updating) &&
                       (!InstrumentIsDisconnected || ReceiverUpdateState != ReceiverChangeUpdateState.Completed) && !IsCloudFitting;
            }
        }

        /// <summary>
        /// The setters of the update state, the resistive-ID flags, the disconnect flags and the
        /// failure flag all call this. That keeps the four button visibilities and their CanExecute
        /// results in step with each other.
        /// </summary>
        private void RefreshButtonState()
        {
            RaisePropertyChanged(() => OKButtonVisibility);
            RaisePropertyChanged(() => UpdateButtonVisibility);
            RaisePropertyChanged(() => CancelButtonVisibility);
            RaisePropertyChanged(() => CloseButtonVisibility);
            OKButtonCommand.FireCanExecuteChanged();
            UpdateButtonCommand.FireCanExecuteChanged();
            CancelButtonCommand.FireCanExecuteChanged();
            CloseButtonCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// For example, state None with no flag shows OK. After a completed update the state is
        /// Completed, so OK is collapsed and Close is shown instead.
        /// </summary>
        public Visibility OKButtonVisibility
        {
            get
            {
                // OK is offered only when nothing is pending and no side is flagged. Otherwise the
                // Update or Close path must be used.
                if ((ReceiverUpdateState != ReceiverChangeUpdateState.None) ||
                    (InProgressFlagSide != Side.None))
                {
                    return Visibility.Collapsed;
                }
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// For example, Pending after a reconnect sets DeviceWasPreviouslyDisconnected, which hides
        /// Cancel. Pending with no prior disconnect or failure, and no resistive-ID receiver on the
        /// update side, keeps Cancel visible.
        /// </summary>
        public Visibility CancelButtonVisibility
        {
            get
            {
                // Cancel is hidden once the outcome can no longer be undone. That covers a
                // completed update, a pending retry after a disconnect or failure, and a
                // resistive-ID receiver on the side being updated while connected.
                if (ReceiverUpdateState == ReceiverChangeUpdateState.Completed ||
                   (ReceiverUpdateState == ReceiverChangeUpdateState.Pending &&
                    (DeviceWasPreviouslyDisconnected || PreviousReceiverUpdateFailed)) ||
                    (HasRIDonReceiverUpdateSide && !InstrumentIsDisconnected))
                {
                    return Visibility.Collapsed;
                }
                else
                    return Visibility.Visible;
            }
        }

        /// <summary>
        /// Update is shown while a change is pending or running, or while any side carries an
        /// in-progress flag. Completed with no flag left hides it.
        /// </summary>
        public Visibility UpdateButtonVisibility
        {
            get
            {
                if (ReceiverUpdateState == ReceiverChangeUpdateState.Pending ||
                    ReceiverUpdateState == ReceiverChangeUpdateState.Updating ||
                    this.InProgressFlagSide != Side.None)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Close appears in exactly the Completed and Pending-retry cases in which
        /// CancelButtonVisibility collapses Cancel for those reasons.
        /// </summary>
        public Visibility CloseButtonVisibility
        {
            get
            {
                if (ReceiverUpdateState == ReceiverChangeUpdateState.Completed ||
                    (ReceiverUpdateState == ReceiverChangeUpdateState.Pending &&
                     (DeviceWasPreviouslyDisconnected || PreviousReceiverUpdateFailed)))
                {
                    return Visibility.Visible;
                }
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The setter refreshes the buttons because CancelButtonVisibility reads this flag through
        /// HasRIDonReceiverUpdateSide.
        /// </summary>
        private bool HasRIDReceiverLeft
        {
            get { return _HasRIDReceiverLeft; }
            set
            {
                _HasRIDReceiverLeft = value;
                RefreshButtonState();
            }
        }

        private bool HasRIDReceiverRight
        {
            get { return _HasRIDReceiverRight; }
            set
            {
                _HasRIDReceiverRight = value;
                RefreshButtonState();
            }
        }

        /// <summary>
        /// For a single supported side, only that side's flag counts. Otherwise both sides must
        /// have a resistive-ID receiver, so left true and right false gives false.
        /// </summary>
        private bool HasRIDReceiverOnAllSides
        {
            get
            {
                switch (SupportedSide)
                {
                    case Side.Right:
                        return HasRIDReceiverRight;

                    case Side.Left:
                        return HasRIDReceiverLeft;

                    default:
                        return (HasRIDReceiverRight && HasRIDReceiverLeft);
                }
            }
        }

        /// <summary>
        /// If the right update view model is Pending, the result is true when any Pending side has
        /// a resistive-ID receiver. Otherwise the result falls back to HasRIDReceiverOnAllSides.
        /// </summary>
        private bool HasRIDonReceiverUpdateSide
        {
            get
            {
                if (_RightReceiverUpdateVM.Status == ReceiverChangeUpdateState.Pending)
                {
                    return ((_RightReceiverUpdateVM.Status == ReceiverChangeUpdateState.Pending && HasRIDReceiverRight) ||
                        (_LeftReceiverUpdateVM.Status == ReceiverChangeUpdateState.Pending && HasRIDReceiverLeft));
                }
                else
                {
                    return HasRIDReceiverOnAllSides;
                }
            }
        }

        /// <summary>
        /// The setter refreshes the buttons because Cancel and Close visibility depend on this
        /// flag.
        /// </summary>
        private bool DeviceWasPreviouslyDisconnected
        {
            get { return _WasDeviceDisconnected; }
            set
            {
                _WasDeviceDisconnected = value;
                RefreshButtonState();
            }
        }

        private bool PreviousReceiverUpdateFailed
        {
            get { return _PreviousReceiverUpdateFailed; }
            set
            {
                _PreviousReceiverUpdateFailed = value;
                RefreshButtonState();
            }
        }

        /// <summary>
        /// The setter refreshes the buttons before raising its own change. It also raises
        /// EnableAllCombos and ReceiverUpdateVisibility, which are computed from this state.
        /// </summary>
        public ReceiverChangeUpdateState ReceiverUpdateState
        {
            get { return _ReceiverUpdateState; }
            set
            {
                _ReceiverUpdateState = value;
                RefreshButtonState();
                RaisePropertyChanged(() => ReceiverUpdateState);
                RaisePropertyChanged(() => EnableAllCombos);
                RaisePropertyChanged(() => ReceiverUpdateVisibility);
            }
        }

        public DelegateCommand InformationButtonCommand
        {
            get { return _InformationButtonCommand; }
            set
            {
                SetProperty(ref _InformationButtonCommand, value, () => InformationButtonCommand);
            }
        }

        /// <summary>
        /// Opening the popup only sets the bound flag. Closing it is left to the view binding.
        /// </summary>
        void ExecuteInformationButton(object obj)
        {
            InformationPopupIsOpen = true;
        }

        /// <summary>
        /// The command is created on first read, with OKButton_CanExecute as its guard.
        /// </summary>
        public DelegateCommand OKButtonCommand
        {
            get
            {
                if (_OKButtonCommand == null)
                    _OKButtonCommand = new DelegateCommand(OKButton_Execute, OKButton_CanExecute);
                return _OKButtonCommand;
            }
        }

        /// <summary>
        /// For example, a left flag with the left side still on its empty option disables OK. With
        /// no flag, OK is always enabled.
        /// </summary>
        private bool OKButton_CanExecute(object arg)
        {
            // With a side flagged, OK requires both sides to have left the empty option.
            return InProgressFlagSide == Side.None || (!LeftSideViewModel.IsEmptyOptionSelected && !RightSideViewModel.IsEmptyOptionSelected);
        }

        /// <summary>
        /// With a flag set, OK never commits and the failure dialog is shown instead. Otherwise the
        /// commit check runs, the transaction ends, and the dialog closes with a navigation target
        /// set.
        /// </summary>
        private void OKButton_Execute(object param)
        {
            if (LeftHasInProgressFlag || RightHasInProgressFlag)
            {
                LaunchReceiverUpdateFailedDialog();
                return;
            }

            // When this returns false, a handler refused to clear feature data and nothing has
            // been committed.
            if (CanChangesBeCommitted())
            {
                // Check for pending changes before committing.
                var pendingMatrix = PendingReceiverChangeAvailable && !PendingReceiverMatrixAvailable;
                // pendingMatrix is computed before committing because the commit ends the
                // transaction. It is true when a pending type or matrix exists while each
                // displayed matrix still equals the current one.
                CommitAcousticOptionsChanges();
                if (pendingMatrix)
                {
                    // Refresh the receiver change side managers by rebinding, then return to fitting.
                    if (_RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
                        _RightFI.ReceiverChangeSideManager.BindToInstrument(_RightFI.Instrument);
                    if (_LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
                        _LeftFI.ReceiverChangeSideManager.BindToInstrument(_LeftFI.Instrument);
                }
                if (IsInitialFitting)
                {
                    // On an initial fitting, the prompt-occurred and vent flags are marked on the
                    // current sides and BTE self check baselines are cleared before navigating to
                    // the features screen.
                    ClearReceiverChangeFlags();
                    SetSelfCheck3BaseLineDataForBTEs();
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Features;
                }
                else
                {
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Programming;
                }

                // Subscribers close the dialog. NavigateToAfterDialog has already been set.
                FireCloseCommandExecuted();
            }
            else if (_TransactionStillActive)
            {
                // When the clinician declines to clear feature data, the selection is rolled back.
                // A fresh transaction is then opened so the dialog stays editable under undo.
                RollbackChanges();
                // Rolling back ends the old transaction, so a new one is begun.
                // _TransactionStillActive stays true and now refers to this new transaction.
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoAcousticOption), FeatureSupportedSide);
            }
        }

        public DelegateCommand UpdateButtonCommand
        {
            get
            {
                if (_UpdateButtonCommand == null)
                    _UpdateButtonCommand = new DelegateCommand(UpdateButtonCommand_Execute, UpdateButtonCommand_CanExecute);
                return _UpdateButtonCommand;
            }
        }

        /// <summary>
        /// Update is enabled only when every guard passes. For example, Pending, connected, both
        /// present instruments fully read and no flag gives true. A flagged side still on its empty
        /// option gives false.
        /// </summary>
        private bool UpdateButtonCommand_CanExecute(object arg)
        {
            var selectedOptionsComplete = true;

            if (this.InProgressFlagSide != Side.None)
            {
                selectedOptionsComplete = !_LeftViewModel.IsEmptyOptionSelected &&
                                          !_RightViewModel.IsEmptyOptionSelected;
            }


            // Update waits until each present instrument has finished reading. An absent side
            // counts as ready.
            var allTransmittersConfigured = ((_LeftFI.Instrument == null || _LeftFI.IsInstrumentReadCompletelyFinished) &&
                                             (_RightFI.Instrument == null || _RightFI.IsInstrumentReadCompletelyFinished));

            // Update also requires the Pending state and a connected instrument. Losing the
            // connection disables it at once.
            return (selectedOptionsComplete && allTransmittersConfigured && ReceiverUpdateState == ReceiverChangeUpdateState.Pending && !InstrumentIsDisconnected);
        }

        /// <summary>
        /// A successful commit goes straight into the receiver update. A refused clearing rolls
        /// back and reopens the transaction, leaving the dialog open.
        /// </summary>
        private void UpdateButtonCommand_Execute(object param)
        {
            if (CanChangesBeCommitted())
            {
                CommitAcousticOptionsChanges();
                PerformReceiverUpdate();
                return;
            }
            else if (_TransactionStillActive)
            {
                RollbackChanges();
                GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoAcousticOption), FeatureSupportedSide);
            }
            // This is reached only on the refused path, because the success path returns after
            // starting the update.
            RaisePropertyChanged(() => ReceiverUpdateVisibility);
        }

        public DelegateCommand CloseButtonCommand
        {
            get
            {
                if (_CloseButtonCommand == null)
                    _CloseButtonCommand = new DelegateCommand(CloseButton_Execute);
                return _CloseButtonCommand;
            }
        }

        /// <summary>
        /// Close follows the same flag check and transaction handling as Cancel, but does not
        /// cancel pending receiver changes first.
        /// </summary>
        private void CloseButton_Execute(object param)
        {
            CloseAfterReceiverChange();
        }

        /// <summary>
        /// A flagged side routes to the failure dialog instead of closing.
        /// </summary>
        private void CloseAfterReceiverChange()
        {
            if (LeftHasInProgressFlag || RightHasInProgressFlag)
            {
                LaunchReceiverUpdateFailedDialog();
                return;
            }

            // After an Update, the completion handler has opened a new transaction. Close
            // therefore undoes or aborts only the edits made since that update.
            if (_TransactionStillActive)
            {
                // A transaction with no selection changes is aborted rather than rolled back.
                // Nothing is rebound and the receiver state is not refreshed.
                if (_IsDirty)
                {
                    RollbackChanges();
                }
                else
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                }
                _TransactionStillActive = false;

            }

            // Navigation after the dialog goes to features on an initial fitting and to
            // programming otherwise.
            if (_InitialNavigationProvider.IsInitial)
                _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Features;
            else
                _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Programming;

            FireCloseCommandExecuted();
        }

        public DelegateCommand CancelButtonCommand
        {
            get
            {
                if (_CancelButtonCommand == null)
                    _CancelButtonCommand = new DelegateCommand(CancelButton_Execute, CancelButton_CanExecute);
                return _CancelButtonCommand;
            }
        }

        /// <summary>
        /// Cancel is disabled only while an update is running.
        /// </summary>
        private bool CancelButton_CanExecute(object arg)
        {
            return (ReceiverUpdateState != ReceiverChangeUpdateState.Updating);
        }

        /// <summary>
        /// Like OK and Close, Cancel with a flagged side shows the failure dialog instead of
        /// discarding.
        /// </summary>
        private void CancelButton_Execute(object param)
        {
            if (LeftHasInProgressFlag || RightHasInProgressFlag)
            {
                LaunchReceiverUpdateFailedDialog();
                return;
            }

            CancelChangesAndClose();
        }

        /// <summary>
        /// This is public so it can be called from outside. Unlike RollbackChanges, it cancels
        /// pending receiver changes on both sides whatever the current side is.
        /// </summary>
        public void CancelChangesAndClose()
        {
            if (PendingReceiverChangeAvailable)
            {
                _LeftFI.ReceiverChangeSideManager.CancelPendingChanges();
                _RightFI.ReceiverChangeSideManager.CancelPendingChanges();
            }

            // A dirty transaction is rolled back, which also rebinds changed sides and refreshes
            // the receiver state. A clean one is simply aborted.
            if (_TransactionStillActive)
            {
                if (_IsDirty)
                {
                    RollbackChanges();
                }
                else
                {
                    GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                }
                _TransactionStillActive = false;

            }

            if (_InitialNavigationProvider.IsInitial)
            {
                ClearReceiverChangeFlags();
                // These flags come from the last RefreshInProgress. ClearReceiverChangeFlags does
                // not change them, so a flagged side still routes to the receiver screen.
                if (LeftHasInProgressFlag || RightHasInProgressFlag)
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Receivers;
                else
                    _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Features;
            }
            else
            {
                _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.Programming;
            }

            FireCloseCommandExecuted();
        }

        /// <summary>
        /// This is raised by every path that closes the dialog: OK, Close, Cancel and the failure
        /// dialog's Cancel.
        /// </summary>
        public event EventHandler CloseCommandExecuted;

        private void FireCloseCommandExecuted()
        {
            if (CloseCommandExecuted != null)
                CloseCommandExecuted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribers decide whether feature data may be cleared. The first subscriber to set
        /// Cancel does not stop the others from being called.
        /// </summary>
        public event EventHandler<ClearingFeaturesEventArgs> ConfirmClearingData;

        /// <summary>
        /// With no subscriber, clearing proceeds without asking.
        /// </summary>
        private bool OnConfirmClearingFeatureData(Side side, List<AcousticOptionsSideManager.AffectedFeature> features)
        {
            // For example, a handler that sets Cancel to true makes this return false, and
            // CanChangesBeCommitted then reports that the changes cannot be committed.
            if (ConfirmClearingData != null)
            {
                var args = new ClearingFeaturesEventArgs(side, features);
                ConfirmClearingData(this, args);
                return !args.Cancel;
            }
            return true;
        }

        #region Helpers

        /// <summary>
        /// A handler sets Cancel to refuse the clearing. Features lists every affected feature,
        /// already merged across sides.
        /// </summary>
        public class ClearingFeaturesEventArgs : CancelEventArgs
        {
            /// <summary>
            /// Side is a public mutable field. Features is readonly, but the list it refers to is
            /// the same list that CanChangesBeCommitted built.
            /// </summary>
            public Side Side;
            public readonly List<AcousticOptionsSideManager.AffectedFeature> Features;

            public ClearingFeaturesEventArgs(Side side, List<AcousticOptionsSideManager.AffectedFeature> features)
            {
                Side = side;
                Features = features;
            }
        }

        /// <summary>
        /// A missing instrument is never a transmitter. These checks keep CROS transmitters out of
        /// empty-option handling, receiver images and update binding.
        /// </summary>
        private bool IsLeftCrosTransmitter()
        {
            return _LeftFI.Instrument != null && _LeftFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter;
        }

        private bool IsRightCrosTransmitter()
        {
            return _RightFI.Instrument != null &&
                   _RightFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter;
        }

        /// <summary>
        /// Vent text defaults to the plain vent. A tube on a BTE or RIC side that supports the
        /// prompt shows closed vent and the info button; an earbud shows earbud text.
        /// </summary>
        private void RefreshEarpieceRelatedUIComponents()
        {
            // The info button starts collapsed and either side can make it visible. One tube side
            // is enough to show it.
            ShowInfoButton = Visibility.Collapsed;
            //Set the vent display text
            LeftVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsVent);
            LeftVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsVentTooltip);
            // Only BTE and RIC sides can change the default vent text. Custom and absent sides
            // keep the plain vent strings.
            if (LeftDeviceType == DeviceType.BTE || LeftDeviceType == DeviceType.RIC)
            {
                if (_LeftFI.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Tube && LeftSupportsCoburn && LeftDeviceType != DeviceType.Custom)
                {
                    LeftVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsClosedVent);
                    ShowInfoButton = Visibility.Visible;
                }
                else if (_LeftFI.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Earbud)
                {
                    LeftVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsEarbud);
                    LeftVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsEarbudToolTip);
                }
            }

            // The right side repeats the left logic on its own fields. The left result for
            // ShowInfoButton is kept unless the right side also sets it visible.
            RightVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsVent);
            RightVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsVentTooltip);
            if (RightDeviceType == DeviceType.BTE || RightDeviceType == DeviceType.RIC)
            {
                if (_RightFI.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Tube && RightSupportsCoburn && RightDeviceType != DeviceType.Custom)
                {
                    RightVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsClosedVent);
                    ShowInfoButton = Visibility.Visible;
                }
                else if (_RightFI.AcousticOptionSideManager.SelectedAcousticOption.EarpieceType == EarpieceType.Earbud)
                {
                    RightVentText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsEarbud);
                    RightVentToolTip = UITranslator.GetString(InspireStringEnums.InspireStringKeys.AcousticOptionsEarbudToolTip);
                }
            }

            // ShowInfoButton has no notifying setter, so the change is raised once after both
            // sides are decided.
            RaisePropertyChanged(() => ShowInfoButton);
        }

        private void SetEarpieceVisibility()
        {
            // The earpiece row is shown only on sides that support the prompt and are a BTE or a
            // RIC.
            RightEarpieceVisibility = _RightFI.Instrument != null && _RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoBurNRICReceiverChangePrompt)
                                    && (_RightFI.AcousticOptionSideManager.IsInstrumentABTE || _RightFI.ReceiverChangeSideManager.IsARic)
                                    ? Visibility.Visible : Visibility.Collapsed;

            LeftEarpieceVisibility = _LeftFI.Instrument != null && _LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoBurNRICReceiverChangePrompt)
                                   && (_LeftFI.AcousticOptionSideManager.IsInstrumentABTE || _LeftFI.ReceiverChangeSideManager.IsARic) 
                                   ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// GetDeviceType maps a missing instrument to None, so the image and receiver-image code
        /// leaves that side empty.
        /// </summary>
        private void SetDeviceTypes()
        {
            RightDeviceType = GetDeviceType(_RightFI.Instrument);
            LeftDeviceType = GetDeviceType(_LeftFI.Instrument);
        }

        /// <summary>
        /// This picks a packaged picture by shell code, product family and style, or falls back to
        /// the generically drawn picture. useMirrorImage reports whether the caller should flip the
        /// image, and it is true only for a packaged picture on the left side.
        /// </summary>
        public static ImageSource GetDeviceImage(FittingInstrument fittingInstrument, Side side, out bool useMirrorImage)
        {
            useMirrorImage = false;
            // Without an instrument there is no picture and no mirroring.
            if (fittingInstrument.Instrument == null)
                return null;

            // An empty path means no packaged picture was chosen and the generic picture is used.
            var path = string.Empty;

            var instConfiguration = fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig;
            // Packaged images are chosen only for the IBE105 shell, or for ITC101 when the
            // selected connector is RIC. All other shells use the generic picture.
            if (instConfiguration.ShellCode == ShellCode.IBE105 ||
                (instConfiguration.ShellCode == ShellCode.ITC101 && fittingInstrument.AcousticOptionSideManager.SelectedAcousticOption?.ConnectorType == Connector.RIC))
            {
                // The family tests are checked in order and the first match sets the file name.
                // Within some families the shell code, style, gain or a circuit feature picks
                // between files. A family with no matching style or shell leaves the path empty.
                if (instConfiguration.ProductFamily.IsGorillaProductFamily())
                    path = instConfiguration.ShellCode == ShellCode.ITC101
                        ? (instConfiguration.Style == Style.BTEMini ? "gorilla miniBTE312.png" : "gorilla bte13.png")
                        : (instConfiguration.ShellCode == ShellCode.IBE105 ? "xino microRIC312.png" : null);
                else if (instConfiguration.ProductFamily.IsIbexProductFamily() ||
                         instConfiguration.ProductFamily.IsIbexMandarinProductFamily() ||
                         instConfiguration.ProductFamily.IsImpalaProductFamily())
                    path = "ibeximpala.png";
                else if (instConfiguration.ProductFamily.IsOpalTwoProductFamily() ||
                         instConfiguration.ProductFamily.IsTopazFourProductFamily() ||
                         instConfiguration.ProductFamily.IsTopazFourMandarinProductFamily())
                {
                    // This switch has no default. Any other style leaves the path empty, so the
                    // placeholder or generic picture is used instead.
                    switch (instConfiguration.Style)
                    {
                        case Style.RICStrip:
                            path = "3 series ric312.png";
                            break;
                        case Style.RICFull:
                            path = "3 series ric13.png";
                            break;
                        case Style.BTEMini:
                            path = "inchworm miniBTE312.png";
                            break;
                    }
                }
                else if (instConfiguration.ProductFamily.IsIndriProductFamily())
                {
                    // The shell code is checked first. For the other shell, a matrix gain of
                    // exactly 65 selects one BTE file and any other gain selects the other.
                    if (instConfiguration.ShellCode == ShellCode.IBE105)
                        path = "indri microRIC312.png";
                    else if (instConfiguration.Matrix.Gain == 65)
                        path = "indri BTE13.png";
                    else
                        path = "indri power BTE13.png";
                }
                else if (instConfiguration.ProductFamily.IsInchwormProductFamily() ||
                         instConfiguration.ProductFamily.IsLeechProductFamily())
                {
                    // Only the two shell codes that pass the outer test are mapped here, so both
                    // always yield a file.
                    switch (instConfiguration.ShellCode)
                    {
                        case ShellCode.ITC101:
                            path = "inchworm miniBTE312.png";
                            break;
                        case ShellCode.IBE105:
                            path = "inchworm ric312.png";
                            break;
                    }
                }
                else if (instConfiguration.ProductFamily.IsHydraProductFamily() ||
                         instConfiguration.ProductFamily.IsJaguarProductFamily())
                {
                    switch (instConfiguration.ShellCode)
                    {
                        case ShellCode.ITC101:
                            path = "halo bte13.png";
                            break;
                        case ShellCode.IBE105:
                            path = "halo ric13.png";
                            break;
                    }
                }
                else if (instConfiguration.ProductFamily.IsTeslaBasedWirelessProductFamily() ||
                         instConfiguration.ProductFamily.IsKuduOrNewtProductFamily())
                {
                    // For RICStrip, the picture also depends on whether the instrument supports
                    // the wireless cross-spatialization circuit feature. RICFull and other styles
                    // leave the path empty.
                    switch (instConfiguration.Style)
                    {
                        case Style.BTEMini:
                            path = "Koala miniBTE312.png";
                            break;
                        case Style.BTEFull:
                            path = "Koala BTE13.png";
                            break;
                        case Style.RICStrip:
                        {
                            path = fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.WirelessCrossSpatialization) ?
                                   "Milan_RIC312Rocker.png" :
                                   "Koala microRIC312.png";
                            break;
                        }
                    }
                }
                else if (instConfiguration.ProductFamily.IsLionOrNightHawkProductFamily())
                    path = instConfiguration.Style == Style.RICFull ? "lion ric13.png" : "Milan_RIC312Rocker.png";
                else if (instConfiguration.ProductFamily.IsPelvitixMedBoneProductFamily())
                    path = "medtronic_magnitude.png";
                else if (instConfiguration.ProductFamily.IsPigOrPandaProductFamily() ||
                         instConfiguration.ProductFamily.IsPythonProductFamily() ||
                         instConfiguration.ProductFamily.IsQuokkaOrQuokkaPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsQuokkaLiteProductFamily() ||
                         instConfiguration.ProductFamily.IsRaccoonOrRaccoonPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsSquirrelPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTamarinOrTamarinPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTurtlePlusProductFamily() ||
                         instConfiguration.ProductFamily.IsUrialProductFamily())
                {
                    // A BTEFull style selects the BTE picture. Every other style of these families
                    // selects the RIC picture.
                    path = instConfiguration.Style == Style.BTEFull ? "Panda_BTE13.png" : "Panda_RIC312.png";
                }
                else if (instConfiguration.ProductFamily.IsQueenOrQueenPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsQueenLiteProductFamily() ||
                         instConfiguration.ProductFamily.IsRhinoOrRhinoPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsSharkPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTakinOrTakinPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTigerPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsUnicornProductFamily())
                    path = "Queen RIC R.png";
                else if (instConfiguration.ProductFamily.IsQuailOrQuailPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsQuailLiteProductFamily() ||
                         instConfiguration.ProductFamily.IsRobinOrRobinPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsShrimpPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsToucanOrToucanPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsToadPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsUmbrellabirdProductFamily())
                {
                    path = instConfiguration.Style == Style.BTEFull ? "Panda_BTE13.png" : "Quail micro RIC.png";
                }
                else if (instConfiguration.ProductFamily.IsRabbitOrRabbitPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsSlothPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTortoiseOrTortoisePlusProductFamily() ||
                         instConfiguration.ProductFamily.IsTurkeyPlusProductFamily() ||
                         instConfiguration.ProductFamily.IsUrchinProductFamily())
                    path = "Rabbit BTE R.png";

                // For newer families without a mapped image, a placeholder is used instead of
                // falling through to the generic instrument picture.
                if (string.IsNullOrWhiteSpace(path) && instConfiguration.ProductFamily.IsKoalaOrNewerProductFamily())
                {
                    // The placeholder is only used inside the packaged-image branch. Shells
                    // outside it still get the generic picture.
                    path = "NoImage.png";
                }
            }

            // The mirroring flag is reset here even though it is already false on this path.
            if (string.IsNullOrWhiteSpace(path))
            {
                useMirrorImage = false;
                return GetWPFCompatibleImage(fittingInstrument.Instrument, side);
            }

            try
            {
                // Packaged images exist in one orientation, so only the left side is flagged for
                // mirroring. The generic picture is drawn per side and is never mirrored.
                if (side == Side.Left)
                    useMirrorImage = true;

                // The pack URI points into this assembly's acousticoptions/Images resource folder.
                // If creating the bitmap throws, the catch below falls back to the generic
                // picture.
                return new BitmapImage(new Uri("pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/acousticoptions/Images/" + path, UriKind.Absolute));
            }
            catch
            {
                // The fallback picture is drawn for the side, so the mirroring set for the left
                // side is undone.
                useMirrorImage = false;
                return GetWPFCompatibleImage(fittingInstrument.Instrument, side);
            }
        }

        /// <summary>
        /// When called without forceUpdate, only BTE sides get a new device image. RIC and custom
        /// pictures stay as set in SetActive.
        /// </summary>
        private void SetDeviceImages(bool forceUpdate = false)
        {
            // Outside SetActive only BTE images are refreshed, since connector and earpiece
            // changes alter only the BTE picture.
            if (RightDeviceType == DeviceType.BTE || forceUpdate)
            {
                // GetDeviceImage never flags the right side for mirroring, so the out value is not
                // used here.
                bool useMirrorImage;
                RightDeviceImage = GetDeviceImage(_RightFI, Side.Right, out useMirrorImage);
            }

            if (LeftDeviceType == DeviceType.BTE || forceUpdate)
            {
                var useMirrorImage = false;
                LeftDeviceImage = GetDeviceImage(_LeftFI, Side.Left, out useMirrorImage);
                ShouldMirrorLeftImage = useMirrorImage;
            }
        }

        /// <summary>
        /// Each side's receiver picture is chosen from its device type and current selections. RIC
        /// and BTE use separate mappings, and any other type gets no picture.
        /// </summary>
        private void SetReceiverImages()
        {
            // No receiver picture is shown on a side that is absent, flagged in progress, lacks
            // the prompt feature, or is a CROS transmitter.
            if (_LeftFI.Instrument == null || LeftHasInProgressFlag || !_LeftFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoBurNRICReceiverChangePrompt) ||
                _LeftFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                LeftReceiverImage = null;
            else
            {
                // A custom or absent device type yields no receiver picture even when the feature
                // is supported.
                switch (LeftDeviceType)
                {
                    case DeviceType.RIC:
                        LeftReceiverImage = GetReceiverImageForRIC(LeftSideViewModel);
                        break;

                    case DeviceType.BTE:
                        LeftReceiverImage = GetReceiverImageForBTE(LeftSideViewModel);
                        break;

                    default:
                        LeftReceiverImage = null;
                        break;
                }
            }

            if (_RightFI.Instrument == null || RightHasInProgressFlag || !_RightFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CoBurNRICReceiverChangePrompt) ||
                _RightFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                RightReceiverImage = null;
            else
            {
                switch (RightDeviceType)
                {
                    case DeviceType.RIC:
                        RightReceiverImage = GetReceiverImageForRIC(RightSideViewModel);
                        break;

                    case DeviceType.BTE:
                        RightReceiverImage = GetReceiverImageForBTE(RightSideViewModel);
                        break;

                    default:
                        RightReceiverImage = null;
                        break;
                }
            }
        }

        /// <summary>
        /// This returns null when no earpiece is selected. With a RIC connector, it also returns
        /// null when the earpiece or earbud type has no mapped picture.
        /// </summary>
        private ImageSource GetReceiverImageForBTE(AcousticOptionsSideViewModel sideVM)
        {
            if (sideVM.SelectedEarpiece != null)
            {
                // On a BTE, a RIC connector selects a thin-tube picture based on earpiece and
                // earbud. Any other connector always shows the earhook picture.
                if ((Connector)sideVM.SelectedConnector.Key == Connector.RIC)
                {
                    // Only the closed dome and the earbud are mapped for a RIC connector on a BTE.
                    // Other earpiece types fall to the null return.
                    switch ((EarpieceType)sideVM.SelectedEarpiece.Key)
                    {
                        case EarpieceType.DomeClosed:
                            return new BitmapImage(new Uri("Images/bte_thintube_earmold.png", UriKind.Relative));

                        case EarpieceType.Earbud:
                            // For an earbud, the vent selection holds an EarbudType key, the same
                            // case that BuildDataTrackingItem checks for, so it is cast to choose
                            // the earbud picture.
                            switch ((EarbudType)sideVM.SelectedVent.Key)
                            {
                                case EarbudType.Occluded:
                                    return new BitmapImage(new Uri("Images/earbud_comfort_Occluded.png", UriKind.Relative));

                                case EarbudType.Open:
                                    return new BitmapImage(new Uri("Images/earbud_comfort_Open.png", UriKind.Relative));

                                case EarbudType.Power:
                                    return new BitmapImage(new Uri("Images/earbud_Powerdome.png", UriKind.Relative));

                                case EarbudType.Sleeve:
                                    return new BitmapImage(new Uri("Images/earbud_Sleeve.png", UriKind.Relative));
                            }

                            // An unmapped earbud type leaves the switch and returns null.
                            break;
                    }
                }
                else
                    return new BitmapImage(new Uri("Images/bte_earhook_earmold.png", UriKind.Relative));
            }
            return null;
        }

        /// <summary>
        /// This maps a RIC side's earpiece to a picture. The thin tube and the closed dome share
        /// one picture, and the C-shell has its own.
        /// </summary>
        private ImageSource GetReceiverImageForRIC(AcousticOptionsSideViewModel sideVM)
        {
            if (sideVM.SelectedEarpiece != null)
            {
                switch ((EarpieceType)sideVM.SelectedEarpiece.Key)
                {
                    case EarpieceType.ThinTube:
                        return new BitmapImage(new Uri("Images/earmold_RIC.png", UriKind.Relative));

                    case EarpieceType.CShell:
                        return new BitmapImage(new Uri("Images/earmold_RIC_HR.png", UriKind.Relative));

                    case EarpieceType.DomeClosed:
                        return new BitmapImage(new Uri("Images/earmold_RIC.png", UriKind.Relative));

                    case EarpieceType.Earbud:
                        switch ((EarbudType)sideVM.SelectedVent.Key)
                        {
                            case EarbudType.Occluded:
                                return new BitmapImage(new Uri("Images/earbud_comfort_Occluded.png", UriKind.Relative));

                            case EarbudType.Open:
                                return new BitmapImage(new Uri("Images/earbud_comfort_Open.png", UriKind.Relative));

                            case EarbudType.Power:
                                return new BitmapImage(new Uri("Images/earbud_Powerdome.png", UriKind.Relative));

                            case EarbudType.Sleeve:
                                return new BitmapImage(new Uri("Images/earbud_Sleeve.png", UriKind.Relative));
                        }
                        break;
                }
            }
            // No earpiece, or an unmapped earpiece or earbud type, gives no receiver picture.
            return null;
        }

        /// <summary>
        /// This builds a bitmap from the small instrument picture that Pictures writes into a
        /// memory stream. The stream and writer are passed by reference, and the stream becomes the
        /// bitmap's source between BeginInit and EndInit.
        /// </summary>
        public static BitmapImage GetWPFCompatibleImage(IAudiologyInstrument instrument, Side side)
        {
            var src = new BitmapImage();
            src.BeginInit();
            var stream = new MemoryStream();
            BinaryWriter binaryWriter = null;
            Pictures.GetInstrumentImageSmall(instrument.Definition.AudiologyInstrumentConfig, side, ref stream,
                                             ref binaryWriter);
            // The stream is rewound because the picture writer leaves it positioned at the end.
            stream.Seek(0, SeekOrigin.Begin);
            src.StreamSource = stream;
            src.EndInit();
            return src;
        }

        /// <summary>
        /// Any style that is not a listed BTE or RIC style counts as Custom, and so does a missing
        /// instrument (returned as None).
        /// </summary>
        private DeviceType GetDeviceType(IAudiologyInstrument instrument)
        {
            // A missing instrument maps to None, not Custom. The BTE and RIC branches elsewhere
            // therefore skip it.
            if (instrument == null)
                return DeviceType.None;
            // Three BTE styles and three RIC styles are recognised. For example, RICStripC4 gives
            // RIC and BTEPower gives BTE.
            switch (instrument.Definition.AudiologyInstrumentConfig.Style)
            {
                case Style.BTEPower:
                case Style.BTEMini:
                case Style.BTEFull:
                   return DeviceType.BTE;

                case Style.RICStripC4:
                case Style.RICStrip:
                case Style.RICFull:
                    return DeviceType.RIC;

                default:
                    return DeviceType.Custom;
            }
        }

        /// <summary>
        /// This reads the flags from the fitting MDAs and marks the non-transmitter flagged sides
        /// with an empty option and an incomplete change. It only ever sets these markers to true
        /// and never resets them to false.
        /// </summary>
        private void RefreshInProgress()
        {
            var inProgressFlags = GetReceiverChangeInProgressFlag();
            // A CROS transmitter side never gets the empty option or the incomplete-change marker,
            // even if its flag is set.
            if (inProgressFlags.IsSideIncluded(Side.Right) && !IsRightCrosTransmitter())
            {
                _RightViewModel.ShowEmptyOption = true;
                _RightReceiverUpdateVM.IncompleteChange = true;
            }

            if (inProgressFlags.IsSideIncluded(Side.Left) && !IsLeftCrosTransmitter())
            {
                _LeftViewModel.ShowEmptyOption = true;
                _LeftReceiverUpdateVM.IncompleteChange = true;
            }

            // The flag side is stored even for a CROS transmitter side, so OK is still blocked and
            // Update still shown for it.
            InProgressFlagSide = inProgressFlags;
            RaisePropertyChanged(() => InProgressFlagSide);
            RaisePropertyChanged(() => RightHasInProgressFlag);
            RaisePropertyChanged(() => LeftHasInProgressFlag);
        }

        /// <summary>
        /// The in-progress sides are combined from each fitting MDA. For example, left true and
        /// right true gives Both, and left missing with right true gives Right.
        /// </summary>
        private Side GetReceiverChangeInProgressFlag()
        {
            Side result = Side.None;
            IAudiologyInstrument instToCheck = _LeftFI.Instrument;
            if (instToCheck != null)
            {
                // An MDA that is not IFittingMdaV1, or a flag that is false or unset, leaves the
                // side out of the result.
                IFittingMdaV1 fittingMda = instToCheck.FittingMDA as IFittingMdaV1;
                if (fittingMda != null && fittingMda.ReceiverChangeInProgress == true)
                    result = Side.Left;
            }
            instToCheck = _RightFI.Instrument;
            if (instToCheck != null)
            {
                IFittingMdaV1 fittingMda = instToCheck.FittingMDA as IFittingMdaV1;
                if (fittingMda != null && fittingMda.ReceiverChangeInProgress == true)
                    result = result == Side.Left ? Side.Both : Side.Right;
            }
            return result;
        }

        private Side GetReceiverChangePromptOccurred()
        {
            // SideHelper accumulates each added side, so adding Left and Right yields the combined
            // side.
            var sides = new SideHelper();
            IAudiologyInstrument instToCheck = _LeftFI.Instrument;
            if (instToCheck != null)
            {
                IFittingMdaV1 fittingMda = instToCheck.FittingMDA as IFittingMdaV1;
                // Only an explicit false counts. A missing or non-V1 MDA leaves the side out, so
                // the recommended receiver is not forced on it.
                if (fittingMda != null && fittingMda.ReceiverChangePromptOccurred == false)
                    sides.Add(Side.Left);
            }
            instToCheck = _RightFI.Instrument;
            if (instToCheck != null)
            {
                IFittingMdaV1 fittingMda = instToCheck.FittingMDA as IFittingMdaV1;
                if (fittingMda != null && fittingMda.ReceiverChangePromptOccurred == false)
                    sides.Add(Side.Right);
            }
            return sides.Side;
        }

        /// <summary>
        /// The loop walks single sides and stops at the first side that reports any of the three
        /// features, keeping the highest level reached so far. For example, a first side with only
        /// auto acclimatization gives 1, and the second side is not examined.
        /// </summary>
        private int GetInstrumentLevel(SideHelper descriptionSideHelper)
        {
            int instrumentLevel = 0;
            foreach (Side side in descriptionSideHelper.SingleSideIterator)
            {
                // The instrument for each iterated side is used without a null check, so every
                // side in the helper must have an instrument.
                var instrument = GetInstrument(side).Instrument;
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TrainableTinnitusWaveform))
                {
                    instrumentLevel = 3;
                    break;
                }

                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMasker) ||
                    instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SPTinnitusMasker))
                {
                    instrumentLevel = Math.Max(instrumentLevel, 2);
                    break;
                }
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                {
                    instrumentLevel = Math.Max(instrumentLevel, 1);
                    break;
                }
            }
            return instrumentLevel;
        }

        /// <summary>
        /// Despite the name, this marks both the prompt-occurred flag and the vent flag as true on
        /// the fitting MDA of each side included in CurrentSide. For example, CurrentSide Right
        /// marks only the right MDA.
        /// </summary>
        private void ClearReceiverChangeFlags()
        {
            if (CurrentSide.IsSideIncluded(Side.Left))
            {
                ((IFittingMdaV1)_LeftFI.Instrument.FittingMDA).ReceiverChangePromptOccurred = true;
                ((IFittingMdaV1)_LeftFI.Instrument.FittingMDA).VentSetByInspire = true;
            }
            if (CurrentSide.IsSideIncluded(Side.Right))
            {
                ((IFittingMdaV1)_RightFI.Instrument.FittingMDA).ReceiverChangePromptOccurred = true;
                ((IFittingMdaV1)_RightFI.Instrument.FittingMDA).VentSetByInspire = true;
            }
        }

        /// <summary>
        /// This runs only on the initial-fitting OK path. It clears cached self check data on BTEs
        /// of the current sides and writes both self-diagnosis blocks back through the
        /// communications agent.
        /// </summary>
        private void SetSelfCheck3BaseLineDataForBTEs()
        {
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                if (CurrentSide.IsSideIncluded(side))
                {
                    // The instrument is cast to the HIA instrument type to reach
                    // ClearSelfCheckData before the write.
                    IAudiologyInstrument instrument = GetInstrument(side).Instrument;
                    // Only BTEs with self check on the current sides have their baseline data
                    // cleared.
                    if (instrument.Has(AudiologyFeature.SelfDiagnostics) &&
                        GetDeviceType(instrument) == DeviceType.BTE)
                    {
                        (instrument as Zenrovio.Hia.Audiology.InstrumentBase.Hia.HIAInstrument).ClearSelfCheckData();
                        // The communications agent supplies the per-side instrument handle and the
                        // programming service used for the write.
                        Zenrovio.Hia.Audiology.Communications.CommunicationAgent comm = Zenrovio.Inspire.Framework.Communications.CommunicationsMgr.CurrentManagerInstance.Agent;
                        Zenrovio.Hia.Audiology.Communications.Instrument commInst = comm.GetInstrument(side);
                        // Both self-diagnosis content blocks are written, so the cleared data
                        // reaches the instrument as well as the cache.
                        Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes contentType = Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.SelfDiagnosis2Data | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.SelfDiagnosis3Data;
                        Zenrovio.Hia.Audiology.Communications.IProgrammingService programmingService = comm.GetInitializedProgrammingService();
                        Zenrovio.Hia.Audiology.Communications.IAudiologyInstrumentHandle handle = commInst.HiaAudiologyInstrumentHandle;
                        Zenrovio.Hia.Audiology.Communications.WriteTransactionInstructions writeInstructions = new Zenrovio.Hia.Audiology.Communications.WriteTransactionInstructions(side, contentType, Zenrovio.Hia.Audiology.Communications.InstrumentWriteOptions.CommitToInstrument | Zenrovio.Hia.Audiology.Communications.InstrumentWriteOptions.UpdateCacheOnly);
                        // The write transaction is captured from the firmware definition for the
                        // handle, then executed by the programming service.
                        Zenrovio.Hia.Audiology.Communications.IInstrumentWriteTransaction writeTransaction = commInst.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(handle, writeInstructions);
                        programmingService.WriteTransaction(handle, writeTransaction);
                    }
                }
            }
        }

        /// <summary>
        /// This undoes the transaction and rebinds any side whose selection now differs from the
        /// instrument's option. It cancels pending receiver changes on the current sides, then
        /// refreshes the state, buttons and receiver images.
        /// </summary>
        private void RollbackChanges()
        {
            // The rollback must come first, because the comparisons below read the selections as
            // they are after the undo.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
            // A side is rebound only when its selection differs from the instrument's option after
            // rollback. An unchanged side keeps its lists.
            if (_LeftFI.Instrument != null && _LeftFI.AcousticOptionSideManager.SelectedAcousticOption != _LeftFI.AcousticOptionSideManager.InstrumentAcousticOption)
            {
                _LeftFI.AcousticOptionSideManager.ReBindToInstrument();
                _LeftViewModel.BuildLists();
            }

            if (_RightFI.Instrument != null && _RightFI.AcousticOptionSideManager.SelectedAcousticOption != _RightFI.AcousticOptionSideManager.InstrumentAcousticOption)
            {
                _RightFI.AcousticOptionSideManager.ReBindToInstrument();
                _RightViewModel.BuildLists();
            }
            // Pending receiver changes are cancelled only on the sides included in the current
            // side.
            if (PendingReceiverChangeAvailable)
            {
                if (CurrentSide.IsSideIncluded(Side.Right))
                    _RightFI.ReceiverChangeSideManager.CancelPendingChanges();
                if (CurrentSide.IsSideIncluded(Side.Left))
                    _LeftFI.ReceiverChangeSideManager.CancelPendingChanges();
            }

            // Pending changes are cancelled before this refresh, so the recomputed state reflects
            // what remains.
            RefreshRICReceiverState();

            RefreshButtonState();
            SetReceiverImages();
        }

        /// <summary>
        /// This returns true when committing may proceed. As a side effect, fitting data is cleared
        /// on the sides that reported affected features once clearing is accepted. It returns false
        /// only when a ConfirmClearingData handler set Cancel.
        /// </summary>
        public bool CanChangesBeCommitted()
        {
            var acceptChanges = false;
            // The flag is reset on every call, whatever the outcome.
            LaunchReceiverUpdate = false;

            IAcousticOption currentRightSelectedOption = _RightFI.AcousticOptionSideManager.SelectedAcousticOption;
            IAcousticOption currentLeftSelectedOption = _LeftFI.AcousticOptionSideManager.SelectedAcousticOption;


            // With no selection change and nothing pending, changes are accepted and no prompt is
            // shown.
            if (currentRightSelectedOption == _RightOriginalChoice &&
                currentLeftSelectedOption == _LeftOriginalChoice && !PendingReceiverChangeAvailable)
            {
                acceptChanges = true;
            }
            else
            {
                // A side is only examined when it is in the current side and has a changed
                // selection or a pending receiver change.
                Side affectedSideForClearingFeature = Side.None;
                // Despite its name, leftList ends up as the merged list of affected features from
                // both examined sides.
                List<AcousticOptionsSideManager.AffectedFeature> leftList = new List<AcousticOptionsSideManager.AffectedFeature>();
                
                if ((CurrentSide == Side.Left || CurrentSide == Side.Both) &&
                    (currentLeftSelectedOption != _LeftOriginalChoice ||
                    _LeftFI.ReceiverChangeSideManager.PendingChangeMatrix != null ||
                    _LeftFI.ReceiverChangeSideManager.PendingChangeReceiverType != RICReceiverTypeEnum.None))
                {
                    List<AcousticOptionsSideManager.AffectedFeature> leftFeaures = _LeftFI.AcousticOptionSideManager.GetFeaturesToClear();
                    if (leftFeaures.Count > 0)
                    {
                        //not currently supporting two different types of self check in InSpire
                        foreach (AcousticOptionsSideManager.AffectedFeature item in leftFeaures)
                        {
                            leftList.Add(item);
                        }

                        // The left side is recorded only when it reported at least one feature.
                        affectedSideForClearingFeature = Side.Left;
                    }
                }
                if ((CurrentSide == Side.Right || CurrentSide == Side.Both) &&
                    (currentRightSelectedOption != _RightOriginalChoice ||
                    _RightFI.ReceiverChangeSideManager.PendingChangeMatrix != null ||
                    _RightFI.ReceiverChangeSideManager.PendingChangeReceiverType != RICReceiverTypeEnum.None))
                {
                    // This count records whether the left side contributed anything. Example: left
                    // gives [SelfCheck] and right gives [SelfCheck], so the side becomes Both even
                    // though no new item is added.
                    int initialLeftListCount = leftList.Count;
                    List<AcousticOptionsSideManager.AffectedFeature> rightFeatures = _RightFI.AcousticOptionSideManager.GetFeaturesToClear();
                    if (rightFeatures.Count > 0)
                    {
                        foreach (AcousticOptionsSideManager.AffectedFeature item in rightFeatures)
                        {
                            // The list is a merged set, so the prompt names each feature once when
                            // both sides report it.
                            if (!leftList.Contains(item))
                            {
                                leftList.Add(item);
                            }
                            // This assignment runs for every right-side item. Any non-empty right
                            // list therefore marks Both when the left contributed anything, and
                            // Right otherwise.
                            if (initialLeftListCount > 0)
                            {
                                affectedSideForClearingFeature = Side.Both;
                            }
                            else {
                                affectedSideForClearingFeature = Side.Right;
                            }
                        }   
                    }
                }

                if (leftList.Count > 0)
                {
                    // Now we need to check to see if we need a prompt
                    List<AcousticOptionsSideManager.AffectedFeature> lstToCheck = new List<AcousticOptionsSideManager.AffectedFeature>(leftList);

                    // Don't check for baseline Jan 2014 data, since we are not going to clear it
                    if (this.IsSelfCheck3Supported() &&
                        leftList.Contains(AcousticOptionsSideManager.AffectedFeature.SelfCheck) &&
                        !this.IsSelfCheck3DataAvailableToClear())
                    {
                        lstToCheck.Remove(AcousticOptionsSideManager.AffectedFeature.SelfCheck);
                    }

                    if (lstToCheck.Count > 0)
                    {
                        // The return value is false when a handler set Cancel. In that case
                        // nothing is cleared and the caller rolls back.
                        acceptChanges = this.OnConfirmClearingFeatureData(affectedSideForClearingFeature, lstToCheck);
                    }
                    else
                    {
                        acceptChanges = true;
                    }

                    // The clearing side comes from the feature collection above. A side with no
                    // reported features is not cleared, even if its selection changed.
                    if (leftList.Count > 0 && acceptChanges)
                    {
                        // Data is cleared only on the sides that reported features. Each side is
                        // cleared against its current selection.
                        switch (affectedSideForClearingFeature)
                        {
                            case Side.Both:
                                {
                                    _LeftFI.AcousticOptionSideManager.ClearFittingData(false, _LeftFI.AcousticOptionSideManager.SelectedAcousticOption);
                                    _RightFI.AcousticOptionSideManager.ClearFittingData(false, _RightFI.AcousticOptionSideManager.SelectedAcousticOption);
                                    break;
                                }
                            case Side.Left:
                                _LeftFI.AcousticOptionSideManager.ClearFittingData(false, _LeftFI.AcousticOptionSideManager.SelectedAcousticOption);
                                break;
                            case Side.Right:
                                _RightFI.AcousticOptionSideManager.ClearFittingData(false, _RightFI.AcousticOptionSideManager.SelectedAcousticOption);
                                break;
                        }
                    }
                }
                else
                {
                    // Changes with no affected features are accepted without prompting or
                    // clearing.
                    acceptChanges = true;
                }
            }
            return acceptChanges;
        }

        #region 7297 Clear self check data
        /// <summary>
        /// This is true when any side in CurrentSide supports self diagnostics.
        /// </summary>
        private bool IsSelfCheck3Supported()
        {
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                if (CurrentSide.IsSideIncluded(side) && GetInstrument(side).Instrument.Has(AudiologyFeature.SelfDiagnostics))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The results of the current sides are OR-ed, so one side with data to clear is enough.
        /// The local is named acceptChanges but holds that combined result.
        /// </summary>
        private bool IsSelfCheck3DataAvailableToClear()
        {
            bool acceptChanges = false;
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                if (CurrentSide.IsSideIncluded(side))
                {
                    acceptChanges |= GetInstrument(side).AcousticOptionSideManager.IsSelfCheck3DataAvailableToClear();
                }
            }
            return acceptChanges;
        }
        #endregion

        /// <summary>
        /// This ends the undo transaction, sends tracking for changed sides that support the
        /// prompt, and clears the undo stacks when any selection changed. It is public and can be
        /// called without CanChangesBeCommitted.
        /// </summary>
        public void CommitAcousticOptionsChanges()
        {
            // The transaction ends first, so later code in the dialog does not add to it. Close
            // and Cancel then find _TransactionStillActive false and do not roll back.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();
            _TransactionStillActive = false;

            IAcousticOption currentRightSelectedOption = _RightFI.AcousticOptionSideManager.SelectedAcousticOption;
            IAcousticOption currentLeftSelectedOption = _LeftFI.AcousticOptionSideManager.SelectedAcousticOption;

            // Tracking is sent only for sides that support the prompt and whose selection changed.
            if (RightSupportsCoburn && currentRightSelectedOption != _RightOriginalChoice)
                Zenrovio.DataTracking.TrackData.TrackAcousticOptionsChanged(BuildDataTrackingItem(_RightViewModel, _RightDeviceType), Side.Right.ToString());

            if (LeftSupportsCoburn && currentLeftSelectedOption != _LeftOriginalChoice)
                Zenrovio.DataTracking.TrackData.TrackAcousticOptionsChanged(BuildDataTrackingItem(_LeftViewModel, _LeftDeviceType), Side.Left.ToString());

            if (currentRightSelectedOption != _RightOriginalChoice || currentLeftSelectedOption != _LeftOriginalChoice)
            {
                // The undo stacks are cleared only when a selection differs from the one captured
                // at activation. Undo then cannot step back across a committed acoustic change.
                GlobalFittingData.Instance.UndoMgr.ClearStacks();
            }
        }

        /// <summary>
        /// The display name passed to the update manager is built from the product line, firmware
        /// configuration and style.
        /// </summary>
        private string GetInstrumentName(IAudiologyInstrument inst)
        {
            return CommonFittingDataFunctions.GetInstrumentName(inst.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, inst.FirmwareConfig, inst.Definition.AudiologyInstrumentConfig.Style);
        }

        /// <summary>
        /// This builds the per-side change data for RIC sides that need an update, marks the prompt
        /// flags, enters Updating and starts the manager. If the manager does not start, the setup
        /// is undone.
        /// </summary>
        public void PerformReceiverUpdate()
        {
            // The handler is detached from the previous manager before it is replaced, so only the
            // newest manager can report completion.
            if (_updateManager != null)
            {
                _updateManager.UpdateCompleted -= new EventHandler(UpdateManager_UpdateCompleted);
            }

            // The Has checks use null-conditional calls, so an absent side never counts as
            // supporting the feature.
            if (_RightFI?.Instrument?.Has(AudiologyFeature.Omnido) == true ||
                _LeftFI?.Instrument?.Has(AudiologyFeature.Omnido) == true)
            {
                // unload custom memory bank after writing memory bank A to instrument so we don't accidentally revert the change
                CloudFittingFunctions.UnloadCustomMemoryFromFittingInstruments(_LeftFI, _RightFI);
            }

            // Only an initial fitting passes the in-progress sides to the update manager. A
            // follow-up session passes Side.None, even if a flag is set.
            _updateManager = new ReceiverUpdatingManager(FittingDataManager, _RightReceiverUpdateVM, _LeftReceiverUpdateVM, IsInitialFitting ? InProgressFlagSide : Side.None);
            // Completion is handled by UpdateManager_UpdateCompleted, which detaches itself.
            _updateManager.UpdateCompleted += new EventHandler(UpdateManager_UpdateCompleted);
            // setup the data to update the receivers
            Dictionary<Side, ReceiverChangeData> changeData = new Dictionary<Side, ReceiverChangeData>();
            // A right side gets an entry only when it is a RIC and is either flagged or has a
            // pending matrix that differs from the current one.
            if (_RightFI.Instrument != null && _RightFI.ReceiverChangeSideManager.IsARic)
            {
                if (RightHasInProgressFlag || (_RightFI.ReceiverChangeSideManager.PendingChangeMatrix != null &&
                                               _RightFI.ReceiverChangeSideManager.PendingChangeMatrix !=
                                               _RightFI.ReceiverChangeSideManager.CurrentMatrix))
                {
                    // clone the instrument to use to launch HAP (only if not parked already).
                    if (_RightCloneForReceiverChange == null)
                    {
                        // This flag is read from the live instrument before cloning and written
                        // onto the clone's MDA. The clone then carries the value the live
                        // instrument had at this point.
                        var showExpMgr = ((IFittingMdaV1)_RightFI.Instrument.FittingMDA).ShouldShowExperienceManagerDialog;
                        // The clone is made through ICloneable and handed to the update. The live
                        // instrument stays bound to the dialog.
                        _RightCloneForReceiverChange = (IAudiologyInstrument)((ICloneable)_RightFI.Instrument).Clone();
                        ((IFittingMdaV1)_RightCloneForReceiverChange.FittingMDA).ShouldShowExperienceManagerDialog = showExpMgr;
                    }
                    // The entry passes the display matrix and display receiver type as the target
                    // and the current acoustic selection. A flagged side passes null as its
                    // current matrix.
                    changeData.Add(Side.Right, new ReceiverChangeData(GetInstrumentName(_RightFI.Instrument),
                                                                      RightHasInProgressFlag
                                                                          ? null
                                                                          : _RightFI.ReceiverChangeSideManager.CurrentMatrix,
                                                                      _RightFI.ReceiverChangeSideManager.DisplayMatrix,
                                                                      _RightCloneForReceiverChange, 
                                                                      _RightFI.ReceiverChangeSideManager.DisplayReceiverType,
                                                                      _RightFI.AcousticOptionSideManager.SelectedAcousticOption));
                    // unbind audiology object events during the update
                    _RightFI.AcousticOptionSideManager.UnBindAudiologyEvents();
                }
            }
            // Only a RIC with an in-progress flag, or with a pending matrix that differs from the
            // current one, gets an entry. A side without an entry is left out of the update and
            // keeps its audiology events bound.
            if (_LeftFI.Instrument != null && _LeftFI.ReceiverChangeSideManager.IsARic)
            {
                if (LeftHasInProgressFlag || (_LeftFI.ReceiverChangeSideManager.PendingChangeMatrix != null && 
                                               _LeftFI.ReceiverChangeSideManager.PendingChangeMatrix != 
                                               _LeftFI.ReceiverChangeSideManager.CurrentMatrix))
                {
                    // clone the instrument to use to launch HAP (only if not parked already).
                    if (_LeftCloneForReceiverChange == null)
                    {
                        var showExpMgr = ((IFittingMdaV1)_LeftFI.Instrument.FittingMDA).ShouldShowExperienceManagerDialog;
                        _LeftCloneForReceiverChange = (IAudiologyInstrument)((ICloneable)_LeftFI.Instrument).Clone();
                        ((IFittingMdaV1)_LeftCloneForReceiverChange.FittingMDA).ShouldShowExperienceManagerDialog = showExpMgr;
                    }
                    // A side flagged as in progress passes a null current matrix. In that case its
                    // stored matrix is not treated as the starting point.
                    changeData.Add(Side.Left, new ReceiverChangeData(GetInstrumentName(_LeftFI.Instrument),
                                                                     LeftHasInProgressFlag
                                                                         ? null
                                                                         : _LeftFI.ReceiverChangeSideManager.CurrentMatrix,
                                                                     _LeftFI.ReceiverChangeSideManager.DisplayMatrix,
                                                                     _LeftCloneForReceiverChange,
                                                                     _LeftFI.ReceiverChangeSideManager.DisplayReceiverType, 
                                                                     _LeftFI.AcousticOptionSideManager.SelectedAcousticOption));
                    // unbind audiology object events during the update
                    _LeftFI.AcousticOptionSideManager.UnBindAudiologyEvents();
                }
            }
            // The prompt-occurred and vent flags are written before the update begins. They stay
            // set even when the update fails or never starts.
            ClearReceiverChangeFlags();
            // The state is set to Updating before BeginUpdate. That locks the combos and disables
            // Cancel while the manager starts.
            ReceiverUpdateState = ReceiverChangeUpdateState.Updating;
            // Other view models are deactivated for the duration of the update. They are
            // reactivated either by the failure branch below or by the completion handler.
            _receiverChangeInProgressProvider.DeactivateNonEssentialViewModels();
            // BeginUpdate receives only the sides that need changing. An empty dictionary is still
            // passed when no side qualifies.
            _updateManager.BeginUpdate(changeData);
            // BeginUpdate can return without entering Updating. The view then undoes what was set
            // up for the update: the state goes back to Pending, the other view models are
            // reactivated, and audiology events are rebound on the sides that were unbound above.
            if (_updateManager.Status != ReceiverChangeUpdateState.Updating)
            {
                ReceiverUpdateState = ReceiverChangeUpdateState.Pending;
                _receiverChangeInProgressProvider.ReactivateNonEssentialViewModels();
                if (changeData.ContainsKey(Side.Right))
                    _RightFI.AcousticOptionSideManager.BindAudiologyEvents();
                if (changeData.ContainsKey(Side.Left))
                    _LeftFI.AcousticOptionSideManager.BindAudiologyEvents();
            }
        }

        /// <summary>
        /// This asks the clinician whether to edit and retry an interrupted change. OK stays in the
        /// dialog with Pending state; Cancel closes the dialog toward the hardware screen.
        /// </summary>
        private void LaunchReceiverUpdateFailedDialog()
        {
            string message = string.Empty;
            // The message stays empty when no side is flagged. Callers invoke this only when a
            // side is flagged.
            switch (InProgressFlagSide)
            {
                case Side.Both:
                    message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.BothReceiverUpdateFailed);
                    break;
                case Side.Right:
                    message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RightReceiverUpdateFailed);
                    break;
                case Side.Left:
                    message = UITranslator.GetString(InspireStringEnums.InspireStringKeys.LeftReceiverUpdateFailed);
                    break;
            }

            // OK re-binds both update views as pending, or as None for a side still on its empty
            // option, so the clinician can retry. Cancel leaves the dialog and routes to the
            // hardware screen.
            if (SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringEnums.InspireStringKeys.EditChangesQuestion), System.Windows.Forms.MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Question, "", null, false) == "OK")
            {
                // Both update view models are unbound and rebound so the chosen status, Pending or
                // None, replaces what they held before.
                _LeftReceiverUpdateVM.Unbind();
                _RightReceiverUpdateVM.Unbind();
                _LeftReceiverUpdateVM.Bind(_LeftFI.ReceiverChangeSideManager, LeftHasInProgressFlag,
                                          (_LeftViewModel.IsEmptyOptionSelected ? ReceiverChangeUpdateState.None : ReceiverChangeUpdateState.Pending), IsLeftCrosTransmitter());
                _RightReceiverUpdateVM.Bind(_RightFI.ReceiverChangeSideManager, RightHasInProgressFlag,
                                           (_RightViewModel.IsEmptyOptionSelected ? ReceiverChangeUpdateState.None : ReceiverChangeUpdateState.Pending), IsRightCrosTransmitter());
                // Setting Pending makes Update visible and collapses OK, because a flag is still
                // set.
                ReceiverUpdateState = ReceiverChangeUpdateState.Pending;
                // force the Update and Received Status button to refresh
                RaisePropertyChanged(() => PendingReceiverMatrixAvailable);
                RaisePropertyChanged(() => PendingReceiverChangeAvailable);
                RaisePropertyChanged(() => ReceiverUpdateVisibility);
                RaisePropertyChanged(() => CancelButtonVisibility);
                RefreshButtonState();
            }
            else
            {
                // Choosing Cancel closes without rolling back or ending the transaction.
                _InitialNavigationProvider.NavigateToAfterDialog = NavigateTo.SystemHardware;
                FireCloseCommandExecuted();
            }
        }
       
        #region Private Helpers

        /// <summary>
        /// Only one CROS receiver side is synced. The right side is taken first when both report as
        /// receivers.
        /// </summary>
        private void CheckForCrosRIDOutOfSync()
        {
            // The right side is preferred when both sides report as CROS receivers.
            FittingInstrument crosFitting = (_RightFI != null && _RightFI.Instrument != null &&
                _RightFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver) ? _RightFI :
                    ((_LeftFI != null && _LeftFI.Instrument != null && _LeftFI.Instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Receiver) ? _LeftFI : null);

            if (crosFitting != null)
            {
                ReceiverChangeSideManager receiverDevice = crosFitting.ReceiverChangeSideManager;

                SyncCrosReceivers(receiverDevice);
            }
        }

        /// <summary>
        /// The other side's receiver type and matrix are set to the displayed values of this side.
        /// For example, this side showing a different matrix from the other side makes the other
        /// side change to match.
        /// </summary>
        private void SyncCrosReceivers(ReceiverChangeSideManager thisReceiverChangeSideManager)
        {
            // Syncing happens only while a resistive-ID change is pending. The other side is
            // changed only if its displayed type or matrix differs.
            if (thisReceiverChangeSideManager.IsPendingResistiveIDChange)
            {
                // OtherSide gives the opposite ear, and a missing instrument there skips the sync.
                FittingInstrument otherInstrument = GetInstrument(thisReceiverChangeSideManager.Side.OtherSide());

                if (otherInstrument?.Instrument != null)
                {
                    ReceiverChangeSideManager otherReceiverChangeSideManager = otherInstrument.ReceiverChangeSideManager;
                    if (otherReceiverChangeSideManager.DisplayMatrix != thisReceiverChangeSideManager.DisplayMatrix ||
                       otherReceiverChangeSideManager.DisplayReceiverType != thisReceiverChangeSideManager.DisplayReceiverType)
                    {
                        // ChangeReceiver takes the type and matrix together, so both are copied
                        // even when only one differs.
                        otherReceiverChangeSideManager.ChangeReceiver(thisReceiverChangeSideManager.DisplayReceiverType,
                            thisReceiverChangeSideManager.DisplayMatrix);
                    }
                }
            }
        }

        /// <summary>
        /// This marks the dialog dirty, copies the change to the left side in a binaural session,
        /// recomputes the update state for a RIC right side, and refreshes the dependent UI.
        /// </summary>
        private void _RightViewModel_AcousticSelectionChanged(object sender, AcousticSelectionChangedEventArgs e)
        {
            _IsDirty = true;
            // consecutive updates on both
            if (CurrentSide == Side.Both)
            {
                // In a binaural session a change is copied to the left side. The copy is skipped
                // while the left side shows its empty option, unless the change is the receiver
                // type. A left side that has a resistive-ID receiver keeps its own receiver type
                // and matrix.
                if (_LeftViewModel.ShowEmptyOption == false ||
                    (e.OptionChanged == DisplayedAcousticOption.ReceiverType))
                {
                    // A left side with a resistive-ID receiver still receives earpiece, vent,
                    // connector and other copied changes. Only the receiver type and matrix are
                    // held back.
                    if (_LeftFI.ReceiverChangeSideManager.ResistiveIDReceiver == null ||
                        (e.OptionChanged != DisplayedAcousticOption.ReceiverType &&
                         e.OptionChanged != DisplayedAcousticOption.ReceiverMatrix))
                        _LeftViewModel.SetAcousticOptionWithoutEvents(e.OptionChanged, e.Selection);
                }
            }

            // Only a RIC right side recomputes the state. For example, a BTE right side leaves
            // ReceiverUpdateState as it was, whatever was selected.
            if (RightDeviceType == DeviceType.RIC)
            {
                ReceiverChangeUpdateState state = ReceiverChangeUpdateState.None;
                // Any pending matrix makes the update pending. So does an interrupted change on
                // this side, or on the other side once its empty option has been replaced.
                if (PendingReceiverMatrixAvailable ||
                    InProgressFlagSide.IsSideIncluded(Side.Right) ||
                    (InProgressFlagSide.IsSideIncluded(Side.Left) && !_LeftViewModel.ShowEmptyOption))
                {
                    state = ReceiverChangeUpdateState.Pending;
                }
                ReceiverUpdateState = state;
            }
            RefreshAfterAcousticOptionsSelectionChange(e);
        }

        /// <summary>
        /// This is the left-side mirror of the right handler: it marks the dialog dirty, copies the
        /// change to the right side, recomputes the state for a RIC left side, and refreshes the
        /// dependent UI.
        /// </summary>
        private void _LeftViewModel_AcousticSelectionChanged(object sender, AcousticSelectionChangedEventArgs e)
        {
            _IsDirty = true;
            // consecutive updates on both
            if (CurrentSide == Side.Both)
            {
                // This mirrors the right-side handler in the other direction. The same
                // empty-option and resistive-ID rules apply.
                if (_RightViewModel.ShowEmptyOption == false ||
                    (e.OptionChanged == DisplayedAcousticOption.ReceiverType))
                {
                    if (_RightFI.ReceiverChangeSideManager.ResistiveIDReceiver == null ||
                        (e.OptionChanged != DisplayedAcousticOption.ReceiverType &&
                         e.OptionChanged != DisplayedAcousticOption.ReceiverMatrix))
                        _RightViewModel.SetAcousticOptionWithoutEvents(e.OptionChanged, e.Selection);
                }
            }
            // Only a RIC left side recomputes the state. For example, with a left flag and no
            // pending matrix the state stays Pending, while with no flag and no matrix difference
            // it drops to None.
            if (LeftDeviceType == DeviceType.RIC)
            {
                ReceiverChangeUpdateState state = ReceiverChangeUpdateState.None;
                if (PendingReceiverMatrixAvailable ||
                    InProgressFlagSide.IsSideIncluded(Side.Left) ||
                    (InProgressFlagSide.IsSideIncluded(Side.Right) && !_RightViewModel.ShowEmptyOption))
                {
                    state = ReceiverChangeUpdateState.Pending;
                }
                ReceiverUpdateState = state;
            }
            RefreshAfterAcousticOptionsSelectionChange(e);
        }

        /// <summary>
        /// This is shared by both selection handlers after the copy to the other side, so images
        /// and text reflect both sides' new selections.
        /// </summary>
        private void RefreshAfterAcousticOptionsSelectionChange(AcousticSelectionChangedEventArgs e)
        {
            if (e.OptionChanged == DisplayedAcousticOption.Earpiece ||
                e.OptionChanged == DisplayedAcousticOption.ReceiverType ||
                e.OptionChanged == DisplayedAcousticOption.Connector)
            {
                // Images and vent text depend only on earpiece, receiver type and connector. Other
                // options skip this refresh.
                SetDeviceImages();
                // The vent text and info button are recomputed for both sides, not only the side
                // that changed.
                RefreshEarpieceRelatedUIComponents();
            }
            // Update & Received Status button always appears when there is a pending matrix change
            if (e.OptionChanged == DisplayedAcousticOption.ReceiverType ||
                e.OptionChanged == DisplayedAcousticOption.ReceiverMatrix)
            {
                RaisePropertyChanged(() => PendingReceiverChangeAvailable);
                RaisePropertyChanged(() => PendingReceiverMatrixAvailable);
                RaisePropertyChanged(() => ReceiverUpdateVisibility);
            }
            // Any new selection clears the previously-disconnected state, so Cancel can return.
            if (DeviceWasPreviouslyDisconnected)
            {
                DeviceWasPreviouslyDisconnected = false;
            }
            // The receiver images are refreshed on every selection change, since any option can
            // alter the earpiece or vent picture choice.
            SetReceiverImages();
        }

        /// <summary>
        /// When the other side is a CROS transmitter, this side's detected receiver is copied
        /// across before the state is refreshed.
        /// </summary>
        private void ReceiverChangeSideManager_ResistiveIDStateChange(object sender, EventArgs e)
        {
            // The sender is expected to be a ReceiverChangeSideManager. Its Side picks which
            // fitting instrument to inspect.
            ReceiverChangeSideManager rcsm = sender as ReceiverChangeSideManager;
            IAudiologyInstrument instrument = GetInstrument(rcsm.Side).Instrument.GetOtherSideInstrument();
            if (instrument != null && instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                SyncCrosReceivers(rcsm);
            }

            // After a CROS copy, the state is recomputed so both sides' resistive-ID presence and
            // flags are current.
            RefreshRICReceiverState();
            
            RefreshEarpieceRelatedUIComponents();
            RaisePropertyChanged(() => PendingReceiverMatrixAvailable);
            RaisePropertyChanged(() => PendingReceiverChangeAvailable);
            RaisePropertyChanged(() => ReceiverUpdateVisibility);
            RaisePropertyChanged(() => CancelButtonVisibility);
            // A resistive-ID change clears the previously-disconnected flag, so Cancel can show
            // again.
            DeviceWasPreviouslyDisconnected = false;
            SetReceiverImages();
        }

        /// <summary>
        /// A finished resistive-ID read re-evaluates the receiver state and all button and
        /// visibility bindings, but does not sync CROS sides.
        /// </summary>
        private void ReceiverChangeSideManager_ResistiveIDInfoRead(object sender, EventArgs e)
        {
            RefreshRICReceiverState();
            RefreshButtonState();
            RaisePropertyChanged(() => PendingReceiverMatrixAvailable);
            RaisePropertyChanged(() => PendingReceiverChangeAvailable);
            RaisePropertyChanged(() => ReceiverUpdateVisibility);
            RaisePropertyChanged(() => CancelButtonVisibility);
        }

        /// <summary>
        /// This runs when the manager finishes. It reactivates the other view models, rebinds each
        /// live side according to success or failure, opens a new transaction, re-reads the flags,
        /// and sets the state and failure flag from the manager's status.
        /// </summary>
        private void UpdateManager_UpdateCompleted(object sender, EventArgs e)
        {
            // Reactivation comes first, matching the deactivation made before BeginUpdate.
            _receiverChangeInProgressProvider.ReactivateNonEssentialViewModels();

            // The handler removes itself. A later PerformReceiverUpdate creates a new manager, and
            // the old one must not call back.
            _updateManager.UpdateCompleted -= new EventHandler(UpdateManager_UpdateCompleted);
            FittingDataManager.FireReceiverChangeCompleted();
            // Only live sides that support receiver change are rebound. Other sides keep their
            // state.
            if (_RightFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
                RebindAfterReceiverUpdate(_RightFI);
            if (_LeftFI.ReceiverChangeSideManager.LiveAndSupportsReceiverChange)
                RebindAfterReceiverUpdate(_LeftFI);

            // After an update the dialog opens a new transaction, so later edits can be rolled
            // back on their own.
            _TransactionStillActive = true;
            _IsDirty = false;

            // The new transaction covers edits made after the update, so Close or Cancel only
            // undoes those.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UndoAcousticOption), FeatureSupportedSide);
           
            // A failed side had its in-progress flag set again in RebindAfterReceiverUpdate, so
            // re-reading the flags here picks it up.
            RefreshInProgress();

            SetReceiverImages();

            // Only sides that updated successfully drop their clone and take the current selection
            // as the new baseline. Failed sides keep the old baseline for the next commit check.
            if (_updateManager.SuccessfullyUpdatedSide.IsSideIncluded(Side.Right))
            {
                _RightCloneForReceiverChange = null;
                _RightOriginalChoice = _RightFI.AcousticOptionSideManager.SelectedAcousticOption;
            }

            if (_updateManager.SuccessfullyUpdatedSide.IsSideIncluded(Side.Left))
            {
                _LeftCloneForReceiverChange = null;
                _LeftOriginalChoice = _LeftFI.AcousticOptionSideManager.SelectedAcousticOption;
            }
            
            // The manager's final status becomes the dialog state. Completed shows Close and hides
            // OK and Cancel.
            ReceiverUpdateState = _updateManager.Status;

            // Any final status other than Completed counts as failed. That status switches the
            // buttons to Close and hides Cancel.
            PreviousReceiverUpdateFailed = ReceiverUpdateState != ReceiverChangeUpdateState.Completed;

            // A receiver-changed tracking event is sent after every completed update, whether it
            // succeeded or not.
            Zenrovio.DataTracking.TrackData.ReceiverChanged();
        }

        /// <summary>
        /// A failed side gets its events back, its MDA flagged as in progress again, and its update
        /// view model bound as in progress. A successful side has its resistive-ID state tracked
        /// and both managers rebound from the instrument.
        /// </summary>
        private void RebindAfterReceiverUpdate(FittingInstrument fi)
        {
            // A side that failed gets its audiology events back and its in-progress flag set
            // again. On the next open it shows as an incomplete change.
            if (_updateManager.FailedSide.IsSideIncluded(fi.Side))
            {
                fi.AcousticOptionSideManager.BindAudiologyEvents();
                IFittingMdaV1 fitMda = fi.Instrument.FittingMDA as IFittingMdaV1;
                if (fitMda != null)
                    fitMda.ReceiverChangeInProgress = true;
                if (fi.Side == Side.Right)
                    _RightReceiverUpdateVM.Bind(fi.ReceiverChangeSideManager, true,
                                               null, IsRightCrosTransmitter());
                else
                    _LeftReceiverUpdateVM.Bind(fi.ReceiverChangeSideManager, true, null, IsLeftCrosTransmitter());
            }
            else
            {
                // The resistive-ID tracking is only sent for instruments that support receiver
                // selection.
                if (fi.Instrument != null && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverSelection))
                    Zenrovio.DataTracking.TrackData.TrackRIDState(fi.ReceiverChangeSideManager.ResistiveIDReceiver != null, fi.Side.ToString(), false);
                // Successful sides are rebound from the instrument so their displayed matrix and
                // selection match what was written.
                fi.ReceiverChangeSideManager.BindToInstrument(fi.Instrument);
                fi.AcousticOptionSideManager.ReBindToInstrument();
            }
        }

        /// <summary>
        /// Update requires every present instrument to be fully read, so its CanExecute is
        /// re-queried whenever a read-complete state changes.
        /// </summary>
        private void FittingInstrument_ReadCompleteStateChanged(object sender, EventArgs e)
        {
            _UpdateButtonCommand.FireCanExecuteChanged();
        }
        #endregion

        /// <summary>
        /// The setter refreshes EnableAllCombos and all buttons, because Update, Cancel and the
        /// combos all depend on the connection state.
        /// </summary>
        public bool InstrumentIsDisconnected
        {
            get { return _instrumentIsDisconnected; }
            set
            {
                _instrumentIsDisconnected = value;
                RaisePropertyChanged(() => InstrumentIsDisconnected);
                RaisePropertyChanged(() => EnableAllCombos);
                RefreshButtonState();
            }
        }

        /// <summary>
        /// This is set to the reconnect prompt by SetDisconnectedState and cleared to null by
        /// SetReconnectedState.
        /// </summary>
        private string _liveInstrumentReconnectMessage;
        public string LiveInstrumentReconnectMessage
        {
            get { return _liveInstrumentReconnectMessage; }
            set
            {
                _liveInstrumentReconnectMessage = value;
                RaisePropertyChanged(() => LiveInstrumentReconnectMessage);
            }
        }
        private bool _instrumentIsDisconnected;
        #endregion
        #endregion

        /// <summary>
        /// This reacts to a connection change on either side. Losing contact enters the
        /// disconnected state. Reconnection is applied only when the other side is absent or also
        /// reachable, and only if the dialog was marked disconnected.
        /// </summary>
        private void OnSameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            // A sender that is not a FittingInstrument is ignored.
            FittingInstrument fi = sender as FittingInstrument;
            if (fi == null)
                return;

            Side otherSide = fi.Side.OtherSide();
            FittingInstrument other = GetInstrument(otherSide);
            // The other side's instrument may be null in a monaural session, and that counts as
            // reachable for reconnection.
            IAudiologyInstrument otherInst = other.Instrument;

            // Losing contact on either side always enters the disconnected state. Reconnection is
            // handled only when the other side is absent or also reachable.
            if (!fi.CanCommunicateWithLiveInstrument)
            {
                SetDisconnectedState();
            }
            else if (otherInst == null || other.CanCommunicateWithLiveInstrument)
            {
                if (InstrumentIsDisconnected)
                {
                    SetReconnectedState();

                    // After reconnecting, RIC sides are rebound so the receiver state read from
                    // the instrument replaces the cached one.
                    if (fi.ReceiverChangeSideManager.IsARic)
                        fi.ReceiverChangeSideManager.BindToInstrument(fi.Instrument);
                    if (otherInst != null && other.ReceiverChangeSideManager.IsARic)
                        other.ReceiverChangeSideManager.BindToInstrument(otherInst);
                }
            }
        }

        /// <summary>
        /// This clears the disconnected flag, re-reads the in-progress flags, drops back from
        /// Completed to Pending when work remains, and clears the reconnect message.
        /// </summary>
        private void SetReconnectedState()
        {
            InstrumentIsDisconnected = false;

            // The flags are read again because the instrument may report a different in-progress
            // state after reconnecting.
            RefreshInProgress();

            // A completed update followed by a reconnect that still shows a flag or a pending
            // matrix goes back to Pending. The "previously disconnected" flag then shows Close
            // instead of Cancel.
            if (((ReceiverUpdateState == ReceiverChangeUpdateState.Completed) &&
                ((InProgressFlagSide != Side.None) || (PendingReceiverMatrixAvailable))))
            {
                ReceiverUpdateState = ReceiverChangeUpdateState.Pending;
                DeviceWasPreviouslyDisconnected = true;
            }

            // The reconnect message is cleared whether or not the state changed.
            LiveInstrumentReconnectMessage = null;
            RaisePropertyChanged(() => ReceiverUpdateVisibility);
            RefreshButtonState();
        }

        /// <summary>
        /// The disconnected flag is set first, which disables Update and, after a completed update,
        /// the combos.
        /// </summary>
        private void SetDisconnectedState()
        {
            InstrumentIsDisconnected = true;

            // The reconnect prompt is shown only while an update is pending or running. A
            // disconnect in any other state only disables controls.
            if ((ReceiverUpdateState == ReceiverChangeUpdateState.Updating) ||
                  (ReceiverUpdateState == ReceiverChangeUpdateState.Pending))
            {
                LiveInstrumentReconnectMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReconnectAndPress);
                RaisePropertyChanged(() => ReceiverUpdateVisibility);
            }
        }

        /// <summary>
        /// This builds the tracking record for one side's current selections. BTE sides add
        /// connector and tube, RIC sides add receiver type and matrix, and every side adds an
        /// earpiece when one is selected plus either an earbud or a vent.
        /// </summary>
        private Zenrovio.DataTracking.DataTrackingObjects.AcousticOptionsAndRecommendationsData BuildDataTrackingItem(AcousticOptionsSideViewModel vm, DeviceType type)
        {
            var trackingData = new Zenrovio.DataTracking.DataTrackingObjects.AcousticOptionsAndRecommendationsData();

            // Custom and absent device types skip both the BTE and RIC blocks, so only earpiece
            // and vent data are recorded.
            if (type == DeviceType.BTE)
            {
                trackingData.Connector = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedConnector.Key.ToString(), IsRecommended = vm.SelectedConnector.IsRecommended };
                trackingData.TubeSize = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedTube.Key.ToString(), IsRecommended = vm.SelectedTube.IsRecommended };
            }

            if (type == DeviceType.RIC)
            {
                trackingData.ReceiverType = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedReceiverType.Key.ToString(), IsRecommended = vm.SelectedReceiverType.IsRecommended };
                trackingData.ReceiverMatrix = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedMatrix.Key.ToString(), IsRecommended = vm.SelectedMatrix.IsRecommended };
            }

            if (vm.SelectedEarpiece != null)
                trackingData.EarpieceType = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedEarpiece.Key.ToString(), IsRecommended = vm.SelectedEarpiece.IsRecommended };

            // The vent slot holds either an earbud type or a vent. The key's runtime type decides
            // which tracking field receives it.
            if (vm.SelectedVent.Key is EarbudType)
                trackingData.Earbud = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedVent.Key.ToString(), IsRecommended = vm.SelectedVent.IsRecommended };
            else
                trackingData.Vent = new Zenrovio.DataTracking.DataTrackingObjects.SingleAcousticOptionDataTrackingUnit { AcousticOption = vm.SelectedVent.Key.ToString(), IsRecommended = vm.SelectedVent.IsRecommended };

            return trackingData;
        }
    }
}
