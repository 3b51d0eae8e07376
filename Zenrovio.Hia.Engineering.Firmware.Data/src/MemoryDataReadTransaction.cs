/*
 * Holds the inputs of one read of memory blocks and changes none of them: the ids read, the
 * collection the bytes land in, a separate instrument-state table, the RAM-to-EEPROM map and the
 * EEPROM flag. PhysicalMemoryBlockCollectionNew.CreateReadTransaction builds it, and
 * ApplyReadTransaction copies each read block and its state into the firmware data.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// A read of memory blocks in the firmware data model: the blocks land in MemoryBlockCollection
    /// and what the read learns of the instrument in LiveMemoryBlocks, until the transaction is
    /// applied. MemoryBlocks (the older definitions model) is always null.
    /// </summary>
    public class MemoryDataReadTransaction : IMemoryReadTransaction
    {
        private readonly MemoryTypeID[] m_BlocksRead;
        private readonly IMemoryBlockDataCollection m_MemoryBlockCollection;
        /// <summary>
        /// CreateReadTransaction creates this table with block state off, so states recorded during
        /// the read stay out of the live blocks until ApplyReadTransaction copies them over.
        /// </summary>
        private readonly PhysicalMemoryBlockCollectionNew m_LiveMemoryBlocks;
        private readonly IMemoryBlockMap m_RamEepromSpecification;
        private readonly bool m_UpdateEEPROMState;

        public MemoryDataReadTransaction(MemoryTypeID[] blocksRead, IMemoryBlockDataCollection memoryBlockCollection,
            PhysicalMemoryBlockCollectionNew liveMemoryBlocks, IMemoryBlockMap ramEepromSpecification, bool updateEEPROMState)
        {
            m_BlocksRead = blocksRead;
            m_MemoryBlockCollection = memoryBlockCollection;
            m_LiveMemoryBlocks = liveMemoryBlocks;
            m_RamEepromSpecification = ramEepromSpecification;
            m_UpdateEEPROMState = updateEEPROMState;
        }

        public string[] BlocksRead
        {
            // Builds a new array on each get, one name per id, in the same order.
            get { return MemoryBlockMapExtensions.ToNames(m_BlocksRead); }
        }

        public MemoryTypeID[] BlocksReadByID
        {
            get { return m_BlocksRead; }
        }

        public MemoryBlockCollection MemoryBlocks
        {
            get { return null; }
        }

        public IMemoryBlockDataCollection MemoryBlockCollection
        {
            get { return m_MemoryBlockCollection; }
        }

        public PhysicalMemoryBlockCollectionNew LiveMemoryBlocks
        {
            get { return m_LiveMemoryBlocks; }
        }

        public Dictionary<string, string> RamEepromMap
        {
            // Memory types without a name are dropped, and a null map gives an empty dictionary.
            get { return MemoryBlockMapExtensions.ToNameMap(m_RamEepromSpecification); }
        }

        /// <summary>
        /// When true, ApplyReadTransaction copies each read RAM block that has an EEPROM entry into
        /// that EEPROM block.
        /// </summary>
        public bool UpdateEEPROMState
        {
            get { return m_UpdateEEPROMState; }
        }
    }
}
