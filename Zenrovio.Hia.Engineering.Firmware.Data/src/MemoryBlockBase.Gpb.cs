using Zenrovio.Framework.Serialization;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// The block's bytes as one length-delimited field, so that a block can be sent to a remote programmer host and
    /// the bytes it read from the aid taken back into the block.
    /// </summary>
    public partial class MemoryBlockBase : IGpbSerializable
    {
        private const int GpbDataField = 1;

        int IGpbSerializable.ComputeSize()
        {
            return CodedOutputStream.ComputeBytesSize(GpbDataField, Read(0, Length));
        }

        void IGpbSerializable.Serialize(CodedOutputStream stream)
        {
            stream.WriteBytes(GpbDataField, Read(0, Length));
        }

        void IGpbSerializable.BeginDeserialize(CodedInputStream stream)
        {
            stream.BeginDeserialize(((IGpbSerializable)this).DeserializeField);
        }

        void IGpbSerializable.DeserializeField(int fieldNumber, CodedInputStream stream)
        {
            if (fieldNumber == GpbDataField)
            {
                Write(stream.ReadBytes(), 0);
            }
        }

        void IGpbSerializable.EndDeserialize()
        {
        }
    }
}
