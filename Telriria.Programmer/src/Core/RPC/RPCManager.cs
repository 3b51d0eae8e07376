/*
 * Runs a request/response protocol over one transport layer in both directions. Outgoing calls get
 * an increasing integer ID and, unless fast, are parked with their callback in a concurrent
 * dictionary until a response with the same ID arrives. Incoming requests are dispatched by name
 * to handlers registered beforehand, and the handler's status is sent back. A timer started after
 * connecting turns requests older than the transport's deadline into ExpiredRPC responses, and a
 * disconnect does the same for all pending requests. Both paths go through ProcessRpcResponse,
 * whose TryRemove lets each pending request complete at most once.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.TransportLayer;
using Google.Protobuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telriria.Programmer.Core.RPC
{
    internal class RpcConnectionEventArgs : EventArgs
    {
        public string PeerID;
    }

    internal sealed class RPCManager
    {
        public EventHandler<RpcConnectionEventArgs> OnConnectionEvent;

        public EventHandler OnUnexpectedDisconnectionEvent;

        internal ITransportLayer TransportLayer { get; private set; }

        /// <summary>
        /// Created dormant with infinite due time and period; it only starts ticking once
        /// ConnectWithPeerID succeeds.
        /// </summary>
        private readonly Timer _deadlineTimer;

        /// <summary>
        /// Pending calls keyed by request ID, each holding the sent request and the callback to
        /// complete. Entries are added before sending, so even an immediate reply finds its entry.
        /// They are removed by a response, by expiry, by a disconnect, or by a failed send.
        /// </summary>
        private ConcurrentDictionary<int, Tuple<RemoteProcedureCall, Action<RpcResponseStatus>>> _rpcRequests { get; } = new ConcurrentDictionary<int, Tuple<RemoteProcedureCall, Action<RpcResponseStatus>>>();

        /// <summary>
        /// Maps an RPC name to its handler. TryAdd makes the first registration win, and a
        /// duplicate name is refused.
        /// </summary>
        private ConcurrentDictionary<string, Func<byte[], RpcResponseStatus>> _rpcHandlersMap = new ConcurrentDictionary<string, Func<byte[], RpcResponseStatus>>();

        /// <summary>
        /// Shared ID counter, advanced only with Interlocked.Increment, so concurrent callers get
        /// distinct IDs. The first call gets 1.
        /// </summary>
        private int _messageIndex = 0;

        private TimeSpan _deadlineTimeout = TimeSpan.Zero;

        private RpcStatisticsSource _rpcStatsCollector;

        public RPCManager(ITransportLayer transportLayer, StatsCollector statsCollector)
        {
            // The deadline is chosen per transport type, and each timer tick compares every
            // pending request's age against it.
            _deadlineTimeout = TransportLayerUtilities.GetRPCDeadlineTimeout(transportLayer.Type);
            _deadlineTimer = new Timer(OnCheckDeadline, null, Timeout.Infinite, Timeout.Infinite);
            TransportLayer = transportLayer;
            _rpcStatsCollector = statsCollector.CreateSource<RpcStatisticsSource>();

            // Handlers are attached after initialization, so data that arrives before a handler is
            // attached is not seen by this manager.
            TransportLayer.InitializeTransportLayer();
            TransportLayer.OnReceiveDataEvent += OnTransportLayerReceiveData;
            TransportLayer.OnDisconnectionEvent += OnTransportLayerDisconnection;
            TransportLayer.OnConnectionEvent += OnTransportLayerConnection;
        }

        /// <summary>
        /// With onlyTimedOut false, every pending call is failed (used on disconnect). Otherwise
        /// only calls older than _deadlineTimeout are failed. Example: with a 10 s deadline, a
        /// request created 12 s ago has an age of 12 s &gt; 10 s and is expired, while one created
        /// 8 s ago stays pending.
        /// </summary>
        private void CancelAllRPCs(bool onlyTimedOut)
        {
            try
            {
                // Enumerating a ConcurrentDictionary does not throw when ProcessRpcResponse
                // removes entries during the loop.
                foreach (Tuple<RemoteProcedureCall, Action<RpcResponseStatus>> request in _rpcRequests.Values)
                {
                    bool remove = !onlyTimedOut;
                    var rpcRequest = request.Item1;

                    if (onlyTimedOut)
                    {
                        remove = (DateTime.UtcNow - rpcRequest.Created.ToDateTime()) > _deadlineTimeout;
                    }

                    if (remove)
                    {
                        LogManager.InternalLogger.WarnFormat("RPCManager: Cancelling pending RPC with name {0} and ID {1}. Deadline expired? {2}", request.Item1.Name, request.Item1.Id, remove);

                        // The stored request object is rewritten in place into an expired response
                        // with an empty payload. ProcessRpcResponse then handles it exactly like a
                        // real reply: it removes the entry by Id and hands the callback
                        // ExpiredRPC.
                        rpcRequest.StatusCode = (int)RpcStatusCode.ExpiredRPC;
                        rpcRequest.Type = RPCType.RpcResponse;
                        rpcRequest.Bytes = ByteString.Empty;
                        rpcRequest.Expired = true;

                        ProcessRpcResponse(rpcRequest);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.Error("RPCManager: Unexpected error when cancelling all RPCs.", e);
            }
        }

        public Task ConnectWithPeerID(string peerID)
        {
            return ConnectWithPeerID(peerID, default);
        }

        public async Task ConnectWithPeerID(string peerID, CancellationToken cancellationToken)
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: Connecting with PeerID {0}", peerID);
            await TransportLayer.ConnectWithPeerID(peerID, cancellationToken).ConfigureAwait(false);
            // The deadline timer starts only after a successful connect, because a failed connect
            // throws before reaching this line.
            StartCheckDeadlineTimer();
            LogManager.InternalLogger.DebugFormat("RPCManager: Connection with PeerID {0} succeeded!", peerID);
        }

        public Task Disconnect()
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: Disconnection in progress. Transport Layer connected? {0}.", TransportLayer.IsConnected);
            return TransportLayer.Disconnect();
        }

        public bool RegisterRpc(string rpcName, Func<byte[], RpcResponseStatus> handler)
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: Registering RPC with name {0}", rpcName);
            return _rpcHandlersMap.TryAdd(rpcName, handler);
        }

        public async Task<RpcResponseStatus> CallRpcAsync(string name)
        {
            return await CallRpcAsync(name, null).ConfigureAwait(false);
        }

        public async Task<RpcResponseStatus> CallRpcAsync(string name, IMessage message)
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: CallRpcAsync calling RPC with name {0} and message valid? {1}", name, message != null);
            // The callback can complete this source on another thread before CallRpc returns, so
            // every completion uses TrySetResult.
            var tSource = new TaskCompletionSource<RpcResponseStatus>();
            // The callback only completes the source, so the caller resumes when a response, an
            // expiry or a disconnect reaches ProcessRpcResponse. There is no separate timeout
            // here.
            RpcStatus result = await CallRpc(name, message, (RpcResponseStatus r) => { tSource.TrySetResult(r); }).ConfigureAwait(false);
            LogManager.InternalLogger.DebugFormat("RPCManager: CallRpcAsync RPC with name {0} result? {1}", name, result.IsOk);
            if (!result.IsOk)
            {
                // Cancellation may already have completed the source through the callback, in
                // which case its result is kept.
                tSource.TrySetResult(RpcResponseStatus.Fail(result.StatusCode));
            }
            // If the call was sent, this waits for the peer's reply or for the deadline check to
            // fail the call with ExpiredRPC.
            return await tSource.Task.ConfigureAwait(false);
        }

        public async Task<RpcResponseStatus> CallRpcAsync(string name, IMessage message, CancellationToken cancellationToken)
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: CallRpcAsync with CT calling RPC with name {0} and message valid? {1}", name, message != null);
            // RunContinuationsAsynchronously keeps the awaiting caller's continuation off the
            // thread that invokes the callback, such as the transport's receive thread or the
            // timer thread.
            var tcs = new TaskCompletionSource<RpcResponseStatus>(TaskCreationOptions.RunContinuationsAsynchronously);
            cancellationToken.ThrowIfCancellationRequested();
            // Cancelling completes the task as canceled but leaves the pending entry in place.
            // That entry is still cleared later by a response, by expiry or by a disconnect, and
            // its TrySetResult then has no effect.
            using (var ctr = cancellationToken.Register(() => tcs.TrySetCanceled()))
            {
                try
                {
                    RpcStatus result = await CallRpc(name, message, (RpcResponseStatus r) => { tcs.TrySetResult(r); }).ConfigureAwait(false);
                    LogManager.InternalLogger.DebugFormat("RPCManager: CallRpcAsync RPC with name {0} result? {1}", name, result.IsOk);
                    cancellationToken.ThrowIfCancellationRequested();
                    if (!result.IsOk)
                    {
                        tcs.TrySetResult(RpcResponseStatus.Fail(result.StatusCode));
                    }
                    cancellationToken.ThrowIfCancellationRequested();
                    await tcs.Task.ConfigureAwait(false);
                    // The task has already completed at this point, so Result does not block.
                    return tcs.Task.Result;
                }
                catch (Exception e)
                {
                    // The check uses exact types, so only plain OperationCanceledException and
                    // TaskCanceledException go unlogged. Every exception is rethrown either way.
                    if (e.GetType() != typeof(OperationCanceledException) && e.GetType() != typeof(TaskCanceledException))
                        LogManager.InternalLogger.Error("RPCManager: CallRpcAsync with CT throwed an exception from RPC with name " + name + ".", e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Success means only that the request was handed to the transport; the response arrives
        /// later through responseHandler. For fast calls, the handler is never stored or invoked.
        /// </summary>
        public async Task<RpcStatus> CallRpc(string name, IMessage message, Action<RpcResponseStatus> responseHandler, bool fast = false)
        {
            // The ID is taken before the try block, so the catch can remove a request that was
            // already registered.
            int requestIndex = Interlocked.Increment(ref _messageIndex);
            try
            {
                // This exception is caught below and turned into CallRPCThrowed, so callers see a
                // failed status instead of an exception.
                if (fast && TransportLayer.Capabilities.AreFastRPCsEnabled == false)
                    throw new TelririaProgrammerException($"Fast RPCs are not enabled on remote side!");

                int messageSize = message != null ? message.CalculateSize() : 0;
                LogManager.InternalLogger.DebugFormat("RPCManager: CallRPC calling rpc with name {0} and message size of {1} bytes.", name, messageSize);

                if (TransportLayer.IsConnected == false)
                {
                    LogManager.InternalLogger.Debug("RPCManager: CallRpc failed: Transport Layer not connected.");
                    // The check runs before registration, so an unconnected call leaves nothing
                    // pending.
                    return RpcStatus.Fail(RpcStatusCode.InvalidTransportConnection);
                }

                LogManager.InternalLogger.DebugFormat("RPCManager: CallRPC calling rpc with name {0} got request index {1}.", name, requestIndex);

                RemoteProcedureCall rpcRequest = RPCFactory.CreateRPCRequest(requestIndex, name, message, fast);
                byte[] serializedRequest = rpcRequest.ToByteArray();

                // Fast requests get no reply from the peer, so they are not tracked, and the
                // deadline check never sees them.
                if (!fast)
                {
                    if (!_rpcRequests.TryAdd(requestIndex, new Tuple<RemoteProcedureCall, Action<RpcResponseStatus>>(rpcRequest, responseHandler)))
                    {
                        LogManager.InternalLogger.WarnFormat("Duplicated RPC index {0} detected. Trying to send RPC again.", requestIndex);
                        // On an ID collision, the recursive call draws a new ID from the counter
                        // and retries as a normal request.
                        return await CallRpc(name, message, responseHandler, false).ConfigureAwait(false);
                    }
                }

                bool result = await TransportLayer.SendData(serializedRequest).ConfigureAwait(false);
                if (result == false)
                {
                    _rpcStatsCollector.IncreaseFailedRPC();

                    if (!fast)
                        _rpcRequests.TryRemove(requestIndex, out var missedRequest);

                    return RpcStatus.Fail(RpcStatusCode.SendDataFailed);
                }

                _rpcStatsCollector.CollectSentRPCRequest(rpcRequest, serializedRequest.Length);

                LogManager.InternalLogger.DebugFormat("RPCManager: CallRPC with name {0} executed.", name);

                return RpcStatus.Success();
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.ErrorFormat("RPCManager: Unexpected error when calling RPC with name {0}: {1}", name, e);
                _rpcRequests.TryRemove(requestIndex, out var missedRequest);
                return RpcStatus.Fail(RpcStatusCode.CallRPCThrowed);
            }
        }

        private void StartCheckDeadlineTimer()
        {
            LogManager.InternalLogger.Debug("RPCManager: Starting deadline check timer");
            // A zero due time runs the first check at once, and further checks run every
            // Constants.RPCDeadlineCheckTimeout.
            _deadlineTimer.Change(TimeSpan.Zero, Constants.RPCDeadlineCheckTimeout);
        }

        private void StopCheckDeadlineTimer()
        {
            LogManager.InternalLogger.Debug("RPCManager: Stopping deadline check timer");
            // Infinite due time and period stop further ticks, and Start can re-arm the timer
            // after a reconnect.
            _deadlineTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void OnCheckDeadline(object _)
        {
            CancelAllRPCs(true);
        }

        private void ProcessRpcResponse(RemoteProcedureCall response)
        {
            int requestIndex = response.Id;
            // TryRemove allows only one completion per ID. If the deadline check already expired a
            // request, a late real reply lands here and is counted as discarded, and the reverse
            // order works the same way.
            if (_rpcRequests.TryRemove(requestIndex, out var request) == false)
            {
                LogManager.InternalLogger.ErrorFormat("RPCManager: Received response with request ID {0} but request has been already processed.", requestIndex);
                _rpcStatsCollector.IncreaseDiscardedResponses();
                return;
            }
            LogManager.InternalLogger.DebugFormat("RPCManager: Processing response of RPC with ID {0}", requestIndex);

            if (response.Expired == true)
            {
                LogManager.InternalLogger.DebugFormat("RPCManager: RPC with ID {0} is expired!", requestIndex);
                _rpcStatsCollector.IncreaseTimedoutsRPC();
            }

            var responseHandler = request.Item2;
            try
            {
                if (responseHandler != null)
                {
                    LogManager.InternalLogger.DebugFormat("Invoking handler of RPC with ID {0} and name {1} with data size of {2} and response status {3}", response.Id, response.Name, response.Bytes.Length, response.StatusCode);
                    // The callback runs on the thread that delivered the response: the transport's
                    // receive path for real replies, or the timer or disconnect path for expired
                    // ones. The payload is copied into a new array.
                    responseHandler(new RpcResponseStatus() { StatusCode = (RpcStatusCode)response.StatusCode, Bytes = response.Bytes.ToByteArray() });
                }
                else
                {
                    LogManager.InternalLogger.ErrorFormat("RPCManager: Cannot find handler of RPC with ID {0}", requestIndex);
                }
            }
            catch(Exception e)
            {
                // Callback exceptions are logged and swallowed, so one faulty caller cannot stop
                // the receive or expiry loop.
                LogManager.InternalLogger.ErrorFormat("RPCManager: Unexpected exception of RPC with ID {0}: {1}", requestIndex, e);
            }
        }

        private async Task ProcessRpcRequest(RemoteProcedureCall request)
        {
            RemoteProcedureCall rpcResponse = null;

            // An unknown name is answered with UnhandledRPC even for a no-response request,
            // because this check runs before the request type is looked at.
            if (_rpcHandlersMap.TryGetValue(request.Name, out var rpcHandler) == false)
            {
                LogManager.InternalLogger.ErrorFormat("RPCManager: Processing RPC {0} with ID {1} failed, no handler found", request.Name, request.Id);
                rpcResponse = RPCFactory.CreateRPCResponse(request.Id, RpcResponseStatus.Fail(RpcStatusCode.UnhandledRPC));
                await TransportLayer.SendData(rpcResponse.ToByteArray()).ConfigureAwait(false);
                _rpcStatsCollector.IncreaseDiscardedRequests();

                return;
            }

            var bytesLen = request.Bytes.Length;
            LogManager.InternalLogger.DebugFormat("RPCManager: Processing RPC {0} with ID {1} and a total of {2} data bytes", request.Name, request.Id, bytesLen);

            try
            {
                // The handler gets its own copy of the payload. If it throws, rpcResponse stays
                // null, and the fallback below sends RemoteHandlerThrowed, including for a
                // no-response request.
                var rpcStatus = rpcHandler(request.Bytes.ToByteArray());

                /* For no response RPCs, simply call the handler and get out */
                if (request.Type == RPCType.RpcRequestNoResponse)
                {
                    // The handler's status is dropped here, and no reply or sent-response
                    // statistics are produced.
                    return;
                }

                rpcResponse = RPCFactory.CreateRPCResponse(request.Id, rpcStatus);

                LogManager.InternalLogger.DebugFormat("RPCManager: Returning response of RPC {0}({3}) with status code {1} ({2}).", request.Name, rpcStatus.StatusCode, rpcStatus.IsOk ? "not errored" : "errored", request.Id);

                if (!rpcStatus.IsOk)
                {
                    // GetErrorMessage returns an object only for SpecificApplicationError with a
                    // non-empty payload, so other failures are not logged or counted here.
                    ErrorMessage errorMessage = rpcStatus.GetErrorMessage();

                    if (errorMessage != null)
                    {
                        LogManager.InternalLogger.ErrorFormat("RPCManager: Failed error of RPC {0}({1}) is: {2} {3} {4}", request.Name, request.Id, errorMessage.ErrorCode, errorMessage.InternalCode, errorMessage.InternalMessage);
                        _rpcStatsCollector.IncreaseFailedRPC();
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.ErrorFormat("RPCManager: Unexpected exception when processing request with ID {0}: {1}.", request.Id, e);
            }

            if (rpcResponse == null)
            {
                LogManager.InternalLogger.ErrorFormat("No response bytes in RPC with ID {0}, creating failed response", request.Id);
                // This is reached only when the handler threw, since every non-throwing path has
                // already built a response or returned.
                rpcResponse = RPCFactory.CreateRPCResponse(request.Id, RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed));
                _rpcStatsCollector.IncreaseFailedRPC();
            }

            byte[] rpcResponseData = rpcResponse.ToByteArray();
            LogManager.InternalLogger.DebugFormat("RPCManager: Returning response of RPC {0} with ID {1} with {2} data and a total of {3} data bytes", request.Name, request.Id, rpcResponse != null ? "valid" : "invalid", rpcResponseData.Length);

            // Statistics are recorded before sending, so a response that fails to send is still
            // counted as sent.
            _rpcStatsCollector.CollectSentRPCResponse(rpcResponse, rpcResponseData.Length);

            bool sendDataResult = await TransportLayer.SendData(rpcResponseData);
            if (!sendDataResult)
            {
                LogManager.InternalLogger.ErrorFormat("RPCManager: Cannot send response of RPC {0} with ID {1}, transport is unable to send data", request.Name, request.Id);
            }
        }

        private void OnTransportLayerReceiveData(object _, TLDataEvent dataEvent)
        {
            OnTransportLayerNewDataAvailable(dataEvent.Data);
        }

        /// <summary>
        /// Because this is async void, the whole body sits in try/catch so no exception leaves the
        /// transport's event handler. The handler returns to the transport at the first incomplete
        /// await, so a slow request handler does not hold up delivery of later packets.
        /// </summary>
        private async void OnTransportLayerNewDataAvailable(byte[] inDataBytes)
        {
            try
            {
                if (inDataBytes == null || inDataBytes.Length == 0)
                {
                    LogManager.InternalLogger.DebugFormat("Invalid bytes packet received in RPC Manager");
                    return;
                }

                LogManager.InternalLogger.DebugFormat("RPCManager: Incoming new {0} data bytes.", inDataBytes.Length);

                // Malformed bytes throw inside ParseFromBytes and are logged by the catch below,
                // which drops the packet.
                RemoteProcedureCall rpc = RPCFactory.ParseFromBytes(inDataBytes);
                if (rpc == null)
                {
                    LogManager.InternalLogger.DebugFormat("Cannot parse RPC Message from provided byte stream");
                    return;
                }

                // Requests and responses share one wire format, and the Type field decides the
                // direction. Any other enum value read from the wire throws and is logged.
                if (rpc.Type == RPCType.RpcResponse)
                {
                    _rpcStatsCollector.CollectReceivedRPCResponse(rpc, inDataBytes.Length);
                    ProcessRpcResponse(rpc);
                }
                else if (rpc.Type == RPCType.RpcRequest || rpc.Type == RPCType.RpcRequestNoResponse)
                {
                    _rpcStatsCollector.CollectReceivedRPCRequest(rpc, inDataBytes.Length);
                    await ProcessRpcRequest(rpc).ConfigureAwait(false);
                }
                else
                {
                    throw new TelririaProgrammerException(string.Format("Invalid RPC Type received: {0}", rpc.Type));
                }
            }
            catch (Exception e)
            {
                LogManager.InternalLogger.Error("RPCManager: Unexpected exception when parsing RPC from bytes: ", e);
            }
        }

        private void OnTransportLayerDisconnection(object sender, EventArgs c)
        {
            LogManager.InternalLogger.DebugFormat("RPCManager: Disconnection event of TransportLayer received.");

            // Every pending call is completed with ExpiredRPC before the event is raised, so
            // callers waiting in CallRpcAsync resume instead of hanging. The timer is then stopped
            // until the next connect.
            CancelAllRPCs(false);
            StopCheckDeadlineTimer();
            OnUnexpectedDisconnectionEvent?.Invoke(this, null);
        }

        private void OnTransportLayerConnection(object sender, TLPeerConnectionEvent e)
        {
            LogManager.InternalLogger.Debug("RPCManager: TransportLayer is up and online.");
            OnConnectionEvent?.Invoke(this, new RpcConnectionEventArgs()
            {
                PeerID = e.PeerId,
            });
        }
    }

    /// <summary>
    /// IsOk is true only for RPCSuccessful. Every other code, including expiry, counts as a
    /// failure.
    /// </summary>
    internal class RpcStatus
    {
        public RpcStatusCode StatusCode;

        public bool IsOk => StatusCode == RpcStatusCode.RPCSuccessful;

        public static RpcStatus Success()
        {
            // An RpcResponseStatus is returned here behind the base type.
            return new RpcResponseStatus() { StatusCode = RpcStatusCode.RPCSuccessful };
        }

        public static RpcStatus Fail(RpcStatusCode StatusCode)
        {
            return new RpcStatus() { StatusCode = StatusCode };
        }
    }

    internal sealed class RpcResponseStatus : RpcStatus
    {
        public byte[] Bytes;

        /// <summary>
        /// The new keyword hides the base factories, so calls through RpcResponseStatus get the
        /// derived type with its Bytes payload. CallRpcAsync relies on this when it passes
        /// RpcResponseStatus.Fail to a completion source of that type.
        /// </summary>
        public static new RpcResponseStatus Success()
        {
            return new RpcResponseStatus() { StatusCode = RpcStatusCode.RPCSuccessful };
        }

        public static RpcResponseStatus Success(IMessage responseMessage)
        {
            return new RpcResponseStatus()
            {
                StatusCode = RpcStatusCode.RPCSuccessful,
                Bytes = responseMessage != null ? responseMessage.ToByteArray() : null,
            };
        }

        public static new RpcResponseStatus Fail(RpcStatusCode ErrorCode)
        {
            return new RpcResponseStatus() { StatusCode = ErrorCode };
        }

        public static RpcResponseStatus Fail(RpcStatusCode ErrorCode, IMessage responseMessage)
        {
            return new RpcResponseStatus() { StatusCode = ErrorCode, Bytes = responseMessage != null ? responseMessage.ToByteArray() : null };
        }

        /// <summary>
        /// Returns null unless the status is successful and the payload is non-empty. A
        /// successfully returned message that serializes to zero bytes, such as one with all
        /// default field values, therefore reads as null rather than as an empty T. MergeFrom
        /// throws on a malformed payload.
        /// </summary>
        public T GetData<T>() where T : class, IMessage, new()
        {
            if (!IsOk) return null;

            if (Bytes == null)
                return null;

            if (Bytes.Length == 0)
                return null;

            T resp = new T();
            resp.MergeFrom(Bytes);
            return resp;
        }

        public ErrorMessage GetErrorMessage()
        {
            // Error details are decoded only for SpecificApplicationError. Other failure codes
            // carry no ErrorMessage, even if Bytes is set.
            if (StatusCode != RpcStatusCode.SpecificApplicationError)
                return null;

            if (Bytes == null)
                return null;

            if (Bytes.Length == 0)
                return null;

            ErrorMessage resp = new ErrorMessage();
            resp.MergeFrom(Bytes);
            return resp;
        }
    }
}
