/*
 * Protobuf envelope that carries a major and a minor version alongside the serialized payload
 * bytes.
 */
using System;
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization
{
    [ProtoContract]
    public class VersionedEntity
    {
        [ProtoMember(1)] public int MajorVersion;
        [ProtoMember(2)] public int MinorVersion;
        [ProtoMember(3)] public byte[] ByteSerialization;

        /// <summary>
        /// Built fresh on each read; for example, 2 and 5 give 2.5. A negative part makes the
        /// Version constructor throw.
        /// </summary>
        public Version Version => new Version(MajorVersion, MinorVersion);
    }
}
