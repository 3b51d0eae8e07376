/*
 * Discovers the machine's local SQL Server instances whose names start with PATIENTBASE, by
 * reading the SQL instance names from both the 32-bit and 64-bit registry views, and keys each one
 * as 8, 14 or 19 with a matching data subfolder and compatibility level. For each instance it
 * tries a login, records connection error codes, and marks the instance whose name matches the
 * configured instance name as the default. Then it lists each instance's user databases, with
 * size, last modification, cloud flag and a status taken from configuration. RefreshAllServers
 * fills the shared static dictionary and the public properties. It then picks the default server,
 * up to two lower-keyed instances below it, and the first of those whose databases qualify for
 * upgrade. The singleton constructor runs this refresh, and the static field initializer runs the
 * same scan once when the type is first used.
 */
namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Properties;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;
using Microsoft.Win32;
/// <summary>
    /// Provides easy way to fetch sql instances with no hardcodes.
    /// </summary>
    public class LocalSqlServersMetadata
    {
        /// <summary>
        /// Created on the first read of Instance; stays null if the constructor throws, so the next
        /// read retries the whole scan.
        /// </summary>
        private static LocalSqlServersMetadata _instance;

        /// <summary>
        /// Gets the servers.
        /// </summary>
        public IReadOnlyDictionary<int, ILocalSqlServerMetadata> Servers { get; private set; }

        /// <summary>
        /// Gets the default sql instance server.
        /// </summary>
        /// <value>
        /// The default server.
        /// </value>
        public ILocalSqlServerMetadata DefaultServer { get; private set; }

        /// <summary>
        /// Instance with the highest key below DefaultServer.Key, down to key 8; null when none
        /// exists.
        /// </summary>
        public ILocalSqlServerMetadata FirstNextAvailableEarlierVersionSqlInstance { get; private set; }

        /// <summary>
        /// Instance with the highest key below FirstNextAvailableEarlierVersionSqlInstance.Key;
        /// null when the first is null or nothing lies below it.
        /// </summary>
        public ILocalSqlServerMetadata SecondNextAvailableEarlierVersionSqlInstance { get; private set; }

        /// <summary>
        /// Gets the Next Instance Which Has Valid Upgradable Database
        /// </summary>
        public ILocalSqlServerMetadata NextInstanceWhichHasValidUpgradableDatabase { get; private set; }

        /// <summary>
        /// Gets the Next Instance Which Has Valid Upgradable Database
        /// </summary>
        /// <returns>
        /// ILocalSqlServerMetadata
        /// </returns>
        private ILocalSqlServerMetadata GetNextInstanceWhichHasValidUpgradableDatabase()
        {
            // With no first earlier instance the second is never examined; RefreshAllServers also
            // sets the second to null in that case.
            if (FirstNextAvailableEarlierVersionSqlInstance != null)
            {
                var firstNextAvailableEarlierVersionSqlInstanceDatabases = FirstNextAvailableEarlierVersionSqlInstance.LocalSqlServerDatabases;
                // Databases come from the instance's LocalSqlServerDatabases; an instance that
                // could not be connected to may hold none, or only the placeholder added for a
                // database ready to be created.
                var firstNextAvailableEarlierVersionSqlInstanceDbCount = firstNextAvailableEarlierVersionSqlInstanceDatabases.Count();
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata))
                    .Info(
                        $"PB ILocalSqlServerMetadata GetNextInstanceWhichHasValidUpgradableDatabase().firstNextAvailableEarlierVersionSqlInstanceDbCount: {firstNextAvailableEarlierVersionSqlInstanceDbCount}.");

                if (firstNextAvailableEarlierVersionSqlInstanceDbCount > 0)
                {
                    // Despite the names, these flags test for exactly one database with that
                    // status, not for that status alone; other databases may sit beside it.
                    var firstInstanceOnlyHasCloudEnabledDatabases = firstNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.CloudEnabled) == 1;
                    var firstInstanceOnlyHasPatientBaseDatabases = firstNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.PatientBase) == 1;
                    var firstInstanceHasOnlyStandardSharedServiceDbs =
                        firstNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.SharedService);

                    // && binds tighter than ||, so the instance qualifies with exactly one
                    // CloudEnabled database, or exactly one PatientBase database, or when every
                    // database is SharedService. Example: three databases, one CloudEnabled and
                    // two NotLocal, qualifies. Two SharedService plus one NotYetSet does not.
                    if (firstInstanceOnlyHasCloudEnabledDatabases || firstInstanceOnlyHasPatientBaseDatabases || firstInstanceHasOnlyStandardSharedServiceDbs > 0 && firstInstanceHasOnlyStandardSharedServiceDbs == firstNextAvailableEarlierVersionSqlInstanceDbCount)
                    {
                        return FirstNextAvailableEarlierVersionSqlInstance;
                    }
                }
                // Reached when the first instance has no databases or fails all three tests; the
                // second gets the same checks.
                if (SecondNextAvailableEarlierVersionSqlInstance != null)
                {
                    var secondNextAvailableEarlierVersionSqlInstanceDatabases = SecondNextAvailableEarlierVersionSqlInstance.LocalSqlServerDatabases;
                    var secondNextAvailableEarlierVersionSqlInstanceDbCount = secondNextAvailableEarlierVersionSqlInstanceDatabases.Count();
                    BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata))
                        .Info(
                            $"PB ILocalSqlServerMetadata GetNextInstanceWhichHasValidUpgradableDatabase().secondNextAvailableEarlierVersionSqlInstanceDbCount: {secondNextAvailableEarlierVersionSqlInstanceDbCount}.");

                    if (secondNextAvailableEarlierVersionSqlInstanceDbCount > 0)
                    {
                        var secondInstanceOnlyHasCloudEnabledDatabases = secondNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.CloudEnabled) == 1;
                        var secondInstanceOnlyHasPatientBaseDatabases = secondNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.PatientBase) == 1;
                        var secondInstanceHasOnlyStandardSharedServiceDbs =
                            secondNextAvailableEarlierVersionSqlInstanceDatabases.Count(item => item.Value.DatabaseStatus == DbStatus.SharedService);

                        // Same precedence as the first test: the SharedService branch needs a
                        // non-zero count that equals the instance's total database count.
                        if (secondInstanceOnlyHasCloudEnabledDatabases || secondInstanceOnlyHasPatientBaseDatabases || secondInstanceHasOnlyStandardSharedServiceDbs > 0 && secondInstanceHasOnlyStandardSharedServiceDbs == secondNextAvailableEarlierVersionSqlInstanceDbCount)
                        {
                            return SecondNextAvailableEarlierVersionSqlInstance;
                        }
                    }
                }

                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata))
                    .Info("PB ILocalSqlServerMetadata GetNextInstanceWhichHasValidUpgradableDatabase() is returning NULL.");
                // Neither earlier instance qualified, or the second was null.
                return null;
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB ILocalSqlServerMetadata GetNextInstanceWhichHasValidUpgradableDatabase() is returning NULL.");
            return null;
        }

        /// <summary>
        /// Gets the Next Available Earlier Version Instance
        /// </summary>
        /// <returns>
        /// ILocalSqlServerMetadata
        /// </returns>
        private static ILocalSqlServerMetadata GetNextAvailableEarlierVersionSqlInstance(IReadOnlyDictionary<int, ILocalSqlServerMetadata> servers, int serverKey)
        {
            // Keys below 8 are never searched, since 8 is the lowest key the registry scan
            // assigns.
            var lowestCompatibilityLevel = 8;

            // Walks downward and returns the nearest lower key present. Example: keys {8, 14, 19}
            // and serverKey 19 give 14, and serverKey 14 gives 8. With serverKey 8 the loop starts
            // at 7, does not run, and the method returns null.
            for (var i = serverKey - 1; i >= lowestCompatibilityLevel; i--)
            {
                if (servers.ContainsKey(i))
                {
                    return servers[i];
                }
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB ILocalSqlServerMetadata GetNextAvailableEarlierVersionSqlInstance is returning NULL.");
            return null;
        }

        /// <summary>
        /// Lazily creates the singleton; constructing it runs RefreshAllServers, so the first read
        /// can throw InvalidOperationException when no instance is marked as default.
        /// </summary>
        public static LocalSqlServersMetadata Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LocalSqlServersMetadata();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [latest sql server instance not installed].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [latest sql server instance not installed]; otherwise, <c>false</c>.
        /// </returns>
        public static bool LatestSqlServerInstanceNotInstalled()
        {
            // Reads the static _servers, which RefreshAllServers replaces. True when no
            // PATIENTBASE instance was found, or when the scan flagged the highest-keyed instance
            // as not being the configured default.
            return _servers.Count == 0 || _servers.Values.Any(x => x.IsPreUpgradedDefaultSqlServerInstance == true);
        }

        /// <summary>
        /// Static initializer: the full registry scan, login attempts and database queries run when
        /// the type is initialized, before the singleton's own refresh repeats them.
        /// </summary>
        private static IReadOnlyDictionary<int, ILocalSqlServerMetadata> _servers = GetLocalSqlServerInstanceWithDatabaseDictionary();

        /// <summary>
        /// Private so that instances come only through Instance; the refresh fills every public
        /// property before the object is handed out.
        /// </summary>
        private LocalSqlServersMetadata()
        {
            RefreshAllServers();
        }

        /// <summary>
        /// Builds a Dictionary of Local Sql Server instances including Names, Database information and properties.
        /// </summary>
        private static Dictionary<int, ILocalSqlServerMetadata> GetLocalSqlServerInstanceDictionary()
        {
            var is64Bit = Environment.Is64BitOperatingSystem;
            // Recomputed for every value name. The 2008, 2014 and 2019 tests are separate ifs, so
            // one name can yield more than one entry.
            Boolean listInstance = false, listInstance2008 = false, listInstance2014 = false, listInstance2019 = false;
            // The 2008 case needs a name that both starts and ends with this text. Example:
            // "PATIENTBASE" gives key 8, while "PATIENTBASE2014" fails EndsWith and matches only
            // the 2014 test.
            var sqlServer2008InstanceNameKeyWithOutBackSlash = "PATIENTBASE";

            var sqlServer2014InstanceNameKeyWithOutBackSlash = "2014";
            var sqlServer2019InstanceNameKeyWithOutBackSlash = "2019";

            // Both registry views are read so that instances registered under either view are
            // found. When a key appears in both, the 32-bit pass runs first and its entry is kept
            // by the ContainsKey check in ConstructSqlServerMedata.
            var key32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            var instancesKey32 = key32.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");

            var key64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            var instancesKey64 = key64.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
            var osKey64 = key64.OpenSubKey(@"\\HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProductName");

            var localSqlServerInstanceDictionary = new Dictionary<int, ILocalSqlServerMetadata>();

            LocalSqlServerMetadata newSqlServerInstance = new LocalSqlServerMetadata();
            if (instancesKey32 != null)
            {
                foreach (var sqlInstanceName in instancesKey32.GetValueNames())
                {
                    listInstance = sqlInstanceName.StartsWith("PATIENTBASE");
                    listInstance2008 = sqlInstanceName.EndsWith(sqlServer2008InstanceNameKeyWithOutBackSlash);
                    listInstance2014 = sqlInstanceName.Contains(sqlServer2014InstanceNameKeyWithOutBackSlash);
                    listInstance2019 = sqlInstanceName.Contains(sqlServer2019InstanceNameKeyWithOutBackSlash);

                    // Each match builds metadata with its key, its data subfolder and its
                    // compatibility level: 8 with Data and 100, 14 with Data_2014 and 120, 19 with
                    // Data_2019 and 150.
                    if (listInstance && listInstance2008)

                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key32 - ConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2008)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data", 8, 100);
                    }

                    if (listInstance && listInstance2014)
                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key32 - ConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2014)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data_2014", 14, 120);
                    }

                    if (listInstance && listInstance2019)
                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key32 - CConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2019)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data_2019", 19, 150);
                    }
                }

                instancesKey32?.Close();
                key32?.Close();
            }

            // Same matching as the 32-bit pass; entries whose key already exists are not replaced.
            if (instancesKey64 != null)
            {
                foreach (var sqlInstanceName in instancesKey64.GetValueNames())
                {
                    listInstance = sqlInstanceName.StartsWith("PATIENTBASE");
                    listInstance2008 = sqlInstanceName.EndsWith(sqlServer2008InstanceNameKeyWithOutBackSlash);
                    listInstance2014 = sqlInstanceName.Contains(sqlServer2014InstanceNameKeyWithOutBackSlash);
                    listInstance2019 = sqlInstanceName.Contains(sqlServer2019InstanceNameKeyWithOutBackSlash);

                    if (listInstance && listInstance2008)
                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key64 - ConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2008)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data", 8, 100);
                    }

                    if (listInstance && listInstance2014)
                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key64 - CConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2014)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data_2014", 14, 120);
                    }

                    if (listInstance && listInstance2019)
                    {
                        BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - GetLocalSqlServerInstanceDictionary() - Key64 - CConstructSqlServerMedata: {nameof(listInstance)} && {nameof(listInstance2019)} = true.");

                        ConstructSqlServerMedata(localSqlServerInstanceDictionary, sqlInstanceName, "Data_2019", 19, 150);
                    }
                }

                instancesKey64?.Close();
                key64?.Close();
            }


            // Keys.Max() throws InvalidOperationException when no matching instance was found, so
            // an empty dictionary is returned before it is called.
            if (localSqlServerInstanceDictionary.Count == 0)
            {
                return localSqlServerInstanceDictionary;
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata sqlInstanceDictionary[sqlInstanceDictionary.Keys.Max()].LocalSqlServerName: {localSqlServerInstanceDictionary[localSqlServerInstanceDictionary.Keys.Max()].LocalSqlServerName}.");
            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata sqlInstanceDictionary[sqlInstanceDictionary.Keys.Max()].IsDefaultSqlServerInstance: {localSqlServerInstanceDictionary[localSqlServerInstanceDictionary.Keys.Max()].IsDefaultSqlServerInstance}.");

            // The highest key is treated as the latest installed instance. When it is not the
            // configured default, it is marked pre-upgraded, which makes
            // LatestSqlServerInstanceNotInstalled return true. The cast to the concrete class is
            // needed to set the flag.
            if (localSqlServerInstanceDictionary[localSqlServerInstanceDictionary.Keys.Max()].IsDefaultSqlServerInstance == false)
            {
                ((LocalSqlServerMetadata)localSqlServerInstanceDictionary[localSqlServerInstanceDictionary.Keys.Max()]).IsPreUpgradedDefaultSqlServerInstance = true;
            }

            return localSqlServerInstanceDictionary;
        }

        /// <summary>
        /// Tries a login, classifies the outcome, builds the metadata and adds it under
        /// sqlServerInstanceKey when that key is free. The new object is returned even when it was
        /// not stored.
        /// </summary>
        private static LocalSqlServerMetadata ConstructSqlServerMedata(Dictionary<int, ILocalSqlServerMetadata> sqlInstanceDictionary, string localSqlServerName, string dataSubFolder, int sqlServerInstanceKey, int sqlServerCompatabilityLevel)
        {
            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServerMetadata ConstructSqlServerMedata - localSqlServerName: {localSqlServerName}, dataSubFolder: {dataSubFolder}, sqlServerInstanceKey: {sqlServerInstanceKey}, sqlServerCompatabilityLevel: {sqlServerCompatabilityLevel}.");

            bool? isDefaultSqlServerInstance = null;
            var canWeConnectSqlInstance = true;
            int? sqlConnectionErrorCode = null;
            int? sqlConnectionErrorCount = null;

            // The "(local)\" prefix forms the server name used both for the connection string and
            // for the case-insensitive match against the configured instance name.
            localSqlServerName = $@"(local)\{localSqlServerName}";

            try
            {
                // A plain false return, with no exception, is later recorded as error 18456 with
                // count 1.
                canWeConnectSqlInstance = CanWeLogIntoLocalSQLServer(localSqlServerName);

                if (canWeConnectSqlInstance)
                {
                    canWeConnectSqlInstance = true;
                    BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.CanWeConnectToLocalSqlInstance - Sql instance {localSqlServerName} connection to server successful.");
                }
            }
            catch (SqlException e)
            {
                // Only SqlExceptions whose first error number is -1 or 2 are absorbed. Any other
                // SqlException leaves this method and aborts the whole registry scan, and the
                // refresh with it.
                if (e.Errors.Count > 0 && e.Errors[0].Number == -1)
                {
                    canWeConnectSqlInstance = false;
                    sqlConnectionErrorCode = e.Errors[0].Number;
                    sqlConnectionErrorCount = e.Errors.Count;
                    BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.CanWeConnectToAllLocalSqlInstances - Sql instance {localSqlServerName} connection to server unsuccessful - ConnectionAttemptErrorCode = {sqlConnectionErrorCode}.");
                }
                else if (e.Errors.Count > 0 && e.Errors[0].Number == 2)
                {
                    canWeConnectSqlInstance = false; //no such instance
                    sqlConnectionErrorCode = e.Errors[0].Number;
                    sqlConnectionErrorCount = e.Errors.Count;
                    BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.CanWeConnectToAllLocalSqlInstances - Sql instance {localSqlServerName} connection to server unsuccessful - ConnectionAttemptErrorCode = {sqlConnectionErrorCode} Exception: {e}.");
                }
                else
                {
                    throw e;
                }
            }

            // Every failure except number 2 ends up recorded as 18456 here. Example: an exception
            // with number -1 first stores -1, then this block overwrites it with 18456 and count
            // 1. Number 2 keeps its own code and count.
            if (!canWeConnectSqlInstance && sqlConnectionErrorCode != 2)
            {
                canWeConnectSqlInstance = false;
                sqlConnectionErrorCode = 18456; //Login Failed
                sqlConnectionErrorCount = 1;
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.CanWeConnectToAllLocalSqlInstances - Sql instance {localSqlServerName} connection to {PatientBaseConfig.AccountUsername} unsuccessful - ConnectionAttemptErrorCode = {sqlConnectionErrorCode}.");
            }

            // Decides which instance RefreshAllServers will pick as DefaultServer; the value is
            // always true or false, never null.
            if (localSqlServerName.ToLowerInvariant() == PatientBaseConfig.SqlServerInstanceName.ToLowerInvariant())
            {
                isDefaultSqlServerInstance = true;
            }
            else
            {
                isDefaultSqlServerInstance = false;
            }

            // The data folder is the configured folder plus the subfolder. Example: a folder C:\PB
            // with Data_2014 gives C:\PB\Data_2014. GetDatabasesOnSqlInstance strips this back to
            // the subfolder name.
            var newSqlServerInstance = new LocalSqlServerMetadata
            {
                LocalSqlServerName = localSqlServerName,
                LocalSqlServerDataFolderLocation = string.Format(CultureInfo.InvariantCulture, @"{0}\" + dataSubFolder, PatientBaseConfig.PatientBaseConfigFolder),
                CanConnectToThisLocalSqlServer = canWeConnectSqlInstance,
                ConnectionAttemptErrorCode = sqlConnectionErrorCode,
                ConnectionAttemptErrorCount = sqlConnectionErrorCount,
                LocalSqlServerDatabaseCompatabliltySetting = sqlServerCompatabilityLevel,
                IsDefaultSqlServerInstance = isDefaultSqlServerInstance,
                Key = sqlServerInstanceKey
            };

            // A duplicate key keeps the first instance seen, so registry order decides which
            // same-version name wins.
            if (!sqlInstanceDictionary.ContainsKey(sqlServerInstanceKey))
            {
                sqlInstanceDictionary.Add(sqlServerInstanceKey, newSqlServerInstance);
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary() - Added Sql Server {localSqlServerName} Instance to Dictionary.");
            return newSqlServerInstance;
        }

        /// <summary>
        /// Builds the instance dictionary, then asks each server to load its database list; the log
        /// reads LocalSqlServerDatabases.Count right after each refresh.
        /// </summary>
        private static IReadOnlyDictionary<int, ILocalSqlServerMetadata> GetLocalSqlServerInstanceWithDatabaseDictionary()
        {
            var localSqlInstances = new Dictionary<int, ILocalSqlServerMetadata>();

            localSqlInstances = GetLocalSqlServerInstanceDictionary();
            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary() - sqlInstanceDictionary count: {localSqlInstances.Count}.");
            foreach (var item in localSqlInstances)
            {
                item.Value.RefreshDatabaseList();
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary() - RefreshDatabaseList for sql server: {item.Value.LocalSqlServerName} refreshed {item.Value.LocalSqlServerDatabases.Count} Databases.");
            }

            return localSqlInstances;
        }

        private static bool CanWeLogIntoLocalSQLServer(string sqlServerInstanceName)
        {
            // Logs into master with the regular account, not the admin account used for the
            // database queries; the result comes from IsDatabaseAvailable.
            var doWeLogInSuccessfully = new SqlPatientBaseDataProvider(GetConnectionStringToMasterDatabase(PatientBaseConfig.AccountUsername, PatientBaseConfig.AccountPassword,
                sqlServerInstanceName)).IsDatabaseAvailable();

            return doWeLogInSuccessfully;
        }

        /// <summary>
        /// Returns the user databases on one instance, keyed by name. Status comes from the
        /// configured databases whose location matches this instance's subfolder. On the default
        /// instance it may also add a placeholder for a configured database that is ready to be
        /// created.
        /// </summary>
        internal static Dictionary<string, ILocalDatabaseMetadata> GetDatabasesOnSqlInstance(ILocalSqlServerMetadata localSqlServer)
        {
            // sys.master_files.size counts 8 KB pages, so SUM(size)*8/1024 gives megabytes.
            // Example: 1280 pages give 10240 KB, or 10.00 MB. The four system databases are
            // excluded, and since database names are unique in sys.databases, each name yields one
            // row.
            var getAllDbCmd = @"
                WITH A AS
                    (
                    SELECT
	                    [DBN].[DatabaseName],
	                    [SDB].[database_id],
	                    [SDB].[create_date],
                        SizeInMB = CAST(((SUM([MF].[Size])* 8) / 1024.0) AS DECIMAL(18,2))
                    FROM
	                    sys.master_files AS MF
	                    CROSS APPLY(VALUES(DB_NAME(MF.database_id))) AS DBN (DatabaseName)
	                    JOIN sys.databases AS SDB ON [SDB].[database_id] = [MF].[database_id]
                    WHERE
	                    [DBN].[DatabaseName] NOT IN ('master','model','msdb','tempdb')
                    GROUP BY
	                    [DBN].[DatabaseName],
	                    [SDB].[database_id],
	                    [SDB].[create_date]
                    )
                SELECT DISTINCT
	                [A].[DatabaseName],
	                [DatabaseId] = [A].[database_id],
	                [CreateDate] = [A].[create_date],
	                [DatabaseSizeInMB] = SUM([A].[SizeInMB]) OVER (PARTITION BY [A].[DatabaseName])
                FROM
	                A;";

            var databaseDictionary = new Dictionary<string, ILocalDatabaseMetadata>();
            // The admin credentials are used for the listing queries; the connection is opened
            // only when the earlier login test succeeded.
            var connection = new SqlConnection(GetConnectionStringToDatabase(PatientBaseConfig.AdminAccountUsername, PatientBaseConfig.AdminAccountPassword, "Master", localSqlServer.LocalSqlServerName));
            var databases = PatientBaseConfig.Databases;
            var dataFolder = PatientBaseConfig.PatientBaseConfigFolder;
            // Turns the stored folder back into its subfolder name. Example: C:\PB\Data_2014
            // becomes Data_2014. The 2008 subfolder "Data" maps to null, so it matches configured
            // databases whose DbLocation is null.
            var localDataFolderLocation = localSqlServer.LocalSqlServerDataFolderLocation.Replace(dataFolder, "").Replace(@"\","");
            if (localDataFolderLocation == "Data")
            {
                localDataFolderLocation = null;
            }

            // With no connection, no real databases are listed; only the placeholder below can be
            // added.
            if (localSqlServer.CanConnectToThisLocalSqlServer)
            {
                using (connection)
                {
                    connection.Open();
                    using (var command = new SqlCommand(getAllDbCmd, connection))
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var newData = new LocalDatabaseMetadata
                            {
                                DatabaseName = reader.GetString(0),
                                DatabaseId = reader.GetInt32(1),
                                CreateDate = reader.GetDateTime(2),
                                DatabaseSizeInMB = Convert.ToDouble(reader.GetDecimal(3)),
                                LastModifiedDate = null,
                                IsCloudEnabled = null,
                                DatabaseStatus = DbStatus.NotYetSet,
                                WebAdminComputerFriendlyName = null
                            };

                            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata databaseDictionary.Add(newData.DatabaseName, newData) for DatabaseName: {newData.DatabaseName} for Sql Server: {localSqlServer.LocalSqlServerName}.");
                            // Dictionary.Add would throw on a repeated name; the one-row-per-name
                            // result of the query keeps keys unique.
                            databaseDictionary.Add(newData.DatabaseName, newData);
                        }
                    }

                    // The second pass starts only after the first reader is disposed, because a
                    // SqlConnection without MARS allows one open reader at a time.
                    foreach (LocalDatabaseMetadata database in databaseDictionary.Values)
                    {
                        // For the database just switched to by USE, reads the SyncWithCloud
                        // setting as a bit (missing value read as 0), the newest modify_date in
                        // sys.objects, and the friendly name of the machine whose MachineID
                        // matches the MachineId setting (empty when none).
                        getAllDbCmd = @"
                        USE [{0}];

                        WITH CTE_MD_CE AS
					        (
					        SELECT
	                            MD.LastModifiedDate,
	                            [IsCloudEnabled] = CAST(ISNULL(DS.[StringValue],'0') AS BIT)
                            FROM
	                            [dbo].[DatabaseSettings] AS DS
	                            CROSS JOIN
                                    (
                                    SELECT
                                        TOP(1) modify_date AS [LastModifiedDate]
                                    FROM
                                        sys.objects
                                    ORDER BY
                                        modify_date DESC
                                    ) AS MD
                            WHERE
	                            DS.[SettingName] = 'SyncWithCloud'
					        )
					    ,CTE_CFN AS
					        (
					        SELECT
						        M.[FriendlyName]
					        FROM
						        [dbo].[Machine] AS M
						        JOIN [dbo].[DatabaseSettings] AS DS ON DS.SettingName = 'MachineId'
							        AND DS.StringValue = M.MachineID
					        )
					    SELECT
						    M.LastModifiedDate,
						    M.IsCloudEnabled,
						    [FriendlyName] = ISNULL(N.FriendlyName,'')
					    FROM
						    CTE_MD_CE AS M
						    LEFT JOIN CTE_CFN AS N ON N.FriendlyName IS NOT NULL;";

                        // Doubling ']' keeps a name that contains it valid inside the bracketed
                        // identifier of the USE statement.
                        getAllDbCmd = string.Format(getAllDbCmd, database.DatabaseName.Replace("]", "]]"));
                        try
                        {

                            using (var command = new SqlCommand(getAllDbCmd, connection))
                            using (var reader = command.ExecuteReader())
                            {
                                // With no SyncWithCloud row the reader returns nothing, so the
                                // dates and flags stay null and the status stays NotYetSet. With
                                // several rows, the last one read wins.
                                while (reader.Read())
                                {
                                    database.LastModifiedDate = reader.GetDateTime(0);
                                    database.IsCloudEnabled = reader.GetBoolean(1);
                                    database.WebAdminComputerFriendlyName = reader.GetString(2);

                                    // A status is assigned only when a configured database has
                                    // both this name and this instance's subfolder; otherwise
                                    // NotYetSet remains.
                                    var patientBaseDb = databases.FirstOrDefault(x =>
                                        x.DbLocation == localDataFolderLocation && x.Name == database.DatabaseName);
                                    if (patientBaseDb != null)
                                    {
                                        database.DatabaseStatus = patientBaseDb.Status;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure, for example a database without the dbo.DatabaseSettings
                            // table, marks that database NotLocal and moves on to the next.
                            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetDatabasesOnSqlInstance() - ERROR getting status of database {database.DatabaseName}:  {ex.ToString()}");
                            database.DatabaseStatus = DbStatus.NotLocal;
                        }
                    }
                }
                if (connection.State == System.Data.ConnectionState.Open)
                {
                    connection.Close();
                }
            }

            // Only the first configured database with status IsReadyToBeCreated is considered. It
            // is added as a placeholder with Id 0 and null dates and size, but only on the default
            // instance and only if no real database has that name.
            var createDb = PatientBaseConfig.DatabasesInLocation.Where(db => db.Status == DbStatus.IsReadyToBeCreated).FirstOrDefault();
            if (createDb != null && localSqlServer.IsDefaultSqlServerInstance == true && !databaseDictionary.ContainsKey(createDb.Name))
            {
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB if (createDb != null && localSqlServer.IsDefaultSqlServerInstance == true && !databaseDictionary.ContainsKey(createDb.Name)) - All conditions met.");
                var newData = new LocalDatabaseMetadata
                {
                    DatabaseName = createDb.Name,
                    DatabaseId = 0,
                    CreateDate =  null ,
                    DatabaseSizeInMB = null,
                    LastModifiedDate = null,
                    IsCloudEnabled = false,
                    DatabaseStatus = createDb.Status,
                    WebAdminComputerFriendlyName = null
                };
                databaseDictionary.Add(newData.DatabaseName, newData);
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata - databaseDictionary.Add()");
            }

            return databaseDictionary;
        }

        private static string GetConnectionStringToDatabase(string username, string password, string databaseName, string sqlServerInstanceName)
        {
            // Builds a SQL login connection string; the stored password is Base64 text decrypted
            // with the key from the resources before it is inserted.
            return string.Format("Server={0};Database={1};User ID={2};Password={3}", sqlServerInstanceName, databaseName, username, SecurityUtil.DecryptFromBase64String(password, Convert.FromBase64String(Resources.EncryptionKey)));
        }

        public static string GetConnectionStringToMasterDatabase(string username, string password, string sqlServerInstanceName)
        {
            return GetConnectionStringToDatabase(username, password, "Master", sqlServerInstanceName);
        }

        /// <summary>
        /// Refreshes all available Sql Server instances on the machine.
        /// </summary>
        public void RefreshAllServers()
        {
            _servers = GetLocalSqlServerInstanceWithDatabaseDictionary();
            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers() - Instance count returned: {_servers.Count}.");
            Servers = _servers;
            // Picks the first server flagged as default. The configured instance name can match at
            // most one prefixed name, so at most one server is flagged.
            DefaultServer = Servers.Values.FirstOrDefault(x => x.IsDefaultSqlServerInstance == true);

            if (DefaultServer == null)
            {
                // Thrown after Servers and _servers already hold the new scan, with DefaultServer
                // null and the earlier-instance properties left from the previous refresh.
                throw new InvalidOperationException($"There are no Sql Server instances marked as Default.");
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().FirstNextAvailableEarlierVersionSqlInstance.");
            FirstNextAvailableEarlierVersionSqlInstance = GetNextAvailableEarlierVersionSqlInstance(Servers, DefaultServer.Key);

            if (FirstNextAvailableEarlierVersionSqlInstance != null)
            {
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().FirstNextAvailableEarlierVersionSqlInstance.Key: {FirstNextAvailableEarlierVersionSqlInstance.Key}.");
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().SecondNextAvailableEarlierVersionSqlInstance.");
                // Searches below the first earlier instance's key. Example: keys {8, 14, 19} with
                // default 19 give first 14 and second 8.
                SecondNextAvailableEarlierVersionSqlInstance = GetNextAvailableEarlierVersionSqlInstance(Servers, FirstNextAvailableEarlierVersionSqlInstance.Key);
            }
            else
            {
                SecondNextAvailableEarlierVersionSqlInstance = null;
                BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().SecondNextAvailableEarlierVersionSqlInstance is NULL.");
            }

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info("PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().NextInstanceWhichHasValidUpgradableDatabase.");
            // Must run last, because it reads FirstNextAvailableEarlierVersionSqlInstance and
            // SecondNextAvailableEarlierVersionSqlInstance as just set.
            NextInstanceWhichHasValidUpgradableDatabase = GetNextInstanceWhichHasValidUpgradableDatabase();

            BasicLogManager.GetLogger(typeof(LocalSqlServersMetadata)).Info($"PB LocalSqlServersMetadata.GetLocalSqlServerInstanceDictionary().RefreshAllServers().Completed.");
        }
    }
}
