/*
 * Provides an awaitable manual-reset event backed by a single TaskCompletionSource. Set completes
 * it, which releases every current waiter and every later one. Reset then swaps in a fresh,
 * uncompleted source.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BLE.NoahLinkWireless
{
    public class AsyncManualResetEvent
    {
        private volatile TaskCompletionSource<bool> _eventTaskSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public async Task WaitAsync(CancellationToken cancellationToken = default)
        {
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                Task cancellationDelayTask = Task.Delay(Timeout.InfiniteTimeSpan, cts.Token);
                // WhenAny returns whichever task finished first; awaiting that task either
                // completes on Set or throws when the token cancels the delay.
                await (await Task.WhenAny(_eventTaskSource.Task, cancellationDelayTask).ConfigureAwait(false)).ConfigureAwait(false);
                cts.Cancel();
            }
        }

        public void Wait(CancellationToken cancellationToken = default)
        {
            WaitAsync(cancellationToken).GetAwaiter().GetResult();
        }

        public void Set()
        {
            _eventTaskSource.TrySetResult(true);
        }

        public void Reset()
        {
            TaskCompletionSource<bool> tcs;
            // The swap happens only if the source has completed, so resetting an unset event does
            // nothing; if another thread swapped first, the loop rereads and checks again.
            do
            {
                tcs = _eventTaskSource;
            } while (tcs.Task.IsCompleted &&
                     (object)Interlocked.CompareExchange(ref _eventTaskSource,
                              new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously), tcs) != tcs);
        }
    }
}
