/*
 * Keeps updater settings in a lazily loaded persisted-settings object, stored as Settings.xml in a
 * DataUnits folder under the common application data area. Each public property setter writes
 * through to that object and saves it at once. Save creates the needed folders and the updater's
 * common config with permissions if they are missing. It then refreshes the version, manufacturer,
 * language, account and country values from the running application and saves again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Translation;

namespace UpdaterSettingsFiles
{
    internal static class UpdaterSettings
    {
        /// <summary>
        /// Paths are built once from the common application data folder. DataUnits and its
        /// Settings.xml sit inside the laboratories folder, while the updater's Common.config has a
        /// separate folder beside it.
        /// </summary>
        private static readonly string ZenrovioLaboratoriesFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Zenrovio Laboratories", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        private static readonly string DataUnitsFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\DataUnits", ZenrovioLaboratoriesFolder);
        private static readonly string DataUnitSettingsFile = string.Format(CultureInfo.InvariantCulture, "{0}\\Settings.xml", DataUnitsFolder);
        private static readonly string InspireUpdaterFolder = string.Format(CultureInfo.InvariantCulture, "{0}\\Inspire Updater", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
        private static readonly string CommonSettingsFile = string.Format(CultureInfo.InvariantCulture, "{0}\\Common.config", InspireUpdaterFolder);

        /// <summary>
        /// Cached instance, null until the first read of PersistedSettings loads it from the
        /// settings file.
        /// </summary>
        private static Zenrovio.Inspire.Main.PersistedSettings persistedSettings;

        /// <summary>
        /// Every setter saves immediately, so assigning several properties in a row writes the file
        /// once per assignment.
        /// </summary>
        public static bool CheckForUpdatesFromInternet
        {
            get { return PersistedSettings.CheckForUpdatesFromInternet; }
            set
            {
                PersistedSettings.CheckForUpdatesFromInternet = value;
                PersistedSettings.Save();
            }
        }

        /// <summary>
        /// Save builds this value from the assembly version string, or from the configured
        /// application version as a fallback.
        /// </summary>
        public static Zenrovio.Inspire.Main.ModuleVersion InspireVersion
        {
            get { return PersistedSettings.InspireVersion; }
            set
            {
                PersistedSettings.InspireVersion = value;
                PersistedSettings.Save();
            }
        }

        public static string Manufacturer
        {
            get { return PersistedSettings.Manufacturer; }
            set
            {
                PersistedSettings.Manufacturer = value;
                PersistedSettings.Save();
            }
        }

        public static string TargetAudience
        {
            get { return PersistedSettings.TargetAudience; }
            set
            {
                PersistedSettings.TargetAudience = value;
                PersistedSettings.Save();
            }
        }

        public static string Locale
        {
            get { return PersistedSettings.Locale; }
            set
            {
                PersistedSettings.Locale = value;
                PersistedSettings.Save();
            }
        }

        public static string BillToAccountNumber
        {
            get { return PersistedSettings.BillToAccountNumber; }
            set
            {
                PersistedSettings.BillToAccountNumber = value;
                PersistedSettings.Save();
            }
        }

        public static string ShipToAccountNumber
        {
            get { return PersistedSettings.ShipToAccountNumber; }
            set
            {
                PersistedSettings.ShipToAccountNumber = value;
                PersistedSettings.Save();
            }
        }

        public static string Country
        {
            get { return PersistedSettings.Country; }
            set
            {
                PersistedSettings.Country = value;
                PersistedSettings.Save();
            }
        }

        /// <summary>
        /// Reads a settings object from the given file through the updater's generic helper and
        /// returns it; the result is not stored in the cache.
        /// </summary>
        internal static Zenrovio.Inspire.Main.PersistedSettings Load(string preferencesFileName)
        {
            return Zenrovio.nFusionUpdater.Common.PersistedSettingsHelper<Zenrovio.Inspire.Main.PersistedSettings>.Load(preferencesFileName);
        }

        /// <summary>
        /// Each folder gets permissions only when it is created here; a folder that already exists
        /// keeps its current access rules.
        /// </summary>
        public static void Save()
        {
            // Make sure the folder exists
            if (!Directory.Exists(ZenrovioLaboratoriesFolder))
            {
                Directory.CreateDirectory(ZenrovioLaboratoriesFolder);
                SetFolderPermissions(ZenrovioLaboratoriesFolder);
            }
            if (!Directory.Exists(DataUnitsFolder))
            {
                Directory.CreateDirectory(DataUnitsFolder);
                SetFolderPermissions(DataUnitsFolder);
            }
            if (!Directory.Exists(InspireUpdaterFolder))
            {
                Directory.CreateDirectory(InspireUpdaterFolder);
                SetFolderPermissions(InspireUpdaterFolder);
            }

            // Permissions on Common.config are set only after the Configuration calls, which the
            // file depends on existing first.
            if (!File.Exists(CommonSettingsFile))
            {
                Guid dummy = Configuration.ClientId; // This forces a write to the Common config file, we don't this value.
                string dummy2 = Configuration.ClientId2; // This forces a ClientId2 to be written to the Common config file, we don't use this value.
                Configuration.CheckForUpdatesFromInternet = true;
                SetFilePermissions(CommonSettingsFile);
            }

            var shippingPref = new ShippingTabUserPreferencesFacade();
            var generalPref = new GeneralTabUserPreferencesFacade();

            // Build the settings file
            var dataUnitSettingsFileExists = File.Exists(DataUnitSettingsFile);

            UpdaterSettings.Load(DataUnitSettingsFile);

            // Only a missing settings file triggers the invisible-updater check; later runs keep
            // the stored choice.
            if (!dataUnitSettingsFileExists)
            {
                // Check for Internet Updates if we are running Inspire the first time.
                CheckForUpdatesFromInternet = UpdaterDirector.IsInvisibleUpdaterAvailable();
            }

            // Falls back to Configuration.ApplicationVersion when the assembly reports the
            // unknown-version marker.
            var inspireAssemblyVersion = new VersionNumberProvider().InspireAssemblyVersion;
            if (inspireAssemblyVersion.Equals(VersionNumberProvider.UnknownVersion))
                inspireAssemblyVersion = Configuration.ApplicationVersion.ToString();
            InspireVersion = new Zenrovio.Inspire.Main.ModuleVersion(inspireAssemblyVersion);

            Manufacturer = PFSVersionManager.Instance.Manufacturer;
            TargetAudience = TranslationManager.TargetAudience;
            Locale = TranslationManager.Locale;
            BillToAccountNumber = shippingPref.BillToAccountNumber;
            ShipToAccountNumber = shippingPref.ShipToAccountNumber;
            Country = generalPref.Country;

            // Runs after the property setters above, each of which has already called
            // PersistedSettings.Save.
            SetFilePermissions(DataUnitSettingsFile);

            PersistedSettings.Save();
        }

        /// <summary>
        /// Case-insensitive, culture-invariant comparison with the current translation target
        /// audience; returns true only when they match.
        /// </summary>
        private static bool IsCurrentTargetAudience(string targetAudience)
        {
            return string.Compare(TranslationManager.TargetAudience, targetAudience, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Same comparison as IsCurrentTargetAudience, applied to the current translation locale.
        /// </summary>
        private static bool IsCurrentLocale(string locale)
        {
            return string.Compare(TranslationManager.Locale, locale, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Get loads from Settings.xml only while the cache is null; the setter replaces the cache,
        /// and assigning null forces a reload on the next read.
        /// </summary>
        private static Zenrovio.Inspire.Main.PersistedSettings PersistedSettings
        {
            get
            {
                if (persistedSettings == null)
                {
                    persistedSettings = Zenrovio.Inspire.Main.PersistedSettings.Load(DataUnitSettingsFile);
                }
                return persistedSettings;
            }

            set { persistedSettings = value; }
        }

        /// <summary>
        /// Builds a new descriptor with one allow rule that gives full control to the group named
        /// by SidTranslator.EveryoneGroupName, and applies it to the file.
        /// </summary>
        private static void SetFilePermissions(string fileName)
        {
            var security = new FileSecurity();
            security.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow));

            File.SetAccessControl(fileName, security);
        }

        /// <summary>
        /// Same single full-control rule as SetFilePermissions, applied to a directory.
        /// </summary>
        private static void SetFolderPermissions(string folderName)
        {
            var security = new DirectorySecurity();
            security.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.FullControl, AccessControlType.Allow));

            Directory.SetAccessControl(folderName, security);
        }
    }
}
