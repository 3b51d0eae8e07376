using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    /// <summary>
    /// Runs queued tasks one after another in the order they were added, each starting only after
    /// the previous one ends.
    /// </summary>
    public class UserControlTaskManager
    {
        ConcurrentQueue<Task> _tasks = new ConcurrentQueue<Task>();
        bool _executing = false;
        private object _lockObject = new object();

        public void QueueTask(Task task)
        {
            _tasks.Enqueue(task);
            ExecuteTasks();
        }

        /// <summary>
        /// Tasks passed in must not be started yet, because this method calls Start on them.
        /// </summary>
        private void ExecuteTasks()
        {
            lock (_lockObject)
            {
                //if the tasks are currently being executed we want to just return.
                //they will be executed when the previous run is complete
                if (_executing || _tasks.Count == 0)
                    return;

                // Set inside the lock so a second caller returns at once instead of starting a
                // parallel task.
                _executing = true;
                Task task;
                if (_tasks.TryDequeue(out task))
                {
                    //when one task ends we will execute the next one
                    task.ContinueWith((t) =>
                    {
                        _executing = false;
                        ExecuteTasks();
                    });
                    //start the task
                    task.Start();
                }
                else
                {
                    _executing = false;
                }
            }
        }
    }
}
