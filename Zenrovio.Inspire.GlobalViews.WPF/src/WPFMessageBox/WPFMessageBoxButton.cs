/*
 * Describes one message-box button: its caption, automation id, the value it returns and whether
 * it is the default. Only a change to its command raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.WPFMessageBox
{
    public class WPFMessageBoxButton : INotifyPropertyChanged
    {
        ICommand _ButtonCommand;
        public string ButtonText { get; set; }
        public string ButtonAutomationId { get; set; }
        public object ButtonReturnValue { get; set; }
        public ICommand ButtonCommand
        {
            get
            {
                return _ButtonCommand;
            }
            set
            {
                // Assigning the same command again raises nothing.
                if (_ButtonCommand != value)
                {
                    _ButtonCommand = value;
                    OnPropertyChanged("ButtonCommand");
                }
            }
        }
        public bool IsDefault { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(String propertyName)
        {
            // The handler is copied first so that an unsubscription between the null check and the
            // call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
