/*
 * Hosts the sync operations as a single WCF service object that serves concurrent calls. The
 * constructor starts the sync scheduler on a background task. Every operation except Ping and
 * GetEnvironment first calls CheckInitialization, which waits a bounded time for that task.
 * Operations either forward to the shared sync manager or build SQL data providers for each call;
 * cloud connection strings are looked up by company id through LocationService. Any exception
 * inside an operation's try block is traced and rethrown as a FaultException<SyncServiceFault>
 * carrying the operation name and the exception message.
 */
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Data;
using Zenrovio.PatientBase.Sync.Diagnostics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Linq;

namespace Zenrovio.PatientBase.Sync.Service
{
    /// <summary>
    /// Single instance with Multiple concurrency means one object serves every client and calls can
    /// overlap, so the fields below are shared by all callers at once.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class PatientBaseSyncService : IPatientBaseSync, ISync, IDisposable
    {
        /// <summary>
        /// Set once by Initialize in the constructor; CheckInitialization reads its status to
        /// decide whether an operation may proceed.
        /// </summary>
        private Task _initializationTask;
        /// <summary>
        /// True only while DoInitialSync is inside its try block. Because the instance is shared,
        /// the flag is seen by every caller, and GetSyncProgress reads it to skip its entry trace
        /// while an initial sync runs.
        /// </summary>
        private bool _currentlyDoingInitialSync;
        /// <summary>
        /// One manager per service instance, used by SyncNow, DoInitialSync, CancelSync, Provision
        /// and ResetSyncSettings, and disposed in Dispose.
        /// </summary>
        private readonly ISyncManager _syncManager = new SyncManager();

        public PatientBaseSyncService()
        {
            // Starts the scheduler without waiting, so construction returns before the manager is
            // ready; operations wait for readiness on their own through CheckInitialization.
            Initialize();
        }

        public void SyncNow()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.SyncNow()");

            try
            {
                // If initialization has not finished, this throws, and the catch below turns it
                // into a fault like any other error.
                CheckInitialization();
                _syncManager.SyncNow();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.SyncNow(), Message: {0}", ex.Message);
                // This failure is traced at Verbose level, as in DoInitialSync and CancelSync,
                // while Provision and the later operations trace failures at Error.
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, message);

                // The client receives only ex.Message in the fault detail; the formatted message,
                // with the operation name prefixed, becomes the fault reason.
                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "SyncNow", Message = ex.Message }, message);
            }
        }

        public void DoInitialSync(string connectionString, Guid companyId, Guid machineId)
        {
            // The connection string passes through StripPasswordFromConnectionString before it is
            // written to the trace; companyId is not traced here.
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.DoInitialSync(): ConnectionString = {0}, MachineId = {1}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString), machineId);

            try
            {
                CheckInitialization();
                // Set only after CheckInitialization succeeds, so a failed readiness check never
                // marks an initial sync as running.
                _currentlyDoingInitialSync = true;
                _syncManager.DoInitialSync(connectionString, companyId, machineId);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.DoInitialSync(), Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "DoInitialSync", Message = ex.Message }, message);
            }
            finally
            {
                // Cleared in finally, so the flag drops back whether the sync returns or throws.
                // Because the flag is shared, the first of two overlapping initial syncs to finish
                // clears it for both.
                _currentlyDoingInitialSync = false;
            }
        }

        public void CancelSync()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.CancelSync()");

            try
            {
                CheckInitialization();
                _syncManager.CancelSync();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.CancelSync(), Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "CancelSync", Message = ex.Message }, message);
            }
        }

        public void Provision(string connectionString, Guid companyId, Guid machineId)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.Provision(): ConnectionString = {0}, CompanyId = {1}, MachineId = {2}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString), companyId, machineId);
            try
            {
                CheckInitialization();
                // Provisioning is done entirely by the sync manager; this method adds only tracing
                // and fault conversion.
                _syncManager.Provision(connectionString, companyId, machineId);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.Provision(), Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "Provision", Message = ex.Message }, message);
            }
        }

        /// <summary>
        /// Unlike the other cloud lookups, companyId arrives as a string and is passed straight to
        /// GetConnectionString without a Guid conversion.
        /// </summary>
        public KeyValidation ValidateMachineKey(string companyId, string machineKey, string localDatabaseVersion)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.ValidateMachineKey(): CompanyId = {0}, LocalDatbaseVersion = {1}", companyId, localDatabaseVersion);
            // Any exception leads to a fault, so the value returned is whatever the provider
            // returned, including null if it returns null.
            KeyValidation validation = null;

            try
            {
                CheckInitialization();

                LocationService locationService = new LocationService();
                // The cloud database is chosen per company: the location service maps the company
                // id to the connection string used below.
                string connectionString = locationService.GetConnectionString(companyId);

                ICloudDataProvider provider = new SqlCloudDataProvider(connectionString);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.ValidateMachineKey(): Connection String = {0}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString));

                validation = provider.ValidateMachineKey(machineKey, localDatabaseVersion);
            }
            catch (Exception ex)
            {
                // Uses ex.ToString() so the trace records the exception type, stack trace and
                // inner exceptions, while the fault still carries only ex.Message.
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.ValidateMachineKey(): Message: {0}", ex.ToString());
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "ValidateMachineKey", Message = ex.Message }, message);
            }

            return validation;
        }

        public int GetInitialDownloadRowCount(Guid companyId)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetInitialDownloadRowCount(): CompanyId = {0}", companyId);
            int count = 0;

            try
            {
                CheckInitialization();

                LocationService locationService = new LocationService();
                var connectionString = locationService.GetConnectionString(companyId.ToString());

                ICloudDataProvider dataProvider = new SqlCloudDataProvider(connectionString);
                // The returned count is the value from ConnectToCloudSetup for this company, and
                // the trace below records it with the company id.
                count = dataProvider.ConnectToCloudSetup(companyId);

                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetInitialDownloadRowCount(): CompanyId = {0}, count={1}", companyId, count);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.GetInitialDownloadRowCount(): CompanyId = {0}, Message: {1}", companyId, ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "GetInitialDownloadRowCount", Message = ex.Message }, message);
            }
            return count;
        }

        public void ResetSyncSettings()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.ResetSyncSettings()");
            try
            {
                CheckInitialization();
                // Settings are reloaded before the scheduler restarts, so the restarted scheduler
                // runs with the freshly loaded configuration.
                PatientBaseConfig.ReloadSettingsFromStorage();
                _syncManager.RestartSyncScheduler();
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.ResetSyncSettings(), Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "ResetSyncSettings", Message = ex.Message }, message);
            }
        }

        /// <summary>
        /// Reads the local users with their passwords, fetches the cloud user list for the company,
        /// and classifies each local user through UserListHelper. The result keeps the order of the
        /// local list. For example, 3 local users give 3 ConflictUserData entries, while a null or
        /// empty local list gives null.
        /// </summary>
        public List<ConflictUserData> GetUserConflicts(Guid companyId, string connectionString)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetUserConflicts(): CompanyId = {0}, ConnectionString = {1}", companyId, PatientBaseConfig.StripPasswordFromConnectionString(connectionString));
            List<ConflictUserData> conflictList = null;
            try
            {
                CheckInitialization();

                ILocalSyncDataProvider localDataProvider = new SqlLocalSyncDataProvider(connectionString);
                List<UserData> localUsers = localDataProvider.GetUsersWithPasswords();

                LocationService locationService = new LocationService();
                var cloudConnectionString = locationService.GetConnectionString(companyId.ToString());
                ICloudDataProvider cloudDataProvider = new SqlCloudDataProvider(cloudConnectionString);
                // The cloud list may be null; the helper then treats every local user as
                // local-only with no conflict.
                UserListHelper userListHelper = new UserListHelper(cloudDataProvider.GetUserList(companyId));

                if (localUsers != null)
                {
                    foreach (UserData userData in localUsers)
                    {
                        // The list is created lazily on the first user, so callers get null rather
                        // than an empty list when there are no local users.
                        if (conflictList == null)
                        {
                            conflictList = new List<ConflictUserData>();
                        }
                        conflictList.Add(userListHelper.ResolveUser(userData));
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.GetUserConflicts(), Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "GetUserConflicts", Message = ex.Message }, message);
            }

            return conflictList;
        }

        public List<SyncProgressItem> GetSyncProgress(string connectionString)
        {
            // The entry trace is skipped while DoInitialSync is running, so progress polls during
            // that sync add no trace lines; errors below are still traced.
            if (!_currentlyDoingInitialSync)
            {
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetSyncProgress(): ConnectionString = {0}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString));
            }

            try
            {
                CheckInitialization();

                // A new local provider is built from the caller's connection string on each call;
                // no provider is cached between calls.
                ILocalSyncDataProvider localDataProvider = new SqlLocalSyncDataProvider(connectionString);
                List<SyncProgressItem> progress = localDataProvider.GetSyncProgress();

                return progress;
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.GetSyncProgress(): Connection String: {0}, Message: {1}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString), ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "GetSyncProgress", Message = ex.Message }, message);
            }
        }

        public void AddSyncProgress(string connectionString, SyncProgress progress, bool isComplete)
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.AddSyncProgress(): ConnectionString = {0}, SyncProgress = {1}, IsComplete = {2}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString), progress, isComplete);
            try
            {
                CheckInitialization();

                ILocalSyncDataProvider localDataProvider = new SqlLocalSyncDataProvider(connectionString);
                // Only the progress value and completion flag come from the caller; the remaining
                // arguments are always an empty string and six zeros.
                localDataProvider.AddSyncProgress(progress, isComplete, string.Empty, 0, 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.AddSyncProgress(): Connection String: {0}, Message: {1}", PatientBaseConfig.StripPasswordFromConnectionString(connectionString), ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "AddSyncProgress", Message = ex.Message }, message);
            }
        }

        public bool IsUsernameAvailable(Guid companyId, string username)
        {
            // The username is traced but the company's connection string is not looked up until
            // after the readiness check.
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.IsUsernameAvailable(): CompanyId = {0}, Username = {1}", companyId, username);

            bool usernameAvailable = false;
            try
            {
                CheckInitialization();

                LocationService locationService = new LocationService();
                var connectionString = locationService.GetConnectionString(companyId.ToString());

                ICloudDataProvider dataProvider = new SqlCloudDataProvider(connectionString);
                // The result comes straight from the cloud provider for this company; the false
                // default is returned only if the provider returns false.
                usernameAvailable = dataProvider.IsUsernameAvailable(companyId, username);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.IsUsernameAvailable(): Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "IsUsernameAvailable", Message = ex.Message }, message);
            }
            return usernameAvailable;
        }

        public void AcceptCloudInvitation(string connectionString, Guid companyId, Guid machineId)
        {
            // Only the machine id is traced on entry; the connection string appears in the trace
            // only when the operation fails.
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.AcceptCloudInvitation(): MachineId = {0}", machineId);

            try
            {
                CheckInitialization();

                LocationService locationService = new LocationService();

                var cloudDataProvider = new SqlCloudDataProvider(locationService.GetConnectionString(companyId.ToString()));
                var localDataProvider = new SqlLocalSyncDataProvider(connectionString);

                // The cloud side is updated first. If it throws, the local database is left
                // untouched; if the local update then throws, the cloud acceptance has already
                // been recorded and is not undone here.
                cloudDataProvider.AcceptCloudInvitation(machineId);
                localDataProvider.AcceptCloudInvitation(machineId);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.AcceptCloudInvitation(): MachineId = {0}, ConnectionString: {1}, Message: {2}", machineId, PatientBaseConfig.StripPasswordFromConnectionString(connectionString), ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "AcceptCloudInvitation", Message = ex.Message }, message);
            }
        }

        public string GetEnvironment()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetEnvironment()");

            string environment = string.Empty;

            try
            {
                // Reads configuration directly with no CheckInitialization, so this answers even
                // while the scheduler is still starting.
                environment = PatientBaseConfig.Environment;

                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.GetEnvironment(), Environment: {0}", environment);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.GetEnvironment() Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "GetEnvironment", Message = ex.Message }, message);
            }

            return environment;
        }

        public bool CheckUserCredentials(Guid companyId, string username, string password)
        {
            // The password is deliberately left out of the trace; only company id and username are
            // written.
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.CheckUserCredentials(): CompanyId = {0}, Username = {1}", companyId, username);

            bool userCredentialsValid = false;
            try
            {
                CheckInitialization();

                LocationService locationService = new LocationService();
                var connectionString = locationService.GetConnectionString(companyId.ToString());

                ICloudDataProvider dataProvider = new SqlCloudDataProvider(connectionString);
                // Credentials are checked against the cloud database resolved for the company, not
                // against the local database.
                userCredentialsValid = dataProvider.CheckUserCredentials(companyId, username, password);
            }
            catch (Exception ex)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "Error: PatientBaseSyncService.CheckUserCredentials(): Message: {0}", ex.Message);
                SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Error, 1, message);

                throw new FaultException<SyncServiceFault>(new SyncServiceFault { Operation = "CheckUserCredentials", Message = ex.Message }, message);
            }
            return userCredentialsValid;
        }

        /// <summary>
        /// Has no body and no readiness check, so a call succeeds as soon as the service is
        /// reachable, even before initialization completes.
        /// </summary>
        public void Ping()
        {

        }

        #region Private Methods

        private void Initialize()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService - Initializing");
            
            // StartNew runs StartSyncScheduler on a thread-pool thread; any exception it throws is
            // captured in the task rather than thrown from the constructor.
            _initializationTask = Task.Factory.StartNew(() => _syncManager.StartSyncScheduler());

            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService - Initialized");
        }

        /// <summary>
        /// Returns at once once the task has run to completion; otherwise it blocks the calling
        /// operation for up to 11000 ms. For example, if the scheduler needs 5 seconds and a call
        /// arrives 3 seconds after startup, the call waits about 2 seconds and then proceeds. If
        /// the task faulted, Wait throws an AggregateException immediately, and every later call
        /// repeats that.
        /// </summary>
        private void CheckInitialization()
        {
            if (_initializationTask == null)
            {
                throw new Exception("PatientBaseSyncService not initialized.");
            }

            if (_initializationTask.Status == TaskStatus.RanToCompletion)
            {
                return;
            }

            // Wait returns false only on timeout, giving the "try later" error; the task keeps
            // running, so a later call can still succeed.
            if (!_initializationTask.Wait(11000))
            {
                throw new Exception("PatientBaseSyncService not fully initialized. Try your request later.");
            }
        }

        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            SyncServiceTrace.Instance.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1, "PatientBaseSyncService.Dispose().");
            // Only the sync manager is disposed; the initialization task is neither awaited nor
            // cancelled here.
            if (_syncManager != null)
            {
                _syncManager.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Compares one local user at a time against the cloud user list supplied at construction,
        /// deciding which side the user comes from and what kind of conflict exists.
        /// </summary>
        private class UserListHelper
        {
            /// <summary>
            /// May be null when the cloud provider returned no list; both methods check for that
            /// case.
            /// </summary>
            private readonly List<UserData> _cloudUserList;

            public UserListHelper(List<UserData> userList)
            {
                _cloudUserList = userList;
            }

            /// <summary>
            /// Decides UserSource and ConflictType. With no cloud list, or no cloud user of the
            /// same name, the source is Local and only a local admin gets Admin. With a matching
            /// cloud user, the source is Cloud, and the conflict depends on password equality and
            /// on whether a local admin's role differs. For example, local user1 with role 1 and a
            /// cloud user1 with the same password and role 2 gives Cloud/Admin.
            /// </summary>
            public ConflictUserData ResolveUser(UserData localUser)
            {
                var conflictResolvedUser = new ConflictUserData(localUser);
                // RemoteId is set before the classification and stays Guid.Empty when the cloud
                // list is null or has no user of this name.
                conflictResolvedUser.RemoteId = GetRemoteId(localUser.Username);

                if (_cloudUserList == null)
                {
                    conflictResolvedUser.ConflictType = ConflictType.None;
                    conflictResolvedUser.UserSource = UserSource.Local;
                }
                else
                {
                    // Role value 1 is the only value treated as admin in this comparison.
                    var localUserIsAdmin = localUser.Role == 1;
                    // Usernames are matched ignoring case by lowercasing both sides, so local and
                    // cloud names differing only in case count as the same user.
                    if (!_cloudUserList.Exists(ud => ud.Username.ToLower() == localUser.Username.ToLower()))
                    {
                        conflictResolvedUser.UserSource = UserSource.Local;
                        conflictResolvedUser.ConflictType = localUserIsAdmin ? ConflictType.Admin : ConflictType.None;
                    }
                    else
                    {
                        // If the cloud list holds several users matching the name, First takes the
                        // earliest, as GetRemoteId does.
                        UserData remoteUser = _cloudUserList.First(ud => ud.Username.ToLower() == localUser.Username.ToLower());
                        // Passwords are compared as exact strings exactly as the two providers
                        // return them.
                        if (remoteUser.Password == localUser.Password)
                        {
                            conflictResolvedUser.UserSource = UserSource.Cloud;
                            // An admin conflict arises only when the local user is an admin and
                            // the cloud user's role differs; a non-admin local user never produces
                            // one.
                            if (!localUserIsAdmin || localUser.Role == remoteUser.Role)
                            {
                                conflictResolvedUser.ConflictType = ConflictType.None;
                            }
                            else
                            {
                                conflictResolvedUser.ConflictType = ConflictType.Admin;
                            }
                        }
                        else
                        {
                            conflictResolvedUser.UserSource = UserSource.Cloud;
                            if (!localUserIsAdmin || localUser.Role == remoteUser.Role)
                            {
                                // Differing passwords with no role problem give Password, and with
                                // a role problem PasswordAdmin, so the two conflict kinds combine.
                                conflictResolvedUser.ConflictType = ConflictType.Password;
                            }
                            else
                            {
                                conflictResolvedUser.ConflictType = ConflictType.PasswordAdmin;
                            }
                        }
                    }
                }
                return conflictResolvedUser;
            }

            /// <summary>
            /// Returns the Id of the first cloud user whose name matches ignoring case, using
            /// invariant lowercasing, and Guid.Empty when the list is null or has no match.
            /// </summary>
            private Guid GetRemoteId(string username)
            {
                if (_cloudUserList == null)
                {
                    return Guid.Empty;
                }

                foreach (var userData in _cloudUserList.Where(userData => userData.Username.ToLowerInvariant() == username.ToLowerInvariant()))
                {
                    return userData.Id;
                }

                return Guid.Empty;
            }
        }
    }
}
