/*
 * Provides an awaitable auto-reset event. Each Set releases at most one waiter, in the order the
 * waiters called WaitAsync. If no waiter is queued, Set leaves one pending signal, and the next
 * WaitAsync consumes it without waiting. Set and WaitAsync both act under _eventLock, so a signal
 * is either handed to a queued waiter or stored; it cannot slip between the two.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BLE.NoahLinkWireless
{
    public class AsyncAutoResetEvent
    {
        /// <summary>
        /// Pending waiters in first-in, first-out order; a cancelled waiter can remain here until a
        /// Set dequeues and skips it.
        /// </summary>
        private readonly ConcurrentQueue<TaskCompletionSource<bool>> _eventQueue = new ConcurrentQueue<TaskCompletionSource<bool>>();
        private readonly object _eventLock = new object();
        private static readonly Task CompletedTask = Task.FromResult(true);
        /// <summary>
        /// True only when a Set found no waiter; signals do not add up, so three Sets with no
        /// waiters release just one later WaitAsync.
        /// </summary>
        private bool _signalled;

        public void Set()
        {
            TaskCompletionSource<bool> awaitingTask = null;
            // TrySetResult fails for a waiter that was already cancelled, so the loop moves on to
            // the next one and ends once a waiter is released or the signal is stored.
            do
            {
                lock (_eventLock)
                {
                    if (!_eventQueue.TryDequeue(out awaitingTask))
                    {
                        _signalled = true;
                    }
                }
            } while (awaitingTask != null && !awaitingTask.TrySetResult(true));
        }

        public void Reset()
        {
            lock (_eventLock)
            {
                _signalled = false;
            }
        }

        public async Task WaitAsync(CancellationToken cancellationToken = default)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                Task waitTask;
                lock (_eventLock)
                {
                    if (_signalled)
                    {
                        _signalled = false;
                        waitTask   = CompletedTask;
                    }
                    else
                    {
                        // Asynchronous continuations keep the awaiting code from running inline on
                        // the thread that calls Set.
                        var taskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        _eventQueue.Enqueue(taskSource);
                        if (cancellationToken.CanBeCanceled)
                        {
                            Task cancellationDelayTask = Task.Delay(Timeout.InfiniteTimeSpan, cts.Token);
                            // On cancellation the delay finishes first and the queued source is
                            // cancelled, so the wait throws and a later Set skips that source.
                            waitTask = Task.WhenAny(cancellationDelayTask, taskSource.Task)
                                .ContinueWith(t => { taskSource.TrySetCanceled(); return taskSource.Task; }, TaskScheduler.Default)
                                .Unwrap();
                        }
                        else
                        {
                            waitTask = taskSource.Task;
                        }
                    }
                }

                await waitTask.ConfigureAwait(false);
                // After a normal wake-up, this ends the infinite delay so it does not stay
                // registered on the caller's token.
                cts.Cancel();
            }
        }
    }
}
