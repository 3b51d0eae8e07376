/*
 * Read-only views of a local SQL Server instance and the databases on it. ILocalSqlServerMetadata
 * reports its data folder, compatibility setting and connection-attempt results. It gives its
 * databases as a string-keyed dictionary of ILocalDatabaseMetadata and returns one of them as the
 * active database. Each database entry carries its name, id, size, status, dates and cloud flag.
 */
using Zenrovio.PatientBase.Config;
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common
{
    public interface ILocalDatabaseMetadata
    {
        string DatabaseName { get; }
        int DatabaseId { get; }
        DateTime? CreateDate { get; }
        double? DatabaseSizeInMB { get; }
        bool? IsCloudEnabled { get; }
        DbStatus DatabaseStatus { get; }
        DateTime? LastModifiedDate { get; }
        string WebAdminComputerFriendlyName { get; }
    }

    public interface ILocalSqlServerMetadata
    {
        int Key { get; }
        string LocalSqlServerName { get; }
        string LocalSqlServerDataFolderLocation { get; }
        int LocalSqlServerDatabaseCompatabliltySetting { get; }
        bool CanConnectToThisLocalSqlServer { get; }
        int? ConnectionAttemptErrorCode { get; }
        int? ConnectionAttemptErrorCount { get; }
        bool? IsDefaultSqlServerInstance { get; }
        bool? IsPreUpgradedDefaultSqlServerInstance { get; }

        /// <summary>
        /// The dictionary is read-only, so callers cannot add or remove entries through this
        /// property.
        /// </summary>
        IReadOnlyDictionary<string, ILocalDatabaseMetadata> LocalSqlServerDatabases { get; }

        void RefreshDatabaseList();

        ILocalDatabaseMetadata GetActiveDatabase();
    }
}
