using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer
{
    internal static class TaskExtensions
    {
        /// <summary>
        /// Polls the condition every milliseconds ms until it returns true. Throws
        /// TimeoutException if timeoutMilliseconds ms pass first.
        /// </summary>
        public static async Task WaitWhile(Func<bool> condition, int milliseconds, int timeoutMilliseconds)
        {
            if (condition())
            {
                return; // Exit if condition immediately fulfilled!
            }

            var waitTask = Task.Run(async () =>
            {
                while (!condition()) await Task.Delay(milliseconds).ConfigureAwait(false);
            });

            // Task for returning after timeout is expired.
            // Gets out even if condition is not fulfilled.
            var resultTask = await Task.WhenAny(waitTask, Task.Delay(timeoutMilliseconds)).ConfigureAwait(false);

            // Throw timeout exception if exited because of maximum timeout was reached!
            if (waitTask != resultTask) throw new TimeoutException();
        }
        
        /// <summary>
        /// Same as above. Cancelling ct also ends the wait, and that ends in TimeoutException, not
        /// OperationCanceledException.
        /// </summary>
        public static async Task WaitWhile(Func<bool> condition, int milliseconds, int timeoutMilliseconds, CancellationToken ct)
        {
            if (condition())
            {
                return; // Exit if condition immediately fulfilled!
            }

            var waitTask = Task.Run(async () =>
            {
                while (!condition()) await Task.Delay(milliseconds).ConfigureAwait(false);
            });

            // Task for returning after timeout is expired.
            // Gets out even if condition is not fulfilled.
            var resultTask = await Task.WhenAny(waitTask, Task.Delay(timeoutMilliseconds), ct.AsTask()).ConfigureAwait(false);

            // Throw timeout exception if exited because of maximum timeout was reached!
            if (waitTask != resultTask) throw new TimeoutException();
        }

        /// <summary>
        /// preWaitAction runs after each delay and before the next condition check. It can run
        /// once after the condition has already turned true.
        /// </summary>
        public static async Task WaitWhile(Func<bool> condition, Action preWaitAction, int milliseconds, int timeoutMilliseconds)
        {
            if (condition())
            {
                return; // Exit if condition immediately fulfilled!
            }

            var waitTask = Task.Run(async () =>
            {
                while (!condition())
                {
                    await Task.Delay(milliseconds).ConfigureAwait(false);
                    preWaitAction();
                }
            });


            // Task for returning after timeout is expired.
            // Gets out even if condition is not fulfilled.
            var resultTask = await Task.WhenAny(waitTask, Task.Delay(timeoutMilliseconds)).ConfigureAwait(false);

            // Throw timeout exception if exited because of maximum timeout was reached!
            if (waitTask != resultTask)
                throw new TimeoutException();
        }

        /// <summary>
        /// Adds a timeout to wrapped task.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="task"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            // Cancellation token to signal Task.Delay() method that timeout expired and Task is done
            //     and Delay() method can be disposed.
            // This is to avoid OperationCanceledException being thrown by task.
            using (var timeoutCancellationTokenSource = new CancellationTokenSource())
            {
                // Example: with a 2 s timeout, a task that finishes at 1 s returns its result; one
                // that finishes at 3 s gives TimeoutException and keeps running.
                var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token))
                    .ConfigureAwait(false);
                if (completedTask == task)
                {
                    // Stops the pending delay timer once the task has won.
                    timeoutCancellationTokenSource.Cancel();
                    // Awaiting again unwraps the result or rethrows the task's own exception.
                    return await task.ConfigureAwait(false);
                }

                throw new TimeoutException("The operation has timed out.");
            }
        }

        /// <summary>
        /// Concurrently stop/forEach adapter.
        /// </summary>
        /// <param name="enumerable"></param>
        /// <param name="action">Task to execute</param>
        /// <param name="maxDegreeOfParallelism">Optional, An integer that represents the maximum degree of parallelism,
        /// Must be grater than 0</param>
        /// <returns>A task that represents the entire concurrent operation, with all of the tasks run</returns>
        public static async Task ForEachAsyncConcurrent<T>(this IEnumerable<T> enumerable,
            Func<T, Task> action, int? maxDegreeOfParallelism = null)
        {
            // Without a limit, every item starts at once. With a limit, it must be above 0, or the
            // SemaphoreSlim constructor throws ArgumentOutOfRangeException.
            if (maxDegreeOfParallelism.HasValue)
            {
                using var semaphoreSlim = new SemaphoreSlim(maxDegreeOfParallelism.Value, maxDegreeOfParallelism.Value);

                var tasksWithThrottler = new List<Task>();

                foreach (var item in enumerable)
                {
                    // Increment the number of currently running tasks and wait if they are more than limit.
                    await semaphoreSlim.WaitAsync();

                    tasksWithThrottler.Add(Task.Run(async () =>
                    {
                        // ContinueWith releases the slot whether the action succeeds, faults or is
                        // cancelled.
                        await action(item).ContinueWith(res =>
                        {
                            // action is completed, so decrement the number of currently running tasks
                            semaphoreSlim.Release();
                        });
                    }));
                }

                // Wait for all tasks to complete.
                await Task.WhenAll(tasksWithThrottler.ToArray());
            }
            else
            {
                await Task.WhenAll(enumerable.Select(item => action(item)));
            }
        }
    }
}
