/*
 * Static client facade that checks whether the updater is present and forwards application
 * registration, property, version and update-check calls to it over .NET Remoting IPC. It checks
 * presence in two ways: by looking for a process named Inspire.UpdaterSystemTray, and by reading
 * the status of a Windows service named UpdaterService. Every forwarding member goes through the
 * UpdaterService property. That property builds one remote proxy on first use and shares it across
 * threads under a lock. Update checks and the closing notice are handed to
 * ThreadUtilities.RunOnNewThread rather than called inline.
 */
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.nFusionUpdater.Common;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Remoting;
using System.ServiceProcess;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.ApplicationHelper
{
    public static class Updater
    {
        /// <summary>
        /// Cached proxy. It is null until UpdaterService is first read, and it is only read or
        /// assigned while holding the lock on updaterServiceLock.
        /// </summary>
        private static IApplicationHelper updaterService;
        private static readonly object updaterServiceLock = new object();

        public static string GetApplicationName()
        { return "Inspire Updater"; }

        /// <summary>
        /// Any failure while enumerating processes is reported as not running rather than thrown.
        /// </summary>
        public static bool IsUpdaterRunning()
        {
            var isRunning = false;

            try
            {
                const string processName = "Inspire.UpdaterSystemTray";
                var processesByName = Process.GetProcessesByName(processName);
                isRunning = processesByName.Length > 0;
            }
            catch { return false; }

            return isRunning;
        }

        /// <summary>
        /// Looks at the Windows service instead of the tray process; any exception, for example
        /// when the service does not exist, leaves the result false.
        /// </summary>
        public static bool IsUpdaterInvisibleRunning()
        {
            var isRunning = false;

            try
            {
                var serviceController = new ServiceController("UpdaterService");
                isRunning = (serviceController.Status == ServiceControllerStatus.Running);
            }
            catch (Exception) { }

            return isRunning;
        }

        /// <summary>
        /// Each read is a remote call; the value is not cached here.
        /// </summary>
        public static Version Version
        { get { return UpdaterService.GetVersion(); } }

        public static void RemovePendingUpdates()
        { UpdaterService.RemovePendingUpdates(); }

        public static void AddApplication(string applicationName)
        { UpdaterService.AddApplication(applicationName); }

        public static void RegisterApplication(string applicationName)
        { UpdaterService.RegisterApplication(applicationName); }

        public static void UnregisterApplication(string applicationName)
        { UpdaterService.UnregisterApplication(applicationName); }

        public static bool IsApplicationRegistered(string applicationName)
        { return UpdaterService.IsApplicationRegistered(applicationName); }

        public static void SetApplicationProperty(string applicationName, string propertyName, string propertyType, string propertyValue)
        { UpdaterService.SetApplicationProperty(applicationName, propertyName, propertyType, propertyValue); }

        public static string GetApplicationPropertyValue(string applicationName, string propertyName)
        { return UpdaterService.GetApplicationPropertyValue(applicationName, propertyName); }

        public static void RemoveApplicationProperty(string applicationName, string propertyName)
        { UpdaterService.RemoveApplicationProperty(applicationName, propertyName); }

        public static void CheckForUpdates()
        { ThreadUtilities.RunOnNewThread(CheckForUpdatesPrivate); }

        /// <summary>
        /// Retries only on RemotingException, up to 500 attempts with a 100 ms pause each, so about
        /// 50 seconds of waiting at most. Any other exception leaves the loop. After the last
        /// failed attempt the method returns silently.
        /// </summary>
        private static void CheckForUpdatesPrivate()
        {
            const int maximumRetries = 500;

            for (int retries = 0; retries < maximumRetries; retries++)
            {
                try
                {
                    UpdaterService.CheckForUpdates();
                    return;
                }
                catch (RemotingException)
                {
                    GC.Collect();
                    GC.Collect();
                    GC.Collect();
                    System.Threading.Thread.Sleep(100);
                }
            }
        }

        public static string GetClientID()
        { return Configuration.ClientId2; }

        private static IApplicationHelper UpdaterService
        {
            get
            {
                lock (updaterServiceLock)
                {
                    if (updaterService == null)
                    {
                        const string serverURI = @"ipc://nFusionUpdater2/nFusionUpdaterServer2";
                        const string wellKnownTypeName = "nFusionUpdaterApplicationHelper2+" + @"{0}\{1}";
                        RemotingHelper.CreateAndRegisterIpcChannel(string.Format(wellKnownTypeName, Environment.UserDomainName, Environment.UserName));

                        // The client type is registered once; the proxy is fetched either way.
                        if (RemotingConfiguration.GetRegisteredWellKnownClientTypes().All(x => x.ObjectUrl != serverURI))
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(typeof(IApplicationHelper), serverURI);
                        }
                        // The proxy is stored only after channel and client type registration
                        // succeed; if a step throws, the field stays null and the next access runs
                        // the setup again.
                        updaterService = (IApplicationHelper)RemotingHelper.GetObject(typeof(IApplicationHelper));
                    }

                    return updaterService;
                }
            }
        }

        /// <summary>
        /// Notifies the Updater that Inspire is closing.
        /// </summary>
        public static void InspireClosing()
        {
            // Notifies only when the tray process is running. The delegate conversion evaluates
            // UpdaterService on the calling thread, so proxy setup happens here; only the remote
            // InspireClosing call goes through RunOnNewThread.
            if (IsUpdaterRunning())
            { ThreadUtilities.RunOnNewThread((ThreadUtilities.methodToRunOnNewThread)UpdaterService.InspireClosing); }
        }
    }
}
