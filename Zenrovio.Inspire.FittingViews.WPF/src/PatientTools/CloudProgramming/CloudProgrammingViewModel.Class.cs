using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq.Expressions;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.DataTracking;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using Zenrovio.Inspire.OfficeSystem;

// ReSharper disable ExplicitCallerInfoArgument

namespace Zenrovio.Inspire.FittingViews.WPF.PatientTools.CloudProgramming
{
    /// <summary>
    /// The Object which will drive the main Adjustment area of the Cloud Programming page
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CloudProgrammingViewModel
        : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Instantiate a new ViewModel for the Cloud Programming tile
        /// </summary>
        /// <param name="context"> An IFittingViewModelContext to manager the state of the ViewModel</param>
        /// <param name="promptForCloudProgramming"></param>
        [ImportingConstructor]
        public CloudProgrammingViewModel(IFittingViewModelContext context, IPromptToAcceptCloudProgramming promptForCloudProgramming)
            : base(context)
        {
            // Kept for ShouldAllowValueToBeSet, which asks for consent only when a side is
            // switched on and consent has not yet been accepted.
            _promptForCloudProgramming = promptForCloudProgramming;

            // Only sides whose instrument is present and exposes the CloudRemoteProgrammingEnabled
            // adjustment are recorded. SetActive and SetInactive index that adjustment directly,
            // so a side without it must never reach this set.
            foreach (Side side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fi = GetInstrument(side);
#pragma warning disable S1067 // Expressions should not be too complex
                if (fi.Instrument != null && fi.Instrument.Adjustments.ContainsKey("CloudRemoteProgrammingEnabled"))
#pragma warning restore S1067 // Expressions should not be too complex
                {
                    _cloudProgrammingSupportedSide.Add(side);
                }
            }

            // The group is built here so the view can bind to it before the first
            // RefreshAdjustmentViewModels call fills in its adjustments.
            EnabledCloudProgrammingAdjustmentGroup = new BinauralBooleanAdjustmentContainerViewModel { CurrentSide = CurrentSide, SupportedSide = SupportedSide };
            // The cloud server events drive command availability and the message text. The
            // handlers added here and on the patient change must stay matched by the removals in
            // ExecuteOK, or this shared instance keeps reacting after the screen closes.
            InspireCloudServer.CanLaunchLoginChanged += InspireCloudServer_CanLaunchLoginChanged;
            InspireCloudServer.LoginStatusChanged += InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.IsLaunchingChanged += InspireCloudServer_IsLaunchingChanged;
            InspireCloudServer.IsCloudServiceRunningChanged += InspireCloudServer_IsCloudServiceRunningChanged;

            OfficeSystemManager.CurrentRoot.PatientChanged += OfficeSystem_PatientChanged;
        }

        #region Command: OKCommand

        /// <summary>
        /// Gets the OK command.
        /// </summary>
        /// <value>The OK command.</value>
        public ICommand OkCommand
        {
            // ReSharper disable once ImplicitlyCapturedClosure
            get { return _OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK)); }
        }

        /// <summary>
        /// Unsubscribes before raising the close notification, so nothing fires into this view
        /// model while or after the page closes. The usage record is written only on this path.
        /// </summary>
        private void ExecuteOK(object parameter)
        {
            InspireCloudServer.CanLaunchLoginChanged -= InspireCloudServer_CanLaunchLoginChanged;
            InspireCloudServer.LoginStatusChanged -= InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.IsLaunchingChanged -= InspireCloudServer_IsLaunchingChanged;
            InspireCloudServer.IsCloudServiceRunningChanged -= InspireCloudServer_IsCloudServiceRunningChanged;

            OfficeSystemManager.CurrentRoot.PatientChanged -= OfficeSystem_PatientChanged;

            TrackData.CloudProgrammingShown();
            FireCloseCommandExecuted();
        }

        #endregion

        #region Event: CloseCommandExecuted

        /// <summary>
        /// Notification that the one of the commands was executed (Close, OK).
        /// </summary>
        public event EventHandler<CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Always reports false to listeners.
        /// </summary>
        private void FireCloseCommandExecuted()
        {
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandEventArgs(false));
            }
        }

        #endregion

        #region Command: HelpCommand

        /// <summary>
        /// Gets the Help command.
        /// </summary>
        /// <value>The Help command.</value>
        public ICommand HelpCommand
        {
            // ReSharper disable once ImplicitlyCapturedClosure
            get { return _helpCommand ?? (_helpCommand = new DelegateCommand(ExecuteHelp)); }
        }

        private void ExecuteHelp(object parameter)
        {
            SimpleCustomWpfMessageBox.Show("I need help too.", "Help", MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
        }
        #endregion


        #region LaunchZenrovioCloudAppCommand

        private DelegateCommand _launchZenrovioCloudAppCommand;
        /// <summary>
        /// Gets the launch zenrovio cloud app command.
        /// </summary>
        /// <value>The launch zenrovio cloud app command.</value>
        public ICommand LaunchZenrovioCloudAppCommand
        {
            // ReSharper disable once ImplicitlyCapturedClosure
            get { return _launchZenrovioCloudAppCommand ?? (_launchZenrovioCloudAppCommand = new DelegateCommand(ExecuteLaunchZenrovioCloudApp, CanExecuteLaunchZenrovioCloudApp)); }
        }

        /// <summary>
        /// Availability is decided by CanExecuteLaunchZenrovioCloudApp and re-queried on launching,
        /// login-ability and running-state changes.
        /// </summary>
        private void ExecuteLaunchZenrovioCloudApp(object parameter)
        {
            InspireCloudServer.LaunchStandaloneCloudApp();
        }

        /// <summary>
        /// Cannot whenever the cloud service has started .. or is in the middle of starting up...
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanExecuteLaunchZenrovioCloudApp(object obj)
        {
            // The running state is read once, so both branches test the same value.
            bool cloudServiceRunning = IsCloudServiceRunning;

            // In this branch, if the cloud service is already running, the ZenrovioRemoteProgramming 
            // cannot be launched because it launches an instance of the CloudService
            if (cloudServiceRunning)
            {
                // However, if the service is running but not logged in, the ZenrovioRemoteProgramming 
                // can be launched by itself so Canceled Login attempts work
                return InspireCloudServer.CanCloudServiceLaunchLogin && !IsCloudServiceLoggedIn;
            }

            // Cloud Service is off, it can only be running if it is not Launching
            return InspireCloudServer.IsLaunching == false;
        }

        #endregion

        #region CloudProgramming Enabled

        /// <summary>
        /// Gets the enabled cloud programming adjustment group.
        /// </summary>
        /// <value>The enabled cloud programming adjustment group.</value>
        public BinauralBooleanAdjustmentContainerViewModel EnabledCloudProgrammingAdjustmentGroup { get; private set; }

        #endregion

        #region SpecialState

        /// <summary>
        /// Listens for position changes only while the page is active. A change to the enable
        /// switch on either supported side re-evaluates the generate command and
        /// IsCloudProgrammingEnabledForEitherSide.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            SubscribeServiceEvents();
            foreach (Side side in _cloudProgrammingSupportedSide.SingleSideIterator)
            {
                GetCloudProgrammingEnabledAdjustment(Instruments[side]).PositionChangeAttempted += CloudProgrammingViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Re-adds the service and patient handlers that ExecuteOK removes, without stacking duplicates.
        /// </summary>
        private void SubscribeServiceEvents()
        {
            InspireCloudServer.CanLaunchLoginChanged -= InspireCloudServer_CanLaunchLoginChanged;
            InspireCloudServer.CanLaunchLoginChanged += InspireCloudServer_CanLaunchLoginChanged;
            InspireCloudServer.LoginStatusChanged -= InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.LoginStatusChanged += InspireCloudServer_LoginStatusChanged;
            InspireCloudServer.IsLaunchingChanged -= InspireCloudServer_IsLaunchingChanged;
            InspireCloudServer.IsLaunchingChanged += InspireCloudServer_IsLaunchingChanged;
            InspireCloudServer.IsCloudServiceRunningChanged -= InspireCloudServer_IsCloudServiceRunningChanged;
            InspireCloudServer.IsCloudServiceRunningChanged += InspireCloudServer_IsCloudServiceRunningChanged;
            OfficeSystemManager.CurrentRoot.PatientChanged -= OfficeSystem_PatientChanged;
            OfficeSystemManager.CurrentRoot.PatientChanged += OfficeSystem_PatientChanged;
        }

        /// <summary>
        /// Must remove exactly the handlers SetActive added, for the same sides, so repeated
        /// activation does not stack duplicate subscriptions.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            foreach (Side side in _cloudProgrammingSupportedSide.SingleSideIterator)
            {
                GetCloudProgrammingEnabledAdjustment(Instruments[side]).PositionChangeAttempted -= CloudProgrammingViewModel_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// Throws if the instrument lacks the adjustment. Callers pass only sides from
        /// _cloudProgrammingSupportedSide.
        /// </summary>
        private static readonly GetAdjustment GetCloudProgrammingEnabledAdjustment = fi => fi.Instrument.Adjustments["CloudRemoteProgrammingEnabled"];

        #endregion

        #region Refresh Adjustment ViewModels

        /// <summary>
        /// The enable switch is rebuilt on every refresh. The factory routes each attempted value
        /// through ShouldAllowValueToBeSet, so switching on can be refused by the consent prompt.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();

            _enabledCloudProgramming = RefreshAdjustmentViewModel(_enabledCloudProgramming, new CloudProgrammingEnabledAdjustmentViewModelFactory(ShouldAllowValueToBeSet)
            {
                Name = UITranslator.GetString(InspireStringKeys.CloudProgramming_EnableRemoteProgramming),
                GetToolTip = (adj, side) => UITranslator.GetString(InspireStringKeys.CloudProgramming_EnableRemoteProgramming)
            }, GetCloudProgrammingEnabledAdjustment, true);

            EnabledCloudProgrammingAdjustmentGroup.BooleanAdjustments = new[]
            {
                _enabledCloudProgramming
            };

            // The side settings are copied again because they may have changed since construction.
            EnabledCloudProgrammingAdjustmentGroup.CurrentSide = CurrentSide;
            EnabledCloudProgrammingAdjustmentGroup.SupportedSide = SupportedSide;
        }

        #endregion

        #region Cloud Programming Token

        /// <summary>
        /// Whether the cloud service is running or not.
        /// </summary>
        public bool IsCloudServiceRunning
        {
            get { return InspireCloudServer.IsCloudServiceRunning; }
        }

        /// <summary>
        /// Whether a user is logged into the cloud service or not.
        /// </summary>
        public bool IsCloudServiceLoggedIn
        {
            get { return InspireCloudServer.IsCloudServiceLoggedIn; }
        }

        public ICommand GenerateTokenCommand
        {
            get { return _generateTokenCommand ?? (_generateTokenCommand = new DelegateCommand(ExecuteGenerateToken, CanExecuteGenerateToken)); }
        }

        /// <summary>
        /// The wait cursor is restored in finally, so a throwing token request cannot leave it
        /// stuck. The code is tied to the patient only when the office system supports it and a
        /// client with a name is selected.
        /// </summary>
        private void ExecuteGenerateToken(object parameter)
        {
            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);
                string token = CloudFittingFunctions.GenerateRemoteProgrammingToken(CanAssociateTokenWithPatient && IsClientSelected);
                // An empty or null result counts as failure and clears any earlier code, so a
                // stale code is never shown next to the failure message.
                if (String.IsNullOrEmpty(token))
                {
                    ErrorMessage = UITranslator.GetString(InspireStringKeys.CloudProgramming_GenerateCodeFailed);
                    Token = String.Empty;
                }
                else
                {
                    ErrorMessage = String.Empty;
                    Token = token;
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        /// <summary>
        /// Requires a logged-in service and at least one side with cloud programming switched on.
        /// </summary>
        private bool CanExecuteGenerateToken(object parameter)
        {
            return IsCloudServiceLoggedIn && IsCloudProgrammingEnabledForEitherSide;
        }

        /// <summary>
        /// Reading returns the first non-empty code found across the supported sides, or an empty
        /// string. Writing stores the same value on every supported side.
        /// </summary>
        public string Token
        {
            get
            {
                foreach (Side side in SupportedSide.GetSingleSideIterator())
                {
                    string token = GetInstrument(side).CloudInformation.RemoteProgrammingToken;
                    if (!string.IsNullOrEmpty(token))
                    {
                        return token;
                    }
                }

                return string.Empty;
            }
            set
            {
                foreach (Side side in SupportedSide.GetSingleSideIterator())
                {
                    GetInstrument(side).CloudInformation.RemoteProgrammingToken = value;
                }
                RaisePropertyChanged(() => Token);
            }
        }

        #endregion

        #region ErrorMessage Support
        /// <summary>
        /// While the service is not running or no one is logged in, the launch instruction is shown
        /// in place of any stored error. The stored value is kept and shown again once the service
        /// is up and logged in.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (!IsCloudServiceRunning || !IsCloudServiceLoggedIn)
                {
                    return UITranslator.GetString(InspireStringKeys.CP_LaunchMessage);
                }
                return _errorMessage;
            }
            set
            {
                // Raises a change only when the text really differs. The handlers below raise it
                // explicitly anyway, because the getter also depends on service state.
                if (_errorMessage != value)
                {
                    _errorMessage = value;
                    RaisePropertyChanged(() => ErrorMessage);
                }
            }
        }

        /// <summary>
        /// Clears stale errors and refreshes every service-dependent binding and command, since a
        /// running-state change can also change the login state.
        /// </summary>
        void InspireCloudServer_IsCloudServiceRunningChanged(object sender, IsCloudServiceRunningChangedEventArgs e)
        {
            ErrorMessage = string.Empty;
            _generateTokenCommand?.FireCanExecuteChanged();
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
            RaisePropertyChanged(() => IsCloudServiceRunning);
            RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            RaisePropertyChanged(() => ErrorMessage);
            // Restore cursor so all cursors associated with launching the cloud app can be turned off after it launches.
            ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
        }

        void InspireCloudServer_IsLaunchingChanged(object sender, EventArgs e)
        {
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
        }

        void InspireCloudServer_CanLaunchLoginChanged(object sender, EventArgs args)
        {
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
        }

        /// <summary>
        /// Same refresh as the running-state handler, without the cursor restore.
        /// </summary>
        void InspireCloudServer_LoginStatusChanged(object sender, LoginStatusChangedEventArgs args)
        {
            ErrorMessage = string.Empty;
            _generateTokenCommand?.FireCanExecuteChanged();
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
            RaisePropertyChanged(() => IsCloudServiceRunning);
            RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            RaisePropertyChanged(() => ErrorMessage);
        }

        #endregion
        #region IPromptToAcceptCloudProgramming

        private readonly IPromptToAcceptCloudProgramming _promptForCloudProgramming;

        #endregion
        #region CloudProgrammingEnabled helpers

        #region CloudProgramming EitherSide

        private void CloudProgrammingViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            _generateTokenCommand?.FireCanExecuteChanged();
            RaisePropertyChanged(() => IsCloudProgrammingEnabledForEitherSide);
        }

        /// <summary>
        /// Whether cloud programming is enabled for either side or not.
        /// </summary>
        public bool IsCloudProgrammingEnabledForEitherSide
        {
            get
            {
                // True when any side's instrument exposes the switch at position 1. A missing
                // instrument or a missing adjustment counts as off.
                return Instruments.Either((fi, side) =>
                {
                    if (fi.Instrument?.Adjustments.ContainsKey("CloudRemoteProgrammingEnabled") ?? false)
                    {
                        return fi.Instrument?.Adjustments["CloudRemoteProgrammingEnabled"].Position == 1;
                    }

                    return false;
                });
            }
        }

        #endregion

        /// <summary>
        /// Turning the switch off is always allowed. Turning it on shows the consent prompt until
        /// it has been accepted once. A refusal blocks the change, and acceptance is remembered so
        /// later switches skip the prompt.
        /// </summary>
        private bool ShouldAllowValueToBeSet(bool value)
        {
            if (_promptForCloudProgramming.CloudProgrammingConsentHasBeenAccepted) return true;
            if (!value) return true;

            bool promptToAccept = _promptForCloudProgramming.ShowPromptToAcceptCloudProgramming();
            if (promptToAccept)
            {
                _promptForCloudProgramming.CloudProgrammingConsentHasBeenAccepted = true;
            }
            return promptToAccept;
        }

        #endregion
        #region CanAssociateTokenWithPatient

        /// <summary>
        /// Determines whether the session is on the Office System or has an office system integration that supports a token being associated with a patient.
        /// </summary>
        public bool CanAssociateTokenWithPatient => OfficeSystemManager.CurrentRoot?.SupportsRemoteProgrammingIntegration ?? false;

        /// <summary>
        /// Gets the currently selected client.
        /// </summary>
        /// <value>
        /// The currently selected client.
        /// </value>
        public IOfficeSystemClient CurrentlySelectedClient => OfficeSystemManager.CurrentRoot?.CurrentClient;

        /// <summary>
        /// Gets a value indicating whether the [associate code with client is visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [associate code with client is visible]; otherwise, <c>false</c>.
        /// </value>
        public bool IsClientSelected
        {
            // A client with neither a first nor a last name is treated as not selected, so no code
            // is tied to it and no association text is shown.
            get { return CurrentlySelectedClient != null && (!String.IsNullOrEmpty(CurrentlySelectedClient.FirstName) || !String.IsNullOrEmpty(CurrentlySelectedClient.LastName)); }
        }

        /// <summary>
        /// Gets the office system patient to send for remote programming.
        /// Will have the format: {Last name}, {First name}
        /// </summary>
        /// <value>
        /// The office system patient.
        /// </value>
        public string OfficeSystemPatient
        {
            get
            {
                // With only one name present the other side of the comma stays empty, for example
                // a last name "Lee" with no first name gives "Lee, ".
                return !IsClientSelected ? string.Empty : CurrentlySelectedClient.LastName + ", " + CurrentlySelectedClient.FirstName;
            }
        }

        /// <summary>
        /// Text offering to associate the generated code with the selected client.
        /// </summary>
        /// <value>
        /// The association text for the selected client.
        /// </value>
        public string AssociateCodeWithClientText
        {
            get
            {
                // The translated text is a format string whose placeholder receives
                // OfficeSystemPatient in the current culture.
                return !IsClientSelected ? string.Empty : String.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.Cloud_GenerateAndAssociateCodeWithToken), OfficeSystemPatient);
            }
        }

        #endregion


        private void OfficeSystem_PatientChanged(object sender, EventArgs e)
        {
            OnClientUpdated();
        }

        /// <summary>
        /// Only the dependent bindings are refreshed here. The generate command's availability does
        /// not depend on the client.
        /// </summary>
        private void OnClientUpdated()
        {
            OnPropertyChanged(nameof(IsClientSelected));
            OnPropertyChanged(nameof(AssociateCodeWithClientText));
        }

        #region Member Data

        private string _token = string.Empty;
        private string _errorMessage = string.Empty;
        private ICommand _OkCommand;
        private ICommand _helpCommand;
        private BinauralBooleanAdjustmentCompositeViewModel _enabledCloudProgramming;

        private DelegateCommand _generateTokenCommand;

        /// <summary>
        /// Filled only in the constructor, with the sides that expose the enable adjustment.
        /// </summary>
        private readonly SideHelper _cloudProgrammingSupportedSide = new SideHelper();

        #endregion

    }
}
