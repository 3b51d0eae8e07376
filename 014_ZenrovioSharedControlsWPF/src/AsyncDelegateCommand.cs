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

        public override bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        /// <summary>
        /// An exception from the task is rethrown on the caller's synchronization context, as for
        /// any event handler.
        /// </summary>
        public override async void Execute(object parameter)
        {
            await _execute(parameter);
        }
    }
}
