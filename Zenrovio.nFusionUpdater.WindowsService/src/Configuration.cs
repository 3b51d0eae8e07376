/*
 * Gathers the Windows service's settings into one static point of access. Constant names, file
 * paths under the shared configuration base path and the IPC endpoint are fixed when the type
 * initialises. The general properties pass every read and write straight through to
 * Common.Configuration and keep nothing here. The persisted settings, including the lists of
 * unchecked and hidden update IDs, live in one PersistedSettings object that is loaded from
 * Service.config on first use and shared by every member. Each change is saved at once.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
    internal static class Configuration
    {
        #region Fields/Constants

        internal const string ApplicationName = "Inspire Updater";

        /// <summary>
        /// Read once from the shared configuration when this type initialises, and not refreshed
        /// afterwards.
        /// </summary>
        internal readonly static Version ApplicationVersion = Common.Configuration.ApplicationVersion;

        /// <summary>
        /// The minimum threshold for an Inspire Setup to be downloaded.
        /// </summary>
        internal const int MinInspireUpdateFileSize = 471859200;// 450 MB

        internal const string InspireSetupDirectory = "InspireSetup";

        internal const string InspireSetupFileName = "setup.exe";

        /// <summary>
        /// These paths are combined once when the type initialises, so a later change to
        /// ConfigurationBasePath does not move them.
        /// </summary>
        internal readonly static string UpdatesStoreLocation = Path.Combine(
            Common.Configuration.ConfigurationBasePath,
            "UpdatesDatabase.xml");

		internal readonly static string ApplicationRegistryLocation = Path.Combine(
			Common.Configuration.ConfigurationBasePath,
			"ApplicationRegistry.xml");

        internal readonly static string DownloadManagerStateLocation = Path.Combine(
            Common.Configuration.ConfigurationBasePath,
            "DownloadManagerState.xml");

        internal readonly static string SessionFileLocation = Path.Combine(
            Common.Configuration.ConfigurationBasePath,
            "session.xml");

        /// <summary>
        /// Used only by TestMode, which checks whether this file exists.
        /// </summary>
        private static readonly string TestModeFileLocation = Path.Combine(
            Common.Configuration.ConfigurationBasePath,
            "UpdaterTesting.txt");

        internal readonly static string DefaultDownloadDirectory = Common.Configuration.DefaultDownloadDirectory;

        internal readonly static string CredentialsStoreLocation = Common.Configuration.CredentialsStoreLocation;

        /// <summary>
        /// The file that PersistedSettings.Load reads the persisted settings from.
        /// </summary>
        private static readonly string PreferencesLocation = Path.Combine(
            Common.Configuration.ConfigurationBasePath,
            "Service.config");

        internal readonly static byte[] RijndaelKey = Common.Configuration.RijndaelKey;

        internal readonly static byte[] RijndaelIV = Common.Configuration.RijndaelIV;

        internal readonly static string CheckForUpdatesUrl = Common.Configuration.CheckForUpdatesRestApiUrl;

        internal readonly static string LogActivityUrl = Common.Configuration.LogActivityRestApiUrl;

        internal const string ServiceName = "InspireApplicationUpdater";

        internal const string RemotingPort = "nFusionUpdater2";
        internal const string RemotingUri = "nFusionUpdaterServer2";

        /// <summary>
        /// The ApplicationHelper's Updater registers its client proxy against this same URL
        /// literal, so changing it here alone would leave that client unable to connect.
        /// </summary>
        internal const string ServiceRemoteUrl = "ipc://nFusionUpdater2/nFusionUpdaterServer2";

        internal const string ServiceStopCommandLineParameter = "/stop";

        internal const string WindowsUserNameForProxyCredentials = "UpdaterUser";

        internal const string BitsJobDisplayName = "Inspire Updater Download";

        private static PersistedSettings persistedSettings;

        #endregion Fields/Constants

        #region General Properties

        internal static bool TestMode
        {
            // Test mode is on whenever this file exists, whatever it contains; it is checked again
            // on every read.
            get { return File.Exists(TestModeFileLocation); }
        }

        /// <summary>
        /// This and the following general properties read and write Common.Configuration directly.
        /// Setting them does not touch PersistedSettings or call Save.
        /// </summary>
        internal static bool CheckForUpdatesFromInternet
        {
            get { return Common.Configuration.CheckForUpdatesFromInternet; }
            set { Common.Configuration.CheckForUpdatesFromInternet = value; }
        }

        internal static string CheckForUpdatesNetworkLocation
        {
            get { return Common.Configuration.CheckForUpdatesNetworkLocation; }
            set { Common.Configuration.CheckForUpdatesNetworkLocation = value; }
        }

        internal static Guid ClientId
        {
            get { return Common.Configuration.ClientId; }
            set { Common.Configuration.ClientId = value; }
        }

        internal static string ClientId2
        {
            get { return Common.Configuration.ClientId2; }
            set { Common.Configuration.ClientId2 = value; }
        }




        internal static string ProgrammerName
        {
            get { return Common.Configuration.ProgrammerName; }
            set { Common.Configuration.ProgrammerName = value; }
        }

        internal static byte GraphicsTier
        {
            get { return Common.Configuration.GraphicsTier; }
            set { Common.Configuration.GraphicsTier = value; }
        }

        internal static byte ScreenCount
        {
            get { return Common.Configuration.ScreenCount; }
            set { Common.Configuration.ScreenCount = value; }
        }

        /// <summary>
        /// Held as Int16, so a width or height above 32767 cannot be stored here.
        /// </summary>
        internal static Int16 PrimaryScreenResolutionWidth
        {
            get { return Common.Configuration.PrimaryScreenResolutionWidth; }
            set { Common.Configuration.PrimaryScreenResolutionWidth = value; }
        }

        internal static Int16 PrimaryScreenResolutionHeight
        {
            get { return Common.Configuration.PrimaryScreenResolutionHeight; }
            set { Common.Configuration.PrimaryScreenResolutionHeight = value; }
        }



        #endregion General Properties

        #region Persisted Settings

        /// <summary>
        /// The getter returns the value held in memory since the first load and does not read the
        /// file again.
        /// </summary>
        internal static DateTime LastCheckForUpdatesTime
        {
            get
            {
                return PersistedSettings.LastCheckForUpdatesTime;
            }
            set
            {
                PersistedSettings.LastCheckForUpdatesTime = value;
                // Every setter writes the whole settings file at once, so each assignment costs a
                // save.
                PersistedSettings.Save();
            }
        }

        internal static SchedulerFrequency SchedulerFrequency
        {
            get
            {
                return PersistedSettings.SchedulerFrequency;
            }
            set
            {
                PersistedSettings.SchedulerFrequency = value;
                PersistedSettings.Save();
            }
        }

        internal static SchedulerTime SchedulerTime
        {
            get
            {
                return PersistedSettings.SchedulerTime;
            }
            set
            {
                PersistedSettings.SchedulerTime = value;
                PersistedSettings.Save();
            }
        }

        internal static bool AutomaticallyDownload
        {
            get
            {
                return PersistedSettings.AutomaticallyDownload;
            }
            set
            {
                PersistedSettings.AutomaticallyDownload = value;
                PersistedSettings.Save();
            }
        }

        internal static bool AutomaticallyInstall
        {
            get
            {
                return PersistedSettings.AutomaticallyInstall;
            }
            set
            {
                PersistedSettings.AutomaticallyInstall = value;
                PersistedSettings.Save();
            }
        }

        internal static void UncheckUpdates(List<Guid> updateIds)
        {
            // This replaces the whole list instead of merging, and the caller's list becomes the
            // stored one.
            PersistedSettings.UncheckedUpdates = updateIds;
            PersistedSettings.Save();
        }

        /// <summary>
        /// For example, with a stored list [A, A, B] and updates [A], the list becomes [B]. Save
        /// still runs when nothing is removed or the argument is empty.
        /// </summary>
        internal static void RemoveUncheckedUpdates(List<Update> updates)
        {
            foreach (Update update in updates)
            {
                // The loop removes every copy of the ID, since List.Remove drops only the first
                // match.
                while (PersistedSettings.UncheckedUpdates.Contains(update.Id))
                {
                    PersistedSettings.UncheckedUpdates.Remove(update.Id);
                }
            }
            PersistedSettings.Save();
        }

        /// <summary>
        /// Checks only the in-memory list, which holds whatever UncheckUpdates last stored minus
        /// what RemoveUncheckedUpdates took out.
        /// </summary>
        internal static bool IsUpdateUnchecked(Guid updateId)
        {
            return PersistedSettings.UncheckedUpdates.Contains(updateId);
        }

        /// <summary>
        /// A null argument throws at ForEach before anything is saved. An empty list adds nothing
        /// but still saves.
        /// </summary>
        internal static void HideUpdates(List<Guid> updateIds)
        {
            updateIds.ForEach(updateId =>
            {
                // The check stops duplicates from piling up when the same IDs are hidden again.
                if(!PersistedSettings.HiddenUpdates.Contains(updateId))
                {
                    PersistedSettings.HiddenUpdates.Add(updateId);
                }
            });
            PersistedSettings.Save();
        }

        /// <summary>
        /// After this, IsAnyUpdateHidden is false and IsUpdateHidden is false for every ID until
        /// HideUpdates runs again.
        /// </summary>
        internal static void ClearHiddenUpdates()
        {
            PersistedSettings.HiddenUpdates.Clear();
            PersistedSettings.Save();
        }

        internal static bool IsUpdateHidden(Guid updateId)
        {
            return PersistedSettings.HiddenUpdates.Contains(updateId);
        }

        /// <summary>
        /// True as soon as the hidden list holds at least one ID, whichever update it belongs to.
        /// </summary>
        internal static bool IsAnyUpdateHidden()
        {
            return PersistedSettings.HiddenUpdates.Count > 0;
        }

        /// <summary>
        /// Unsigned, so a bit rate can be zero but never negative.
        /// </summary>
        internal static uint CalculatedBitRate
        {
            get
            {
                return PersistedSettings.CalculatedBitRate;
            }
            set
            {
                PersistedSettings.CalculatedBitRate = value;
                PersistedSettings.Save();
            }
        }

        /// <summary>
        /// Declared public, but because the enclosing class is internal, it is reachable only
        /// inside this assembly.
        /// </summary>
        public static String LastManufacturerUsed
        {
            get
            {
                return PersistedSettings.LastManufacturerUsed;
            }
            set
            {
                PersistedSettings.LastManufacturerUsed = value;
                PersistedSettings.Save();
            }
        }

        public static String LastTargetAudienceUsed
        {
            get
            {
                return PersistedSettings.LastTargetAudienceUsed;
            }
            set
            {
                PersistedSettings.LastTargetAudienceUsed = value;
                PersistedSettings.Save();
            }
        }

        /// <summary>
        /// The getter throws when the stored text is missing or cannot be parsed. The saved format
        /// drops fractions of a second and the DateTimeKind, so 14:30:15.250 is read back as
        /// 14:30:15.000.
        /// </summary>
        public static DateTime PostponedDate
        {
            get
            {
                // The stored text is written as yyyy-MM-dd HH:mm:ss and read back with the current
                // culture's parser.
                return DateTime.Parse(PersistedSettings.PostPonedDate);
            }
            set
            {
                // A fixed format keeps the saved text independent of the service's culture, for
                // example 2.5 PM → "… 14:30:00".
                PersistedSettings.PostPonedDate = value.ToString("yyyy-MM-dd HH:mm:ss");
                PersistedSettings.Save();
            }
        }

        internal static TimeSpan WaitForInternetConnectionTime
        {
            get
            {
                // This has no setter here; it can only be changed through the saved settings file.
                return PersistedSettings.WaitForInternetConnectionTime;
            }
        }

        /// <summary>
        /// All persisted members go through this getter, so whichever of them runs first triggers
        /// the load from PreferencesLocation.
        /// </summary>
        private static PersistedSettings PersistedSettings
        {
            get
            {
                // The settings are loaded lazily on first use, without a lock, and then kept for
                // the life of the process.
                if (persistedSettings == null)
                {
                    persistedSettings = PersistedSettings.Load(PreferencesLocation);
                }
                return persistedSettings;
            }
        }
        #endregion Persisted Settings
    }
}
