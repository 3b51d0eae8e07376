// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: immutable bytes, held by Google.Protobuf's ByteString.
namespace Google.ProtocolBuffers
{
    public sealed class ByteString
    {
        public static readonly ByteString Empty = new ByteString(Google.Protobuf.ByteString.Empty);

        internal readonly Google.Protobuf.ByteString Inner;

        internal ByteString(Google.Protobuf.ByteString inner)
        {
            Inner = inner;
        }

        public int Length => Inner.Length;

        public static ByteString CopyFrom(byte[] bytes)
        {
            ThrowHelper.ThrowIfNull(bytes, "bytes");
            return new ByteString(Google.Protobuf.ByteString.CopyFrom(bytes));
        }

        public byte[] ToByteArray() => Inner.ToByteArray();
    }
}
