using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces
{
    /// <summary>
    /// The layout of one memory block: where it sits in the instrument, its size and word format,
    /// and the block it overlays.
    /// </summary>
    public interface IMemoryBlockSpecification
    {
        bool Allocated { get; }

        /// <summary>
        /// First instrument address of the block, in words of the parent block when it has one.
        /// </summary>
        uint BaseInstrumentAddress { get; }

        int BitsPerWord { get; }

        int BufferLengthInWords { get; }

        uint DeviceAddress { get; }

        bool IsBigEndian { get; }

        /// <summary>
        /// Size of the block in bytes.
        /// </summary>
        uint Length { get; }

        MemoryGroupID MemoryGroup { get; }

        string MemoryName { get; }

        MemoryTypeID MemoryType { get; }

        /// <summary>
        /// The block this one overlays, or MemoryTypeID.Undefined.
        /// </summary>
        MemoryTypeID ParentMemoryType { get; }

        /// <summary>
        /// Byte offset in the block of an instrument word address.
        /// </summary>
        uint CalcByteAddress(uint dspAddress);
    }
}
