using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces
{
    /// <summary>
    /// The memory block specifications of one firmware definition, by memory type.
    /// </summary>
    public interface IMemoryBlockSpecifications
    {
        List<MemoryTypeID> MemoryTypes { get; }

        /// <summary>
        /// The specification of the given memory type, or null.
        /// </summary>
        IMemoryBlockSpecification GetMemoryBlockSpecification(MemoryTypeID memType);
    }
}
