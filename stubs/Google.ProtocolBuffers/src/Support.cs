// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: small helpers and errors the generated code uses.
using System;
using System.IO;

namespace Google.ProtocolBuffers
{
    /// <summary>The generated code reads no extensions; callers pass Empty.</summary>
    public sealed class ExtensionRegistry
    {
        public static readonly ExtensionRegistry Empty = new ExtensionRegistry();

        private ExtensionRegistry()
        {
        }
    }

    public static class WireFormat
    {
        /// <summary>Wire type 4 closes a group.</summary>
        public static bool IsEndGroupTag(uint tag) => (tag & 7) == 4;
    }

    public static class ThrowHelper
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }

    public class InvalidProtocolBufferException : IOException
    {
        public InvalidProtocolBufferException(string message) : base(message)
        {
        }
    }

    public class UninitializedMessageException : Exception
    {
        public UninitializedMessageException(string messageName)
            : base("Message " + messageName + " is missing required fields.")
        {
        }
    }
}
