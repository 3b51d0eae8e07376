/*
 * Backs the sync page of the options screen. It shows whether the active local database is
 * cloud-enabled, whether a network is up, whether the sync service answers and when the last sync
 * ran, and it lets the user pick a sync interval, sync now, restart the service or join the cloud
 * with a machine key. The constructor reads each value once, then keeps them current through a
 * 30-second timer, a network-availability event and, when already connected, the shared
 * SyncStatusViewModel's last-sync event. Joining validates the key through SqlDatabaseManager and
 * hands a successful result to ConnectToCloudWorkflow, whose completion callbacks all lead to
 * ExitConnectToCloudtWorkflow to re-read the cloud state.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.Options
{
    public class SyncOptionsViewModel : OptionsViewModelBase
    {
        private SqlDatabaseManager _sqlDbManager;
        private bool _isConnectedToCloud;
        private string _computerName;
        private bool _isInternetConnectionAvailable;
        /// <summary>
        /// Backing value for SelectedSyncScheduleValue; writing the property instead also saves the
        /// value to PatientBaseConfig and resets the sync service settings.
        /// </summary>
        private int _selectSyncInterval;
        private ConnectToCloudWorkflow _connectToCloudWorkflow;
        /// <summary>
        /// Each tick asks SyncServiceHelper again whether the service is available; DispatcherTimer
        /// raises Tick on the dispatcher thread that created it.
        /// </summary>
        private DispatcherTimer _syncServiceStatusTimer;

        /// <summary>
        /// ctor
        /// </summary>
        public SyncOptionsViewModel()
        {
            ShowInformationCommand = new DelegateCommand(ExecuteShowInformation);

            // Starts true; it turns false only after a failed connect attempt and returns to true
            // when the connect workflow exits.
            IsMachineKeyValid = true;

            _sqlDbManager = new SqlDatabaseManager();
            _selectSyncInterval = PatientBaseConfig.SyncInterval;// NOTE: so that set method is not called

            // A one-time snapshot that NetworkChange_NetworkAvailabilityChanged keeps current
            // afterwards; GetIsNetworkAvailable reports whether any network connection is up, not
            // whether the cloud service can be reached.
            _isInternetConnectionAvailable = NetworkInterface.GetIsNetworkAvailable();

            IsSyncServiceRunning = SyncServiceHelper.IsServiceAvailable();

            _syncServiceStatusTimer = new DispatcherTimer();
            _syncServiceStatusTimer.Tick += CheckSyncServiceStatus;
            _syncServiceStatusTimer.Interval = new TimeSpan(0, 0, 30);
            _syncServiceStatusTimer.Start();

            try
            {
                // A missing key yields null, and any exception while reading is swallowed, so
                // WebAddress can be null.
                WebAddress = System.Configuration.ConfigurationManager.AppSettings["PatientBaseWebsite"];
            }
            catch (Exception)
            {
                // suppress
            }

            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

            ConnectToCloudCommand = new DelegateCommand(ExecuteConnectToCloud);
            SyncNowCommand = new DelegateCommand(ExecuteSyncNow);
            RestartServiceCommand = new DelegateCommand(ExecuteRestartService);


            LocalSqlServersMetadata.Instance.RefreshAllServers();
            // The server list is refreshed first so the active database's cloud flag is read
            // fresh.
            var database = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
            // A missing database or an unset IsCloudEnabled counts as not connected, as in
            // ExitConnectToCloudtWorkflow.
            if (database != null && database.IsCloudEnabled.HasValue && database.IsCloudEnabled.Value)
            {
                // This is always true here because the condition above requires it.
                _isConnectedToCloud = database.IsCloudEnabled.Value;
                _computerName = database.WebAdminComputerFriendlyName;
                // Called directly with null arguments to fill LastSyncDateTime before the first
                // event arrives. The subscription is made only here, so a view model built while
                // disconnected gets no later last-sync events, even after joining the cloud.
                UpdateLastSyncTime(null, null);
                SyncStatusViewModel.Instance.LastSyncTimeChanged += new SyncStatusViewModel.LastSyncTimeChangedHandler(UpdateLastSyncTime);
            }


            CreateSyncScheduleOptions();

            OnPropertyChanged();
        }

        private bool _showInformationPopup;

        #region Info Popup

        public bool ShowInformationPopup
        {
            get
            {
                return _showInformationPopup;
            }
            set
            {
                SetProperty(ref _showInformationPopup, value, () => ShowInformationPopup);
            }
        }

        public ICommand ShowInformationCommand { get; private set; }

        private void ExecuteShowInformation(object parameter)
        {
            ShowInformationPopup = true;
        }

        public string MessagePart1
        {
            get
            {
                // Returns the text before the first "{0}" of the translated message: for "Open {0}
                // to switch" this gives "Open ", and MessagePart2 gives " to switch". If there is
                // no placeholder, both parts return the whole message.
                return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SwitchToCloudDataStorageMessage).Split(new string[] { "{0}" }, StringSplitOptions.None).FirstOrDefault();
            }
        }

        public string MessagePart2
        {
            get
            {
                // Returns the text after the last "{0}", so with two placeholders the text between
                // them appears in neither part.
                return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SwitchToCloudDataStorageMessage).Split(new string[] { "{0}" }, StringSplitOptions.None).LastOrDefault();
            }
        }

        #endregion

        #region Sync Service

        private void CheckSyncServiceStatus(object sender, EventArgs e)
        {
            // IsSyncServiceRunning is an auto-property with no notification, so this explicit
            // OnPropertyChanged call is what refreshes bindings to it.
            IsSyncServiceRunning = SyncServiceHelper.IsServiceAvailable();
            OnPropertyChanged("IsSyncServiceRunning");
        }

        #endregion

        #region Sync Options

        public string WebAddress { get; private set; }

        public bool IsConnectedToCloud
        {
            get
            {
                return _isConnectedToCloud;
            }
            set
            {
                SetProperty(ref _isConnectedToCloud, value, () => IsConnectedToCloud);
            }
        }

        public bool NeedsRestart
        {
            get
            {
                // Read from the shared SyncStatusViewModel on each access; this property raises no
                // notification of its own.
                return SyncStatusViewModel.Instance.NeedToRestart;
            }
        }

        #endregion

        #region Sync Schedule Options

        public ObservableCollection<SyncInterval> SyncScheduleOptions { get; set; }

        public int SelectedSyncScheduleValue
        {
            get
            {
                return _selectSyncInterval;
            }
            set
            {
                // Every set, even with the current value, writes the config and resets the sync
                // service settings; no change notification is raised.
                _selectSyncInterval = value;

                PatientBaseConfig.SyncInterval = _selectSyncInterval;
                SyncServiceHelper.ResetSyncServiceSettings();
            }
        }

        #endregion

        #region Sync Service Options

        /// <summary>
        /// Set by the constructor and by CheckSyncServiceStatus, which raises the notification
        /// itself.
        /// </summary>
        public bool IsSyncServiceRunning { get; set; }

        #endregion

        #region Connect to Cloud

        public bool IsMachineKeyValid { get; set; }

        public string MachineKey { get; set; }

        public KeyValidationResult KeyValidationResult { get; private set; }


        #endregion

        public ICommand ConnectToCloudCommand { get; private set; }
        public ICommand SyncNowCommand { get; private set; }
        public ICommand RestartServiceCommand { get; private set; }

        /// <summary>
        /// Filled by UpdateLastSyncTime, which calls OnPropertyChanged after setting it.
        /// </summary>
        public string LastSyncDateTime { get; set; }
        public string ComputerName
        {
            get
            {
                return _computerName;
            }
            set
            {
                SetProperty(ref _computerName, value, () => ComputerName);
            }
        }


        public bool IsInternetConnectionAvailable
        {
            get
            {
                return _isInternetConnectionAvailable;
            }
        }

        /// <summary>
        /// Fills the translated LastSyncedLabel template with the last sync's start time, converted
        /// to local time and formatted in the current culture. When no sync result exists yet it
        /// uses "---", so a label of "Last synced: {0}" yields "Last synced: ---".
        /// </summary>
        private void UpdateLastSyncTime(object sender, EventArgs e)
        {
            if (SyncStatusViewModel.Instance.LastSyncResult != null)
            {
                LastSyncDateTime = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.LastSyncedLabel), SyncStatusViewModel.Instance.LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));
            }
            else
            {
                LastSyncDateTime = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.LastSyncedLabel), "---");
            }
            OnPropertyChanged();
        }

        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            _isInternetConnectionAvailable = e.IsAvailable;

            OnPropertyChanged();
        }

        void CreateSyncScheduleOptions()
        {
            SyncScheduleOptions = new ObservableCollection<SyncInterval>();

            // Values 5 to 1440 match their labels counted in minutes: 60 for one hour, 720 for
            // twelve hours and 1440 for twenty-four. The Manual option uses 0.
            var secondTwo = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryTwoSecondsOption), Value = 2 };
            var everyFive = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryFiveMinutesOption), Value = 5 };
            var everyFifteen = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryFifteenMinutesOption), Value = 15 };
            var everyThirty = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryThirtyMinutesOption), Value = 30 };
            var everyHour = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryHourOption), Value = 60 };
            var everyTwelveHour = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryTwelveHoursOption), Value = 720 };
            var everyTwentyFourHour = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.EveryTwentyFourHoursOption), Value = 1440 };
            var sync = new SyncInterval() { DisplayName = PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.ManualOption), Value = 0 };

            SyncScheduleOptions.Add(secondTwo);
            SyncScheduleOptions.Add(everyFive);
            SyncScheduleOptions.Add(everyFifteen);
            SyncScheduleOptions.Add(everyThirty);
            SyncScheduleOptions.Add(everyHour);
            SyncScheduleOptions.Add(everyTwelveHour);
            SyncScheduleOptions.Add(everyTwentyFourHour);
            SyncScheduleOptions.Add(sync);
        }

        private void ExecuteSyncNow(object obj)
        {
            // A new view and view model are built for each sync and shown modally through the base
            // class's ShowModalDialog.
            ShowModalDialog(new SyncingDataView(), new SyncingDataViewModel(), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SyncScreenTitle));
        }

        private void ExecuteConnectToCloud(object parameter)
        {
            // This runs before any key check, even when the key is empty.
            SyncServiceHelper.CheckSyncServiceClientStatus();

            if (!string.IsNullOrEmpty(MachineKey))
            {
                try
                {
                    KeyValidationResult = _sqlDbManager.ValidateMachineKey(MachineKey);
                }
                catch (Exception ex)
                {
                    var logger = BasicLogManager.GetLogger(GetType());
                    // The whole exception, not just its message, is written at warning level.
                    logger.Warn(string.Format(System.Globalization.CultureInfo.InvariantCulture, "PatientBase -  exception occurred during machine key validation, exception={0}", ex));
                    IsMachineKeyValid = false;
                }

                // A version mismatch takes precedence over the key outcome. Only a non-null
                // KeyValidation whose Result is Success starts the workflow; anything else shows
                // the invalid-key message.
                if (KeyValidationResult != null)
                {
                    if (KeyValidationResult.DatabaseVersionMismatch)
                    {
                        // show SqlDbMajorVersion incompatible with cloud warning
                        SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SoftwareUpgradeNotFinishedMessage), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SoftwareUpgradeNotFinishedTitle), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", Dialog);

                        ExitConnectToCloudtWorkflow();
                    }
                    else if (KeyValidationResult.KeyValidation != null && KeyValidationResult.KeyValidation.Result == ValidationResult.Success)
                    {
                        // Both tracking flags are set before the workflow runs, and
                        // TrackJoinTheCloud is called only after ContinueConnectToCloudWorkflow
                        // returns.
                        PatientBaseRoot.Instance.DataTrackingManager.JoiningTheCloud = true;
                        PatientBaseRoot.Instance.DataTrackingManager.JoinCloudStartedFromMenu = true;
                        // The same exit method is passed as all three callbacks, so every way the
                        // workflow ends re-reads the cloud state in the same way.
                        _connectToCloudWorkflow = new ConnectToCloudWorkflow(_sqlDbManager, KeyValidationResult.KeyValidation.Data, ExitConnectToCloudtWorkflow, ExitConnectToCloudtWorkflow, true, ExitConnectToCloudtWorkflow);

                        _connectToCloudWorkflow.ContinueConnectToCloudWorkflow();
                        PatientBaseRoot.Instance.DataTrackingManager.TrackJoinTheCloud();
                    }
                    else
                    {
                        IsMachineKeyValid = false;

                        // show invalid machine key message box
                        SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdHeader), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdDetails), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", Dialog);
                    }
                }
                else
                {
                    IsMachineKeyValid = false;

                    // show invalid machine key message box
                    SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdHeader), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdDetails), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", Dialog);
                }
            }
            else
            {
                IsMachineKeyValid = false;

                // show invalid machine key message box
                SimpleCustomWpfMessageBox.Show(PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdHeader), PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.InvalidMachineIdDetails), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning, "", Dialog);
            }
            // Reached on every path, after IsMachineKeyValid and KeyValidationResult, which have
            // plain setters, may have changed.
            OnPropertyChanged();
        }

        private void ExecuteRestartService(object obj)
        {
            // IsSyncServiceRunning is not checked again here; it changes at the next timer tick,
            // up to 30 seconds later.
            SyncServiceHelper.RestartSyncService();
        }

        private void ExitConnectToCloudtWorkflow()
        {
            // Leaves the page with an empty key and no invalid-key state.
            MachineKey = string.Empty;
            IsMachineKeyValid = true;
            // Refreshes the default server's database list so the active database reflects what
            // the workflow changed.
            LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();
            var database = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
            // Written to the field, which bypasses the setter's notification; the
            // OnPropertyChanged call at the end announces the change.
            _isConnectedToCloud = database != null && database.IsCloudEnabled.HasValue && database.IsCloudEnabled.Value;

            // show shutdown dialog if needed
            if (IsConnectedToCloud && NeedsRestart)
            {
                ShowShutdownMessage();
            }

            OnPropertyChanged();
        }

        public override string DisplayName
        {
            get
            {
                return PatientBaseTranslator.GetString(InspireStringEnums.InspirePatientBaseStringKeys.SyncTitle);
            }
        }

        public override MaintenanceMode Mode
        {
            get
            {
                return MaintenanceMode.Sync;
            }
        }

    }
}
