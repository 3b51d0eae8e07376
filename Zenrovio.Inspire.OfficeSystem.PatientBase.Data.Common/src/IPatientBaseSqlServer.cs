/*
 * Operations on a named local SQL Server database: create, schema update, admin user, encryption
 * key, drop, preparation for initial sync or import, cloud flag, and backup and restore. It also
 * exposes the database's location, name, status and a load-error flag.
 */
using Zenrovio.PatientBase.Config;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface IPatientBaseSqlServer
    {
        string DbLocation { get; }

        string DbName { get; }

        DbStatus DbStatus { get; }

        bool ErrorLoadingData { get; }

        void CreateDatabase(string databaseName);

        void UpdateSchemaToLatestVersion(string databaseName);

        void AddAdminUser(string databaseName, string adminUsername, string adminPassword, string adminFirstName,
            string adminLastName);

        void AddEncryption(string databaseName, string encryptionKey);

        void DropDatabase(string databaseName);

        void PrepareForInitialSync(System.Guid companyId, System.Guid machineKey, string encryptionKey, string databaseName);

        void PrepareForImport(System.Guid companyId, string encryptionKey);

        void SetAsCloudEnabled(string databaseName);

        string DoBackup(string databaseName);

        void DoRestore(string databaseName);

        /// <summary>
        /// This overload also names the database file to restore from, while the other takes only
        /// the database name.
        /// </summary>
        void DoRestore(string databaseFileName, string databaseName);
    }
}
