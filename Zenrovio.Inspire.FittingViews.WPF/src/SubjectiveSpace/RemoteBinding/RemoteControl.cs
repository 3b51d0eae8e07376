namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.RemoteBinding
{
    using Bonjour;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Threading;

    /// <summary>
    /// class <c>RemoteControl</c>
    /// This class creates a connection to the Arnold app on an iPhone and processes request received from the Arnold app.
    /// </summary>
    public partial class RemoteControl : INotifyPropertyChanged
    {
        #region private fields

        /// <summary>
        /// Event manager for service found event
        /// </summary>
        private DNSSDEventManager serviceFoundEventManager;

        private DNSSDService service;
        private DNSSDService browser;
        private string _serviceName;
        private IRemoteControlSocketClient _client;
        private ObservableCollection<RemoteService> _discoveredRemotes;
        private bool _waitingForConnection;
        private int _selectedRemoteIndex = -1;

        #endregion private fields

        /// <summary>
        /// Check that the local environment is working
        /// </summary>
        /// <returns>True is Bonjour is damaged</returns>
        public static bool IsBonjourDamaged
        {
            get
            {
                bool isDamaged = false;
                Logger.LogInfoEntry("RemoteControl - IsBonjourDamaged - Begin");
                try
                {
                    // Probing by CLSID creates the Bonjour COM objects directly; if either class
                    // is unregistered, GetTypeFromCLSID returns null and CreateInstance throws,
                    // which is what marks Bonjour as damaged here.
                    var type = Type.GetTypeFromCLSID(new Guid("BEEB932A-8D4A-4619-AEFE-A836F988B221"), false);
                    // The instances are discarded; only whether construction throws matters.
                    var eventManagerInstance = (DNSSDEventManager)Activator.CreateInstance(type);
                    var serviceType = Type.GetTypeFromCLSID(new Guid("24CD4DE9-FF84-4701-9DC1-9B69E0D1090A"), false);
                    var serviceInstance = (DNSSDService)Activator.CreateInstance(serviceType);
                }
                catch (Exception err)
                {
                    // Any exception, not just COM registration failures, is reported as damage, so
                    // this getter never throws.
                    Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - IsBonjourDamaged - End - BonjourInitializationError - {0}", err.Message));
                    isDamaged = true;
                }

                Logger.LogInfoEntry("RemoteControl - IsBonjourDamaged - End");

                return isDamaged;
            }
        }

        public bool RemotesDiscovered 
        {
            get
            {
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - RemotesDiscovered - get {0}", DiscoveredRemotes.Count));

                // Reading this logs every time, so WPF bindings that poll it add log lines.
                return DiscoveredRemotes.Count > 0;
            }
        }

        /// <summary>
        /// Breaks the connection with Arnold.
        /// </summary>
        public void Disconnect()
        {
            Logger.LogInfoEntry("RemoteControl - Disconnect - Begin");

            if (_client != null)
            {
                // The client is dropped even if EndClient does nothing, so IsConnected turns false
                // right away.
                _client.EndClient();
            }

            _client = null;

            Logger.LogInfoEntry("RemoteControl - Disconnect - End");
        }

        /// <summary>
        /// Unhooks and ends the current client, if any, and drops it.
        /// </summary>
        private void ReleaseClient()
        {
            if (_client != null)
            {
                IRemoteControlSocketClient oldClient = _client;
                _client = null;
                oldClient.ResponseReceived -= new EventHandler<StateObjectEventArgs>(_client_ResponseReceived);
                oldClient.Disconnected -= new EventHandler(_client_Disconnected);
                oldClient.EndClient();
            }
        }

        /// <summary>
        /// Sends a code via a socket to the Arnold app.
        /// </summary>
        /// <param name="code">The code is part of communciation protocol</param>
        public void SendCode(byte code)
        {
            Logger.LogInfoEntry("RemoteControl - SendCode - Begin");

            // With no client the code is silently dropped; callers get no failure signal.
            if (_client != null)
            {
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Sending code... Code: {0}", code));
                // The high bit is always set on outgoing codes, so codes 0x00 to 0x7F and 0x80 to
                // 0xFF reach the app as the same value; for example 0x05 is sent as 0x85.
                _client.SendData((byte)(code | 0x80));
            }

            Logger.LogInfoEntry("RemoteControl - SendCode - End");
        }

        /// <summary>
        /// Sends a code with data via a socket to the Arnold app.
        /// </summary>
        /// <param name="code">The code is part of communciation protocol</param>
        /// /// <param name="data">The data to be binded with the code</param>
        public void SendCodeWithData(byte code, string data)
        {
            Logger.LogInfoEntry("RemoteControl - SendCodeWithData - Begin");
            if (_client != null)
            {

                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Sending code and data... Code: {0} Data:{1}", code, data));

                // The frame is one flagged code byte followed by the UTF-8 text with no length
                // prefix or terminator, so the receiver must rely on the read boundary. A null
                // data string makes GetBytes throw.
                List<byte> bytes = new List<byte> { (byte)(code | 0x80) };
                bytes.AddRange(System.Text.Encoding.UTF8.GetBytes(data));
                _client.SendData(bytes.ToArray());

            }

            Logger.LogInfoEntry("RemoteControl - SendCodeWithData - End");
        }

        /// <summary>
        /// Starts the browser for the service
        /// </summary>
        /// <param name="serviceName">Name of the bonjour service.</param>
        public void StartUpRemote(string serviceName)
        {
            Logger.LogInfoEntry("RemoteControl - StartUpRemote - Begin");

            // The service name is kept so the parameterless overload can restart browsing after a
            // failed connection.
            _serviceName = serviceName;
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - StartUpRemote _serviceName: {0}", _serviceName));

            StartUpRemote();

            Logger.LogInfoEntry("RemoteControl - StartUpRemote - End");
        }

        /// <summary>
        /// Starts the browser for the service.
        ///  Note: This method is not exposed.
        /// </summary>
        private void StartUpRemote()
        {
            Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - Begin");

            // Create new instance of bonjour service.
            ConstructBonjour();
            // If ConstructBonjour leaves service null, browsing is skipped and no remotes will
            // ever be found.
            if (service != null)
            {
                // Start discovery, automatically calls the ServiceFound event when services are found
                // Browse for the service discovered from the remote.
                this.browser = service.Browse(DNSSDFlags.None, 0, _serviceName, null, this.serviceFoundEventManager);
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Internal - StartUpRemote _serviceName: {0}", _serviceName));
            }
            else
            {
                Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - Bonjour Service Object Reference is null");
            }

            Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - End");

        }

        public void StopRemote()
        {
            Logger.LogInfoEntry("RemoteControl - StopRemote - Begin");

            StopDiscovery(); 
            // Clearing after stopping discovery keeps a late ServiceFound from refilling the list,
            // provided StopDiscovery halts the browser.
            DiscoveredRemotes.Clear();
            RaisePropertyChanged("RemotesDiscovered");

            Logger.LogInfoEntry("RemoteControl - StopRemote - End");

        }

        /// <summary>
        /// Occurs when a communication packet comes in from the Arnold app.
        /// </summary>
        public event EventHandler<StateObjectEventArgs> ResponseReceived;

        /// <summary>
        /// Occurs when Bonjour is unable to initialize.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BonjourInitializationErrorEventArgs"/> instance containing the event data.</param>
        public event EventHandler<BonjourInitializationErrorEventArgs> BonjourInitializationError;

        public event EventHandler Connected;

        /// <summary>
        /// Forwards a response received from the socket client.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="StateObjectEventArgs"/> instance containing the event data.</param>
        private void _client_ResponseReceived(object sender, StateObjectEventArgs e)
        {
            Logger.LogDebugEntry("RemoteControl - _client_ResponseReceived - Begin");

            if (ResponseReceived != null)
            {
                Logger.LogDebugEntry("RemoteControl - Firing ResponseReceived");
                ResponseReceived(sender, e);
            }

            Logger.LogDebugEntry("RemoteControl - _client_ResponseReceived - End");
        }

        public bool IsConnected
        {
            get
            {
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - IsConnected = {0}", _client != null));
                // Connected means only that a client object exists, not that its socket is open.
                return _client != null;
            }
        }

        /// <summary>
        /// Disconnects and cleans up this instance when the connection is dropped. 
        /// A return to the remote connection list is initiated when this event is fired.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _client_Disconnected(object sender, EventArgs e)
        {
            // The event is raised with this instance as sender rather than the socket client.
            if (this.Disconnected != null)
            {
                this.Disconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the remote is disconnected.
        ///  - Usually this event will be caught and the remote connection list will be shown again.
        ///  - The event is caught by the remote connection user control - there is only one connection at a time.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Gets the discovered remotes.
        /// </summary>
        /// <value>The discovered remotes.</value>
        public ObservableCollection<RemoteService> DiscoveredRemotes
        {
            get
            {
                if (_discoveredRemotes == null)
                {
                    // Lazily created so the collection exists even before any browse has started.
                    _discoveredRemotes = new ObservableCollection<RemoteService>();
                }
                return _discoveredRemotes;
            }
        }

        /// <summary>
        /// This is a callback function. Whenever Bonjour discovers a new remote, this function is called.
        /// </summary>
        /// <param name="sref">The sref.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="ifIndex">Index of the if.</param>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="regType">Type of the reg.</param>
        /// <param name="domain">The domain.</param>
        public void ServiceFound(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain)
        {  
            Logger.LogInfoEntry("RemoteControl - ServiceFound - Begin");

            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ServiceFound - Parameters - {0} {1} {2} {3} {4}", flags, ifIndex, serviceName, regType, domain));

            // Flags are only logged; no flag value causes the service to be skipped.
            ParseError(flags);

            // A remote reported twice is added twice; nothing checks for duplicates. The port is
            // not set here, so it must be filled in before connecting.
            DiscoveredRemotes.Add(new RemoteService()
            {
                ServiceName = serviceName,
                RegType = regType,
                Domain = domain,
                InterfaceIndex = ifIndex,
                SupportsProtocolVersion = true   // Default to support protocol
            });

            RaisePropertyChanged("RemotesDiscovered");
          
            Logger.LogInfoEntry("RemoteControl - ServiceFound - End");
        }

        private void ParseError(DNSSDFlags flags)
        {
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Parse Error Flags - {0:G}", flags));
        }

        public void ServiceLost(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain)
        {
            Logger.LogInfoEntry("RemoteControl - ServiceLost - Begin");

            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ServiceLost - Parameters - {0} {1} {2} {3} {4}", flags, ifIndex, serviceName, regType, domain));

            ParseError(flags);

            // Locate and extract the discovered remote object for the service from the list of discovered remotes.
            RemoteService remoteService = DiscoveredRemotes.Where<RemoteService>(remoteService =>
                remoteService.ServiceName == serviceName &&
                remoteService.InterfaceIndex == ifIndex &&
                remoteService.RegType == regType &&
                remoteService.Domain == domain).
                FirstOrDefault<RemoteService>();

            if (remoteService == null)
            {
                Logger.LogInfoEntry("RemoteControl - ServiceLost - Did not discover service in list");
            }
            else
            {
            
                if (DiscoveredRemotes.Remove(remoteService))
                {
                    Logger.LogInfoEntry("RemoteControl - ServiceLost - Deleted service from list");
                }
                else
                {
                    Logger.LogInfoEntry("RemoteControl - ServiceLost - Service not deleted from list");
                }

                // Raise event.
                RaisePropertyChanged("RemotesDiscovered");
            }

            Logger.LogInfoEntry("RemoteControl - ServiceLost - End");
        }

        private bool DoesRemoteSupportsProtocolVersion(TXTRecord txtRecord)
        {
            // If the protocol version is missing, then the remote device is talking the old protocol
            // which means that it doesn't support the event parameter.
            if (!txtRecord.ContainsKey("ProtoVer"))
            {
                return false;
            }

            // The value is read as raw bytes and only the part before the first dot counts, so
            // "2.1" gives 2 and is supported while "1.9" is not. A non-numeric major part makes
            // Convert throw.
            byte[] protocolVersionValue = (byte[])txtRecord.GetValueForKey("ProtoVer");
            string versionString = System.Text.Encoding.UTF8.GetString(protocolVersionValue);
            int ver = Convert.ToInt32(versionString.Split('.')[0],CultureInfo.InvariantCulture);
            return (ver >= 2);
        }

        /// <summary>
        /// Sets the index of the selected remote and connects to it if is greater than 0
        /// </summary>
        /// <value>The index of the selected remote.</value>
        public void SetSelectedRemoteIndex(int value, Action callback)
        {
            // A second selection while a resolve is pending is ignored, not queued.
            if (_waitingForConnection)
            {
                return;
            }

            try
            {
                // A negative value passes this check; the posted work then finds no remote to
                // resolve.
                if (DiscoveredRemotes.Count > 0 && value < DiscoveredRemotes.Count)
                {
                    _waitingForConnection = true;

                    Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - SelectedRemoteIndex - Set to {0}", value));
                    _selectedRemoteIndex = value;

                    // Posting defers the resolve to the captured context, normally the UI thread.
                    // SynchronizationContext.Current is null off such a thread, and that
                    // NullReferenceException is handled by the outer catch.
                    SynchronizationContext.Current.Post((state) =>
                    {

                        ResolveStarter remoteResolveStarter = (remoteService) =>
                        {
                            // The index is checked again because the list may change between
                            // posting and running.
                            if (_selectedRemoteIndex >= 0 && _selectedRemoteIndex < DiscoveredRemotes.Count)
                            {
                                RemoteService inRemoteService = DiscoveredRemotes[_selectedRemoteIndex];

                                // Call the static Resolve function of the DNSSDService class to discover the Socket ip and port of the remote.
                                DNSSDEventManager serviceEventManager = new DNSSDEventManager();
                                // The resolve gives the remote's port and protocol version, which the
                                // connect below reads, before its address.
                                serviceEventManager.ServiceResolved += (resolvedService, resolvedFlags, resolvedIfIndex, fullName, hostName, port, txtRecord) =>
                                {
                                    inRemoteService.FullName = fullName;
                                    inRemoteService.HostName = hostName;
                                    inRemoteService.Port = port;
                                    inRemoteService.SupportsProtocolVersion = DoesRemoteSupportsProtocolVersion(txtRecord);
                                };
                                serviceEventManager.AddressFound += new _IDNSSDEvents_AddressFoundEventHandler((DNSSDService addressFoundService,
                                                                                                                DNSSDFlags addressFoundFlags,
                                                                                                                uint addressFoundIfIndex,
                                                                                                                string addressHostname,
                                                                                                                DNSSDAddressFamily addressFamily,
                                                                                                                string address,
                                                                                                                uint ttl) =>
                                {
                                    // Stop resolving the service as we now have the address.
                                    addressFoundService.Stop();

                                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Begin");

                                    Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - eventManager_AddressFound - Parameters - {0} {1} {2} {3} {4} {5}",
                                        addressFoundFlags, addressFoundIfIndex, addressHostname, addressFamily, address, ttl));

                                    try
                                    {
                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Starting Socket Binding");

                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Creating AsynchronousClient");
                                        // Any earlier client is ended before a new one replaces
                                        // it.
                                        ReleaseClient();
                                        _client = new AsynchronousClient();
                                        _client.ResponseReceived += new EventHandler<StateObjectEventArgs>(_client_ResponseReceived);
                                        _client.Disconnected += new EventHandler(_client_Disconnected);
                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - AsynchronousClient Created");

                                        Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture,"RemoteControl - eventManager_AddressFound - AsynchronousClient StartClient to {0} at port {1}",
                                            address, (int)inRemoteService.Port));

                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Before StartClient");
                                        // The port comes from the stored RemoteService, not from
                                        // the resolve result.
                                        _client.StartClient(address, inRemoteService.Port);
                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - After StartClient");

                                        // Stop searching for remotes
                                        StopDiscovery();

                                        //Fire that the connection has been established
                                        if(Connected != null)
                                        {
                                            Connected(this, EventArgs.Empty);
                                        }

                                        Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Ending Socket Binding");
                                    }
                                    catch (Exception err)
                                    {
                                        Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - eventManager_AddressFound - Error during socket binding: {0} {1}", err.Message, err.StackTrace.ToString(CultureInfo.InvariantCulture)));
                                        ReleaseClient();

                                        /* Clear all remotes */
                                        DiscoveredRemotes.Clear();
                                        RaisePropertyChanged("RemotesDiscovered");

                                        StopRemote();
                                        StartUpRemote();
                                    }

                                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - End");
                                });

                                // ForceMulticast resolves over multicast DNS even for non-local
                                // domains. The address arrives later through the handler above.
                                this.service.Resolve(DNSSDFlags.ForceMulticast, inRemoteService.InterfaceIndex, inRemoteService.ServiceName, inRemoteService.RegType, inRemoteService.Domain, serviceEventManager);
                            }

                        };

                        try
                        {
                            remoteResolveStarter(_selectedRemoteIndex >= 0 && _selectedRemoteIndex < DiscoveredRemotes.Count ? DiscoveredRemotes[_selectedRemoteIndex] : null);
                        }
                        catch (Exception e)
                        {

                            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Exception during SelectedRemoteIndex Connection Post -- Exception message: {0}", e.Message));
                            HandleConnectionException(e);
                        }
                        finally
                        {
                            // The flag clears as soon as the resolve is started, not when the
                            // address arrives, so another selection can start a parallel resolve.
                            _waitingForConnection = false;
                        }

                    }, null);
                }
            }
            catch (Exception e)
            {
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Exception during SelectedRemoteIndex set to {0} -- Exception message: {1}", value, e.Message));
                _waitingForConnection = false;
                HandleConnectionException(e);
            }
        }

        public int SelectedRemoteIndex
        {
            get
            {
                return _selectedRemoteIndex;
            }
        }

        private void HandleConnectionException(Exception e)
        {
            Logger.LogInfoEntry("RemoteControl - Begin HandleConnectionException");

            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - HandleConnectionException Exception message: {0}", e.Message));

            // The reset index is announced so bound list selections are cleared.
            _selectedRemoteIndex = -1;
            RaisePropertyChanged("SelectedRemoteIndex");

            Logger.LogInfoEntry("RemoteControl - Before Disconnect");
            // Disconnecting happens before StopRemote so no events from the old client arrive
            // after the list is cleared.
            Disconnect();
            Logger.LogInfoEntry("RemoteControl - End Disconnect");

            Logger.LogInfoEntry("RemoteControl - Before StopRemote");
            StopRemote();
            Logger.LogInfoEntry("RemoteControl - End StopRemote");

            Logger.LogInfoEntry("RemoteControl - Begin Firing Disconnected event");
            if (this.Disconnected != null)
            {
                this.Disconnected(this, EventArgs.Empty);
            }
            Logger.LogInfoEntry("RemoteControl - End Firing Disconnected event");

            Logger.LogInfoEntry("RemoteControl - End HandleConnectionException");
        }

        // Operation failed.
        public void OperationFailed(DNSSDService sref, DNSSDError error)
        {
            // Bonjour operation failures are only logged; no state is reset.
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - OperationFailed - Parameters - {0}", error));
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Raises the PropertyChanged event for the given property name.
        protected void RaisePropertyChanged(string name)
        {
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Attempt to RaisePropertyChanged - Parameters - {0}", name));

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        /// <summary>
        /// The parameter is unused by the lambda, which reads the current selected index instead.
        /// </summary>
        private delegate void ResolveStarter(RemoteService remoteService);
    }
}
