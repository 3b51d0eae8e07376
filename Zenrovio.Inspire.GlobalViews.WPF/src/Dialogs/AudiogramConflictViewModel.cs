/*
 * Backs a two-button dialog. The constructor binds OK and Cancel to handlers that store Yes or No
 * in Result and then raise CloseCommandExecuted. The owner should subscribe to that event before
 * either command runs.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.GlobalViews.WPF.Dialogs
{
    /// <summary>
    /// Yes/No prompt about conflicting audiograms; the owner reads Result after
    /// CloseCommandExecuted.
    /// </summary>
    public class AudiogramConflictViewModel : PropertyChangedViewModel
    {
        #region Private Fields
        private DelegateCommand _OKCommand;
        private DelegateCommand _CancelCommand;
        /// <summary>
        /// Stays at the default DialogResult value until OK or Cancel runs.
        /// </summary>
        private System.Windows.Forms.DialogResult result;
        /// <summary>
        /// Plain auto-property that raises no change notification, so a view bound earlier only
        /// shows a new value after RefreshBindings.
        /// </summary>
        public string MessageText { get; set; }
        #endregion Private Fields

        #region Construction / destruction

        public AudiogramConflictViewModel()
        {
            // Both commands are assigned through their setters, so PropertyChanged fires for each
            // even during construction.
            OKCommand = new DelegateCommand(ExecuteOK);
            CancelCommand = new DelegateCommand(ExecuteCancel);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Cancel maps to No, not Cancel, so callers test for Yes or No.
        /// </summary>
        private void ExecuteCancel(object obj)
        {
            this.Result = System.Windows.Forms.DialogResult.No;
            this.FireCloseCommandExecuted();
        }
        private void ExecuteOK(object obj)
        {
            // Result is set before the event is raised, so a handler reading Result sees Yes.
            this.Result = System.Windows.Forms.DialogResult.Yes;
            this.FireCloseCommandExecuted();
        }

        public DelegateCommand OKCommand
        {
            get
            {
                return _OKCommand;
            }
            set
            {
                _OKCommand = value;
                // The lambda names the property for the notification, which keeps it correct if
                // the property is renamed.
                RaisePropertyChanged(() => this.OKCommand);
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return _CancelCommand;
            }
            set
            {
                _CancelCommand = value;
                RaisePropertyChanged(() => this.CancelCommand);
            }
        }

        #endregion //Commands

        #region Events

        public event EventHandler CloseCommandExecuted;

        #endregion //Events

        #region Event Methods

        private void FireCloseCommandExecuted()
        {
            // With no subscriber nothing is raised, yet Result still holds the choice.
            if (this.CloseCommandExecuted != null)
            {
                this.CloseCommandExecuted(this, new EventArgs());
            }
        }

        #endregion //Event Methods

        public void RefreshBindings()
        {
            // Passing null notifies listeners that all properties have changed.
            this.OnPropertyChanged(null);
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so views cannot track Result through binding; the
        /// owner reads it directly.
        /// </summary>
        public System.Windows.Forms.DialogResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }
    }
}
