/*
 * Wraps an execute action and an optional can-execute predicate as a WPF ICommand.
 * CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-queries the
 * predicate whenever it suggests a requery rather than when this class raises an event.
 */
using System;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    public class AudiogramDelegateCommand : ICommand
    {
        readonly Action<object> _execute;
        readonly Func<bool> _canExecute;

        public AudiogramDelegateCommand(Action<object> executeAction, Func<bool> canExecuteFunc)
        {
            _execute = executeAction;
            _canExecute = canExecuteFunc;
        }

        #region ICommand Members

        event EventHandler ICommand.CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        bool ICommand.CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled. The parameter is ignored
            // because the predicate takes no argument.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            // A null action makes Execute do nothing.
            if (_execute!= null)
            {
                _execute(parameter);
            }
        }
        #endregion
    }
}
