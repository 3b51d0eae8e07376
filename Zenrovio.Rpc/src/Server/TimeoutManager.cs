using System;
using System.Collections.Generic;
using System.Threading;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Runs timeout callbacks one at a time on a single background thread, keeping the pending
    /// timeouts sorted so the earliest is always at index 0.
    /// </summary>
    internal static class TimeoutManager
    {
        /// <summary>
        /// The timeout instance that is actively being processed.
        /// </summary>
        private static Timeout _processing;

        /// <summary>
        /// An event that is used to notify a change in order of timeouts - this will
        /// eventualy wake up the timeout thread and invoke any new timeouts that need to be.
        /// </summary>
        private static AutoResetEvent _event;

        /// <summary>
        /// A list of all the current timeouts that are currently schedualed to fire.
        /// </summary>
        private static List<Timeout> _timeouts;

        /// <summary>
        /// A sorting algorithm for sorting timeouts by order.
        /// </summary>
        private static Comparer _comparer;

        /// <summary>
        /// The logger is named after Request rather than this class, so errors from this thread
        /// appear under that type in the logs.
        /// </summary>
        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(Request));


        /// <summary>
        /// The event and the list are created before the thread starts, because Main reads both at
        /// once.
        /// </summary>
        static TimeoutManager()
        {
            // Initialize the instances mapping.
            _comparer = new Comparer();
            _event = new AutoResetEvent(false);
            _timeouts = new List<Timeout>();

            // Kick off the thread.
            Thread thread = new Thread(Main);
            // Marked as a background thread so this endless loop never keeps the process alive at
            // shutdown.
            thread.IsBackground = true;
            thread.Priority = ThreadPriority.BelowNormal;
            thread.Start();
        }


        private static void Main()
        {
            while (true) {
                try {
                    // Run timeout callbacks
                    while (_timeouts.Count > 0 && _timeouts[0].When <= DateTime.Now) {
                        // The lock only guards reading the head of the list; the callback runs
                        // outside it, so a callback can call Change or Stop without deadlocking.
                        lock (_timeouts) {
                            _processing = _timeouts[0];
                        }
                        DateTime due = _processing.When;
                        // A timeout stopped after it became due but before it was picked up is
                        // still removed below, only without a callback.
                        if (_processing.IsRunning) {
                            try {
                                _processing.Callback();
                            }
                            catch (Exception e) {
                                // A throwing callback is logged and then removed like any other,
                                // so a single bad callback never stops the loop or fires again.
                                _log.Error("An error occurred calling a timeout callback.", e);
                            }
                        }
                        lock (_timeouts) {
                            // Clearing IsRunning before removal means a later Stop on this
                            // instance returns early and does not touch the list.
                            if (!_processing.IsRunning || _processing.When == due) {
                                _processing.IsRunning = false;
                                _timeouts.Remove(_processing);
                            }
                            _processing = null;
                        }
                    }

                    // Wait for an op or 5 seccond interval.
                    if (_timeouts.Count == 0) {
                        // With nothing scheduled the thread still wakes every 5 seconds, or sooner
                        // when Update signals a new earliest entry.
                        _event.WaitOne(5000);
                    }
                    else {
                        // The wait is the time left until the earliest entry, capped between 0 and
                        // 5000 ms; for example, 1200.7 ms left waits 1200 ms and 9 s left waits
                        // 5000 ms.
                        int timeout = (int)(_timeouts[0].When - DateTime.Now).TotalMilliseconds;
                        if (timeout > 5000) timeout = 5000;
                        if (timeout < 0) timeout = 0;
                        _event.WaitOne(timeout);
                    }
                }
                catch (Exception e) {
                    // Any error in the loop body is logged and the loop carries on, so the
                    // scheduler thread never ends.
                    _log.Error("An error occurred on the timeout thread.", e);
                }
                finally {
                    // Reset so that a failure in the middle of the loop leaves no stale entry
                    // marked as being processed.
                    _processing = null;
                }
            }
        }
        /// <summary>
        /// Update the timeout manager using the passed timeout instance as the base.
        /// </summary>
        /// <param name="timeout"></param>
        public static void Update(Timeout timeout)
        {
            // Every change to the list is made under this lock, which is the same one Main takes
            // around the head of the list.
            lock (_timeouts) {
                if (!timeout.IsRunning) {
                    // Checked before removal because only losing the head changes how long the
                    // thread should sleep.
                    bool isFirst = _timeouts.Count > 0 && _timeouts[0] == timeout;
                    _timeouts.Remove(timeout);
                    if (isFirst) {
                        _event.Set();
                    }
                    return;
                }
                // The Contains check keeps one instance from being listed twice when Change is
                // called again on it.
                if (!_timeouts.Contains(timeout))
                    _timeouts.Add(timeout);
                // The list is re-sorted on every update because Main assumes index 0 is always the
                // earliest entry.
                _timeouts.Sort(_comparer);
                // The thread is only woken when this timeout became the new head; a later entry
                // cannot shorten the current wait.
                if (_timeouts.Count > 0 && _timeouts[0] == timeout) {
                    _event.Set();
                }
            }
        }


        /// <summary>
        /// Comparer class for comparing timeouts.
        /// </summary>
        private class Comparer : IComparer<Timeout>
        {
            /// <summary>
            /// Null sorts before any timeout; otherwise entries are ordered by When, earliest
            /// first, and ties compare equal.
            /// </summary>
            public int Compare(Timeout x, Timeout y)
            {
                if (x == null) {
                    if (y == null) {
                        return 0;
                    }
                    else {
                        return -1;
                    }
                }
                else {
                    if (y == null) {
                        return 1;
                    }
                    else {
                        if (x.When < y.When) {
                            return -1;
                        }
                        else if (x.When > y.When) {
                            return 1;
                        }
                        return 0;
                    }
                }
            }
        }
    }
}
