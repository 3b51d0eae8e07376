using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;

using Zenrovio.Framework.Logging;
using Zenrovio.Rpc.Config;
using Zenrovio.Rpc.Messages;

namespace Zenrovio.Rpc.Server
{
    /// <summary>
    /// Process-wide relay between clients and hosts. A host parks a long-poll request here, and
    /// that request is later answered with a client request or a heartbeat. A client request stays
    /// in the pending tables until the host's response with the same RequestId arrives, the request
    /// times out, or the host disconnects.
    /// </summary>
    public class MessageDispatcher
    {
        private MessageDispatcher()
        {
            _pendingRequests1 = new Dictionary<Guid, Request>(5000); // size is initial size
            _pendingRequests2 = new Dictionary<string, List<Request>>(5000); // size is initial size
            _waitingHosts = new Dictionary<string, Request>(5000); // size is initial size
            _connectedHosts = new Dictionary<string, ConnectedHost>(5000); // size is initial size

            int workerThreads, completionPortThreads;
            ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);

            // Log the creation of the dispatcher
            LogInfo("-- Message Dispatcher Started --");
            LogInfo(string.Format(CultureInfo.InvariantCulture, 
                "-- Worker Threads: {0}, Completion Port Threads: {1} --", 
                workerThreads, completionPortThreads));

            var m = Messages.Messages.Descriptor;
        }

        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(MessageDispatcher));
        /// <summary>
        /// Static initializers run in textual order, so _log is assigned before this constructor
        /// runs and logs. Moving this line above _log would make the constructor's LogInfo calls
        /// dereference a null logger.
        /// </summary>
        private static MessageDispatcher _instance = new MessageDispatcher();
        private static object _lock = new object();

        public static MessageDispatcher Instance
        {
            get { return _instance; }
        }

        private ServerConfig _config;
        /// <summary>
        /// Loaded lazily on first use and never reloaded. If the "rpcSettings" section is absent,
        /// GetSection returns null and reading Server throws NullReferenceException.
        /// </summary>
        private ServerConfig Config
        {
            get
            {
                if (_config == null)
                {
                    Settings settings = (Settings)ConfigurationManager.GetSection("rpcSettings");
                    _config = settings.Server;
                }
                return _config;
            }
        }

        #region Events

        public event HostEventHandler HostConnected;

        public event HostEventHandler HostDisconnected;

        public event HostEventHandler HostTimeout;

        public event SeverMessageReceivedEventHandler MessageReceived;

        #endregion

        /// <summary>
        /// Entry point for every HTTP call, from clients and hosts alike. The payload is read from
        /// the "Data" header first, then from the "Data" form field; if both are empty, the plain
        /// text "Invalid Request" is returned.
        /// </summary>
        public void DispatchMessage(HttpContext context, AsyncWebResult asyncRequest)
        {
            RpcHeader requestHeader = null;
            WebResponder responder = new WebResponder(context, asyncRequest);
            try
            {
                string requestData = context.Request.Headers["Data"];
                if (String.IsNullOrEmpty(requestData))
                {
                    requestData = context.Request.Form["Data"];
                }
                if (String.IsNullOrEmpty(requestData))
                {
                    responder.Respond("Invalid Request");
                    return;
                }

                // Deserialize the incoming message
                requestHeader = RpcHeader.Deserialize(requestData);

                context.Response.ContentType = "text/plain";
                context.Response.ContentEncoding = Encoding.UTF8;

                var requestDispatch = new Request(responder, requestHeader, requestData, context.Request.UserHostAddress);

                // Since we have a new incoming message, cycle all waiting hosts to pick up any pending requests
                var asyncConnectionCount = AsyncWebResult.Count;
                // At or above MaxConnections open async calls, every parked host except the sender
                // is answered with a heartbeat, which frees its connection until the host polls
                // again.
                if (asyncConnectionCount >= Config.MaxConnections)
                {
                    LogInfo("Connection limit reached, cycling all connected hosts via heartbeat.");

                    // Cycle all hosts but the host sending in the request
                    CycleAllHosts(requestHeader.HostName);
                }

                // Process the message depending on who sent it
                if (requestHeader.MessageType == MessageType.Request)
                {
                    // Build in response delay
                    if (Config.ResponseDelay != 0)
                    {
                        // Thread.Sleep takes milliseconds, so ResponseDelay is in milliseconds
                        // while RequestTimeout and HeartbeatInterval are passed on as seconds. The
                        // sleep holds this request thread for the whole delay.
                        Thread.Sleep(Config.ResponseDelay);
                    }

                    // Set server vs client message
                    if (requestDispatch.HostName == "Server")
                    {
                        DispatchServerMessage(requestDispatch, Config.RequestTimeout);
                    }
                    else
                    {
                        DispatchClientMessage(requestDispatch, Config.RequestTimeout);
                    }
                }
                else
                {
                    // Every message type other than Request counts as host traffic:
                    // BeginListening, heartbeat replies and responses to forwarded requests.
                    DispatchHostMessage(requestDispatch, Config.HeartbeatInterval);
                }
            }
            catch (Exception ex)
            {
                // If deserializing the message failed don't bother trying to forward it
                if (requestHeader != null)
                {
                    // This needs special handling, as some code relies
                    // on this message to find out whether a client his host is connected...
                    if (((ex is HostNotConnectedException) && (requestHeader.Operation == "Ping")) && (requestHeader.HostName != "Server"))
                    {
                        if (IsInfoEnabled)
                        {
                            LogInfo(string.Format(CultureInfo.InvariantCulture, "Message {0}: Ping of host '{1}' failed, the host is not connected.",
                            requestHeader.RequestId, requestHeader.HostName));
                        }
                        // Create an error response
                        var response1 = new RpcHeader(requestHeader.RequestId, requestHeader.HostName, requestHeader.Operation, MessageType.Response, null, ex);

                        // Send the response
                        responder.Respond(response1.Serialize());
                    }
                    else
                    {
                        // Log the exception
                        if (IsErrorEnabled)
                        {
                            LogError(string.Format(CultureInfo.InvariantCulture, "Message {0}: A server error has occurred processing the message: {1}{2}",
                            requestHeader.RequestId, Environment.NewLine, ex));
                        }

                        // Create an error response
                        var response2 = new RpcHeader(requestHeader.RequestId, requestHeader.HostName, requestHeader.Operation, MessageType.Response, null, ex);

                        // Send the response
                        responder.Respond(response2.Serialize());
                    }
                }
                else
                {
                    // Set the exception on the async operation and respond
                    asyncRequest.SetCompleted(ex); 
                }
            }
        }

        public void DispatchServerMessage(Request request, int timeoutSeconds)
        {
            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Server request received from client:{1}{2}",
                    request.RequestId, Environment.NewLine, request.Header));
            }

            // Fire the server message received event and allow any subscribing event handlers to respond
            var eventArgs = new ServerMessageReceivedEventArgs(request);
            // Built-in operations get the first chance. Subscribers see the message only if none
            // of them responded, and an operation nobody answers ends in
            // OperationNotSupportedException.
            ProcessServerMessage(eventArgs);

            // Allow any subscribing event handlers to respond
            if (!eventArgs.Responded)
            {
                OnMessageReceived(eventArgs);
            }

            if (!eventArgs.Responded)
            {
                throw new OperationNotSupportedException(string.Format(CultureInfo.InvariantCulture,
                    "The operation '{0}' is not supported on the server.", request.Operation));
            }
        }

        public void DispatchClientMessage(Request request, int timeoutSeconds)
        {
            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Received client request:{1}{2}",
                    request.RequestId, Environment.NewLine, request.Header));
            }

            // Make sure the host is connected
            if (!IsHostConnected(request.HostName))
            {
                throw new HostNotConnectedException(request.HostName);
            }

            // Track the request
            request.SetTimeout(timeoutSeconds);

            // Dictionary.Add throws ArgumentException on a duplicate RequestId, and
            // DispatchMessage turns that into an error response.
            AddPendingRequest(request);

            // Forward it if we can...
            var hostRequest = FindWaitingHost(request.HostName, true);
            if (hostRequest == null)
            {
                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Client request queued for forwarding to host '{1}'.",
                        request.RequestId, request.HostName));
                }
            }
            else
            {
                // Forwarded is set before sending so that a later BeginListening from the same
                // host, or a timeout, treats the request as already in the host's hands.
                request.Forwarded = true;

                // The client's serialized header becomes the response to the host's parked poll;
                // the client request stays pending until the host replies.
                hostRequest.SendResponseFromHost(request.SerializedHeader);

                // The host is no longer parked, so its reconnect timeout is re-armed until it
                // polls again.
                UpdateConnectedHost(request.HostName, false);

                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Client request forwarded to host '{1}'.",
                        request.RequestId, request.HostName));

                    // If that host doesn't respond, return a host timeout error
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Waiting for host response from Host '{1}'.",
                        request.RequestId, request.HostName));
                }
            }
        }

        private void DispatchHostMessage(Request request, int heartbeatSeconds)
        {
            // If a request is forwarded with host information, set this to true so the request is not queued
            bool responded = false;

            //
            // Handle connection management
            //

            // See if this is the first heartbeat
            bool connected = IsHostConnected(request.HostName);

            // Update the host info
            UpdateConnectedHost(request.HostName, false);

            // Notify the server that the host has connected
            if (!connected)
            {
                OnHostConnected(new HostEventArgs(request.HostName));
            }

            // If there is an outstanding connection, cycle it 
            // (on some servers, connections can hang unless they complete)
            var waitingHost = FindWaitingHost(request.HostName, true);
            if (waitingHost != null)
            {
                waitingHost.SendHeartbeatToHost();
            }

            //
            // Handle the async response if any from the host was on
            // an existing client request (not for connection management)
            //

            if (request.Operation == "BeginListening")
            {
                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Connection established from host '{1}'.",
                        request.RequestId, request.HostName));
                }
            }
            else if (request.Operation == "Heartbeat.Response")
            {
                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Heartbeat message received from Host '{1}'.",
                        request.RequestId, request.HostName));
                }
            }
            else
            {
                if (request.Header.ErrorMessage != null)
                {
                    if (IsDebugEnabled)
                    {
                        LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Received host error response:{1}{2}",
                        request.RequestId, Environment.NewLine, request.Header));
                    }
                }
                else
                {
                    if (IsDebugEnabled)
                    {
                        LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Received host response:{1}{2}",
                        request.RequestId, Environment.NewLine, request.Header));
                    }
                }

                // Find the relatd request
                var pendingRequest = FindPendingRequest(request.RequestId, true);
                if (pendingRequest == null)
                {
                    if (IsWarnEnabled)
                    {
                        LogWarn(string.Format(CultureInfo.InvariantCulture, "Message {0}: No client is waiting for host response {1}. Discarding the message.",
                            request.RequestId, request.Operation));
                    }
                }
                else
                {
                    pendingRequest.SendResponseFromHost(request.SerializedHeader);
                }
            }

            //
            // Forward any outstanding requests to the host
            //

            // See if there are already other forwarded client requests to this host, if so forward this message as is
            if (request.Operation == "BeginListening")
            {
                // A reconnecting host may have lost a request it was given earlier. The same
                // header is re-sent on the new poll, and the request stays pending and marked as
                // forwarded.
                var forwardedRequest = FindForwardedRequest(request.HostName, false);
                if (forwardedRequest != null)
                {
                    // Bad news here: this host initializes a pending request. This behaviour will overwrite
                    // the initial requests' ID with a new one, the original requests header gets lost.
                    // The result: the initial request with the old ID is discarded by the client, it's
                    // waiting FOREVER. The client 'hangs'.

                    // To solve this, we discard this pending request (which is created by a new host that is connected),
                    // and return that particular host to the previous connection.
                    request.SendRequestToHost(forwardedRequest.RequestId, forwardedRequest.SerializedHeader);

                    // Done
                    responded = true;
                }
            }

            // See if there are unforwarded pending client requests, if so forward them
            if (!responded)
            {
                // Only the oldest unforwarded request goes out per poll; the rest leave on the
                // host's following polls. It stays pending (remove is false) until the host
                // answers.
                var unforwardedRequest = FindUnforwardedRequest(request.HostName, false);
                if (unforwardedRequest != null)
                {
                    request.SendRequestToHost(unforwardedRequest.RequestId, unforwardedRequest.SerializedHeader);
                    unforwardedRequest.Forwarded = true;

                    // Done
                    responded = true;
                }
            }

            //
            // Queue the request if nothing's forwarded...
            //
            if (!responded)
            {
                // There is nothing to forward, so queue it
                AddWaitingHost(request);

                // Even though we don't respond here, we still need to track the host
                UpdateConnectedHost(request.HostName, true);

                // Setup a heartbeat timeout
                request.SetTimeout(heartbeatSeconds);

                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture, "Host '{0}' waiting for client requests.", request.HostName));
                }
            }
        }

        /// <summary>
        /// Called from a Request's timer. For a client request, removing it from the pending tables
        /// here means a late host response will be discarded.
        /// </summary>
        internal void HandleTimeout(Request request)
        {
            if (request.MessageType == MessageType.Request)
            {
                // Return a host timeout message, but only if the request has not been responded to yet
                Exception timeoutException = null;
                if (FindPendingRequest(request.RequestId, true) != null)
                {
                    if (request.Forwarded)
                    {
                        timeoutException = new HostTimeoutException(string.Format(CultureInfo.InvariantCulture,
                            "Client request {0} timed out waiting for host response from Host '{1}'.",
                            request.RequestId, request.HostName));
                    }
                    else
                    {
                        timeoutException = new HostTimeoutException(string.Format(CultureInfo.InvariantCulture,
                            "Client request {0} timed out waiting for forwarding to Host '{1}'.",
                            request.RequestId, request.HostName));
                    }
                }
                else
                {
                    timeoutException = new HostTimeoutException(string.Format(CultureInfo.InvariantCulture,
                        "Client request {0} timed out waiting for host response from Host '{1}' and is not currently queued.",
                        request.RequestId, request.HostName));
                }

                request.SendResponseFromServer(timeoutException);
            }
            else
            {
                // Host was just waiting so send a heartbeat
                SendHeartbeatToHost(request);
            }
        }

        internal void SendHeartbeatToHost(Request request)
        {
            // Don't count the host as connected unless we successfully send a heartbeat
            lock (_lock)
            {
                // Re-arms the reconnect timeout: if the host does not poll again within
                // HostReconnectTimeout, it is disconnected. The removal below drops whatever poll
                // is parked under this host name.
                UpdateConnectedHost(request.HostName, false);
                FindWaitingHost(request.HostName, true);
                request.SendHeartbeatToHost();
            }
        }

        #region Message Queueing

        /// <summary>
        /// Two views of the same set: by RequestId, and per host in arrival order. A request sits
        /// in both or in neither, and a host key exists only while its list is non-empty.
        /// </summary>
        private Dictionary<Guid, Request> _pendingRequests1;
        private Dictionary<string, List<Request>> _pendingRequests2;

        private void AddPendingRequest(Request request)
        {
            lock (_lock)
            {
                // Added to the id table first, so a duplicate id throws before the per-host list
                // is touched and the two tables stay in step.
                _pendingRequests1.Add(request.RequestId, request);

                if (!_pendingRequests2.ContainsKey(request.HostName))
                {
                    _pendingRequests2.Add(request.HostName, new List<Request>());
                }
                _pendingRequests2[request.HostName].Add(request);
            }
        }

        private Request FindPendingRequest(Guid requestId, bool remove)
        {
            lock (_lock)
            {
                if (!_pendingRequests1.ContainsKey(requestId))
                {
                    return null;
                }

                var request = _pendingRequests1[requestId];

                if (remove)
                {
                    if (_pendingRequests2.ContainsKey(request.HostName))
                    {
                        var requests = _pendingRequests2[request.HostName];
                        requests.Remove(request);
                        if (requests.Count == 0)
                        {
                            _pendingRequests2.Remove(request.HostName);
                        }
                    }
                    _pendingRequests1.Remove(requestId);
                }

                return request;
            }
        }

        /// <summary>
        /// Returns the oldest request for the host, whether forwarded or not.
        /// </summary>
        private Request FindPendingRequest(string hostName, bool remove)
        {
            lock (_lock)
            {
                // Find the client request associated with the host and forward it
                if (!_pendingRequests2.ContainsKey(hostName))
                {
                    // There are no pending requests to forward
                    return null;
                }

                var requests = _pendingRequests2[hostName];

                // Check if there's a request to forward
                if (requests.Count > 0)
                {
                    // Use the first request...
                    var request = requests[0];

                    // Remove it from the queues if specified
                    if (remove)
                    {
                        requests.Remove(request);

                        if (requests.Count == 0)
                        {
                            _pendingRequests2.Remove(request.HostName);
                        }

                        _pendingRequests1.Remove(request.RequestId);
                    }

                    return request;
                }
                else
                {
                    // There are no pending requests to forward
                    return null;
                }
            }
        }

        private Request FindUnforwardedRequest(string hostName, bool remove)
        {
            lock (_lock)
            {
                // Find the client request associated with the host and forward it
                if (!_pendingRequests2.ContainsKey(hostName))
                {
                    // There are no pending requests to forward
                    return null;
                }

                var requests = _pendingRequests2[hostName];

                // Check if there's a request to forward
                if (requests.Count > 0)
                {
                    // Use the first unforwarded request...
                    foreach (var request in requests)
                    {
                        if (!request.Forwarded)
                        {
                            // Remove it from the queues if specified
                            if (remove)
                            {
                                // Changing the list inside the foreach is allowed only because the
                                // method returns before the enumerator moves again. Dropping that
                                // return would throw InvalidOperationException.
                                requests.Remove(request);

                                if (requests.Count == 0)
                                {
                                    _pendingRequests2.Remove(request.HostName);
                                }

                                _pendingRequests1.Remove(request.RequestId);
                            }

                            return request;
                        }
                    }
                    // There are no unforwarded requests to forward
                    return null;
                }
                else
                {
                    // There are no pending requests to forward
                    return null;
                }
            }
        }

        private Request FindForwardedRequest(string hostName, bool remove)
        {
            lock (_lock)
            {
                // Find the client request associated with the host and forward it
                if (!_pendingRequests2.ContainsKey(hostName))
                {
                    // There are no pending requests to forward
                    return null;
                }

                var requests = _pendingRequests2[hostName];

                // Check if there's a request to forward
                if (requests.Count > 0)
                {
                    // Use the first forwarded request...
                    foreach (var request in requests)
                    {
                        if (request.Forwarded)
                        {
                            // Remove it from the queues if specified
                            if (remove)
                            {
                                // As in FindUnforwardedRequest, the immediate return keeps this
                                // removal from breaking the enumeration.
                                requests.Remove(request);

                                if (requests.Count == 0)
                                {
                                    _pendingRequests2.Remove(request.HostName);
                                }

                                _pendingRequests1.Remove(request.RequestId);
                            }

                            return request;
                        }
                    }
                    // There are no forwarded requests
                    return null;
                }
                else
                {
                    // There are no pending requests to forward
                    return null;
                }
            }
        }

        /// <summary>
        /// One parked poll per host name; Add throws if the host already has one.
        /// </summary>
        private Dictionary<string, Request> _waitingHosts;

        private void AddWaitingHost(Request request)
        {
            lock (_lock)
            {
                _waitingHosts.Add(request.HostName, request);
            }            
        }

        private Request FindWaitingHost(string hostName, bool remove)
        {
            lock (_lock)
            {
                if (!_waitingHosts.ContainsKey(hostName))
                {
                    return null;
                }

                var request = _waitingHosts[hostName];

                if (request != null)
                {
                    if (remove)
                    {
                        _waitingHosts.Remove(hostName);
                    }
                }
            
                return request;
            }            
        }

        /// <summary>
        /// Parked requests are copied under the lock and heartbeats are sent afterwards. Each
        /// heartbeat removes its entry from _waitingHosts, which would otherwise change the
        /// dictionary while it is being enumerated.
        /// </summary>
        private void CycleAllHosts(string ignoreHostName)
        {
            var requestsToCycle = new List<Request>();

            lock (_lock)
            {
                var waitingHostsEnum = _waitingHosts.GetEnumerator();

                // Create a list of hosts so we can iterate the list and remove hosts if necessary
                requestsToCycle = new List<Request>(_waitingHosts.Count);

                while (waitingHostsEnum.MoveNext())
                {
                    if (waitingHostsEnum.Current.Value.HostName != ignoreHostName)
                    {
                        requestsToCycle.Add(waitingHostsEnum.Current.Value);
                    }
                }          
            }

            foreach (var request in requestsToCycle)
            {
                // Skips polls already answered between the snapshot and this loop.
                if (!request.Responded)
                {
                    SendHeartbeatToHost(request);
                }
            }
        }

        #endregion

        #region Connected Hosts

        protected virtual void OnHostConnected(HostEventArgs e)
        {
            // The delegate is copied so that an unsubscribe between the null check and the call
            // cannot leave a null handler.
            var handler = HostConnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnHostDisconnected(HostEventArgs e)
        {
            var handler = HostDisconnected;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnHostTimeout(HostEventArgs e)
        {
            var handler = HostTimeout;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnMessageReceived(ServerMessageReceivedEventArgs e)
        {
            var handler = MessageReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void ProcessServerMessage(ServerMessageReceivedEventArgs e)
        {
            if (e.Operation == "Ping")
            {
                // Ping only proves the server is reachable; it answers with no data.
                e.Respond((byte[])null);
            }
            else if (e.Operation == "GetConnectedHosts")
            {
                var hosts = GetConnectedHosts();

                var builder = GetConnectedHostsResponse.CreateBuilder();

                foreach (var hostName in hosts)
                {
                    builder.AddConnectedHost(hostName);
                }

                e.Respond(builder.Build().ToByteArray());
            }
            else if (e.Operation == "IsHostConnected")
            {
                var request = IsHostConnectedRequest.ParseFrom(e.Data);

                bool hostConnected = IsHostConnected(request.HostName);

                var builder = IsHostConnectedResponse.CreateBuilder();
                builder.SetValue(hostConnected);

                e.Respond(builder.Build().ToByteArray());
            }
            else if (e.Operation == "DisconnectHost")
            {
                var request = DisconnectHostRequest.ParseFrom(e.Data);

                DisconnectHost(request.HostName, false);

                // Don't return any data, but do send a response back
                e.Respond((byte[])null);
            }
            else if (e.Operation == "GetServerData")
            {
                var serverData = GetServerData();

                e.Respond(serverData.ToByteArray());
            }
            else if (e.Operation == "GetAssemblyVersion")
            {
                var request = GetAssemblyVersionRequest.ParseFrom(e.Data);

                // Returned when no loaded assembly's simple name matches exactly; if several
                // match, the first one found wins.
                var assemblyVersion = new Version("0.0.0.0");

                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.GetName().Name == request.AssemblyName)
                    {
                        assemblyVersion = assembly.GetName().Version;
                        break;
                    }
                }

                var builder = GetAssemblyVersionResponse.CreateBuilder();
                builder.SetAssemblyVersion(assemblyVersion.ToString());
                
                e.Respond(builder.Build().ToByteArray());
            }
        }

        public string[] GetConnectedHosts()
        {
            var hostNames = new List<string>();

            lock (_lock)
            {
                // Host names are copied under the lock so callers can use the array without
                // holding it.
                var enumerator = _connectedHosts.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    hostNames.Add(enumerator.Current.Key);
                }
            }

            return hostNames.ToArray();
        }

        public bool IsHostConnected(string hostName)
        {
            lock (_lock)
            {
                return _connectedHosts.ContainsKey(hostName);
            }
        }

        public GetServerDataResponse GetServerData()
        {
            var builder = GetServerDataResponse.CreateBuilder();

            int workerThreads, completionPortThreads;
            ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);

            int minWorkerThreads, minCompletionPortThreads;
            ThreadPool.GetMinThreads(out minWorkerThreads, out minCompletionPortThreads);

            int availableWorkerThreads, availableCompletionPortThreads;
            ThreadPool.GetAvailableThreads(out availableWorkerThreads, out availableCompletionPortThreads);

            var process = Process.GetCurrentProcess();

            builder.SetOsVersion(Environment.OSVersion.VersionString);
            builder.SetMachineName(Environment.MachineName);
            builder.SetNumberOfProcessors(Environment.ProcessorCount);
            builder.SetCpuLoad(Win32.GetCpuLoad());
            builder.SetMaxWorkerThreads(workerThreads);
            builder.SetMaxCompletionPortThreads(completionPortThreads);
            builder.SetMinWorkerThreads(minWorkerThreads);
            builder.SetMinCompletionPortThreads(minCompletionPortThreads);
            // Busy threads equal the maximum minus the available count; for example, 400 max with
            // 390 available reports 10 active.
            builder.SetActiveWorkerThreads(workerThreads - availableWorkerThreads);
            builder.SetActiveCompletionPortThreads(completionPortThreads - availableCompletionPortThreads);

            // These counts are read under one lock, so they describe a single moment.
            lock (_lock)
            {
                builder.SetActiveConnections(AsyncWebResult.Count);
                builder.SetPendingRequests(_pendingRequests1.Count);  // This is just _pendingRequests2 flattened
                builder.SetWaitingHosts(_waitingHosts.Count);
                builder.SetConnectedHosts(_connectedHosts.Count);
            }
            builder.SetRequestTimeout(Config.RequestTimeout);
            builder.SetHeartbeatInterval(Config.HeartbeatInterval);
            builder.SetHostReconnectTimeout(Config.HostReconnectTimeout);
            builder.SetResponseDelay(Config.ResponseDelay);
            builder.SetMaxConnections(Config.MaxConnections);
            builder.SetHandleCount(process.HandleCount);
            builder.SetPagedMemory(process.PagedMemorySize64);
            builder.SetPagedSystemMemory(process.PagedSystemMemorySize64);
            builder.SetPeakPagedMemory(process.PeakPagedMemorySize64);
            builder.SetVirtualMemory(process.VirtualMemorySize64);
            builder.SetPeakVirtualMemory(process.PeakVirtualMemorySize64);
            builder.SetPrivateMemory(process.PrivateMemorySize64);
            builder.SetWorkingSet(process.WorkingSet64);
            builder.SetPeakWorkingSet(process.PeakWorkingSet64);

            return builder.Build();
        }

        /// <summary>
        /// Reconnect timer for one host. When it fires, the host is disconnected with timeout set
        /// to true.
        /// </summary>
        private class ConnectedHost
        {
            private Timeout _timeout;

            public ConnectedHost(string hostName, bool waiting, int timeoutSeconds)
            {
                HostName = hostName;

                Update(waiting, timeoutSeconds);
            }

            public string HostName { get; private set; }

            public void Stop()
            {
                if (_timeout != null)
                {
                    _timeout.Stop();
                }
            }

            public void Update(bool waiting, int timeoutSeconds)
            {
                // Used to track a host, but disconnect it after an interval if no new heartbeats are sent in.
                //   If the host requests anything other than a heartbeat, then we know it's still connected and 
                //   the timeout can be reset back to the reconnect timeout.
                //   Heartbeat messages just keep the connection alive with haartbeat interval. The two dates 
                //   tick down separate and at different rates.
                // NOTE: In order for this to work down and keep track of connections, messages need to include a HostName to know who they are

                if (waiting)
                {
                    // The host is in as waiting request (which for our purposes is the same as a successful heartbeat since
                    // every server method supports heartbeat) so stop the host's timeout
                    if (_timeout != null)
                    {
                        _timeout.Stop();
                    }
                    return;
                }

                // Disconnect the host if we don't see anything (heartbeat or otherwise) for the duration of the specified timeout
                var timeout = DateTime.Now + new TimeSpan(0, 0, timeoutSeconds);
                if (_timeout == null)
                {
                    _timeout = new Timeout(timeout, new ThreadStart(TimeoutMain));
                }
                else
                {
                    _timeout.Change(timeout);
                }
            }

            private void TimeoutMain()
            {
                MessageDispatcher.Instance.DisconnectHost(HostName, true);
            }
        }

        private void UpdateConnectedHost(string hostName, bool waiting)
        {
            lock (_lock)
            {
                // First contact creates the entry, which is what makes IsHostConnected true for
                // this host.
                if (_connectedHosts.ContainsKey(hostName))
                {
                    var host = _connectedHosts[hostName];
                    host.Update(waiting, Config.HostReconnectTimeout);
                }
                else
                {
                    var host = new ConnectedHost(hostName, waiting, Config.HostReconnectTimeout);
                    _connectedHosts.Add(hostName, host);
                }
            }
        }

        private void RemoveConnectedHost(string hostName)
        {
            lock (_lock)
            {
                ConnectedHost host;
                if (_connectedHosts.TryGetValue(hostName, out host))
                {
                    // The timer is stopped before removal so it cannot disconnect the host a
                    // second time. Removing an absent name does nothing.
                    host.Stop();
                }
                _connectedHosts.Remove(hostName);
            }
        }

        private Dictionary<string, ConnectedHost> _connectedHosts;

        /// <summary>
        /// Runs for remote DisconnectHost calls and for reconnect timeouts. The events are raised
        /// even when the host was not known.
        /// </summary>
        private void DisconnectHost(string hostName, bool timeout)
        {
            if (timeout)
            {
                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture,
                        "The host '{0}' has disconnected via an inactivity timeout.", hostName));
                }
            }
            else
            {
                if (IsDebugEnabled)
                {
                    LogDebug(string.Format(CultureInfo.InvariantCulture,
                        "The host '{0}' has disconnected via remote operation.", hostName));
                }
            }

            lock (_lock)
            {
                // If there are any pending requests for the connetion, notify the client the host is disconnecting
                var request = FindPendingRequest(hostName, true);
                // Every pending request for the host, oldest first, is answered with
                // HostNotConnectedException; each lookup removes its request, so the loop ends.
                while (request != null)
                {
                    request.SendResponseFromServer(new HostNotConnectedException(hostName));

                    // Check for more
                    request = FindPendingRequest(hostName, true);                    
                }

                // Cycle any outstanding connection so that it won't appear as a connected host in the
                // future (otherwise the connection might hang around from anywhere from the disconnect timeout
                // until the request timeout period)
                var waitingHost = FindWaitingHost(hostName, true);
                if (waitingHost != null)
                {
                    // This will cause the connection to remove itself from any queues  
                    //  which means it will not be updated as a connected host and is dead
                    waitingHost.SendHeartbeatToHost();
                }

                RemoveConnectedHost(hostName);
            }

            // A timeout raises HostTimeout and then HostDisconnected. Both are raised after the
            // lock is released.
            if (timeout)
            {
                OnHostTimeout(new HostEventArgs(hostName));
            }
            OnHostDisconnected(new HostEventArgs(hostName));
        }


        #endregion

        #region Debugging

        /// <summary>
        /// While IsDebugBuild returns false, each check follows the logger's configured level.
        /// </summary>
        private bool IsDebugEnabled
        {
            get { return (IsDebugBuild || _log.IsDebugEnabled); }
        }

        private bool IsInfoEnabled
        {
            get { return (IsDebugBuild || _log.IsInfoEnabled); }
        }

        private bool IsWarnEnabled
        {
            get { return (IsDebugBuild || _log.IsWarnEnabled); }
        }

        private bool IsErrorEnabled
        {
            get { return (IsDebugBuild || _log.IsErrorEnabled); }
        }

        private void LogDebug(string message)
        {
            _log.Debug(message);
        }

        private void LogInfo(string message)
        {
            _log.Info(message);
        }

        private void LogWarn(string message)
        {
            _log.Warn(message);
        }

        private void LogError(string message)
        {
            _log.Error(message);
        }

        private bool IsDebugBuild { get { return false; } }

        #endregion
    }
}
