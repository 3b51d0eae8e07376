namespace Zenrovio.nFusionUpdater.ApplicationHelper {
    using System;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.ServiceProcess;
    using Zenrovio.Inspire.Framework.Remoting;
    using Zenrovio.nFusionUpdater.Common;

    /// <summary>
    /// This class allows you to interact with Updater
    /// </summary>
    public static class Updater {
        private static IApplicationHelper updaterService;
        private static readonly object updaterServiceLock = new object();

        /// <summary>
        /// ApplicationHelper.Updater.GetApplicationName
        /// </summary>
        public static string GetApplicationName() {
            return "Inspire Updater";
        }

        /// <summary>
        /// Checks to see if updater is running
        /// </summary>
        public static bool IsUpdaterRunning() {
            bool result = false;

            try
            {
                // Matches by process name without extension, so any process with this name counts,
                // whichever user started it.
                result = System.Diagnostics.Process.GetProcessesByName("Inspire.UpdaterSystemTray").Length > 0;
            }
            catch {
                // Any failure to enumerate processes is treated as the updater not running.
                return false;
            }

            return result;
        }

        /// <summary>
        /// Checks to see if the updater invisible is running
        /// </summary>
        public static bool IsUpdaterInvisibleRunning() {
            bool result = false;

            // A missing service or no permission to query it throws here and is reported as not
            // running.
            try {
                ServiceController service = new ServiceController("UpdaterService");
                result = (service.Status == ServiceControllerStatus.Running);
            }
            catch (Exception) {}

            return result;
        }

        /// <summary>
        /// Returns the version of the updater client
        /// </summary>
        public static Version Version {
            get {
                // Each read makes a remote call, so this can throw if the updater is not
                // reachable.
                return UpdaterService.GetVersion();
            }
        }

        /// <summary>
        /// Allows you to remove all pending updates
        /// </summary>
        public static void RemovePendingUpdates() {
            UpdaterService.RemovePendingUpdates();
        }

        /// <summary>
        /// Adds an application to the nFusion updater
        /// </summary>
        /// <param name="applicationName">The application name</param>
        public static void AddApplication(string applicationName) {
            UpdaterService.AddApplication(applicationName);
        }

        /// <summary>
        /// Registers an application with the nFusion updater
        /// </summary>
        /// <param name="applicationName">The application name</param>
        public static void RegisterApplication(string applicationName) {
            UpdaterService.RegisterApplication(applicationName);
        }

        /// <summary>
        /// Unregisters an application with the nFusion updater
        /// </summary>
        /// <param name="applicationName">The application name</param>
        public static void UnregisterApplication(string applicationName) {
            UpdaterService.UnregisterApplication(applicationName);
        }

        /// <summary>
        /// Determines if an application is registered
        /// </summary>
        /// <param name="applicationName">The application name</param>
        public static bool IsApplicationRegistered(string applicationName) {
            return UpdaterService.IsApplicationRegistered(applicationName);
        }

        /// <summary>
        /// Sets an updater application property
        /// </summary>
        /// <param name="applicationName">The application name</param>
        /// <param name="propertyName">The property name</param>
        /// <param name="propertyType">The property type</param>
        /// <param name="propertyValue">The property value</param>
        public static void SetApplicationProperty(string applicationName, string propertyName, string propertyType, string propertyValue) {
            UpdaterService.SetApplicationProperty(applicationName, propertyName, propertyType, propertyValue);
        }

        /// <summary>
        /// Gets an updater application property value
        /// </summary>
        /// <param name="applicationName">The application name</param>
        /// <param name="propertyName">The property name</param>
        public static string GetApplicationPropertyValue(string applicationName, string propertyName) {
            return UpdaterService.GetApplicationPropertyValue(applicationName, propertyName);
        }

        /// <summary>
        /// Removes an updater application property
        /// </summary>
        /// <param name="applicationName">The application name</param>
        /// <param name="propertyName">The property name</param>
        public static void RemoveApplicationProperty(string applicationName, string propertyName) {
            UpdaterService.RemoveApplicationProperty(applicationName, propertyName);
        }

        /// <summary>
        /// Checks for updates
        /// </summary>
        public static void CheckForUpdates() {
            // Returns immediately; the update check itself happens on the new thread.
            ThreadUtilities.RunOnNewThread(CheckForUpdatesPrivate);
        }

        /// <summary>
        /// Runs on its own thread so the caller is never blocked by the retries; failures are not
        /// reported back to the caller.
        /// </summary>
        private static void CheckForUpdatesPrivate() {
            const int maxRetries = 500;

            // Tries up to 500 times with a 100 ms pause after each remoting failure, so a check
            // gives up after roughly 50 seconds of sleeping when the updater never answers.
            for (int i = 0; i < maxRetries; i++) {
                try {
                    UpdaterService.CheckForUpdates();
                    // Stop after the first call that returns without a RemotingException; any
                    // other exception type escapes the loop and ends the background thread.
                    break;
                }
                catch (System.Runtime.Remoting.RemotingException) {
                    System.GC.Collect(); // Windows 10 has a delay between close process and actual release of ports. GC helps clean this up faster
                    System.GC.Collect();
                    System.GC.Collect();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Allows you to get the client id from the updater
        /// </summary>
        public static string GetClientID() {
            // Read from local configuration rather than through the remoting proxy, so this works
            // without the updater running.
            return Configuration.ClientId2;
        }

        /// <summary>
        /// Every public member except the process and service checks and GetClientID goes through
        /// this proxy, so those calls need the updater's IPC server to be listening.
        /// </summary>
        private static IApplicationHelper UpdaterService {
            get {
                    // The proxy is created lazily on first use and then cached for the lifetime of
                    // the process, so the IPC channel is registered at most once per successful
                    // creation.
                    lock (updaterServiceLock) {
                    if (updaterService == null) {
                    // only do this once, to increase the performance
                    RemotingHelper.CreateAndRegisterIpcChannel("nFusionUpdaterApplicationHelper2" + "+" + Environment.UserDomainName + "\\" + Environment.UserName);

                    // The well-known client type is registered only when no entry for this URL
                    // exists yet; the proxy is fetched either way.
                    if (RemotingConfiguration.GetRegisteredWellKnownClientTypes().All(x => x.ObjectUrl != "ipc://nFusionUpdater2/nFusionUpdaterServer2")) {
                        // Only register this once
                        RemotingConfiguration.RegisterWellKnownClientType(typeof(IApplicationHelper), "ipc://nFusionUpdater2/nFusionUpdaterServer2");
                    }
                    updaterService = (IApplicationHelper)RemotingHelper.GetObject(typeof(IApplicationHelper));
                }
                return updaterService;
                    }
            }
        }
    }
}
