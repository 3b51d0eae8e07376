using System;
using Google.ProtocolBuffers;

namespace Zenrovio.RemoteProgrammer.Protocol.Messages
{
    /// <summary>
    /// The admin messages carry GUIDs as their 16 bytes (Guid.ToByteArray); callers read them back
    /// with ToGuid.
    /// </summary>
    public static class GuidByteStringExtensions
    {
        public static Guid ToGuid(this ByteString value)
        {
            return new Guid(value.ToByteArray());
        }
    }
}
