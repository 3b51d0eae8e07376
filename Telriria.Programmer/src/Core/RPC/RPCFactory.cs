/*
 * Builds RemoteProcedureCall envelopes for outgoing requests and responses, and parses incoming
 * envelopes from raw bytes. Requests carry a caller-chosen ID and a method name. Responses carry
 * only the ID of the request they answer plus a status code, so the ID alone pairs them on the
 * receiving side.
 */
using Telriria.Programmer.Core.Log;
using Telriria.Programmer.Core.RPC.Model;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Linq;

namespace Telriria.Programmer.Core.RPC
{
    internal sealed class RPCFactory
    {
        internal static RemoteProcedureCall CreateRPCRequest(int ID, string name, IMessage message, bool fast = false)
        {
            // Created is stamped in UTC because Timestamp.FromDateTime rejects non-UTC values, and
            // the manager later compares it with DateTime.UtcNow to expire pending requests. A
            // null message becomes an empty payload. With fast set, the no-response type tells the
            // peer not to reply.
            RemoteProcedureCall writer = new RemoteProcedureCall()
            {
                Id = ID,
                Name = name,
                Created = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime()),
                Bytes = message == null ? ByteString.Empty : message.ToByteString(),
                Type = fast ? RPCType.RpcRequestNoResponse : RPCType.RpcRequest,
                StatusCode = 0
            };

            LogManager.InternalLogger.DebugFormat("RPCFactory: Creating RPC Request with ID {0} and name {1}", ID, name);

            return writer;
        }

        internal static RemoteProcedureCall ParseFromBytes(byte[] bytes)
        {
            RemoteProcedureCall proto = new RemoteProcedureCall();
            // MergeFrom throws on malformed input instead of returning a partial object, so a
            // caller handing in network bytes must catch parse errors.
            proto.MergeFrom(bytes);
            LogManager.InternalLogger.DebugFormat("RPCFactory: Creating RPC object from number bytes {0}. Req name {1}, ID {2}", bytes.Length, proto.Name, proto.Id);
            return proto;
        }

        internal static RemoteProcedureCall CreateRPCResponse(int ID, RpcResponseStatus status)
        {
            // Name is left empty, so the response is matched by Id alone. A null status payload
            // becomes an empty ByteString, and CopyFrom copies the array, so later changes to
            // status.Bytes do not reach the message.
            RemoteProcedureCall rpcResponseWriter = new RemoteProcedureCall()
            {
                Id = ID,
                StatusCode = (int)status.StatusCode,
                Bytes = status.Bytes != null ? ByteString.CopyFrom(status.Bytes) : ByteString.Empty,
                Type = RPCType.RpcResponse,
                Created = Timestamp.FromDateTime(DateTime.Now.ToUniversalTime())
            };

            LogManager.InternalLogger.DebugFormat("RPCFactory: Creating RPC Response to request with ID {0} and with response {3} and data size of {2}", ID, rpcResponseWriter.Name, rpcResponseWriter.Bytes.Length, rpcResponseWriter.StatusCode);

            return rpcResponseWriter;
        }
    }
}
