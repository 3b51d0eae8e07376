/*
 * Exposes the service manager's settings through one static class. Most values pass straight
 * through to the shared Common configuration. The download location and language instead live in a
 * settings file of the manager's own, which is loaded on first use and saved on every set.
 * Installed UI languages are found by scanning the executable's folder once and caching the
 * result. Constants name the IPC endpoint, the Windows service and its start and stop switches.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using Zenrovio.nFusionUpdater.Common;


namespace Zenrovio.nFusionUpdater.ServiceManager
{
    internal static class Configuration
    {
        internal static Guid ClientId
        {
            get { return Zenrovio.nFusionUpdater.Common.Configuration.ClientId; }
        }
        internal static string ClientId2
        {
            get { return Zenrovio.nFusionUpdater.Common.Configuration.ClientId2; }
        }
        /// <summary>
        /// These setters write into the shared Common configuration, so other readers of it see the
        /// new value.
        /// </summary>
        internal static string ProgrammerName
       {
           get { return Zenrovio.nFusionUpdater.Common.Configuration.ProgrammerName; }
           set { Zenrovio.nFusionUpdater.Common.Configuration.ProgrammerName= value; }
       }
       internal static byte GraphicsTier
       {
           get { return Zenrovio.nFusionUpdater.Common.Configuration.GraphicsTier; }
           set { Zenrovio.nFusionUpdater.Common.Configuration.GraphicsTier = value; }
       }
       internal static byte ScreenCount
       {
           get { return Zenrovio.nFusionUpdater.Common.Configuration.ScreenCount; }
           set { Zenrovio.nFusionUpdater.Common.Configuration.ScreenCount = value; }
       }
       internal static short PrimaryScreenResolutionWidth
       {
           get { return Zenrovio.nFusionUpdater.Common.Configuration.PrimaryScreenResolutionWidth; }
           set { Zenrovio.nFusionUpdater.Common.Configuration.PrimaryScreenResolutionWidth = value; }
       }
       internal static short PrimaryScreenResolutionHeight
       {
           get { return Zenrovio.nFusionUpdater.Common.Configuration.PrimaryScreenResolutionHeight; }
           set { Zenrovio.nFusionUpdater.Common.Configuration.PrimaryScreenResolutionHeight = value; }
       }
        /// <summary>
        /// The first read loads the settings file from PreferencesLocation, and each set saves the
        /// whole file at once.
        /// </summary>
        internal static string CustomDownloadLocation
        {
            get { return Configuration.PersistedSettings.CustomDownloadLoacation; }
            set { Configuration.PersistedSettings.CustomDownloadLoacation = value; PersistedSettings.Save(); }
        }
        internal static string Language
        {
            get { return Configuration.PersistedSettings.Language; }
            set { Configuration.PersistedSettings.Language = value; PersistedSettings.Save(); }
        }

        /// <summary>
        /// The list is built on the first read and cached, so language DLLs added later in the
        /// process are not picked up.
        /// </summary>
        internal static List<string> AvailableLanguages
        {
            get
            {
                if (availableLanguages == null)
                {
                    var managementLanguages = Directory.GetFiles(
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Updater_Default." + "*" + ".dll");
                    availableLanguages = new List<string>();
                    foreach (var item in managementLanguages)
                    {
                        string managementItem = Path.GetFileName(item);
                        try
                        {
                            // This strips the 16-character prefix and the 4-character ".dll":
                            // "Updater_Default.de.dll" (22 chars) gives Substring(16, 2) = "de". A
                            // name too short for both gives a negative length, and the resulting
                            // ArgumentOutOfRangeException is an ArgumentException, so that file is
                            // just skipped.
                            var language =
                                managementItem.Substring("Updater_Default.".Length,
                                managementItem.Length - "Updater_Default.".Length - 4);
                            availableLanguages.Add(language);

                        }
                        catch (ArgumentNullException) { }
                        catch (ArgumentException) { }
                    }
                }
                return availableLanguages;
            }
        }

        internal static readonly byte[] RijndaelKey = Zenrovio.nFusionUpdater.Common.Configuration.RijndaelKey;

        internal static readonly byte[] RijndaelIV = Zenrovio.nFusionUpdater.Common.Configuration.RijndaelIV;
        internal static readonly string CredentialsStoreLocation = Zenrovio.nFusionUpdater.Common.Configuration.CredentialsStoreLocation;
        internal static readonly string DefaultDownloadDirectory = Zenrovio.nFusionUpdater.Common.Configuration.DefaultDownloadDirectory;

        internal const string ServiceRemoteUrl = "ipc://nFusionUpdater2/nFusionUpdaterServer2";
        internal const string ServiceName = "InspireApplicationUpdater";
        internal const string ServiceStartCommandLineParameter = "/start";
        internal const string ServiceStopCommandLineParameter = "/stop";

        internal static readonly string ServiceManagerPort
            = "nFusionUpdaterServiceManager2+" + Environment.UserDomainName + "\\" + Environment.UserName;

        internal const string WindowsUserNameForProxyCredentials = "UpdaterUser";

        /// <summary>
        /// The file is loaded lazily, so it is read only when a persisted value is first touched.
        /// PreferencesLocation is a static field set when the class initializes, so it holds its
        /// path by then.
        /// </summary>
        private static PersistedSettings PersistedSettings
        {
            get
            {
                if (persistedSettings == null)
                {
                    persistedSettings = PersistedSettings.Load(PreferencesLocation);
                }
                return persistedSettings;
            }
        }
        private static List<string> availableLanguages = null;
        private static PersistedSettings persistedSettings = null;
        private static readonly string PreferencesLocation = Path.Combine
            (Zenrovio.nFusionUpdater.Common.Configuration.ConfigurationBasePath, "ServiceManager.config");
    }
}
