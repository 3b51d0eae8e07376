using System;
using Zenrovio.Framework.IO;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces
{
    /// <summary>
    /// The data of one memory block. As an IByteBuffer its Length, Read and Write work on bytes;
    /// Data works on words of the block. Addresses are counted from the start of the block.
    /// </summary>
    public interface IMemoryBlockData : IByteBuffer
    {
        IMemoryBlockSpecification MemoryBlockSpecification { get; }

        /// <summary>
        /// The block this one overlays, or null.
        /// </summary>
        IMemoryBlockData ParentBlockData { get; }

        /// <summary>
        /// Size of the block in bytes.
        /// </summary>
        int Size { get; }

        ulong Data(uint address);

        void Data(uint address, ulong value);

        /// <summary>
        /// Copies length bytes of the block, from byte startAddress, into buffer at offset. Returns 0.
        /// </summary>
        int GetDataRange(int startAddress, ref byte[] buffer, int offset, int length);

        /// <summary>
        /// Copies sizeInWords bytes of byteArray, from streamStartOffset, into the block at byte
        /// startAddress.
        /// </summary>
        void SetDataRange(int startAddress, byte[] byteArray, int streamStartOffset, int sizeInWords);

        /// <summary>
        /// Writes the values as consecutive words from word startAddress on.
        /// </summary>
        void CopyFrom(ushort[] data, int startAddress);

        /// <summary>
        /// The word address in the parent block of a word address of this block.
        /// </summary>
        uint CalcParentAddress(uint address);

        /// <summary>
        /// The number of parent words that a range of this block's words covers.
        /// </summary>
        uint CalcParentRangeLength(uint startAddress, uint length);

        /// <summary>
        /// The specification of the parent block, or of this block when it has no parent.
        /// </summary>
        IMemoryBlockSpecification GetParentBlockSpecification();

        /// <summary>
        /// The first word of the range in this block's own words.
        /// </summary>
        uint GetRangeEffectiveStart(MemoryRange range);

        /// <summary>
        /// The length of the range in this block's own words.
        /// </summary>
        uint GetRangeLengthInWords(MemoryRange range);
    }
}
