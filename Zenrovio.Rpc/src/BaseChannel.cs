using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Threading;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using Zenrovio.Framework.Logging;
using Zenrovio.Rpc.Config;
using Google.ProtocolBuffers;

namespace Zenrovio.Rpc
{
	/// <summary>
	/// A base RPC channel.
	/// </summary>
	public abstract class BaseChannel : IDisposable
	{
		private static ulong _networkCount = 0;

		/// <summary>
		/// Occurs when the channel is disposed.
		/// </summary>
		public event EventHandler Disposed;

		/// <summary>
		/// Occurs when data is transfered.
		/// </summary>
		public event DataTransferEventHandler DataTransfer;

		public static object _lock = new object();
		private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(BaseChannel));
		private MessageType _messageType;
		private MessageType _oppositeMessageType;
		private List<HttpWebRequest> _requests;

		/// <summary>
		/// Gets the channel type.
		/// </summary>
		protected abstract string ChannelType
		{
			get;
		}

		static BaseChannel()
		{
			var descriptor = Messages.Messages.Descriptor;
		}

		/// <summary>
		/// Initializes a new instance of the BaseChannel class.
		/// </summary>
		/// <param name="messageType">The message type. Either a Request or Response.</param>
		public BaseChannel(string address, string hostName, MessageType messageType)
		{
			this.Address = address;
			this.Timeout = 10;
			this.HostName = hostName;
			this.UserName = string.Empty;
			this.Password = string.Empty;
			this.KeepAlive = true;
			this.ConnectionPoolLimit = 20;
			this.ProxySettings = new NetworkProxySettings();

			_messageType = messageType;
			_requests = new List<HttpWebRequest>();

			if (messageType == MessageType.Request)
				_oppositeMessageType = MessageType.Response;
			else
				_oppositeMessageType = MessageType.Request;
		}

        public BaseChannel(MessageType messageType)
        {
            _messageType = messageType;
            _requests = new List<HttpWebRequest>();

            if (messageType == MessageType.Request)
                _oppositeMessageType = MessageType.Response;
            else
                _oppositeMessageType = MessageType.Request;
        }

		/// <summary>
		/// Initializes the channel with the given BaseConfig.
		/// </summary>
		/// <param name="config">The BaseConfig object.</param>
		protected virtual void Initialize(BaseConfig config, string address, string hostName)
		{
            if (!string.IsNullOrEmpty(address))
                this.Address = address;
            else
                this.Address = config.Address;

            if (!string.IsNullOrEmpty(hostName))
                this.HostName = hostName;
            else if (string.IsNullOrEmpty(config.HostName))
                this.HostName = Guid.NewGuid().ToString();
            else
                this.HostName = config.HostName;

			this.UserName = config.UserName;
			this.Password = config.Password;
			this.KeepAlive = config.KeepAlive;
			this.ConnectionPoolLimit = config.ConnectionPoolLimit;
			this.ProxySettings = new NetworkProxySettings();

            if (config.ProxySettings != null)
            {
                this.ProxySettings.CopyFrom(config.ProxySettings);
            }
		}

		/// <summary>
		/// Gets the channel address.
		/// </summary>
		public string Address
		{
			get; private set;
		}

		/// <summary>
		/// Gets the channel host name. Each channel should have a unique host name.
		/// </summary>
		public string HostName
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets a custom user name used for authenication.
		/// </summary>
		public string UserName
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a custom password used for authentication.
		/// </summary>
		public string Password
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the time (in seconds) to wait for a response.
		/// </summary>
		public int Timeout
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a custom user agent.
		/// </summary>
		public string UserAgent
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the network proxy settings
		/// </summary>
		public NetworkProxySettings ProxySettings
		{
			get; private set;
		}

		/// <summary>
		/// Gets or sets whether the request should attempt to persist the connection.
		/// </summary>
		public bool KeepAlive
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the maximum number of HTTP connections allowed to a server.
		/// </summary>
		public int ConnectionPoolLimit
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets whether the object has been disposed.
		/// </summary>
		public bool IsDisposed
		{
			get; private set;
		}

		/// <summary>
		/// Gets whether the object is being disposed of.
		/// </summary>
		protected bool IsDisposing
		{
			get; set;
		}

		/// <summary>
		/// Gets the total number of network calls made using channels.
		/// </summary>
		public static ulong NetworkCount
		{
			get
			{
				lock (_lock)
				{
					return _networkCount;
				}
			}
		}

		/// <summary>
		/// Resets the number of network calls made using channels to 0.
		/// </summary>
		public static void ResetNetworkCount()
		{
			lock (_lock)
			{
				_networkCount = 0;
			}
		}

		private string SendType
		{
			get
			{
				if (this.ChannelType == "Client")
					return "request";
				else
					return "response";
			}
		}

		private string ReceiveType
		{
			get
			{
				if (this.ChannelType == "Client")
					return "response";
				else
					return "request";
			}
		}

		/// <summary>
		/// Starts an asynchronously process.
		/// </summary>
		/// <param name="requestHeader">The requet RpcHeader.</param>
		/// <param name="callback">The AsyncCallback method to call.</param>
		/// <param name="state">A user identifiable state object.</param>
		/// <returns>An IAsyncResult object to be passed to EndProcess.</returns>
		protected IAsyncResult BeginProcess(RpcHeader requestHeader, AsyncCallback callback, object state)
		{
			ProcessResult result = new ProcessResult(requestHeader, callback, state);
			Process(result);
			return result;
		}

		/// <summary>
		/// Ends an asynchronous process and returns the response RpcHeader.
		/// </summary>
		/// <param name="result">The IAsyncResult object received from BeginProcess.</param>
		/// <returns>The response RpcHeader.</returns>
		protected RpcHeader EndProcess(IAsyncResult result)
		{
			return ((ProcessResult)result).GetResponseHeader();
		}

		/// <summary>
		/// Processes an RPC header synchronously and returns a response RpcHeader.
		/// </summary>
		/// <param name="requestHeader">The requet RpcHeader.</param>
		/// <returns>The response RpcHeader.</returns>
		protected RpcHeader Process(RpcHeader requestHeader)
		{
			IAsyncResult result = BeginProcess(requestHeader, null, null);
			return EndProcess(result);
		}

		/// <summary>
		/// Asynchronously processes a request.
		/// </summary>
		/// <param name="processResult">A state object.</param>
		private void Process(ProcessResult processResult)
		{
			if (this.IsDisposed)
				throw new InvalidOperationException("The object is disposed.");

			HttpWebRequest webRequest;

			//Serialize the RpcHeader
			string data = processResult.RequestHeader.Serialize();

			//Get a WebRequest object
			lock (_requests)
			{
				webRequest = (HttpWebRequest)WebRequest.Create(this.Address);
				_requests.Add(webRequest);
			}

			webRequest.UserAgent = this.UserAgent;
			webRequest.Timeout = (this.Timeout == 0) ? 200 : this.Timeout * 1000;
			webRequest.ReadWriteTimeout = webRequest.Timeout;
			webRequest.Accept = "*/*";
			webRequest.Headers.Add("Data", data);
			webRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
			webRequest.ContentType = "text/plain";

			webRequest.KeepAlive = this.KeepAlive;
			webRequest.ConnectionGroupName = "RpcBaseChannel";
			webRequest.ServicePoint.ConnectionLimit = this.ConnectionPoolLimit;
			webRequest.ServicePoint.UseNagleAlgorithm = false;

			if (string.IsNullOrEmpty(this.UserName))
				webRequest.Credentials = CredentialCache.DefaultCredentials;
			else
				webRequest.Credentials = new NetworkCredential(this.UserName, this.Password);

			if (this.ProxySettings.ProxyType != ProxyType.None)
			{
				WebProxy proxy = CreateWebProxy();

				if (!string.IsNullOrEmpty(this.ProxySettings.BypassList))
					proxy.BypassList = this.ProxySettings.BypassList.Split(';');

				if (!string.IsNullOrEmpty(this.ProxySettings.UserName))
					proxy.Credentials = new NetworkCredential(this.ProxySettings.UserName, this.ProxySettings.Password);

				proxy.BypassProxyOnLocal = this.ProxySettings.BypassOnLocal;
				webRequest.Proxy = proxy;
			}

			//Send request
			try
			{
				ResultState resultState = new ResultState(webRequest, processResult);

				this.RaiseDataTransferEvent(_messageType, this, data.Length);

				if (IsDebugEnabled)
				{
					LogDebug(string.Format(
						CultureInfo.InvariantCulture,
						"{0} sent {1}:{2}{3}",
						this.ChannelType,
						this.SendType,
						Environment.NewLine,
						processResult.RequestHeader));
				}

				ThreadPool.RegisterWaitForSingleObject(webRequest.BeginGetResponse(new
					AsyncCallback(GetResponseCallback), resultState).AsyncWaitHandle,
					new WaitOrTimerCallback(TimeoutCallback), resultState, webRequest.Timeout,
					true);

				lock (_lock)
				{
					_networkCount++;
				}
			}
			catch (Exception ex)
			{
				processResult.SetCompleted(null, ex);

				if (this.IsDisposing)
					return;

				if (this.IsErrorEnabled)
				{
					LogError(
						string.Format(
							CultureInfo.InvariantCulture,
							"Error processing {0} {1} {2}: {3}",
							this.ChannelType,
							this.SendType,
							processResult.RequestHeader.RequestId,
							ex.Message));
				}
			}
		}

		private WebProxy CreateWebProxy()
		{
			if (this.ProxySettings.ProxyType == ProxyType.Automatic)
			{
				IWebProxy systemProxy = WebRequest.GetSystemWebProxy();

				WebProxy proxy = new WebProxy();
				proxy.Credentials = systemProxy.Credentials;
				
				return proxy;
			}
			else if (this.ProxySettings.ProxyType == ProxyType.Manual)
			{
				return new WebProxy(this.ProxySettings.Address, true);
			}
			else
			{
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unhandled ProxyType:{0} setting", this.ProxySettings.ProxyType));
			}
		}

		private void TimeoutCallback(object state, bool timedOut)
		{
			if (timedOut)
			{
				ResultState resultState = state as ResultState;

				if (!resultState.ProcessResult.IsCompleted)
				{
					resultState.TimedOut = true;
					resultState.WebRequest.Abort();
				}
			}
		}

		private void GetResponseCallback(IAsyncResult result)
		{
			HttpWebResponse webResponse = null;

			try
			{
				ResultState resultState = result.AsyncState as ResultState;

				lock (_requests)
				{
					_requests.Remove(resultState.WebRequest);
				}

				//Get response
				try
				{
					webResponse = (HttpWebResponse)resultState.WebRequest.EndGetResponse(result);
				}
				catch (Exception ex)
				{
					WebException webException = ex as WebException;
					if (webException != null && webException.Response != null)
						webException.Response.Close();

					if (this.IsDisposing)
					{
						resultState.ProcessResult.SetCompleted(null, null);
						return;
					}
						
					//Request timeout
					if (resultState.TimedOut)
					{
						if (this.ChannelType == "Host")
						{
							resultState.ProcessResult.SetCompleted(null, ex);
							return;			
						}
						else if (resultState.ProcessResult.RequestHeader.HostName == "Server")
						{
							ex = new WebException("The request timed out waiting for a response from the server.", WebExceptionStatus.Timeout);
						}
						else
						{
							ex = new WebException("The request timed out waiting for a response from the host.", WebExceptionStatus.Timeout);
						}
					}

					if (this.IsErrorEnabled)
					{
						LogError(
							string.Format(
								CultureInfo.InvariantCulture,
								"Error processing {0} {1} {2}: {3}",
								this.ChannelType,
								this.SendType,
								resultState.ProcessResult.RequestHeader.RequestId,
								ex.Message));
					}
					resultState.ProcessResult.SetCompleted(null, ex);
					return;
				}

				if (this.IsDisposing)
				{
					resultState.ProcessResult.SetCompleted(null, null);
					return;
				}

				string data = null;

				//Read the response
				try
				{
					using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
					{
						data = reader.ReadToEnd();
					}
				}
				catch (Exception ex)
				{
					if (this.IsErrorEnabled)
					{
						LogError(
							string.Format(
								CultureInfo.InvariantCulture,
								"Error processing {0} {1} {2}: {3}",
								this.ChannelType,
								this.ReceiveType,
								resultState.ProcessResult.RequestHeader.RequestId,
								ex.Message));
					}

					resultState.ProcessResult.SetCompleted(null, ex);
					return;
				}

				//Check for empty response
				if (string.IsNullOrEmpty(data))
				{
					if (this.IsErrorEnabled)
					{
						string error = "The message contained no header.";

						LogError(
							string.Format(
								CultureInfo.InvariantCulture,
								"Error processing {0} {1} {2}: {3}",
								this.ChannelType,
								this.ReceiveType,
								resultState.ProcessResult.RequestHeader.RequestId,
								error));
					}

					resultState.ProcessResult.SetCompleted(null, null);
					return;
				}

				this.RaiseDataTransferEvent(_oppositeMessageType, this, data.Length);

				//Deserialize the RpcHeader
				RpcHeader responseHeader = null;
				
				try
				{
					responseHeader = RpcHeader.Deserialize(data);
				}
				catch (Exception)
				{
					string error = "The header in the message could not be deserialized.";

					if (this.IsErrorEnabled)
					{
						LogError(
							string.Format(
								CultureInfo.InvariantCulture,
								"Error processing {0} {1} {2}: {3}",
								this.ChannelType,
								this.ReceiveType,
								resultState.ProcessResult.RequestHeader.RequestId,
								error));
					}

					resultState.ProcessResult.SetCompleted(null, new HeaderException(error));
					
					return;
				}
				
				//Check for exceptions
				if (responseHeader.HasError)
				{
					if (this.IsErrorEnabled)
					{
						LogError(
							string.Format(
								CultureInfo.InvariantCulture,
								"Error processing {0} {1} {2}: {3}",
								this.ChannelType,
								this.ReceiveType,
								resultState.ProcessResult.RequestHeader.RequestId,
								responseHeader.ErrorMessage));
					}
					resultState.ProcessResult.SetCompleted(null, responseHeader.GetException());
					return;
				}

				if (this.IsDebugEnabled)
				{
					LogDebug(
						string.Format(
						CultureInfo.InvariantCulture,
						"{0} received {1}:{2}{3}",
						this.ChannelType,
						this.ReceiveType,
						Environment.NewLine,
						responseHeader));
				}

				resultState.ProcessResult.SetCompleted(responseHeader, null);
			}
			finally
			{
				if (webResponse != null)
					webResponse.Close();
			}
		}

		/// <summary>
		/// Aborts all open requests.
		/// </summary>
		protected void AbortRequests()
		{
			HttpWebRequest[] requests = null;

			lock (_requests)
			{
				requests = _requests.ToArray();
				_requests.Clear();
			}

			for (int i = 0; i < requests.Length; i++)
				requests[i].Abort();
		}

		/// <summary>
		/// Raises the DataTransfered event.
		/// </summary>
		/// <param name="messageType">The message type. Either a Request or Response.</param>
		/// <param name="channel">The BaseChannel used for the data transfer.</param>
		/// <param name="length">The length, in bytes of the data that was transfered.</param>
		private void RaiseDataTransferEvent(MessageType messageType, BaseChannel channel, int length)
		{
			if (this.DataTransfer == null || length == 0)
				return;
			
			DataTransferEventArgs e = new DataTransferEventArgs(messageType, channel, length);
			ThreadStart helper = delegate()
			{
				this.OnDataTransfer(e);
			};

			helper.BeginInvoke(delegate(IAsyncResult result)
			{
				try
				{
					helper.EndInvoke(result);
				}
				catch (Exception)
				{
				}
			}, null);
		}

		/// <summary>
		/// Raises the DataTransfered event.
		/// </summary>
		/// <param name="e">A <b>DataTransferEventArgs</b> that contains the event data.</param>
		/// <remarks>
		/// Raising an event invokes the event handler through a delegate.
		/// </remarks>
		protected virtual void OnDataTransfer(DataTransferEventArgs e)
		{
			DataTransferEventHandler handler = this.DataTransfer;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the Disposed event.
		/// </summary>
		/// <param name="e">A <b>EventArgs</b> that contains the event data.</param>
		/// <remarks>
		/// Raising an event invokes the event handler through a delegate.
		/// </remarks>
		public virtual void OnDisposed(EventArgs e)
		{
			EventHandler handler = this.Disposed;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Copies a BaseChannel object.
		/// </summary>
		/// <param name="channel">The BaseChannel object.</param>
		protected virtual void CopyFrom(BaseChannel channel)
		{
			this.UserName = channel.UserName;
			this.Password = channel.Password;
			this.Timeout = channel.Timeout;
			this.UserAgent = channel.UserAgent;
			this.KeepAlive = channel.KeepAlive;
			this.ProxySettings.CopyFrom(channel.ProxySettings);
		}

		private class ProcessResult : IAsyncResult
		{
			private object _state;
			private RpcHeader _requestHeader;
			private ManualResetEvent _waitHandle;
			private AsyncCallback _callback;
			private bool _isCompleted;
			private RpcHeader _responseHeader;
			private Exception _error;

			public ProcessResult(RpcHeader requestHeader, AsyncCallback callback, object state)
			{
				_state = state;
				_requestHeader = requestHeader;
				_callback = callback;
			}

			public object AsyncState
			{
				get
				{
					return _state;
				}
			}

			public RpcHeader RequestHeader
			{
				get
				{
					return _requestHeader;
				}
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					lock (this)
					{
						if (_waitHandle == null)
							_waitHandle = new ManualResetEvent(_isCompleted);

						return _waitHandle;
					}
				}
			}

			public bool CompletedSynchronously
			{
				get
				{
					return false;
				}
			}

			public bool IsCompleted
			{
				get
				{
					return _isCompleted;
				}
			}

			public void SetCompleted(RpcHeader responseHeader, Exception ex)
			{
				lock (this)
				{
					if (_isCompleted)
						throw new InvalidOperationException("The Result has already been completed.");

					_responseHeader = responseHeader;
					_error = ex;
					_isCompleted = true;

					if (_waitHandle != null)
						_waitHandle.Set();
				}

				if (_callback != null)
					_callback(this);
			}

			public RpcHeader GetResponseHeader()
			{
				if (!this.IsCompleted)
					this.AsyncWaitHandle.WaitOne();

				//The handle is closed once the response has been collected
				lock (this)
				{
					if (_waitHandle != null)
						_waitHandle.Close();
				}

				if (_error != null)
					throw _error;
				else
					return _responseHeader;
			}
		}

		private class ResultState
		{
            public ResultState(HttpWebRequest webRequest, ProcessResult processResult)
			{
				this.WebRequest = webRequest;
				this.ProcessResult = processResult;
			}

			public HttpWebRequest WebRequest
			{
				get; private set;
			}

			public ProcessResult ProcessResult
			{
				get; set;
			}

			public bool TimedOut
			{
				get; set;
			}
		}

		#region Logging

		/// <summary>
		/// Gets a value indicating whether debug logging is enabled.
		/// </summary>
		private bool IsDebugEnabled
		{
			get
			{
				return IsDebugBuild || _log.IsDebugEnabled;
			}
		}

		/// <summary>
		/// Gets a value indicating whether error logging is enabled.
		/// </summary>
		private bool IsErrorEnabled
		{
			get
			{
				return IsDebugBuild || _log.IsErrorEnabled;
			}
		}

		/// <summary>
		/// Writes debugging information to the log.
		/// </summary>
		/// <param name="message">The message to write to the log.</param>
		private void LogDebug(string message)
		{
			_log.Debug(message);
		}

		/// <summary>
		/// Writes an error to the log.
		/// </summary>
		/// <param name="message">The message to write to the log.</param>
		private void LogError(string message)
		{
			_log.Error(message);
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Releases all resources used by the BaseChannel object.
		/// </summary>
		public virtual void Dispose()
		{
			if (this.IsDisposing)
				return;

			this.IsDisposing = true;

			this.Address = null;
			this.HostName = null;
			this.UserName = null;
			this.Password = null;
			this.ProxySettings = null;
			this.Timeout = 0;
			this.UserAgent = null;

			HttpWebRequest[] requests = null;

			lock (_requests)
			{
				requests = _requests.ToArray();
				_requests.Clear();
			}

			for (int i = 0; i < requests.Length; i++)
				requests[i].Abort();

			this.IsDisposed = true;
			this.OnDisposed(EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Gets a value indicating whether it is a debug build.
		/// </summary>
		private bool IsDebugBuild
		{
			get
			{
				#if DEBUG
				return true;
				#else
				return false;
				#endif
			}
		}
	}
}
