using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.AudiogramEditor
{
    /// <summary>
    /// Base class for normal fit logic view models
    /// </summary>
    public abstract class AudiogramViewModelBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Creates a view model.
        /// </summary>
        protected AudiogramViewModelBase()
        {
            // Null means no OK or cancel choice has been made yet; AllowClose then takes the
            // cancel path.
            _dialogCloseResult = null;

            // The close command is only enabled while AllowClose returns true, which runs
            // PerformOkAction or PerformCancelAction each time WPF queries it.
            CloseCommand = new AudiogramDelegateCommand(Close, AllowClose);
        }

        /// <summary>
        /// Gets whether or not the popup should close.  Only valid after
        /// CloseRequested has been raised from the view model.
        /// </summary>
        public bool? WindowCloseResult
        {
            get
            {
                return _dialogCloseResult;
            }
            private set
            {
                _dialogCloseResult = value;
                RaisePropertyChanged("WindowCloseResult");
            }
        }

        
        #region Commands

        private AudiogramDelegateCommand _cancelCommand;
        public ICommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new AudiogramDelegateCommand(_ =>
            {
                // Cancel only sets the result when the current close check allows it; a false
                // result leaves the dialog open.
                if (AllowClose())
                {
                    SetDialogResult(false);
                }
            }, null));

        private AudiogramDelegateCommand _okCommand;
        public ICommand OkCommand =>
            _okCommand ?? (_okCommand = new AudiogramDelegateCommand(_ =>
            {
                // OK sets the result to true unconditionally; CanPerformOkAction only gates
                // whether the command is enabled.
                SetDialogResult(true);
            },
                CanPerformOkAction));

        public ICommand CloseCommand { get; private set; }
        #endregion

        #region dialog methods
        private void SetDialogResult(bool windowCloseResult)
        {
            // Setting the result raises WindowCloseResult changed, which the view can use to close
            // the window.
            WindowCloseResult = windowCloseResult;
        }
        #endregion

        #region Action related methods

        /// <summary>
        /// This method is invoked by WPF when a control bound to a command opertations
        /// checks if the command can be executed.
        /// </summary>
        /// <returns>True to enable the command</returns>
        protected virtual bool CanPerformOkAction()
        {
            return true;
        }

        /// <summary>
        /// Invokes the primary operation of the dialog
        /// </summary>
        /// <returns>true if the window can close after performing the operation</returns>
        protected virtual bool PerformOkAction()
        {
            return true;
        }

        /// <summary>
        /// Invokes the action to handle canceling the dialogs operation
        /// </summary>
        /// <returns>true if the window can close after performing the operation</returns>
        protected virtual bool PerformCancelAction()
        {
            return true;
        }

        /// <summary>
        /// Used to invoke a close operation with a parameter.  This must be overridden by
        /// the view model to do anything.
        /// </summary>
        /// <param name="parameter">passed directly fromm the command</param>
        protected virtual void PerformCloseAction(Object parameter)
        {

        }

        /// <summary>
        /// Performs what ever operation is needed when the window is closing.  Returns false to prevent
        /// the window from closing.
        /// </summary>
        /// <returns>Returns false to cancel the close operation</returns>
        private bool AllowClose()
        {
            bool canClose = false;
            // Only an explicit true result runs the OK action; null and false both run the cancel
            // action.
            if (_dialogCloseResult != null && _dialogCloseResult.Value == true)
            {
                canClose = PerformOkAction();
            }
            else
            {
                canClose = PerformCancelAction();
            }

            return canClose;
        }

        /// <summary>
        /// Allows the view model to implement it's own close command support.  By default there is no command support.
        /// </summary>
        /// <param name="parameter"></param>
        private void Close(Object parameter)
        {
            PerformCloseAction(parameter);            
        }

        #endregion

        #region INotifyProperty support
        /// <summary>
        /// Raises the PropertyChanged event.  Please note that you should use the method on
        /// the base class to be consistent with the rest of the MVC framework.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region IDisposable Members
        public void Dispose() => OnDispose();

        protected virtual void OnDispose()
        {
        }
        #endregion


        #region member variables

        private Nullable<bool> _dialogCloseResult;
        #endregion
    }
}
