using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// Provides an awaitable signalling context which relies on auto-resetting variable state to allow only a single
    /// <see cref="Task"/> to resume from its <see cref="WaitAsync"/> invocation, per signalling period.
    /// </summary>
    /// <remarks>
    /// <para>This class is suitable for instances where an auto-resetting signalling context is required, but where the
    /// .NET Framework doesn't provide one suitable for meeting the constraints of the current execution context.
    /// Historically, the .NET framework used to provide a convenient lightweight auto-reset event primitive which was
    /// suitable for waiting on in both synchronous and asynchronous contexts, since <see cref="WaitHandle"/>s can
    /// always be passed to the appropriate class methods with the necessary timeout periods. These types of context
    /// aren't available today under the latest .NET versions (NETCoreApp 3.0 in particular).</para>
    /// <para>For a way to use a manual-resetting signalling context (where one event set can unblock an arbitrary
    /// number of <see cref="Task"/>s), refer to <see cref="AsyncManualResetEvent"/> instead.</para>
    /// </remarks>
    public class AsyncAutoResetEvent
    {
        /// <summary>
        /// A globally accessible read-only reference to a successfully-completed <see cref="Task"/>.
        /// </summary>
        private static readonly Task CompletedTask = Task.FromResult(result: true);

        /// <summary>
        /// Stores the pending event signalling requests.
        /// </summary>
        private readonly ConcurrentQueue<TaskCompletionSource<bool>> _eventQueue =
            new ConcurrentQueue<TaskCompletionSource<bool>>();

        /// <summary>
        /// Manages concurrent access of <see cref="_eventQueue"/> and <see cref="_signalled"/>.
        /// </summary>
        private readonly object _eventLock = new object();

        /// <summary>
        /// See the private documentation on <see cref="Set"/>. This variable manages the signalled state when there's
        /// no pending <see cref="WaitAsync"/> requests to fulfill.
        /// </summary>
        private bool _signalled;

        /// <summary>
        /// Alerts at most one waiting <see cref="WaitAsync"/> <see cref="TaskCompletionSource{TResult}"/> which has
        /// been awaiting the set state. Immediately resets the event upon doing so.
        /// </summary>
        /// <remarks>
        /// This method always returns immediately, its functionality being implemented asynchronously.
        /// <para>A big nuance of this synchronizing context is that the first call to Set will hold the signalled
        /// state until it is consumed. This means that if Set is called before an asynchronous Wait operation is
        /// enqueud via <see cref="WaitAsync"/>, that operation will immediately be completed.</para>
        /// </remarks>
        public void Set()
        {
            // The waiter is completed outside the lock so its continuation never runs while the
            // lock is held.
            TaskCompletionSource<bool> taskCompletionSource = null;
            do
            {
                lock (_eventLock)
                {
                    // One Set wakes at most one queued waiter, oldest first; with no waiter the signal
                    // is held for the next WaitAsync, and repeated Sets still hold only one.
                    if (!_eventQueue.TryDequeue(out taskCompletionSource))
                    {
                        _signalled = true;
                    }
                }

                // A cancelled waiter's source is still queued but already cancelled, so
                // TrySetResult fails for it and the next waiter is taken instead.
            } while (taskCompletionSource != null && !taskCompletionSource.TrySetResult(result: true));
        }

        /// <summary>
        /// Clears a held signalled state, so that the next <see cref="WaitAsync"/> invocation waits for a subsequent
        /// <see cref="Set"/>.
        /// </summary>
        public void Reset()
        {
            lock (_eventLock)
            {
                _signalled = false;
            }
        }

        /// <summary>
        /// An asynchronous suspend method which has the ability to be interrupted by subsequent invocations of
        /// <see cref="Set"/>.
        /// </summary>
        /// <param name="cancellationToken">An external cancellation request channel which can be leveraged to stop
        /// the wait. Upon cancelling, the returned task completes without having received a signal.</param>
        /// <returns>A <see cref="Task"/> which will resume execution upon the earliest-enqueued <see cref="Set"/>
        /// call.</returns>
        /// <remarks>
        /// Similarly to <see cref="Set"/>, this method is FIFO in the way in which its Set resource is consumed;
        /// the first operation to utilize the Wait resource will be the first (and only) one to resume after the Set
        /// call is placed.
        /// </remarks>
        public async Task WaitAsync(CancellationToken cancellationToken = default)
        {
            // The linked source lets this method cancel its own infinite delay once the wait ends,
            // so no delay task is left behind.
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                Task awaitableTask;
                // Prefer a fast path without a CancellationToken for runtime performance, if a CancellationToken is
                // provided, by all means we should use it.
                lock (_eventLock)
                {
                    // A held signal is consumed here, so exactly one waiter sees it.
                    if (_signalled)
                    {
                        _signalled = false;
                        awaitableTask = CompletedTask;
                    }
                    else
                    {
                        // Continuations run asynchronously, so Set's caller does not run the
                        // waiter's code inline.
                        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                        _eventQueue.Enqueue(tcs);
                        if (cancellationToken.CanBeCanceled)
                        {
                            Task task = Task.Delay(Timeout.InfiniteTimeSpan, cts.Token);
                            // On cancellation the WhenAny completes normally, so the wait returns
                            // without throwing and without having consumed a signal; the queued
                            // source is cancelled so that a later Set skips it.
                            awaitableTask = Task.WhenAny(task, tcs.Task)
                                .ContinueWith(_ => tcs.TrySetCanceled(), TaskScheduler.Default);
                        }
                        else
                        {
                            awaitableTask = tcs.Task;
                        }
                    }
                }

                await awaitableTask.ConfigureAwait(continueOnCapturedContext: false);
                // Stops the infinite delay after a signal; after an external cancellation this is
                // harmless.
                cts.Cancel();
            }
        }
    }
}
