/*
 * Lets a dialog pick a cloud database environment, starting with the current one selected.
 * Environments lists every value of the DatabaseEnvironment enum for the list to bind to. OK
 * compares the selection against the environment fixed at construction and only then calls the
 * cloud manager; both commands then raise CloseRequested for the dialog's owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Cloud;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.TeleHear
{
    /// <summary>
    /// Picks the cloud database environment. OK switches the cloud manager to the chosen environment
    /// when it differs from the current one (which logs the user out); both buttons ask the dialog to
    /// close.
    /// </summary>
    public class DatabaseSelectionViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Never changes after construction, so ExecuteOk always compares against the environment
        /// the dialog opened with.
        /// </summary>
        private readonly DatabaseEnvironment _currentEnvironment;
        private DatabaseEnvironment _selectedEnvironment;
        private ICommand _okCommand;
        private ICommand _cancelCommand;

        public DatabaseSelectionViewModel(DatabaseEnvironment currentEnvironment)
        {
            _currentEnvironment = currentEnvironment;
            _selectedEnvironment = currentEnvironment;
        }

        public event EventHandler CloseRequested;

        public IEnumerable<DatabaseEnvironment> Environments
        {
            get { return Enum.GetValues(typeof(DatabaseEnvironment)).Cast<DatabaseEnvironment>(); }
        }

        public DatabaseEnvironment SelectedEnvironment
        {
            get { return _selectedEnvironment; }
            set { SetProperty(ref _selectedEnvironment, value); }
        }

        public ICommand OkCommand
        {
            // Built on the first get and reused afterwards, so bindings see one command instance.
            get { return _okCommand ?? (_okCommand = new DelegateCommand(ExecuteOk)); }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(obj => RequestClose())); }
        }

        private void ExecuteOk(object obj)
        {
            // Re-choosing the current environment skips the cloud manager and only closes.
            if (SelectedEnvironment != _currentEnvironment)
            {
                CloudManager.Instance.ChangeCloudEnvironment(SelectedEnvironment);
            }
            // Runs after any environment change returns; with no subscriber nothing happens.
            RequestClose();
        }

        private void RequestClose()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
