/*
 * Wraps one protocol-buffer RpcHeaderImpl message that describes an RPC exchange: request id, host
 * name, operation, message type, an optional data payload and an optional wrapped exception. A
 * header is built either from these fields or from an already parsed message, and the built
 * message cannot be changed afterwards. Headers travel as Base64 text through Serialize and
 * Deserialize. Property reads go straight to the message, except the request id, which is decoded
 * once and cached.
 */
using System;
using System.Text;
using Zenrovio.Rpc.Messages;
using Google.ProtocolBuffers;

namespace Zenrovio.Rpc
{
    public class RpcHeader
    {
        /// <summary>
        /// Caches the decoded request id; Guid.Empty means it has not been decoded from _impl yet.
        /// </summary>
        private Guid _requestId;
        private readonly RpcHeaderImpl _impl;

        /// <summary>
        /// Used by Deserialize to wrap a parsed message; null is rejected.
        /// </summary>
        internal RpcHeader(RpcHeaderImpl impl)
        {
            if (impl == null)
            {
                throw new ArgumentNullException("impl");
            }

            _impl = impl;
        }

        public RpcHeader(Guid requestId, string hostName,
            string operation, MessageType messageType, byte[] data)
            : this(requestId, hostName, operation, messageType, data, null)
        {
        }

        public RpcHeader(Guid requestId, string hostName, 
            string operation, MessageType messageType, byte[] data, Exception error)
        {
            _requestId = requestId;

            var builder = RpcHeaderImpl.CreateBuilder();
            // The Guid is stored as its 16 ToByteArray bytes, and RequestId reverses this with new
            // Guid(byte[]).
            builder.SetRequestId(ByteString.CopyFrom(requestId.ToByteArray()));
            builder.SetHostName(hostName);
            builder.SetOperation(operation);
            builder.SetMessageType((RpcHeaderImpl.Types.MessageType)messageType);
            // Null and empty payloads are both stored as an unset data field, so the two cannot be
            // told apart after building.
            if (data != null && data.Length > 0)
            {
                builder.SetData(ByteString.CopyFrom(data));
            }

            if (error != null)
            {
                // The exception is converted by ExceptionWrapper, and GetException reverses that
                // conversion.
                builder.SetError(ExceptionWrapper.WrapException(error));
            }
            
            _impl = builder.Build();
        }

        public Guid RequestId
        {
            get
            {
                if (_requestId == Guid.Empty)
                {
                    _requestId = new Guid(_impl.RequestId.ToByteArray());
                }

                return _requestId;
            }
        }

        public string HostName
        {
            get { return _impl.HostName; }
        }

        public string Operation
        {
            get { return _impl.Operation; }
        }

        public MessageType MessageType
        {
            get { return (MessageType)_impl.MessageType; }
        }

        /// <summary>
        /// Builds a new array on every access, so callers that read it repeatedly should keep a
        /// local copy.
        /// </summary>
        public byte[] Data
        {
            get { return _impl.Data.ToByteArray(); }
        }

        public bool HasError
        {
            get { return _impl.HasError; }
        }

        public string ErrorMessage
        {
            get
            {
                return _impl.HasError ? _impl.Error.Message : null;
            }
        }
        
        /// <summary>
        /// Turns the stored error back into an exception through ExceptionWrapper; check HasError
        /// before relying on the result.
        /// </summary>
        public Exception GetException()
        {
            return ExceptionWrapper.UnwrapException(_impl.Error);
        }

        /// <summary>
        /// Base64 of the protobuf binary form, so the header can be carried as text. Deserialize is
        /// its inverse, and Convert throws FormatException on invalid Base64.
        /// </summary>
        public string Serialize()
        {
            return Convert.ToBase64String(_impl.ToByteArray());
        }

        public static RpcHeader Deserialize(string serialization)
        {
            return new RpcHeader(RpcHeaderImpl.ParseFrom(Convert.FromBase64String(serialization)));
        }

        /// <summary>
        /// Produces a multi-line dump with each line indented four spaces. The error line appears
        /// only when an error is present, and the output ends with the payload size in bytes.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.Append("    RequestId: ");
            builder.Append(RequestId);
            builder.Append(Environment.NewLine);
            builder.Append("    HostName: ");
            builder.Append(HostName);
            builder.Append(Environment.NewLine);
            builder.Append("    Operation: ");
            builder.Append(Operation);
            builder.Append(Environment.NewLine);
            builder.Append("    MessageType: ");
            builder.Append(MessageType);
            builder.Append(Environment.NewLine);
            if (ErrorMessage != null)
            {
                builder.Append("    Error: ");
                builder.Append(ErrorMessage);
                builder.Append(Environment.NewLine);
            }
            builder.Append("    Data Size: ");
            if (Data == null)
            {
                builder.Append("0");
            }
            else
            {
                builder.Append(Data.Length);
            }

            return builder.ToString();
        }
    }
}
