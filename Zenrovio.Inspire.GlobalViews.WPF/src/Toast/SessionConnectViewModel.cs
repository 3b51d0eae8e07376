/*
 * Session-selection view model whose OK and Cancel commands only raise OkCommandExecuted and
 * CancelCommandExecuted, leaving the host to act on SelectedSession. OK is enabled only while a
 * session is selected.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class SessionConnectViewModel : ShowSessionsViewModel
    {
        public SessionConnectViewModel()
        {
            OkCommand = new DelegateCommand(ExecuteOK, CanExecuteSessionOK);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        private void ExecuteOK(object parameter)
        {
            FireOkCommandExecuted();
        }

        public event EventHandler OkCommandExecuted;

        private void FireOkCommandExecuted()
        {
            if (OkCommandExecuted != null)
            {
                OkCommandExecuted(this, EventArgs.Empty);
            }
        }

        private bool CanExecuteSessionOK(object parameter)
        {
            return (SelectedSession != null);
        }

        private void ExecuteCancel(object parameter)
        {
            FireCancelCommandExecuted();
        }

        public event EventHandler CancelCommandExecuted;

        /// <summary>
        /// Public, so the host can raise the cancel event without going through the command.
        /// </summary>
        public void FireCancelCommandExecuted()
        {
            if (CancelCommandExecuted != null)
            {
                CancelCommandExecuted(this, EventArgs.Empty);
            }
        }
    }
}
