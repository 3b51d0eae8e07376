/*
 * Manages the Windows service that hosts sync from the desktop side. It reads the service name
 * from the PatientBaseSyncServiceName app setting, nudges the service to start, then sends
 * commands through SyncServiceClient. If the service is still starting, SyncNow arms a dispatcher
 * timer whose handler syncs once the service reports Running. That timer field is the only shared
 * state.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.ServiceProcess;

using Zenrovio.PatientBase.Config;

namespace Zenrovio.PatientBase.Sync.Service.Proxy
{
    /// <summary>
    /// Methods other than SyncNow and CancelSync skip the status check and call the service or
    /// shell directly.
    /// </summary>
    public static class SyncServiceHelper
    {
        /// <summary>
        /// At most one pending wait-to-sync timer. SyncNow replaces it, and WaitToSync clears it
        /// after syncing.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer _dispatcherTimer;

        /// <summary>
        /// Check the status of the sync service client.
        /// </summary>
        public static ServiceControllerStatus CheckSyncServiceClientStatus()
        {
            var syncService = new ServiceController(ConfigurationManager.AppSettings["PatientBaseSyncServiceName"]);
            // Makes up to three passes. A pass that finds the service Running or StartPending
            // stops without calling Start; otherwise it tries Start and moves on.
            for(int i = 0; i < 3; i++)
            {
                // Refresh drops the cached status so each pass sees the current state after the
                // previous Start.
                syncService.Refresh();
                if(syncService.Status == ServiceControllerStatus.Running || syncService.Status == ServiceControllerStatus.StartPending)
                {
                    break;
                }

                try
                {
                    syncService.Start();
                }
                catch(Exception e)
                {
                    // A failed Start is only logged. The loop continues, and the caller learns the
                    // outcome from the returned status.
                    PatientBaseLogging.Warn(typeof(SyncServiceHelper),
                        String.Format(CultureInfo.InvariantCulture, "PatientBase - Error starting PatientBase Sync Service, exception={0}", e), null);
                }
            }

            return syncService.Status;
        }

        public static void SyncNow()
        {
            ServiceControllerStatus serviceStatus = CheckSyncServiceClientStatus();

            // Any other status, for example Stopped after three failed starts, does nothing.
            if (serviceStatus == ServiceControllerStatus.Running)
            {
                var proxy = new SyncServiceClient();
                proxy.SyncNow();
            }
            else if(serviceStatus == ServiceControllerStatus.StartPending)
            {
                // Unhooks the old timer so repeated calls during startup leave only one handler,
                // which then syncs once.
                if (_dispatcherTimer != null)
                {
                    _dispatcherTimer.Stop();
                    _dispatcherTimer.Tick -= WaitToSync;
                }
                // DispatcherTimer ticks arrive on the calling thread's dispatcher, every 2
                // seconds.
                _dispatcherTimer = new System.Windows.Threading.DispatcherTimer();
                _dispatcherTimer.Tick += WaitToSync;
                _dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                _dispatcherTimer.Start();    
            }
        }

        public static void CancelSync()
        {
            var serviceStatus = CheckSyncServiceClientStatus();
            if (serviceStatus == ServiceControllerStatus.Running)
            {
                var proxy = new SyncServiceClient();
                proxy.CancelSync();
            }
        }

        public static bool IsServiceAvailable()
        {
            try
            {
                var proxy = new SyncServiceClient();
                proxy.Ping();
                return true;
            }
            catch(Exception)
            {
                // Ignore errors and return false - service is not available.
                return false;
            }
        }

        public static void ResetSyncServiceSettings()
        {
            var proxy = new SyncServiceClient();
            proxy.ResetSyncSettings();
        }

        private static void WaitToSync(object sender, EventArgs e)
        {
            var service = new ServiceController(ConfigurationManager.AppSettings["PatientBaseSyncServiceName"]);
            // Not yet Running: returns and waits for the next tick.
            if (service.Status == ServiceControllerStatus.Running)
            {
                _dispatcherTimer.Stop();
                // Cleared before syncing, so a later SyncNow does not try to stop this finished
                // timer.
                _dispatcherTimer = null;

                var proxy = new SyncServiceClient();
                proxy.SyncNow();    
            }
        }

        public static void RestartSyncService()
        {
            try
            {
                var syncServiceName = ConfigurationManager.AppSettings["PatientBaseSyncServiceName"];
                // A quote would end the quoted argument and a percent sign would trigger cmd
                // variable expansion, so such names are skipped.
                if(!String.IsNullOrEmpty(syncServiceName) && syncServiceName.IndexOfAny(new[] { '"', '%' }) < 0)
                {
                    // With & the start runs even if the stop fails. Start does not wait, and
                    // failures are logged, not thrown.
                    var process = new Process();
                    var startInfo = new ProcessStartInfo
                                    {
                                        FileName = "cmd.exe",
                                        Arguments = String.Format(CultureInfo.InvariantCulture, "/C net stop \"{0}\" &  net start \"{0}\"", syncServiceName),
                                        Verb = "runas"
                                    };

                    process.StartInfo = startInfo;
                    process.Start();
                }
            }
            catch(Exception e)
            {
                PatientBaseLogging.Warn(typeof(SyncServiceHelper),
                    String.Format(CultureInfo.InvariantCulture, "PatientBase - Error restarting PatientBase Sync Service, exception={0}", e), null);
            }
        }
    }
}
