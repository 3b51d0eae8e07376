using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// Blocks to be written to an instrument, captured as a copy of the memory blocks so the write
    /// sends the state of the moment of capture.
    /// </summary>
    public interface IMemoryWriteTransaction
    {
        /// <summary>
        /// Names of the blocks to write.
        /// </summary>
        string[] BlocksToWrite { get; }

        MemoryTypeID[] BlocksToWriteByID { get; }

        /// <summary>
        /// When set, each written RAM block is also committed to its EEPROM block.
        /// </summary>
        bool CommitRamToEeprom { get; }

        /// <summary>
        /// The captured copy of the memory blocks, or null for transactions that do not use
        /// MemoryBlockDefinitions.
        /// </summary>
        MemoryBlockCollection MemoryBlocks { get; }

        IMemoryBlockDataCollection MemoryBlockCollection { get; }

        /// <summary>
        /// RAM block name to EEPROM block name.
        /// </summary>
        Dictionary<string, string> RamEepromMap { get; }

        /// <summary>
        /// The same map by memory type.
        /// </summary>
        IMemoryBlockMap RamEepromSpecification { get; }
    }
}
