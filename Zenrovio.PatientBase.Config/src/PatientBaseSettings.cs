/*
 * Holds the persisted PatientBase settings: the tracked databases with their locations and
 * statuses, the sync settings, and the database command timeout and retry count. XmlSerializer
 * reads and writes it through PersistedSettingsHelper, and the field initializers supply defaults
 * for values missing from the file. Most database operations touch only entries whose DbLocation
 * equals PatientBaseConfig.PatientBaseDataFolderForMatchingSettings. AddDatabase keeps a name
 * unique within a location and refuses a second Create entry. The mutating methods do not save;
 * PatientBaseConfig calls Save after each one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System;
using System.Globalization;

namespace Zenrovio.PatientBase.Config
{
    public class PatientBaseSettings : IPersistedSettings, IPatientBaseSettings
    {
        private const int _defaultDatabaseCommandTimeout = 120;

        private readonly List<DatabaseSettingsInfo> _databases = new List<DatabaseSettingsInfo>();
        private SyncSettings _syncSettings = new SyncSettings();
        private int _databaseCommandTimeout = _defaultDatabaseCommandTimeout;
        private int _databaseCommandMaxRetries = 3;

        /// <summary>
        /// The property is get-only, so XmlSerializer fills this existing list when loading instead
        /// of replacing it.
        /// </summary>
        public List<DatabaseSettingsInfo> Databases
        {
            get { return _databases; }
        }

        /// <summary>
        /// Not serialized. Each read builds a new list, but its items are the same objects as in
        /// Databases: status changes made through it are kept, while adding to or removing from the
        /// returned list has no effect.
        /// </summary>
        [XmlIgnore]
        public List<DatabaseSettingsInfo> DatabasesInLocation
        {
            get
            {
                return (from d in _databases where d.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings select d).ToList();
            }
        }

        public SyncSettings SyncSettings
        {
            get { return _syncSettings; }
            set { _syncSettings = value; }
        }

        public int DatabaseCommandTimeout
        {
            get
            {
                return _databaseCommandTimeout;
            }
            set
            {
                _databaseCommandTimeout = value;
            }
        }

        public int DatabaseCommandMaxRetries
        {
            get
            {
                return _databaseCommandMaxRetries;
            }
            set
            {
                _databaseCommandMaxRetries = value;
            }
        }
        /// <summary>
        /// Null in files written before version 2; NeedsResavingAfterLoading uses this to upgrade
        /// them.
        /// </summary>
        public int? Version { get; set; }

        /// <summary>
        /// Set by PersistedSettingsHelper after loading and used as the save path; it is not
        /// written to the file.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        public void Save()
        {
            Config.PersistedSettingsHelper<PatientBaseSettings>.Save(this);
        }

        /// <summary>
        /// PersistedSettingsHelper.Load calls this after every load and saves when it returns true.
        /// A fresh default instance also has no Version, so it is upgraded and saved too.
        /// </summary>
        public bool NeedsResavingAfterLoading()
        {
            // From version 2 we added new settings
            if (!Version.HasValue)
            {
                DatabaseCommandTimeout = _defaultDatabaseCommandTimeout;
                // Sets 3600, overriding whatever the file held.
                this.SyncSettings.SyncProviderCommandTimeout = 60 * 60;
                Version = 2;
                return true;
            }

            return false;
        }

        /// <summary>
        /// With "A" already in the current location, AddDatabase("A") throws. AddDatabase("B",
        /// true) adds B as Inactive even when a Create entry exists, because the Create check runs
        /// only on the other path.
        /// </summary>
        public void AddDatabase(string name, bool alreadyExists = false)
        {
            var existingDb = _databases.FirstOrDefault(db => db.Name == name && db.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings);
            if (existingDb != null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A database already exists with the name {0}. Choose a different name for your database.", name), nameof(name));

            if (alreadyExists)
            {
                var newDbPutInToTracking = new DatabaseSettingsInfo {Name = name, Status = DbStatus.Inactive, DbLocation = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings};
                _databases.Add(newDbPutInToTracking);
                return;
            }

            if (_databases.FirstOrDefault(db => db.Status == DbStatus.Create && db.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings) != null)
                throw new ArgumentException("A database already exists with the status of Create. Only one database can have that status.");

            var db2 = new DatabaseSettingsInfo { Name = name, Status = DbStatus.Create, DbLocation = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings };
            _databases.Add(db2);
        }

        /// <summary>
        /// The name check and the tracked entry use dbLocation, while the Create-status check and
        /// the new Create entry use the current location.
        /// </summary>
        public void AddDatabase(string name, string dbLocation, bool alreadyExists = false)
        {
            var existingDb = _databases.FirstOrDefault(db => db.Name == name && db.DbLocation == dbLocation);
            if (existingDb != null)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "A database already exists with the name {0}. Choose a different name for your database.", name), nameof(name));

            if (alreadyExists)
            {
                var newDbPutInToTracking = new DatabaseSettingsInfo { Name = name, Status = DbStatus.Inactive, DbLocation = dbLocation };
                _databases.Add(newDbPutInToTracking);
                return;
            }

            if (_databases.FirstOrDefault(db => db.Status == DbStatus.Create && db.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings) != null)
                throw new ArgumentException("A database already exists with the status of Create. Only one database can have that status.");

            var db2 = new DatabaseSettingsInfo { Name = name, Status = DbStatus.Create, DbLocation = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings };
            _databases.Add(db2);
        }

        /// <summary>
        /// Removes at most one entry: the first Create entry in the current location.
        /// </summary>
        public void RemoveCreateStatusDatabaseEntry()
        {
            var db = _databases.FirstOrDefault(d => d.Status == DbStatus.Create && d.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings);

            if (db != null)
            {
                _databases.Remove(db);
            }
        }

        /// <summary>
        /// Matches on both name and location, and does nothing when no entry matches.
        /// </summary>
        public void RemoveDatabaseEntry(string name, string dbLocation)
        {
            var db = _databases.FirstOrDefault(d => d.Name == name && d.DbLocation == dbLocation);

            if (db != null)
            {
                _databases.Remove(db);
            }
        }

        public void RemoveAllDatabaseEntries()
        {
            if (_databases != null)
            {
                _databases.Clear();
            }
        }

        /// <summary>
        /// When the name is found, every entry in the current location becomes Inactive, including
        /// any Use or Create entry, and then the target becomes Active. For example, with A Active
        /// and B Inactive, ActivateDatabase("B") leaves A Inactive and B Active. When the name is
        /// missing, an empty location gets a new Active entry; otherwise a plain Exception is
        /// thrown.
        /// </summary>
        public void ActivateDatabase(string name)
        {
            var db = DatabasesInLocation.FirstOrDefault(database => database.Name == name);

            if (db != null)
            {
                foreach (var database in _databases)
                {
                    if (database.DbLocation == PatientBaseConfig.PatientBaseDataFolderForMatchingSettings)
                    {
                        database.Status = DbStatus.Inactive;
                    }
                }

                db.Status = DbStatus.Active;
            }
            else
            {
                if (DatabasesInLocation.Count == 0)
                {
                    var dbSettingsInfo = new DatabaseSettingsInfo { Name = name, Status = DbStatus.Active, DbLocation = PatientBaseConfig.PatientBaseDataFolderForMatchingSettings };
                    _databases.Add(dbSettingsInfo);
                }
                else
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, "No database named {0} could be found to activate", name));
            }
        }

        /// <summary>
        /// Entries in the current location that are not Active become Inactive, then the target
        /// becomes Use. For example, with A Active, B Use and C Inactive, MarkDatabaseForUse("C")
        /// gives A Active, B Inactive and C Use. If the target is the Active entry, it becomes Use
        /// and no Active entry remains.
        /// </summary>
        public void MarkDatabaseForUse(string name)
        {
            var db = DatabasesInLocation.FirstOrDefault(database => database.Name == name);

            if (db != null)
            {
                foreach (var database in DatabasesInLocation.Where(d => !(d.Status == DbStatus.Active)))
                {
                    database.Status = DbStatus.Inactive;
                }

                db.Status = DbStatus.Use;
            }
            else
                throw new Exception(string.Format(CultureInfo.InvariantCulture, "No database named {0} could be found to mark for use", name));
        }
    }
}
