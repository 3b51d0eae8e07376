using System;
using System.Threading;
using System.Threading.Tasks;
using Zenrovio.Hia;

namespace BLE.NoahLinkWireless2
{
    /// <summary>
    /// Provides an awaitable signalling context which allows an infinite amount of <see cref="Task"/>s to be unblocked
    /// from <see cref="WaitAsync"/>. Until the signalling state is changed back to reset via <see cref="Reset"/>, all
    /// invocations to <see cref="Set"/> will unblock all previously destined or subsequent invocations of
    /// <see cref="WaitAsync"/>.
    /// </summary>
    /// <remarks>
    /// <para>This class is suitable for instances where a manual-resetting signalling state is required, but where the
    /// .NET Framework doesn't provide one natively. Historically, the .NET framework used to provide a
    /// manual-resetting event natively via <see cref="WaitHandle"/>s. Today, several current implementations (such as
    /// the 'Oberon' BLE API) have solved the reduction of <see cref="Task{TResult}"/> resource consumption by
    /// off-loading them to intermediary composition-based protocol classes. In such cases, an implementation of the
    /// <see cref="WaitAsync(CancellationToken)"/> method is required.</para>
    /// <para>For a way to use a auto-resetting state signalling context where only one task unblocks per signal
    /// activation, refer to <see cref="AsyncAutoResetEvent"/> instead.</para>
    /// </remarks>
    public class AsyncManualResetEvent
    {
        /// <summary>
        /// Replaced with a new source on Reset, so volatile makes every thread see the current one.
        /// </summary>
        private volatile TaskCompletionSource<bool> _eventTaskSource =
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// An asynchronous suspend method which has the ability to be interrupted by subsequent invocations of
        /// <see cref="Set"/>, or an externally provided <see cref="CancellationToken"/>.
        /// </summary>
        /// <param name="cancellationToken">An external cancellation request channel which can be leveraged to cancel
        /// the wait task with an Exception. Upon cancelling, the returned task will take on the
        /// <see cref="TaskStatus.Canceled"/> state.</param>
        /// <returns>The wait task.</returns>
        public async Task WaitAsync(CancellationToken cancellationToken = default)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // The delay ends only by cancellation, and then awaiting it throws
                // TaskCanceledException.
                Task delayTask = Task.Delay(Timeout.InfiniteTimeSpan, cts.Token);
                // The outer await rethrows the winning task's outcome, so a cancelled wait throws
                // rather than returns.
                await (await Task.WhenAny(_eventTaskSource.Task, delayTask).ConfigureAwait(continueOnCapturedContext: false)).ConfigureAwait(
                    continueOnCapturedContext: false);
                cts.Cancel();
            }
        }

        /// <summary>
        /// A synchronous suspend method which has the ability to be interrupted by subsequent invocations of
        /// <see cref="Set"/>, or an externally provided <see cref="CancellationToken"/>.
        /// </summary>
        /// <param name="cancellationToken">An external cancellation request channel which can be leveraged to cancel
        /// the monitoring task with an Exception directed at the blocking thread.</param>
        public void Wait(CancellationToken cancellationToken = default)
        {
            // Blocks the calling thread until set or cancelled.
            WaitAsync(cancellationToken).AwaitSynchronously();
        }

        /// <summary>
        /// Sets the state of the <see cref="AsyncManualResetEvent"/> to signalled, allowing all incomplete (and
        /// subsequent until the state is <see cref="Reset"/>'ed) <see cref="WaitAsync(CancellationToken)"/> tasks to be
        /// unblocked.
        /// </summary>
        public void Set()
        {
            // Completes the current source; setting an already set event changes nothing.
            _eventTaskSource.TrySetResult(result: true);
        }

        /// <summary>
        /// Sets the state of the <see cref="AsyncManualResetEvent"/> to unsignalled, blocking any subsequent
        /// <see cref="WaitAsync"/> invocations from resuming, until the next invocation of <see cref="Set"/>.
        /// </summary>
        public void Reset()
        {
            TaskCompletionSource<bool> eventTaskSource;
            do
            {
                eventTaskSource = _eventTaskSource;
            }
            // A source is swapped only if completed, so resetting an unset event keeps existing
            // waiters; the compare-exchange retries if another thread swapped it first.
            while (eventTaskSource.Task.IsCompleted && !ReferenceEquals(
                       Interlocked.CompareExchange(ref _eventTaskSource,
                           new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously),
                           comparand: eventTaskSource), eventTaskSource));
        }
    }
}
