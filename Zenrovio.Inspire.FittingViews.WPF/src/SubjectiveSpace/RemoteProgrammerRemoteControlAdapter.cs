/*
 * Adapts an AccessPoint to the IRemoteControlAdapter contract: it keeps an observable list of
 * discovered remotes, connects to one chosen by index, sends outgoing codes and turns incoming
 * instructions into ResponseReceived events. Discovery results and instructions arrive through
 * AccessPoint events and are marshalled onto the supplied Dispatcher before they touch the list or
 * raise events. The discovery handler is attached in the constructor, while the instruction and
 * remote-disconnect handlers are attached only after a connection completes; OnDisconnected
 * detaches all three. Session start and end are passed straight to the access point.
 */
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    class RemoteProgrammerRemoteControlAdapter : IRemoteControlAdapter, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Created with the adapter and owned by it; Dispose disposes it.
        /// </summary>
        private AccessPoint _accessPoint = new AccessPoint();
        /// <summary>
        /// Backing list for DiscoveredRemotes; it is cleared and refilled on each discovery update,
        /// and every change raises PropertyChanged for RemotesDiscovered.
        /// </summary>
        private ObservableCollection<RemoteService> _cachedDiscoveredRemotes;
        /// <summary>
        /// -1 means no remote is selected; SetSelectedRemoteIndex either stores an in-range value
        /// or resets it to -1.
        /// </summary>
        private int _index = -1;

        public RemoteProgrammerRemoteControlAdapter(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
            _accessPoint.SoundPointDiscoveredRemotesArrived += new EventHandler<SoundPointRemotesEventArgs>(_accessPoint_SoundPointDiscoveredRemotesArrived);

            _cachedDiscoveredRemotes = new ObservableCollection<RemoteService>();
            _cachedDiscoveredRemotes.CollectionChanged += _cachedDiscoveredRemotes_CollectionChanged;
        }

        /// <summary>
        /// Each Clear or Add on the cache lands here, so bindings on RemotesDiscovered re-read the
        /// count.
        /// </summary>
        void _cachedDiscoveredRemotes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("RemotesDiscovered");
        }

        private Dispatcher Dispatcher { get; set; }

        #region IRemoteControlAdapter Implementation

        public bool IsAvailable
        {
            get
            {
                // Read from the access point on every call; nothing is cached.
                return _accessPoint.IsConnected;
            }
        }

        public void SendCode(byte code)
        {
            // A bare code is sent through the data-carrying call with no payload.
            _accessPoint.SendCodeWithData(code, null);
        }

        public void SendCodeWithData(byte code, string data)
        {
            // Text payloads are sent as UTF-8 bytes.
            _accessPoint.SendCodeWithData(code, Encoding.UTF8.GetBytes(data));
        }

        public bool IsMediaToolbarVisible
        {
            get
            {
                return false;
            }
        }

        public void Disconnect()
        {
            // Returns at once; DisconnectCallback finishes the disconnect and raises Disconnected
            // once the access point completes it.
            _accessPoint.BeginDisconnectFromRemote(new AsyncCallback(DisconnectCallback));
        }

        private void DisconnectCallback(IAsyncResult ar)
        {
            _accessPoint.EndDisconnectFromRemote(ar);
            OnDisconnected();
        }

        /// <summary>
        /// Shared by the explicit Disconnect path and the access point's RemoteDisconnected event.
        /// Removing with fresh delegate instances works because delegates to the same method on the
        /// same target compare equal. Because the discovery handler is attached only in the
        /// constructor, discovery updates stop reaching this instance after this runs.
        /// </summary>
        private void OnDisconnected()
        {
            _accessPoint.SoundPointUserInstructionArrived -= new EventHandler<SoundPointUserInstructionEventArgs>(_accessPoint_SoundPointUserInstructionArrived);
            _accessPoint.SoundPointDiscoveredRemotesArrived -= new EventHandler<SoundPointRemotesEventArgs>(_accessPoint_SoundPointDiscoveredRemotesArrived);
            _accessPoint.RemoteDisconnected -= new EventHandler(_accessPoint_RemoteDisconnected);

            if (Disconnected != null)
            {
                Disconnected(this, EventArgs.Empty);
            }
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Releases the access point only; event handlers are not detached here.
        /// </summary>
        public void Dispose()
        {
            if (_accessPoint != null)
            {
                _accessPoint.Dispose();
            }
        }

        #endregion

        public void StopRemote()
        {
        }

        public bool RemotesDiscovered
        {
            // True while the cache holds at least one remote; change notification comes from the
            // cache's CollectionChanged handler.
            get { return _cachedDiscoveredRemotes.Count > 0; }
        }

        public event EventHandler<StringBuilderEventArgs> ResponseReceived;

        public int SelectedRemoteIndex
        {
            get { return _index; }
        }

        /// <summary>
        /// Out-of-range input, such as 2 with two remotes cached or any negative value, resets the
        /// index to -1 and runs action synchronously. A valid index is stored before the connection
        /// finishes, and an asynchronous connect starts to that remote's ServiceName, which is read
        /// from the cache at call time; action then runs from the completion callback.
        /// </summary>
        public void SetSelectedRemoteIndex(int value, Action action)
        {
            _index = value;

            if (_index < 0 || _index >= _cachedDiscoveredRemotes.Count)
            {
                _index = -1;
                action();
            }
            else
            {
                _accessPoint.BeginConnectToRemote(new AsyncCallback((ar) =>
                {
                    // After the connect completes, Connected is raised with a null sender, then
                    // the instruction and disconnect handlers are attached, and only then is
                    // action run.
                    _accessPoint.EndConnectToRemote(ar);

                    if (Connected != null)
                    {
                        Connected(null, EventArgs.Empty);
                    }

                    _accessPoint.SoundPointUserInstructionArrived += new EventHandler<SoundPointUserInstructionEventArgs>(_accessPoint_SoundPointUserInstructionArrived);
                    _accessPoint.RemoteDisconnected += new EventHandler(_accessPoint_RemoteDisconnected);

                    action();
                }), _cachedDiscoveredRemotes[value].ServiceName);
            }
        }

        void _accessPoint_RemoteDisconnected(object sender, EventArgs e)
        {
            OnDisconnected();
        }

        void _accessPoint_SoundPointUserInstructionArrived(object sender, SoundPointUserInstructionEventArgs e)
        {
            ProcessUserInstruction(e.UserInstruction);
        }

        void _accessPoint_SoundPointDiscoveredRemotesArrived(object sender, SoundPointRemotesEventArgs e)
        {
            ProcessDiscoveredRemotes(e.DiscoveredRemotes);
        }

        private void ProcessDiscoveredRemotes(string[] discoveredRemotes)
        {
            // Results are applied on the dispatcher thread, since the ObservableCollection may be
            // bound to WPF controls, which expect changes on their own thread.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
            new DispatcherOperationCallback(delegate
            {
                UpdateDiscoveredRemotes(discoveredRemotes);
                return null;
            }), null);
        }

        private void ProcessUserInstruction(string userInstructions)
        {
            // Null or empty instructions are dropped before any dispatch.
            if (!string.IsNullOrEmpty(userInstructions))
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new DispatcherOperationCallback(delegate
                {
                    // Subscribers are checked when the dispatched callback runs, not when the
                    // instruction arrived.
                    if (ResponseReceived != null)
                    {
                        StringBuilder builder = new StringBuilder();
                        builder.Append(userInstructions);

                        // Guarantees a trailing semicolon: "vol+" becomes "vol+;", while "vol+;"
                        // passes unchanged.
                        if (!userInstructions.EndsWith(";"))
                        {
                            builder.Append(';');
                        }

                        ResponseReceived(this, new StringBuilderEventArgs(builder));
                    }

                    return null;
                }), null);
            }
        }

        private void UpdateDiscoveredRemotes(string[] detectedDiscoveredRemotes)
        {
            // The projection is lazy and only runs in the foreach below, after the cache is
            // cleared. Every remote is marked as supporting the protocol version.
            IEnumerable<RemoteService> discoveredRemotes = detectedDiscoveredRemotes.Select(discoveredRemote => new RemoteService
            {
                ServiceName = discoveredRemote,
                SupportsProtocolVersion = true
            });

            // Clear raises one Reset notification and each Add raises one more, so three remotes
            // produce four RemotesDiscovered notifications.
            _cachedDiscoveredRemotes.Clear();

            foreach (RemoteService discoveredRemote in discoveredRemotes)
            {
                _cachedDiscoveredRemotes.Add(discoveredRemote);
            }
        }

        public ObservableCollection<RemoteService> DiscoveredRemotes
        {
            get { return _cachedDiscoveredRemotes; }
        }

        #region INotifyPropertyChanged Members

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public void StartSession()
        {
            _accessPoint.StartSession();
        }

        public void EndSession()
        {
            _accessPoint.EndSession();
        }
    }
}
