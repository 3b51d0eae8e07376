using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zenrovio.Hia
{
    /// <summary>
    /// Extensions for .NET tasks.
    /// </summary>
    public static class TaskExtensions
    {
        /// <summary>
        /// Wait for the task to finish.
        /// </summary>
        /// <param name="task">Task to be waited on.</param>
        public static void AwaitSynchronously(this Task task)
        {
            try
            {
                // GetAwaiter().GetResult() rethrows the task's first exception itself; the catch
                // only handles an AggregateException that the task's own code threw.
                task.GetAwaiter().GetResult();
            }
            catch (AggregateException exception)
            {
                exception.UnwrapAndThrowAggregateException();
            }
        }

        /// <summary>
        /// Wait for a Task to complete and return the resulting value.
        /// </summary>
        /// <typeparam name="TResult">The type of the result for the task to compute.</typeparam>
        /// <param name="task">The task to wait for.</param>
        /// <returns>The result of the task.</returns>
        public static TResult AwaitSynchronously<TResult>(this Task<TResult> task)
        {
            try
            {
                var awaiter = task.GetAwaiter();
                return awaiter.GetResult();
            }
            catch (AggregateException exception)
            {
                exception.UnwrapAndThrowAggregateException();
                // Rethrows the original exception should the unwrapping call return, which the
                // compiler needs since a value is otherwise required.
                throw;
            }
        }

        /// <summary>
        /// Convenience method to throw an AggregateException that only contains the single exception
        /// that caused the problem. This enables us to catch only the exception noted in the
        /// documentation for the method. Otherwise, if multiple exceptions occur on multiple threads,
        /// we must be prepared to deal with all the exceptions and throw the appropriate exception.
        /// The task may have flagged as a problem - a task that faulted on underlying function executions
        /// may contain multiple exceptions.
        /// </summary>
        /// <param name="task">Task possibly flagged as a problem.</param>
        public static void ThrowUnwrappedException(this Task task)
        {
            // Task.Exception is null unless the task faulted, so this is meant only for faulted
            // tasks.
            task.Exception.UnwrapAndThrowAggregateException();
        }

        /// <summary>
        /// Override this method for when the task does not have a cancellation token.
        /// </summary>
        /// <param name="task">Task to wait on.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>A task that handles the delay, i.e. a task that represents waiting for a task
        /// or a delay to complete.</returns>
        public static Task WithTimeout(this Task task, TimeSpan timeout)
        {
            // CancellationToken.None means only the timeout can end the wait early.
            return task.WithTimeout(CancellationToken.None, timeout);
        }

        /// <summary>
        /// Override this method for when the task does not have a cancellation token.
        /// </summary>
        /// <typeparam name="T">The type of task.</typeparam>
        /// <param name="task">Task to wait on.</param>
        /// <param name="timeout">The timeout.</param>
        /// <returns>A task that handles the delay, i.e. a task that represents waiting for a task
        /// or a delay to complete.</returns>
        public static Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
        {
            return task.WithTimeout(CancellationToken.None, timeout);
        }

        /// <summary>
        /// Awaits a task for the specified period of time with a cancellation token.
        /// </summary>
        /// <param name="task">Task to wait on.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <param name="timeout">The timeout period.</param>
        /// <returns>A Task.</returns>
        /// <exception cref="TimeoutException"></exception>
        public static async Task WithTimeout(this Task task, CancellationToken cancellationToken, TimeSpan timeout)
        {
            // We don't need a timeout if the task is already completed.
            if (task.IsCompleted)
            {
                // A finished task is awaited directly so its result or exception passes through
                // without starting a delay.
                await task.ConfigureAwait(false);
                return;
            }

            using (var timeoutCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            {
                // The delay is tied to the linked token, so cancelling the caller's token also
                // ends the wait early.
                var timeoutTask = Task.Delay(timeout, timeoutCancellationTokenSource.Token);
                var completedTask = await Task.WhenAny(timeoutTask, task).ConfigureAwait(false);

                // Either the delay finished or the caller's token cancelled it; the token check
                // turns a caller cancellation into OperationCanceledException rather than a
                // timeout.
                if (completedTask == timeoutTask)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    throw new TimeoutException($"A task timed-out after {timeout.TotalMilliseconds} ms.");
                }

                // Cancelling the linked source stops the pending delay so it does not keep running
                // after the task has won; the caller's token is unaffected.
                timeoutCancellationTokenSource.Cancel();
            }

            // Awaiting the finished task rethrows its first exception directly instead of the
            // AggregateException that Task.WhenAny would never surface.
            await task.ConfigureAwait(false);
        }

        /// <summary>
        /// Awaits a task for the specified period of time with a cancellation token.
        /// </summary>
        /// <param name="task">Task to wait on.</param>
        /// <param name="cancellationToken">The cancellation token</param>
        /// <param name="timeout">The timeout period.</param>
        /// <typeparam name="T">The type of task.</typeparam>
        /// <returns>A Task.</returns>
        /// <exception cref="TimeoutException"></exception>
        /// <exception cref="System.OperationCanceledException">If the cancellation token has the IsCancellationRequested property set to true.</exception>
        /// <exception cref="System.ObjectDisposedException">This object (the CancellationTokenSource) has been disposed.</exception>
        public static async Task<T> WithTimeout<T>(this Task<T> task, CancellationToken cancellationToken, TimeSpan timeout)
        {
            // The base overload only waits; awaiting the typed task again yields its result or
            // rethrows its own exception, since by now it has completed.
            await ((Task)task).WithTimeout(cancellationToken, timeout).ConfigureAwait(false);
            var result = await task.ConfigureAwait(false);
            return result;
        }
    }
}
