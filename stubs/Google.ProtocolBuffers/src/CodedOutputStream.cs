// Stand-in for the old Google.ProtocolBuffers library (protobuf-csharp-port), which no registry serves: writes the wire format through Google.Protobuf's CodedOutputStream.
using G = Google.Protobuf;
using WireType = Google.Protobuf.WireFormat.WireType;

namespace Google.ProtocolBuffers
{
    public sealed class CodedOutputStream
    {
        private readonly G.CodedOutputStream inner;

        /// <summary>
        /// Only this library's own code can make one, over a Google.Protobuf stream it already
        /// holds, and it has no Flush. The library's class is opened through public CreateInstance
        /// factories and offers Flush. Here, whoever holds the inner stream must flush it, as
        /// GeneratedMessage.ToByteArray does.
        /// </summary>
        internal CodedOutputStream(G.CodedOutputStream inner)
        {
            this.inner = inner;
        }

        internal G.CodedOutputStream Inner => inner;

        public void WriteInt32(int fieldNumber, int value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteInt32(value); }
        public void WriteInt64(int fieldNumber, long value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteInt64(value); }
        public void WriteUInt32(int fieldNumber, uint value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteUInt32(value); }
        public void WriteUInt64(int fieldNumber, ulong value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteUInt64(value); }
        public void WriteBool(int fieldNumber, bool value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteBool(value); }
        public void WriteEnum(int fieldNumber, int value) { inner.WriteTag(fieldNumber, WireType.Varint); inner.WriteEnum(value); }
        public void WriteDouble(int fieldNumber, double value) { inner.WriteTag(fieldNumber, WireType.Fixed64); inner.WriteDouble(value); }
        public void WriteString(int fieldNumber, string value) { inner.WriteTag(fieldNumber, WireType.LengthDelimited); inner.WriteString(value); }
        public void WriteBytes(int fieldNumber, ByteString value) { inner.WriteTag(fieldNumber, WireType.LengthDelimited); inner.WriteBytes(value.Inner); }

        public void WriteMessage(int fieldNumber, IMessage value)
        {
            inner.WriteTag(fieldNumber, WireType.LengthDelimited);
            inner.WriteLength(value.SerializedSize);
            value.WriteTo(this);
        }

        public static int ComputeInt32Size(int fieldNumber, int value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeInt32Size(value);
        public static int ComputeInt64Size(int fieldNumber, long value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeInt64Size(value);
        public static int ComputeUInt32Size(int fieldNumber, uint value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeUInt32Size(value);
        public static int ComputeUInt64Size(int fieldNumber, ulong value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeUInt64Size(value);
        public static int ComputeBoolSize(int fieldNumber, bool value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeBoolSize(value);
        public static int ComputeEnumSize(int fieldNumber, int value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeEnumSize(value);
        public static int ComputeDoubleSize(int fieldNumber, double value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeDoubleSize(value);
        public static int ComputeStringSize(int fieldNumber, string value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeStringSize(value);
        public static int ComputeBytesSize(int fieldNumber, ByteString value) => G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeBytesSize(value.Inner);

        public static int ComputeMessageSize(int fieldNumber, IMessage value)
        {
            int size = value.SerializedSize;
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + G.CodedOutputStream.ComputeLengthSize(size) + size;
        }

        public static int ComputeUInt64SizeNoTag(ulong value) => G.CodedOutputStream.ComputeUInt64Size(value);
        public static int ComputeStringSizeNoTag(string value) => G.CodedOutputStream.ComputeStringSize(value);
    }
}
