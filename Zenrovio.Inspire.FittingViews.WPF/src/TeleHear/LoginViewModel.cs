/*
 * Backs the TeleHear sign-in screen with two paths. The first is a synchronous
 * username-and-password login that blocks behind a wait cursor and maps each result to a
 * translated error or a LoginCommandExecuted event. The second is an asynchronous HIMSA single
 * sign-on run through one command that starts a sign-in on the first press and cancels it on the
 * next. The SSO and cancel paths share _himsaSsoCts and the IsHimsaSignInRunning and
 * IsHimsaAuthCompleted flags, whose setters refresh the command's can-execute state and button
 * text. Non-empty error text is only set through SetErrorMessage, which also sets Failed and calls
 * RefreshAll.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using Zenrovio.Translation;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    public class LoginViewModel : PropertyChangedViewModel
    {
        #region Events
        /// <summary>
        /// Raised after a successful password login, after the three permission-related password
        /// failures, and at the end of every SSO attempt whatever its outcome. Listeners get no
        /// result, so they must read Failed and FailStatusMessage.
        /// </summary>
        public EventHandler<EventArgs> LoginCommandExecuted;
        #endregion

        #region ICommands

        private ICommand _registerPracticeCommand;

        public ICommand RegisterPracticeCommand
        {
            get
            {
                return _registerPracticeCommand ??
                       (_registerPracticeCommand = new DelegateCommand(RegisterPractice));
            }
        }

        public EventHandler<EventArgs> HimsaSsoLoginCommandExecuted;

        /// <summary>
        /// Token source of the SSO run in progress. Each run compares it with its own local copy on
        /// exit to know whether it still owns the shared flags.
        /// </summary>
        private CancellationTokenSource _himsaSsoCts = null;
        private string _username = string.Empty;
        private DelegateCommand _loginCommand;
        private AsyncDelegateCommand _himsaSsoLoginCommand;
        /// <summary>
        /// Used by IsValidEmailAddress with IgnoreCase; \A and \Z anchor it, so the whole input
        /// must match, not just a substring.
        /// </summary>
        private const String _emailRegex = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        private DelegateCommand _resetPasswordCommand;
        private bool _failed = false;
        private bool _isHimsaSignInRunning = false;
        /// <summary>
        /// True between the end of HIMSA authorization and the end of the cloud login step. While
        /// it is set, CanExecuteHimsaLoginCommand disables the button, so that stage can be neither
        /// cancelled nor restarted.
        /// </summary>
        private bool _isHimsaAuthCompleted = false;

        #endregion

        #region Constructor

        public LoginViewModel()
        {
            // Prefills the name field with the last e-mail address used to log in.
            Username = CloudServiceFunctions.GetLastLoggedEmailAddress();
            IsHimsaSignInRunning = false;
            
            // Raised explicitly because the setter only raises HimsaButtonText when SetProperty
            // reports a change, and assigning false over the default false need not count as one.
            OnPropertyChanged(nameof(HimsaButtonText));
        }

        #endregion
       

        /// <summary>
        /// Image for background of login view based on cloud environment
        /// </summary>
        public string SplashImage
        {
            get
            {
                // Only the Nightly environment gets the non-gray pattern; every other environment
                // falls through to the gray image.
                if (CloudManager.Instance.ServiceProvider.DatabaseEnvironment == DatabaseEnvironment.Nightly)
                {
                    return "/Images/NeuronPattern.png";
                }
                
                return "/Images/NeuronPattern-Gray.png";
            }
        }

        public string CloudEnvironmentText
        {
            get
            {
                // Production shows nothing. Otherwise the environment and auth descriptor are
                // joined, e.g. environment E and descriptor D give "E Database, D Auth".
                if (CloudManager.Instance.ServiceProvider.DatabaseEnvironment.IsProduction())
                {
                    return String.Empty;
                }

                return String.Concat(CloudManager.Instance.ServiceProvider.DatabaseEnvironment, " Database, ",
                    CloudManager.Instance.ServiceProvider.AuthenticationProviderDescriptor, " Auth");
            }
        }

        public ICommand LoginCommand
        {
            get
            {
                return _loginCommand ??
                       (_loginCommand = new DelegateCommand(ExecuteLogin, CanExecuteLogin));
            }
        }

        private void ExecuteLogin(object parameter)
        {
            // Clears any earlier failure and refreshes bindings first, so an old message
            // disappears even if the parameter check below ends the call.
            Failed = false;
            FailStatusMessage = string.Empty;
            RefreshAll();
            
            // The view must pass its PasswordBox as the command parameter. Anything else returns
            // with the error state cleared and no login attempt made.
            if (!(parameter is PasswordBox dialog))
            {
                return;
            }

            // The login call is synchronous and blocks the UI thread, so the wait cursor wraps it
            // and is restored before any result handling.
            CloudManager.Instance.ClearDataCache();
            ApplicationCursorManager.SetCursor(CursorType.Wait);
            CloudUserLogInAttemptResult loginResult = CloudServiceFunctions.TryLoginWithUsernameAndPassword(CloudManager.Instance.ServiceProvider, Username, dialog.Password);
            ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            // The password-change page only gets the name when it matches the e-mail pattern; any
            // other input is passed as null.
            String username = IsValidEmailAddress(Username) ? Username : null;
            // Cleared whatever the result, so the typed password never stays in the box after an
            // attempt.
            dialog.Password = String.Empty;
            switch (loginResult)
            {
                case CloudUserLogInAttemptResult.PasswordChangeRequired:  //Password expired, needs changed
                    CloudServiceFunctions.LaunchPasswordChangeWebPage(username);
                    break;
                case CloudUserLogInAttemptResult.UserNotFound:
                    SetErrorMessage(InspireStringKeys._1644867_Login_account_does_not_exist);
                    break;
                case CloudUserLogInAttemptResult.PasswordExpired:
                    CloudServiceFunctions.LaunchPasswordChangeWebPage(username);
                    break;
                case CloudUserLogInAttemptResult.WrongPassword:
                    SetErrorMessage(InspireStringKeys._1644869_Login_username_or_password_are_incorrect);
                    break;
                case CloudUserLogInAttemptResult.TooManyLoginAttempts:
                    SetErrorMessage(InspireStringKeys._1644969_Login_account_is_locked);                    
                    break;
                case CloudUserLogInAttemptResult.EmailNotVerified:
                    SetErrorMessage(InspireStringKeys._1644871_Login_email_not_verified);
                    break;
                case CloudUserLogInAttemptResult.SubscriptionExpired:
                    SetErrorMessage(InspireStringKeys._1644872_Login_license_expired);
                    break;
                // This and the next two permission results show an error and still raise
                // LoginCommandExecuted, unlike the other failures.
                case CloudUserLogInAttemptResult.NoHimsaPermissions:
                    SetErrorMessage(InspireStringKeys._1711025_Login_Himsa_Permission_Issue);
                    LoginCommandExecuted?.Invoke(this, new EventArgs());
                    break;
                case CloudUserLogInAttemptResult.NoTeleHearPermissions:
                    SetErrorMessage(InspireStringKeys._1711028_Login_Telehear_Permission_Issue);
                    LoginCommandExecuted?.Invoke(this, new EventArgs());
                    break;
                case CloudUserLogInAttemptResult.TeleHearPendingCloudAidMatch:
                    SetErrorMessage(InspireStringKeys._1711027_Login_Telehear_CloudAidMatch_Issue);
                    LoginCommandExecuted?.Invoke(this, new EventArgs());
                    break;
                // Catches every result not listed here, including ones only the SSO path maps, and
                // shows the generic connection error.
                default:
                    SetErrorMessage(InspireStringKeys._1644873_Login_error_unable_connect);
                    break;
                case CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful:
                    LoginCommandExecuted?.Invoke(this, new EventArgs());
                    break;
            }
        }

        public ICommand HimsaSsoLoginCommand
        {
            get
            {
                var command = 
                    _himsaSsoLoginCommand ?? (_himsaSsoLoginCommand = new AsyncDelegateCommand(ExecuteHimsaLoginCommandAsync, CanExecuteHimsaLoginCommand));

                // Cleared on every read before returning. A second press while a sign-in runs is
                // what cancels it, so the command has to stay executable during the run.
                command.UseIsExecutingInCanExecute = false;

                return command;
            }
        }
     
        private async Task ExecuteHimsaSsoLogin(object parameter)
        {
            // Local copy of this run's token source. The finally block compares it with
            // _himsaSsoCts to tell whether a later run has replaced it.
            CancellationTokenSource cts = null;
            try
            {
                CloudManager.Instance.ClearDataCache();
                var serviceProvider = CloudManager.Instance.ServiceProvider;

                Failed = false;
                FailStatusMessage = string.Empty;
                IsHimsaSignInRunning = true;
                IsHimsaAuthCompleted = false;

                cts = _himsaSsoCts = new CancellationTokenSource();
                // GetLoginResponseTemplate is passed as the callback that supplies the page text.
                // Cancelling this token is how ExecuteCancelHimsaSignIn stops the wait.
                HimsaLoginResponse loginResponse = await HimsaSsoServiceFunctions.AuthorizeHimsaSingleSignOnAsync(serviceProvider, _himsaSsoCts.Token, GetLoginResponseTemplate);
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                // From here the command is disabled (see CanExecuteHimsaLoginCommand), so the
                // cloud login below cannot be cancelled from the button.
                IsHimsaAuthCompleted = true;

                var loginResult = await CloudServiceFunctions.TryLoginWithHimsaSingleSignOn(serviceProvider, loginResponse);

                switch (loginResult)
                {
                    // Success and user cancellation clear the message without setting Failed.
                    case CloudUserLogInAttemptResult.CloudUserLogInAttemptSuccessful:
                        FailStatusMessage = string.Empty;
                        break;
                    case CloudUserLogInAttemptResult.UserCancelled:
                        FailStatusMessage = string.Empty;
                        break;
                    case CloudUserLogInAttemptResult.EmailMissingOrInvalid:
                        SetErrorMessage(InspireStringKeys._1644869_Login_username_or_password_are_incorrect);
                        break;
                    case CloudUserLogInAttemptResult.NoHimsaPermissions:
                        SetErrorMessage(InspireStringKeys._1711025_Login_Himsa_Permission_Issue);
                        break;
                    case CloudUserLogInAttemptResult.NoTeleHearPermissions:
                        SetErrorMessage(InspireStringKeys._1711028_Login_Telehear_Permission_Issue);
                        break;
                    case CloudUserLogInAttemptResult.TeleHearPendingCloudAidMatch:
                        SetErrorMessage(InspireStringKeys._1711027_Login_Telehear_CloudAidMatch_Issue);
                        break;
                    // These three results are not shown as inline errors. The inline message is
                    // cleared and a message box explains the issue instead.
                    case CloudUserLogInAttemptResult.NeedToAcceptTermsAndConditions:
                    case CloudUserLogInAttemptResult.NeedToAcceptTelririaTermsAndConditions:
                    case CloudUserLogInAttemptResult.BackofficeRequireHimsaConfig:
                        FailStatusMessage = string.Empty;
                        ShowTelehearSignInErrorPopup(loginResult);
                        break;
                    case CloudUserLogInAttemptResult.HimsaUsernameNotSet:
                        SetErrorMessage(InspireStringKeys._1719100_Login_Himsa_Username_Issue);
                        break;
                    default:
                        SetErrorMessage(InspireStringKeys._1644873_Login_error_unable_connect);
                        break;
                }
            }
            catch (Exception exception)
            {
                if (exception is HttpListenerException)
                {
                    // this is the HttpListenerException that is thrown when we cancel the task; 
                    // so we can ignore this, since we're purposely cancelling
                }
                else
                {
                    // some other exception, so show error
                    SetErrorMessage(InspireStringKeys._1644873_Login_error_unable_connect);
                }
            }
            finally
            {
                // Runs on every exit path. The token source is always disposed, but the shared
                // flags are reset only if no newer run has taken over _himsaSsoCts; e.g. a
                // cancelled run that ends after a restart sees the new source there and leaves the
                // new run's state alone.
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                cts?.Dispose();
                if (_himsaSsoCts == cts)
                {
                    _himsaSsoCts = null;
                    IsHimsaSignInRunning = false;                
                    IsHimsaAuthCompleted = false;
                }
                // Raised on every exit: success, failure and cancellation alike.
                LoginCommandExecuted?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only the three results routed here from the SSO switch produce a dialog; any other value
        /// does nothing.
        /// </summary>
        private void ShowTelehearSignInErrorPopup(CloudUserLogInAttemptResult signInResult)
        {
            ICloudServiceProvider cloudService = CloudManager.Instance.ServiceProvider;

            switch (signInResult)
            {
                case CloudUserLogInAttemptResult.NeedToAcceptTermsAndConditions:

                    var response = SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringKeys._1711032_TelehearPrivacyError_message) ?? "", UITranslator.GetString(InspireStringKeys._1711031_TelehearPrivacyError_title), UITranslator.GetString(InspireStringKeys._1711261_TelehearPrivacyError_acceptButton), false, UITranslator.GetString(InspireStringKeys._1639762_Button_Cancel) );

                    // The pressed button is recognised by comparing the response with the
                    // translated accept label. Only then is the portal's app-connections page
                    // opened.
                    if (response.Equals(UITranslator.GetString(InspireStringKeys._1711261_TelehearPrivacyError_acceptButton)))
                    {
                        System.Diagnostics.Process.Start(cloudService.GetNoahEsPortalUrl() + "/ManageAppConnections");
                    }
                    break;
                case CloudUserLogInAttemptResult.NeedToAcceptTelririaTermsAndConditions:

                    // Informational only: the single button is Cancel, and its result is ignored.
                    SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringKeys._1711032_TelehearPrivacyError_message) + "\n" + UITranslator.GetString(InspireStringKeys._1711262_TelehearPrivacyError_telririaAcceptMessage),
                        UITranslator.GetString(InspireStringKeys._1711031_TelehearPrivacyError_title),
                        UITranslator.GetString(InspireStringKeys._1639762_Button_Cancel), false, CustomMessageBoxIcon.None);
                    break;

                case CloudUserLogInAttemptResult.BackofficeRequireHimsaConfig:

                    // Shown with an empty title and a single OK button.
                    SimpleCustomWpfMessageBox.Show(
                        UITranslator.GetString(InspireStringKeys._1711024_BackofficeRequireHimsaConfigMessage), "",
                        System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.None);
                    break;
            }
        }

        /// <summary>
        /// Builds the HTML page handed to the SSO authorization call. A null or empty response id
        /// gives one heading; otherwise a heading and a paragraph are shown. Either way the content
        /// is wrapped in a full document whose lang attribute is the translator's current locale.
        /// </summary>
        private static string GetLoginResponseTemplate(string loginResponseId)
        {
            var content = "";
            if (string.IsNullOrEmpty(loginResponseId))
                content = "<h1>"+ UITranslator.GetString(InspireStringKeys._1711042_LoginSucceedManualCloseHtmlPage_h1) +"</h1>";
            else
                content = @"<h1>"+ UITranslator.GetString(InspireStringKeys._1711043_HimsaLoginSucceedHtmlPage_h1) +@"</h1>
                                <p>"+ UITranslator.GetString(InspireStringKeys._1711044_HimsaLoginSucceedHtmlPage_p) +@"</p>";
            return @"<!DOCTYPE html>
                            <html lang=""" + UITranslator.Context.locale + @""">
                            <head>
                                <meta charset=""UTF-8"">
                                <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
                                <title>"+ UITranslator.GetString(InspireStringKeys._1711045_HimsaHtmlPage_Title) +@"</title>
                            </head>
                            <body>
                                " + content + @"
                            </body>
                            </html>";
        }

        private bool CanExecuteLogin(object obj)
        {
            // Username and password must both be non-empty. PasswordLength is not read from the
            // PasswordBox here and must be kept current from outside.
            return (_username.Length > 0 && PasswordLength > 0);
        }

        private bool CanExecuteHimsaLoginCommand(object parameter)
        {
            // Ignores whether a sign-in is running: the command stays enabled for the cancel press
            // and is disabled only after authorization has completed.
            return !_isHimsaAuthCompleted;
        }

        private async Task ExecuteHimsaLoginCommandAsync(object parameter)
        {
           // The same command toggles: a press while a sign-in runs cancels it instead of starting
           // a second one.
           if (IsHimsaSignInRunning)
            {
                ExecuteCancelHimsaSignIn(parameter);                
                return;
            }

            await ExecuteHimsaSsoLogin(parameter);
        }

        private Boolean IsValidEmailAddress(String emailAddress)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(emailAddress, _emailRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        public ICommand ResetPasswordCommand
        {
            get
            {
                return _resetPasswordCommand ??
                       (_resetPasswordCommand = new DelegateCommand(ExecuteResetPassword));
            }
        }

        private void ExecuteResetPassword(object parameter)
        {
            // Shows the reset dialog modally; ShowDialog blocks until the view model's close
            // command closes it.
            var view = new ResetPasswordView();
            var viewModel = new ResetPasswordViewModel();
            var dialog = new TopMostDialog() { Content = view, DataContext = viewModel,  WindowStartupLocation = WindowStartupLocation.CenterScreen, ShowInTaskbar = true};
            // Declared first and assigned in the same statement so the lambda can refer to itself
            // and unsubscribe before closing, leaving no handler on the view model afterwards.
            EventHandler handler = null;
            viewModel.CloseCommandExecuted += handler = (sender, e) => 
                                                 {
                                                     viewModel.CloseCommandExecuted -= handler;
                                                     dialog.Close();
                                                 };
            dialog.SetModal(true);
            dialog.ShowDialog();
        }

        public String Username
        {
            get
            {
                return _username;
            }
            set
            {
                SetProperty(ref _username, value);
            }
        }

        /// <summary>
        /// Read only by CanExecuteLogin; setting it raises no change notification.
        /// </summary>
        public Int32 PasswordLength
        {
            get;
            set;
        }

        public bool Failed
        {
            get
            {
                return _failed;
            }
            set
            {
                SetProperty(ref _failed, value);
            }
        }

        /// <summary>
        /// The setter raises no notification; the view learns of changes through RefreshAll.
        /// </summary>
        public String FailStatusMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// Derived from the running flag: Cancel while a sign-in runs, the sign-in label otherwise.
        /// Its change is raised by the IsHimsaSignInRunning setter.
        /// </summary>
        public string HimsaButtonText
        {
            get
            {
                return _isHimsaSignInRunning
                    ? UITranslator.GetString(InspireStringKeys._1643090_Login_Button_Cancel)
                    : UITranslator.GetString(InspireStringKeys._1711023_Login_Button_SignInViaHimsa);
            }
        }

        public bool IsHimsaSignInRunning
        {
            get
            {
                return _isHimsaSignInRunning;
            }
            set
            {
                // Only a real change re-queries the command's can-execute state and the button
                // text.
                if (SetProperty(ref _isHimsaSignInRunning, value))
                {   
                    _himsaSsoLoginCommand.FireCanExecuteChanged();
                    OnPropertyChanged(nameof(HimsaButtonText));
                }
            }
        }

        public bool IsHimsaAuthCompleted
        {
            get { return _isHimsaAuthCompleted; }
            set
            {
                if (SetProperty(ref _isHimsaAuthCompleted, value))
                {
                    _himsaSsoLoginCommand.FireCanExecuteChanged();
                }
            }
        }

        #region Public Methods
        /// <summary>
        /// Looks up the translated text, marks the view as failed and refreshes the bindings in one
        /// step.
        /// </summary>
        public void SetErrorMessage(InspireStringKeys errorTextStringKey)
        {
            FailStatusMessage = UITranslator.GetString(errorTextStringKey);
            Failed = true;
            RefreshAll();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Reading HimsaSsoLoginCommand through its getter creates the command if needed before its
        /// can-execute state is refreshed.
        /// </summary>
        private void RefreshAll()
        {
            RaisePropertyChanged(() => Username);
            RaisePropertyChanged(() => FailStatusMessage);
            ((AsyncDelegateCommand)HimsaSsoLoginCommand).FireCanExecuteChanged();
        }

        private void RegisterPractice(object parameter)
        {
            String languageLocale = TranslationManager.Locale;
            String targetAudience = TranslationManager.TargetAudience;

            // Opens the enrollment page with the default handler, passing the current locale and
            // target audience into the query unescaped.
            System.Diagnostics.Process.Start($"{CloudManager.Instance.ServiceProvider.TeleHearPortalUrl}/enrollment/admin-setup?language={languageLocale}&targetAudience={targetAudience}");
        }

        private void ExecuteCancelHimsaSignIn(object parameter)
        {
            // Cancels the running SSO call's token and resets both flags at once rather than
            // waiting for that call to finish. Its finally block resets them again only if it
            // still owns _himsaSsoCts.
            _himsaSsoCts?.Cancel();
            IsHimsaSignInRunning = false;
            IsHimsaAuthCompleted = false;
        }
        #endregion
    }
}
