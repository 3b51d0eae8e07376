/*
 * Runs the update check as a Windows service driven by a timer. OnStart records the start time and
 * starts the timer with the InspireRunningTimerInterval app setting. Each tick calls the shared
 * Updater and takes the next interval from its result, except in two cases. After an exception on
 * one of the first five ticks it retries sooner, and after a clean first tick it waits until five
 * minutes after startup. OnStop disables the timer.
 */
using InspireUpdaterLogic;
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.ServiceProcess;
using System.Timers;
using Timer = System.Timers.Timer;

namespace InspireUpdaterSDK
{
    public partial class InspireUpdaterService : ServiceBase
    {
        /// <summary>
        /// Stops a tick from running the update while an earlier tick is still inside it; it is set
        /// and cleared only in the Elapsed handler.
        /// </summary>
        private static bool isRunning = false;
        private static Updater updaterLogic = new Updater();
        /// <summary>
        /// Counts every tick since the process started and is never reset, so the retry and
        /// five-minute rules apply only to the earliest ticks.
        /// </summary>
        private static int attemptCount = 0;

        private static Timer UpdaterServiceTimer;
        private static DateTime timeWhenServiceStarted;

        public InspireUpdaterService()
        {
            InitializeComponent();
        }

        
        protected override void OnStart(string[] args)
        {
            timeWhenServiceStarted = DateTime.Now;

            UpdaterServiceTimer = new Timer();
            UpdaterServiceTimer.Elapsed += UpdaterServiceTimer_Elapsed;

            UpdaterServiceTimer.Interval = Int32.Parse(
                ConfigurationManager.AppSettings["InspireRunningTimerInterval"],
                System.Globalization.CultureInfo.InvariantCulture);

            UpdaterServiceTimer.Enabled = true;
            UpdaterServiceTimer.Start();
            
            new Updater();
        }
        

        private void UpdaterServiceTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isRunning == false)
            {
                isRunning = true;
                attemptCount++;

                double nextTimerInterval = updaterLogic.StartUpdateProcess();

                // retry logic
                if (updaterLogic.LastCheckForUpdateException != null)
                {
                    // After the fifth tick, the interval returned by StartUpdateProcess is kept
                    // even when an exception occurred.
                    if (attemptCount <= 5)
                    {
                        nextTimerInterval = 5000 + (attemptCount - 1) * 10000; // 5 sec, then 15 sec, and so on
                        updaterLogic.UpdateProcessLog(
                            "Attempt #" + attemptCount.ToString() + " had exception.  Trying again in " +
                            nextTimerInterval / 1000d + " seconds.");
                    }
                }
                else if (attemptCount == 1 && updaterLogic.LastCheckForUpdateException == null)
                {
                    double spanMs = DateTime.Now.Subtract(timeWhenServiceStarted).TotalMilliseconds;
                    // Example: if the first check ends 40000 ms after startup, the next tick comes
                    // 260000 ms later; Math.Max keeps it at 1 ms if five minutes have already
                    // passed.
                    double extraDelay = (5 * 60 * 1000) - spanMs;
                    nextTimerInterval = Math.Max(1, extraDelay);
                    updaterLogic.UpdateProcessLog("First attempt no exception.  Trying again 5 min after startup.");
                }

                UpdaterServiceTimer.Interval = nextTimerInterval;
                // Stopping and starting restarts the countdown from now with the new interval.
                UpdaterServiceTimer.Stop();
                UpdaterServiceTimer.Start();

                isRunning = false;
            }
        }

        protected override void OnStop()
        {
            UpdaterServiceTimer.Enabled = false;
            UpdaterServiceTimer.Stop();
        }
    }
}
