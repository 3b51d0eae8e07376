/*
 * Describes one local SQL Server instance: its name, data folder, compatibility setting,
 * connection-attempt outcome and default-instance flags, plus its databases keyed by string.
 * RefreshDatabaseList reloads that dictionary through LocalSqlServersMetadata, and
 * GetActiveDatabase picks the first entry whose status is Active.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    public class LocalSqlServerMetadata : ILocalSqlServerMetadata
    {
        public int Key { get; set; }
        public string LocalSqlServerName { get; set; }
        public string LocalSqlServerDataFolderLocation { get; set; }
        public int LocalSqlServerDatabaseCompatabliltySetting { get; set; }
        public bool CanConnectToThisLocalSqlServer { get; set; }
        public int? ConnectionAttemptErrorCode { get; set; }
        public int? ConnectionAttemptErrorCount { get; set; }
        public bool? IsDefaultSqlServerInstance { get; set; }
        public bool? IsPreUpgradedDefaultSqlServerInstance { get; set; }
        public IReadOnlyDictionary<string, ILocalDatabaseMetadata> LocalSqlServerDatabases { get; set; }

        public void RefreshDatabaseList()
        {
            // Replaces the whole dictionary rather than merging into it. Code holding the old
            // reference keeps the old snapshot.
            LocalSqlServerDatabases = LocalSqlServersMetadata.GetDatabasesOnSqlInstance(this);
        }

        public ILocalDatabaseMetadata GetActiveDatabase()
        {
            // Returns null when no database is Active. It throws a NullReferenceException when
            // LocalSqlServerDatabases has never been assigned. With several Active entries, the
            // one returned follows the dictionary's enumeration order, which is not defined.
            return LocalSqlServerDatabases.Values.Where(x => x.DatabaseStatus == DbStatus.Active).FirstOrDefault();
        }
    }  
}
