/*
 * Sends client requests through a relay, each one wrapped in an RpcHeader with a new Guid and
 * addressed either to "Server" or to this channel's HostName. Synchronous calls go through Process
 * and read the reply's Data, sometimes parsing it as a typed response message. Asynchronous sends
 * hand a private ClientResult to BeginProcess as state. ClientSendCallback then calls EndProcess
 * and stores the data or the error in that result, and the matching End method collects it. The
 * name-based constructors read the "rpcSettings" section and fail with
 * ConfigurationErrorsException when the section or the named client entry is absent.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;

using Zenrovio.Rpc.Messages;
using Zenrovio.Rpc.Config;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// Calling side of the relay; requests addressed to "Server" go to the relay itself, others to
	/// HostName.
	/// </summary>
	public class ClientChannel : BaseChannel
	{
	    #region Constructors
		/// <summary>
		/// Every constructor passes MessageType.Request to the base, which marks the headers this
		/// channel sends as requests.
		/// </summary>
		public ClientChannel(string address, string hostName)
            : base(address, hostName, MessageType.Request)
		{
		}

        /// <summary>
        /// Settings are copied from the given channel after the base constructor has stored the
        /// address and host name passed here; which values carry over is decided by the base
        /// CopyFrom.
        /// </summary>
        public ClientChannel(string address, string hostName, ClientChannel settingsChannel)
            : base(address, hostName, MessageType.Request)
		{
            this.CopyFrom(settingsChannel);
		}

        /// <summary>
        /// A HostChannel source goes through the CopyFrom(HostChannel) overload below, which only
        /// calls the base copy, so the host's WebExceptionRetryDelay is not carried over.
        /// </summary>
        public ClientChannel(string address, string hostName, HostChannel settingsChannel)
            : base(address, hostName, MessageType.Request)
        {
            this.CopyFrom(settingsChannel);
        }

        /// <summary>
        /// Initialize receives null for the address and host name here, unlike the overload at 59,
        /// which passes the caller's values.
        /// </summary>
        public ClientChannel(string name)
            : base(MessageType.Request)
        {
            // The cast assumes the section handler returns Settings; a section of another type
            // throws InvalidCastException before the null check is reached.
            var settings = (Settings)ConfigurationManager.GetSection("rpcSettings");
            if (settings == null)
            {
                throw new ConfigurationErrorsException("the config section 'rpcSettings' does not exist.");
            }
            var config = settings.Clients[name];
            if (config == null)
            {
                throw new ConfigurationErrorsException(
                    String.Format(CultureInfo.InvariantCulture,
                        "A client with the name '{0}' does not exist in the clients list.", name));
            }
            this.Initialize(config, null, null);
            // These assignments run after Initialize, so the entry's Timeout and UserAgent win
            // over any values Initialize set.
            this.Timeout = config.Timeout;
            this.UserAgent = config.UserAgent;
        }

        public ClientChannel(string address, string hostName, string name)
            : base(MessageType.Request)
        {
            var settings = (Settings)ConfigurationManager.GetSection("rpcSettings");
            if (settings == null)
            {
                throw new ConfigurationErrorsException("the config section 'rpcSettings' does not exist.");
            }
            var config = settings.Clients[name];
            if (config == null)
            {
                throw new ConfigurationErrorsException(
                    String.Format(CultureInfo.InvariantCulture,
                        "A client with the name '{0}' does not exist in the clients list.", name));
            }
            // Same order as the name-only constructor: Initialize first, then Timeout and
            // UserAgent from the entry.
            this.Initialize(config, address, hostName);
            this.Timeout = config.Timeout;
            this.UserAgent = config.UserAgent;
        }
	    #endregion

	    #region Public
        /// <summary>
        /// Gets the server ping time in milliseconds
        /// </summary>
        /// <returns>The server ping time in milliseconds</returns>
        public double PingServer()
        {
            // The measured time covers the whole Process round trip; if Process throws, the
            // exception propagates and no time is returned, which WaitForHost relies on.
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            var header = new RpcHeader(Guid.NewGuid(), "Server", "Ping", MessageType.Request, null);
            this.Process(header);
            stopwatch.Stop();
            return stopwatch.Elapsed.TotalMilliseconds;
        }

        /// <summary>
        /// Gets the host ping time in milliseconds
        /// </summary>
        /// <returns>The host ping time in milliseconds</returns>
        public double PingHost()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            // HostChannel answers a "Ping" itself with "Ping.Response" and no data, so this
            // measures relay plus host turnaround without involving MessageReceived handlers.
            var header = new RpcHeader(Guid.NewGuid(), HostName, "Ping", MessageType.Request, null);
            this.Process(header);
            stopwatch.Stop();
            return stopwatch.Elapsed.TotalMilliseconds;
        }

        public bool WaitForHost(int seconds, bool throwException)
        {
            // Ten attempts per second, about 0.1 s apart plus ping time: 30 gives 300 attempts.
            // Values under 1 give no attempts and return true.
            int total = seconds * 10;
            // Counting from 1 lets x == total mark the final attempt; with seconds = 2, total is
            // 20, so 19 failures each sleep 100 ms and the 20th throws or returns false.
            for (int x = 1; x <= total; x++)
            {
                try
                {
                    this.PingHost();
                    return true;
                }
                catch (HostNotConnectedException)
                {
                    // Only the last failed attempt throws or returns false; other exceptions
                    // propagate at once.
                    if (x == total)
                    {
                        if (throwException)
                        {
                            // A bare throw rethrows the last HostNotConnectedException with its
                            // stack trace intact.
                            throw;
                        }

                        return false;
                    }
                    // The sleep happens only after a failure that is not the last one, so a final
                    // failure returns at once.
                    Thread.Sleep(100);
                }
            }

            // Reached only when no attempt was made, which reports success without pinging.
            return true;
        }

        public string[] GetConnectedHosts()
        {
            var header = new RpcHeader(Guid.NewGuid(), "Server", "GetConnectedHosts", MessageType.Request, null);
            var response = this.Process(header);
            // The reply's Data is parsed as a GetConnectedHostsResponse, and its host list is
            // copied into a new array for the caller.
            var responseMessage = GetConnectedHostsResponse.ParseFrom(response.Data);
            return responseMessage.ConnectedHostList.ToArray();
        }

        public bool IsHostConnected(string hostName)
        {
            var builder = IsHostConnectedRequest.CreateBuilder();
            builder.SetHostName(hostName);
            // The host name being asked about travels in the serialized request payload, while the
            // header is addressed to "Server"; it need not be this channel's own HostName.
            var header = new RpcHeader(Guid.NewGuid(), "Server", "IsHostConnected", MessageType.Request, builder.Build().ToByteArray());
            var response = this.Process(header);
            var responseMessage = IsHostConnectedResponse.ParseFrom(response.Data);
            return responseMessage.Value;
        }

        public ServerData GetServerData()
        {
            var header = new RpcHeader(Guid.NewGuid(), "Server", "GetServerData", MessageType.Request, null);
            var response = this.Process(header);
            // The parsed server reply is wrapped in ServerData before it is returned.
            return new ServerData(GetServerDataResponse.ParseFrom(response.Data));
        }

        public Version GetServerAssemblyVersion(string assemblyName)
        {
            var builder = GetAssemblyVersionRequest.CreateBuilder();
            builder.SetAssemblyName(assemblyName);
            var header = new RpcHeader(Guid.NewGuid(), "Server", "GetAssemblyVersion", MessageType.Request,
                builder.Build().ToByteArray());
            var response = this.Process(header);
            var responseMessage = GetAssemblyVersionResponse.ParseFrom(response.Data);

            return new Version(responseMessage.AssemblyVersion);
        }

        public Version GetHostAssemblyVersion(string assemblyName)
        {
            var builder = GetAssemblyVersionRequest.CreateBuilder();
            builder.SetAssemblyName(assemblyName);
            // Addressed to HostName, so the version comes from the assemblies loaded in the host's
            // application domain rather than the relay's.
            var header = new RpcHeader(Guid.NewGuid(), HostName, "GetAssemblyVersion", MessageType.Request,
                builder.Build().ToByteArray());
            var response = this.Process(header);
            var responseMessage = GetAssemblyVersionResponse.ParseFrom(response.Data);

            return new Version(responseMessage.AssemblyVersion);
        }
	    #endregion

	    #region Sync Methods

        public byte[] SendToServer(string operation, byte[] data)
        {
            // The reply's Data is returned unchanged, with no decoding.
            var requestHeader = new RpcHeader(Guid.NewGuid(), "Server", operation, MessageType.Request, data);
            var responseHeader = this.Process(requestHeader);
            return responseHeader.Data;
        }

        public string SendToServer(string operation, string data)
        {
            byte[] bytes = null;
            // Null and empty strings are both sent as no data.
            if (!String.IsNullOrEmpty(data))
            {
                bytes = Encoding.UTF8.GetBytes(data);
            }

            // The operation name is sent as given; the receiver decides whether it is supported.
            var requestHeader = new RpcHeader(Guid.NewGuid(), "Server", operation, MessageType.Request, bytes);
            var responseHeader = this.Process(requestHeader);
            // Data on a parsed header is an empty array when unset, so an empty reply normally
            // returns an empty string.
            if (responseHeader.Data == null)
            {
                return null;
            }
            // The reply bytes are decoded as UTF-8, matching the encoding used for the request.
            return Encoding.UTF8.GetString(responseHeader.Data);
        }

        public byte[] SendToHost(string operation, byte[] data)
        {
            var requestHeader = new RpcHeader(Guid.NewGuid(), HostName, operation, MessageType.Request, data);
            var responseHeader = this.Process(requestHeader);
            return responseHeader.Data;
        }

        /// <summary>
        /// Mirrors the string overload of SendToServer but is addressed to HostName, with the same
        /// null and empty handling in both directions.
        /// </summary>
        public string SendToHost(string operation, string data)
        {
            byte[] bytes = null;
            if (!String.IsNullOrEmpty(data))
            {
                bytes = Encoding.UTF8.GetBytes(data);
            }

            var requestHeader = new RpcHeader(Guid.NewGuid(), HostName, operation, MessageType.Request, bytes);
            var responseHeader = this.Process(requestHeader);
            if (responseHeader.Data == null)
            {
                return null;
            }
            return Encoding.UTF8.GetString(responseHeader.Data);
        }
		#endregion

		#region Async Methods

        public IAsyncResult BeginSendToServer(string operation, byte[] data, AsyncCallback callback, object state)
        {
            // The caller's callback and state are kept in ClientResult, while BeginProcess gets
            // ClientSendCallback with the ClientResult as its state, so the caller's callback
            // fires from SetCompleted.
            var result = new ClientResult(callback, state);
            var requestHeader = new RpcHeader(Guid.NewGuid(), "Server", operation, MessageType.Request, data);
            this.BeginProcess(requestHeader, new AsyncCallback(ClientSendCallback), result);
            // Returned before the exchange finishes; CompletedSynchronously is false.
            return result;
        }

        public byte[] EndSendToServer(IAsyncResult result)
        {
            // The cast requires an IAsyncResult returned by BeginSendToServer or BeginSendToHost;
            // GetResponse blocks until the callback has stored a result.
            return ((ClientResult)result).GetResponse();
        }

        public IAsyncResult BeginSendToHost(string operation, byte[] data, AsyncCallback callback, object state)
        {
            var result = new ClientResult(callback, state);
            var requestHeader = new RpcHeader(Guid.NewGuid(), HostName, operation, MessageType.Request, data);
            this.BeginProcess(requestHeader, new AsyncCallback(ClientSendCallback), result);
            return result;
        }

        public byte[] EndSendToHost(IAsyncResult result)
        {
            return ((ClientResult)result).GetResponse();
        }
        #endregion

		#region Callback
        /// <summary>
        /// Any failure in EndProcess is stored and rethrown from GetResponse instead of escaping
        /// the callback.
        /// </summary>
        private void ClientSendCallback(IAsyncResult result)
        {
            // This is the ClientResult passed as state at 252 or 265.
            var clientResult = (ClientResult)result.AsyncState;
            try
            {
                var responseHeader = this.EndProcess(result);
                // SetCompleted also runs the caller's callback, so that callback executes inside
                // this try block.
                clientResult.SetCompleted(responseHeader.Data, null);
            }
            catch (Exception ex)
            {
                clientResult.SetCompleted(null, ex);
            }
        }

        /// <summary>
        /// Completion slot for async sends; the wait handle is created only if someone waits before
        /// completion.
        /// </summary>
        private class ClientResult : IAsyncResult
        {
            private object _state;
            /// <summary>
            /// Created lazily in AsyncWaitHandle; it stays null if nobody waits before completion.
            /// </summary>
            private System.Threading.ManualResetEvent _waitHandle;
            /// <summary>
            /// Volatile so that IsCompleted can be read without taking the lock.
            /// </summary>
            private volatile bool _isCompleted;
            private readonly object _lock = new object();
            private byte[] _response;
            private Exception _error;
            private AsyncCallback _callback;

            public ClientResult(AsyncCallback callback, object state)
            {
                _state = state;
                _callback = callback;
            }

            public object AsyncState
            {
                get { return _state; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get
                {
                    // The lock pairs with the one in SetCompleted, so a handle is either created
                    // already signalled or is signalled by SetCompleted, never missed.
                    lock (_lock)
                    {
                        if (_waitHandle == null)
                        {
                            // The handle starts signalled when completion has already happened, so
                            // a late waiter does not block.
                            _waitHandle = new ManualResetEvent(_isCompleted);
                        }
                        return _waitHandle;
                    }
                }
            }

            public bool CompletedSynchronously
            {
                // Completion is always reported from a callback, never inline from the Begin call.
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return _isCompleted; }
            }

            public void SetCompleted(byte[] response, Exception ex)
            {
                // The flag is set before the handle is signalled so waiters that wake see the
                // stored result.
                _response = response;
                _error = ex;

                // Releasing the lock publishes the response and error written just above to any
                // thread that then sees _isCompleted.
                lock (_lock)
                {
                    _isCompleted = true;
                    if (_waitHandle != null)
                    {
                        _waitHandle.Set();
                    }
                }

                if (_callback != null)
                {
                    // The caller's callback runs on the completing thread after the handle has
                    // been signalled, so it may call EndSend without blocking.
                    _callback(this);
                }
            }

            public byte[] GetResponse()
            {
                if (!this.IsCompleted)
                {
                    // A wait is needed only when the result is not yet in; reading the handle
                    // creates it if needed.
                    this.AsyncWaitHandle.WaitOne();
                }

                // The handle is closed once the result has been collected.
                lock (_lock)
                {
                    if (_waitHandle != null)
                    {
                        _waitHandle.Close();
                    }
                }

                // A stored error takes precedence over any response, and the response is then not
                // returned.
                if (_error != null)
                {
                    // Rethrowing the stored exception replaces its original stack trace.
                    throw _error;
                }

                return _response;
            }
        }
        #endregion

        /// <summary>
        /// Gives the base class the channel kind, "Client" here and "Host" in HostChannel.
        /// </summary>
        protected override string ChannelType
        {
            get { return "Client"; }
        }

        /// <summary>
        /// Both CopyFrom overloads only delegate to the base copy; nothing client-specific is
        /// added.
        /// </summary>
        public void CopyFrom(ClientChannel channel)
        {
            base.CopyFrom(channel);
        }

        public void CopyFrom(HostChannel channel)
        {
            base.CopyFrom(channel);
        }
	}
}
