/*
 * Supporting types for the view model: Logger keeps an in-memory list of timestamped log lines,
 * RemoteService holds one discovered Bonjour service and notifies the view when its host name,
 * port or address change, and BonjourInitializationErrorEventArgs carries the exception from a
 * failed Bonjour setup.
 */
namespace Zenrovio.Inspire.Utility.BonjourBrowser
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net.Sockets;
    using System.Windows;
    //Requires reference to pre-built Bonjour library: http://developer.apple.com/networking/bonjour/download/
    using Bonjour;
    using Zenrovio.Inspire.Utility.BonjourBrowser.Properties;

    #region Classes

    /// <summary>
    /// The view model creates one instance through its Logger property; entries are only appended,
    /// and nothing here removes them.
    /// </summary>
    internal class Logger
    {
        private ObservableCollection<string> _logMessages;
        public void LogDebugEntry(string message)
        {
            // Local time is formatted with the invariant culture so every line has the same layout
            // on any machine, followed by the level and the message.
            LogMessages.Add(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " - Debug - " + message);
        }

        public void LogInfoEntry(string message)
        {
            LogMessages.Add(DateTime.Now.ToString(CultureInfo.InvariantCulture) + " - Info - " + message);
        }

        /// <summary>
        /// Created on first use, so a new Logger starts with an empty collection and no log call
        /// finds it null.
        /// </summary>
        public ObservableCollection<string> LogMessages
        {
            get
            {
                if (_logMessages == null)
                {
                    _logMessages = new ObservableCollection<string>();
                }
                return _logMessages;
            }
        }
    }

    /// <summary>
    /// This is the remote service for binding. This is a basic class for 
    /// storing a value objects. These properties are from the Bonjour protocol.
    /// Be sure to review the documentation for further details.
    /// </summary>
    public class RemoteService : INotifyPropertyChanged
    {
        #region Core Properties

        /// <summary>
        /// These plain properties raise no change notification, so the view shows only values set
        /// before it binds them; ServiceFound sets them when it creates the entry.
        /// </summary>
        public string ServiceName { get; set; }
        public string RegType { get; set; }
        public string Domain { get; set; }
        public uint InterfaceIndex { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// Placeholder shown until ServiceResolved sets the host name; Address below uses the same
        /// text until an address is found.
        /// </summary>
        private string _hostName = "Retrieving...";
        public string HostName
        {
            get { return _hostName; }
            set
            {
                _hostName = value;
                RaisePropertyChanged("HostName");
            }
        }
        /// <summary>
        /// Stays 0 until ServiceResolved sets it.
        /// </summary>
        private ushort _port;
        public ushort Port
        {
            get { return _port; }
            set
            {
                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        private string _address = "Retrieving...";
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                RaisePropertyChanged("Address");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }

        }

        #endregion

    }

    /// <summary>
    /// Carries the exception caught while creating the Bonjour objects; the private setter keeps it
    /// fixed after construction.
    /// </summary>
    public class BonjourInitializationErrorEventArgs : EventArgs
    {
        public BonjourInitializationErrorEventArgs(Exception e)
        {
            this.Exception = e;
        }

        public Exception Exception { get; private set; }
    }

    #endregion
}
