using System;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Base of the delegate commands. CanExecuteChanged is raised only when the owner calls
    /// FireCanExecuteChanged, so a view model decides when its buttons requery.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        /// <summary>
        /// Tells bound controls to call CanExecute again.
        /// </summary>
        public void FireCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
