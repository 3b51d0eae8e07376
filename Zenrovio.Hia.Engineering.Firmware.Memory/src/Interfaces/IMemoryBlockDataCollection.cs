using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces
{
    /// <summary>
    /// The memory blocks of one firmware data instance.
    /// </summary>
    public interface IMemoryBlockDataCollection
    {
        /// <summary>
        /// The block of the given memory type, or null when there is none.
        /// </summary>
        IMemoryBlockData CreateOrFind(MemoryTypeID memType);

        /// <summary>
        /// Copies the data of one block into another block of the same size and format.
        /// </summary>
        void Copy(MemoryTypeID sourceId, MemoryTypeID destId);
    }
}
