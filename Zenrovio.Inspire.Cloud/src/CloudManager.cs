/*
 * Runs one process-wide cloud session: a lazily created singleton picks a database environment
 * from app settings, builds a cloud service provider and a data cache bound to it, and sets up a
 * one-minute timer. Each timer tick, like a direct StartCloudDataPull call, queues
 * RefreshCloudData on a background task, which refreshes authentication, optionally looks up the
 * patient selected in the office system, and reports the outcome through
 * GetCloudDataCallCompleted. Changing the environment or clearing the cache replaces the provider
 * or cache instance, so references taken earlier keep the old objects; ServiceProviderChanged
 * announces a new provider.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Hia.Cloud.Data.Firebase;
using Zenrovio.Inspire.Cloud.Logging;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace Zenrovio.Inspire.Cloud
{
    public class CloudManager
    {
        // startup configuration values
        private const DatabaseEnvironment DefaultDatabaseEnvironment = DatabaseEnvironment.Production;

        /// <summary>
        /// Gets the polling period for background data refresh.
        /// </summary>
        private const Int32 _slowRefreshPollingPeriod = 900000; //15 min
        /// <summary>
        /// Interval given to the background timer; System.Timers.Timer repeats by default, so once
        /// started it fires every 60000 ms.
        /// </summary>
        private const Int32 _pollingPeriod = 60000; //1 min

        private System.Timers.Timer _getCloudRequestDataInBackgroundTimer;

        private ICloudServiceProvider _serviceProvider;

        private bool _isUserLoggedIn;

        /// <summary>
        /// Read on the background task in RefreshCloudData; when true and authentication holds, a
        /// pull also tries to resolve the selected office-system patient.
        /// </summary>
        public bool CheckForNewTeleHearConnection;

        private CloudManager()
        {
            UseFastRefresh = false;

            var databaseEnvironmentString = SDKAppSettings.GetAppSettingFromAnywhere("FirebaseDatabaseEnvironment");
            DatabaseEnvironment databaseEnvironment;

            // A null or unrecognised setting falls to the default, and "Prompt" shares the
            // Integration database; matching is case-sensitive, so "prod" reaches Production only
            // through the default.
            switch (databaseEnvironmentString)
            {
                case "Dev":
                    databaseEnvironment = DatabaseEnvironment.Development;
                    break;
                case "Integration":
                    databaseEnvironment = DatabaseEnvironment.Integration;
                    break;
                case "QA":
                    databaseEnvironment = DatabaseEnvironment.QA;
                    break;
                case "Stage":
                    databaseEnvironment = DatabaseEnvironment.Stage;
                    break;
                case "Prod":
                    databaseEnvironment = DatabaseEnvironment.Production;
                    break;
                case "Prompt":
                    databaseEnvironment = DatabaseEnvironment.Integration;
                    break;
                default:
                    // default to production
                    databaseEnvironment = DatabaseEnvironment.Production;
                    break;
            }

            // build initial provider
            ServiceProvider = BuildCloudProvider(databaseEnvironment);
            // Built after the provider because the cache takes that provider for its DatabaseID.
            this.DataCache = new CloudDataCache(this.ServiceProvider);

            // Already false, so this raises no event; no handler can be attached before the
            // constructor returns anyway.
            this.IsUserLoggedIn = false;
            this._getCloudRequestDataInBackgroundTimer = new System.Timers.Timer(_pollingPeriod);
            // Elapsed runs on a thread-pool thread and the handler only queues another task, so a
            // tick does not wait for an earlier pull.
            this._getCloudRequestDataInBackgroundTimer.Elapsed += (sender, e) => GetCloudRequestDataInBackgroundTimerHandler();
        }

        /// <summary>
        /// Replaces provider and cache together and forces a logged-out state;
        /// IsUserLoggedInChanged fires only if the user was logged in, and a running timer keeps
        /// pulling against the new provider.
        /// </summary>
        public void ChangeCloudEnvironment(DatabaseEnvironment databaseEnvironment)
        {
            this.ServiceProvider = BuildCloudProvider(databaseEnvironment);
            this.DataCache = new CloudDataCache(this.ServiceProvider);
            this.IsUserLoggedIn = false;
        }

        private static CloudManager _instance = null;
        public static CloudManager Instance
        {
            get
            {
                return _instance ?? (_instance = new CloudManager());
            }
        }

        public ICloudServiceProvider ServiceProvider
        {
            get
            {
                return _serviceProvider;
            }

            private set
            {
                // Compares references, so assigning the same provider raises no
                // ServiceProviderChanged.
                if (_serviceProvider != value)
                {
                    _serviceProvider = value;
                    this.ServiceProviderChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler ServiceProviderChanged;

        public CloudDataCache DataCache { get; private set; }

        public bool IsUserLoggedIn
        {
            get
            {
                return _isUserLoggedIn;
            }
            set
            {
                if (_isUserLoggedIn != value)
                {
                    _isUserLoggedIn = value;
                    OnIsUserLoggedInChanged();
                }
            }
        }

        public bool UseFastRefresh { get; set; }


        /// <summary>
        /// Drops all cached data, demographics and audiologists included, by replacing the instance
        /// rather than calling InitializeData.
        /// </summary>
        public void ClearDataCache()
        {
            this.DataCache = new CloudDataCache(this.ServiceProvider);
        }

        public event EventHandler IsUserLoggedInChanged;
        private void OnIsUserLoggedInChanged()
        {
            this.IsUserLoggedInChanged?.Invoke(this, EventArgs.Empty);
        }

        private static object _dataPullQueueLock = new object();

        private void GetCloudRequestDataInBackgroundTimerHandler()
        {
            StartCloudDataPull();
        }

        public event EventHandler<DownloadCloudDataCallCompletedEventArgs> GetCloudDataCallCompleted;
        /// <summary>
        /// Called from the background task, so handlers run on that task's thread; connectedPatient
        /// is null unless a selected office-system patient was found.
        /// </summary>
        public void OnDownloadCloudDataCallCompleted(AuthenticationRefreshResult authenticationStatus, ConnectedPatientExtendedInfo connectedPatient)
        {
            DownloadCloudDataCallCompletedEventArgs e = new DownloadCloudDataCallCompletedEventArgs(authenticationStatus, connectedPatient);
            this.GetCloudDataCallCompleted?.Invoke(this, e);
        }

        public event EventHandler GetCloudDataCallIncrementalUpdate;
        public void OnDownloadCloudDataCallIncrementalUpdate()
        {
            this.GetCloudDataCallIncrementalUpdate?.Invoke(this, new EventArgs());
        }

        public event EventHandler<LogoutRequestedEventArgs> LogOutRequested;

        public void OnUserLogOutRequested(LogoutRequestedReason reason)
        {
            LogoutRequestedEventArgs e = new LogoutRequestedEventArgs(reason);
            LogOutRequested?.Invoke(this, e);
        }

        public void StartBackgroundDataPolling()
        {
            this._getCloudRequestDataInBackgroundTimer.Start();
        }

        public void StopBackgroundDataPolling()
        {
            this._getCloudRequestDataInBackgroundTimer.Stop();
        }

        public void StartCloudDataPull()
        {
            // The lock covers only queuing the task; RefreshCloudData runs after it is released,
            // so the lock does not serialize separate pulls.
            lock (_dataPullQueueLock)
            {
                Task.Factory.StartNew(() => this.RefreshCloudData());
            }
        }

        private void RefreshCloudData()
        {
            // With no provider, current user or user ID there is nothing to refresh, so listeners
            // get CredentialsInvalid and a null patient at once.
            if (string.IsNullOrEmpty(this.ServiceProvider?.CurrentUser?.UserID))
            {
                this.OnDownloadCloudDataCallCompleted(AuthenticationRefreshResult.CredentialsInvalid, null);
                return;
            }

            // Starting from CredentialsInvalid makes an exception from the refresh itself report
            // that, while an exception after a successful refresh leaves the success value in
            // place.
            var refreshResult = AuthenticationRefreshResult.CredentialsInvalid;
            ConnectedPatientExtendedInfo foundNewPat = null;
            try
            {
                refreshResult = CloudServiceFunctions.RefreshAuthenticationIfNeeded(this.ServiceProvider);
                // see if there is a new TH patient for us
                if (refreshResult.IsAuthenticated() && CheckForNewTeleHearConnection)
                {
                    // If the current root does not implement ICloudOfficeSystemRoot or has no
                    // patient selected, the lookup is skipped and foundNewPat stays null.
                    var cloudOfficeSystemRoot = OfficeSystemManager.CurrentRoot as ICloudOfficeSystemRoot;
                    if (cloudOfficeSystemRoot != null && cloudOfficeSystemRoot.IsPatientSelected)
                    {
                        foundNewPat = CloudServiceFunctions.GetPatientFromCurrentlySelectedOfficeSystemClient(this.ServiceProvider, cloudOfficeSystemRoot);
                    }
               }
            }
            // convert any unexpected error to authentication failure
            catch (Exception)
            {
            }

            // Reached on every path past the user-ID check, so each pull raises one completion
            // event.
            this.OnDownloadCloudDataCallCompleted(refreshResult, foundNewPat);
        }

        #region Setup for Cloud components

        /// <summary>
        /// Build cloud provider
        /// </summary>
        /// <returns>Instance of <see cref="ICloudServiceProvider"/></returns>
        private ICloudServiceProvider BuildCloudProvider(DatabaseEnvironment databaseEnvironment)
        {
            // TryParse accepts true or false in any letter case; a missing or other value leaves
            // false and the built-in factory is used.
            bool useExternalAssembly;
            bool.TryParse(SDKAppSettings.GetAppSettingFromAnywhere("UseExternalCloudProviderAssembly"), out useExternalAssembly);

            var cloudProviderFactory = new CloudServiceProviderFactory(CloudLogger.Log, databaseEnvironment);

            if (!useExternalAssembly)
            {
                return cloudProviderFactory.CreateServiceProvider();
            }

            var cloudProviderAssemblyPath = SDKAppSettings.GetAppSettingFromAnywhere("CloudProviderAssembly");
            var cloudProviderClassName = SDKAppSettings.GetAppSettingFromAnywhere("CloudProviderFactoryClass");

            var externalAssemblyFactory = new ExternalAssemblyCloudServiceProviderFactory(cloudProviderAssemblyPath, cloudProviderClassName, CloudLogger.Log);

            // A null result from the external factory falls back to the built-in factory.
            var provider = externalAssemblyFactory.CreateServiceProvider();
            if (provider == null)
            {
                return cloudProviderFactory.CreateServiceProvider();
            }
            return provider;
        }
        #endregion Setup for Cloud components

    }
}
