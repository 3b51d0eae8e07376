/*
 * Mirrors the cloud server's currently selected remote programming request and connected patient
 * into bindable properties for the cloud session view, and offers commands to start a cloud
 * fitting, launch the cloud app, open the dashboard, or open the client and audiogram screens.
 * SetActive subscribes to office-system and cloud-server events, and SetInactive removes the same
 * handlers. Each handler re-reads the selections through the Refresh methods. Their setters call
 * RefreshAppRelatedProperties, which raises change notifications for every derived display
 * property and re-queries command availability. An error text computed from service, login and
 * selection state gates whether a request or patient counts as selected when a session is
 * launched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Input;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Inspire.Cloud.Remoting;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Forms;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;
using ModelHelpers = Zenrovio.Inspire.Framework.MVC.ModelHelpers;

namespace Zenrovio.Inspire.GlobalViews.WPF.CloudSession
{
    public class CloudSessionViewModel : ViewModelBase
    {
        /// <summary>
        /// Created in the constructor for this concrete type; used to trace launch decisions and to
        /// record exceptions swallowed by the Refresh methods.
        /// </summary>
        private IBasicLog _log;
        private DelegateCommand _loadCloudSessionCommand;
        /// <summary>
        /// Backing field for SelectedRemoteProgrammingRequest; the Refresh method only stores a
        /// request whose status is Pending, otherwise null.
        /// </summary>
        private PatientRemoteProgrammingRequest _remoteProgrammingRequestSelection;
        /// <summary>
        /// Backing field for SelectedPatient; assign through the property so that dependent
        /// notifications are raised.
        /// </summary>
        private ConnectedPatient _patientSelection;
        #region CONSTRUCTOR

        /// <summary>
        /// Created eagerly in the constructor without a CanExecute delegate, unlike the lazily
        /// built load, launch and dashboard commands.
        /// </summary>
        public ICommand ClientCommand { get; private set; }
        public ICommand AudiogramCommand { get; private set; }

        public CommunicationsViewModel CommunicationsViewModel { get; private set; }

        /// <summary>
        /// Only the client and audiogram commands are built here; the other commands are created on
        /// first access of their properties.
        /// </summary>
        public CloudSessionViewModel(CommunicationsViewModel commViewModel) : base(null)
        {
            ClientCommand = new DelegateCommand(ExecuteClient);
            AudiogramCommand = new DelegateCommand(ExecuteAudiogram);
            CommunicationsViewModel = commViewModel;

            _log =  BasicLogManager.GetLogger(this.GetType());
        }

        #endregion

        #region APPLICATION COMMANDS


        /// <summary>
        ///     Gets the load cloud session command.
        /// </summary>
        public DelegateCommand LoadCloudSessionCommand
        {
            get
            {
                // Lazy creation means _loadCloudSessionCommand stays null until the view first
                // reads this property, which is why RefreshAppRelatedProperties uses a
                // null-conditional call on it.
                if (_loadCloudSessionCommand == null)
                {
                    _loadCloudSessionCommand = new DelegateCommand(ExecuteLoadCloudSession,
                        CanExecuteLoadCloudSession);
                }
                return _loadCloudSessionCommand;
            }
        }


        /// <summary>
        ///     Occurs when [LoadCloudSessionCommand] is executed.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteLoadCloudSession(object parameter)
        {

            // The request branch is tested first, so when both a pending request and a patient are
            // selected, the request is the one fitted. Both Is...Selected flags are false whenever
            // RemoteProgrammingRequestErrorText is non-empty.
            if (IsRemoteProgrammingRequestSelected)
            {
                ModelHelpers.CloudInstrumentFitting.StartNewFitting(SelectedRemoteProgrammingRequest, false);
                _log.Info("Launching cloud session manually - Remote programming request");
            }
            else if (IsPatientSelected)
            {
                // A patient who is not in the waiting room needs an OK/Cancel confirmation before
                // the fitting starts; Cancel only logs and leaves the state unchanged.
                if (!SelectedPatient.IsPatientInWaitingRoom)
                {
                    var result = SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_LOAD_SESSION_CONFIRMATION_BODY),
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_LOAD_SESSION_CONFIRMATION_TITLE),
                        MessageBoxButtons.OKCancel, CustomMessageBoxIcon.Question);
                    if (result == CustomMessageBoxResult.OK)
                    {
                        ModelHelpers.CloudInstrumentFitting.StartNewFitting(SelectedPatient, false);
                        _log.Info("Professional is Launching cloud session without patient in waiting room - Patient");
                    }
                    else
                    {
                        _log.Info("Professional cancelled launching cloud session without patient in waiting room - Patient");
                    }
                }
                else
                {
                    ModelHelpers.CloudInstrumentFitting.StartNewFitting(SelectedPatient, false);
                    _log.Info("Launching cloud session - Patient");
                }
            }
            else
            {
                // Reached when the command ran but neither flag holds, for example when the
                // service is logged out while a selection is still set, because CanExecute does
                // not check the error text.
                _log.Info("Error occurred while launching cloud session manually");
            }

           
            
        }
        /// <summary>
        ///     Can be executed if a valid programming request is selected
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        private bool CanExecuteLoadCloudSession(object parameter)
        {
            // Enabled by a Pending request or by any non-null patient. ExecuteLoadCloudSession
            // applies the stricter error-based checks, so enabled does not guarantee a launch. The
            // Pending test repeats the filter already applied when the request was stored.
            return (SelectedRemoteProgrammingRequest != null && SelectedRemoteProgrammingRequest.Request.Status == RemoteProgrammingRequestStatus.Pending) || SelectedPatient != null;
        }



        #endregion

        #region EVENT HANDLERS
        private void ExecuteClient(object parameter)
        {
            // Opens the client screen with TeleHear passed as the return screen.
            OfficeSystemRoot.Instance.InvokeClient(OfficeSystemRoot.InvokeClientReturnScreen.TeleHear);
        }

        private void ExecuteAudiogram(object parameter)
        {
            OfficeSystemRoot.Instance.InvokeAudiogram();
        }

        /// <summary>
        /// Shared handler for both PatientChanged and PatientUpdated; only the name binding depends
        /// on the current client.
        /// </summary>
        private void Instance_PatientChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => PatientName);
        }
        #endregion

        /// <summary>
        /// This property is bound in cloud session view
        /// </summary>
        public bool CanSwitchPatients
        {
            // Read live from the office system on each access; no change notification is raised
            // for it in this class.
            get { return OfficeSystemRoot.Instance.OfficeSystemSupportsSwitchingClients; }
        }

        /// <summary>
        /// Sets the view model to its active state.
        /// </summary>
        protected override void SetActive()
        {
            // Every subscription here has a matching removal in SetInactive. Keeping the two lists
            // in step stops handlers running on an inactive view model and avoids duplicate
            // handlers after reactivation.
            OfficeSystemRoot.Instance.PatientChanged += Instance_PatientChanged;
            OfficeSystemRoot.Instance.PatientUpdated += Instance_PatientChanged;
            InspireCloudServer.CanLaunchLoginChanged += OnCanLaunchLoginChanged;
            InspireCloudServer.LoginStatusChanged += OnCloudServiceLoginStatusChanged;
            InspireCloudServer.SelectedRemoteProgrammingRequestChanged += OnSelectedPatientRequestChanged;
            InspireCloudServer.SelectedConnectedPatientChanged += OnSelectedConnectedPatientChanged;
            InspireCloudServer.IsCloudServiceRunningChanged += InspireCloudServer_IsCloudServiceRunningChanged;
            InspireCloudServer.IsLaunchingChanged += InspireCloudServer_IsLaunchingChanged;

            // Runs after the subscriptions so that selection changes made while the view model was
            // inactive are picked up at once.
            RefreshCurrentlySelectedRemoteProgrammingRequest();
            RefreshCurrentlySelectedConnectedPatient();

            // Needed to refresh top buttons visibility on fitting swap since the fitting doesn't change, only the patient does
            RaisePropertyChanged(() => PatientName);
            base.SetActive();
        }

        /// <summary>
        /// When the service stops, both Refresh methods see IsCloudServiceRunning false and clear
        /// the selections, which also clears the derived request and device properties.
        /// </summary>
        void InspireCloudServer_IsCloudServiceRunningChanged(object sender, IsCloudServiceRunningChangedEventArgs e)
        {
            RefreshCurrentlySelectedRemoteProgrammingRequest();
            RefreshCurrentlySelectedConnectedPatient();
        }


        void InspireCloudServer_IsLaunchingChanged(object sender, EventArgs e)
        {
            // A change in launching state only affects the launch command's CanExecute, which
            // tests InspireCloudServer.IsLaunching.
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
        }




        private void RefreshCurrentlySelectedRemoteProgrammingRequest()
        {
            // Runs from event handlers. Any exception is logged and the selection is cleared, so a
            // failing cloud lookup never escapes to the event source.
            try
            {
                // The cloud service is queried only while it is running; otherwise the selection
                // is treated as null.
                var request = InspireCloudServer.IsCloudServiceRunning ? CloudService.Instance.CurrentlySelectedRemoteProgrammingRequest : null;

                // Only Pending requests are kept. For example, a request with any other status
                // becomes null here, so CanExecuteLoadCloudSession then depends on SelectedPatient
                // alone.
                var isPendingRequest = request != null && request.Request.Status == RemoteProgrammingRequestStatus.Pending;
                SelectedRemoteProgrammingRequest = isPendingRequest ? request : null;
            }
            catch (Exception e)
            {
                _log.Error(e.Message + Environment.NewLine + e.StackTrace);
                SelectedRemoteProgrammingRequest = null;
            }
        }

        /// <summary>
        /// Same pattern as the request refresh, but without a status filter: any patient reported
        /// by a running service is kept.
        /// </summary>
        private void RefreshCurrentlySelectedConnectedPatient()
        {
            try
            {
                SelectedPatient = InspireCloudServer.IsCloudServiceRunning ? CloudService.Instance.CurrentlySelectedPatient : null;
            }
            catch (Exception e)
            {
                _log.Error(e.Message + Environment.NewLine + e.StackTrace);
                SelectedPatient = null;
            }
        }



        /// <summary>
        /// Login availability feeds the second clause of CanExecuteLaunchZenrovioCloudApp, so the
        /// command must re-query.
        /// </summary>
        private void OnCanLaunchLoginChanged(object sender, EventArgs e)
        {
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
        }

        /// <summary>
        /// The Refresh calls already raise IsCloudServiceLoggedIn through the setters. It is raised
        /// again explicitly, and both header commands are re-queried, because login state drives
        /// the error text and command availability.
        /// </summary>
        private void OnCloudServiceLoginStatusChanged(object sender, LoginStatusChangedEventArgs args)
        {
            RefreshCurrentlySelectedRemoteProgrammingRequest();
            RefreshCurrentlySelectedConnectedPatient();
            RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
            _openDashboardCommand?.FireCanExecuteChanged();
        }

        private void OnSelectedPatientRequestChanged(object sender, System.EventArgs e)
        {
            RefreshCurrentlySelectedRemoteProgrammingRequest();
        }

        private void OnSelectedConnectedPatientChanged(object sender, System.EventArgs e)
        {
            RefreshCurrentlySelectedConnectedPatient();
        }




        /// <summary>
        /// True for any stored request; because of the Pending filter in the refresh, that means a
        /// Pending request.
        /// </summary>
        public bool IsValidRequestSelected { get { return SelectedRemoteProgrammingRequest != null; } }


        /// <summary>
        /// Sets the view model to its inactive state.
        /// </summary>
        protected override void SetInactive()
        {
            OfficeSystemRoot.Instance.PatientChanged -= Instance_PatientChanged;
            OfficeSystemRoot.Instance.PatientUpdated -= Instance_PatientChanged;
            InspireCloudServer.CanLaunchLoginChanged -= OnCanLaunchLoginChanged;
            InspireCloudServer.LoginStatusChanged -= OnCloudServiceLoginStatusChanged;
            InspireCloudServer.SelectedRemoteProgrammingRequestChanged -= OnSelectedPatientRequestChanged;
            InspireCloudServer.SelectedConnectedPatientChanged -= OnSelectedConnectedPatientChanged;
            InspireCloudServer.IsCloudServiceRunningChanged -= InspireCloudServer_IsCloudServiceRunningChanged;
            InspireCloudServer.IsLaunchingChanged -= InspireCloudServer_IsLaunchingChanged;
            base.SetInactive();
        }

        /// <summary>
        /// Joins the current client's first and last name with one space; re-raised on activation
        /// and on patient changes or updates.
        /// </summary>
        public string PatientName { get { return OfficeSystemRoot.Instance.CurrentClient.FirstName + " " + OfficeSystemRoot.Instance.CurrentClient.LastName; } }

        /// <summary>
        /// Passes through to the CommunicationsViewModel given to the constructor.
        /// </summary>
        public AudiogramGraphsViewModel AudiogramGraphsViewModel { get { return CommunicationsViewModel.AudiogramGraphsViewModel; } }



        /// <summary>
        /// No equality check: every assignment, even of the same value, raises the full
        /// notification set in RefreshAppRelatedProperties.
        /// </summary>
        public PatientRemoteProgrammingRequest SelectedRemoteProgrammingRequest
        {
            get { return _remoteProgrammingRequestSelection; }
            set
            {
                _remoteProgrammingRequestSelection = value;
                RefreshAppRelatedProperties();
            }
        }

        /// <summary>
        /// Like SelectedRemoteProgrammingRequest, each assignment triggers the full refresh of
        /// derived properties and commands.
        /// </summary>
        public ConnectedPatient SelectedPatient
        {
            get { return _patientSelection; }
            set
            {
                _patientSelection = value;
                RefreshAppRelatedProperties();
            }
        }


        public ICloudRemoteProgrammingRequest Request
        {
            // Null when no request is selected, which the dependent title and text properties
            // test.
            get { return SelectedRemoteProgrammingRequest?.Request; }
        }

        public string RequestTitle
        {
            get
            {
                var title = string.Empty;
                if (Request != null)
                {
                    // Follow-up requests get the translated follow-up prefix and a space before
                    // the request's own title; other requests show the title unchanged.
                    title = Request.IsFollowup ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_FOLLOWUP_REQUEST_PREFIX) + " " + Request.RequestTitle : Request.RequestTitle;
                }

                return title;
            }
        }


        public string SelectedRemoteProgrammingRequestMemoriesDisplayText
        {
            get
            {
                // Returns an empty string when there is no request or no MemoriesRequested.
                if (SelectedRemoteProgrammingRequest?.Request?.MemoriesRequested != null)
                {
                    var resultString = new StringBuilder();

                    // Names come from MemoriesRequestedSorted, one per line in that collection's
                    // order; keys are ignored.
                    foreach (KeyValuePair<string, MemoryRequestedDetails> kvPair in SelectedRemoteProgrammingRequest.Request.MemoriesRequestedSorted)
                    {
                        var memoryName = kvPair.Value.Name;
                        resultString.AppendLine(memoryName);
                    }
                    // TrimEnd drops the newline left by the last AppendLine. For example, memories
                    // named A and B give "A", a newline, then "B".
                    return resultString.ToString().TrimEnd();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string SelectedRemoteProgrammingRequestWhenOccursDisplayText
        {
            get
            {
                // Same one-per-line layout as the memories text, built from the values of
                // WhenOccurs with keys ignored; empty when there is no request or no WhenOccurs.
                if (SelectedRemoteProgrammingRequest?.Request?.WhenOccurs != null)
                {
                    var resultString = new StringBuilder();

                    foreach (KeyValuePair<string, string> kvPair in SelectedRemoteProgrammingRequest.Request.WhenOccurs)
                    {
                        var whenOccurs = kvPair.Value;
                        resultString.AppendLine(whenOccurs);
                    }
                    return resultString.ToString().TrimEnd();
                }
                else
                {
                    return string.Empty;
                }
            }
        }



        public bool IsPriorRatingPresent
        {
            // The null-coalescing fallback makes this false when no request is selected.
            get { return (SelectedRemoteProgrammingRequest?.IsPriorRatingPresent) ?? false; }
        }





        public string PriorRating
        {
            get
            {
                var priorRat = string.Empty;

                // Only the primary rating's presence is tested first; the secondary is appended
                // with ", " only when the request also reports one.
                if (IsPriorRatingPresent)
                {
                    priorRat = GetDisplayableRating(SelectedRemoteProgrammingRequest.PriorRating);
                    if (SelectedRemoteProgrammingRequest.IsPriorSecondaryRatingPresent)
                    {
                        priorRat = priorRat + ", " + GetDisplayableSecondaryRating(SelectedRemoteProgrammingRequest.PriorSecondaryRating);
                    }
                }

                return priorRat;
            }
        }


        /// <summary>
        /// Maps the primary satisfaction rating to translated negative, neutral or positive text;
        /// NotRated and any unlisted value give an empty string.
        /// </summary>
        private string GetDisplayableRating(PatientSatisfactionRating rating)
        {
            var ratingString = string.Empty;
            switch (rating)
            {
                case PatientSatisfactionRating.NotRated:
                    ratingString = string.Empty;
                    break;
                case PatientSatisfactionRating.VeryUnsatisfied:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_NEGATIVE);
                    break;
                case PatientSatisfactionRating.Unsatisfied:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_NEUTRAL);
                    break;
                case PatientSatisfactionRating.Satisfied:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_POSITIVE);
                    break;
                default:
                    break;
            }

            return ratingString;
        }


        /// <summary>
        /// Maps the secondary rating to translated sound, hearing or comfort text; NotRated and
        /// unlisted values give an empty string.
        /// </summary>
        private string GetDisplayableSecondaryRating(PatientSatisfactionRatingSecondary rating)
        {
            var ratingString = string.Empty;
            switch (rating)
            {
                case PatientSatisfactionRatingSecondary.NotRated:
                    ratingString = string.Empty;
                    break;
                case PatientSatisfactionRatingSecondary.Sound:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_SOUND);
                    break;
                case PatientSatisfactionRatingSecondary.Hearing:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_HEARING);
                    break;
                case PatientSatisfactionRatingSecondary.GeneralComfort:
                    ratingString = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_PROGRAMMING_REQUEST_IS_COMFORT);
                    break;
                default:
                    break;
            }

            return ratingString;
        }







        public string ConnectedPatientDisplayName
        {
            get
            {
                // Null when no patient is selected.
                return SelectedPatient?.PatientDisplayName;
            }
        }

        public List<DeviceInfo> PatientDeviceInfo
        {
            // Builds a new list from the selected patient's extended device info on each read;
            // null when no patient is selected.
            get { return SelectedPatient?.PatientExtendedInfo.DeviceInfo.ToList(); }
        }

        public DeviceInfo LeftPatientDeviceInfo
        {
            get
            {
                // Each read of PatientDeviceInfo creates a fresh list, so this getter builds it
                // twice; the result is the same as long as the patient does not change.
                if (PatientDeviceInfo == null)
                {
                    return null;
                }

                // The first device whose AidSide string is "0" is treated as the left device;
                // later matches are ignored.
                return PatientDeviceInfo.FirstOrDefault(x => x.AidSide == "0");
            }
        }

        /// <summary>
        /// Drives left-device visibility; false when there is no patient or no entry with AidSide
        /// "0".
        /// </summary>
        public bool HasLeftDevice { get { return LeftPatientDeviceInfo != null; } }

        public string LeftDeviceStyle
        {
            get
            {
                if (LeftPatientDeviceInfo == null)
                {
                    // Returns an empty string rather than null when there is no left device,
                    // unlike the model and serial-number properties.
                    return string.Empty;
                }
                    
                // The stored Style string is parsed into the Style enum and shown by its enum
                // name, followed by a space and the Matrix value.
                return Enum.Parse(typeof(Style), LeftPatientDeviceInfo?.Style).ToString() + " " + LeftPatientDeviceInfo?.Matrix;
            }
        }

        public string LeftDeviceModel
        {
            get
            {
                // Null when there is no left device.
                return LeftPatientDeviceInfo?.Model;
            }
        }

        public string LeftDeviceSerialNumber
        {
            get
            {
                return LeftPatientDeviceInfo?.SerialNumber;
            }
        }

        public DeviceInfo RightPatientDeviceInfo
        {
            get
            {
                if (PatientDeviceInfo == null)
                {
                    return null;
                }

                // Same lookup as the left device, matching AidSide "1".
                return PatientDeviceInfo.FirstOrDefault(x => x.AidSide == "1");
            }
        }
        /// <summary>
        /// Drives right-device visibility; false when there is no patient or no entry with AidSide
        /// "1".
        /// </summary>
        public bool HasRightDevice { get { return RightPatientDeviceInfo != null; } }

        public string RightDeviceStyle
        {
            get
            {
                if (RightPatientDeviceInfo == null)
                {
                    return string.Empty;
                }
                    
                // Same formatting as LeftDeviceStyle: the parsed Style enum name, a space, then
                // Matrix.
                return Enum.Parse(typeof(Style), RightPatientDeviceInfo?.Style).ToString() + " " + RightPatientDeviceInfo?.Matrix;
            }
        }

        public string RightDeviceModel
        {
            get
            {
                return RightPatientDeviceInfo?.Model;
            }
        }

        public string RightDeviceSerialNumber
        {
            get
            {
                return RightPatientDeviceInfo?.SerialNumber;
            }
        }

        /// <summary>
        /// All derived properties are computed getters with no notifications of their own, so this
        /// method raises each one after a selection changes. A new property that depends on the
        /// selection, service or login state must be added here, or the view will not update it.
        /// </summary>
        private void RefreshAppRelatedProperties()
        {
            RaisePropertyChanged(() => SelectedRemoteProgrammingRequest);
            RaisePropertyChanged(() => IsRemoteProgrammingRequestSelected);
            RaisePropertyChanged(() => SelectedPatient);
            RaisePropertyChanged(() => IsPatientSelected);
            RaisePropertyChanged(() => RemoteProgrammingRequestErrorText);
            RaisePropertyChanged(() => RemoteProgrammingRequestErrorExists);
            RaisePropertyChanged(() => Request);
            RaisePropertyChanged(() => IsValidRequestSelected);
            RaisePropertyChanged(() => IsCloudServiceRunning);
            RaisePropertyChanged(() => IsCloudServiceLoggedIn);
            RaisePropertyChanged(() => SelectedRemoteProgrammingRequestMemoriesDisplayText);
            RaisePropertyChanged(() => SelectedRemoteProgrammingRequestWhenOccursDisplayText);
            RaisePropertyChanged(() => IsPriorRatingPresent);
            RaisePropertyChanged(() => PriorRating);
            RaisePropertyChanged(() => RequestTitle);
            RaisePropertyChanged(() => HasLeftDevice);
            RaisePropertyChanged(() => LeftDeviceStyle);
            RaisePropertyChanged(() => LeftDeviceModel);
            RaisePropertyChanged(() => LeftDeviceSerialNumber);
            RaisePropertyChanged(() => HasRightDevice);
            RaisePropertyChanged(() => RightDeviceStyle);
            RaisePropertyChanged(() => RightDeviceModel);
            RaisePropertyChanged(() => RightDeviceSerialNumber);
            RaisePropertyChanged(() => ConnectedPatientDisplayName);
            // Each command field may still be null if the view has not bound it yet; the commands
            // re-read CanExecute when first used.
            _launchZenrovioCloudAppCommand?.FireCanExecuteChanged();
            _openDashboardCommand?.FireCanExecuteChanged();
            _loadCloudSessionCommand?.FireCanExecuteChanged();
            // Each selection update ends by calling ApplicationCursorManager with the Wait cursor
            // type.
            ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
        }




        #region LOCALIZED TEXT

        /// <summary>
        ///     The header text.
        /// </summary>
        public string HeaderText
        {
            get {
                // Translated on every read; no notification is raised if the UI language changes.
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_LAUNCH_CLOUD_SESSION_HEADER);
            }
        }

        /// <summary>
        ///     The load cloud session text.
        /// </summary>
        public string LoadCloudSessionText
        {
            get { return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_LOADING_BUTTON_CONTENT); }
        }

        public string RemoteProgrammingRequestErrorText
        {
            get
            {
                // Service and login problems take precedence. Only when the service is running and
                // logged in is the absence of both a request and a patient reported. For example,
                // running, logged in and with only a patient selected gives an empty string.
                if (IsCloudServiceRunning == false || IsCloudServiceLoggedIn == false)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_CLOUD_SERVICE_NOT_STARTED_OR_ERROR_DURING_LOGIN);
                }
                else if (SelectedRemoteProgrammingRequest == null && SelectedPatient == null)
                {
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.MA_CLOUD_REMOTE_NEW_SESSION_NO_PATIENT_SELECTED);
                }

                return string.Empty;               
            }
        }



        public bool IsPatientSelected
        {
            get
            {
                // A non-null patient counts as selected only when there is no error text, which
                // ExecuteLoadCloudSession relies on.
                return SelectedPatient != null && !RemoteProgrammingRequestErrorExists;
            }
        }

        public bool IsRemoteProgrammingRequestSelected
        {
            // Same gating as IsPatientSelected, applied to the stored Pending request.
            get { return SelectedRemoteProgrammingRequest != null && !RemoteProgrammingRequestErrorExists; }
        }

        public bool RemoteProgrammingRequestErrorExists
        {
            // Any non-empty error text makes this true, which in turn makes both Is...Selected
            // flags false.
            get { return !string.IsNullOrEmpty(RemoteProgrammingRequestErrorText); }
        }



        public bool IsCloudServiceRunning
        {
            // Read live from InspireCloudServer; change notifications come through
            // RefreshAppRelatedProperties.
            get { return InspireCloudServer.IsCloudServiceRunning; }
        }

        public bool IsCloudServiceLoggedIn
        {
            get { return InspireCloudServer.IsCloudServiceLoggedIn; }
        }

        

        #endregion

        #region False Header Commands

        /// <summary>
        /// Lazily created by the property below and refreshed through the null-conditional calls in
        /// the event handlers.
        /// </summary>
        private DelegateCommand _launchZenrovioCloudAppCommand;
        public ICommand LaunchZenrovioCloudAppCommand
        {
            get { return _launchZenrovioCloudAppCommand ?? (_launchZenrovioCloudAppCommand = new DelegateCommand(ExecuteLaunchZenrovioCloudApp, CanExecuteLaunchZenrovioCloudApp)); }
        }

        private void ExecuteLaunchZenrovioCloudApp(object parameter)
        {
            // Delegates launching entirely to InspireCloudServer; IsLaunchingChanged later updates
            // the CanExecute result.
            InspireCloudServer.LaunchStandaloneCloudApp();
        }

        private bool CanExecuteLaunchZenrovioCloudApp(object obj)
        {
            var isCloudServiceRunning = IsCloudServiceRunning;

            // Enabled in two cases: the service is not running and not already launching, or it is
            // running, can launch its login and is not logged in. For example, running and logged
            // in gives false.
            return (isCloudServiceRunning == false && InspireCloudServer.IsLaunching == false) ||
                   (isCloudServiceRunning && InspireCloudServer.CanCloudServiceLaunchLogin && IsCloudServiceLoggedIn == false);
        }

        private DelegateCommand _openDashboardCommand;
        public ICommand OpenDashboardCommand
        {
            // Lazily created like the launch command; re-queried on login changes and on each
            // selection refresh.
            get { return _openDashboardCommand ?? (_openDashboardCommand = new DelegateCommand(ExecuteOpenDashboard, CanExecuteOpenDashboard)); }
        }

        private void ExecuteOpenDashboard(object parameter)
        {
            InspireCloudServer.CloudServiceOpenDashboard();
        }

        private bool CanExecuteOpenDashboard(object obj)
        {
            // Requires both a running service and an active login; either one being false disables
            // the dashboard.
            return IsCloudServiceRunning && IsCloudServiceLoggedIn;
        }

        #endregion
    }
}
