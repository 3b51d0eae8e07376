using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    /// <summary>
    /// Dialog shown when cloud setup finishes. The caller sets RestartRequired so the view can bind
    /// to it.
    /// </summary>
    public class CloudSetupCompleteViewModel : PatientBaseViewModelBase
    {
        #region Constructor

        public CloudSetupCompleteViewModel(bool restartRequired)
        {
            OkCommand = new DelegateCommand(ExecuteOk);
            RestartRequired = restartRequired;
        }
        #endregion

        #region ICommands
        /// <summary>
        /// OkCommand performs an action when OK button is clicked.
        /// </summary>
        /// <value>The ok command.</value>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [restart required].
        /// </summary>
        /// <value><c>true</c> if [restart required]; otherwise, <c>false</c>.</value>
        public bool RestartRequired { get; set; }
        
        /// <summary>
        /// Executes the ok.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteOk(object parameter)
        {
            // OK only closes the dialog. No result is recorded, so callers cannot tell how it was
            // closed.
            Dialog.Close();
        }
        #endregion
    }
}
