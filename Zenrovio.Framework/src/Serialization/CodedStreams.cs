using System;
using G = Google.Protobuf;
using WireFormat = Google.Protobuf.WireFormat;

namespace Zenrovio.Framework.Serialization
{
    /// <summary>
    /// Writes Google Protocol Buffer wire data for <see cref="IGpbSerializable"/> objects. A field
    /// can be written with its tag, or "without tag" as a bare value that the reader must expect at
    /// that position. An object is written as a length-delimited block holding its own fields.
    /// </summary>
    public sealed class CodedOutputStream
    {
        private readonly G.CodedOutputStream _stream;

        private CodedOutputStream(G.CodedOutputStream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Creates a stream that writes straight into the given array, which must be large enough
        /// for everything written (the sum of the Compute*Size values).
        /// </summary>
        public static CodedOutputStream CreateInstance(byte[] flatArray)
        {
            return new CodedOutputStream(new G.CodedOutputStream(flatArray));
        }

        public void WriteInt32(int fieldNumber, int value)
        {
            _stream.WriteTag(fieldNumber, WireFormat.WireType.Varint);
            _stream.WriteInt32(value);
        }

        public void WriteInt32WithoutTag(int value)
        {
            _stream.WriteInt32(value);
        }

        public void WriteBool(int fieldNumber, bool value)
        {
            _stream.WriteTag(fieldNumber, WireFormat.WireType.Varint);
            _stream.WriteBool(value);
        }

        public void WriteBoolWithoutTag(bool value)
        {
            _stream.WriteBool(value);
        }

        public void WriteDoubleWithoutTag(double value)
        {
            _stream.WriteDouble(value);
        }

        public void WriteString(int fieldNumber, string value)
        {
            _stream.WriteTag(fieldNumber, WireFormat.WireType.LengthDelimited);
            _stream.WriteString(value);
        }

        public void WriteStringwithoutTag(string value)
        {
            _stream.WriteString(value);
        }

        public void WriteBytes(int fieldNumber, byte[] value)
        {
            _stream.WriteTag(fieldNumber, WireFormat.WireType.LengthDelimited);
            WriteBytesWithoutTag(value);
        }

        /// <summary>
        /// Writes the length of the bytes followed by the bytes.
        /// </summary>
        public void WriteBytesWithoutTag(byte[] value)
        {
            _stream.WriteBytes(G.ByteString.CopyFrom(value));
        }

        public void WriteObject(int fieldNumber, IGpbSerializable value)
        {
            _stream.WriteTag(fieldNumber, WireFormat.WireType.LengthDelimited);
            WriteObjectWithoutTag(value);
        }

        /// <summary>
        /// Writes the object's size followed by the fields the object serializes.
        /// </summary>
        public void WriteObjectWithoutTag(IGpbSerializable value)
        {
            _stream.WriteLength(value.ComputeSize());
            value.Serialize(this);
        }

        public static int ComputeInt32Size(int fieldNumber, int value)
        {
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + ComputeInt32SizeWithoutTag(value);
        }

        public static int ComputeInt32SizeWithoutTag(int value)
        {
            return G.CodedOutputStream.ComputeInt32Size(value);
        }

        public static int ComputeBoolSize(int fieldNumber, bool value)
        {
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + ComputeBoolSizeWithoutTag(value);
        }

        public static int ComputeBoolSizeWithoutTag(bool value)
        {
            return G.CodedOutputStream.ComputeBoolSize(value);
        }

        public static int ComputeDoubleSizeWithoutTag(double value)
        {
            return G.CodedOutputStream.ComputeDoubleSize(value);
        }

        public static int ComputeStringSize(int fieldNumber, string value)
        {
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + ComputeStringSizeWithoutTag(value);
        }

        public static int ComputeStringSizeWithoutTag(string value)
        {
            return G.CodedOutputStream.ComputeStringSize(value);
        }

        public static int ComputeBytesSize(int fieldNumber, byte[] value)
        {
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + ComputeBytesSizeWithoutTag(value);
        }

        public static int ComputeBytesSizeWithoutTag(byte[] value)
        {
            return G.CodedOutputStream.ComputeLengthSize(value.Length) + value.Length;
        }

        public static int ComputeObjectSize(int fieldNumber, IGpbSerializable value)
        {
            return G.CodedOutputStream.ComputeTagSize(fieldNumber) + ComputeObjectSizeWithoutTag(value);
        }

        public static int ComputeObjectSizeWithoutTag(IGpbSerializable value)
        {
            int size = value.ComputeSize();
            return G.CodedOutputStream.ComputeLengthSize(size) + size;
        }
    }

    /// <summary>
    /// Reads the wire data that <see cref="CodedOutputStream"/> writes. <see cref="BeginDeserialize"/>
    /// reads tag after tag and hands each field number to the object's handler, which reads that
    /// field's value and any untagged values that follow it.
    /// </summary>
    public sealed class CodedInputStream
    {
        private readonly G.CodedInputStream _stream;

        private CodedInputStream(G.CodedInputStream stream)
        {
            _stream = stream;
        }

        public static CodedInputStream CreateInstance(byte[] buffer)
        {
            return new CodedInputStream(new G.CodedInputStream(buffer));
        }

        /// <summary>
        /// Calls the handler once for every tagged field until the end of the data.
        /// </summary>
        public void BeginDeserialize(DeserializeFieldHandler handler)
        {
            uint tag;
            while ((tag = _stream.ReadTag()) != 0)
            {
                handler(WireFormat.GetTagFieldNumber(tag), this);
            }
        }

        public int ReadInt32()
        {
            return _stream.ReadInt32();
        }

        public bool ReadBool()
        {
            return _stream.ReadBool();
        }

        public double ReadDouble()
        {
            return _stream.ReadDouble();
        }

        public string ReadString()
        {
            return _stream.ReadString();
        }

        public byte[] ReadBytes()
        {
            return _stream.ReadBytes().ToByteArray();
        }

        /// <summary>
        /// Reads a length-delimited object into the given instance and returns it.
        /// </summary>
        public T ReadObject<T>(T value) where T : IGpbSerializable
        {
            CodedInputStream objectStream = CreateInstance(ReadBytes());
            value.BeginDeserialize(objectStream);
            value.EndDeserialize();
            return value;
        }
    }
}
