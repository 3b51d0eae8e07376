/*
 * Carries the result of a memory read: the requested block names, the collection of blocks read, a
 * RAM-to-EEPROM name map and a flag for updating EEPROM state, all exposed unchanged. Static
 * helpers turn block names into MemoryTypeID values through
 * MemoryBlockDefinition.GetIdOfMemoryString, which yields -1 for a name it does not know.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware.Memory
{
    /// <summary>
    /// A read transaction into a copy of MemoryBlockDefinitions.
    /// </summary>
    public class MemoryBlockReadTransaction : IMemoryReadTransaction
    {
        private readonly string[] m_BlocksRead;
        private readonly MemoryBlockCollection m_MemoryBlocks;
        private readonly Dictionary<string, string> m_RamEepromMap;
        private readonly bool m_UpdateEEPROMState;

        public MemoryBlockReadTransaction(string[] blocksToRead, MemoryBlockCollection memoryBlocks, Dictionary<string, string> ramEepromMap, bool updateEEPROMState)
        {
            m_BlocksRead = blocksToRead;
            m_MemoryBlocks = memoryBlocks;
            m_RamEepromMap = ramEepromMap;
            m_UpdateEEPROMState = updateEEPROMState;
        }

        public string[] BlocksRead
        {
            get { return m_BlocksRead; }
        }

        public MemoryTypeID[] BlocksReadByID
        {
            // Recomputed on every get, so each call returns a new array with one entry per name,
            // in the same order as BlocksRead.
            get { return ToIds(m_BlocksRead); }
        }

        public MemoryBlockCollection MemoryBlocks
        {
            get { return m_MemoryBlocks; }
        }

        /// <summary>
        /// The same object as MemoryBlocks, seen through the IMemoryBlockDataCollection interface.
        /// </summary>
        public IMemoryBlockDataCollection MemoryBlockCollection
        {
            get { return m_MemoryBlocks; }
        }

        public Dictionary<string, string> RamEepromMap
        {
            get { return m_RamEepromMap; }
        }

        public bool UpdateEEPROMState
        {
            get { return m_UpdateEEPROMState; }
        }

        /// <summary>
        /// The ids of the block names; a name MemoryTypeIDStrings does not know gives (MemoryTypeID)(-1).
        /// </summary>
        internal static MemoryTypeID[] ToIds(string[] names)
        {
            MemoryTypeID[] ids = new MemoryTypeID[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // An unknown name keeps its -1 through the cast, so the array length always
                // matches the input and positions line up with names.
                ids[i] = (MemoryTypeID)MemoryBlockDefinition.GetIdOfMemoryString(names[i]);
            }
            return ids;
        }

        /// <summary>
        /// The name map as a map by memory type. Pairs with a name that MemoryTypeIDStrings does not
        /// know have no memory type and are left out.
        /// </summary>
        public static IMemoryBlockMap ToMemoryBlockMap(Dictionary<string, string> nameMap)
        {
            MemoryBlockMap map = new MemoryBlockMap();
            // A null map gives an empty map rather than an exception.
            if (nameMap != null)
            {
                foreach (KeyValuePair<string, string> pair in nameMap)
                {
                    int key = MemoryBlockDefinition.GetIdOfMemoryString(pair.Key);
                    int value = MemoryBlockDefinition.GetIdOfMemoryString(pair.Value);
                    // Both names must resolve: a pair whose key is known but whose value gives -1
                    // is dropped too.
                    if (key != -1 && value != -1)
                    {
                        map.Add((MemoryTypeID)key, (MemoryTypeID)value);
                    }
                }
            }
            return map;
        }
    }
}
