/*
 * Wraps a CancellationToken in a task that is never started, so it finishes, as Canceled, only
 * once the token is cancelled, which lets Task.WhenAny race it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer
{
    internal static class CancellationTokenExtensions
    {
        public static Task AsTask(this CancellationToken token)
        {
            return new Task(() => { throw new InvalidOperationException();}, token);
        }
        public static Task<TResult> AsTask<TResult>(this CancellationToken token)
        {
            return new Task<TResult>(() => { throw new InvalidOperationException();}, token);
        }
    }
}
