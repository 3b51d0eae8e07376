using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// Blocks to be read from an instrument into a copy of the memory blocks, which is applied to the
    /// firmware data once the read has succeeded.
    /// </summary>
    public interface IMemoryReadTransaction
    {
        /// <summary>
        /// Names of the blocks to read.
        /// </summary>
        string[] BlocksRead { get; }

        MemoryTypeID[] BlocksReadByID { get; }

        /// <summary>
        /// The copy of the memory blocks that the read fills, or null for transactions that do not
        /// use MemoryBlockDefinitions.
        /// </summary>
        MemoryBlockCollection MemoryBlocks { get; }

        IMemoryBlockDataCollection MemoryBlockCollection { get; }

        /// <summary>
        /// RAM block name to EEPROM block name.
        /// </summary>
        Dictionary<string, string> RamEepromMap { get; }

        /// <summary>
        /// When set, applying the read also copies each read RAM block into its EEPROM block.
        /// </summary>
        bool UpdateEEPROMState { get; }
    }
}
