namespace Zenrovio.PatientBase.Sync.Service
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Zenrovio.PatientBase.Config;
    using Zenrovio.PatientBase.Security;
    using Zenrovio.PatientBase.Sync.Contract;
    using Zenrovio.PatientBase.Sync.Data;
    using Zenrovio.PatientBase.Sync.Diagnostics;
    using Zenrovio.PatientBase.Sync.Service.Properties;
    using Microsoft.Synchronization.Data;
    using Microsoft.Synchronization.Data.SqlServer;

    /// <summary>
    /// This class makes all non-web service calls necessary to carry out synchronization between the cloud and 
    /// local database. It uses the Sync Framework to carry out the actual synchronization, but this 
    /// class is responsible for provisioning and setting up the conflict hander, as well as enumerating
    /// all of the sync scopes that need to be synced.
    /// </summary>
    public class SyncManager : ISyncManager, ISync, IDisposable
    {
        #region Fields (7)

        private SyncScheduler _syncScheduler;
        private SyncAgent _syncAgent;
        private Timer _locationServiceTimer;
        private string _cloudConnectionString = string.Empty;
        private Guid _machineId = Guid.Empty;
        private Guid _companyId = Guid.Empty;
        private string _localDatabaseVersion = string.Empty;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Create a new SyncManager instance.
        /// </summary>
        public SyncManager()
        {
            _syncAgent = new SyncAgent();
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// The connection string to the cloud database.
        /// </summary>
        private string CloudConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(_cloudConnectionString))
                {
                    // Resolved once through the location service; the timer started here then
                    // refreshes the cached value every four hours.
                    _cloudConnectionString = GetCloudConnectionString(CompanyId.ToString());

                    // start the location service query timer
                    StartLocationServiceMonitor();
                }

                return _cloudConnectionString;
            }
        }

        /// <summary>
        /// Gets the local sync user connection string.
        /// </summary>
        private string LocalSyncUserConnectionString
        {
            get
            {
                // Get the sync account info
                string unencryptedPWBase64 = SecurityUtil.DecryptFromBase64String(PatientBaseConfig.SyncAccountPassword,
                        Convert.FromBase64String(Resources.EncryptionKey));
                
                // Settings path is CommonApplicationData\Zenrovio
                // Laboratories\PatientBase\PatientBaseSettings.xml.
                string foo = string.Format(CultureInfo.InvariantCulture, "{0}\\Zenrovio Laboratories", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
                string foo2 = string.Format(CultureInfo.InvariantCulture, "{0}\\PatientBase", foo);
                string loc = string.Format(CultureInfo.InvariantCulture, "{0}\\PatientBaseSettings.xml", foo2);

                PatientBaseSettings patientBaseSettings = null;
                if (patientBaseSettings == null)
                {
                    patientBaseSettings = PersistedSettingsHelper<PatientBaseSettings>.Load(loc);
                }

                // This finds the first active database associated with the location
                string dbName = patientBaseSettings.DatabasesInLocation.Where(db => db.Status == DbStatus.Active).FirstOrDefault()?.Name.ToString();

                //reset the machine ID in this object in case we are on a new database with an id 
                //different to the one previously retrieved
                _machineId = Guid.Empty;

                return string.Format(CultureInfo.InvariantCulture, "Server={0};TrustServerCertificate=True;" +
                    "Database={1};User ID={2};Password={3}",
                    PatientBaseConfig.SqlServerInstanceName, dbName,
                    PatientBaseConfig.SyncAccountUsername, unencryptedPWBase64);
            }
        }

        #endregion Properties

        #region Interface Implementations (1)

        #region ISyncManager Members

        /// <summary>
        /// Manually trigger a sync operation.
        /// </summary>
        public void SyncNow()
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync starting...");
            //get connection strings
            string localSyncUserConnStr = LocalSyncUserConnectionString;
            // Read after the local connection string, because resolving it needs CompanyId, which
            // is queried through that connection.
            string cloudConnStr = CloudConnectionString;

            //sync
            _syncAgent.Synchronize(localSyncUserConnStr, cloudConnStr, LocalDatabaseVersion, new SyncScope(MachineId), false);
        }

        /// <summary>
        /// This is _only_ called when a new database is added to the user's computer. It syncs this database using a download-only sync but 
        /// will not initiate the sync scheduler or upload any data to the cloud.
        /// </summary>
        /// <param name="connectionString">The connection string to the database.</param>
        /// <param name="companyId">The ID of the company that the user is a member of.</param>
        /// <param name="machineId">The ID of this machine.</param>
        public void DoInitialSync(string connectionString, Guid companyId, Guid machineId)
        {
            // Get the cloud connection string
            string cloudConnectionString = GetCloudConnectionString(companyId.ToString());

            // get the database version
            string localDbVersion = GetLocalDatabaseVersion(connectionString);

            // Sync with the cloud
            _syncAgent.Synchronize(connectionString, cloudConnectionString, localDbVersion, new SyncScope(machineId), true);
        }

        /// <summary>
        /// Cancel any sync operation in progress
        /// </summary>
        public void CancelSync()
        {
            _syncAgent.Cancel();
        }

        /// <summary>
        /// Create a nice scope with the filter for the given scopename.... 
        /// </summary>
        /// <param name="connectionString">The local database connection string</param>
        /// <param name="companyId">The database company id</param>
        /// <param name="machineId">The database machine id</param>
        public void Provision(string connectionString, Guid companyId, Guid machineId)
        {
            // get the cloud connection string
            string cloudConnectionString = GetCloudConnectionString(companyId.ToString());

            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, 
                "SyncManager.Provision(): CompanyId = {0}, MachineId = {1}, Local Connection String = {2}, Cloud Connection String = {3}",
                companyId,
                machineId,
                Config.PatientBaseConfig.StripPasswordFromConnectionString(connectionString),
                Config.PatientBaseConfig.StripPasswordFromConnectionString(cloudConnectionString));

            // clear all pools to prevent a moved local database from erroring out 
            SqlConnection.ClearAllPools();

            // provision both the local database and the main cloud database, in case both don't exist
            using (SqlConnection localDbConn = new SqlConnection(connectionString))
            using (SqlConnection cloudDbConn = new SqlConnection(cloudConnectionString))
            {
                try
                {
                    // create the sync scope desc
                    SyncScope syncScope = new SyncScope(machineId);

                    // add the template
                    AddSyncTemplate(cloudConnectionString);

                    try
                    {
                        SqlSyncScopeProvisioning serverProvision =
                            new SqlSyncScopeProvisioning(cloudDbConn);

                        // populate the server from the template
                        serverProvision.PopulateFromTemplate(syncScope.Name,
                                SyncScope.ScopeTemplateName);

                        // Each filtered table in the template declares @companyID; its value is
                        // bound here so the scope only covers this company's rows.
                        serverProvision.Tables["Users"]
                            .FilterParameters["@companyID"].Value = companyId;
                        serverProvision.Tables["Clients"]
                            .FilterParameters["@companyID"].Value = companyId;
                        serverProvision.Tables["FittingPreferences"]
                            .FilterParameters["@companyID"].Value = companyId;
                        serverProvision.Tables["FittingAction"]
                            .FilterParameters["@companyID"].Value = companyId;
                        serverProvision.Tables["ClientsRecent"]
                            .FilterParameters["@companyID"].Value = companyId;
                        serverProvision.Tables["Machine"]
                            .FilterParameters["@companyID"].Value = companyId;

                        // Apply runs only for a new scope name (one per machine), so repeated
                        // provisioning leaves existing scopes untouched.
                        if (!serverProvision.ScopeExists(syncScope.Name))
                            serverProvision.Apply();
                    }
                    catch (Exception Ex)
                    {
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 1, "Cloud database provisioning failed. Reason: {0}",  Ex.ToString());
                        throw;
                    }

                    try
                    {
                        // We need the description of the scope that's already provisioned on the server
                        DbSyncScopeDescription scopeDesc =
                            SqlSyncDescriptionBuilder.GetDescriptionForScope(syncScope.Name, cloudDbConn);

                        // We pass the description to the provisioning agent on the client so that the tables and scope 
                        // will match the scope that's already provisioned on the server
                        SqlSyncScopeProvisioning clientProvision =
                            new SqlSyncScopeProvisioning(localDbConn, scopeDesc);

                        // provision database
                        if (!clientProvision.ScopeExists(syncScope.Name))
                            clientProvision.Apply();
                    }
                    catch (Exception Ex)
                    {
                        SyncServiceTrace.Instance.TraceEvent(TraceEventType.Error, 1, "Local database provisioning failed. Reason: {0}",  Ex.Message);
                        throw;
                    }
                }
                finally
                {
                    if (localDbConn.State == ConnectionState.Open)
                        localDbConn.Close();

                    if (cloudDbConn.State == ConnectionState.Open)
                        cloudDbConn.Close();
                }
            }
        }

        /// <summary>
        /// This should be called when the service is started up. It activates the sync scheduler for the active local database.
        /// This should only be called _one time_ so there aren't multiple scheduler threads operating off of the same database. Thus, calling it again
        /// will have no effect.
        /// </summary>
        public void StartSyncScheduler()
        {
            //no db available for scheduling sync, nothing to do..
            if (string.IsNullOrEmpty(PatientBaseConfig.ActiveDatabaseName))
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Warning, 1, "No active database could be found in the settings file.");
                return;
            }

            //set up sync only if there is a valid active db and sync is enabled in that database..
            bool enableSync = false;

            //wait until the database is up and running to query it for settings
            while (true)
            {
                try
                {
                    enableSync = SyncSettingsHelper.CanStartSyncScheduler(LocalSyncUserConnectionString);
                    break;
                }
                catch 
                {
                    // wait a few seconds, then check if the database is ready
                    Thread.Sleep(5000);
                }
            }

            // if sync is enabled in the db, proceed to start the scheduler.
            if (enableSync)
            {
                // Start the schedule. This will read in the cloud connection string from the service connection
                _syncScheduler = new SyncScheduler(SyncNow);
                _syncScheduler.StartSyncScheduler();

                StringBuilder syncSettings = new StringBuilder();
                syncSettings.Append(SyncSettings);
                // Reading CloudConnectionString here resolves the cloud location and starts its
                // monitor timer on the first read.
                syncSettings.AppendFormat("CloudConnectionString : {0}", PatientBaseConfig.StripPasswordFromConnectionString(CloudConnectionString));
                syncSettings.AppendLine();

                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Set up database sync schedule with settings:\r\n{0}", syncSettings);
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync not enabled for the {0} database.\r\n", PatientBaseConfig.ActiveDatabaseName);
            }
        }

        /// <summary>
        /// Restart the sync scheduler thread if it is already running.
        /// </summary>
        public void RestartSyncScheduler()
        {
            if (_syncScheduler != null)
            {
                // Stop sync scheduler
                _syncScheduler.StopSyncScheduler();
                _syncScheduler = null;

                //reset these so next time sync runs it will recalc them
                _cloudConnectionString = string.Empty;
                _machineId = Guid.Empty;
                _companyId = Guid.Empty;
                _localDatabaseVersion = string.Empty;
            }

            StartSyncScheduler();
        }

        /// <summary>
        /// Dispose of all objects.
        /// </summary>
        public void Dispose()
        {
            if (_syncScheduler != null)
            {
                // Stop sync scheduler
                _syncScheduler.StopSyncScheduler();
                _syncScheduler.Dispose();
            }

            if (_locationServiceTimer != null)
            {
                _locationServiceTimer.Dispose();
            }

            // Shutdown the sync agent
            _syncAgent.Cancel();
            _syncAgent.Dispose();
        }

        #endregion

        #endregion Interface Implementations

        #region Methods (9)

        #region Private Methods (9)

        /// <summary>
        /// Creates a sync template to be used when provisioning the databases.
        /// </summary>
        /// <param name="cloudConnectionString">The connection string to the cloud database.</param>
        private void AddSyncTemplate(string cloudConnectionString)
        {
            using (SqlConnection cloudConnection = new SqlConnection(cloudConnectionString))
            {
                // create a new SyncScope description
                DbSyncScopeDescription scopeDesc = new DbSyncScopeDescription(SyncScope.ScopeTemplateName);

                // add the Users table to the scope description
                DbSyncTableDescription usersTableDesc =
                    SqlSyncDescriptionBuilder.GetDescriptionForTable("Users", cloudConnection);
                scopeDesc.Tables.Add(usersTableDesc);

                // add the Clients table to the scope description
                DbSyncTableDescription cliTableDesc =
                        SqlSyncDescriptionBuilder.GetDescriptionForTable("Clients", cloudConnection);
                scopeDesc.Tables.Add(cliTableDesc);

                // add the FittingPreferences table to the scope description
                DbSyncTableDescription prefTableDesc =
                        SqlSyncDescriptionBuilder.GetDescriptionForTable("FittingPreferences", cloudConnection);
                scopeDesc.Tables.Add(prefTableDesc);

                // add the FittingAction table to the scope description
                DbSyncTableDescription fitTableDesc =
                        SqlSyncDescriptionBuilder.GetDescriptionForTable("FittingAction", cloudConnection);
                scopeDesc.Tables.Add(fitTableDesc);

                // add the Cilents recent table to the scope description
                DbSyncTableDescription recTableDesc =
                        SqlSyncDescriptionBuilder.GetDescriptionForTable("ClientsRecent", cloudConnection);
                scopeDesc.Tables.Add(recTableDesc);

                // add the Machine table to the scope description
                DbSyncTableDescription mTableDesc =
                        SqlSyncDescriptionBuilder.GetDescriptionForTable("Machine", cloudConnection);
                scopeDesc.Tables.Add(mTableDesc);

                // create the provisioning object, passing a parameterized description. This will only create a template.
                SqlSyncScopeProvisioning cloudProv = new SqlSyncScopeProvisioning(cloudConnection, scopeDesc,
                    SqlSyncScopeProvisioningType.Template);

                //add template
                if (!cloudProv.TemplateExists(SyncScope.ScopeTemplateName))
                {
                    // FittingPreferences, FittingAction and ClientsRecent carry no CompanyID
                    // column; they filter through subqueries on Users or Clients instead.
                    cloudProv.Tables["Users"].AddFilterColumn("CompanyID");
                    cloudProv.Tables["Users"].FilterClause = "[side].[CompanyID] = @companyID";
                    SqlParameter addedParamUsersCompanyId = new SqlParameter("@companyID", SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["Users"].FilterParameters.Add(addedParamUsersCompanyId);

                    cloudProv.Tables["Clients"].AddFilterColumn("CompanyID");
                    cloudProv.Tables["Clients"].FilterClause = "[side].[CompanyID] = @companyID";
                    SqlParameter addedParamClientsCompanyId = new SqlParameter("@companyID", SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["Clients"].FilterParameters.Add(addedParamClientsCompanyId);

                    cloudProv.Tables["FittingPreferences"].AddFilterColumn("UserID");
                    cloudProv.Tables["FittingPreferences"].FilterClause = "[side].[UserID] in (select [ID] from [Users] where [CompanyID] = @companyID)";
                    SqlParameter addedParamPreferencesCompanyId = new SqlParameter("@companyID", SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["FittingPreferences"].FilterParameters.Add(addedParamPreferencesCompanyId);

                    cloudProv.Tables["FittingAction"].AddFilterColumn("Client");
                    cloudProv.Tables["FittingAction"].FilterClause = "[side].[Client] in (select [ID] from [Clients] where [CompanyID] = @companyID)";
                    SqlParameter addedParamCompanyId = new SqlParameter("@companyID", SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["FittingAction"].FilterParameters.Add(addedParamCompanyId);

                    cloudProv.Tables["ClientsRecent"].AddFilterColumn("Client");
                    cloudProv.Tables["ClientsRecent"].FilterClause = "[side].[Client] in (select [ID] from [Clients] where [CompanyID] = @companyID)";
                    SqlParameter addedParamClientsRecentCompanyId = new SqlParameter("@companyID", SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["ClientsRecent"].FilterParameters.Add(addedParamClientsRecentCompanyId);

                    cloudProv.Tables["Machine"].AddFilterColumn("CompanyID");
                    cloudProv.Tables["Machine"].FilterClause = "[side].[CompanyID] = @companyID";
                    SqlParameter addedParamMachineCompanyId = new SqlParameter("@companyID",SqlDbType.UniqueIdentifier);
                    cloudProv.Tables["Machine"].FilterParameters.Add(addedParamMachineCompanyId);

                    // Skips creating the shared procedures again for every later per-machine scope
                    // built from this template.
                    cloudProv.SetCreateProceduresForAdditionalScopeDefault(DbSyncCreationOption.Skip);
                    cloudProv.Apply();
                }
            }
        }

        /// <summary>
        /// Gets the machine id from the database settings table.
        /// </summary>
        private Guid MachineId
        {
            get 
            {
                // Get the value in the cache if we have it
                if (_machineId == Guid.Empty)
                {
                    // Get the machine ID from the local database
                    SqlLocalSyncDataProvider localSqlProvider = new SqlLocalSyncDataProvider(LocalSyncUserConnectionString);

                    object response = localSqlProvider.GetDatabaseSetting("MachineId");
                    // When the setting is missing, the ID stays Guid.Empty and the lookup runs
                    // again on the next read.
                    if (response != null)
                        _machineId = new Guid(response.ToString());
                }

                return _machineId;
            }
        }

        /// <summary>
        /// Calls the database to retrieve the company ID from the database settings table to use for sync.
        /// </summary>
        private Guid CompanyId
        {
            get
            {
                // Get the value in the cache if we have it
                if (_companyId == Guid.Empty)
                {
                    // Get the company ID from the local database
                    SqlLocalSyncDataProvider localSqlProvider = new SqlLocalSyncDataProvider(LocalSyncUserConnectionString);
                    _companyId =  localSqlProvider.GetCompanyId();
                }

                return _companyId;
            }
        }

        /// <summary>
        /// Calls the database to retrieve the local database version from the database settings table to use for sync.
        /// </summary>
        private string LocalDatabaseVersion
        {
            get
            {
                // Get the value in the cache if we have it
                if (string.IsNullOrEmpty(_localDatabaseVersion))
                    _localDatabaseVersion = GetLocalDatabaseVersion(LocalSyncUserConnectionString);

                return _localDatabaseVersion;
            }
        }

        /// <summary>
        /// Gets the local database version.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        /// <returns>System.String.</returns>
        private string GetLocalDatabaseVersion(string connectionString)
        {
            // Get theDatabaseVersion from the local database
            var localSqlProvider = new SqlLocalSyncDataProvider(connectionString);

            object response = localSqlProvider.GetDatabaseSetting("DatabaseVersion");
            if (response != null)
                return response.ToString();

            // Used when the database has no DatabaseVersion setting.
            return "1.0";
        }

        /// <summary>
        /// This method uses the location service to retrieve the cloud connection string based on the company id.
        /// </summary>
        /// <param name="companyId">The company ID.</param>
        /// <returns>System.String.</returns>
        private string GetCloudConnectionString(string companyId)
        {
            // Call the Location Service to retrieve to retrieve the company database location
            var locationService = new LocationService();
            return locationService.GetConnectionString(companyId);
        }

        /// <summary>
        /// This method allows the location service timer to call the LS and retrieve the connection string to the cloud db.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void LocationServiceMonitor(object obj)
        {
            var locationService = new LocationService();
            string cloudConn = locationService.GetConnectionString(CompanyId.ToString());

            // Empty results are ignored, so a failed lookup keeps the last known location.
            if (!string.IsNullOrEmpty(cloudConn) && !_cloudConnectionString.Equals(cloudConn))
            {
                _cloudConnectionString = cloudConn;
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Information, 1, "Updated cloud connection string: {0}", Config.PatientBaseConfig.StripPasswordFromConnectionString(_cloudConnectionString));
            }
        }

        /// <summary>
        /// This method starts the location service timer.
        /// </summary>
        private void StartLocationServiceMonitor()
        {
            TimerCallback callback = LocationServiceMonitor;
            // Four hours, for both the first run and the repeat interval.
            TimeSpan monitorInterval = new TimeSpan(0, 4, 0, 0);
            _locationServiceTimer = new Timer(callback, null, monitorInterval, monitorInterval);
        }

        /// <summary>
        /// Helper method to log the sync settings
        /// </summary>
        private string SyncSettings
        {
            get
            {
            StringBuilder syncSettings = new StringBuilder();
            syncSettings.AppendFormat("Active Database Name : {0}", PatientBaseConfig.ActiveDatabaseName);
            syncSettings.AppendLine();
            syncSettings.AppendFormat("LocalConnectionString : {0}", PatientBaseConfig.StripPasswordFromConnectionString(LocalSyncUserConnectionString));
            syncSettings.AppendLine();
            syncSettings.Append(PatientBaseConfig.SyncSettings);
            return syncSettings.ToString();
            }
        }
        #endregion Private Methods

        #endregion Methods
    }
}
