/*
 * Carries what a write to the instrument needs: the names of the blocks to write, the collection
 * holding their data, the RAM to EEPROM block map and whether the RAM should be committed to
 * EEPROM. The constructor stores all four as given. The id array and the map interface are rebuilt
 * from the stored values on each get.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// A write transaction over a captured copy of MemoryBlockDefinitions.
    /// </summary>
    public class MemoryBlockWriteTransaction : IMemoryWriteTransaction
    {
        private readonly string[] m_BlocksToWrite;
        private readonly MemoryBlockCollection m_MemoryBlocks;
        private readonly Dictionary<string, string> m_RamEepromMap;
        private readonly bool m_CommitRamToEeprom;

        public MemoryBlockWriteTransaction(string[] blocksToWrite, MemoryBlockCollection memoryBlocks, Dictionary<string, string> ramEepromMap, bool commitRamToEeprom)
        {
            m_BlocksToWrite = blocksToWrite;
            m_MemoryBlocks = memoryBlocks;
            m_RamEepromMap = ramEepromMap;
            m_CommitRamToEeprom = commitRamToEeprom;
        }

        public string[] BlocksToWrite
        {
            get { return m_BlocksToWrite; }
        }

        /// <summary>
        /// Converted from the block names through MemoryBlockReadTransaction.ToIds on every get,
        /// with nothing cached.
        /// </summary>
        public MemoryTypeID[] BlocksToWriteByID
        {
            get { return MemoryBlockReadTransaction.ToIds(m_BlocksToWrite); }
        }

        public bool CommitRamToEeprom
        {
            get { return m_CommitRamToEeprom; }
        }

        public MemoryBlockCollection MemoryBlocks
        {
            get { return m_MemoryBlocks; }
        }

        /// <summary>
        /// The same object as MemoryBlocks, seen through IMemoryBlockDataCollection.
        /// </summary>
        public IMemoryBlockDataCollection MemoryBlockCollection
        {
            get { return m_MemoryBlocks; }
        }

        public Dictionary<string, string> RamEepromMap
        {
            get { return m_RamEepromMap; }
        }

        /// <summary>
        /// Converted from RamEepromMap through MemoryBlockReadTransaction.ToMemoryBlockMap on each
        /// access, so later changes to the dictionary show up here.
        /// </summary>
        public IMemoryBlockMap RamEepromSpecification
        {
            get { return MemoryBlockReadTransaction.ToMemoryBlockMap(m_RamEepromMap); }
        }
    }
}
