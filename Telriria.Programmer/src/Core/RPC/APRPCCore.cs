/*
 * Wraps an RPC manager around a transport chosen at construction, with the transport and the
 * manager sharing one statistics collector. The manager's connection and unexpected-disconnection
 * events are turned into this class's own peer events; exceptions thrown by subscribers are logged
 * rather than passed on. Custom methods adapt typed protobuf handlers into the manager's untyped
 * handlers, and a null result becomes a failed status. The call methods await the manager and turn
 * any non-OK status into an exception, logging it to the public logger before rethrowing.
 */
using System;
using System.Threading.Tasks;
using Telriria.Programmer.Core.InternalEvents;
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Telriria.Programmer.Core.StatisticsCollector;
using Telriria.Programmer.Core.TransportLayer;
using Telriria.Programmer.Core.TransportLayer.TransportLayers;
using Google.Protobuf;

namespace Telriria.Programmer.Core.RPC
{
    internal class APRPCCore
    {
        public event EventHandler<InternalPeerConnectionEvent> OnConnectPeerEvent;
        public event EventHandler OnDisconnectPeerEvent;
        protected ITransportLayer TransportLayer;
        protected RPCManager RpcManager;
        public StatsCollector StatisticsCollector { get; private set; }
        /// <summary>
        /// The null-conditional chain yields false instead of throwing if RpcManager is null.
        /// </summary>
        public bool IsConnected => RpcManager?.TransportLayer.IsConnected ?? false;
        /// <summary>
        /// Falls back to the default APPlatform value when the manager or the transport
        /// capabilities are null.
        /// </summary>
        public APPlatform RemotePlatform => RpcManager?.TransportLayer.Capabilities?.Platform ?? default(APPlatform);

        public APRPCCore(TransportLayerType transportLayerType)
        {
            StatisticsCollector = new StatsCollector();

            switch (transportLayerType)
            {
                case TransportLayerType.LocalMockupTransport:
                    // Only LocalMockupTransport selects the named-pipe transport; every other
                    // value, including ones not listed, goes to WebRTC, which also receives the
                    // type itself.
                    TransportLayer = new NamedPipeTransportLayer(StatisticsCollector);
                    break;
                default:
                    TransportLayer = new WebRTCTransportLayer(transportLayerType, StatisticsCollector);
                    break;
            }



            // Built after the switch because it needs the chosen transport; passing the same
            // collector puts transport and RPC statistics in one place.
            RpcManager = new RPCManager(TransportLayer, StatisticsCollector);

            // Subscribed once here, so peer events on this class are raised only through these two
            // manager events.
            RpcManager.OnUnexpectedDisconnectionEvent += OnUnexpectedDisconnection;
            RpcManager.OnConnectionEvent += OnConnectionExtabilished;

        }

        private void OnUnexpectedDisconnection(object sender, EventArgs e)
        {
            
            // In this class, only the unexpected-disconnection path ends the statistics session
            // and raises OnDisconnectPeerEvent.
            OnDisconnectPeer();
        }

        private void OnConnectionExtabilished(object sender, RpcConnectionEventArgs e)
        {
            OnConnectPeer(e.PeerID);
        }

        private void OnConnectPeer(string peerID)
        {
            // With no subscriber, the connection is only logged as a warning and nothing else
            // happens.
            if (OnConnectPeerEvent != null)
            {
                InternalPeerConnectionEvent arg = new InternalPeerConnectionEvent
                {
                    PeerID = peerID
                };

                // Catching here keeps a subscriber's exception out of the manager code that raised
                // the connection event.
                try
                {
                    OnConnectPeerEvent.Invoke(this, arg);
                }
                catch (Exception ex)
                {
                    LogManager.InternalLogger.Error("RPCCore: Peer Connect event failed with exception: " + ex.Message, ex);
                }
            }
            else
                LogManager.InternalLogger.Warn("RPCCore: No Peer Connection Event registered on RPC Core");


        }

        private void OnDisconnectPeer()
        {
            // Runs before the subscriber check, so the session ends even when no disconnect
            // handler is registered.
            StatisticsCollector.EndSession();
            if (OnDisconnectPeerEvent != null)
            {
                try
                {
                    // Subscribers get null instead of EventArgs.Empty and must not dereference the
                    // argument.
                    OnDisconnectPeerEvent.Invoke(this, null);
                }
                catch (Exception exception)
                {
                    LogManager.InternalLogger.Error("RPCCore: Peer Disconnection event failed with exception: " + exception.Message, exception);
                }
            }
            else
                LogManager.InternalLogger.Warn("RPCCore: No Peer Disconnection Event registered on RPC Core");
        }

        public void RegisterCustomMethod<TRequest, TResponse>(string methodName, Func<TRequest, TResponse> handler)
            where TRequest : class, IMessage, new()
            where TResponse : class, IMessage, new()
        {
            // The lambda adapts the manager's untyped request into a TRequest and wraps the typed
            // response in an RpcResponseStatus.
            RpcManager.RegisterRpc(methodName, requestObject =>
            {
                TRequest resultObject = null;
                if (requestObject != null)
                {

                    // A fresh TRequest is created for each call and requestObject is merged into
                    // it, so the handler never shares an instance between calls.
                    resultObject = new TRequest();
                    resultObject.MergeFrom(requestObject);
                }
                else
                {
                    LogManager.InternalLogger.Warn($"APRPCServer: Request object of Custom Method {methodName} is null.");
                }


                // When the request was null, the handler receives null and must accept it;
                // exceptions it throws are not caught in this lambda.
                var result = handler(resultObject);

                // A null response is reported as RemoteHandlerThrowed, the same code a failing
                // handler would be expected to produce.
                if (result == null)
                {
                    LogManager.InternalLogger.Error("APRPCServer: Custom method " + methodName + " return type invalid, returning failed response");
                    return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
                    
                }

                return RpcResponseStatus.Success(result);
            });
        }

        public void RegisterCustomMethod<TResponse>(string methodName, Func<TResponse> handler)
            where TResponse : class, IMessage, new()
        {
            // The incoming request is ignored; this overload suits methods that take no arguments.
            RpcManager.RegisterRpc(methodName, _ =>
            {
                var response = handler();

                if (response != null)
                    return RpcResponseStatus.Success(response);

                LogManager.InternalLogger.Error("APRPCServer: Custom method " + methodName + " return type invalid, returning failed response");
                return RpcResponseStatus.Fail(RpcStatusCode.RemoteHandlerThrowed);
            });
        }

        /// <summary>
        /// Passes true and a null third argument to the manager; any non-OK status becomes a
        /// TelririaProgrammerException without the Bluetooth error detail.
        /// </summary>
        public async Task CallRPCFast(string rpcName, IMessage data = null)
        {
            try
            {
                LogManager.InternalLogger.DebugFormat("Calling RPC named {0}", rpcName);

                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                var result = await RpcManager.CallRpc(rpcName, data, null, true)
                    .ConfigureAwait(continueOnCapturedContext: false);

                // Unlike the other call methods, this path never checks GetErrorMessage, so a
                // failure always becomes a plain TelririaProgrammerException.
                if (!result.IsOk)
                {
                    throw new TelririaProgrammerException(
                        $"The RPC {rpcName} failed: {result.StatusCode}");
                }

                LogManager.InternalLogger.DebugFormat("RPC {2} returned {0}. Status code: {1}", result.IsOk,
                    result.StatusCode, rpcName);
            }
            catch (Exception ex)
            {
                // Every exception is logged here, including cancellation, and then rethrown with
                // its original stack trace.
                LogManager.PublicLogger.Error("Exception during " + rpcName + " request!", ex);
                throw;
            }
        }

        public async Task CallRPCWrappingBLEError(string rpcName, IMessage data = null, bool fast = false, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
        {
            // The fast path ignores ct, so a cancellation request has no effect on this call.
            if (fast)
            {
                await CallRPCFast(rpcName, data).ConfigureAwait(continueOnCapturedContext: false);
                return;
            }

            try
            {
                LogManager.InternalLogger.DebugFormat("Calling RPC named {0}", rpcName);

                RpcResponseStatus result = await RpcManager.CallRpcAsync(rpcName, data, ct)
                    .ConfigureAwait(continueOnCapturedContext: false);

                if (!result.IsOk)
                {
                    // When the failed status carries an ErrorMessage, it is raised as a Bluetooth
                    // exception; otherwise only the status code is reported.
                    ErrorMessage errorMessage = result.GetErrorMessage();
                    if (errorMessage != null) throw new TelririaProgrammerBluetoothException(errorMessage);

                    throw new TelririaProgrammerException(
                        $"The RPC {rpcName} failed: {result.StatusCode}");
                }

                LogManager.InternalLogger.DebugFormat("RPC {3} returned {0}. Status code: {1}, Optional error: {2}",
                    result.IsOk, result.StatusCode, result.GetErrorMessage(), rpcName);
            }
            catch (Exception e)
            {
                // The types are compared exactly, so only these two cancellation types skip
                // logging; they are still rethrown.
                if (e.GetType() != typeof(System.OperationCanceledException) &&
                    e.GetType() != typeof(System.Threading.Tasks.TaskCanceledException))
                    LogManager.PublicLogger.Error("Exception during " + rpcName + " request!", e);
                throw;
            }
        }

        public async Task<T> CallRPCWrappingBLEError<T>(string rpcName, IMessage data = null) where T : class, IMessage, new()
        {
            try
            {
                LogManager.InternalLogger.DebugFormat("Calling RPC named {0}", rpcName);
                
                // No cancellation token is passed, and this overload has no fast option.
                var result = await RpcManager.CallRpcAsync(rpcName, data)
                    .ConfigureAwait(continueOnCapturedContext: false);

                if (!result.IsOk)
                {
                    var errorMessage = result.GetErrorMessage();
                    if (errorMessage != null) throw new TelririaProgrammerBluetoothException(errorMessage);
                    
                    throw new TelririaProgrammerException(
                        $"The RPC {rpcName} failed: {result.StatusCode}");
                }

                LogManager.InternalLogger.DebugFormat("RPC {3} returned {0}. Status code: {1}, Optional error: {2}",
                    result.IsOk, result.StatusCode, result.GetErrorMessage(), rpcName);

                // Reached only on an OK status; GetData<T> converts the response payload to the
                // requested message type.
                return result.GetData<T>();
            }
            catch (Exception e)
            {
                // Unlike the non-generic overload, cancellation exceptions are logged here as
                // well.
                LogManager.PublicLogger.Error("Exception during " + rpcName + " request!", e);
                throw;
            }
        }
    }
}
