/*
 * Keeps one shared status model for the cloud sync button: its state, two messages, and whether
 * Sync Now, the restart command and the status popup can be used. CheckSyncStatusDisplay must run
 * after the database connection is set up. When the active database is cloud-enabled, it starts a
 * 10-second timer and a network-availability listener. Each tick calls CheckSyncStatus, which
 * reads the last sync result and maps service availability and status flags onto
 * ClientButtonSyncState and the messages. Commands let the view toggle the popup, request a sync,
 * restart the service or open the configured website.
 */
using System;
using System.Windows;
using System.Windows.Input;
using InspireStringEnums;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Service.Proxy;
using Zenrovio.PatientBase.Sync.Contract;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	public class SyncStatusViewModel : PatientBaseViewModelBase
	{
		/// <summary>
		/// Single shared instance, created lazily by Instance.
		/// </summary>
		private static SyncStatusViewModel _instance = null;
		/// <summary>
		/// Created in CheckSyncStatusDisplay only when the active database is cloud-enabled;
		/// otherwise it stays null and no periodic refresh runs.
		/// </summary>
		DispatcherTimer _syncStatusTimer;
		private ISyncResult _lastSyncResult;
		private bool _isConnectedToCloud;
		private bool _isDemo;
		private PatientBaseSyncState _clientButtonSyncState;
		private string _syncStatusMessage;
		private string _lastSyncMessage;
        private string _lastSyncDateTimeMessage;
        private bool _isSyncStatusPopupEnabled;
        private bool _isSyncNowAvailable;
        private bool _isServiceAvailable;
        private bool _needToRestart;
        
		/// <summary>
		/// Ctor
		/// </summary>
		private SyncStatusViewModel()
		{
			// Starts false, so the model reports no cloud connection until CheckSyncStatusDisplay
			// reads the database flag.
			IsConnectedToCloud = false;
			ClientSyncStatusCommand = new DelegateCommand(ExecuteClientSyncStatusCommand);
			SyncNowCommand = new DelegateCommand(ExecuteSyncNowCommand);
            RestartServiceCommand = new DelegateCommand(ExecuteRestartServiceCommand);
		    GotoPatientBaseWebsiteCommand = new DelegateCommand(ExecuteGotoPatientBaseWebsiteCommand);
		}

		// CheckSyncStatusDisplay should be called after the connection to the database and data has been updated
		// the reasons for this include: trying to grab the last sync result will fail without the database being selected and it relies on isOnline being set correctly.
		public void CheckSyncStatusDisplay()
		{		
			if (PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem)
			{
				ILocalDatabaseMetadata activeDb = LocalSqlServersMetadata.Instance.DefaultServer.GetActiveDatabase();
				// With no active database, or an IsCloudEnabled of null, IsConnectedToCloud keeps
				// its previous value.
				if (activeDb != null)
				{	
					if (activeDb.IsCloudEnabled.HasValue)
					{
						_isConnectedToCloud = activeDb.IsCloudEnabled.Value;
						IsConnectedToCloud = activeDb.IsCloudEnabled.Value;
					}
				}
				
				if (IsConnectedToCloud)
				{
					_syncStatusTimer = new DispatcherTimer();
					_syncStatusTimer.Tick += new EventHandler(_syncStatusTimer_Tick);
					// Ten seconds between status checks, so a finished sync or a change in service
					// state shows up on the next tick.
					_syncStatusTimer.Interval = new TimeSpan(0, 0, 10);
					_syncStatusTimer.Start();	
					
					// Seeds availability now; the NetworkAvailabilityChanged handler and each
					// timer tick keep it current afterwards.
					IsSyncNowAvailable = NetworkInterface.GetIsNetworkAvailable();
					NetworkChange.NetworkAvailabilityChanged += CheckSyncNowAvailability;
					
					// Runs one check immediately instead of leaving the display empty until the
					// first tick.
					CheckSyncStatus();
				}
			}
		}

		public static SyncStatusViewModel Instance
		{
			get
			{
				// The first read builds the model through the private constructor; every later
				// read returns that same object.
				if (_instance == null)
				{
					_instance = new SyncStatusViewModel();
				}
				return _instance;
			}
		}

		public delegate void LastSyncTimeChangedHandler(object sender, EventArgs e);
		/// <summary>
		/// Raised at the end of every CheckSyncStatus run, whether or not the sync time actually
		/// changed.
		/// </summary>
		public event LastSyncTimeChangedHandler LastSyncTimeChanged;

		private void OnLastSyncTimeChanged(EventArgs e)
		{
			// Guard so raising the event with no subscribers does not throw.
			if (LastSyncTimeChanged != null)
			{
				LastSyncTimeChanged(this, e);
			}
		}

		public ISyncResult LastSyncResult
		{
			get
			{
				return _lastSyncResult;
			}
			// Set only by CheckSyncStatus, from the database read of the last sync result.
			private set
			{
                SetProperty(ref _lastSyncResult, value, () => LastSyncResult);
			}
		}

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

		public bool IsDemo
		{
			get
			{
				return _isDemo;
			}
			set
			{
                SetProperty(ref _isDemo, value, () => IsDemo);
			}
		}

		public PatientBaseSyncState ClientButtonSyncState
		{
			get
			{
				return _clientButtonSyncState;
			}
			set
			{
                SetProperty(ref _clientButtonSyncState, value, () => ClientButtonSyncState);
			}
		}

		public string SyncStatusMessage
		{
			get
			{
				return _syncStatusMessage;
			}
			set
			{
                SetProperty(ref _syncStatusMessage, value, () => SyncStatusMessage);
			}
		}

		public string LastSyncMessage
		{
			get
			{
				return _lastSyncMessage;
			}
			set
			{
                SetProperty(ref _lastSyncMessage, value, () => LastSyncMessage);
			}
		}

		public string LastSyncDateTimeMessage
		{
			get
			{
				return _lastSyncDateTimeMessage;
			}
			set
			{
                SetProperty(ref _lastSyncDateTimeMessage, value, () => LastSyncDateTimeMessage);
			}
		}

		public bool IsSyncStatusPopupEnabled
		{
			get
			{
				// Demo mode always reads as false, whatever value is stored.
				return _isSyncStatusPopupEnabled && !IsDemo;
			}
			set
			{
                SetProperty(ref _isSyncStatusPopupEnabled, value, () => IsSyncStatusPopupEnabled);
			}
		}

		public bool IsSyncNowAvailable
		{
			get
			{
				return _isSyncNowAvailable;
			}
			set
			{
                SetProperty(ref _isSyncNowAvailable, value, () => IsSyncNowAvailable);
			}
		}

        public bool IsServiceAvailable
        {
            get
            {
                return _isServiceAvailable;
            }
            set
            {
                SetProperty(ref _isServiceAvailable, value, () => IsServiceAvailable);
            }
        }

		/// <summary>
		/// Read straight from PatientBaseRoot with no backing field, so no change notification is
		/// raised for it.
		/// </summary>
		public bool IsConnectedToPatientBase
		{
			get
			{
				return PatientBaseRoot.Instance.IsConnectedToPatientBaseOfficeSystem;
			}
		}

        public bool NeedToRestart
        {
            get
            {
                return _needToRestart;
            }
            set
            {
                SetProperty(ref _needToRestart, value, () => NeedToRestart);
            }
        }

        public bool IsVersionIncompatible
        {
            get
            {
                // Computed from ClientButtonSyncState, so it changes whenever CheckSyncStatus
                // settles on a new state.
                return (ClientButtonSyncState == PatientBaseSyncState.IncompatibleMinorVersion || ClientButtonSyncState == PatientBaseSyncState.IncompatibleMajorVersion);
            }
        }

		public ICommand ClientSyncStatusCommand { get; private set; }
		public ICommand SyncNowCommand { get; private set; }
		public ICommand RestartServiceCommand { get; private set; }
		public ICommand GotoPatientBaseWebsiteCommand { get; private set; }

		private void ExecuteClientSyncStatusCommand(object parameter)
		{
			// In demo mode the command does nothing; otherwise the getter equals the stored flag,
			// so this flips it.
			if (!IsDemo)
			{
                IsSyncStatusPopupEnabled = !IsSyncStatusPopupEnabled;
			}			
		}

		private void ExecuteSyncNowCommand(object parameter)
		{
			PatientBaseRoot.Instance.DataTrackingManager.TrackDatabaseAction("Sync Now");

			// Shows the in-progress state at once; the next timer tick's CheckSyncStatus replaces
			// it with the outcome read from the last sync result.
			ClientButtonSyncState = PatientBaseSyncState.InProgress;
			SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_InProcess);
			LastSyncMessage = String.Empty;
			SyncServiceHelper.SyncNow();						
		}

        private void ExecuteRestartServiceCommand(object parameter)
        {
            // Start the sync service even though it might not be running
            SyncServiceHelper.RestartSyncService();
        }

		private void ExecuteGotoPatientBaseWebsiteCommand(object parameter)
		{
			// Reads the "PatientBaseUpdate" app setting; a missing or malformed value makes the
			// Uri constructor throw before Process.Start is reached.
			Process.Start(new Uri(ConfigurationManager.AppSettings["PatientBaseUpdate"]).ToString());			
		}

		/// <summary>
		/// Precedence: an unavailable service overrides everything. Otherwise Success is tested
		/// before Disconnected, and Disconnected before Error. The version-incompatibility bits are
		/// tested afterwards, so they override whatever the first branch chose. Example: Status =
		/// Success | VersionIncompatibilityMinor first sets Manual or Success, then ends as
		/// IncompatibleMinorVersion with the minor-version message. If a result carries none of
		/// these flags, the state and messages from the previous run stay as they were.
		/// </summary>
		private void CheckSyncStatus()
		{
			// get the last sync result
			try
			{
				// If this throws, the exception is swallowed below and LastSyncResult keeps the
				// value from the previous run.
				var data = new SqlPatientBaseDataProvider();
				LastSyncResult = data.GetLastSyncResult();
			}
			catch (Exception)
			{
				// I don't expect any exceptions here but let's just be sure we don't raise an exception
				// and still show the sync button.
			}

			// UI is manual if the SyncInterval set in the config is 0
            var isManual = (PatientBaseConfig.SyncInterval == 0);

			// Determine if the sync service is even running 
            IsServiceAvailable = SyncServiceHelper.IsServiceAvailable();

            // Initial setting of SyncNow availability
            IsSyncNowAvailable = NetworkInterface.GetIsNetworkAvailable();
			// Set the button state and message from the last sync result
			if (!IsServiceAvailable)
			{
				// Service down: Sync Now is disabled even when the network is up, overriding the
				// value read just above.
				ClientButtonSyncState = PatientBaseSyncState.Error;
                SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_ServiceIsNotAvailable);
				LastSyncMessage = string.Empty;
				IsSyncNowAvailable = false;
			}
			else if (LastSyncResult != null)
			{
				// Set the UI appropriately with the result from the last sync
				if ((LastSyncResult.Status & SyncStatus.Success) == SyncStatus.Success)
				{
					// was it a manual sync or an automatic sync
					if (isManual)
					{
                        // A SyncInterval of 0 gives the Manual state; any other interval gives
                        // Success with the automatic-sync message.
                        ClientButtonSyncState = PatientBaseSyncState.Manual;
                        SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_Success);
						LastSyncMessage = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_TimeOfCompletedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));
					}
					else
					{
						ClientButtonSyncState = PatientBaseSyncState.Success;
                        SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_AutomaticSuccess);
						LastSyncMessage = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_TimeOfCompletedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));	
					}
				}
				else if ((LastSyncResult.Status & SyncStatus.Disconnected) == SyncStatus.Disconnected)
				{
					// Disconnected and Error show the start time of the last attempted sync,
					// whereas the success branches label it as a completed sync.
					ClientButtonSyncState = PatientBaseSyncState.Disconnected;
                    SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_Disconnected);
					LastSyncMessage = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_LastAttemptedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));
				}
				else if ((LastSyncResult.Status & SyncStatus.Error) == SyncStatus.Error)
				{
					ClientButtonSyncState = PatientBaseSyncState.Error;
                    SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_Failed);
					LastSyncMessage = string.Format(CultureInfo.CurrentCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_LastAttemptedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.CurrentCulture));
				}

				if ((LastSyncResult.Status & SyncStatus.VersionIncompatibilityMinor) == SyncStatus.VersionIncompatibilityMinor)
				{
                    ClientButtonSyncState = PatientBaseSyncState.IncompatibleMinorVersion;
                    SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.IncompatibleClientOrServerMinorVersion) + " ";
                    LastSyncMessage = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_TimeOfCompletedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.InvariantCulture));
				}

				if ((LastSyncResult.Status & SyncStatus.VersionIncompatibilityMajor) == SyncStatus.VersionIncompatibilityMajor)
				{
					// Checked after the minor bit, so when both bits are set the major state and
					// message win.
					ClientButtonSyncState = PatientBaseSyncState.IncompatibleMajorVersion;
                    SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.IncompatibleClientOrServerMajorVersion) + " ";
                    LastSyncMessage = string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_LastAttemptedSync), LastSyncResult.StartTime.ToLocalTime().ToString(CultureInfo.InvariantCulture));
				}
			}
			else
			{
				// No result available, because none is stored or the read failed before any value
				// was kept, is shown as a failed sync.
				ClientButtonSyncState = PatientBaseSyncState.Error;
                SyncStatusMessage = PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.StatusBarText_Sync_Failed);
				LastSyncMessage = string.Empty;
			}

			// Update the dates on the control panel
			OnLastSyncTimeChanged(new EventArgs());
			// IsVersionIncompatible has no setter, so its binding is refreshed here once the final
			// state is known.
			RaisePropertyChanged("IsVersionIncompatible");
		}

		private void CheckSyncNowAvailability(object sender, NetworkAvailabilityEventArgs e)
		{
			// Keeps Sync Now availability in step with the network between timer ticks.
			IsSyncNowAvailable = e.IsAvailable;
		}

		private void _syncStatusTimer_Tick(object sender, EventArgs e)
		{
			// Each tick re-runs the full check, including a new database read of the last sync
			// result.
			CheckSyncStatus();
		}
	}
}
