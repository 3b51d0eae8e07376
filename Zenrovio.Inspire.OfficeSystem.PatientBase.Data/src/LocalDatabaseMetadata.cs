/*
 * Holds descriptive values for one local database as plain settable properties with no logic:
 * name, numeric id, status, and optional creation date, size in megabytes, cloud flag,
 * last-modified time and a computer friendly name.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.PatientBase.Config;
using System;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data
{
    public class LocalDatabaseMetadata : ILocalDatabaseMetadata
    {
        public string DatabaseName { get; set; }

        public int DatabaseId { get; set; }

        public DateTime? CreateDate { get; set; }

        public double? DatabaseSizeInMB { get; set; }

        public bool? IsCloudEnabled { get; set; }

        public DateTime? LastModifiedDate { get; set; }

        public DbStatus DatabaseStatus { get; set; }

        public string WebAdminComputerFriendlyName { get; set; }
    }
}
