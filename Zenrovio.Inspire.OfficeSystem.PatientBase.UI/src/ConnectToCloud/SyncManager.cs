/*
 * Starts a sync of the active database through a helper, then polls a sync service every two
 * seconds and raises events with what it reports. StartSync records a baseline date from a
 * completed progress item, resets the completion flag, triggers the sync and then starts the
 * timer, in that order. Each tick fetches the progress items and raises a progress event. A
 * Complete item newer than the baseline stops the timer and raises SyncComplete once. A SyncFailed
 * item stops the timer without that event. Both service queries use the connection string built in
 * the constructor, and Dispose releases the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.PatientBase.Config;
using Zenrovio.PatientBase.Security;
using Zenrovio.PatientBase.Sync.Contract;
using Zenrovio.PatientBase.Sync.Service.Proxy;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.ConnectToCloud
{
    public class SyncManager : IDisposable
    {
        private readonly SyncServiceClient _client;
        private string _connectionString = string.Empty;
        /// <summary>
        /// Baseline for telling the new run's completion from an earlier one; it stays MinValue
        /// when no completed item was found, so any completed item then counts as new.
        /// </summary>
        private DateTime _recentSync = DateTime.MinValue;
        private System.Threading.Timer _timer;
        /// <summary>
        /// 0 until SyncComplete has been raised for the current run, 1 afterwards; the atomic
        /// exchange lets only one timer tick raise the event.
        /// </summary>
        private int _syncCompleted;

        // Events
        public event EventHandler<SyncProgressEventArgs> SyncProgressEvent;
        public event EventHandler SyncComplete;

        // C'tors
        public SyncManager()
        {
            // Built once from configuration; the stored password is Base64 text decrypted with a
            // key read from the resources.
            _connectionString = string.Format("Server={0};Database={1};User ID={2};Password={3}",
                PatientBaseConfig.SqlServerInstanceName,
                PatientBaseConfig.ActiveDatabaseName,
                PatientBaseConfig.SyncAccountUsername,
                SecurityUtil.DecryptFromBase64String(
                    PatientBaseConfig.SyncAccountPassword, 
                    Convert.FromBase64String(Properties.Resources.EncryptionKey)));
            _client = new SyncServiceClient();
        }

        // Public Methods

        public void StartSync()
        {
            GetMostRecentSync();
            // Cleared before the sync is triggered so that this run can raise SyncComplete again.
            Interlocked.Exchange(ref _syncCompleted, 0);
            SyncServiceHelper.SyncNow();
            StartProgressMonitor();
        }

        // Private Methods

        private void StartProgressMonitor()
        {
            TimerCallback timerDelegate = new TimerCallback(GetProgress);
            // A due time of 0 runs the first poll at once, then every 2000 ms on a thread-pool
            // thread.
            _timer = new System.Threading.Timer(timerDelegate, null, 0, 2000);
        }

        /// <summary>
        /// Timer callback on a thread-pool thread, so both events reach their handlers off the UI
        /// thread.
        /// </summary>
        private void GetProgress(object obj)
        {
            BasicLogManager.GetLogger(typeof(SyncManager)).Debug("PB SyncManager.GetProgress()");
            try
            {
               List<SyncProgressItem> syncProgress = _client.GetSyncProgress(_connectionString);
               if (syncProgress != null)
               {
                   // Only items that finished or failed can stop polling; all other states just
                   // pass through to the progress event.
                   foreach (SyncProgressItem prog in syncProgress.Where(pi => pi.Progress == SyncProgress.Complete |
                                                                              pi.Progress == SyncProgress.SyncFailed))
                   {
                       // Example: with a baseline of 10:00, a Complete item modified at 10:05 ends
                       // polling, while one still dated 10:00 is the previous run and is skipped.
                       if (prog.Progress == SyncProgress.Complete && prog.IsComplete && 
                           prog.LastModifiedDate > _recentSync)
                       {
                           // Change(-1, -1) stops further ticks but keeps the timer alive until
                           // Dispose.
                           _timer.Change(-1, -1);
                           if (Interlocked.Exchange(ref _syncCompleted, 1) == 0)
                           {
                               OnSyncComplete();
                           }
                       }

                       if (prog.Progress == SyncProgress.SyncFailed)
                       {
                           _timer.Change(-1, -1);
                       }
                   }

                   // Raised on every poll that returns a list, including the last one, after any
                   // SyncComplete.
                   OnSyncProgress(new SyncProgressEventArgs { ProgressItems = syncProgress });
               }
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(typeof(SyncManager)).Error(string.Format("PB SyncManager.GetProgress(): Error: {0}",ex.Message),ex);
                // The error is logged and the next poll tries again.
            }
        }

        protected virtual void OnSyncProgress(SyncProgressEventArgs e)
        {
            SyncProgressEvent?.Invoke(this, e);
        }

        protected virtual void OnSyncComplete()
        {
            SyncComplete?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            DisposeTimer();
        }

        private void DisposeTimer()
        {
            if (_timer != null)
            {
                _timer.Dispose();
            }
        }

        /// <summary>
        /// Takes the first Complete item in the order the service returns them; a null list or no
        /// such item leaves the baseline unchanged.
        /// </summary>
        private void GetMostRecentSync()
        {
            List<SyncProgressItem> syncProgress = _client.GetSyncProgress(_connectionString);
            if (syncProgress != null)
            {
                var mostRecentSyncItem = syncProgress.FirstOrDefault(pi => pi.Progress == SyncProgress.Complete);
                if (mostRecentSyncItem != null)
                {
                    _recentSync = mostRecentSyncItem.LastModifiedDate;
                }
            }
        }
    }
}
