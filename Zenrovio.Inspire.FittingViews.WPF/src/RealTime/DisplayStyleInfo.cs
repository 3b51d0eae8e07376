/*
 * Menu item for one display style, identified by an integer. Its click action and checked state
 * come as delegates from its creator. IsChecked calls its delegate on every read, so the owner
 * calls UpdateCheckedState after a style change to refresh the binding.
 */
using System.ComponentModel;
using System;
using System.Windows.Input;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    public class DisplayStyleInfo : INotifyPropertyChanged
    {
        private readonly ViewsMenuViewModel _viewmodel;
        private readonly Action<object> _executeCommand;
        private readonly Func<bool> _isCheckedFunc;

        public DisplayStyleInfo(string name, int displayStyle, ViewsMenuViewModel vm, Action<object> executeCommand, Func<bool> isCheckedFunc)
        {
            this.Name = name;
            this.DisplayStyle = displayStyle;
            _viewmodel = vm;
            _executeCommand = executeCommand;
            _isCheckedFunc = isCheckedFunc;
        }

        public string Name { get; private set; }
        public int DisplayStyle { get; private set; }

        public ICommand ClickCommand
        {
            get
            {
                // A new command is built on each read. It passes the command parameter to the
                // creator's execute delegate, and CanExecute always returns true.
                return new DelegateCommand(_executeCommand,
                   param => true);
            }
        }

        public bool IsChecked        
        {
            get { return _isCheckedFunc.Invoke(); }
        }

        public void UpdateCheckedState()
        {
            this.OnPropertyChanged("IsChecked");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
