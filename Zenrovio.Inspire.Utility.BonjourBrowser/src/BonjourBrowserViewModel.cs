/*
 * Discovers Bonjour (DNS-SD) services of one type on the network, keeps them in an observable
 * list, and looks up host, port and address for the one the view selects. Construction runs
 * StartUpRemote, which builds the shared DNSSDService and the DNSSDEventManager whose events reach
 * ServiceFound, ServiceLost, ServiceResolved, eventManager_AddressFound and OperationFailed, then
 * starts a browse through them. ServiceFound adds an entry and starts a separate IPv4 address
 * query for it on its own event manager; ServiceLost removes the matching entry. Setting
 * ConnectedRemoteService starts a resolve, whose ServiceResolved callback fills in host details
 * and requests an address that eventManager_AddressFound stores on the same object. The handlers
 * log their steps through Logger.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Xml.Linq;
using Bonjour;

namespace Zenrovio.Inspire.Utility.BonjourBrowser
{
    internal partial class BonjourBrowserViewModel
    {

        #region Bonjour-Related Members

        DNSSDEventManager eventManager; // to receive event callbacks
        DNSSDService service; // to track errors and reference shared connection
        DNSSDService browser; // to browse for remote connections
        DNSSDService resolver; // to resolve a remote connection
        private Logger _logger;
        /// <summary>
        /// Created on first read, so every log call in this view model shares one Logger whose
        /// LogMessages collection holds all entries for the session.
        /// </summary>
        public Logger Logger
        {
            get
            {
                if (_logger == null)
                {
                    _logger = new Logger();
                }
                return _logger;
            }
        }

        /// <summary>
        /// Registration type passed to Browse; ServiceFound and ServiceLost report only services
        /// advertised under this type.
        /// </summary>
        private string _serviceName = "_inspire-space._tcp";

        #endregion

        #region Constructor

        public BonjourBrowserViewModel()
        {
            // Browsing starts as soon as the object exists, so creating the view model is enough
            // to begin discovery and no separate start call is needed.
            StartUpRemote();
        }

        #endregion

        #region Core Methods

        private void StartUpRemote()
        {
            Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - Begin");

            // Must run first: it creates service and eventManager, which the Browse call below and
            // every later Resolve, GetAddrInfo and Reconfirm call use.
            ConstructBonjour();

            // service is null only when ConstructBonjour caught an exception; then no browse is
            // started, the list stays empty and only the log records why.
            if (service != null)
            {
                //Start browsing for remote connections
                browser = service.Browse(0, 0, _serviceName, null, eventManager);
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Internal - StartUpRemote _serviceName: {0}", _serviceName));
            }
            else
            {
                Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - Bonjour Service Object Reference is null");
            }

            Logger.LogInfoEntry("RemoteControl - Internal - StartUpRemote - End");
        }

        /// <summary>
        /// Creates the Bonjour service and the shared event manager whose callbacks reach this view model;
        /// a failure leaves service null and raises BonjourInitializationError.
        /// </summary>
        private void ConstructBonjour()
        {
            try
            {
                // If either constructor throws, the catch resets service to null so callers need
                // test only service; eventManager may still hold an instance.
                service = new DNSSDService();
                eventManager = new DNSSDEventManager();
                // The handlers are attached here, before StartUpRemote passes eventManager to
                // Browse, so they are in place for the first callback.
                eventManager.ServiceFound += ServiceFound;
                eventManager.ServiceLost += ServiceLost;
                eventManager.ServiceResolved += ServiceResolved;
                eventManager.AddressFound += eventManager_AddressFound;
                eventManager.OperationFailed += OperationFailed;
            }
            catch (Exception ex)
            {
                service = null;
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ConstructBonjour - BonjourInitializationError - {0}", ex.Message));
                // Raised only when something has subscribed; the exception is not rethrown, so the
                // view model constructor still completes.
                if (BonjourInitializationError != null)
                {
                    BonjourInitializationError(this, new BonjourInitializationErrorEventArgs(ex));
                }
            }
        }

        /// <summary>
        /// The address is kept on the connected service; an exception in this handler clears the
        /// discovered list and the connected service.
        /// </summary>
        private void eventManager_AddressFound(DNSSDService service, DNSSDFlags flags, uint ifIndex, string hostname, DNSSDAddressFamily addressFamily, string address, uint ttl)
        {
            Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Begin");
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - eventManager_AddressFound - Parameters - {0} {1} {2} {3} {4} {5}", flags, ifIndex, hostname, addressFamily, address, ttl));

            try
            {
                Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Starting Socket Binding");
                Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Creating AsynchronousClient");

                // These checks, and the one on address below, only log and none returns, so the
                // assignment to Address runs in every case and any exception it throws is handled
                // by the catch.
                if (_connectedRemoteService == null)
                {
                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - _connectedRemoteService is null");
                }

                Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Before StartClient");

                if (_connectedRemoteService == null)
                {
                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - _connectedRemoteService is null -- Second Check");
                }

                if (string.IsNullOrEmpty(address))
                {
                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - address is null or empty before StartClient attempt");
                }

                // Writes to whichever object ConnectedRemoteService was last set to, which raises
                // that object's Address change notification for the view.
                _connectedRemoteService.Address = address;

                Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - After StartClient");

                Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Ending Socket Binding");
            }
            catch (Exception ex)
            {
                Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - eventManager_AddressFound - Error during socket binding: {0} {1}", ex.Message, ex.StackTrace.ToString(CultureInfo.InvariantCulture)));

                // Disconnect from all services as this can be an issue
                _connectedRemoteService = null;
                // The list is emptied along with the selection; entries come back only through new
                // ServiceFound events.
                DiscoveredRemotes.Clear();
                RaisePropertyChanged("RemotesDiscovered");
            }

            Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - End");
        }
        #region I DNSSDEventHandler Events

        private event EventHandler BonjourInitializationError;

        /// <summary>
        /// Failures are only logged; no state is reset and no operation is restarted.
        /// </summary>
        public void OperationFailed(DNSSDService sref, DNSSDError error)
        {
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - OperationFailed - Parameters - {0}", error));
        }

        public void ServiceFound(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain)
        {
            Logger.LogInfoEntry("RemoteControl - ServiceFound - Begin");
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ServiceFound - Parameters - {0} {1} {2} {3} {4}", flags, ifIndex, serviceName, regType, domain));

            // Despite its name, ParseError only writes the flags to the log; it never rejects or
            // alters the event.
            ParseError(flags);
            
            // HostName and Address keep their "Retrieving..." text and Port stays 0 until a lookup
            // fills them in.
            RemoteService remoteService = new RemoteService() { ServiceName = serviceName, RegType = regType, Domain = domain, InterfaceIndex = ifIndex };
            DiscoveredRemotes.Add(remoteService);
            RaisePropertyChanged("RemotesDiscovered");

            //Resolve each service as it gets discovered
            ResolveStarter resolveStarter = new ResolveStarter( delegate (RemoteService inRemoteService) 
            {
                Logger.LogInfoEntry("RemoteControl - ResolveStarter - Delegate Begin");

                // A fresh event manager for each discovered service routes its address callback to
                // the closure below rather than to eventManager_AddressFound, so the address lands
                // on this entry and not on the selected one.
                DNSSDEventManager serviceEventManager = new DNSSDEventManager();
                // Queries A records (IPv4) of class IN for the entry's FullName on the interface
                // it was found on, with remote queries allowed.
                DNSSDService addressLookupService = service.Reconfirm((uint)DNSSDFlags.kDNSSDFlagsAllowRemoteQuery, inRemoteService.InterfaceIndex, inRemoteService.FullName, (int)DNSSDATypes.kDNSSDType_A, (int)DNSSDClasses.kDNSSDClass_IN, serviceEventManager);
                serviceEventManager.AddressFound += (DNSSDService addressFoundService, DNSSDFlags addressFoundFlags, uint addressFoundIfIndex, string addressHostname, DNSSDAddressFamily addressFamily, string address, uint ttl) =>
                {
                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - Begin");
                    Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - eventManager_AddressFound - Parameters - {0} {1} {2} {3} {4} {5}", addressFoundFlags, addressFoundIfIndex, addressHostname, addressFamily, address, ttl));

                    // Setting Address on the captured entry raises its change notification; the
                    // operation that delivered this callback is then stopped.
                    inRemoteService.Address = address;
                    addressFoundService.Stop();

                    Logger.LogInfoEntry("RemoteControl - eventManager_AddressFound - End");
                };

                Logger.LogInfoEntry("RemoteControl - ResolveStarter - Delegate End");
            });
            
            // The delegate runs at once for the entry just added; it only starts the query, and
            // the address is written later from the callback.
            resolveStarter(remoteService);
            
            Logger.LogInfoEntry("RemoteControl - ServiceFound - End");
        }

        public void ServiceLost(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string serviceName, string regType, string domain)
        {
            Logger.LogInfoEntry("RemoteControl - ServiceLost - Begin");
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ServiceLost - Parameters - {0} {1} {2} {3} {4}", flags, ifIndex, serviceName, regType, domain));

            ParseError(flags);

            // Remove the lost remote from the collection
            RemoteService lostRemoteService = DiscoveredRemotes.Where(remoteService => remoteService.ServiceName == serviceName &&
                                                                                   remoteService.InterfaceIndex == ifIndex &&
                                                                                   remoteService.RegType == regType &&
                                                                                   remoteService.Domain == domain).FirstOrDefault();

            // A match needs all four values equal and only the first match is removed; if none
            // matches, FirstOrDefault gives null and Remove leaves the collection unchanged.
            DiscoveredRemotes.Remove(lostRemoteService);
            RaisePropertyChanged("RemotesDiscovered");

            Logger.LogInfoEntry("RemoteControl - ServiceLost - End");
        }

        /// <summary>
        /// Reached only through the resolve started in the ConnectedRemoteService setter, the one
        /// place Resolve is called; the results go to the selected object, not looked up again in
        /// DiscoveredRemotes.
        /// </summary>
        public void ServiceResolved(DNSSDService sref, DNSSDFlags flags, uint ifIndex, string fullName, string hostName, ushort port, TXTRecord txtRecord)
        {
            Logger.LogInfoEntry("RemoteControl - ServiceResolved - Begin");
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - ServiceResolved - Parameters - {0} {1} {2} {3} {4}", flags, ifIndex, fullName, hostName, port));
            
            // Obtain the IP Address of the connected service
            _connectedRemoteService.FullName = fullName;
            _connectedRemoteService.HostName = hostName;
            _connectedRemoteService.Port = port;
            _connectedRemoteService.InterfaceIndex = ifIndex;

            // Asks for IPv4 only; the answer comes back through eventManager to
            // eventManager_AddressFound, which stores it as Address on the same selected object.
            service.GetAddrInfo(0, _connectedRemoteService.InterfaceIndex, DNSSDAddressFamily.kDNSSDAddressFamily_IPv4, _connectedRemoteService.HostName, eventManager);

            Logger.LogInfoEntry("RemoteControl - ServiceResolved - End");
        }

        #endregion

        #region View Bindings

        /// <summary>
        /// Created on first access and never replaced, so anything bound to it sees every Add,
        /// Remove and Clear.
        /// </summary>
        private ObservableCollection<RemoteService> _discoveredRemotes;
        public ObservableCollection<RemoteService> DiscoveredRemotes
        {
            get
            {
                if (_discoveredRemotes == null)
                {
                    _discoveredRemotes = new ObservableCollection<RemoteService>();
                }
                return _discoveredRemotes;
            }
        }

        private RemoteService _connectedRemoteService;

        /// <summary>
        /// The remote chosen in the view; choosing one resolves it to its host and port, and then its address.
        /// </summary>
        public RemoteService ConnectedRemoteService
        {
            get { return _connectedRemoteService; }
            set
            {
                // The resolve for the earlier selection is stopped before the field changes;
                // setting null stops it and starts nothing new.
                if (resolver != null)
                {
                    resolver.Stop();
                }
                _connectedRemoteService = value;
                if (value != null)
                {
                    // The handle is kept so the next change of selection can stop it. Chain:
                    // select an entry, ServiceResolved sets HostName and Port, GetAddrInfo runs,
                    // then eventManager_AddressFound sets Address.
                    resolver = service.Resolve(0, value.InterfaceIndex, value.ServiceName, value.RegType, value.Domain, eventManager);
                }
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



        #endregion
        #region Helper Methods
        private void ParseError(DNSSDFlags flags)
        {
            Logger.LogInfoEntry(string.Format(CultureInfo.InvariantCulture, "RemoteControl - Parse Error Flags - {0:G}", flags));
        }

        /// <summary>
        /// Signature of the per-service address lookup built and invoked in ServiceFound, its only
        /// use.
        /// </summary>
        private delegate void ResolveStarter(RemoteService remoteService);
        #endregion
    }
}
