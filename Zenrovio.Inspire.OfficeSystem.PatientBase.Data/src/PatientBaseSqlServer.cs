/*
 * Runs every server step through the admin account. Each step builds an admin connection string
 * for an instance, optionally with a database as the initial catalog, and runs one parameterized
 * T-SQL command on a fresh connection with a one-hour timeout. Instance members share DbName,
 * which the create and schema methods overwrite and PrepareForImport reads, and ErrorLoadingData,
 * which records a failed schema load. Creating a database goes in a fixed order: files first, then
 * the two account users, then the embedded schema script. The static steps loop over every
 * configured local instance and log a failing one without stopping the rest, while the legacy
 * upgrade chains backup, restore, user relinking, compatibility level, schema and settings,
 * reporting progress at 30, 60, 90 and 100.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text.RegularExpressions;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    /// <summary>
    /// One patient base database on the local SQL Server instance, reached with the admin account:
    /// creates it with the schema that this assembly carries (PatientBaseSchema.sql), brings it to the
    /// latest schema, backs it up, restores and drops it; and the instance-wide start-up steps (logins,
    /// folder and file rights, compatibility level, compression, legacy upgrade). Names and paths go
    /// into the T-SQL as parameters, quoted there with QUOTENAME where a statement takes no variable.
    /// </summary>
    public class PatientBaseSqlServer : IPatientBaseSqlServer
    {
        /// <summary>
        /// RunSchema reads the embedded script by this exact namespace-qualified name; if it does
        /// not match, GetManifestResourceStream returns null and the StreamReader constructor
        /// throws.
        /// </summary>
        private const string SchemaResourceName = "Zenrovio.Inspire.OfficeSystem.PatientBase.Data.PatientBaseSchema.sql";
        /// <summary>
        /// Seconds, so one hour for every command; backups, restores, table rebuilds and schema
        /// batches can run well past the ADO.NET default of 30 seconds.
        /// </summary>
        private const int LongCommandTimeout = 3600;

        /// <summary>
        /// Null means DbLocation falls back to the configured data folder, read again on every
        /// access.
        /// </summary>
        private readonly string _dbLocation;

        /// <summary>
        /// DbName stays null until CreateDatabase or UpdateSchemaToLatestVersion sets it, and
        /// PrepareForImport reads it.
        /// </summary>
        public PatientBaseSqlServer()
            : this(null, null)
        {
        }

        public PatientBaseSqlServer(string databaseName)
            : this(databaseName, null)
        {
        }

        /// <summary>
        /// Every constructor ends here; nothing reaches the server until a method is called.
        /// </summary>
        public PatientBaseSqlServer(string databaseName, string dbLocation)
        {
            DbName = databaseName;
            _dbLocation = dbLocation;
        }

        /// <summary>
        /// The folder of the database files and backups; the patient base data folder unless given.
        /// </summary>
        public string DbLocation
        {
            // For example, with no location given and a data folder of C:\Data, backups of Clinic
            // go to C:\Data\Clinic.bak.
            get { return _dbLocation ?? PatientBaseConfig.PatientBaseDataFilesFolder; }
        }

        public string DbName { get; private set; }

        public DbStatus DbStatus
        {
            get
            {
                // Exact name match against the databases configured for the location; the first
                // match wins.
                var database = PatientBaseConfig.DatabasesInLocation.FirstOrDefault(d => d.Name == DbName);
                // A database not in the configuration reports NotYetSet rather than throwing.
                return database == null ? DbStatus.NotYetSet : database.Status;
            }
        }

        /// <summary>
        /// Set when creating the database or loading its schema failed.
        /// </summary>
        public bool ErrorLoadingData { get; private set; }

        public void CreateDatabase(string databaseName)
        {
            BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Info(string.Format("PB PatientBaseSqlServer.CreateDatabase() - databaseName = {0}", databaseName));

            // Set before any server step, so DbName names the attempted database even when
            // creation fails.
            DbName = databaseName;
            try
            {
                // CREATE DATABASE takes no variables, so the statement is built as text. The name
                // is bracketed with QUOTENAME, each logical file name uses at most the first 100
                // characters of the name plus _Data or _Log, and the paths go into N'...' literals
                // with single quotes doubled. Example: Clinic in C:\Data gets C:\Data\Clinic.mdf
                // as [Clinic_Data] and C:\Data\Clinic_log.ldf as [Clinic_Log]. No catalog is set
                // because the database does not exist yet.
                Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, null),
                    @"DECLARE @sql NVARCHAR(MAX) = N'CREATE DATABASE ' + QUOTENAME(@name)
                        + N' ON PRIMARY (NAME = ' + QUOTENAME(LEFT(@name, 100) + N'_Data') + N', FILENAME = N''' + REPLACE(@dataFile, N'''', N'''''') + N''')'
                        + N' LOG ON (NAME = ' + QUOTENAME(LEFT(@name, 100) + N'_Log') + N', FILENAME = N''' + REPLACE(@logFile, N'''', N'''''') + N''')';
                      EXEC (@sql);",
                    Text("name", databaseName),
                    Text("dataFile", Path.Combine(DbLocation, databaseName + ".mdf")),
                    Text("logFile", Path.Combine(DbLocation, databaseName + "_log.ldf")));

                // The program's account runs the procedures; the sync account provisions and syncs.
                Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName),
                    @"DECLARE @sql NVARCHAR(MAX);
                      IF USER_ID(@account) IS NULL
                      BEGIN
                          SET @sql = N'CREATE USER ' + QUOTENAME(@account) + N' FOR LOGIN ' + QUOTENAME(@account) + N' WITH DEFAULT_SCHEMA = [dbo]';
                          EXEC (@sql);
                      END
                      SET @sql = N'GRANT EXECUTE ON SCHEMA::[dbo] TO ' + QUOTENAME(@account);
                      EXEC (@sql);
                      IF USER_ID(@syncAccount) IS NULL
                      BEGIN
                          SET @sql = N'CREATE USER ' + QUOTENAME(@syncAccount) + N' FOR LOGIN ' + QUOTENAME(@syncAccount) + N' WITH DEFAULT_SCHEMA = [dbo]';
                          EXEC (@sql);
                      END
                      EXEC sp_addrolemember N'db_owner', @syncAccount;",
                    Text("account", PatientBaseConfig.AccountUsername),
                    Text("syncAccount", PatientBaseConfig.SyncAccountUsername));

                // Runs only after both users exist, on its own connection to the new database.
                RunSchema(databaseName);
            }
            catch (Exception ex)
            {
                // Nothing resets this flag, so it stays true for this instance after any failure.
                ErrorLoadingData = true;
                BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Error(string.Format("PB PatientBaseSqlServer.CreateDatabase(): Error: {0}", ex.Message), ex);
                // The bare throw keeps the original stack trace, and the caller still sees the
                // failure after it is logged.
                throw;
            }
        }

        /// <summary>
        /// Runs the schema script on the database: missing tables are added, the procedures are made
        /// anew and the DatabaseVersion setting names the script's version.
        /// </summary>
        public void UpdateSchemaToLatestVersion(string databaseName)
        {
            BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Info(string.Format("PB PatientBaseSqlServer.UpdateSchemaToLatestVersion() - databaseName = {0}", databaseName));

            DbName = databaseName;
            try
            {
                // Shares CreateDatabase's error handling: the flag is set, the error logged and
                // rethrown.
                RunSchema(databaseName);
            }
            catch (Exception ex)
            {
                ErrorLoadingData = true;
                BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Error(string.Format("PB PatientBaseSqlServer.UpdateSchemaToLatestVersion(): Error: {0}", ex.Message), ex);
                throw;
            }
        }

        /// <summary>
        /// The first user of a new database: an administrator whose password is stored hashed, as
        /// Login compares it.
        /// </summary>
        public void AddAdminUser(string databaseName, string adminUsername, string adminPassword, string adminFirstName, string adminLastName)
        {
            // The row is inserted by SELECT TOP (1) from Company, so an empty Company table
            // inserts nothing and raises no error, and with several rows an unspecified one
            // supplies CompanyID. The new id is also LastModifiedBy, the account starts active
            // with EULASigned 0, and the role goes in as the enum's number, 3 for Admin.
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName),
                @"DECLARE @id UNIQUEIDENTIFIER = NEWID();
                  INSERT INTO dbo.Users (ID, CompanyID, Username, Password, FirstName, LastName, Role, EULASigned, Active, LastModifiedBy, LastModifiedDate)
                  SELECT TOP (1) @id, CompanyID, @username, @password, @firstName, @lastName, @role, 0, 1, @id, GETUTCDATE() FROM dbo.Company;",
                Text("username", adminUsername),
                Text("password", DataEncryptionService.HashPassword(adminPassword)),
                Text("firstName", adminFirstName),
                Text("lastName", adminLastName),
                new SqlParameter("role", SqlDbType.SmallInt) { Value = (short)PatientBaseRole.Admin });
        }

        /// <summary>
        /// No WHERE clause, so every Company row takes the key.
        /// </summary>
        public void AddEncryption(string databaseName, string encryptionKey)
        {
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName),
                "UPDATE dbo.Company SET EncryptionKey = @key;",
                Text("key", encryptionKey));
        }

        public void DropDatabase(string databaseName)
        {
            BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Info(string.Format("PB PatientBaseSqlServer.DropDatabase() - databaseName = {0}", databaseName));

            // Pooled connections would keep the database in use.
            SqlConnection.ClearAllPools();
            // DB_ID makes dropping a missing database a no-op. SINGLE_USER WITH ROLLBACK IMMEDIATE
            // rolls back and disconnects other sessions so the DROP is not refused for a database
            // in use.
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, null),
                @"IF DB_ID(@name) IS NOT NULL
                  BEGIN
                      DECLARE @sql NVARCHAR(MAX) = N'ALTER DATABASE ' + QUOTENAME(@name) + N' SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE ' + QUOTENAME(@name);
                      EXEC (@sql);
                  END",
                Text("name", databaseName));
        }

        /// <summary>
        /// A new cloud database takes the company's id and key and the machine key it syncs as.
        /// </summary>
        public void PrepareForInitialSync(Guid companyId, Guid machineKey, string encryptionKey, string databaseName)
        {
            // Both steps reuse this string, but each Execute opens its own connection; if the
            // setting call fails, the company has already been replaced.
            string connectionString = AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName);
            SetCompany(connectionString, companyId, encryptionKey);
            // The machine key is stored in the Guid's default text form, 32 hex digits with
            // hyphens.
            Execute(connectionString, "EXEC dbo.usp_UpdateDatabaseSettingString @settingName, @settingValue, @settingDescription;",
                Text("settingName", "MachineId"),
                Text("settingValue", machineKey.ToString()),
                Text("settingDescription", "The machine this database synchronizes as."));
        }

        /// <summary>
        /// The import database (this instance's) takes the active database's company id and key, so
        /// the copied data stays readable.
        /// </summary>
        public void PrepareForImport(Guid companyId, string encryptionKey)
        {
            // With a null DbName no catalog is set, and the statements run in whatever database
            // the base admin connection string selects.
            SetCompany(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, DbName), companyId, encryptionKey);
        }

        public void SetAsCloudEnabled(string databaseName)
        {
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName), "EXEC dbo.usp_MarkDatabaseCloudEnabled;");
        }

        /// <summary>
        /// Backs the database up beside its files and returns the backup file's path.
        /// </summary>
        public string DoBackup(string databaseName)
        {
            // The file lies in DbLocation and is named after the database, for example Clinic.bak.
            string backupFile = BackupFileName(databaseName);
            // BACKUP accepts variables for the name and disk, so no dynamic SQL is needed here;
            // WITH INIT overwrites earlier backup sets, so the file holds only the latest backup.
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, null),
                "BACKUP DATABASE @name TO DISK = @file WITH INIT;",
                Text("name", databaseName),
                Text("file", backupFile));
            return backupFile;
        }

        public void DoRestore(string databaseName)
        {
            // Uses the path DoBackup writes, so it restores the last backup taken for that name
            // and DbLocation.
            DoRestore(BackupFileName(databaseName), databaseName);
        }

        public void DoRestore(string databaseFileName, string databaseName)
        {
            // Pooled connections of this process would otherwise keep the database in use.
            SqlConnection.ClearAllPools();
            // WITH REPLACE overwrites an existing database of that name; without MOVE the files
            // return to the paths recorded in the backup.
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, null),
                "RESTORE DATABASE @name FROM DISK = @file WITH REPLACE;",
                Text("name", databaseName),
                Text("file", databaseFileName));
        }

        #region Instance-wide steps

        public static string GetConnectionStringToMasterDatabase(string username, string password, string sqlServerInstanceName)
        {
            // A plain pass-through; AdminConnectionString builds on it.
            return LocalSqlServersMetadata.GetConnectionStringToMasterDatabase(username, password, sqlServerInstanceName);
        }

        /// <summary>
        /// Gives the program's, the sync and the sa login of every local patient base instance the
        /// configured passwords (making the first two where missing), so that only the program's
        /// accounts log in. An instance that cannot be reached is logged and left.
        /// </summary>
        public static void HardenAllSqlInstanceLogins()
        {
            // Each instance has its own try block and one connection shared by its three login
            // steps, so a failure on one instance skips only that instance.
            foreach (ILocalSqlServerMetadata server in LocalSqlServersMetadata.Instance.Servers.Values)
            {
                try
                {
                    using (var connection = new SqlConnection(AdminConnectionString(server.LocalSqlServerName, null)))
                    {
                        connection.Open();
                        // The program and sync logins are created where missing; the sa login is
                        // passed false, so it is only given the password and never created.
                        SetLogin(connection, PatientBaseConfig.AccountUsername, PatientBaseConfig.AccountPassword, true);
                        SetLogin(connection, PatientBaseConfig.SyncAccountUsername, PatientBaseConfig.SyncAccountPassword, true);
                        SetLogin(connection, PatientBaseConfig.SaAccountUsername, PatientBaseConfig.SaAccountPassword, false);
                    }
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Error(string.Format("PB PatientBaseSqlServer.HardenAllSqlInstanceLogins(): {0}: {1}", server.LocalSqlServerName, ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Lets each instance's service account use its data folder (made where missing).
        /// </summary>
        public static void SetFolderUserPermission()
        {
            foreach (ILocalSqlServerMetadata server in LocalSqlServersMetadata.Instance.Servers.Values)
            {
                try
                {
                    // CreateDirectory returns the existing folder when it is already there, so no
                    // existence check is needed.
                    var folder = Directory.CreateDirectory(server.LocalSqlServerDataFolderLocation);
                    DirectorySecurity security = folder.GetAccessControl();
                    // The rule is added to the folder's existing list and inherits to subfolders
                    // and files; the account comes from the instance key.
                    security.AddAccessRule(new FileSystemAccessRule(ServiceAccount(server.Key), FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                    folder.SetAccessControl(security);
                }
                catch (Exception ex)
                {
                    BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Error(string.Format("PB PatientBaseSqlServer.SetFolderUserPermission(): {0}: {1}", server.LocalSqlServerDataFolderLocation, ex.Message), ex);
                }
            }
        }

        /// <summary>
        /// Lets a SQL Server service account use one database file; sqlServerKey is the key of the
        /// instance whose folder holds the file.
        /// </summary>
        public static void SetFileUserPermission(string fileName, string account, int sqlServerKey)
        {
            try
            {
                // Grants on this file only, with no inheritance flags; sqlServerKey only appears
                // in the log message.
                FileSecurity security = File.GetAccessControl(fileName);
                security.AddAccessRule(new FileSystemAccessRule(account, FileSystemRights.FullControl, AccessControlType.Allow));
                File.SetAccessControl(fileName, security);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so UpgradeLegacyDatabase carries on and its
                // restore then meets any missing access itself.
                BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Error(string.Format("PB PatientBaseSqlServer.SetFileUserPermission(): {0} for {1} (instance {2}): {3}", fileName, account, sqlServerKey, ex.Message), ex);
            }
        }

        public static void SetDatabaseCompatibilityLevel(string databaseName, ILocalSqlServerMetadata sqlServer)
        {
            // COMPATIBILITY_LEVEL needs a literal, so the integer is converted to text inside the
            // dynamic statement; it runs on the instance passed in.
            Execute(AdminConnectionString(sqlServer.LocalSqlServerName, null),
                @"DECLARE @sql NVARCHAR(MAX) = N'ALTER DATABASE ' + QUOTENAME(@name) + N' SET COMPATIBILITY_LEVEL = ' + CONVERT(NVARCHAR(10), @level);
                  EXEC (@sql);",
                Text("name", databaseName),
                new SqlParameter("level", SqlDbType.Int) { Value = sqlServer.LocalSqlServerDatabaseCompatabliltySetting });
        }

        /// <summary>
        /// Page-compresses every table of the database on the default instance.
        /// </summary>
        public static void CompressDatabaseTables(string databaseName)
        {
            // The SELECT assignment appends one ALTER TABLE ... REBUILD per user table, skipping
            // tables shipped with SQL Server; with no user tables @sql stays empty and EXEC runs
            // nothing.
            Execute(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName),
                @"DECLARE @sql NVARCHAR(MAX) = N'';
                  SELECT @sql = @sql + N'ALTER TABLE ' + QUOTENAME(SCHEMA_NAME(schema_id)) + N'.' + QUOTENAME(name) + N' REBUILD WITH (DATA_COMPRESSION = PAGE); '
                  FROM sys.tables WHERE is_ms_shipped = 0;
                  EXEC (@sql);");
        }

        public static void DeleteBackupFile(string backupFileName)
        {
            // A null, empty or missing path does nothing.
            if (!string.IsNullOrEmpty(backupFileName) && File.Exists(backupFileName))
            {
                File.Delete(backupFileName);
            }
        }

        /// <summary>
        /// Moves a database of an earlier instance to the default instance: a backup on the earlier
        /// instance is restored into the default data folder under a free name, its users are tied to
        /// the default instance's logins, and it takes that instance's compatibility level, the latest
        /// schema and an entry in the settings. The earlier database stays as it is. Returns the name.
        /// </summary>
        public static string UpgradeLegacyDatabase(ILocalSqlServerMetadata sourceSqlServer, string sourceDatabaseName, string targetDatabaseName, Action<int> progress)
        {
            BasicLogManager.GetLogger(typeof(PatientBaseSqlServer)).Info(string.Format("PB PatientBaseSqlServer.UpgradeLegacyDatabase() - {0} on {1}", sourceDatabaseName, sourceSqlServer.LocalSqlServerName));

            ILocalSqlServerMetadata defaultServer = LocalSqlServersMetadata.Instance.DefaultServer;
            // A free name is chosen so an existing database on the default instance is never
            // overwritten.
            string newName = DataUtilities.GetAvailableDatabaseName(targetDatabaseName);
            // For example, a new name of Clinic gives Clinic_upgrade.bak in the source instance's
            // data folder.
            string backupFile = Path.Combine(sourceSqlServer.LocalSqlServerDataFolderLocation, newName + "_upgrade.bak");

            // COPY_ONLY keeps this backup out of the source database's backup sequence, and INIT
            // overwrites a leftover file of the same name.
            Execute(AdminConnectionString(sourceSqlServer.LocalSqlServerName, null),
                "BACKUP DATABASE @name TO DISK = @file WITH INIT, COPY_ONLY;",
                Text("name", sourceDatabaseName),
                Text("file", backupFile));
            // Progress goes 30 after the backup, 60 after the restore, 90 after the schema and 100
            // at the end.
            Report(progress, 30);

            // The file is written by the source instance's service but read by the default
            // instance's, so that account is granted access first.
            SetFileUserPermission(backupFile, ServiceAccount(defaultServer.Key), sourceSqlServer.Key);
            string master = AdminConnectionString(defaultServer.LocalSqlServerName, null);
            string dataName = null, logName = null;
            // FILELISTONLY lists the backup's files; the first data file (Type D) and the first
            // log file (Type L) supply the logical names the MOVE clauses need.
            using (var connection = new SqlConnection(master))
            using (var command = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @file;", connection))
            {
                command.Parameters.Add(Text("file", backupFile));
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string type = reader["Type"].ToString();
                        if (type == "D" && dataName == null)
                        {
                            dataName = reader["LogicalName"].ToString();
                        }
                        else if (type == "L" && logName == null)
                        {
                            logName = reader["LogicalName"].ToString();
                        }
                    }
                }
            }

            // MOVE puts the copy into the default patient base data folder under the new name, so
            // the source database's files are untouched. A logical name that was not found stays
            // null and is sent as NULL.
            Execute(master,
                "RESTORE DATABASE @name FROM DISK = @file WITH MOVE @dataName TO @dataFile, MOVE @logName TO @logFile;",
                Text("name", newName),
                Text("file", backupFile),
                Text("dataName", dataName),
                Text("dataFile", Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, newName + ".mdf")),
                Text("logName", logName),
                Text("logFile", Path.Combine(PatientBaseConfig.PatientBaseDataFilesFolder, newName + "_log.ldf")));
            Report(progress, 60);

            // Users of a restored database still carry the old instance's login SIDs; ALTER USER
            // WITH LOGIN rebinds each existing account user to the same-named login here. A
            // missing user is skipped, and with neither present @sql stays empty.
            Execute(AdminConnectionString(defaultServer.LocalSqlServerName, newName),
                @"DECLARE @sql NVARCHAR(MAX) = N'';
                  IF USER_ID(@account) IS NOT NULL
                      SET @sql = N'ALTER USER ' + QUOTENAME(@account) + N' WITH LOGIN = ' + QUOTENAME(@account) + N', DEFAULT_SCHEMA = [dbo]; ';
                  IF USER_ID(@syncAccount) IS NOT NULL
                      SET @sql = @sql + N'ALTER USER ' + QUOTENAME(@syncAccount) + N' WITH LOGIN = ' + QUOTENAME(@syncAccount) + N', DEFAULT_SCHEMA = [dbo];';
                  EXEC (@sql);",
                Text("account", PatientBaseConfig.AccountUsername),
                Text("syncAccount", PatientBaseConfig.SyncAccountUsername));
            SetDatabaseCompatibilityLevel(newName, defaultServer);
            // A new instance named after the copy runs the embedded schema; any exception up to
            // here propagates and skips the backup deletion below.
            new PatientBaseSqlServer(newName).UpdateSchemaToLatestVersion(newName);
            Report(progress, 90);

            // Registering the database makes it appear among the configured databases, which
            // DbStatus searches.
            PatientBaseConfig.AddEntryForExistingDatabase(newName, PatientBaseConfig.PatientBaseDataFolderForMatchingSettings);
            DeleteBackupFile(backupFile);
            Report(progress, 100);

            return newName;
        }

        #endregion

        #region Private Methods

        private string BackupFileName(string databaseName)
        {
            // For example, Clinic in C:\Data gives C:\Data\Clinic.bak.
            return Path.Combine(DbLocation, databaseName + ".bak");
        }

        private static void SetCompany(string connectionString, Guid companyId, string encryptionKey)
        {
            // Users are repointed to the new company before Company is emptied and given its
            // single new row, so every user ends up in that company.
            Execute(connectionString,
                @"UPDATE dbo.Users SET CompanyID = @companyId;
                  DELETE FROM dbo.Company;
                  INSERT INTO dbo.Company (CompanyID, EncryptionKey) VALUES (@companyId, @key);",
                new SqlParameter("companyId", SqlDbType.UniqueIdentifier) { Value = companyId },
                Text("key", encryptionKey));
        }

        /// <summary>
        /// Runs the schema script that this assembly carries, one batch (ended by a GO line) at a time.
        /// </summary>
        private static void RunSchema(string databaseName)
        {
            string script;
            // The script is read whole before any connection is opened.
            using (Stream stream = typeof(PatientBaseSqlServer).Assembly.GetManifestResourceStream(SchemaResourceName))
            using (var reader = new StreamReader(stream))
            {
                script = reader.ReadToEnd();
            }

            using (var connection = new SqlConnection(AdminConnectionString(PatientBaseConfig.SqlServerInstanceName, databaseName)))
            {
                connection.Open();
                // GO is a client-side separator the server rejects, so the script is split at
                // lines holding only GO in any case, surrounded by optional whitespace. For
                // example, two statements separated by a GO line run as two batches.
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    // Empty pieces, such as the text after a final GO, are skipped.
                    if (batch.Trim().Length > 0)
                    {
                        // All batches share one connection; a failing batch throws and stops the
                        // rest, while earlier batches stay applied.
                        using (var command = new SqlCommand(batch, connection) { CommandTimeout = LongCommandTimeout })
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the login with the configured (stored encrypted) password, or gives an existing one
        /// that password; a login or password that is not configured leaves the login alone.
        /// </summary>
        private static void SetLogin(SqlConnection connection, string login, string encryptedPassword, bool create)
        {
            // Decrypted before the check; an empty login name or an empty decrypted password
            // returns without touching the server.
            string password = Decrypt(encryptedPassword);
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                return;
            }

            // An existing login gets ALTER LOGIN; a missing one is created only when @create is 1,
            // otherwise @sql stays NULL and nothing runs. The login is bracketed and the
            // password's single quotes doubled inside the literal.
            using (var command = new SqlCommand(
                @"DECLARE @sql NVARCHAR(MAX) = NULL;
                  IF SUSER_ID(@login) IS NOT NULL
                      SET @sql = N'ALTER LOGIN ' + QUOTENAME(@login) + N' WITH PASSWORD = N''' + REPLACE(@password, N'''', N'''''') + N'''';
                  ELSE IF @create = 1
                      SET @sql = N'CREATE LOGIN ' + QUOTENAME(@login) + N' WITH PASSWORD = N''' + REPLACE(@password, N'''', N'''''') + N''', DEFAULT_DATABASE = [master]';
                  IF @sql IS NOT NULL
                      EXEC (@sql);", connection))
            {
                command.Parameters.Add(Text("login", login));
                command.Parameters.Add(Text("password", password));
                command.Parameters.Add(new SqlParameter("create", SqlDbType.Bit) { Value = create });
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The account of the SQL Server service of an instance, as the attach step names them.
        /// </summary>
        private static string ServiceAccount(int sqlServerKey)
        {
            // Keys 19 and 14 map to the named service accounts; any other key gives the
            // machine-named account.
            switch (sqlServerKey)
            {
                case 19:
                    return @"NT Service\MSSQL$PATIENTBASE_2019";
                case 14:
                    return @"NT Service\MSSQL$PATIENTBASE_2014";
                default:
                    return "SQLServerMSSQLUser$" + Environment.MachineName + "$PATIENTBASE";
            }
        }

        private static string Decrypt(string encryptedValue)
        {
            // The key is kept as base64 in the resources and decoded on every call.
            return SecurityUtil.DecryptFromBase64String(encryptedValue, Convert.FromBase64String(Properties.Resources.EncryptionKey));
        }

        private static string AdminConnectionString(string sqlServerInstanceName, string databaseName)
        {
            // Every admin connection starts from the instance's master connection string with the
            // admin credentials; a database name only replaces the initial catalog.
            var builder = new SqlConnectionStringBuilder(GetConnectionStringToMasterDatabase(PatientBaseConfig.AdminAccountUsername, PatientBaseConfig.AdminAccountPassword, sqlServerInstanceName));
            if (databaseName != null)
            {
                builder.InitialCatalog = databaseName;
            }

            return builder.ConnectionString;
        }

        private static SqlParameter Text(string name, string value)
        {
            // A null value becomes DBNull, so the server sees NULL rather than an unset parameter.
            return new SqlParameter(name, SqlDbType.NVarChar, 4000) { Value = (object)value ?? DBNull.Value };
        }

        private static void Execute(string connectionString, string sql, params SqlParameter[] parameters)
        {
            // A new connection per call; parameters are attached before it opens, and both are
            // disposed even when the command throws.
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection) { CommandTimeout = LongCommandTimeout })
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private static void Report(Action<int> progress, int value)
        {
            // A null callback means no progress is reported.
            if (progress != null)
            {
                progress(value);
            }
        }

        #endregion
    }
}
