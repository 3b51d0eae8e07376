using System;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// An object that caches a value living at an address of a memory block and can write that
    /// cache into the block. The block asks it to do so before its data at that address is read.
    /// </summary>
    public interface IMemoryBlockUpdater
    {
        void UpdateMyMemory();
    }
}
