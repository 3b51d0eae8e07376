using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class SetupCompleteViewModel : PatientBaseViewModelBase
    {
        #region Constructor
        public SetupCompleteViewModel()
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            // The shared sync status stays in demo mode while this dialog is open. Only ExecuteOk
            // clears it.
            SyncStatusViewModel.Instance.IsDemo = true;
        }
        #endregion

        #region ICommands

        /// <summary>
        /// OkCommand performs an action when OK button is clicked.
        /// </summary>
        /// <value>The ok command.</value>
        public ICommand OkCommand { get; private set; }
        /// <summary>
        /// Executes the ok.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteOk(object parameter)
        {
            // Demo mode is cleared before Close so it is already off when the dialog closes.
            SyncStatusViewModel.Instance.IsDemo = false;
            this.Dialog.Close();
        }

        #endregion
    }
}
