namespace Zenrovio.Inspire.GlobalViews.WPF.Cloud
{
    using System;
    using System.Globalization;
    using System.Windows.Input;
    using Zenrovio.Hia.Cloud.Data;
    using Zenrovio.Inspire.Cloud;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.Remoting;
    using Zenrovio.Inspire.OfficeSystem;
    using Zenrovio.Inspire.OfficeSystem.Interfaces;
    using Zenrovio.Shared.Controls.WPF;
    using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

    /// <summary>
    /// View model for CloudGenerateTokenControl.
    /// </summary>
    public class CloudGenerateTokenViewModel : PropertyChangedViewModel
    {
        #region Fields
        private string _token;

        private string _errorMessage;
              
        private Boolean _isPatientConnectedToAudiologist;

        private Boolean _shouldAssociateCodeWithClient;

        private GeneratedRemoteProgrammingCode _code;

        private ConnectedPatientExtendedInfo _connectedPatientExtendedInfo;
        #endregion

        #region Events

        /// <summary>
        /// Occurs when cancel command is executed.
        /// </summary>
        public EventHandler CancelCommandExecuted;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CloudGenerateTokenViewModel"/> class.
        /// </summary>
        public CloudGenerateTokenViewModel()
        {
            _token = string.Empty;
            _errorMessage = string.Empty;
            _shouldAssociateCodeWithClient = true;
            var officeSystemRoot = OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot;
            
            if (officeSystemRoot != null && officeSystemRoot.IsPatientSelected)
            {
                // An existing code for the selected patient is loaded so the screen shows it
                // instead of offering a new one; a null result leaves Token null.
                _code = CloudServiceFunctions.GetRemoteProgrammingCodeByOfficeSystemIdentifier(CloudManager.Instance.ServiceProvider, officeSystemRoot.CloudClient.GetRemoteProgrammingIdentifier(), officeSystemRoot.CloudOfficeSystemName);
                Token = _code?.Code;
                _connectedPatientExtendedInfo = CloudServiceFunctions.GetPatientFromCurrentlySelectedOfficeSystemClient(CloudManager.Instance.ServiceProvider, officeSystemRoot);
                // Only records whether the service returned a patient for the selected client;
                // null means not connected.
                _isPatientConnectedToAudiologist = _connectedPatientExtendedInfo != null;
            }

            // These subscriptions are removed only in ExecuteCancel, so the view model stays
            // referenced by both sources until cancel runs.
            CloudManager.Instance.IsUserLoggedInChanged += this.InspireCloudServer_LoginStatusChanged;
            // CurrentRoot is dereferenced here without the null check used above, so a root is
            // assumed to exist when this view model is created.
            OfficeSystemManager.CurrentRoot.PatientChanged +=this.OfficeSystem_PatientChanged;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether the user is logged in to the cloud service.
        /// </summary>
        public bool IsCloudServiceLoggedIn => CloudManager.Instance.IsUserLoggedIn;

        /// <summary>
        /// Gets generate token command.
        /// </summary>
        public ICommand GenerateTokenCommand => _generateTokenCommand ?? (_generateTokenCommand = new DelegateCommand(this.ExecuteGenerateToken, this.CanExecuteGenerateToken));

        /// <summary>
        /// Gets cancel command.
        /// </summary>
        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new DelegateCommand(this.ExecuteCancel));

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        public string Token
        {
            get
            {
                return _token;
            }
            set
            {
                _token = value;
                this.RaisePropertyChanged(() => Token);
            }
        }
        /// <summary>
        /// Gets or sets error message.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                // While logged out the getter returns the not-logged-in text regardless of the
                // stored value, so setting ErrorMessage then has no visible effect.
                if (!IsCloudServiceLoggedIn)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SubscriptionPopup_NotLoggedIn);
                }

                return _errorMessage;
            }

            set => base.SetProperty(ref _errorMessage, value);
        }

        /// <summary>
        /// Gets a value indicating whether the token can be associated with the patient.
        /// </summary>
        public bool CanAssociateTokenWithPatient => OfficeSystemManager.CurrentRoot?.SupportsRemoteProgrammingIntegration ?? false;

        /// <summary>
        /// Gets the currently selected client.
        /// </summary>
        public IOfficeSystemClient CurrentlySelectedClient
        {
            get
            {
                return OfficeSystemManager.CurrentRoot?.CurrentClient;
            }
        }

        /// <summary>
        /// Gets a value indicating whether a client is selected.
        /// </summary>
        public Boolean IsClientSelected
        {
            get
            {
                // A client counts as selected only if at least one of first or last name is
                // non-empty.
                return CurrentlySelectedClient != null && (!string.IsNullOrEmpty(CurrentlySelectedClient.FirstName) || !string.IsNullOrEmpty(CurrentlySelectedClient.LastName));
            }
        }

        /// <summary>
        /// Gets the office System patient.
        /// </summary>
        public String OfficeSystemPatient
        {
            get
            {
                if (!IsClientSelected)
                {
                    return string.Empty;
                }

                // Example: LastName "Lee" and FirstName "Ann" give "Lee, Ann"; an empty first name
                // gives "Lee, ".
                return CurrentlySelectedClient.LastName + ", " + CurrentlySelectedClient.FirstName;
            }
        }

        /// <summary>
        /// Gets the associate code with client text.
        /// </summary>
        public String AssociateCodeWithClientText
        {
            get
            {
                if (!IsClientSelected)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Cloud_CheckoutPatientAlertAndMessageString);
                }
                else
                {
                    // The translated text is a format string whose first placeholder receives the
                    // patient name.
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.AssociateCodeWithClient_Text), OfficeSystemPatient);
                }
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the token should be associated with the client.
        /// </summary>
        public Boolean ShouldAssociateCodeWithClient
        {
            get
            {
                return _shouldAssociateCodeWithClient;
            }

            set
            {
                _shouldAssociateCodeWithClient = value;
                if (!_shouldAssociateCodeWithClient)
                {
                    // Switching association off clears the shown code so a new unlinked code can
                    // be generated.
                    Token = null;
                }
                else
                {
                    var officeSystemRoot = OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot;
                    if (officeSystemRoot != null && officeSystemRoot.IsPatientSelected)
                    {
                        // Switching association on re-reads the patient's existing code; if no
                        // patient is selected the previous _code is reused, and a null _code
                        // leaves Token null.
                        _code = CloudServiceFunctions.GetRemoteProgrammingCodeByOfficeSystemIdentifier(CloudManager.Instance.ServiceProvider, officeSystemRoot.CloudClient.GetRemoteProgrammingIdentifier(), officeSystemRoot.CloudOfficeSystemName);
                    }

                    Token = _code?.Code;
                }

                // Both branches change Token, which CanExecuteGenerateToken reads.
                _generateTokenCommand?.FireCanExecuteChanged();
            }
        }
        #endregion

        #region Methods
        private void ExecuteGenerateToken(object parameter)
        {
            try
            {
                // The finally block restores the cursor even when the service call throws; the
                // exception itself is not caught here.
                ApplicationCursorManager.SetCursor(CursorType.Wait);

                // The flag sent is true only when association is requested and a client with a
                // first or last name is selected; with no client the code is generated unlinked
                // even if the box is ticked.
                string token = CloudFittingFunctions.GenerateRemoteProgrammingToken(ShouldAssociateCodeWithClient && IsClientSelected);

                // HACK... Needed because we want an error message displayed, but the token displayed is cleaned out.
                // Not sure if this is confusing, however right now an error message that is unexpected needs to be displayed.
                // An example of when the token would return an empty string is if Remote programming is not enabled for the
                // office.
                if (string.IsNullOrEmpty(token))
                {
                    ErrorMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteProgramming_CloudTokenError);
                    Token = string.Empty;
                }
                else
                {
                    ErrorMessage = string.Empty;
                    Token = token;
                }

                // Token changed, so the can-execute result may differ; without this the button
                // keeps its old enabled state.
                _generateTokenCommand?.FireCanExecuteChanged();
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }
        private bool CanExecuteGenerateToken(object parameter)
        {
            // Generation is allowed only while logged in, and when associating only if no code is
            // shown yet; a patient's existing code therefore disables the button until association
            // is switched off, which clears Token.
            return IsCloudServiceLoggedIn && (!ShouldAssociateCodeWithClient || string.IsNullOrEmpty(Token));
        }
        private void ExecuteCancel(object parameter)
        {
            CloudManager.Instance.IsUserLoggedInChanged -= this.InspireCloudServer_LoginStatusChanged;
            // Must unsubscribe from the same CurrentRoot instance that was subscribed to; if the
            // root was replaced meanwhile, the original handler stays attached.
            OfficeSystemManager.CurrentRoot.PatientChanged -= this.OfficeSystem_PatientChanged;
            this.CancelCommandExecuted?.Invoke(this, EventArgs.Empty);
        }
        private void InspireCloudServer_IsCloudServiceRunningChanged(object sender, IsCloudServiceRunningChangedEventArgs e)
        {
            ErrorMessage = string.Empty;
            _generateTokenCommand?.FireCanExecuteChanged();
            this.RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            this.RaisePropertyChanged(() => ErrorMessage);
        }

        private void InspireCloudServer_LoginStatusChanged(object sender, System.EventArgs args)
        {
            // Clearing the stored error, then re-raising ErrorMessage, lets the getter switch
            // between the not-logged-in text and the empty message as login state flips.
            ErrorMessage = string.Empty;
            _generateTokenCommand?.FireCanExecuteChanged();
            this.RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            this.RaisePropertyChanged(() => ErrorMessage);
        }

        /// <summary>
        /// Updates the client related UI.
        /// </summary>
        private void OfficeSystem_PatientChanged(object sender, System.EventArgs e)
        {
            OnClientUpdated();
        }

        private void OnClientUpdated()
        {
            OnPropertyChanged("IsClientSelected");
            OnPropertyChanged("AssociateCodeWithClientText");
            // Raised so bindings re-read the flag after the patient changes; while associating,
            // the setter is run so Token shows the new patient's code.
            if (_shouldAssociateCodeWithClient)
            {
                _code = null;
                ShouldAssociateCodeWithClient = true;
            }

            OnPropertyChanged("ShouldAssociateCodeWithClient");
        }

        #endregion
        #region Data Members
        private DelegateCommand _generateTokenCommand;

        private DelegateCommand _cancelCommand;
        #endregion
    }
}
