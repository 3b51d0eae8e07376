/*
 * Tracks three states for the TeleHear screen: cloud login, whether the office system has a
 * patient selected, and whether that patient is connected, and exposes them as bindable
 * properties. SetActive subscribes to login, patient and cloud-data events, and SetInactive
 * removes exactly those handlers. Most events lead to RefreshViewState, which clears the patient
 * flags, recomputes them in CalculateViewState and re-raises every dependent property.
 * CalculateViewState either hands a found connected patient to SetConnectedPatient or stores a
 * remote programming code on the not-connected child view model. Every logout path runs Logout,
 * which ends in SetLoggedOutViewState. PatientToolsViewModel sets IsActive and calls
 * CalculateViewState on this instance when its scene opens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// A shared creation policy makes the container hand one instance to every importer, so the
    /// child view models built in the constructor live as long as that instance.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TeleHearViewModel : ViewModelBase
    {
        #region Non-bindable Members

        private PatientConnectedViewModel _patientConnectedViewModel;
        private ICommand _clientCommand;
        private bool _isPatientSelected;
        private bool _isPatientConnected;
        private bool _isRefreshing;

        #endregion

        #region Bindable Members

        public ICommand ClientCommand
        {
            get
            {
                // Creates the command on first read and returns the cached instance after that.
                return this._clientCommand ??
                       (this._clientCommand = new DelegateCommand(ExecuteClient));
            }
        }

        public LoginViewModel LoginViewModel { get; }
        public PatientNotSelectedViewModel PatientNotSelectedViewModel { get; }
        public PatientNotConnectedViewModel PatientNotConnectedViewModel { get; }

        public string CloudEnvironment => CloudManager.Instance.ServiceProvider.DatabaseEnvironment.ToString();

        public bool ShowCloudEnvironment
        {
            get
            {
                // Return this setting if set to override (used for internal environments).
                var show = SDKAppSettings.GetAppSettingBool("ShowCloudEnvironmentInProduction");
                // The override applies only when the setting exists and is true. A missing or
                // false setting falls through to the environment check. For example, no setting
                // with a Production environment gives false, and no setting with any other
                // environment gives true.
                if(show.HasValue && show.GetValueOrDefault())
                    return true;

                // Favor the setting if available for determining if we're production.
                if (CloudManager.Instance.ServiceProvider.DatabaseEnvironment == DatabaseEnvironment.Production)
                    return false;

                return true;
            }
        }

        public string PatientName
        {
            get
            {
                // Read from the office system's current client on every access. It is not cached,
                // so RefreshViewState raises its change notification explicitly.
                return OfficeSystemRoot.Instance.CurrentClient.FirstName + " " + OfficeSystemRoot.Instance.CurrentClient.LastName;
            }
        }

        public string InvitePatientLabel
        {
            get
            {
                // The localized template gets the patient name as its single format argument.
                return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.TeleHear_InvitePatientLabelText_Format), PatientName);
            }
        }

        public string CurrentUserName
        {
            get
            {
                // Returns early when logged out so CurrentUser is never read without a valid
                // authentication.
                if (!IsLoggedIn)
                    return string.Empty;

                return CloudManager.Instance.ServiceProvider.CurrentUser.Audiologist.Public.FullName;
            }
        }

        public bool IsInFitting
        {
            get { return AppController.Instance.ActiveView is IFittingView; }
        }

        public bool CanSwitchPatients
        {
            get { return OfficeSystemRoot.Instance.OfficeSystemSupportsSwitchingClients; }
        }

        public PatientConnectedViewModel PatientConnectedViewModel
        {
            get { return _patientConnectedViewModel; }
            set { SetProperty(ref _patientConnectedViewModel, value); }
        }

        /// <summary>
        /// Recomputed from the service provider on every read. Because nothing stores it, handlers
        /// raise "IsLoggedIn" by hand whenever login state may have changed.
        /// </summary>
        public bool IsLoggedIn => CloudServiceFunctions.IsAuthenticationValid(CloudManager.Instance.ServiceProvider);

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public bool IsOfficeSystemPatientSelected
        {
            get { return _isPatientSelected; }
            set { SetProperty(ref _isPatientSelected, value); }
        }

        public bool IsPatientConnectedViaTeleHear
        {
            get { return _isPatientConnected; }
            set
            {
                SetProperty(ref _isPatientConnected, value);
            }
        }

        /// <summary>
        /// This is the main header text of this screen.  Usually just "Connected to TeleHear", but if the user is
        /// logged in, we'll append the user to the header text.
        /// </summary>
        public string HeaderText
        {
            get
            {
                // Starts from the localized label and appends ": " and the audiologist's full name
                // only when logged in.
                var headerTextBuilder = new StringBuilder(UITranslator.GetString(InspireStringKeys.Cloud_ConnectedToLabelText));
                if (IsLoggedIn)
                {
                    headerTextBuilder.Append(": ").Append(CloudManager.Instance.ServiceProvider.CurrentUser.Audiologist.Public.FullName);
                }

                return headerTextBuilder.ToString();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// A parameterless importing constructor, so MEF supplies no dependencies. Cloud and
        /// office-system state are read from their singletons instead.
        /// </summary>
        [ImportingConstructor]
        public TeleHearViewModel() : base(null)
        {
            // Constructing the child ViewModels here allows them to exist for the lifetime of their parent 
            // TeleHearViewModel, simplifying the management of their event subscriptions and ensuring that
            // the view will get its bindings set up.
            this.LoginViewModel = new LoginViewModel();
            this.PatientNotSelectedViewModel = new PatientNotSelectedViewModel();
            this.PatientNotConnectedViewModel = new PatientNotConnectedViewModel();

            // Both commands' CanExecute predicates depend on IsLoggedIn. For this reason
            // FireCanExecuteChanged is called on both after every login-state change.
            this.LogoutCommand = new DelegateCommand(this.ExecuteLogout, this.CanExecuteLogout);
            this.EnvironmentSelectionCommand = new DelegateCommand(this.ExecuteSelectEnvironment, this.CanExecuteSelectEnvironment);
        }

        #endregion

        #region Override IActiveChange Methods

        protected override void SetActive()
        {
            base.SetActive();

            this.LoginViewModel.LoginCommandExecuted += LoginViewModel_LoginCommandExecuted;
            // PatientChanged and PatientUpdated share one handler, so either event triggers a full
            // refresh.
            OfficeSystemRoot.Instance.PatientChanged += OfficeSystem_PatientChanged;
            OfficeSystemRoot.Instance.PatientUpdated += OfficeSystem_PatientChanged;
            CloudManager.Instance.IsUserLoggedInChanged += CloudManager_IsUserLoggedInChanged;
            CloudManager.Instance.LogOutRequested += CloudManager_LogOutRequested;
            CloudManager.Instance.GetCloudDataCallCompleted += CloudManager_GetCloudDataCallCompleted;
            // Turned on only while this view model is active. SetInactive turns it off again.
            CloudManager.Instance.CheckForNewTeleHearConnection = true;
            // RefreshViewState below runs CalculateViewState again after clearing the patient
            // flags, then re-raises all dependent properties.
            this.CalculateViewState();
            RefreshViewState();
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            // Each subscription made in SetActive is removed here. Otherwise this shared instance
            // would keep reacting to singleton events while hidden.
            this.LoginViewModel.LoginCommandExecuted -= LoginViewModel_LoginCommandExecuted;
            OfficeSystemRoot.Instance.PatientChanged -= OfficeSystem_PatientChanged;
            OfficeSystemRoot.Instance.PatientUpdated -= OfficeSystem_PatientChanged;
            CloudManager.Instance.IsUserLoggedInChanged -= CloudManager_IsUserLoggedInChanged;
            CloudManager.Instance.LogOutRequested -= CloudManager_LogOutRequested;
            CloudManager.Instance.GetCloudDataCallCompleted -= CloudManager_GetCloudDataCallCompleted;
            CloudManager.Instance.CheckForNewTeleHearConnection = false;
        }
        #endregion

        #region Events

        private void CloudManager_IsUserLoggedInChanged(object sender, EventArgs e)
        {
            // IsLoggedIn has no backing field, so only this notification makes bindings re-read
            // it.
            RaisePropertyChanged("IsLoggedIn");
        }

        private void CloudManager_LogOutRequested(object sender, LogoutRequestedEventArgs e)
        {
            this.Logout();
        }

        private void CloudManager_GetCloudDataCallCompleted(object sender, DownloadCloudDataCallCompletedEventArgs e)
        {
            // A failed authentication logs out first, but the connected patient is still passed
            // on. A null patient there clears a previous connection.
            if (!e.AuthenticationStatus.IsAuthenticated())
                this.Logout();

            this.SetConnectedPatient(e.ConnectedPatient);
        }

        private void LoginViewModel_LoginCommandExecuted(object sender, EventArgs e)
        {
            this.RefreshViewState();
        }

        private void OfficeSystem_PatientChanged(object sender, EventArgs e)
        {
            // The view state is refreshed first, then the not-connected child's own state.
            RefreshViewState();
            // Refreshing the view in the logged in case might be enough and not necessary to cause a full refresh here.
            this.PatientNotConnectedViewModel.RefreshViewState();
        }

        #endregion

        #region Methods #9 RefreshViewState SetLoggedOutViewState SetRefreshingViewState CalculateViewState

        private void RefreshViewState()
        {
            // Does nothing when logged out. Otherwise it raises IsRefreshing and clears both
            // patient flags before recomputation.
            SetRefreshingViewState();

            CalculateViewState();

            // All these property changed events force the PatientConnectedViewModel to be updated and/or re-evaluated.
            RaisePropertyChanged("IsLoggedIn");
            RaisePropertyChanged("IsOfficeSystemPatientSelected");
            RaisePropertyChanged("IsPatientConnectedViaTeleHear");
            // Can't pass-through via PatientConnectedViewModel, so this needs to be done here.
            RaisePropertyChanged("PatientName");
            RaisePropertyChanged("InvitePatientLabel");
            RaisePropertyChanged("HeaderText");
            RaisePropertyChanged("CurrentUserName");
            RaisePropertyChanged("ShowCloudEnvironment");
            RaisePropertyChanged("CloudEnvironment");

            // Re-evaluates both commands because login state may have changed during the refresh.
            this.LogoutCommand.FireCanExecuteChanged();
            this.EnvironmentSelectionCommand.FireCanExecuteChanged();

            // Cleared unconditionally, including when SetRefreshingViewState never set it.
            this.IsRefreshing = false;
        }

        private void SetLoggedOutViewState()
        {
            RaisePropertyChanged("IsLoggedIn");

            this.IsRefreshing = false;
            this.IsPatientConnectedViaTeleHear = false;
            this.IsOfficeSystemPatientSelected = false;

            // Drops any code generated for the previous session so the not-connected view shows
            // none.
            this.PatientNotConnectedViewModel.GeneratedRemoteProgrammingCode = null;

            // With IsLoggedIn false this returns before any cloud lookup. For a cloud office
            // system, however, it resets IsOfficeSystemPatientSelected to the office system's
            // actual selection.
            this.CalculateViewState();

            this.LogoutCommand.FireCanExecuteChanged();
            this.EnvironmentSelectionCommand.FireCanExecuteChanged();
        }

        private void SetRefreshingViewState()
        {
            if (!IsLoggedIn)
                return;
            
            this.IsRefreshing = true;

            // Clearing this flag matters because SetConnectedPatient only builds a new
            // PatientConnectedViewModel when the flag is false. This lets the following
            // CalculateViewState rebuild it.
            this.IsPatientConnectedViaTeleHear = false;
            this.IsOfficeSystemPatientSelected = false;

            RaisePropertyChanged("IsLoggedIn");
        }

        public void CalculateViewState()
        {
            var officeSystem = OfficeSystemManager.CurrentRoot;
            var cloud = CloudManager.Instance.ServiceProvider;

            // A non-cloud office system counts as having no selected patient, and nothing else is
            // computed.
            if (!(officeSystem is ICloudOfficeSystemRoot))
            {
                this.IsOfficeSystemPatientSelected = false;
                return;
            }

            var cloudOfficeSystem = (ICloudOfficeSystemRoot)officeSystem;
            this.IsOfficeSystemPatientSelected = cloudOfficeSystem.IsPatientSelected;
            if (!this.IsOfficeSystemPatientSelected)
                return;

            // Each guard returns without touching the patient connection. For example, logging out
            // with a patient selected leaves IsOfficeSystemPatientSelected true and computes no
            // code.
            if (!IsLoggedIn)
                return;
            
            var connectedPatient = CloudServiceFunctions.GetPatientFromCurrentlySelectedOfficeSystemClient(cloud, cloudOfficeSystem);
            // A connected patient ends the method here. The remote programming code is left as it
            // was.
            if (connectedPatient != null)
            {
                this.SetConnectedPatient(connectedPatient);
                return;
            }

            var remoteProgrammingCode = CloudServiceFunctions.GetRemoteProgrammingCodeByOfficeSystemIdentifier(
                cloud, 
                cloudOfficeSystem.CloudClient.GetRemoteProgrammingIdentifier(),
                cloudOfficeSystem.CloudOfficeSystemName);

            // The NoahES invite code is used only when the identifier lookup found nothing.
            if(remoteProgrammingCode == null)
            {
                /** NOAH4 RECEIVER BELOW: Enable hipaa provisions for NoahES buildout */
                var noahRoot = cloudOfficeSystem as Noah4Root;
                if (noahRoot != null && noahRoot.SafeIsNoahES(noahRoot.Noah4 as HimsaModuleAPIWrapper))
                    remoteProgrammingCode = cloud.GetInviteCodeFromNoahEsUserId(noahRoot.GetCurrentPatientLegacyPatientId());
            }

            // May store null when neither lookup produced a code.
            this.PatientNotConnectedViewModel.GeneratedRemoteProgrammingCode = remoteProgrammingCode;
        }

        /// <summary>
        /// Acts on only two transitions: a patient arriving while not connected, and null arriving
        /// while connected. A non-null patient while already connected keeps the existing view
        /// model. Null while not connected does nothing.
        /// </summary>
        private void SetConnectedPatient(ConnectedPatientExtendedInfo connectedPatientExtendedInfo)
        {
            if (connectedPatientExtendedInfo != null && !IsPatientConnectedViaTeleHear)
            {
                HttpStatusCode httpStatusCode;
                // Requests demographics for the single patient ID and takes the first result. The
                // returned status code is not inspected.
                var patient = CloudManager.Instance.ServiceProvider.GetPatientDemographics(new List<string> { connectedPatientExtendedInfo.PatientID }, out httpStatusCode).Results.FirstOrDefault();
                // With no demographics record, the connection is not shown and the not-connected
                // view refreshes instead.
                if (patient == null)
                {
                    // Patient record is not loading from the cloud due to unknown issue, so need to refresh the data.
                    this.PatientNotConnectedViewModel.RefreshViewState();
                    this.IsPatientConnectedViaTeleHear = false;
                    return;
                }

                // This cast requires the current root to implement ICloudOfficeSystemRoot.
                // Otherwise it throws InvalidCastException.
                var cloudOfficeSystem = (ICloudOfficeSystemRoot)OfficeSystemManager.CurrentRoot;
                var noahRoot = cloudOfficeSystem as Noah4Root;
                if(noahRoot != null && noahRoot.SafeIsNoahES(noahRoot.Noah4 as HimsaModuleAPIWrapper)) // NOAH4 RECEIVER BELOW: Enable hipaa provisions for NoahES buildout
                {
                    // For NoahES, the names come from the office system's current client instead
                    // of the cloud record.
                    patient.FirstName = ((IOfficeSystemRoot)cloudOfficeSystem).CurrentClient.FirstName;
                    patient.LastName = ((IOfficeSystemRoot)cloudOfficeSystem).CurrentClient.LastName;
                }

                var connectedPatient = new ConnectedPatient(patient, connectedPatientExtendedInfo, false);

                // The child view model is fully populated before the flag is set on the next
                // lines, so bindings that react to the flag find it ready.
                this.PatientConnectedViewModel = new PatientConnectedViewModel(CloudManager.Instance.ServiceProvider, connectedPatient);
                this.PatientConnectedViewModel.ConnectedPatientInfo = connectedPatientExtendedInfo;
                this.IsPatientConnectedViaTeleHear = true;
            }
            else if (connectedPatientExtendedInfo == null && IsPatientConnectedViaTeleHear)
            {
                // On disconnect, the old code is cleared and the not-connected view is refreshed
                // before the flag drops.
                PatientNotConnectedViewModel.GeneratedRemoteProgrammingCode = null;
                this.PatientNotConnectedViewModel.RefreshViewState();
                this.IsPatientConnectedViaTeleHear = false;
            }
        }

        #endregion

        #region Commands #3 ExecuteLogout - SetLoggedOutViewState - CanExecuteLogout

        public DelegateCommand LogoutCommand { get; }
        public DelegateCommand EnvironmentSelectionCommand { get; }

        private void ExecuteLogout(object obj)
        {
            // Announces a manual logout through the cloud manager, then runs the same local logout
            // used by the event handlers.
            CloudManager.Instance.OnUserLogOutRequested(LogoutRequestedReason.Manual);

            this.Logout();
        }

        private void Logout()
        {
            // Shared by manual logout, cloud-requested logout and failed authentication after a
            // cloud data call.
            CloudServiceFunctions.ProcessUserLoggedOut(CloudManager.Instance.ServiceProvider);

            this.SetLoggedOutViewState();
        }

        private bool CanExecuteLogout(object arg)
        {
            // This and CanExecuteSelectEnvironment are opposites: logout needs a login, and
            // environment selection needs none.
            return this.IsLoggedIn;
        }

        private void ExecuteClient(object parameter)
        {
            OfficeSystemRoot.Instance.InvokeClient(OfficeSystemRoot.InvokeClientReturnScreen.CurrentWindow);
        }

        private void ExecuteSelectEnvironment(object parameter)
        {
            var view = new DatabaseSelectionView();
            var viewModel = new DatabaseSelectionViewModel(CloudManager.Instance.ServiceProvider.DatabaseEnvironment);
            var dialog = new TopMostDialog
            {
                Content = view,
                DataContext = viewModel,
                Title = "Please Select Your Preferred Cloud Environment",
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ShowInTaskbar = true
            };

            // The handler is declared before it is assigned so the lambda can refer to itself and
            // unsubscribe when the dialog closes.
            EventHandler handler = null;
            handler = (sender, e) =>
            {
                viewModel.CloseRequested -= handler;
                dialog.Close();
            };

            viewModel.CloseRequested += handler;
            dialog.SetModal(true);
            // ShowDialog blocks until the dialog closes. The notifications below then make
            // bindings re-read the selected environment.
            dialog.ShowDialog();

            this.RaisePropertyChanged("ShowCloudEnvironment");
            this.RaisePropertyChanged("CloudEnvironment");
        }

        private bool CanExecuteSelectEnvironment(object arg)
        {
            return !this.IsLoggedIn;
        }

        #endregion
    }
}
