using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Data
{
    /// <summary>
    /// A write of memory blocks in the firmware data model. LiveMemoryBlocks holds the instrument
    /// state as it was when the write was captured, which decides what is sent and is put back if
    /// the write fails. MemoryBlocks (the older definitions model) is always null.
    /// </summary>
    public class MemoryDataWriteTransaction : IMemoryWriteTransaction
    {
        private readonly MemoryTypeID[] m_BlocksToWrite;
        private readonly IMemoryBlockDataCollection m_MemoryBlockCollection;
        private readonly PhysicalMemoryBlockCollectionNew m_LiveMemoryBlocks;
        private readonly IMemoryBlockMap m_RamEepromSpecification;
        private readonly bool m_CommitRamToEeprom;

        public MemoryDataWriteTransaction(MemoryTypeID[] blocksToWrite, IMemoryBlockDataCollection memoryBlockCollection,
            PhysicalMemoryBlockCollectionNew liveMemoryBlocks, IMemoryBlockMap ramEepromSpecification, bool commitRamToEeprom)
        {
            m_BlocksToWrite = blocksToWrite;
            m_MemoryBlockCollection = memoryBlockCollection;
            m_LiveMemoryBlocks = liveMemoryBlocks;
            m_RamEepromSpecification = ramEepromSpecification;
            m_CommitRamToEeprom = commitRamToEeprom;
        }

        public string[] BlocksToWrite
        {
            get { return MemoryBlockMapExtensions.ToNames(m_BlocksToWrite); }
        }

        public MemoryTypeID[] BlocksToWriteByID
        {
            get { return m_BlocksToWrite; }
        }

        public bool CommitRamToEeprom
        {
            get { return m_CommitRamToEeprom; }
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
            get { return MemoryBlockMapExtensions.ToNameMap(m_RamEepromSpecification); }
        }

        public IMemoryBlockMap RamEepromSpecification
        {
            get { return m_RamEepromSpecification; }
        }
    }
}
