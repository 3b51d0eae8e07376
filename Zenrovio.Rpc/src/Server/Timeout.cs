using System;
using System.Threading;

namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Represents a timeout instance managed by the timeout manager 
    /// a thread that is capable of calling an action after a certain time has passed.
    /// </summary>
    public class Timeout
    {
        /// <summary>
        /// Defines a new timeout action.
        /// </summary>
        /// <param name="when">The date time to to call the callback method.</param>
        /// <param name="callback"></param>
        public Timeout(DateTime when, ThreadStart callback)
        {
            // A null callback is rejected here so the manager thread never has to check it before
            // invoking.
            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Set the callback and change the when time.
            Callback = callback;
            // Change both sets the time and registers this instance with the manager, so a new
            // timeout is scheduled as soon as it is constructed.
            Change(when);
        }

        /// <summary>
        /// Flag that indicates this timeout is running.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// The time when this timeout instance is invoke.
        /// </summary>
        public DateTime When { get; private set; }

        /// <summary>
        /// Callback to invoke when this timeout time is triggered.
        /// </summary>
        public ThreadStart Callback { get; set; }

        /// <summary>
        /// Change the when date for timeout to trigger.
        /// </summary>
        /// <param name="when">The time for the timeout to trigger.</param>
        public void Change(DateTime when)
        {
            // Is a Valid Date
            if (when >= DateTime.Now) {
                // Only a time not yet in the past counts as running; the manager skips the
                // callback of an entry that is not running.
                IsRunning = true;
            }
            else {
                // A time already past leaves the timeout stopped, so its callback never fires and
                // Update removes it from the schedule instead of adding it.
                IsRunning = false;
            }
            // When is assigned before the manager is told, because Update re-sorts the list by
            // this value.
            When = when;

            // Update the timeout manager.
            TimeoutManager.Update(this);
        }

        /// <summary>
        /// Stops the execution of the timeout.
        /// </summary>
        public void Stop()
        {
            // Do nothing if this is not running.
            if (!IsRunning) return;

            // Stop the counter
            IsRunning = false;

            // Make sure that manager updates
            TimeoutManager.Update(this);
        }
    }
}
