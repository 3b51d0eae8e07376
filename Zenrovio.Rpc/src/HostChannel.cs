/*
 * Runs the host side of an RPC link as a loop of asynchronous calls. Start sends a
 * "BeginListening" header through BaseChannel's BeginProcess, and the completion callback,
 * ProcessRequest, reads the next request header. Ping, Heartbeat and GetAssemblyVersion are
 * answered directly; other operations go to MessageReceived subscribers, who fill in the response.
 * Each reply goes out through the same BeginProcess call, so sending one response is also how the
 * channel waits for the next request. State gates the loop: every resend checks it, and Stop and
 * Dispose set it to Stopped before telling the server the host is leaving. Failures are logged and
 * raised through Error; header failures, and web failures other than cancellations and timeouts,
 * also pause WebExceptionRetryDelay seconds before listening resumes.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Threading;
using Zenrovio.Framework.Logging;
using Zenrovio.Rpc.Config;
using Zenrovio.Rpc.Messages;

namespace Zenrovio.Rpc
{
	public class HostChannel : BaseChannel
	{
		/// <summary>
		/// One static logger is shared by every HostChannel instance.
		/// </summary>
		private static readonly IBasicLog _log =
			BasicLogManager.GetLogger(typeof(HostChannel));

        public event ErrorEventHandler Error;
        public event HostMessageReceivedEventHandler MessageReceived;
        public event HostStateChangedEventHandler StateChanged;

		/// <summary>
		/// The retry delay is in seconds, so 5 makes ProcessRequest sleep 5000 ms after a reported
		/// web or header failure.
		/// </summary>
		public HostChannel(string address, string hostName)
            : base(address, hostName, MessageType.Response)
		{
            State = OperationState.Stopped;
            this.WebExceptionRetryDelay = 5;
		}

		/// <summary>
		/// Only the base settings are copied from a ClientChannel, so WebExceptionRetryDelay keeps
		/// its default of 0 and failures are retried with no pause unless it is set later.
		/// </summary>
		public HostChannel(string address, string hostName, ClientChannel settingsChannel)
            : base(address, hostName, MessageType.Response)
		{
            State = OperationState.Stopped;
            this.CopyFrom(settingsChannel);
		}

        /// <summary>
        /// Copies the base settings and also the retry delay of the given host channel.
        /// </summary>
        public HostChannel(string address, string hostName, HostChannel settingsChannel)
            : base(address, hostName, MessageType.Response)
        {
            State = OperationState.Stopped;
            this.CopyFrom(settingsChannel);
        }

        /// <summary>
        /// Looks up the named host entry in the "rpcSettings" configuration section and throws
        /// ConfigurationErrorsException if the section or the entry is missing. Null address and
        /// host name are passed to Initialize, so their handling is left to the base Initialize.
        /// </summary>
        public HostChannel(string name)
            : base(MessageType.Response)
        {
            var settings = (Settings)ConfigurationManager.GetSection("rpcSettings");
            if (settings == null)
            {
                throw new ConfigurationErrorsException("the config section 'rpcSettings' does not exist.");
            }
            var config = settings.Hosts[name];
            if (config == null)
            {
                throw new ConfigurationErrorsException(
                    String.Format(CultureInfo.InvariantCulture,
                        "A host with the name '{0}' does not exist in the hosts list.", name));
            }
            this.Initialize(config, null, null);
            this.State = OperationState.Stopped;
            this.Timeout = config.Timeout;
            this.UserAgent = config.UserAgent;
            this.WebExceptionRetryDelay = config.WebExceptionRetryDelay;
        }

        /// <summary>
        /// Does the same configuration lookup as the name-only constructor, but passes the given
        /// address and host name to Initialize.
        /// </summary>
        public HostChannel(string address, string hostName, string name)
            : base(MessageType.Response)
        {
            var settings = (Settings)ConfigurationManager.GetSection("rpcSettings");
            if (settings == null)
            {
                throw new ConfigurationErrorsException("the config section 'rpcSettings' does not exist.");
            }
            var config = settings.Hosts[name];
            if (config == null)
            {
                throw new ConfigurationErrorsException(
                    String.Format(CultureInfo.InvariantCulture,
                        "A host with the name '{0}' does not exist in the hosts list.", name));
            }
            this.Initialize(config, address, hostName);
            this.State = OperationState.Stopped;
            this.Timeout = config.Timeout;
            this.UserAgent = config.UserAgent;
            this.WebExceptionRetryDelay = config.WebExceptionRetryDelay;
        }

        public OperationState State { get; private set; }

        /// <summary>
        /// Seconds to pause after a reported failure; ProcessRequest multiplies it by 1000 for
        /// Thread.Sleep.
        /// </summary>
        public int WebExceptionRetryDelay { get; set; }

        /// <summary>
        /// The cast requires a HostConfig; any other BaseConfig type throws InvalidCastException.
        /// </summary>
        protected override void Initialize(BaseConfig config, string address, string hostName)
        {
            base.Initialize(config, address, hostName);
            this.Timeout = ((HostConfig)config).Timeout;
        }

        protected override string ChannelType
        {
            get { return "Host"; }
        }

        /// <summary>
        /// A second call while started does nothing. State must become Started before
        /// BeginListening, because SendResponse returns early while the channel is Stopped.
        /// </summary>
        public void Start()
        {
            if (this.State == OperationState.Started)
            {
                return;
            }

			LogInfo(String.Format(CultureInfo.InvariantCulture, "Starting '{0}' host message pump...", HostName));
            this.State = OperationState.Started;
            this.OnStateChanged(new HostStateChangedEventArgs(this, this.State));
            this.BeginListening();
        }
        
        /// <summary>
        /// State is set to Stopped first so that callbacks still in flight see it and do not
        /// restart listening. Outstanding requests are then aborted, and the server is told the
        /// host is leaving.
        /// </summary>
        public void Stop()
        {
            if (this.State == OperationState.Stopped)
            {
                return;
            }

            this.State = OperationState.Stopped;
			LogInfo(String.Format(CultureInfo.InvariantCulture, "Stopping '{0}' host message pump...", HostName));
            this.AbortRequests();
            this.DisconnectHost();
            this.OnStateChanged(new HostStateChangedEventArgs(this, this.State));
        }

        /// <summary>
        /// Listening means sending an empty response header with a fresh request id and the
        /// operation "BeginListening"; its completion delivers the next request.
        /// </summary>
        private void BeginListening()
        {
            this.SendResponse(new RpcHeader(Guid.NewGuid(), HostName, "BeginListening", MessageType.Response, null, null));
        }

        /// <summary>
        /// Returns early once stopped. If starting the call throws, the error is only logged and no
        /// callback follows, so the loop ends there.
        /// </summary>
        private void SendResponse(RpcHeader responseHeader)
        {
            if (this.State == OperationState.Stopped)
            {
                return;
            }

            try
            {
                // The outgoing header travels as the async state, and ProcessRequest runs when the
                // call completes.
                this.BeginProcess(responseHeader, new AsyncCallback(ProcessRequest), responseHeader);
            }
            catch (Exception ex)
            {
                var msg = String.Format(CultureInfo.InvariantCulture, "An error occurred sending a response: {0}", ex);
				LogError(msg);
            }
        }

        /// <summary>
        /// Completion callback of the listen loop. Most paths end by sending a response or by
        /// calling BeginListening while Started, which keeps one call outstanding at a time.
        /// </summary>
        private void ProcessRequest(IAsyncResult result)
        {
            try
            {
                var state = (RpcHeader)result.AsyncState;
                var requestHeader = this.EndProcess(result);
                // A null header means no request arrived, so listening resumes if the channel is
                // still started.
                if (requestHeader == null)
                {
                    if (this.State == OperationState.Started)
                    {
                        this.BeginListening();
                    }
                    return;
                }

                switch (requestHeader.Operation)
                {
                    // Health checks are answered with the same request id, the operation name plus
                    // ".Response" and no data, for example "Ping" becomes "Ping.Response".
                    case "Ping":
                    case "Heartbeat":
                        if (this.State == OperationState.Started)
                        {
                            this.SendResponse(new RpcHeader(requestHeader.RequestId, requestHeader.HostName,
                                requestHeader.Operation + ".Response", MessageType.Response, null));
                        }
                        return;
                    case "GetAssemblyVersion":
                        var versionRequest = GetAssemblyVersionRequest.ParseFrom(requestHeader.Data);
                        Version version = this.GetAssemblyVersion(versionRequest.AssemblyName);
                        var versionResponse = GetAssemblyVersionResponse.CreateBuilder();
                        versionResponse.SetAssemblyVersion(version.ToString());
                        this.SendResponse(new RpcHeader(requestHeader.RequestId, requestHeader.HostName,
                            requestHeader.Operation + ".Response", MessageType.Response, versionResponse.Build().ToByteArray()
                            ));
                        return;
                }

                // Every other operation is handed to MessageReceived subscribers, which run
                // synchronously on this callback thread.
                var e = new HostMessageReceivedEventArgs(this, requestHeader);
                try
                {
                    Exception error = null;
                    this.OnMessageReceived(e);
                    // If no subscriber responded, a NotSupportedException is logged and raised
                    // through Error and becomes the response error. An error that the handler set
                    // on e replaces it in the response.
                    if (!e.Responded)
                    {
                        error = new NotSupportedException(String.Format(CultureInfo.InvariantCulture,
                            "The operation '{0}' is not supported by the host.", requestHeader.Operation));
                        this.LogError(error.Message);
                        this.OnError(new ErrorEventArgs(error));
                    }
                    if (e.Error != null)
                    {
                        error = e.Error;
                        this.LogError(error.Message);
                    }
                    // The response carries e.Response, which may be null, together with the chosen
                    // error. Sending it also starts the wait for the next request.
                    this.SendResponse(new RpcHeader(requestHeader.RequestId, requestHeader.HostName,
                        requestHeader.Operation + ".Response", MessageType.Response, e.Response, error
                        ));
                }
                catch (Exception ex)
                {
                    // since an operation the server calls can initiate a dispose this exception
                    // catch can be triggered by normal operations.
                    if (IsDisposing)
                    {
                        return;
                    }

                    // An exception thrown by a handler is logged with its message, type and stack
                    // trace, and it is returned to the caller as the response error.
                    this.LogError(ex.Message);
                    this.LogError("Exception Type: " + ex.GetType().ToString());
                    this.LogError(ex.StackTrace);
                    this.SendResponse(new RpcHeader(requestHeader.RequestId, requestHeader.HostName,
                        requestHeader.Operation + ".Response", MessageType.Response, null, ex));
                }

                // A handler can ask for disposal; it happens only after the response has been
                // sent.
                if (e.DisposeChannel)
                {
                    this.Dispose();
                }
            }
            catch (WebException ex)
            {
                // Cancelled requests, such as those aborted by Stop, and timeouts are neither
                // logged, reported nor delayed; only the relisten check below applies to them.
                if (ex.Status != WebExceptionStatus.RequestCanceled && ex.Status != WebExceptionStatus.Timeout)
                {
                    this.LogError(String.Format(CultureInfo.InvariantCulture, "Error: {0}", ex));
                    this.OnError(new ErrorEventArgs(ex));
                    Thread.Sleep(WebExceptionRetryDelay * 1000);
                }

                if (this.State == OperationState.Started)
                {
                    this.BeginListening();
                }
            }
            catch (HeaderException ex)
            {
                this.LogError(String.Format(CultureInfo.InvariantCulture, "Error: {0}", ex));
                this.OnError(new ErrorEventArgs(ex));
                Thread.Sleep(this.WebExceptionRetryDelay*1000);
                if (this.State == OperationState.Started)
                {
                    this.BeginListening();
                }
            }
            catch (InvalidOperationException ex)
            {
                // These errors are reported only while the channel is not stopped, so ones raised
                // during shutdown pass silently.
                if (State != OperationState.Stopped)
                {
                    this.LogError(String.Format(CultureInfo.InvariantCulture, "Error: {0}", ex));
                    this.OnError(new ErrorEventArgs(ex));
                }

                if (this.State == OperationState.Started)
                {
                    this.BeginListening();
                }
            }
            catch (Exception ex)
            {
                this.LogError(String.Format(CultureInfo.InvariantCulture, "Error: {0}", ex));
                this.OnError(new ErrorEventArgs(ex));
                if (this.State == OperationState.Started)
                {
                    this.BeginListening();
                }
            }
        }

        /// <summary>
        /// Sends a "DisconnectHost" request naming this host, addressed to "Server", with Timeout
        /// set to 0 for this one call. Any failure is swallowed, and the finally block restores the
        /// previous Timeout.
        /// </summary>
        private void DisconnectHost()
        {
            int tempTimeout = this.Timeout;
            try
            {
                this.Timeout = 0;
                var request = DisconnectHostRequest.CreateBuilder();
                request.SetHostName(HostName);
                var headerRequest = new RpcHeader(Guid.NewGuid(), "Server", "DisconnectHost",
                    MessageType.Request, request.Build().ToByteArray());
                this.Process(headerRequest);
            }
            catch (Exception)
            {
                // could not communicate with the server... ignore
            }
            finally
            {
                this.Timeout = tempTimeout;
            }
        }

        private Version GetAssemblyVersion(string assemblyName)
        {
            var version = new Version("0.0.0.0");
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == assemblyName)
                {
                    version = assembly.GetName().Version;
                    break;
                }
            }
            return version;
        }

        public virtual void OnMessageReceived(HostMessageReceivedEventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe that happens between the
            // null check and the call cannot cause a NullReferenceException.
            var handler = MessageReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnError(ErrorEventArgs e)
        {
            var handler = Error;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public virtual void OnStateChanged(HostStateChangedEventArgs e)
        {
            var handler = StateChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Only the base settings are copied; WebExceptionRetryDelay is left unchanged.
        /// </summary>
        public void CopyFrom(ClientChannel channel)
        {
            base.CopyFrom(channel);
        }

        public void CopyFrom(HostChannel channel)
        {
            base.CopyFrom(channel);
            this.WebExceptionRetryDelay = channel.WebExceptionRetryDelay;
        }

        private void LogInfo(string message)
        {
            _log.Info(message);
        }

        private void LogError(string message)
        {
            _log.Error(message);
        }

        /// <summary>
        /// Marks the channel as stopped so the loop does not restart, notifies the server, then
        /// disposes the base. Unlike Stop, it does not abort requests or raise StateChanged.
        /// </summary>
        public override void Dispose()
        {
            this.State = OperationState.Stopped;
            this.DisconnectHost();
            base.Dispose();
        }
    }
}
