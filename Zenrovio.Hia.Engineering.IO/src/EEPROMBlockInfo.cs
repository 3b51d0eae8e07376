/*
 * Holds the memory type, memory group, base address and bits per word of one image block, as built
 * by EEPROMImageReader.ReadBlockInfo; it does no checking of its own.
 */
using System;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    public class EEPROMBlockInfo
    {
        private MemoryTypeID    m_MemoryType;
        private MemoryGroupID   m_MemoryGroup;
        private UInt32          m_BaseAddress;
        private int             m_BitsPerWord;

        /// <summary>
        /// The constructor assigns through the properties, so every value is stored exactly as
        /// passed.
        /// </summary>
        public EEPROMBlockInfo(MemoryTypeID memType, MemoryGroupID memGroup,
                               UInt32 baseAddress, int bitsPerWord)
        {
            MemoryType = memType;
            MemoryGroup = memGroup;
            BaseAddress = baseAddress;
            BitsPerWord = bitsPerWord;
        }

        public MemoryTypeID MemoryType
        {
            get { return m_MemoryType; }
            set { m_MemoryType = value; }
        }

        public MemoryGroupID MemoryGroup
        {
            get { return m_MemoryGroup; }
            set { m_MemoryGroup = value; }
        }

        public UInt32 BaseAddress
        {
            get { return m_BaseAddress; }
            set { m_BaseAddress = value; }
        }

        public int BitsPerWord
        {
            get { return m_BitsPerWord; }
            set { m_BitsPerWord = value; }
        }
    }
}
