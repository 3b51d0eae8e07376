/*
 * Decides what the application does at startup with its local SQL Server databases, creates a new
 * local database, and drives the connection of a local database to the cloud sync service.
 * GetStartOperation first reconciles the settings xml with the databases found on the local
 * instances, then picks a StartupOperation from the status counts of the databases in the default
 * location. A cloud connection starts in ConnectToCloud, which stores the request in a shared
 * field and runs CreateCloudDatabase on a background task. There the nested monitor creates,
 * provisions and syncs a new database while a timer polls progress, and a successful sync is
 * followed by a merge of the local data. The caller then finishes with ConnectToCloudCommit or
 * abandons with ConnectToCloudCancel, and progress reaches it through the InitialSyncProgress and
 * ImportProgress events, which are raised on background threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Import;
using Zenrovio.PatientBase.Security;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    public class SqlDatabaseManager : ISqlDatabaseManager, IConnectToCloud
    {
        /// <summary>
        /// Placeholders in order: server instance, database name, user ID, password. Every
        /// connection string in this class is built from it, always with a decrypted password.
        /// </summary>
        private const string ConnectionStringFormat = "Server={0};Database={1};User ID={2};Password={3}";
        /// <summary>
        /// Created by CreateCloudDatabase on the background task and read by ConnectToCloudCancel
        /// on the caller's thread to stop a running sync.
        /// </summary>
        private InitialSyncProgressMonitor _progressMonitor;
        /// <summary>
        /// The database being built for the cloud connection; ConnectToCloudCommit and
        /// ConnectToCloudCancel act on it through its DbName.
        /// </summary>
        private IPatientBaseSqlServer _initialCloudDatabase;
        /// <summary>
        /// Matches the signature of OnInitialProgress, so the monitor can raise InitialSyncProgress
        /// without a reference to this manager.
        /// </summary>
        private delegate void ProgressEvent(SyncProgressEventArgs e);
        /// <summary>
        /// Null until MergeLocalAndCloudData runs; MergeErrorCount reads its error count.
        /// </summary>
        private IImportEngine _importEngine;
        /// <summary>
        /// Set by ConnectToCloud before the background task starts. GetPreviewData,
        /// GetTempDbConnectionString, AcceptCloudInvitation and ConnectToCloudCommit depend on it,
        /// so it must not be replaced while a connection is in progress.
        /// </summary>
        private CloudDatabaseCreateData _cloudDatabaseCreateData;
        public event EventHandler<SyncProgressEventArgs> InitialSyncProgress;
        public event EventHandler<ImportProgressEventArgs> ImportProgress;
        /// <summary>
        /// Set only by GetStartOperation on its UpgradeOfOtherInstanceAvailable paths: the single
        /// database to upgrade, or null when no single one was chosen.
        /// </summary>
        public ILocalDatabaseMetadata DatabaseToUpgradeAtStart { get; private set; }
        /// <summary>
        /// True when the upgradable instance offers only Inactive databases, false when one
        /// database was chosen or the earlier instance cannot be reached; stays null until one of
        /// those paths runs.
        /// </summary>
        public bool? MultipleInactiveDatabasesToUpgradeAtStart { get; private set; }

        /// <summary>
        /// Carries the inputs of one cloud connection attempt from ConnectToCloud to the background
        /// task and on to the monitor and the merge.
        /// </summary>
        private class CloudDatabaseCreateData
        {
            public string DatabaseName { get; set; }
            public Guid CompanyId { get; set; }
            public Guid MachineId { get; set; }
            public string EncryptionKey { get; set; }
            public List<IUserConflictData> UserConflicts { get; set; }
        }

        /// <summary>
        /// Runs the create, provision and initial sync steps for the cloud database and polls the
        /// sync service every two seconds. It signals the caller's reset event either when a poll
        /// reports completion or when Stop cancels.
        /// </summary>
        private class InitialSyncProgressMonitor
        {
            private readonly CloudDatabaseCreateData _createData;
            private readonly IPatientBaseSqlServer _initialCloudDatabase;
            private readonly ProgressEvent _progressDelegate;
            /// <summary>
            /// Created in Start only after provisioning; stays null if Start is cancelled or throws
            /// first.
            /// </summary>
            private Timer _timer;
            /// <summary>
            /// Owned by CreateCloudDatabase, which blocks on it. It is set either by a completing
            /// poll or by Stop.
            /// </summary>
            private readonly ManualResetEvent _resetEvent;
            /// <summary>
            /// Written by the timer thread and read by the background task after the reset event is
            /// signalled.
            /// </summary>
            private bool _completed;
            /// <summary>
            /// Set by Stop from another thread. Start checks it between steps so a cancel skips
            /// whatever has not begun yet.
            /// </summary>
            private bool _cancelFlag;
            /// <summary>
            /// Lets Stop wait until Start has either created the timer or returned, in any order of
            /// the two threads.
            /// </summary>
            private readonly ManualResetEvent _startResetEvent;
            private readonly string _connectionString = string.Empty;


            /// <summary>
            /// The connection string is built once here from the config and the decrypted sync
            /// account password, so later config changes do not affect this monitor.
            /// </summary>
            public InitialSyncProgressMonitor(ManualResetEvent resetEvent, CloudDatabaseCreateData createData, IPatientBaseSqlServer initialCloudDatabase, ProgressEvent progressDelegate)
            {
                _resetEvent = resetEvent;
                _createData = createData;
                _initialCloudDatabase = initialCloudDatabase;
                _progressDelegate = progressDelegate;
                _connectionString = String.Format(ConnectionStringFormat,
                    PatientBaseConfig.SqlServerInstanceName,
                    _createData.DatabaseName,
                    PatientBaseConfig.SyncAccountUsername,
                    SecurityUtil.DecryptFromBase64String(PatientBaseConfig.SyncAccountPassword, Convert.FromBase64String(Properties.Resources.EncryptionKey)));
                _startResetEvent = new ManualResetEvent(false);
            }

            /// <summary>
            /// True only after a poll saw a finished sync; a cancelled or failed run leaves it
            /// false, which tells CreateCloudDatabase to skip the merge.
            /// </summary>
            public bool Completed
            {
                get { return _completed; }
            }

            /// <summary>
            /// Runs synchronously on the caller's thread and returns only after DoInitialSync
            /// returns or a step throws.
            /// </summary>
            public void Start()
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB InitialSyncProgressMonitor.Start()");

                try
                {
                    if (!_cancelFlag)
                    {
                        // The config entry is added before the database exists, so a cancel must
                        // remove it as well as drop the database.
                        PatientBaseConfig.AddDatabaseEntry(_createData.DatabaseName);

                        _initialCloudDatabase.CreateDatabase(_createData.DatabaseName);
                        _initialCloudDatabase.PrepareForInitialSync(_createData.CompanyId, _createData.MachineId, _createData.EncryptionKey, _createData.DatabaseName);
                    }

                    // The client is created even when cancelled; it is only used by the guarded
                    // calls below.
                    var client = new SyncServiceClient();
                    if (!_cancelFlag)
                    {
                        client.Provision(_connectionString, _createData.CompanyId, _createData.MachineId);
                    }

                    if (!_cancelFlag)
                    {
                        // A due time of 0 makes the first poll run at once, and then every 2000 ms
                        // on a thread-pool thread, concurrently with DoInitialSync.
                        _timer = new Timer(GetProgress, null, 0, 2000);
                        // Stop may proceed once the timer exists, so it can cancel the running sync.
                        _startResetEvent.Set();
                        // Runs on this thread while the timer polls; a cancel from Stop reaches
                        // the service through CancelSync on another client.
                        client.DoInitialSync(_connectionString, _createData.CompanyId, _createData.MachineId);
                    }
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB InitialSyncProgressMonitor.Start(): Error: {0}", ex.Message), ex);
                    throw;
                }
                finally
                {
                    // Setting it in finally releases Stop even when Start was cancelled before
                    // creating the timer or failed with an exception; a second Set after the one
                    // above has no effect.
                    _startResetEvent.Set();
                }
            }

            /// <summary>
            /// Called from ConnectToCloudCancel on a different thread than Start. It ends with the
            /// caller's reset event set, so the waiting background task resumes with Completed
            /// still false.
            /// </summary>
            public void Stop()
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB InitialSyncProgressMonitor.Stop()");

                try
                {
                    _cancelFlag = true;
                    // Stop waits for Start to create the timer or return before stopping the
                    // timer, so the timer cannot be created after it has been stopped.
                    _startResetEvent.WaitOne();
                    // Null when Start was cancelled or failed before the timer step.
                    if (_timer != null)
                    {
                        _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    }

                    var client = new SyncServiceClient();
                    // Sent even when the sync never started, since Stop cannot tell how far Start
                    // got beyond the timer.
                    client.CancelSync();

                    _resetEvent.Set();
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB InitialSyncProgressMonitor.Stop(): Error: {0}", ex.Message), ex);
                    throw;
                }
            }

            /// <summary>
            /// Timer callback. Polls the service for the progress items of this connection string
            /// and forwards them to the progress delegate.
            /// </summary>
            private void GetProgress(Object state)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB InitialSyncProgressMonitor.GetProgress()");

                if (!_cancelFlag)
                {
                    try
                    {
                        var client = new SyncServiceClient();
                        var progressItems = client.GetSyncProgress(_connectionString);

                        if (progressItems != null)
                        {
                            foreach (SyncProgressItem syncProgress in progressItems)
                            {
                                // Both the Complete stage and its IsComplete flag must hold; a
                                // Complete item that is still running does not end polling.
                                if (syncProgress.Progress == SyncProgress.Complete && syncProgress.IsComplete)
                                {
                                    // Stops further polls before signalling, so the completion
                                    // signal is raised from this poll only.
                                    _timer.Change(Timeout.Infinite, Timeout.Infinite);
                                    _completed = true;
                                    _resetEvent.Set();
                                }
                            }

                            // Every poll forwards the full item list, including the one that
                            // detected completion, so listeners see the final state too.
                            ReportProgress(progressItems);
                        }
                    }
                    catch (Exception ex)
                    {
                        BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB InitialSyncProgressMonitor.GetProgress(): Error: {0}", ex.Message), ex);
                        // This runs on a timer thread, so the exception is only logged and the
                        // next poll tries again.
                    }
                }
            }

            /// <summary>
            /// Wraps the items in event args; a null delegate makes reporting a no-op.
            /// </summary>
            private void ReportProgress(List<SyncProgressItem> progressItems)
            {
                if (_progressDelegate != null)
                {
                    _progressDelegate.Invoke(new SyncProgressEventArgs {ProgressItems = progressItems});
                }
            }
        }

        /// <summary>
        /// GetStartOperation tells the application what action to take next at startup.
        /// 
        /// Before deciding, it hardens the SQL instance logins, sets folder permissions, attaches any unattached database files
        /// (adding them to the PatientBase settings xml, setting their compatibility level and compressing them where supported),
        /// and brings the settings xml in sync with the databases found on the various SQL Server instances.
        /// The startup operation is then determined from the status of the databases in the default server location.
        /// </summary>
        /// <returns></returns>
        public StartupOperation GetStartOperation()
        {
            // Runs the checks and repairs in a fixed order: instance version, logins, permissions,
            // attach, then the two xml passes, and only then reads the status counts.
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.GetStartOperation()");

            // Checked before any repair touches the instances; in this case nothing else runs.
            if (LocalSqlServersMetadata.LatestSqlServerInstanceNotInstalled())
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error("PB SqlDatabaseManager.GetStartupOperation(). LatestSqlServerNotInstalled version of PatientBase - Upgrade required.");
                return StartupOperation.UpgradeRequired;
            }

            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.GetStartOperation() - PatientBaseSqlServer.HardenAllSqlInstanceLogins");
            PatientBaseSqlServer.HardenAllSqlInstanceLogins();

            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.GetStartOperation() - PatientBaseSqlServer.SetFolderUserPermission");
            PatientBaseSqlServer.SetFolderUserPermission();

            // Attaching first lets newly attached files take part in the xml passes below.
            AttachDatabaseFilesThatAreUnattached();

            // Reloads instance metadata so the xml passes see the databases that were just
            // attached.
            LocalSqlServersMetadata.Instance.RefreshAllServers();

            UpdateXmlDatabaseListWithDbFoundOnInstance();

            // Removal runs after additions, so an entry re-added for a database that is present is
            // not removed again.
            RemoveXmlDatabaseListingWhenDbNotFoundOnInstance();

            // Reloads again so the status reads below reflect the changed xml.
            LocalSqlServersMetadata.Instance.RefreshAllServers();

            // With no configured databases at all there is nothing to choose from, so a new one is
            // created.
            if (PatientBaseConfig.Databases == null ||
                    !PatientBaseConfig.Databases.Any())
            {
                return StartupOperation.CreateDatabase;
            }

            // These queries are deferred; each Count and FirstOrDefault below re-runs them against
            // DatabasesInLocation.
            var databasesThatAreCreate = PatientBaseConfig.DatabasesInLocation.Where(db => db.Status == DbStatus.Create);
            var databasesThatAreActive = PatientBaseConfig.DatabasesInLocation.Where(db => db.Status == DbStatus.Active);
            var databasesThatAreUse = PatientBaseConfig.DatabasesInLocation.Where(db => db.Status == DbStatus.Use);
            var databasesThatAreInactive = PatientBaseConfig.DatabasesInLocation.Where(db => db.Status == DbStatus.Inactive);

            var createDbCount = databasesThatAreCreate.Count();
            var activeDbCount = databasesThatAreActive.Count();
            var useIntanceDbCount = databasesThatAreUse.Count();
            var inactiveDbCount = databasesThatAreInactive.Count();
            var totalDatabaseCountInLocation = PatientBaseConfig.DatabasesInLocation.Count();

            // The non-short-circuit | evaluates every clause; any true clause means an
            // inconsistent configuration. The fourth catches a location with no Create, Active or
            // Use database that still holds databases of another status: 3 databases with 1
            // Inactive gives 0==0, 3!=1, 3>0, 0!=1, 0!=1, so it throws. With 2 of 2 Inactive it is
            // false and the Inactive branch below handles it. Create and Active both at 1 also
            // throws.
            if ((createDbCount > 1) | (activeDbCount > 1) | (useIntanceDbCount > 1) | ((useIntanceDbCount == 0) && (totalDatabaseCountInLocation != inactiveDbCount) && (totalDatabaseCountInLocation > 0) && (createDbCount != 1) && (activeDbCount != 1)) | ((createDbCount == 1) && (activeDbCount == 1)))
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error("PB SqlDatabaseManager.GetStartOperation(). PatientBaseSettings.xml is not properly configured.  There is either currently no 'Active' or more than one 'Create', 'Active' or 'Use' status for databases in the default server location.");
                throw new Exception("PatientBaseSettings.xml is not properly configured.  There is either currently no 'Active' or more than one 'Create', 'Active' or 'Use' status for databases in the default server location.");
            }

            // Past the check, Create is at most 1 and never together with Active, so Active is 0
            // here; the pending Create entry is resumed.
            if (createDbCount == 1) 
            {
                return StartupOperation.CreateDatabase;
            }

            // Create is 0 here. The database is activated first and the default server's list
            // reloaded, so the schema upgrade runs against the new state.
            if (activeDbCount == 1)
            {
                string newActiveDatabaseWithAddedStatusTagging = databasesThatAreActive.FirstOrDefault().Name.ToString();

                PatientBaseConfig.ActivateDatabase(newActiveDatabaseWithAddedStatusTagging);

                LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();

                UpdateSchemaToLatestVersion(newActiveDatabaseWithAddedStatusTagging, PatientBaseConfig.PatientBaseDataFilesFolder);

                return StartupOperation.NoAction;
            }

            // Create and Active are both 0 here, so a Use database is chosen only when none is
            // Active.
            if (useIntanceDbCount == 1)
            {
                string databaseToMarkAsUse = databasesThatAreUse.FirstOrDefault().Name.ToString();

                // Authorization is checked through a connection built from the configured active
                // database name, before any schema change.
                if (!IsActiveDatabaseAuthorized()) 
                {
                    return StartupOperation.DatabaseIsNotAuthorized;
                }

                UpdateSchemaToLatestVersion(databaseToMarkAsUse, PatientBaseConfig.PatientBaseDataFilesFolder);

                return StartupOperation.NoAction;
            }


            // Configured for multi-database with no "Use" or "Active" flags
            if (inactiveDbCount > 0 && totalDatabaseCountInLocation == inactiveDbCount)
            {

                // A single Inactive database is activated without asking; with two or more the
                // caller must let the user choose, which SqlDefaultInstanceMetadataLoad signals.
                if (inactiveDbCount == 1)
                {
                    string inactiveDbToMakeActive = databasesThatAreInactive.FirstOrDefault().Name.ToString();
                    PatientBaseConfig.ActivateDatabase(inactiveDbToMakeActive);
                    UpdateSchemaToLatestVersion(inactiveDbToMakeActive, PatientBaseConfig.PatientBaseDataFilesFolder);
                    LocalSqlServersMetadata.Instance.RefreshAllServers();
                    return StartupOperation.NoAction;
                }
                else
                {
                    // The xml is left unchanged; activation happens later through the caller's
                    // choice.
                    return StartupOperation.SqlDefaultInstanceMetadataLoad;
                }
            }

            // As default does not have any databases for 'use' mode, let's see if we need to upgrade the schema on a previous version of Sql Server instance for current database OR another instance.
            // If any do, we need to ask the user which one to perform actions upon, as the user will always want to stick to the most recent. 
            var remoteDatabaseWithInactiveDatabase = LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase;

            // When the earlier-version instance cannot be reached, the upgrade operation is still
            // returned, with no database chosen and the multiple flag false.
            if (!LocalSqlServersMetadata.Instance.FirstNextAvailableEarlierVersionSqlInstance.CanConnectToThisLocalSqlServer)
            {
                DatabaseToUpgradeAtStart = null;
                MultipleInactiveDatabasesToUpgradeAtStart = false;
                return StartupOperation.UpgradeOfOtherInstanceAvailable;
            }

            // Precedence inside the upgradable instance is Active, then Use, then any Inactive
            // ones, where only the flag is set because the user must pick. One Use and two
            // Inactive databases sets DatabaseToUpgradeAtStart to the Use one.
            if (LocalSqlServersMetadata.Instance.NextInstanceWhichHasValidUpgradableDatabase != null)
            {
                var dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsActive = remoteDatabaseWithInactiveDatabase.LocalSqlServerDatabases.Values.FirstOrDefault(item => item.DatabaseStatus == DbStatus.Active);
                var dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsUse = remoteDatabaseWithInactiveDatabase.LocalSqlServerDatabases.Values.FirstOrDefault(item => item.DatabaseStatus == DbStatus.Use);
                var dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsInactive = remoteDatabaseWithInactiveDatabase.LocalSqlServerDatabases.Values.Count(item => item.DatabaseStatus == DbStatus.Inactive);

                if (dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsActive != null)
                {
                    DatabaseToUpgradeAtStart = dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsActive;
                    MultipleInactiveDatabasesToUpgradeAtStart = false;
                    return StartupOperation.UpgradeOfOtherInstanceAvailable;
                }
                if (dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsUse != null)
                {
                    DatabaseToUpgradeAtStart = dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsUse;
                    MultipleInactiveDatabasesToUpgradeAtStart = false;
                    return StartupOperation.UpgradeOfOtherInstanceAvailable;
                }
                if (dbStatusInRemoteInstanceWIthMostRecentOnSqlServerAsInactive > 0)
                {
                    DatabaseToUpgradeAtStart = null;
                    MultipleInactiveDatabasesToUpgradeAtStart = true;
                    return StartupOperation.UpgradeOfOtherInstanceAvailable;
                }
          
            }

            // No upgradable database elsewhere, so startup proceeds as a fresh creation; the two
            // upgrade properties keep their earlier values.
            return StartupOperation.CreateDatabase;
        }

        public void RemoveAllDatabases()
        {
            // Only the settings entries are touched here; this method makes no call on the SQL
            // Server databases themselves.
            PatientBaseConfig.RemoveAllDatabaseEntries();
        }

        /// <summary>
        /// Create Database code is the newly refactored code that replaces attached PatientBase.mdf file code (and accompanying .ldf).
        /// </summary>
        /// <param name="adminUsername"></param>
        /// <param name="adminPassword"></param>
        /// <param name="adminFirstName"></param>
        /// <param name="adminLastName"></param>
        public void CreateDatabase(string adminUsername, string adminPassword, string adminFirstName,
            string adminLastName)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.CreateDatabase()");

            // Declared outside the try so the catch can roll back whatever part was created.
            IPatientBaseSqlServer sqlServer = null;
            string actualDatabaseNameThatWasIterated = string.Empty;

            try
            {
                // Reuses the name of a pending Create entry if there is one, so a retry after a
                // failed attempt keeps the same name.
                actualDatabaseNameThatWasIterated = GetDatabaseNameForCreation();

                sqlServer = new PatientBaseSqlServer();
                sqlServer.CreateDatabase(actualDatabaseNameThatWasIterated);
                // The admin user is added right after creation; a failure from here on drops the
                // whole database in the catch.
                sqlServer.AddAdminUser(actualDatabaseNameThatWasIterated, adminUsername, adminPassword, adminFirstName, adminLastName);

                // Private activity to create encryption key for 'new local database'
                var encryptionKey = DataEncryptionService.GenerateEncryptionKey();
                // A fresh key is generated for each new local database.
                sqlServer.AddEncryption(actualDatabaseNameThatWasIterated, encryptionKey);

                // Activation comes last, so a failure in any earlier step never leaves an active
                // entry behind.
                PatientBaseConfig.ActivateDatabase(actualDatabaseNameThatWasIterated);

                // Reloads the default server's metadata so later lookups by status see the new
                // Active database.
                LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();

            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.CreateDatabase(). Could not create the PatientBase server: {0}", ex.Message), ex);

                try
                {
                    // Rollback runs even when the failure happened before the database existed;
                    // its own errors are only logged, so the original failure is what the caller
                    // receives.
                    PatientBaseConfig.RemoveCreateStatusDatabaseEntry();

                    // Null only when the name lookup failed; otherwise a drop is tried even if
                    // CreateDatabase itself failed.
                    if (sqlServer != null)
                    {
                        sqlServer.DropDatabase(actualDatabaseNameThatWasIterated);
                    }
                }
                catch (Exception dropException)
                {
                    BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.CreateDatabase(). Could not drop the server that was partially created: {0}", dropException.Message), dropException);
                }

                // The message carries the chosen name, which is empty if the name lookup was what
                // failed.
                throw new Exception(String.Format("An error occurred creating the {0} server. See the inner exception for details.", actualDatabaseNameThatWasIterated), ex);
            }
        }

        public void AddDatabase(string databaseName)
        {
            // Failures from the config layer are logged and rethrown unchanged.
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.AddDatabaseEntry()");

            try
            {
                PatientBaseConfig.AddDatabaseEntry(databaseName);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.AddDatabaseEntry(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        public void UseDatabase(string name)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.UseDatabase()");

            try
            {
                // Status rules for Use are kept by the config layer; this method only logs and
                // rethrows.
                PatientBaseConfig.MarkDatabaseForUse(name);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.UseDatabase(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// Copying the handler first keeps the null check and the call on the same delegate if a
        /// listener unsubscribes between them. It is called from the timer thread and the
        /// background task, so listeners must marshal to their own thread.
        /// </summary>
        protected virtual void OnInitialProgress(SyncProgressEventArgs e)
        {
            EventHandler<SyncProgressEventArgs> handler = InitialSyncProgress;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Only the default server is searched. The first Create entry wins; otherwise
        /// DataUtilities.GetAvailableDatabaseName supplies the name.
        /// </summary>
        private string GetDatabaseNameForCreation()
        {
            var createDatabase = LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Values.Where(x => x.DatabaseStatus == DbStatus.Create)
                                                  .FirstOrDefault();

            if (createDatabase == null)
            {
                return DataUtilities.GetAvailableDatabaseName(string.Empty);
            }

            return createDatabase.DatabaseName;
        }

        /// <summary>
        /// Returns as soon as the background task is started; completion is observed through
        /// InitialSyncProgress and failures through errorCallback.
        /// </summary>
        public void ConnectToCloud(Guid machineId, Guid companyId, string encryptionKey, List<IUserConflictData> userConflicts, Action<AggregateException> errorCallback)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager.ConnectToCloud()");

            var activeDatabase = LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDatabases.Values.Where(x => x.DatabaseStatus == DbStatus.Active)
                                                                                                                .FirstOrDefault();
            // The candidate name is the active database name plus "_Cloud" (an active "Office"
            // gives "Office_Cloud"), passed through GetAvailableDatabaseName. No Active database
            // on the default server gives null and the throw below.
            string availableDatabaseName = activeDatabase == null ? null : DataUtilities.GetAvailableDatabaseName(String.Format("{0}_Cloud", activeDatabase.DatabaseName));

            if (availableDatabaseName != null)
            {
                // Stored in a field, so a second call replaces the data that the other cloud
                // methods read.
                _cloudDatabaseCreateData = new CloudDatabaseCreateData
                {
                    DatabaseName = availableDatabaseName,
                    CompanyId = companyId,
                    MachineId = machineId,
                    EncryptionKey = encryptionKey,
                    UserConflicts = userConflicts
                };

                // CreateCloudDatabase blocks on the monitor's reset event, so it runs on its own
                // task instead of the caller's thread.
                var createDatabase = Task.Factory.StartNew(() => CreateCloudDatabase(_cloudDatabaseCreateData));
                // OnlyOnFaulted means the continuation runs only when CreateCloudDatabase threw,
                // and errorCallback receives the task's AggregateException; a null callback drops
                // the error.
                createDatabase.ContinueWith(
                    t =>
                    {
                        var flatException = t.Exception;
                        if(errorCallback != null)
                        {
                            errorCallback(flatException);
                        }
                    },
                    TaskContinuationOptions.OnlyOnFaulted);

            }
            else
            {
                // Thrown synchronously, before any task is started.
                throw new Exception("Could not find active database.");
            }
        }

        /// <summary>
        /// Returns null, not an empty list, when the service reports no conflicts, because the list
        /// is created only on the first conflict.
        /// </summary>
        public List<IUserConflictData> ResolveUserConflicts(Guid companyId)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.ResolveUserConflicts()");

            List<IUserConflictData> userConflicts = null;

            try
            {
                var client = new SyncServiceClient();
                // The conflicts are read against the active local database through the sync
                // account; the encrypted password is decrypted inside GetActiveConnectionString.
                var conflicts = client.GetUserConflicts(companyId, GetActiveConnectionString(PatientBaseConfig.SyncAccountUsername, PatientBaseConfig.SyncAccountPassword));
                if (conflicts != null)
                {
                    foreach (ConflictUserData conflict in conflicts)
                    {
                        if (userConflicts == null)
                        {
                            userConflicts = new List<IUserConflictData>();
                        }

                        // Role, ConflictType and UserSource are converted by numeric value, so the
                        // service's enums and the local ones must keep matching values.
                        var user = new UserConflictData(companyId)
                                       {
                                           Id = conflict.Id,
                                           RemoteId = conflict.RemoteId,
                                           Username = conflict.Username,
                                           FirstName = conflict.FirstName,
                                           LastName = conflict.LastName,
                                           Active = conflict.Active,
                                           Role = (PatientBaseRole)conflict.Role,
                                           ConflictType = (Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.ConflictType)conflict.ConflictType,
                                           UserSource = (Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common.UserSource)conflict.UserSource
                                       };

                        userConflicts.Add(user);
                    }
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.ResolveUserConflicts(): Error: {0}", ex.Message), ex);
                throw;
            }

            return userConflicts;
        }

        /// <summary>
        /// Returns null before ConnectToCloud has stored its data; after that it pages patients out
        /// of the cloud database through the sync account.
        /// </summary>
        public ISearchResult GetPreviewData(int startingRow, int rowCount)
        {
            ISearchResult results = null;

            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.GetPreviewData()");

            // Checks the stored request, not whether the sync has finished, so the preview can
            // show a partly filled database.
            if (_cloudDatabaseCreateData == null)
            {
                return null;
            }

            try
            {
                var dataProvider = new SqlPatientBaseDataProvider(String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, _cloudDatabaseCreateData.DatabaseName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword));
                results = dataProvider.PerformPatientSearch(startingRow, rowCount, String.Empty);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.GetPreviewData(): Error: {0}", ex.Message), ex);
                throw;
            }

            return results;
        }

        /// <summary>
        /// Stays 0 until MergeLocalAndCloudData has created the import engine; after that it
        /// reports that run's errors.
        /// </summary>
        public int MergeErrorCount
        {
            get
            {
                if (_importEngine != null)
                {
                    return _importEngine.ImportErrors.ErrorCount; 
                }
                return 0;
            }
        }

        /// <summary>
        /// Stops the monitor, drops the cloud database, and clears the pending Create entry, in
        /// that order; the first failure stops the remaining steps and is rethrown.
        /// </summary>
        public void ConnectToCloudCancel()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.ConnectToCloudCancel()");

            try
            {
                // Stop waits for Start to pass its timer step, so this call can block until
                // provisioning has finished.
                if (_progressMonitor != null)
                {
                    _progressMonitor.Stop();
                }

                // Null if the background task has not yet created the database object.
                if (_initialCloudDatabase != null)
                {
                    _initialCloudDatabase.DropDatabase(_initialCloudDatabase.DbName);
                }

                // Regardless of what you're doing with the Cloud database, you need to remove the entry with Create status as we are concluding the create operation
                PatientBaseConfig.RemoveCreateStatusDatabaseEntry();
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.ConnectToCloudCancel(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// Does nothing when no cloud database object exists. Otherwise it flags the database as
        /// cloud-enabled, makes it the active database, and only then accepts the invitation and
        /// resets the sync settings.
        /// </summary>
        public void ConnectToCloudCommit()
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.ConnectToCloudCommit()");

            try
            {
                if (_initialCloudDatabase != null)
                {
                    _initialCloudDatabase.SetAsCloudEnabled(_initialCloudDatabase.DbName);
                    PatientBaseConfig.ActivateDatabase(_initialCloudDatabase.DbName);
                    LocalSqlServersMetadata.Instance.DefaultServer.RefreshDatabaseList();

                    // Uses the ids stored by ConnectToCloud; the field is always set before
                    // _initialCloudDatabase, which is created from it.
                    AcceptCloudInvitation(_cloudDatabaseCreateData.CompanyId, _cloudDatabaseCreateData.MachineId);
                    var client = new SyncServiceClient();
                    client.ResetSyncSettings();
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.ConnectToCloudCommit(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// Validates in two calls: the first, with an empty company id, yields the company id, and
        /// the second validates against it. If the first call fails, the returned result keeps its
        /// default values.
        /// </summary>
        public KeyValidationResult ValidateMachineKey(string machineKey)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.ValidateMachineKey()");

            var result = new KeyValidationResult();

            try
            {
                var dataProvider = new SqlPatientBaseDataProvider();
                // Reads the version setting through a provider built without a connection string.
                var localDatabaseVersion = dataProvider.GetDatabaseSetting("DatabaseVersion").ToString();

                var client = new SyncServiceClient();
                var request = client.ValidateMachineKey(string.Empty, machineKey, localDatabaseVersion);

                if (request.Result == ValidationResult.Success)
                {
                    // Only this second response is stored in the result and used for the version
                    // comparison.
                    result.KeyValidation = client.ValidateMachineKey(request.Data.CompanyId.ToString(), machineKey, localDatabaseVersion);

                    if (result.KeyValidation.Result == ValidationResult.Success)
                    {
                        // Mismatch is the negation of an exact, case-sensitive string match: "5.2"
                        // against "5.2.0" counts as a mismatch.
                        result.DatabaseVersionMismatch = !CheckDatabaseVersion(result.KeyValidation.Data.DatabaseVersion, localDatabaseVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.ValidateMachineKey(): Error: {0}", ex.Message), ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// While a cloud connection is stored, points at the cloud database with the sync account;
        /// otherwise at the active database with the regular account.
        /// </summary>
        public string GetTempDbConnectionString()
        {
            if (_cloudDatabaseCreateData != null)
            {
                return String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, _cloudDatabaseCreateData.DatabaseName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword);
            }
            return GetActiveConnectionString(PatientBaseConfig.AccountUsername, PatientBaseConfig.AccountPassword);
        }

        public int GetInitialDownloadRowCount(Guid companyId)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.GetInitialDownloadRowCount()");

            // The service result always replaces -1 when the method returns, since a failure is
            // rethrown.
            var result = -1;

            try
            {
                var client = new SyncServiceClient();
                result = client.GetInitialDownloadRowCount(companyId);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.GetInitialDownloadRowCount(): Error: {0}", ex.Message), ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Runs on the background task started by ConnectToCloud. It blocks until the monitor
        /// signals, then merges only if the sync completed; a cancel ends it without merging.
        /// </summary>
        private void CreateCloudDatabase(CloudDatabaseCreateData createData)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.CreateCloudDatabase()");

            try
            {
                // A new event for each attempt, handed to the monitor, which sets it on completion
                // or cancel.
                var resetEvent = new ManualResetEvent(false);

                _initialCloudDatabase = new PatientBaseSqlServer(createData.DatabaseName);

                _progressMonitor = new InitialSyncProgressMonitor(resetEvent, createData, _initialCloudDatabase, OnInitialProgress);
                // Returns after DoInitialSync returns; the completion signal can arrive before or
                // after that.
                _progressMonitor.Start();
                // WaitOne returns at once if the event was already set during Start.
                resetEvent.WaitOne();

                if (_progressMonitor.Completed)
                {
                    MergeLocalAndCloudData(createData.UserConflicts, createData.DatabaseName);
                }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.CreateCloudDatabase(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// Brackets the import with a MergingLocalData progress entry, first marked not complete
        /// and then complete, raising InitialSyncProgress after each mark so listeners see the
        /// merge start and end.
        /// </summary>
        private void MergeLocalAndCloudData(List<IUserConflictData> userConflicts, string databaseName)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.MergeLocalAndCloudData()");

            // The import target is the new cloud database; the source provider below reads the
            // active local database, both through the sync account.
            var connectionString = String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, databaseName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword);
            var client = new SyncServiceClient();
            client.AddSyncProgress(connectionString, SyncProgress.MergingLocalData, false);
            var progressItems = client.GetSyncProgress(connectionString);
            
            OnInitialProgress(new SyncProgressEventArgs { ProgressItems = progressItems });

            IPbDataProvider dataProvider = new PbDataProvider();
            dataProvider.UserConflicts = userConflicts;
            dataProvider.ConnectionString = GetActiveConnectionString(PatientBaseConfig.SyncAccountUsername, PatientBaseConfig.SyncAccountPassword);
            // Both the provider and the engine forward ImportProgress, so listeners get events
            // from both sources.
            dataProvider.ImportProgress += (sender, args) => OnImportProgress(args);

            _importEngine = ImportEngine.Create(dataProvider, connectionString);
            _importEngine.ImportProgress += (sender, args) => OnImportProgress(args);
            // Blocks until the import finishes; an exception skips the completion mark and faults
            // the background task.
            _importEngine.RunImport(Guid.Empty);

            client.AddSyncProgress(connectionString, SyncProgress.MergingLocalData, true);
            progressItems = client.GetSyncProgress(connectionString);
            OnInitialProgress(new SyncProgressEventArgs { ProgressItems = progressItems });
        }

        private void AcceptCloudInvitation(Guid companyId, Guid machineId)
        {
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.AcceptCloudInvitation()");

            try
            {
                // Always targets the cloud database stored by ConnectToCloud.
                var connectionString = String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, _cloudDatabaseCreateData.DatabaseName, PatientBaseConfig.SyncAccountUsername, SyncAccountPassword);
                var client = new SyncServiceClient();
                client.AcceptCloudInvitation(connectionString, companyId, machineId);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Error(String.Format("PB SqlDatabaseManager.AcceptCloudInvitation(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// Checks authorization against the database named as active in the config, with the
        /// regular account.
        /// </summary>
        private bool IsActiveDatabaseAuthorized()
        {
            var dataProvider = new SqlPatientBaseDataProvider(GetActiveConnectionString(PatientBaseConfig.AccountUsername, PatientBaseConfig.AccountPassword));
            return dataProvider.IsMachineAuthorized();
        }

        private bool CanWeLogIntoLocalSQLServer()
        {
            // Connects to the master database of the configured instance instead of a PatientBase
            // database.
            var dataProvider = new SqlPatientBaseDataProvider(GetConnectionStringToMasterDatabase(PatientBaseConfig.AccountUsername, PatientBaseConfig.AccountPassword));
            return dataProvider.IsDatabaseAvailable();
        }


        /// <summary>
        /// The password argument is the stored encrypted base64 value, decrypted here with the
        /// resource key; callers pass the config values as they are.
        /// </summary>
        private string GetActiveConnectionString(string username, string password)
        {
            return String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, PatientBaseConfig.ActiveDatabaseName, username, SecurityUtil.DecryptFromBase64String(password, Convert.FromBase64String(Properties.Resources.EncryptionKey)));
        }

        private string GetConnectionStringToMasterDatabase(string username, string password)
        {
            // Same decryption as GetActiveConnectionString, with master as the database.
            return String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, "Master", username, SecurityUtil.DecryptFromBase64String(password, Convert.FromBase64String(Properties.Resources.EncryptionKey)));
        }

        private string GetConnectionString(string name, string username, string password)
        {
            return String.Format(ConnectionStringFormat, PatientBaseConfig.SqlServerInstanceName, name, username, SecurityUtil.DecryptFromBase64String(password, Convert.FromBase64String(Properties.Resources.EncryptionKey)));
        }

        private string SyncAccountPassword
        {
            // Decrypted again on every read; nothing is cached.
            get { return SecurityUtil.DecryptFromBase64String(PatientBaseConfig.SyncAccountPassword, Convert.FromBase64String(Properties.Resources.EncryptionKey)); }
        }
        private bool CheckDatabaseVersion(string serverDatabaseVersion, string localDatabaseVersion)
        {
            // Ordinal, case-sensitive comparison; a null server version throws.
            if (serverDatabaseVersion.Equals(localDatabaseVersion))
            {
                return true; // match
            }
            return false; // mismatch
        }

        /// <summary>
        /// Upgrades PatientBase Schema of the specified database, but does not perform an upgrade of the SQL Server instance compatability level.
        /// </summary>
        public static void UpdateSchemaToLatestVersion(string databaseName, string dbLocation)
        {
            // Both the name and the data location are passed, so databases outside the default
            // location can be upgraded too.
            PatientBaseSqlServer dataProvider = new PatientBaseSqlServer(databaseName, dbLocation);

            dataProvider.UpdateSchemaToLatestVersion(databaseName);
        }

        protected virtual void OnImportProgress(ImportProgressEventArgs e)
        {
            EventHandler<ImportProgressEventArgs> handler = ImportProgress;
            // Same copy-then-invoke pattern as OnInitialProgress; it runs on the background task
            // during the merge.
            if (handler != null) handler(this, e);
        }

        // Attaches database files found in the data folder of each reachable instance. Attached databases that
        // are not yet listed in the xml file are added to it, and their compatibility level is updated.
        private void AttachDatabaseFilesThatAreUnattached()
        {
            // Goes through every known instance, but attaches only on instances it can connect to,
            // using admin credentials against that instance's master database.
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.AttachDatabaseFilesThatAreUnattached(ref Dictionary<int, PatientBaseSqlServer.LocalSqlServerInstanceInformation> _localSqlInstanceInformation)");

            foreach (KeyValuePair<int, ILocalSqlServerMetadata> instances in LocalSqlServersMetadata.Instance.Servers)
            {
                // Holds the data folder path, which is used only in the log messages below.
                string instanceName = instances.Value.LocalSqlServerDataFolderLocation; 
                // Removes the config folder prefix and its backslash. A data folder at
                // <config>\Data gives "Data", and <config>\Inst2 gives "Inst2"; a folder outside
                // the config folder stays a full path.
                string locationOfDatabasesThatWeJustAttachedForMatching = instances.Value.LocalSqlServerDataFolderLocation.Replace(PatientBaseConfig.PatientBaseConfigFolder + @"\", "");

                if (instances.Value.CanConnectToThisLocalSqlServer == true)
                {
                    List<string> databasesAttached = DatabaseAttacher.AttachUnattachedDatabases(PatientBaseSqlServer.GetConnectionStringToMasterDatabase(PatientBaseConfig.AdminAccountUsername, PatientBaseConfig.AdminAccountPassword, instances.Value.LocalSqlServerName), instances.Value.LocalSqlServerDataFolderLocation); 

                    // AttachUnattachedDatabases returns only the names attached in this call, so
                    // databases that were already attached are not revisited.
                    if (databasesAttached.Count > 0)
                    {
                        // If we attach any databases, update the compat level, if need be....
                        foreach (string dbName in databasesAttached)
                        {
                            // If database "isn't in our list" than someone "attached" it instead of us doing it ourselves, and is instead not currently in our list
                            // add it to our list
                            if (!PatientBaseConfig.Databases.Any((DatabaseSettingsInfo d) => d.Name == dbName && d.DbLocation == (locationOfDatabasesThatWeJustAttachedForMatching == "data" || locationOfDatabasesThatWeJustAttachedForMatching == "Data" ? null : locationOfDatabasesThatWeJustAttachedForMatching))) 
                            {
                                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - Adding " + instanceName + " " + dbName + " to XML file.");
                                PatientBaseConfig.AddEntryForExistingDatabase(dbName, locationOfDatabasesThatWeJustAttachedForMatching);
                            }
                            else
                            {
                                BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Info("PB SqlDatabaseManager - " + instanceName + " " + dbName + " already in XML file."); 
                            }

                            // Runs for every attached database, whether or not its entry already
                            // existed.
                            PatientBaseSqlServer.SetDatabaseCompatibilityLevel(dbName, instances.Value);

                            // Compression is applied only when the instance's compatibility
                            // setting is 150 or higher.
                            if (instances.Value.LocalSqlServerDatabaseCompatabliltySetting >= 150)
                            {
                                PatientBaseSqlServer.CompressDatabaseTables(dbName);
                            }     
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an xml entry for every database found on an instance that is not yet listed in the xml for that location.
        /// </summary>
        private void UpdateXmlDatabaseListWithDbFoundOnInstance()
        {
            // Unlike the attach pass, every instance is scanned here, including ones that cannot
            // be connected to.
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.UpdateXmlDatabaseListWithDbFoundOnInstance()");

            foreach (KeyValuePair<int, ILocalSqlServerMetadata> instances in LocalSqlServersMetadata.Instance.Servers)
            {

                // The location key is the last folder of the data path; "C:\...\Inst2" gives
                // "Inst2".
                string rearrangeDbLocation =
                    instances.Value.LocalSqlServerDataFolderLocation.Split('\\').Last();


                // Only exact "Data" maps to the null location of the default instance; other
                // casings stay as they are.
                if (rearrangeDbLocation == "Data") rearrangeDbLocation = null;

                foreach (var database in instances.Value.LocalSqlServerDatabases)
                {
                    // An entry matches on name and location together, so the same database name in
                    // two locations gets two entries.
                    if (!PatientBaseConfig.Databases.Any((DatabaseSettingsInfo d) =>
                        d.Name == database.Value.DatabaseName && ((d.DbLocation == null && rearrangeDbLocation == null) ||
                                                                  (d.DbLocation == rearrangeDbLocation))))

                    {
                        PatientBaseConfig.AddEntryForExistingDatabase(database.Value.DatabaseName, rearrangeDbLocation);
                    }
                }

                // Reloads this instance's metadata after the entries have been added.
                instances.Value.RefreshDatabaseList();
            }
        }

        /// <summary>
        /// This is here in case a database is "detached". It then asks to "re-add" the xml entry
        /// before the xml will have that entry again, but SQL Server Management Studio will have detached it.
        /// This way we keep the app in sync with user changes.
        /// Of note, if preferences are eventually implemented to allow the end user to add a location to the
        /// xml, that is not yet in the xml, this needs to first check for the Default location only before
        /// removing the entry in the xml.
        /// </summary>
        private void RemoveXmlDatabaseListingWhenDbNotFoundOnInstance()
        {
            // Removes xml entries whose database no longer exists on their instance. Instances
            // that cannot be reached are skipped, so their entries survive.
            BasicLogManager.GetLogger(typeof(SqlDatabaseManager)).Debug("PB SqlDatabaseManager.RemoveXmlDatabaseListingWhenDbNotFoundOnInstance()");

            foreach (KeyValuePair<int, ILocalSqlServerMetadata> instances in LocalSqlServersMetadata.Instance.Servers)
            {
                // Same last-folder key as the update pass, with "Data" mapped to null.
                var rearrangeDbLocation =
                    instances.Value.LocalSqlServerDataFolderLocation.Split('\\').Last();

                if (rearrangeDbLocation == "Data") rearrangeDbLocation = null;

                // ToList copies the matching entries, so RemoveDatabaseEntry below does not change
                // the collection being looped over.
                List<DatabaseSettingsInfo> settingsFromXml =
                    PatientBaseConfig.Databases.Where(d => d.DbLocation == rearrangeDbLocation).ToList();


                bool databaseAlreadyPresentInXml = false;
                if (instances.Value.CanConnectToThisLocalSqlServer == true)
                {
                    foreach (var database in settingsFromXml)
                    {
                        // An entry whose location equals the last folder of the default server's
                        // data path and whose status is Create is kept, because its database may
                        // not have been created yet.
                        if (
                            database.DbLocation ==
                            LocalSqlServersMetadata.Instance.DefaultServer.LocalSqlServerDataFolderLocation.Split('\\')
                                .Last() &&
                            database.Status == DbStatus.Create)
                        {
                            databaseAlreadyPresentInXml = true;
                        }
                        else
                        {
                            // Otherwise the entry stays only if the instance currently lists a
                            // database with that name.
                            databaseAlreadyPresentInXml = instances.Value.LocalSqlServerDatabases.Where(item => item.Value.DatabaseName == database.Name).Any();
                        }

                        if (databaseAlreadyPresentInXml == false)
                        {
                            PatientBaseConfig.RemoveDatabaseEntry(database.Name, database.DbLocation);
                        }
                    }

                    // Reloads this instance's metadata after any entries were removed.
                    instances.Value.RefreshDatabaseList();
                }
            }
        }
    }
}
