using System;
using System.Threading.Tasks;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Command whose action is asynchronous. Execute starts the task and returns at its first
    /// await; the command stays enabled while the task runs (so the same command can, for
    /// example, cancel what it started), and only the canExecute function disables it.
    /// </summary>
    public class AsyncDelegateCommand : DelegateCommandBase
    {
        private readonly Func<object, Task> _execute;
        private readonly Func<object, bool> _canExecute;

        public AsyncDelegateCommand(Func<object, Task> execute, Func<object, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        /// <summary>
        /// When set, the command also reports that it cannot execute while a task it started still
        /// runs. Off by default: the command stays enabled while its task runs.
        /// </summary>
        public bool UseIsExecutingInCanExecute { get; set; }

        private bool _isExecuting;

        public override bool CanExecute(object parameter)
        {
            if (UseIsExecutingInCanExecute && _isExecuting)
            {
                return false;
            }
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// An exception from the task is rethrown on the caller's synchronization context, as for
        /// any event handler.
        /// </summary>
        public override async void Execute(object parameter)
        {
            _isExecuting = true;
            if (UseIsExecutingInCanExecute)
            {
                FireCanExecuteChanged();
            }
            try
            {
                await _execute(parameter);
            }
            finally
            {
                _isExecuting = false;
                if (UseIsExecutingInCanExecute)
                {
                    FireCanExecuteChanged();
                }
            }
        }
    }
}
