using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces
{
    /// <summary>
    /// Maps memory types onto other memory types, e.g. each RAM block onto the EEPROM block that
    /// backs it.
    /// </summary>
    public interface IMemoryBlockMap : IDictionary<MemoryTypeID, MemoryTypeID>
    {
    }
}
