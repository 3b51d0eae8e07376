/*
 * Runs the login dialog and the setup steps that follow a login. The constructor reads the active
 * local database's metadata, fills in the last username, builds an environment label and starts a
 * background loop that raises caps-lock change notifications until the dialog closes. A login
 * either sends the support username to a tech-support dialog or calls Login. On success, Login
 * continues through EULA acceptance, an import offered on first launch, an optional
 * cloud-connection prompt and ExitSetupWorkflow; on failure it checks the credentials against the
 * cloud. The flags _isInitialLaunch, _isFirstLogin and _isConnectedToCloud decide which dialogs
 * appear, and LoginData from the latest login call feeds the post-login steps.
 */
using System;
using System.Globalization;
using System.Text;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Input;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.GlobalViews.WPF.TopToolbar;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Main;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Framework.Logging;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using ICommand = System.Windows.Input.ICommand;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// View model for the login view. Most post-login steps open their own modal dialogs in turn
    /// from within this class.
    /// </summary>
    public class LoginViewModel : PatientBaseViewModelBase
    {
        /// <summary>
        /// Login service. ExecuteAdminLogin and the reset paths cast it to PatientBaseAPI so they
        /// can swap its data provider before logging in again.
        /// </summary>
        private readonly ILogin _patientBaseApi;
        private StartupOperation _startupOperation;
        /// <summary>
        /// Handed to ConnectToCloudWorkflow in OnConnectToCloudAccept.
        /// </summary>
        private SqlDatabaseManager _dbManager = new SqlDatabaseManager();
        private SqlPatientBaseDataProvider _dataProvider;

        /// <summary>
        /// True only when started with CreateDatabase; while set, the support-username shortcut in
        /// ExecuteLogin is skipped. ExitAndResetLogin clears it after a failed re-login.
        /// </summary>
        private bool _createDatabase;
        private bool _isConnectedToCloud;
        private string _activeDatabase;
        /// <summary>
        /// Set once the EULA dialog has been shown; it makes ExitSetupWorkflow open the
        /// setup-complete dialog.
        /// </summary>
        private bool _isFirstLogin;
        /// <summary>
        /// Written by CloseDialog and read by the caps-lock polling task, which stops once it is
        /// true.
        /// </summary>
        private bool _hasExited;
        /// <summary>
        /// Fixed at construction. It suppresses the cloud prompt, allows the import check and sets
        /// first-launch tracking flags.
        /// </summary>
        private bool _isInitialLaunch;

        public LoginViewModel(ILogin patientBaseApi, StartupOperation pbStartupOperation)
        {
            _patientBaseApi = patientBaseApi;
            // Both flags come from the same test, but only _createDatabase can be cleared later.
            _createDatabase = pbStartupOperation == StartupOperation.CreateDatabase;
            _isInitialLaunch = pbStartupOperation == StartupOperation.CreateDatabase;
            if (_isInitialLaunch)
            {
                PatientBaseRoot.Instance.DataTrackingManager.FirstLaunch = true;
            }
            LoginCommand = new DelegateCommand(ExecuteLogin);
            CancelCommand = new DelegateCommand(ExecuteCancel);
            DisplayPasswordOverlayCommand = new DelegateCommand(ExecuteDisplayChangePasswordOverlay);
            DisplayForgotPasswordOverlayCommand = new DelegateCommand(ExecuteDisplayForgotPasswordOverlay);
            
            AreCredentialsValid = true;
            _startupOperation = pbStartupOperation;

            // The database list is refreshed first so the active database is read from the current
            // list.
            LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
            var localDatabaseMetadata = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();

            if (localDatabaseMetadata != null)
            {
                // A null IsCloudEnabled leaves _isConnectedToCloud at its default of false.
                if(localDatabaseMetadata.IsCloudEnabled.HasValue)
                {
                	_isConnectedToCloud = localDatabaseMetadata.IsCloudEnabled.Value;
                }
            }

            if (localDatabaseMetadata != null && localDatabaseMetadata.DatabaseName != null)
            {
                _activeDatabase = localDatabaseMetadata.DatabaseName;
                // ActiveDatabase has no setter, so its change notification is raised by hand.
                OnPropertyChanged("ActiveDatabase");
            }

            _dataProvider = new SqlPatientBaseDataProvider();

            try
            {
                // Any failure in the lookup is ignored and Username stays null, so the field
                // starts empty.
                if (_dataProvider != null && !String.IsNullOrEmpty(_dataProvider.GetMostRecentUsername()))
                {
                    Username = _dataProvider.GetMostRecentUsername();
                }
            }
            catch
            {
            }
            //Getting the App Environment
            AppEnvironment =  String.Empty;
            try
            {   
                var syncSerivceClientProxy = new SyncServiceClient();
                var environment = syncSerivceClientProxy.GetEnvironment();
                // Only a non-empty value other than "prod" is shown, compared case-insensitively;
                // for example "staging" becomes "STAGING", while "Prod" leaves the label empty.
                if (!string.IsNullOrEmpty(environment) && string.Compare(environment,"prod",StringComparison.InvariantCultureIgnoreCase)!=0)
                {
                    AppEnvironment =  environment.ToUpperInvariant();
                }
            }
            catch(Exception exp)
            {
                 // If the sync service cannot be reached, the error is logged and the label stays
                 // empty.
                 BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during login, exception={0}", exp));
            }
            // A null name signals that every property changed, so the view rereads Username and
            // AppEnvironment, which raise no notifications of their own.
            OnPropertyChanged(null);

            // Polls every 250 ms on a pool thread so the bound CapsLockToggled value is reread;
            // the loop ends after CloseDialog sets _hasExited.
            Task.Run(delegate
            {
                while (!_hasExited)
                {
                    OnPropertyChanged("CapsLockToggled");
                    System.Threading.Thread.Sleep(250);
                }
            });

        }

        public string AppEnvironment { get; set; }

        public string Username { get; set; }

        private string _password;

        /// <summary>
        /// Unlike Username, Password raises its own change notification when set.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Determines if the credentials are valid for logging in.
        /// </summary>
        private bool _areCredentialsValid;

        public bool AreCredentialsValid
        {
            get { return _areCredentialsValid; }
            set
            {
                SetProperty(ref _areCredentialsValid, value, () => AreCredentialsValid);
            }
        }

        /// <summary>
        /// Result of the latest login call, set by DoLogin and the reset paths; it is null until
        /// the first call returns.
        /// </summary>
        public ILoginData LoginData { get; private set; }

        /// <summary>
        /// Passed to ConnectToCloudWorkflow; nothing in this class assigns it.
        /// </summary>
        public ValidationData KeyValidationData { get; set; }

        public ICommand LoginCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        public ICommand DisplayPasswordOverlayCommand{  get; private set; }

        public ICommand DisplayForgotPasswordOverlayCommand { get; private set; }

        public bool ConnectedToCloud
        {
            get { return _isConnectedToCloud; }
        }

        public string ActiveDatabase
        {
            get { return _activeDatabase; }
        }

        /// <summary>
        /// Reads the live keyboard state on each get; the polling loop makes the binding call it
        /// again.
        /// </summary>
        public bool CapsLockToggled
        {
            get { return System.Windows.Input.Keyboard.IsKeyToggled(Key.CapsLock); }
        }

        /// <summary>
        /// Opens the change-password dialog with the current username filled in.
        /// </summary>
        public void ExecuteDisplayChangePasswordOverlay(object parameter)
        {
            var viewModel = new ChangePasswordOverlayViewModel { Username = Username };

            ShowModalDialog(new ChangePasswordOverlayView(), viewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.changePasswordTitle), false, false);
        }

        /// <summary>
        /// When connected to the cloud, only an information message is shown; otherwise the click
        /// is tracked and the tech-support dialog opens.
        /// </summary>
        public void ExecuteDisplayForgotPasswordOverlay(object obj)
        {
            PatientBaseUserManager manager = new PatientBaseUserManager();

            if (this.ConnectedToCloud)
            {
                SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.forgotPasswordWhileCloudConnected),
                    PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.forgotPasswordTitle), System.Windows.Forms.MessageBoxButtons.OK,
                    CustomMessageBoxIcon.Success, "", Dialog, false);
            }
            else
            {
                PatientBaseRoot.Instance.DataTrackingManager.ForgotPasswordClicked = true;
                DisplayTechSupportDialog();
            }
        }

        /// <summary>
        /// Opens the data options dialog in login mode. A "RebootRequired" result closes the login
        /// dialog, which also stops the polling loop, then flags exit and shuts the application
        /// down.
        /// </summary>
        public void ExecuteSwitchDatabase(object parameter)
        {
            var viewModel = new DataOptionsViewModel(DataOptionsStartupMode.Login);

            viewModel.ShowModalDialog(new DataOptionsView(), viewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.dataOptionsHeader), false, true);

            if(viewModel.ViewResult == "RebootRequired")
            {
                CloseDialog();
                PatientBaseRoot.Instance.ExitApplication = true;
                ((OfficeSystemRoot)PatientBaseRoot.Instance).Shutdown();
                PatientBaseRoot.Instance.UIObserver.InvokeShutdown();
            }
        }

        private void ExecuteLogin(object parameter)
        {
            // The support shortcut applies only when no database is being created and the database
            // is not cloud-enabled; the match ignores case, so "pbsupport" also matches.
            if (!_createDatabase && string.Compare(Username, "PBSupport", StringComparison.InvariantCultureIgnoreCase) == 0 && !this.ConnectedToCloud)
            {
                DisplayTechSupportDialog();
                // After the tech-support dialog, the application is flagged to exit instead of
                // logging in.
                PatientBaseRoot.Instance.ExitApplication = true;
            }
            else
            {
                Login();
            }
        }

        public void DisplayTechSupportDialog()
        {
            ShowModalDialog(new TechSupportKeyValidationView(), new TechSupportKeyValidationViewModel(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.techSupportCodeValidationUILogin), false, false);
        }

        /// <summary>
        /// On success, the login dialog is closed before CompleteLogin opens further dialogs. On
        /// failure, the cloud check decides AreCredentialsValid. The closing notification refreshes
        /// every binding either way.
        /// </summary>
        private void Login()
        {
            if (DoLogin())
            {
                CloseDialog();
                CompleteLogin();
            }
            else
            {
                SyncCredentialsWithCloud();
            }

            OnPropertyChanged(null);
        }

        /// <summary>
        /// Creates the database, then gives the API a new data provider when it already has one, so
        /// the login below runs against the new database. If CreateDatabase throws, Login is never
        /// reached.
        /// </summary>
        public void ExecuteAdminLogin(string username, string password, string firstName, string lastName)
        {
            CreateDatabase(username, password, firstName, lastName);

            var patientBaseApi = _patientBaseApi as PatientBaseAPI;
            if ((patientBaseApi != null) && (patientBaseApi.PatientBaseDataProvider != null))
            {
                patientBaseApi.PatientBaseDataProvider = new SqlPatientBaseDataProvider();
            }

            Login();
        }

        private void CreateDatabase(string username, string password, string firstName, string lastName)
        {
            try
            {
                // The busy cursor is restored in finally on both success and failure.
                ApplicationCursorManager.SetCursor(CursorType.Busy);
                var setupAPI = new SqlDatabaseManager();
                setupAPI.CreateDatabase(username, password, firstName, lastName);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Error(string.Format(CultureInfo.InvariantCulture, "PB PatientBase -  error creating database, exception={0}", ex));
                CloseDialog();
                // The login dialog is closed and the error is rethrown wrapped, with the original
                // kept as the inner exception.
                throw new Exception("Unable to create database", ex);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
            }
        }

        /// <summary>
        /// Any exception is logged and counted as a failed login. LoginData keeps its previous
        /// value when the Login call itself threw.
        /// </summary>
        private bool DoLogin()
        {
            try
            {
                LoginData = _patientBaseApi.Login(Username, Password);
                return LoginData.LoginResult;
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PB PatientBase -  exception occurred during login, exception={0}", ex));
            }

            return false;
        }

        /// <summary>
        /// login succeeded
        /// </summary>
        private void CompleteLogin()
        {
            // Records the database id and clears the cancelled flag before branching. An unsigned
            // EULA leads to ShowEula; otherwise the cloud prompt appears only when the server asks
            // for it, the network is up, the database is not cloud-enabled and this is not the
            // first launch.
            PatientBaseRoot.Instance.DataTrackingManager.DatabaseId = LoginData.DatabaseId;

            PatientBaseRoot.Instance.InitialLoginWasCancelled = false;

            if (!LoginData.EulaSigned)
            {
                ShowEula();
            }
            else
            {
                // prompt user to connect to cloud
                if (LoginData.ShowCloudDialog && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && !this.ConnectedToCloud && !_isInitialLaunch)
                {
                    ConnectToCloud();
                }
                else
                {
                   ExitSetupWorkflow();
                }
            }
        }

        private void ShowEula()
        {
            // The locale is set before the agreement dialog is built.
            PatientBaseRoot.Instance.SetStartupSequenceLocale(); // prompt for locale if needed

            var vm = new UserAgreementViewModel();

            ShowModalDialog(new UserAgreementView(), vm, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.userAgrmntHeader), false, false);

            // The dialog's result is copied into LoginData so the later steps see the signed
            // state.
            LoginData.EulaSigned = vm.Signed;

            // Set on both accept and cancel, but only the accept path reaches ExitSetupWorkflow,
            // where the flag is read.
            _isFirstLogin = true;

            if (LoginData.EulaSigned)
            {
                OnEulaAccept();
            }
            else
            {
                OnEulaCancel();
            }
        }

        private void SyncCredentialsWithCloud()
        {
            bool validCredentials = false;
            try
            {
                // If the cloud check throws, the error is logged and validCredentials stays false.
                PatientBaseUserManager pbUserManager = new PatientBaseUserManager();
                validCredentials = pbUserManager.CheckUserCredentialsInCloud(Username, Password);
            }
            catch(Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred checking user credentials in cloud database, exception={0}", ex));
            }
            // Succeeds only when the database is cloud-enabled, the network is up and the cloud
            // accepts the credentials; otherwise the
            // credentials are marked invalid.
            if (_isConnectedToCloud == true && NetworkInterface.GetIsNetworkAvailable() == true && validCredentials == true)
            {
                AreCredentialsValid = true;
                // Valid cloud credentials open the syncing dialog in place of the local login
                // result.
                ShowModalDialog(new SyncingDataView(), new SyncingDataViewModel(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.connectingToCloud), false, false); 
            }
            else
            {
                this.AreCredentialsValid = false; 
            }
        }

        /// <summary>
        /// 18.5.0 - connected users will not be prompted to connect; instead just
        /// complete the login.
        /// </summary>
        private void ExitProHearWorkflow()
        {
            // prompt user to connect to cloud
            if (LoginData.ShowCloudDialog && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && !this.ConnectedToCloud && !_isInitialLaunch)
            {
                // Same cloud-prompt conditions as in CompleteLogin. It is called after a failed
                // import to finish the flow without logging in again.
                ConnectToCloud();
            }
            else
            {
                ExitSetupWorkflow();
            }
        }

        /// <summary>
        /// Given to the import workflow as its callback. When the cloud prompt applies, it returns
        /// right after ConnectToCloud without logging in again. Otherwise it swaps in a new data
        /// provider and logs in again, and it goes on to ExitSetupWorkflow only if that login
        /// succeeds.
        /// </summary>
        private void ExitProHearWorkflowAndResetLogin() 
        {
            // prompt user to connect to cloud
            if (LoginData.ShowCloudDialog && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && !this.ConnectedToCloud && !_isInitialLaunch)
            {
                ConnectToCloud();
                return;
            }

            try
            {
                var patientBaseApi = _patientBaseApi as PatientBaseAPI;
                if (patientBaseApi != null)
                {
                    patientBaseApi.PatientBaseDataProvider = new SqlPatientBaseDataProvider();
                    LoginData = _patientBaseApi.Login(Username, Password);
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during login, exception={0}", ex));
            }

            // If the re-login threw, LoginData still holds the earlier result, and that result
            // decides here.
            if (LoginData.LoginResult)
            {
                ExitSetupWorkflow();
            }
        }

        /// <summary>
        /// Records EULA acceptance using the session token and user id from LoginData, through a
        /// new data provider.
        /// </summary>
        private void OnEulaAccept()
        {
            _dataProvider = new SqlPatientBaseDataProvider();
            _dataProvider.AcceptEulaForUser(LoginData.SessionToken, LoginData.UserId);

            ProHearImportDataWorkflow workflow = new ProHearImportDataWorkflow(ExitProHearWorkflowAndResetLogin, true, LoginData.UserId) ;
            // Only want to check for ProHear data during the first time ever launch
            if (workflow.IsImportAvailable && _isInitialLaunch)
            {
                PatientBaseRoot.Instance.DataTrackingManager.FoundProHear = true;
                try
                {
                    workflow.ContinueProHearImportDataWorkflow();
                }
                catch (Exception ex)
                {
                    // On a failed import, the import is cancelled, logged and reported in a
                    // warning, and the flow ends through ExitProHearWorkflow.
                    workflow.CancelImport();
                    BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during ProHearImport, exception={0}", ex));
                    var importMessage = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.importMessageProcessProHearError);
                    var importTitle = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.importTitleProcessProHearError);
                    var banner = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.postLoginOverlayBanner);

                    SimpleCustomWpfMessageBox.ShowWithCustomButtons(importTitle, importMessage, banner, true,
                        CustomMessageBoxIcon.Warning, "", Dialog);

                    ExitProHearWorkflow();
                }
            }
            else
            {
                // prompt user to connect to cloud
                if (LoginData.ShowCloudDialog && System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() && !this.ConnectedToCloud && !_isInitialLaunch)
                {
                    ConnectToCloud();
                }
                else
                {
                    ExitSetupWorkflow();
                }
            }
        }

        /// <summary>
        /// Marks the login as failed and cancelled. Closing the dialog also ends the caps-lock
        /// polling.
        /// </summary>
        private void OnEulaCancel()
        {
            LoginData.LoginResult = false;
            PatientBaseRoot.Instance.InitialLoginWasCancelled = true;

            CloseDialog();
        }

        /// <summary>
        /// Closes the current dialog before opening the cloud dialog at a fixed 738 by 570 size.
        /// </summary>
        private void ConnectToCloud()
        {

            CloseDialog();

            var connectToCloudViewModel = new ConnectToCloudViewModel(this);

            ShowModalDialog(new ConnectToCloudView() { Width = 738, Height = 570 }, connectToCloudViewModel, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.connectToCloudTitle), false, false);

            // Only a Result of true accepts; false or null ends the setup through
            // ExitSetupWorkflow.
            if (connectToCloudViewModel.Result == true)
            {
                OnConnectToCloudAccept();
            }
            else
            {
                ExitSetupWorkflow();
            }

        }

        private void OnConnectToCloudAccept()
        {
            // The confirmation flag is tracked only on first launch; the other two flags are set
            // every time.
            if(_isInitialLaunch)
            {
                   PatientBaseRoot.Instance.DataTrackingManager.JoinTheCloudPromptConfirmation = true;
            }

            PatientBaseRoot.Instance.DataTrackingManager.JoiningTheCloud = true;
            PatientBaseRoot.Instance.DataTrackingManager.JoinCloudStartedFromMenu = false;

            // Hands over ExitSetupWorkflow, ExitAndResetLogin and ConnectToCloud from this class
            // as the workflow's callbacks.
            var connectToCloudWorkflow = new ConnectToCloudWorkflow(_dbManager, KeyValidationData, ExitSetupWorkflow, ExitAndResetLogin, false, ConnectToCloud);
            connectToCloudWorkflow.ContinueConnectToCloudWorkflow();
        }

        #region Command handlers

        /// <summary>
        /// Closes the login dialog if one is open, then asks whether to stay signed out. Yes only
        /// marks the login as cancelled; any other answer flags the application to exit.
        /// </summary>
        private void ExecuteCancel(object parameter)
        {
            if (Dialog != null)
            {
                CloseDialog();
            }

            if (Zenrovio.Inspire.Framework.CustomMessageCore.SimpleCustomWpfMessageBox.Show(new NotSignedInWarningView(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.connectToCloudTitle), System.Windows.Forms.MessageBoxButtons.YesNo, Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon.Success, "PatientBaseWarningDialog", Dialog) == Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxResult.Yes)
            {
                this.CancelLogin();
            }
            else {
                ExitApplication();
            }
        }

        private void ExitApplication()
        {
                PatientBaseRoot.Instance.ExitApplication = true;
        }
        #endregion

        /// <summary>
        /// On first launch, it marks first-launch tracking as finished. After closing the dialog,
        /// it shows the popup and setup-complete dialog only if the EULA was shown in this session.
        /// </summary>
        private void ExitSetupWorkflow()
        {
            if (_isInitialLaunch)
            {
                PatientBaseRoot.Instance.DataTrackingManager.FirstLaunchFinished = true;
            }
            CloseDialog();

            if (_isFirstLogin)
            {
                PatientBaseClientPopupViewModel.Instance.IsOpen = true;
                ShowModalDialog(new SetupCompleteView(), new SetupCompleteViewModel(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.connectToCloudTitle), false, false);
            }
         }

        /// <summary>
        /// Swaps in a new data provider and logs in again, and continues to ExitSetupWorkflow on
        /// success. On failure, it clears _createDatabase, rereads the cloud flag and notifies the
        /// view, then retries the cloud check. A null IsCloudEnabled ends the method with nothing
        /// further.
        /// </summary>
        private void ExitAndResetLogin()
        {
            try
            {
                var patientBaseApi = _patientBaseApi as PatientBaseAPI;
                if (patientBaseApi != null)
                {
                    patientBaseApi.PatientBaseDataProvider = new SqlPatientBaseDataProvider();
                    LoginData = _patientBaseApi.Login(Username, Password);
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(GetType()).Warn(string.Format(CultureInfo.InvariantCulture, "PatientBase -  exception occurred during login, exception={0}", ex));
            }

            if (LoginData.LoginResult)
            {
                ExitSetupWorkflow();
            }
            else
            {
                _createDatabase = false;

                var localDatabaseMetadata = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();

                if (localDatabaseMetadata != null)
                {
                    if (localDatabaseMetadata.IsCloudEnabled.HasValue)
                    {
                        _isConnectedToCloud = localDatabaseMetadata.IsCloudEnabled.Value;

                        RaisePropertyChanged(() => ConnectedToCloud);

                        this.SyncCredentialsWithCloud();
                    }
                }
            }
        }

        public void CloseDialog()
        {
            // With no dialog open, this does nothing, but _hasExited is still set and the polling
            // loop stops for good.
            Dialog?.Close();
            _hasExited = true;
        }

        private void CancelLogin()
        {
           // Only sets the flag; ExecuteCancel has already closed the dialog.
           PatientBaseRoot.Instance.InitialLoginWasCancelled = true;
        }
    }
}
