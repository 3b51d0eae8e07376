using System;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// Command that puts its own action in place of another command's: it is enabled whenever the
    /// wrapped command is (and requeries when that one does), and Execute runs the given action,
    /// which may go on to execute the wrapped command itself.
    /// </summary>
    public class WrappedCommand : DelegateCommandBase
    {
        private readonly ICommand _command;
        private readonly Action<object> _execute;

        public WrappedCommand(ICommand command, Action<object> execute)
        {
            _command = command ?? throw new ArgumentNullException(nameof(command));
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _command.CanExecuteChanged += (s, e) => FireCanExecuteChanged();
        }

        public override bool CanExecute(object parameter)
        {
            return _command.CanExecute(parameter);
        }

        public override void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
