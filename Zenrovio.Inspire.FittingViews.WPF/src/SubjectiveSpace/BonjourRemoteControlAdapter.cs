/*
 * Wraps a RemoteControl behind IRemoteControlAdapter, passing commands and discovery state
 * straight to it and re-raising its connection, response and property events with this adapter as
 * the sender. The constructor creates the remote, subscribes to its events and starts it. A
 * Connected event starts a DispatcherTimer that pings the remote; Disconnected or Dispose stops
 * that timer. Dispose also detaches every remote handler and stops the remote service.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using Framework.FittingLogicCore;
    using RemoteBinding;
    using System.Windows.Threading;

    class BonjourRemoteControlAdapter : IRemoteControlAdapter, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Null while no connection is up; a new timer is made on each Connected event and released
        /// on Disconnected, on a tick with no remote, or on Dispose.
        /// </summary>
        private DispatcherTimer _pingTimer;
        private RemoteControl _remoteControl;

        /// <summary>
        /// Handlers are attached before StartUpRemote so that no event raised while the service
        /// starts up is missed.
        /// </summary>
        public BonjourRemoteControlAdapter()
        {
            RemoteControl = new RemoteControl();
            RemoteControl.ResponseReceived += RemoteControl_ResponseReceived;
            RemoteControl.BonjourInitializationError += RemoteControl_BonjourInitializationError;
            RemoteControl.PropertyChanged += RemoteControl_PropertyChanged;
            RemoteControl.Connected += RemoteControl_Connected;
            RemoteControl.Disconnected += RemoteControl_Disconnected;

            // start the remote service
            RemoteControl.StartUpRemote("_inspire-space._tcp");
        }

        /// <summary>
        /// Handles the arrival of new data from remote host
        /// </summary>
        private void RemoteControl_ResponseReceived(object sender, StateObjectEventArgs e)
        {
            if (this.ResponseReceived != null)
            {
                // Only the StringBuilder held by the remote's state object is passed on, wrapped
                // in the adapter's own event args, so subscribers never see the remote's types.
                this.ResponseReceived(this, new StringBuilderEventArgs(e.StateObject.sb));
            }
        }

        /// <summary>
        /// Handles the connection to a remote host
        /// </summary>
        private void RemoteControl_Connected(object sender, EventArgs e)
        {
            // start a ping timer to maintain connection
            _pingTimer = new DispatcherTimer();
            // A ping every 5 seconds keeps an idle connection from being dropped.
            _pingTimer.Interval = TimeSpan.FromSeconds(5);
            // DispatcherTimer ticks run on the dispatcher of the thread that raised Connected,
            // since the timer is created inside this handler.
            _pingTimer.Tick += _pingTimer_Tick;
            _pingTimer.Start();

            if (this.Connected != null)
            {
                this.Connected(this, EventArgs.Empty);
            }
        }

        public bool IsMediaToolbarVisible 
        {
            // Reports true whatever the connection or discovery state is.
            get { return true; }
        }
        /// <summary>
        /// Handles and propogates property changed notifications
        /// </summary>
        private void RemoteControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           // Each property name is re-raised unchanged, so a binding to RemotesDiscovered,
           // SelectedRemoteIndex or DiscoveredRemotes here refreshes when the remote announces a
           // change to its property of the same name.
           OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Handles the disconnection from a remote host
        /// </summary>
        private void RemoteControl_Disconnected(object sender, EventArgs e)
        {
            // Disconnected can arrive without an earlier Connected, leaving no timer to stop.
            if (_pingTimer != null)
            {
                _pingTimer.Stop();
                _pingTimer = null;
            }

            if (this.Disconnected != null)
            {
                this.Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handler for Bonjour Initialization Error
        /// </summary>
        private void RemoteControl_BonjourInitializationError(object sender, BonjourInitializationErrorEventArgs e)
        {
            // The failure is only logged; no event reaches users of the adapter and construction
            // still completes.
            Logger.LogInfoEntry("Bonjour Failed To Initialize within SubjectiveSpace");
        }

        private RemoteControl RemoteControl
        {
            get { return _remoteControl; }
            set
            {
                _remoteControl = value;
                // Only the constructor assigns this, and nothing can have subscribed to
                // PropertyChanged by then.
                OnPropertyChanged("RemoteControl");
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void SendCode(byte code)
        {
            // These forwarders call the remote without a null check; the field is set once in the
            // constructor and Dispose does not clear it.
            RemoteControl.SendCode(code);
        }

        public void SendCodeWithData(byte code, String data)
        {
            RemoteControl.SendCodeWithData(code, data);
        }

        public void Disconnect()
        {
            RemoteControl.Disconnect();
        }

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public void StopRemote()
        {
            RemoteControl.StopRemote();
        }

        public bool RemotesDiscovered
        {
            // Read from the remote on every access, so the value is never cached here.
            get { return RemoteControl.RemotesDiscovered; }
        }

        public event EventHandler<StringBuilderEventArgs> ResponseReceived;

        public int SelectedRemoteIndex
        {
            get { return RemoteControl.SelectedRemoteIndex; }
        }

        public ObservableCollection<RemoteService> DiscoveredRemotes
        {
            get { return RemoteControl.DiscoveredRemotes; }
        }

        private void _pingTimer_Tick(object sender, EventArgs e)
        {
            Logger.LogInfoEntry("iPad Remote Ping Timer Tick");
            if (RemoteControl != null)
            {
                Logger.LogInfoEntry("iPad Remote Ping Being Sent");
                // Ping code sent to the remote on each timer tick.
                RemoteControl.SendCode(0x7D);
            }
            else
            {
                // Stopping the timer here ends the pings, because no further tick can occur
                // without a remote.
                Logger.LogInfoEntry("iPad Remote Ping Being Stopped due to null RemoteControl");
                _pingTimer.Stop();
                _pingTimer = null;
            }
        }

        /// <summary>
        /// Left empty: the Bonjour remote keeps no per-session state.
        /// </summary>
        public void StartSession()
        {
            // stub for interface
        }

        /// <summary>
        /// Left empty like StartSession, for the same reason.
        /// </summary>
        public void EndSession()
        {
            // stub for interface
        }

        public void Dispose()
        {
            // stop pinging and release the remote service
            if (_pingTimer != null)
            {
                _pingTimer.Stop();
                // The tick handler is removed as well as the timer stopped, so a stopped timer
                // holds no reference back to this adapter.
                _pingTimer.Tick -= _pingTimer_Tick;
                _pingTimer = null;
            }

            if (RemoteControl != null)
            {
                // The handlers are detached before StopRemote, so any Disconnected or property
                // event the remote raises while stopping no longer reaches this adapter or its
                // subscribers.
                RemoteControl.ResponseReceived -= RemoteControl_ResponseReceived;
                RemoteControl.BonjourInitializationError -= RemoteControl_BonjourInitializationError;
                RemoteControl.PropertyChanged -= RemoteControl_PropertyChanged;
                RemoteControl.Connected -= RemoteControl_Connected;
                RemoteControl.Disconnected -= RemoteControl_Disconnected;
                RemoteControl.StopRemote();
            }
        }

        public void SetSelectedRemoteIndex(int index, Action action)
        {
            // The index and callback pass through unchanged; when and whether the action runs is
            // up to the remote.
            RemoteControl.SetSelectedRemoteIndex(index, action);
        }
        
    }
}
