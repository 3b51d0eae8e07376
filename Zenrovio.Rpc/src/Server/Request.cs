/*
 * Wraps one incoming message, either a client request or a waiting host connection, together with
 * the responder that carries its reply. Each Send method stops the pending timer before writing
 * through the responder. SetTimeout arms a Timeout whose callback, TimeoutOccurred, hands the
 * request back to MessageDispatcher.Instance.HandleTimeout unless the responder has already
 * replied. _lock orders these timer steps against each other.
 */
using System;
using System.Globalization;

using Zenrovio.Framework.Logging;

namespace Zenrovio.Rpc.Server
{
    public class Request
    {
        public Request(IResponder responder, RpcHeader header, string serializedHeader, string clientAddress)
        {
            Responder = responder;
            Header = header;
            SerializedHeader = serializedHeader;
            ClientAddress = clientAddress;
        }

        private static readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(Request));

        /// <summary>
        /// Serializes SetTimeout, StopTimeout and TimeoutOccurred, so the Timeout is never created,
        /// changed and stopped at the same moment.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// The dispatcher sets this once the serialized header has been handed to a host.
        /// HandleTimeout reads it to choose between the "waiting for host response" and "waiting
        /// for forwarding" messages.
        /// </summary>
        public bool Forwarded { get; set; }

        public RpcHeader Header { get; private set; }

        private Timeout Timeout { get; set; }

        public IResponder Responder { get; private set; }

        public string SerializedHeader { get; private set; }

        public string ClientAddress { get; private set; }

        public Guid RequestId { get { return Header.RequestId; } }

        public string HostName { get { return Header.HostName; } }

        public string Operation { get { return Header.Operation; } }

        public byte[] Data { get { return Header.Data; } }

        /// <summary>
        /// True once the responder has replied. TimeoutOccurred and the dispatcher's CycleAllHosts
        /// check it to skip requests that are already answered.
        /// </summary>
        public bool Responded
        {
            get { return Responder.Responded; }
        }

        public MessageType MessageType
        {
            get { return Header.MessageType; }
        }

        /// <summary>
        /// Relays a host's serialized reply unchanged to the client that sent this request.
        /// </summary>
        public void SendResponseFromHost(string response)
        {
            StopTimeout();

            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Host response forwarded to client.", RequestId));
            }

            Responder.Respond(response);
        }

        public void SendResponseFromServer(byte[] response)
        {
            StopTimeout();

            // Create the response
            var responseHeader = new RpcHeader(RequestId, "Server", Operation + ".Response", MessageType.Response, response);

            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Server response sent to client.{1}{2}",
                    RequestId, Environment.NewLine, responseHeader));
            }

            Responder.Respond(responseHeader.Serialize());
        }

        public void SendResponseFromServer(Exception serverException)
        {
            StopTimeout();

            // Create the response
            var responseHeader = new RpcHeader(RequestId, "Server", Operation + ".Response", MessageType.Response, null, serverException);
            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Server response sent to client.{1}{2}",
                    RequestId, Environment.NewLine, responseHeader));
            }

            Responder.Respond(responseHeader.Serialize());
        }

        /// <summary>
        /// Writes a client's serialized request as the reply to this waiting host connection, which
        /// hands the host its work.
        /// </summary>
        public void SendRequestToHost(Guid requestId, string request)
        {
            StopTimeout();

            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Client request forwarded to host '{1}'.",
                    RequestId, HostName));

                // If that host doesn't respond, return a host timeout error
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Waiting for response from host '{1}'.",
                    RequestId, HostName));
            }

            Responder.Respond(request);
        }

        public void SendHeartbeatToHost()
        {
            StopTimeout();

            // A fresh id is used, so the heartbeat matches no pending client request. It answers
            // the waiting host connection with a heartbeat instead of client work.
            RpcHeader hostHeader = new RpcHeader(Guid.NewGuid(), HostName, "Heartbeat", MessageType.Request, null);

            if (IsDebugEnabled)
            {
                LogDebug(string.Format(CultureInfo.InvariantCulture, "Message {0}: Heartbeat message sent to host '{1}'.",
                    hostHeader.RequestId, HostName));
            }

            Responder.Respond(hostHeader.Serialize());
        }

        public void SetTimeout(int timeoutSeconds)
        {
            // The deadline is counted from now, so 30 seconds gives now plus 30 seconds. An
            // existing Timeout is moved to the new deadline rather than a second one being
            // created.
            var timeout = DateTime.Now + new TimeSpan(0, 0, timeoutSeconds);
            lock (_lock)
            {
                if (Timeout != null)
                {
                    Timeout.Change(timeout);
                }
                else
                {
                    Timeout = new Timeout(timeout, new System.Threading.ThreadStart(TimeoutOccurred));
                }
            }
        }

        private void StopTimeout()
        {
            lock (_lock)
            {
                if (Timeout != null)
                {
                    Timeout.Stop();
                }
            }
        }

        /// <summary>
        /// Runs HandleTimeout while still holding _lock. The reply that follows calls StopTimeout,
        /// which takes the same lock again on this thread. Monitor locks are reentrant, so this
        /// does not block.
        /// </summary>
        private void TimeoutOccurred()
        {
            lock (_lock)
            {
                if (!Responded)
                {
                    // Requests that have been responded to don't trigger timeouts
                    MessageDispatcher.Instance.HandleTimeout(this);
                }
            }
        }

        #region Debug

        private bool IsDebugEnabled
        {
            get { return _log.IsDebugEnabled; }
        }

        private void LogDebug(string message)
        {
            _log.Debug(message);
        }

        #endregion
    }
}
