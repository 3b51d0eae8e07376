namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    using System;
    using System.Globalization;
    using InspireStringEnums;
    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Communications;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Fitting.ProductSelection;
    using Zenrovio.Hia.Cloud.Data;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.Framework.UnhandledExceptions;
    using Zenrovio.Inspire.Framework.Communications;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Shared.Controls.WPF;
    using Zenrovio.Translation;

    /// <summary>
    /// CommunicationsStatusViewModel
    /// </summary>
    public class CommunicationsStatusViewModel : PropertyChangedViewModel
    {
        #region Fields

        /// <summary>
        /// Comms view model
        /// </summary>
        private CommunicationsViewModel _CommViewModel;

        /// <summary>
        /// Broker fitting proxy
        /// </summary>
        private ICommuncationsFittingProxy _FittingProxy;

        /// <summary>
        /// Programmer status
        /// </summary>
        private InspireProgrammerStatus _programmerStatus = InspireProgrammerStatus.NotConnected;

        /// <summary>
        /// LeftInstrumentIconState
        /// </summary>
        private InstrumentIconState _leftInstrumentIconState;

        /// <summary>
        /// RightInstrumentIconState
        /// </summary>
        private InstrumentIconState _rightInstrumentIconState;

        /// <summary>
        /// True if we should show signal strength left
        /// </summary>
        private bool _ShowSignalStrengthLeft;

        /// <summary>
        /// True if we should show signal strength right
        /// </summary>
        private bool _ShowSignalStrengthRight;

        /// <summary>
        /// Left signal strength
        /// </summary>
        private int _leftSignalStrength;

        /// <summary>
        /// Right signal strength
        /// </summary>
        private int _rightSignalStrength;

        /// <summary>
        /// True if the communications not supported page is displayed
        /// False if the get started page is displayed
        /// </summary>
        private bool _isOnGetStartedScreen;

        /// <summary>
        /// When true, shows the toast popup
        /// </summary>
        private bool _IsShowingToastPopup;

        /// <summary>
        /// When true, shows the wireless recovery popup
        /// </summary>
        private bool _IsShowingWirelessRecoveryPopup;

        /// <summary>
        /// True when we are in the midst of a fitting
        /// </summary>
        private bool _isInFitting;

        /// <summary>
        /// Load settings command
        /// </summary>
        private DelegateCommand _loadSettingsCommand;

        /// <summary>
        /// EndFittingCommand
        /// </summary>
        private DelegateCommand _endFittingCommand;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationsStatusViewModel"/> class.
        /// </summary>
        /// <param name="commViewModel">The communication view model.</param>
        /// <param name="fittingProxy">The fitting proxy.</param>
        public CommunicationsStatusViewModel(CommunicationsViewModel commViewModel, ICommuncationsFittingProxy fittingProxy)
        {
            // Both event subscriptions stay alive as long as the communications view model does;
            // no code here ever removes them, so this view model is kept alive by that one.
            _CommViewModel = commViewModel;
            _CommViewModel.DetectedDevicesViewModelChanged += new EventHandler(CommViewModel_DetectedDevicesViewModelChanged);
            _CommViewModel.Shutdown += new EventHandler(_CommViewModel_Shutdown);
            _FittingProxy = fittingProxy;
            // Set on the shared PopupWindow type, not on one instance, so every popup window in
            // the process is affected once this constructor runs.
            PopupWindow.IsUtilizableAsPopup = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Detected Devices View Model Changed
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CommViewModel_DetectedDevicesViewModelChanged(object sender, EventArgs e)
        {
            // Both values are read from the detected devices view model, so the view must re-read
            // them whenever that object is replaced.
            RaisePropertyChanged(() => IsCurrentProgrammerWireless);
            RaisePropertyChanged(() => ProgrammerName);
        }

        /// <summary>
        /// Passes the shutdown of the communications view model on to the listeners of this view model.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The Event Args</param>
        private void _CommViewModel_Shutdown(object sender, EventArgs e)
        {
            OnShutdown();
        }       

        #endregion

        #region Properties

        /// <summary>
        /// Communications View Model
        /// </summary>
        public CommunicationsViewModel CommunicationsViewModel
        {
            get
            {
                return _CommViewModel;
            }
        }

        /// <summary>
        /// Recovery 
        /// </summary>
        public IRecoveryViewModel Recovery
        {
            get
            {
                return _CommViewModel.Recovery;
            }
        }

        /// <summary>
        /// Gets the right instrument description.
        /// </summary>
        public string RightInstrumentDescription
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel != null)
                {
                    return _CommViewModel.DetectedDevicesViewModel.RightInstrumentDescription;
                }
                else
                {
                    return string.Empty;
                }
                
            }
        }

        /// <summary>
        /// Gets the left instrument description.
        /// </summary>
        public string LeftInstrumentDescription
        {
            get
            {
                if (_CommViewModel.DetectedDevicesViewModel != null)
                {
                    return _CommViewModel.DetectedDevicesViewModel.LeftInstrumentDescription;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the Programmer description.
        /// </summary>
        public string ProgrammerDescription
        {
            get
            {
                // Outside a fitting this returns null, not an empty string, so bindings show
                // nothing rather than asking the comm service for a name.
                if (IsInFitting)
                {
                    // When fitting, the displayable programmer name is enough.
                    return _CommViewModel.GetActiveCommService().GetInterface<IProgrammerServices>().GetCurrentDisplayableProgrammerName(false);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the programmer status.
        /// </summary>
        public InspireProgrammerStatus ProgrammerStatus
        {
            get
            {
                return _programmerStatus;
            }

            set
            {
                if (_programmerStatus != value)
                {
                    _programmerStatus = value;
                    // Dependent properties are raised only when the status really changes; setting
                    // the same status again notifies nothing.
                    OnPropertyChanged("ProgrammerStatus");
                    RaisePropertyChanged(() => IsCurrentProgrammerWireless);
                    RaisePropertyChanged(() => ProgrammerDescription);
                    RaisePropertyChanged(() => ProgrammerName);
                }
            }
        }

        /// <summary>
        /// Gets the programmer type.
        /// </summary>
        public ProgrammerType ProgrammerType
        {
            get
            {
                ProgrammerHandleInfo info = GetProgrammerHandleInfo();
                if (info == null)
                {
                    return ProgrammerType.Undefined;
                }

                return info.ProgrammerType;
            }
        }

        /// <summary>
        /// Gets the programmer name.
        /// </summary>
        public string ProgrammerName
        {
            get
            {
                ProgrammerHandleInfo info = GetProgrammerHandleInfo();
                if (info == null)
                {
                    return "";
                }

                return info.DisplayName;
            }
        }

        /// <summary>
        /// Gets the IsHiPro2 property to determine if it is the U colored One Handle icon.
        /// </summary>
        public bool IsHiPro2
        {
            get
            {
                ProgrammerHandleInfo info = GetProgrammerHandleInfo();
                if (info == null)
                {
                    return false;
                }

                return info.IsHiPro2;
            }
        }

        /// <summary>
        /// Gets the programmer handle info.
        /// </summary>
        /// <returns>Programmer handle information.</returns>
        private ProgrammerHandleInfo GetProgrammerHandleInfo()
        {
            // A null or empty handle means no programmer is known; the callers then fall back to
            // Unknown, "" or false.
            string hndl = _CommViewModel.ProgrammerHandleFromDDVM(_CommViewModel.DetectedDevicesViewModel);
            if (string.IsNullOrEmpty(hndl))
            {
                return null;
            }

            return ProgrammerHandleParser.ParseHandle(hndl, false);
        }

        /// <summary>
        /// Gets a value indicating whether the current programmer is a wireless programmer.
        /// </summary>
        public bool IsCurrentProgrammerWireless
        {
            get
            {
                // With no detected devices view model the answer is false without touching any
                // comm service.
                return _CommViewModel.DetectedDevicesViewModel != null ?
                        _CommViewModel.DetectedDevicesViewModel.CommService.GetCommMgr().IsProgrammerWireless() : false;
            }
        }

        /// <summary>
        /// Fires the is current programmer wireless changed.
        /// </summary>
        public void FireIsCurrentProgrammerWirelessChanged()
        {
            RaisePropertyChanged(() => IsCurrentProgrammerWireless);
        }

        /// <summary>
        /// Gets the left instrument state.
        /// </summary>
        public InstrumentIconState LeftInstrumentIconState
        {
            get
            {
                return _leftInstrumentIconState;
            }

            set
            {
                // make icon state independant to description
                // description is to only show aid chosen in model
                if (_leftInstrumentIconState != value)
                {
                    _leftInstrumentIconState = value;
                    RaisePropertyChanged(() => LeftInstrumentIconState);
                }
                RaisePropertyChanged(() => LeftInstrumentDescription);
            }
        }

        /// <summary>
        /// Gets the right instrument state.
        /// </summary>
        public InstrumentIconState RightInstrumentIconState
        {
            get
            {
                return _rightInstrumentIconState;
            }

            set
            {
                // make icon state independant to description
                // description is to only show aid chosen in model
                if (_rightInstrumentIconState != value)
                {
                    _rightInstrumentIconState = value;
                    RaisePropertyChanged(() => RightInstrumentIconState);
                }
                RaisePropertyChanged(() => RightInstrumentDescription);
            }
        }        

        /// <summary>
        /// Gets a value indicating whether we should display the left signal strength.
        /// </summary>
        public bool ShowSignalStrengthLeft
        {
            get
            {
                // The stored flag alone is not enough: the indicator hides whenever the programmer
                // stops being wireless, without the flag being cleared.
                return _ShowSignalStrengthLeft && IsCurrentProgrammerWireless;
            }

            private set
            {
                if (_ShowSignalStrengthLeft != value)
                {
                    _ShowSignalStrengthLeft = value;
                    RaisePropertyChanged(() => ShowSignalStrengthLeft);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether we should display the right signal strength.
        /// </summary>
        public bool ShowSignalStrengthRight
        {
            get
            {
                // Same rule as the left side: the stored flag is combined with the current
                // wireless state on every read.
                return _ShowSignalStrengthRight && IsCurrentProgrammerWireless;
            }

            private set
            {
                if (_ShowSignalStrengthRight != value)
                {
                    _ShowSignalStrengthRight = value;
                    RaisePropertyChanged(() => ShowSignalStrengthRight);
                }
            }
        }

        /// <summary>
        /// Gets or sets the left signal strength.
        /// </summary>
        public int LeftSignalStrength
        {
            get
            {
                return _leftSignalStrength;
            }

            private set
            {
                if (_leftSignalStrength != value)
                {
                    _leftSignalStrength = value;
                    RaisePropertyChanged(() => LeftSignalStrength);
                }
            }
        }

        /// <summary>
        /// Gets or sets the right signal strength.
        /// </summary>
        public int RightSignalStrength
        {
            get
            {
                return _rightSignalStrength;
            }

            private set
            {
                if (_rightSignalStrength != value)
                {
                    _rightSignalStrength = value;
                    RaisePropertyChanged(() => RightSignalStrength);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current view blocks all popups.
        /// </summary>
        public bool DoesCurrentViewPreventPopup
        {
            get
            {
                // A null view or the get started screen each block popups on their own.
                return _FittingProxy.IsNullView || IsOnGetStartedScreen;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the comms not supported page is displayed (in place of the get started page).
        /// </summary>
        public bool IsOnGetStartedScreen
        {
            get
            {
                return _isOnGetStartedScreen;
            }

            set
            {
                // No equality check here, so every set raises all dependents and re-checks whether
                // an open toast must close.
                _isOnGetStartedScreen = value;
                RaisePropertyChanged(() => IsOnGetStartedScreen);
                RaisePropertyChanged(() => DoesCurrentViewPreventPopup);
                RaisePropertyChanged(() => CanShowToastPopup);
                RefreshIsShowingToastPopup();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the toast popup can be displayed.
        /// Verifies if the initial navigation is complete.
        /// Checks if the current view does not prevent popups.
        /// If the live fitting is not in progress.
        /// </summary>
        public bool CanShowToastPopup
        {
            get
            {
                // All four conditions must hold; a live fitting on either side of any manager
                // blocks the toast even when everything else allows it.
                return _CommViewModel.IsInitialNavigationComplete &&
                       !DoesCurrentViewPreventPopup &&
                       IsASessionRetrievedAndOriginallyLive &&
                       !CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager();
            }
        }

        /// <summary>
        /// FireCanShowToastPopupChanged
        /// </summary>
        public void FireCanShowToastPopupChanged()
        {
            RaisePropertyChanged(() => CanShowToastPopup);
            RaisePropertyChanged(() => IsInAsynchronousRemoteCloudFitting);
            RaisePropertyChanged(() => IsInSynchronousRemoteCloudFitting);
        }

        /// <summary>
        /// Gets a value indicating whether the retrieved session is an initially local or remote fitting session.
        /// </summary>
        public bool IsASessionRetrievedAndOriginallyLive
        {
            get
            {
                return _FittingProxy.AreWeInARetrievedAndOriginallyLiveFitting();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the retrieved session is an initially remote fitting session that the user wants to proceed with.
        /// </summary>
        public bool IsInAsynchronousRemoteCloudFitting
        {
            get
            {
                return _FittingProxy.AreWeInARemoteAsynchronousCloudFitting();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the retrieved session is an initially remote SSL fitting session that the user wants to proceed with.
        /// </summary>
        public bool IsInSynchronousRemoteCloudFitting
        {
            get
            {
                return _FittingProxy.AreWeInARemoteSynchronousCloudFitting();
            }
        }

        /// <summary>
        /// Gets the cloud remote programming request.
        /// </summary>
        public ICloudRemoteProgrammingRequest CloudRequest
        {
            get
            {
                return _FittingProxy.GetCloudRemoteProgrammingRequest();
            }
        }

        /// <summary>
        /// Gets the cloud patient.
        /// </summary>
        public ICloudPatient CloudPatient
        {
            get
            {
                return _FittingProxy.GetCloudPatient();
            }
        }

        /// <summary>
        /// Gets the title of the cloud remote programming request.
        /// </summary>
        public string CloudRequestTitle
        {
            get
            {
                string cloudRequestTitle = string.Empty;

                if (CloudRequest != null)
                {
                    // A follow-up request gets the translated follow-up prefix and a space in
                    // front of its title, e.g. prefix + " " + title.
                    cloudRequestTitle = CloudRequest.IsFollowup ?
                        UITranslator.GetString(InspireStringKeys.FITTING_SESSIONRETRIEVALFOLLOWUP) + " " + CloudRequest.RequestTitle : CloudRequest.RequestTitle;
                }

                return cloudRequestTitle;
            }
        }

        /// <summary>
        /// If there is a prior rating used, we show the caption
        /// </summary>
        public bool IsPriorRatingPresent
        {
            get
            {
                // CloudRequest is read without a null check, unlike CloudRequestTitle, so this
                // needs a request to be present.
                return CloudRequest.PriorPatientSatisfactionRating != default(PatientSatisfactionRating);
            }
        }

        /// <summary>
        /// The text for the prior rating if it exists
        /// </summary>
        public string PriorRating
        {
            get
            {
                string priorRatingText = string.Empty;

                if (IsPriorRatingPresent)
                {                  
                    priorRatingText = GetDisplayableRating(CloudRequest.PriorPatientSatisfactionRating);
                    // The secondary rating is appended after ", " only when it differs from its
                    // default value.
                    if (CloudRequest.PriorPatientSatisfactionRatingSecondary != default(PatientSatisfactionRatingSecondary))
                    {
                        priorRatingText = priorRatingText + ", " + GetDisplayableSecondaryRating(CloudRequest.PriorPatientSatisfactionRatingSecondary);
                    }
                }

                return priorRatingText;
            }
        }

        /// <summary>
        /// Return the displayable version of the prior rating
        /// </summary>
        /// <param name="rating">The rating we would like a displayable string for</param>
        /// <returns>Displayable rating as a string</returns>
        private string GetDisplayableRating(PatientSatisfactionRating rating)
        {
            string priorRatingText = string.Empty;

            // Values not listed in the switch fall through to an empty string.
            switch (rating)
            {
                case PatientSatisfactionRating.NotRated:
                    priorRatingText = string.Empty;
                    break;
                case PatientSatisfactionRating.Satisfied:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_RATING_EXCELLENT);
                    break;
                case PatientSatisfactionRating.Unsatisfied:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_RATING_GOOD);
                    break;
                case PatientSatisfactionRating.VeryUnsatisfied:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_RATING_POOR);
                    break;
            }

            return priorRatingText;
        }

        /// <summary>
        /// Return the displayable version of the prior secondary rating
        /// </summary>
        /// <param name="rating">The rating we would like a displayable string for</param>
        /// <returns>Displayable rating as a string</returns>
        private string GetDisplayableSecondaryRating(PatientSatisfactionRatingSecondary rating)
        {
            string priorRatingText = string.Empty;

            // Values not listed in the switch fall through to an empty string.
            switch (rating)
            {
                case PatientSatisfactionRatingSecondary.NotRated:
                    priorRatingText = string.Empty;
                    break;
                case PatientSatisfactionRatingSecondary.Volume:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_LACK_OF_BENEFIT_REASON_VOLUME);
                    break;
                case PatientSatisfactionRatingSecondary.Restriction:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_LACK_OF_BENEFIT_REASON_RESTRICTION);
                    break;
                case PatientSatisfactionRatingSecondary.Stability:
                    priorRatingText = UITranslator.GetString(InspireStringKeys.CLOUD_LACK_OF_BENEFIT_REASON_STABILITY);
                    break;
            }

            return priorRatingText;
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// Refreshes whether the Toast Popup should be showing or not.
        /// </summary>
        private void RefreshIsShowingToastPopup()
        {
            // If we can't show the toast popup, then set IsShowingToastPopup to false
            // Otherwise, do nothing.
            IsShowingToastPopup = (IsShowingToastPopup && CanShowToastPopup);
        }

        /// <summary>
        /// Detect the programmer and notify the UI that we are trying to detect a programmer
        /// </summary>
        public void DetectProgrammer()
        {
            DetectProgrammer(true);
        }

        /// <summary>
        /// Detect the programmer and notify the UI that we are trying to detect a programmer
        /// </summary>
        /// <param name="localOnly">if true, only detect PCCs</param>
        public void DetectProgrammer(bool localOnly)
        {
            _FittingProxy.ShowCommunicationsSelectionDialog(localOnly);
        }       

        #endregion

        #region Presentation layer Methods and events

        #region ShowingToastPopup

        /// <summary>
        /// Gets or sets a value indicating whether the toast popup is currently being shown.
        /// </summary>
        public bool IsShowingToastPopup
        {
            get
            {
                return _IsShowingToastPopup;
            }

            set
            {
                if (_IsShowingToastPopup != value)
                {
                    if (value)
                    {
                        // When showing is not allowed, the field stays false and only the
                        // suppressed event fires; ShowingToastChanged still fires below.
                        if (CanShowToastPopup)
                        {
                            _IsShowingToastPopup = true;
                            OnPropertyChanged("IsShowingToastPopup");

                            // Each detected devices view model refreshes both sides before the
                            // load-settings dialog opens, so the dialog sees current instrument
                            // data.
                            foreach (DetectedDevicesViewModelBase detectedDevModel in this.CommunicationsViewModel.AllDetectedDevicesViewModels)
                            {
                                detectedDevModel.RefreshConnectedInstrumentData(Side.Both);

                                // Refresh wireless in case discovery was stopped (i.e disconnect/reconnect) 
                                // and the user hit refresh for new Wireless Connection
                                if (detectedDevModel is WirelessDetectedDevicesViewModel)
                                {
                                    (detectedDevModel as WirelessDetectedDevicesViewModel).StartWirelessDiscovery(false);
                                }
                            }

                            // After the dialog call returns the flag is set back to false, which
                            // runs the else branch and clears IsShowingRetrievedSessions.
                            _FittingProxy.ShowLoadSettingsDialog(CommunicationsViewModel);
                            this.IsShowingToastPopup = false;
                        }
                        else
                        {
                            FireToastSuppressed();
                        }
                    }
                    else
                    {
                        _IsShowingToastPopup = false;
                        OnPropertyChanged("IsShowingToastPopup");
                        // Hiding the toast also hides the retrieved sessions list.
                        _CommViewModel.IsShowingRetrievedSessions = false;
                    }

                    // This fires on every real change request, including a refused show, so
                    // listeners cannot assume the toast is now visible.
                    if (ShowingToastChanged != null)
                    {
                        ShowingToastChanged(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// FireToastSuppressed
        /// </summary>
        public void FireToastSuppressed()
        {
            if (ToastPopupSuppressed != null)
            {
                ToastPopupSuppressed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised whenever the IsShowingToast is changed.
        /// </summary>
        public event EventHandler ShowingToastChanged;

        /// <summary>
        /// Fires when another popup has suppressed the toast popup.
        /// </summary>
        public event EventHandler ToastPopupSuppressed;
        #endregion

        #region IsShowingWirelessRecoveryPopup

        /// <summary>
        /// Gets or sets a value indicating whether the wireless recovery popup is currently being shown.
        /// </summary>
        public bool IsShowingWirelessRecoveryPopup
        {
            get
            {
                // The dialog suppression flag overrides the stored value on read; the field keeps
                // its value while suppressed.
                return !_FittingProxy.SuppressRecoveryDialog && _IsShowingWirelessRecoveryPopup;
            }

            set
            {
                if (_IsShowingWirelessRecoveryPopup != value)
                {
                    _IsShowingWirelessRecoveryPopup = value;
                    OnPropertyChanged("IsShowingWirelessRecoveryPopup");
                }
            }
        }

        #endregion

        #region Properties and Methods

        /// <summary>
        /// This function will update the properties on the View Model to match that of the passed in programmer.
        /// </summary>
        /// <param name="status">passed in programmer status</param>
        public void OnProgrammerStatusChanged(InspireProgrammerStatus status)
        {
            ProgrammerStatus = status;
            // Anything other than Live clears both signal bars and both icons; a Live status
            // leaves them as they are.
            if (status != InspireProgrammerStatus.Ready)
            {
                LeftSignalStrength = 0;
                RightSignalStrength = 0;
                LeftInstrumentIconState = InstrumentIconState.NotConnected;
                RightInstrumentIconState = InstrumentIconState.NotConnected;
            }

            RaisePropertyChanged(() => IsCurrentProgrammerWireless);
        }

        /// <summary>
        /// This function will update the properties on the View Model for exiting. 
        /// </summary>
        public void OnShutdown()
        {
            if (Shutdown != null)
            {
                Shutdown(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires when the detected devices is ending for any reason.
        /// </summary>
        public event EventHandler Shutdown;

        /// <summary>
        /// OnFittingStarted
        /// </summary>
        /// <param name="side">Side value</param>
        public void OnFittingStarted(Zenrovio.Hia.Audiology.Side side)
        {
            // Compound OR only ever turns the flag on; starting one side never hides the other
            // side's indicator.
            ShowSignalStrengthLeft |= IsCurrentProgrammerWireless && side.IsSideIncluded(Side.Left);
            ShowSignalStrengthRight |= IsCurrentProgrammerWireless && side.IsSideIncluded(Side.Right);
            this.IsInFitting = true;

            RaisePropertyChanged(() => ProgrammerType);
        }

        /// <summary>
        /// Function to perform when fitting is terminated.
        /// </summary>
        /// <param name="side">Side being terminated</param>
        public void OnFittingTerminated(Zenrovio.Hia.Audiology.Side side)
        {
            // Only the sides named in the argument are cleared, but IsInFitting goes false for any
            // side.
            if (side.IsSideIncluded(Zenrovio.Hia.Audiology.Side.Left))
            {
                LeftSignalStrength = 0;
                ShowSignalStrengthLeft = false;
            }

            if (side.IsSideIncluded(Zenrovio.Hia.Audiology.Side.Right))
            {
                RightSignalStrength = 0;
                ShowSignalStrengthRight = false;
            }

            this.IsInFitting = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fitting is in progress.
        /// </summary>
        public bool IsInFitting
        {
            get
            {
                return _isInFitting;
            }

            set
            {
                _isInFitting = value;
                RaisePropertyChanged(() => IsInFitting);
                RaisePropertyChanged(() => ProgrammerDescription);
                RaisePropertyChanged(() => CanShowToastPopup);
                RaisePropertyChanged(() => IsInAsynchronousRemoteCloudFitting);
                RaisePropertyChanged(() => IsInSynchronousRemoteCloudFitting);
            }
        }

        /// <summary>
        /// ForceShowToastPopup
        /// </summary>
        public void ForceShowToastPopup()
        {
            this.IsShowingToastPopup = true;
        }

        /// <summary>
        /// ForceHideToastPopup
        /// </summary>
        public void ForceHideToastPopup()
        {
            this.IsShowingToastPopup = false;
        }

        /// <summary>
        /// This function will Update the instrument status icon
        /// </summary>
        /// <param name="side">Side to be updated</param>
        /// <param name="iconState">New status</param>
        public void UpdateInstrumentStatusIcon(Zenrovio.Hia.Audiology.Side side, InstrumentIconState iconState)
        {
            BasicLogManager.GetLogger(GetType()).Debug(
                string.Format(CultureInfo.InvariantCulture, 
                "Ping - Updating instrument status icon: {0}, {1}", 
                side, 
                iconState));
            if (side.IsSideIncluded(Zenrovio.Hia.Audiology.Side.Left))
            {
                LeftInstrumentIconState = iconState;
            }

            if (side.IsSideIncluded(Zenrovio.Hia.Audiology.Side.Right))
            {
                RightInstrumentIconState = iconState;
            }

            // OtherDevice and None both zero the bars for the given side.
            if (iconState == InstrumentIconState.OtherDevice || iconState == InstrumentIconState.NotConnected)
            {
                UpdateSignalStrength(side, 0);
            }
        }

        /// <summary>
        /// This function will update the Signal Strength.
        /// </summary>
        /// <param name="side">Side to be updated</param>
        /// <param name="bars">number of bars for the Signal Strength Indicator</param>
        public void UpdateSignalStrength(Zenrovio.Hia.Audiology.Side side, int bars)
        {
            // Only an exact Left or Right side is handled; a both-sides value changes neither bar,
            // so in UpdateInstrumentStatusIcon the bars are not reset for both sides.
            if (side == Zenrovio.Hia.Audiology.Side.Left)
            {
                LeftSignalStrength = bars;
            }
            else if (side == Zenrovio.Hia.Audiology.Side.Right)
            {
                RightSignalStrength = bars;
            }
        }

        /// <summary>
        /// HandleInstrumentStatusIconClick
        /// </summary>
        /// <param name="side">Side value</param>
        internal void HandleInstrumentStatusIconClick(Zenrovio.Hia.Audiology.Side side)
        {
            // Read errors for the clicked side are shown again before the toast is asked to open.
            _CommViewModel.GetActiveCommService().GetSideInterface<ISideConnectionServices>(side).RedisplayReadErrors();
            IsShowingToastPopup = true;
        }
        #endregion

        #endregion

        #region Commands
        /// <summary>
        /// Fires when the load settings button is clicked.
        /// </summary>
        public DelegateCommand LoadSettingsCommand
        {
            get
            {
                if (_loadSettingsCommand == null)
                {
                    // Created once on first read and reused afterwards.
                    _loadSettingsCommand = new DelegateCommand(o =>
                    {
                        this.IsShowingToastPopup = true;
                    });
                }

                return _loadSettingsCommand;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// EndFitting command
        /// </summary>
        public DelegateCommand EndFittingCommand
        {
            get
            {
                // Tracking is recorded before the navigation, so it is logged even when the
                // navigation is cancelled.
                return _endFittingCommand ?? (_endFittingCommand = new DelegateCommand(delegate (object o)
                {
                    Zenrovio.DataTracking.TrackData.TrackWirelessEndSessionButton();
                    try
                    {
                        // A CancelException from navigation is swallowed, leaving the user on the
                        // current view.
                        Zenrovio.Inspire.Framework.MVC.AppController.Instance.NavigateToWelcome();
                    }
                    catch (Zenrovio.Inspire.Framework.MVC.CancelException) { }
                }));
            }
        }
        #endregion
    }
}
