// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: reads the wire format through Google.Protobuf's CodedInputStream.
namespace Google.ProtocolBuffers
{
    public sealed class CodedInputStream
    {
        private readonly Google.Protobuf.CodedInputStream inner;

        internal CodedInputStream(Google.Protobuf.CodedInputStream inner)
        {
            this.inner = inner;
        }

        internal Google.Protobuf.CodedInputStream Inner => inner;

        /// <summary>The next tag, or 0 at the end of the input.</summary>
        public uint ReadTag() => Wrap(() => inner.ReadTag());
        public int ReadInt32() => Wrap(() => inner.ReadInt32());
        public long ReadInt64() => Wrap(() => inner.ReadInt64());
        public uint ReadUInt32() => Wrap(() => inner.ReadUInt32());
        public ulong ReadUInt64() => Wrap(() => inner.ReadUInt64());
        public bool ReadBool() => Wrap(() => inner.ReadBool());
        public double ReadDouble() => Wrap(() => inner.ReadDouble());
        public int ReadEnum() => Wrap(() => inner.ReadEnum());
        public string ReadString() => Wrap(() => inner.ReadString());
        public ByteString ReadBytes() => new ByteString(Wrap(() => inner.ReadBytes()));

        /// <summary>Reads a length-delimited nested message into the builder.</summary>
        public void ReadMessage(IBuilder builder, ExtensionRegistry extensionRegistry)
        {
            Google.Protobuf.ByteString bytes = Wrap(() => inner.ReadBytes());
            builder.MergeFrom(new CodedInputStream(bytes.CreateCodedInput()), extensionRegistry);
        }

        internal static T Wrap<T>(System.Func<T> read)
        {
            try
            {
                return read();
            }
            catch (Google.Protobuf.InvalidProtocolBufferException ex)
            {
                throw new InvalidProtocolBufferException(ex.Message);
            }
        }
    }
}
