namespace Zenrovio.PatientBase.Sync.Service
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using Zenrovio.PatientBase.Config;
    using Zenrovio.PatientBase.Sync.Diagnostics;

    /// <summary>
    /// This class automatically syncs with the cloud database at a fixed interval as specified
    /// by the PatientBase settings.
    /// </summary>
    public class SyncScheduler : IDisposable
    {
        #region Fields (2)

        private Timer _syncScheduleTimer;
        private readonly DoSyncNow _syncDelegate;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the SyncScheduler class.
        /// </summary>
        public SyncScheduler(DoSyncNow syncDelegate)
        {
            _syncDelegate = syncDelegate;
        }

        #endregion Constructors

        #region IDisposable implementation (1)

        #region IDisposable Members (1)

        /// <summary>
        /// Dispose of the timer instance when the class is disposed.
        /// </summary>
        public void Dispose()
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "SyncScheduler.Dispose().");
            if (_syncScheduleTimer != null)
                _syncScheduleTimer.Dispose();
        }

        #endregion

        #endregion IDisposable

        #region Methods (4)

        #region Public Methods (4)

        /// <summary>
        /// Start the sync scheduler.
        /// </summary>
        public void StartSyncScheduler()
        {
            if (_syncScheduleTimer == null)
            {
                int freq = PatientBaseConfig.SyncInterval;
                int startup = PatientBaseConfig.StartupDelay;

                // a frequency of 0 means disable the timer
                if (freq == 0)
                {
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync timer started. The timer is disabled.", freq);
                    _syncScheduleTimer = new Timer(RunSync, null, -1, -1);
                }
                else
                {
                    SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync timer started. Sync will run every {0} minute(s).", freq);
                    // Settings are in minutes and the timer takes milliseconds; e.g. StartupDelay
                    // 2 and SyncInterval 30 give a first sync after 120000 ms, then every 1800000
                    // ms.
                    _syncScheduleTimer = new Timer(RunSync, null, startup*60*1000, freq*60*1000);
                }
            }
        }

        /// <summary>
        /// Restart the scheduler, if it is already running, and reload the settings
        /// </summary>
        public void RestartSyncTimer()
        {
            if (_syncScheduleTimer == null)
            {
                StartSyncScheduler();
                return;
            }

            int freq = PatientBaseConfig.SyncInterval;

            // a frequency of 0 means disable the timer
            if (freq == 0)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync timer restarted. The timer has been disabled.", freq);
                // An infinite due time and period means no sync runs until the timer is changed.
                _syncScheduleTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync timer restarted. Sync will run every {0} minute(s).", freq);
                // The new interval runs its first sync right away instead of after the startup
                // delay.
                _syncScheduleTimer.Change(0, freq * 60 * 1000);
            }
        }

        /// <summary>
        /// Stop the scheduler if it is running.
        /// </summary>
        public void StopSyncScheduler()
        {
            if (_syncScheduleTimer != null)
            {
                SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "Database sync timer stopped.");
                _syncScheduleTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// This function is called each time the schedule runs.
        /// </summary>
        /// <param name="obj">The object.</param>
        private void RunSync(object obj)
        {
            SyncServiceTrace.Instance.TraceEvent(TraceEventType.Verbose, 1, "SyncScheduler.RunSync().");

            // Runs on a thread-pool thread; this only queues the work with the agent, so
            // overlapping ticks cannot run two syncs for the same database at once.
            _syncDelegate.Invoke();
        }

        #endregion Public Methods

        #endregion Methods
    }
}
