/*
 * Backs a dialog that shows a recording name and closes its host dialog on command. The
 * constructor stores the recording text and the dialog; Recording exposes the text read-only, and
 * CloseCommand runs ExecuteClose.
 */
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.MediaPlayer
{
    using ICommand = System.Windows.Input.ICommand;
    public class RecordingAddedViewModel
    {
        private WPFDialog _wpfDialog;

        public ICommand CloseCommand { get; private set; }

        private string _recording = string.Empty;

        public RecordingAddedViewModel(string recording, WPFDialog dialog)
        {
            CloseCommand = new DelegateCommand(ExecuteClose);
            _recording = recording;
            _wpfDialog = dialog;
        }

        public string Recording
        {
            get
            {
                return _recording;
            }
        }

        /// <summary>
        /// A null dialog is allowed, and closing then does nothing.
        /// </summary>
        private void ExecuteClose(object parameter)
        {
            if (_wpfDialog != null)
            {
                _wpfDialog.Close();
            }
        }
    }
}
