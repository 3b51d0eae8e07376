/*
 * Carries an exception's type and message through protobuf. ToString returns only the message, so
 * the type never appears in text output.
 */
using System;
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    [ProtoContract]
    public class SerializableExceptionSummary
    {
        [ProtoMember(1)] public Type ExceptionType { get; set; }

        [ProtoMember(2)] public string Message { get; set; }

        public override string ToString() => Message;
    }
}
