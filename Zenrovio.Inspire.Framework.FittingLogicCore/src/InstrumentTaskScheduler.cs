using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// We assume only ONE instrument on this thread.
    /// We assume that ALL threading will be happen on the Thread QUEUE this sets up.
    /// Any additional proxies will all execute on this thread.
    /// All Public Gets/Sets must marshal back to this thread.
    /// </summary>
    public class InstrumentTaskScheduler : TaskScheduler
    {
        [ThreadStatic]
        private static bool _CurrentThreadIsProcessingItems;


        /// <summary>
        /// Runs the tasks of an enumerator one after another: each MoveNext happens only after the
        /// previous task completes, failed or not.
        /// </summary>
        public static Task Iterate(IEnumerable<Task> asyncIterator)
        {
            if (asyncIterator == null)
            {
                throw new ArgumentNullException("asyncIterator");
            }

            var enumerator = asyncIterator.GetEnumerator();
            if (enumerator == null)
            {
                throw new InvalidOperationException("Invalid enumerable - GetEnumerator returned null");
            }

            var tcs = new TaskCompletionSource<object>();

            // The enumerator is disposed as soon as the returned task completes, whether it
            // succeeds or fails.
            tcs.Task.ContinueWith(_ =>
                        {
                            enumerator.Dispose();
                        }, TaskContinuationOptions.ExecuteSynchronously);

            // -----------------------------------------
            //  Async Iterator
            // -----------------------------------------
            
            Action<Task> recursiveBody = null;

            recursiveBody = (Task a) =>
                {
                    try
                    {
                        // Exceptions from MoveNext fault the returned task; faults of the yielded
                        // tasks do not stop the iteration.
                        if (enumerator.MoveNext())
                        {
                            enumerator.Current.ContinueWith(recursiveBody, TaskContinuationOptions.ExecuteSynchronously);
                        }
                        else
                        {
                            tcs.TrySetResult(null);
                        }
                    }
                    catch (Exception exc)
                    {
                        tcs.TrySetException(exc);
                    }
                };

            // Starts synchronously; the first MoveNext runs on the caller's thread.
            recursiveBody(null);

            // -----------------------------------------

            return tcs.Task;
        }



        /// <summary>
        /// FIFO queue of pending tasks, guarded by locking on the list itself.
        /// </summary>
        private readonly LinkedList<Task> _Tasks =
                        new LinkedList<Task>();

        // Number of work items currently queued to or running on the thread pool.
        private int _DelegatesQueuedOrRunning;

        public InstrumentTaskScheduler()
        {
            // Fixed at 1, so at most one pool work item drains the queue and tasks run strictly
            // one at a time in queue order.
            _MaxDegreeOfParallelism = 1;
        }

        protected sealed override void QueueTask(Task task)
        {
            // Push it into the backing store, and trigger the processing loop
            lock (_Tasks)
            {
                _Tasks.AddLast(task);
                // A new drain loop starts only when none is queued or running; otherwise the
                // active loop picks the task up.
                if (_DelegatesQueuedOrRunning < _MaxDegreeOfParallelism)
                {
                    ++_DelegatesQueuedOrRunning;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }

        private void NotifyThreadPoolOfPendingWork()
        {
            // Note that the current thread is now processing work items.
            // This is necessary to enable inlining of tasks into this thread.
            ThreadPool.UnsafeQueueUserWorkItem(_ =>
                {
                    // Thread-static flag that limits inlining to the thread currently draining
                    // this scheduler's queue.
                    _CurrentThreadIsProcessingItems = true;

                    try
                    {
                        // Process all available items in the queue.
                        while (true)
                        {
                            Task item;
                            lock (_Tasks)
                            {
                                // When there are no more items to be processed,
                                // note that we're done processing, and get out.
                                if (_Tasks.Count == 0)
                                {
                                    // The count drops under the same lock that QueueTask uses, so
                                    // a task added afterwards starts a new loop and is not
                                    // stranded.
                                    --_DelegatesQueuedOrRunning;
                                    break;
                                }

                                // Get the next item from the queue
                                item = _Tasks.First();
                                _Tasks.RemoveFirst();
                            }

                            // Execute the task we pulled out of the queue
                            TryExecuteTask(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception escaping the loop shows a message box and leaves the count
                        // unchanged, so later tasks queue without a new loop starting.
                        MessageBox.Show(ex.Message + "\n" + ex.StackTrace);
                    }
                    finally { _CurrentThreadIsProcessingItems = false; }
                }, null);
        }

        // Attempt to execute the task synchronously
        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            // If this thread isn't already processing a task, we don't support inlining
            if (!_CurrentThreadIsProcessingItems)
            {
                // Inlining is refused on other threads, keeping every task on the thread that
                // drains this queue.
                return false;
            }

            // If the task was previously queued, remove it from the queue
            if (taskWasPreviouslyQueued)
            {
                // The dequeue result is ignored; TryExecuteTask returns false if the task has
                // already run.
                TryDequeue(task);
            }
            // Try to run the task.
            return TryExecuteTask(task);
        }

        // Attempt to remove a previously scheduled task from the scheduler.
        protected sealed override bool TryDequeue(Task task)
        {
            lock (_Tasks)
            {
                return _Tasks.Remove(task);
            }
        }

        private readonly int _MaxDegreeOfParallelism;

        // Gets the maximum concurrency level to use when processing tasks.
        public sealed override int MaximumConcurrencyLevel
        {
            get { return _MaxDegreeOfParallelism; }
        }

        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            bool lockTaken = false;
            try
            {
                // Does not wait for the lock; if it is held, NotSupportedException tells a
                // debugger the list is unavailable.
                Monitor.TryEnter(_Tasks, ref lockTaken);
                if (lockTaken) return _Tasks.ToArray();
                throw new NotSupportedException();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_Tasks);
            }
        }
    }


}
