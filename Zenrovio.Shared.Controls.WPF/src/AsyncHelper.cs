using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Zenrovio.Shared.Controls.WPF;

public static class AsyncHelper
{
    /// <summary>
    /// TaskScheduler.Default runs the delegate on the thread pool, so continuations do not try to
    /// resume on a blocked UI SynchronizationContext and cannot deadlock the caller.
    /// </summary>
    private static readonly TaskFactory _taskFactory = new TaskFactory(
        CancellationToken.None,
        TaskCreationOptions.None,
        TaskContinuationOptions.None,
        TaskScheduler.Default);

    /// <summary>
    ///     Executes an async Task method which has a void return value synchronously
    ///     USAGE: AsyncHelper.RunSync(() => AsyncMethod());
    /// </summary>
    /// <param name="func">Task method to execute</param>
    public static void RunSync(Func<Task> func)
        => _taskFactory.StartNew(func).Unwrap().GetAwaiter().GetResult();

    /// <summary>
    ///     Executes an async Task&lt;T&gt; method synchronously and returns its result
    ///     USAGE: AsyncHelper.RunSync(() => AsyncMethod());
    /// </summary>
    /// <param name="func">Task&lt;T&gt; method to execute</param>
    public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        => _taskFactory.StartNew(func)
                       .Unwrap()
                       .GetAwaiter()
                       .GetResult();

    /// <summary>
    ///     Executes an async Task method without blocking the dispatcher
    ///     USAGE: AsyncHelper.RunSyncWithoutBlockingDispatcher(() => AsyncMethod());
    /// </summary>
    /// <param name="func">Task method to execute</param>
    public static void RunSyncWithoutBlockingDispatcher(Func<Task> func)
    {
        // A nested frame keeps pumping dispatcher messages until Continue is cleared, so the UI
        // stays responsive while the caller waits.
        DispatcherFrame frame = new DispatcherFrame();
        Task task = Task.Run(
            async () =>
            {
                // ConfigureAwait(false) keeps the continuation off the dispatcher, which is busy
                // running the nested frame.
                try
                {
                    await func.Invoke().ConfigureAwait(false);
                }
                finally
                {
                    frame.Continue = false;
                }
            });
        // Returns only after Continue is set false; any exception from func is then rethrown here.
        Dispatcher.PushFrame(frame);
        task.GetAwaiter().GetResult();
    }
}
