/*
 * Holds the state of the binaural confirmation dialog: a message, labels for the right and left
 * sides, and two check flags. OkCommand is enabled only while at least one side is checked. Each
 * command stores a CustomMessageBoxResult value in Result and then closes the View that
 * BinauralConfirmationView.Show assigns.
 */
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF.BinauralConfirmationDialog
{
    public class BinauralConfirmationViewModel : PropertyChangedViewModel
    {
        private bool _isRightChecked;
        private bool _isLeftChecked;

        public BinauralConfirmationViewModel(string message, string rightText, string leftText, bool isRightChecked, bool isLeftChecked)
        {
            // The commands are created before the flags are set because each flag setter casts
            // OkCommand to DelegateCommand and calls FireCanExecuteChanged on it. If the flags
            // were set first, OkCommand would still be null and that call would throw.
            this.OkCommand = new DelegateCommand(this.ExecuteOk, this.CanExecuteOk);
            this.CancelCommand = new DelegateCommand(this.ExecuteCancel);
            this.Message = message;
            this.RightText = rightText;
            this.LeftText = leftText;
            this.IsRightChecked = isRightChecked;
            this.IsLeftChecked = isLeftChecked;
        }

        public string Message
        {
            get;
            private set;
        }

        public string RightText
        {
            get;
            private set;
        }

        public string LeftText
        {
            get;
            private set;
        }

        public bool IsRightChecked
        {
            get
            {
                return _isRightChecked;
            }
            set
            {
                // FireCanExecuteChanged is called on every assignment, whatever SetProperty does
                // with an unchanged value.
                SetProperty(ref _isRightChecked, value, () => IsRightChecked);
                ((DelegateCommand)this.OkCommand).FireCanExecuteChanged();
            }
        }

        public bool IsLeftChecked
        {
            get
            {
                return _isLeftChecked;
            }
            set
            {
                SetProperty(ref _isLeftChecked, value, () => IsLeftChecked);
                ((DelegateCommand)this.OkCommand).FireCanExecuteChanged();
            }
        }

        public ICommand OkCommand
        {
            get;
            private set;
        }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        public string Result
        {
            get;
            private set;
        }

        private void ExecuteOk(object parameter)
        {
            this.Result = CustomMessageBoxResult.OK;
            this.Close();
        }

        /// <summary>
        /// For example, right unchecked and left checked gives true. Both unchecked gives false, so
        /// OK stays disabled.
        /// </summary>
        private bool CanExecuteOk(object parameter)
        {
            return this.IsRightChecked || this.IsLeftChecked;
        }

        private void ExecuteCancel(object parameter)
        {
            this.Result = CustomMessageBoxResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// With no View assigned, a command still sets Result, but nothing closes.
        /// </summary>
        private void Close()
        {
            View?.Close();
        }

        public BinauralConfirmationView View { get; set; }
    }
}
