/*
 * Creates the database together with its first admin user, adds and switches databases, and
 * removes them all. It also reports the startup operation and a database to upgrade at start.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface ISqlDatabaseManager
    {
        void CreateDatabase(string adminUsername, string adminPassword, string adminFirstName, string adminLastName);

        void AddDatabase(string databaseName);

        void UseDatabase(string dbName);

        StartupOperation GetStartOperation();

        void RemoveAllDatabases();

        ILocalDatabaseMetadata DatabaseToUpgradeAtStart { get; }
        bool? MultipleInactiveDatabasesToUpgradeAtStart { get; }
    }
}
