/*
 * Command that forwards CanExecute and Execute to delegates supplied at construction, ignoring the
 * command parameter. It adds a visibility flag and a tooltip that raise PropertyChanged on real
 * changes. Changing the visibility flag also raises CanExecuteChanged so bound controls query
 * CanExecute again.
 */
using System;
using System.ComponentModel;

namespace Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar
{
    class AdvancedRealEarCommand : IHideableCommand, INotifyPropertyChanged
    {
        readonly internal Func<bool> _CanExecute;
        readonly internal Action _Execute;
        private bool _IsVisible;
        private string _ToolTip;

        public AdvancedRealEarCommand( Func<bool> canExecute, Action execute, string toolTip)
        {
            _CanExecute = canExecute;
            _Execute = execute;
            _ToolTip = toolTip;
        }

        /// <summary>
        /// Internal, so code in the same assembly can make bound controls query CanExecute again
        /// after the state read by _CanExecute changes.
        /// </summary>
        internal void FireCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsVisible
        {
            get
            {
                return _IsVisible;
            }

            // Setting the same value does nothing. CanExecute itself does not read IsVisible; only
            // the delegate decides.
            internal set
            {
                if (_IsVisible != value)
                {
                    _IsVisible = value;
                    OnPropertyChanged( "IsVisible");
                    FireCanExecuteChanged();
                }
            }
        }

        public string ToolTip
        {
            get
            {
                return _ToolTip;
            }

            set
            {
                if (_ToolTip != value)
                {
                    _ToolTip = value;
                    OnPropertyChanged( "ToolTip");
                }
            }
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute();
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _Execute();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
