/*
 * Static entry point for PatientBase configuration. The static constructor derives fixed folder
 * and file paths under the common application data folder. Run-time settings live in a
 * PatientBaseSettings object, loaded lazily from the XML settings file through
 * PersistedSettingsHelper. Every setter or database-entry operation here changes that object and
 * then saves the whole file. Credentials, environment and service values come from
 * PatientBaseStaticSettings, which reads GetAppSetting: first the application's own config, then
 * PatientBase.config in the config folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;
using Zenrovio.PatientBase.Config.Properties;

namespace Zenrovio.PatientBase.Config
{
	public static class PatientBaseConfig
    {
        public static readonly string PatientBaseConfigFolder;
        public static readonly string PatientBaseDataFolder;
        /// <summary>
        /// The data-folder pattern with its leading "{0}\" removed. DbLocation values are compared
        /// with it to decide which database entries count as being in the current location.
        /// </summary>
        public static readonly string PatientBaseDataFolderForMatchingSettings;
        private static readonly string ZenrovioLaboratoriesFolder;
        private static readonly string PatientBaseSettingsFile;

        /// <summary>
        /// Null until first read through the PatientBaseSettings property;
        /// ReloadSettingsFromStorage replaces it.
        /// </summary>
        private static PatientBaseSettings _patientBaseSettings;
        /// <summary>
        /// The appSettings of the alternative config file, opened on the first lookup that misses
        /// the application config and cached after that, so later edits to that file are not picked
        /// up.
        /// </summary>
        private static AppSettingsSection m_appSettingsSection;
        // file PatientBase.config is a good alternative since it avoids the 'Elevate' pop-up on PB server's PC
        private static readonly string AltConfigFile;
        /// <summary>
        /// Null until the first lookup that misses the application config. The File.Exists result
        /// is then kept for the life of the process, so a file created later is not seen.
        /// </summary>
        private static bool? _altSettingsFileExists;
        public static readonly string SqlServerInstanceName;
        /// <summary>
        /// The placeholders are, in order, server, database name, user ID and password.
        /// </summary>
        public const string BaseConnectionString = @"Server={0};TrustServerCertificate=True;Database={1};User ID={2};Password={3}";



        /// <summary>
        /// Each path builds on the one before, so the order of assignments matters: the config
        /// folder sits under the laboratories folder, and the settings file and alternative config
        /// file sit inside the config folder.
        /// </summary>
        static PatientBaseConfig()
        {
            ZenrovioLaboratoriesFolder = string.Format(CultureInfo.InvariantCulture, @"{0}\Zenrovio Laboratories", System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData));

            PatientBaseConfigFolder = string.Format(CultureInfo.InvariantCulture, @"{0}\PatientBase", ZenrovioLaboratoriesFolder);

            PatientBaseSettingsFile = string.Format(CultureInfo.InvariantCulture, @"{0}\PatientBaseSettings.xml", PatientBaseConfigFolder);

            // WindowsOsVersion.PBDataFolder is a format pattern whose {0} receives the config
            // folder.
            PatientBaseDataFolder = string.Format(CultureInfo.InvariantCulture, WindowsOsVersion.PBDataFolder, PatientBaseConfigFolder);

            // Removing the "{0}\" prefix leaves the part of the pattern after the config folder; a
            // pattern of the form {0}\X gives X.
            PatientBaseDataFolderForMatchingSettings = string.Format(CultureInfo.InvariantCulture,
                WindowsOsVersion.PBDataFolder.Replace(@"{0}\", ""));

            AltConfigFile = string.Format(CultureInfo.InvariantCulture, @"{0}\PatientBase.config", PatientBaseConfigFolder);
            SqlServerInstanceName = string.Format(CultureInfo.InvariantCulture, WindowsOsVersion.SqlServerInstanceName);
        }

        /// <summary>
        /// Loads on first access. When the file is missing, PersistedSettingsHelper creates and
        /// saves a default one, so every path returns an instance.
        /// </summary>
        private static PatientBaseSettings PatientBaseSettings
        {
            get
            {
                if (_patientBaseSettings == null) // allow to be reloaded
                {
                    _patientBaseSettings = PersistedSettingsHelper<PatientBaseSettings>.Load(PatientBaseConfig.PatientBaseSettingsFile);
                }
                return _patientBaseSettings;
            }
        }

        /// <summary>
        /// Always rereads the file and discards unsaved in-memory changes. Objects obtained
        /// earlier, such as SyncSettings or the Databases list, still belong to the old instance.
        /// </summary>
        public static void ReloadSettingsFromStorage()
        {
            _patientBaseSettings = PersistedSettingsHelper<PatientBaseSettings>.Load(PatientBaseConfig.PatientBaseSettingsFile);
        }

        /// <summary>
        /// An app setting overrides the derived data folder; PatientBaseDataFolder is returned when
        /// neither config defines the key.
        /// </summary>
        public static string PatientBaseDataFilesFolder
        {
            get
            {
                string appSetting = GetAppSetting("PatientBaseDataFilesFolder");
                return appSetting ?? PatientBaseDataFolder;
            }
        }

        /// <summary>
        /// Each credential is resolved and cached by PatientBaseStaticSettings on its first read.
        /// </summary>
        public static string AccountUsername { get { return PatientBaseStaticSettings.AccountUsername; } }
        public static string AccountPassword { get { return PatientBaseStaticSettings.AccountPassword; } }
        public static string AdminAccountUsername { get { return PatientBaseStaticSettings.AdminAccountUsername; } }
        public static string AdminAccountPassword { get { return PatientBaseStaticSettings.AdminAccountPassword; } }
        public static string SyncAccountUsername { get { return PatientBaseStaticSettings.SyncAccountUsername; } }
        public static string SyncAccountPassword { get { return PatientBaseStaticSettings.SyncAccountPassword; } }
        public static string SaAccountUsername { get { return PatientBaseStaticSettings.SaAccountUsername; } }
        public static string SaAccountPassword { get { return PatientBaseStaticSettings.SaAccountPassword; } }


        /// <summary>
        /// The setter writes the value and saves the entire settings file at once; StartupDelay and
        /// the two database command properties below work the same way.
        /// </summary>
        public static int SyncInterval
        {
            get { return PatientBaseSettings.SyncSettings.SyncInterval; }
            set
            {
                PatientBaseSettings.SyncSettings.SyncInterval = value;
                PatientBaseSettings.Save();
            }
        }

        public static int StartupDelay
        {
            get { return PatientBaseSettings.SyncSettings.StartupDelay; }
            set
            {
                PatientBaseSettings.SyncSettings.StartupDelay = value;
                PatientBaseSettings.Save();
            }
        }

        public static int DatabaseCommandTimeout
        {
            get { return PatientBaseSettings.DatabaseCommandTimeout; }
            set
            {
                PatientBaseSettings.DatabaseCommandTimeout = value;
                PatientBaseSettings.Save();
            }
        }

        public static int DatabaseCommandMaxRetries
        {
            get { return PatientBaseSettings.DatabaseCommandMaxRetries; }
            set
            {
                PatientBaseSettings.DatabaseCommandMaxRetries = value;
                PatientBaseSettings.Save();
            }
        }

        /// <summary>
        /// Returns the live object, so changes made directly to its properties are not persisted
        /// until something calls Save.
        /// </summary>
        public static SyncSettings SyncSettings
        {
            get { return PatientBaseSettings.SyncSettings; }
        }

        public static string Environment { get { return PatientBaseStaticSettings.Environment; } }

        public static string LocationServiceUrl { get { return PatientBaseStaticSettings.LocationServiceUrl; } }

        public static string CloudConnectionString { get { return PatientBaseStaticSettings.CloudConnectionString; } }

        /// <summary>
        /// Contains entries for all locations; DatabasesInLocation narrows them to the current one.
        /// </summary>
        public static List<DatabaseSettingsInfo> Databases
        {
            get { return PatientBaseSettings.Databases; }
        }

        public static List<DatabaseSettingsInfo> DatabasesInLocation
        {
            get { return PatientBaseSettings.DatabasesInLocation; }
        }

        /// <summary>
        /// Looks only at entries in the current location and returns the name of the first Active
        /// one, or an empty string when none is Active.
        /// </summary>
        public static string ActiveDatabaseName
        {
            get
            {
                var activeDb = PatientBaseSettings.DatabasesInLocation.FirstOrDefault(database => database.Status == DbStatus.Active);
                if (activeDb != null)
                {
                    return activeDb.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Adds a Create-status entry in the current location. AddDatabase throws ArgumentException
        /// on a duplicate name there or when a Create entry already exists, and in that case
        /// nothing is saved.
        /// </summary>
        public static void AddDatabaseEntry(string name)
        {
            PatientBaseSettings.AddDatabase(name);
            PatientBaseSettings.Save();
        }

        /// <summary>
        /// Tracks a database that already exists at dbLocation as Inactive; it throws if that name
        /// is already tracked at that location.
        /// </summary>
        public static void AddEntryForExistingDatabase(string name, string dbLocation)
        {
            PatientBaseSettings.AddDatabase(name, dbLocation, true);
            PatientBaseSettings.Save();
        }

        public static void RemoveCreateStatusDatabaseEntry()
        {
            PatientBaseSettings.RemoveCreateStatusDatabaseEntry();
            PatientBaseSettings.Save();
        }

        public static void RemoveDatabaseEntry(string name, string dbLocation)
        {
            PatientBaseSettings.RemoveDatabaseEntry(name, dbLocation);
            PatientBaseSettings.Save();
        }

        /// <summary>
        /// Clears entries for every location, not only the current one.
        /// </summary>
        public static void RemoveAllDatabaseEntries()
        {
            PatientBaseSettings.RemoveAllDatabaseEntries();
            PatientBaseSettings.Save();
        }

        /// <summary>
        /// PatientBaseSettings.ActivateDatabase decides how the other entries' statuses change and
        /// when a new entry is added.
        /// </summary>
        public static void ActivateDatabase(string name)
        {
            PatientBaseSettings.ActivateDatabase(name);
            PatientBaseSettings.Save();
        }

        public static void MarkDatabaseForUse(string name)
        {
            PatientBaseSettings.MarkDatabaseForUse(name);
            PatientBaseSettings.Save();
        }

        /// <summary>
        /// Null or empty input gives an empty string. Otherwise SqlConnectionStringBuilder parses
        /// the string and throws ArgumentException if it is malformed. The password is replaced by
        /// asterisks, and a Password key is added even when the input had none.
        /// </summary>
        public static string StripPasswordFromConnectionString(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                return string.Empty;
            }

            var builder = new SqlConnectionStringBuilder(connectionString)
            {
                Password = "**********"
            };

            return builder.ToString();
        }

        /// <summary>
        /// Returns null when neither source defines the key. A key absent from the application
        /// config but present in PatientBase.config returns the latter's value; the application
        /// config wins when both define it.
        /// </summary>
        public static string GetAppSetting(string key)
        {
            var value = ConfigurationManager.AppSettings[key];
            if (value != null)
                return value;

            if (!_altSettingsFileExists.HasValue)
                _altSettingsFileExists = File.Exists(AltConfigFile);
            if (_altSettingsFileExists.Value)
            {
                if (m_appSettingsSection == null)
                {
                    var exeConfig = new ExeConfigurationFileMap() {ExeConfigFilename = AltConfigFile};
                    m_appSettingsSection = ConfigurationManager.OpenMappedExeConfiguration(exeConfig, ConfigurationUserLevel.None).AppSettings;
                }
                var keyValueConfigurationElement = m_appSettingsSection.Settings[key];
                // A key that is present but has a null value falls through to null.
                if (keyValueConfigurationElement != null && keyValueConfigurationElement.Value != null)
                    return keyValueConfigurationElement.Value;
            }
            return null;
        }
    }
}
