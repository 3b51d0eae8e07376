using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    /// <summary>
    /// Holds memory statistics results for a device
    /// </summary>
    public class MemoryStatisticsResults
    {
        /// <summary>
        /// Dictionary to make easier access to all the needed memory partition info
        /// </summary>
        private Dictionary<byte, MemoryPartitionStatisticsData> m_MemoryPartitions;

        /// <summary>
        /// Total memory
        /// </summary>
        private UInt32 m_TotalMemory;

        /// <summary>
        /// Memory in use
        /// </summary>
        private UInt32 m_MemoryInUse;

        /// <summary>
        /// Memory free
        /// </summary>
        private UInt32 m_MemoryFree;

        /// <summary>
        /// Default Constructor
        /// </summary>
        internal MemoryStatisticsResults()
        {
            // The dictionary is created empty here and never replaced, so it is never null; an
            // instance with no partitions reports a count of zero and an empty index array.
            m_MemoryPartitions = new Dictionary<byte, MemoryPartitionStatisticsData>();
            m_TotalMemory = 0;
            m_MemoryInUse = 0;
            m_MemoryFree = 0;
        } // Default Constructor

        /// <summary>
        /// Gets and Sets the mTotalMemory property
        /// </summary>
        public UInt32 TotalMemory
        {
            get
            {
                return m_TotalMemory;
            }
            set
            {
                m_TotalMemory = value;
            }
        }

        /// <summary>
        /// Gets and Sets the MemoryInUse property
        /// </summary>
        public UInt32 MemoryInUse
        {
            get
            {
                return m_MemoryInUse;
            }
            set
            {
                m_MemoryInUse = value;
            }
        }

        /// <summary>
        /// Gets and Sets the MemoryFree property
        /// </summary>
        public UInt32 MemoryFree
        {
            get
            {
                return m_MemoryFree;
            }
            set
            {
                m_MemoryFree = value;
            }
        }

        /// <summary>
        /// Gets the array of all the memory partition indexes in this discovery result
        /// </summary>
        public byte[] MemoryPartitionIndexes
        {
            get
            {
                // The keys are copied into a new array, so the caller can change it without
                // touching the collection; the order follows the dictionary's own enumeration
                // order.
                byte[] indexes = new byte[m_MemoryPartitions.Keys.Count];
                m_MemoryPartitions.Keys.CopyTo(indexes, 0);
                return (indexes);
            }
        }

        /// <summary>
        /// Returns the internal collection of memory partition statistics data
        /// </summary>
        public Dictionary<byte, MemoryStatisticsResults.MemoryPartitionStatisticsData> MemoryPartitionStatisticsCollection
        {
            get
            {
                // This hands out the live dictionary itself, so a caller can add or remove
                // partitions without going through the duplicate check in AddMemoryPartitionData.
                return (m_MemoryPartitions);
            }
        }

        /// <summary>
        /// Adds memory partition statistics data to the collection if it does not alread exist
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to save</param>
        /// <param name="PartitionStatisticsData">the data to save</param>
        public void AddMemoryPartitionData(byte PartitionIndex, MemoryStatisticsResults.MemoryPartitionStatisticsData PartitionStatisticsData)
        {
            // A duplicate index is rejected rather than overwritten, so the first data stored for
            // a partition stays; a null data object is still accepted.
            if (!m_MemoryPartitions.ContainsKey(PartitionIndex))
            {
                m_MemoryPartitions.Add(PartitionIndex, PartitionStatisticsData);
            }
            else
            {
                // The second argument names the offending parameter; the index is formatted with
                // the invariant culture so the message reads the same on every locale.
                throw (new ArgumentException("Entry already exists for memory partition: " + PartitionIndex.ToString(CultureInfo.InvariantCulture), "PartitionIndex", (Exception)null));
            } // else
        } // AddMemoryPartitionData

        /// <summary>
        /// Returns whether a specific memory partition is included in this memory statistics collection
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to check for</param>
        /// <returns>whether the memory partition index is included in this memory statistics collection</returns>
        public bool ContainsMemoryPartition(byte PartitionIndex)
        {
            bool retVal = false;

            if (m_MemoryPartitions.ContainsKey(PartitionIndex))
            {
                retVal = true;
            }
            return (retVal);
        } // ContainsMemoryPartition

        /// <summary>
        /// Returns the unsigned count of the memroy partitions
        /// </summary>
        /// <returns>the unsigned count of memory partitions</returns>
        public UInt32 MemoryPartitionCount()
        {
            // Count can never be negative, so the cast to UInt32 cannot change its value.
            return ((UInt32)(m_MemoryPartitions.Count));
        } // MemoryPartitionCount

        /// <summary>
        /// Returns the memory statistics data for a given partition index
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to retrieve the information for</param>
        /// <returns>the memory statistics data for a given memory partition</returns>
        public MemoryStatisticsResults.MemoryPartitionStatisticsData MemoryPartitionStatistics(byte PartitionIndex)
        {
            // This indexer throws KeyNotFoundException when the partition is absent; call
            // ContainsMemoryPartition first. The accessors below behave the same way.
            return (m_MemoryPartitions[PartitionIndex]);
        } // MemoryPartitionStatistics

        /// <summary>
        /// Returns the block size in bytes for a given memory partition
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to return the block size for</param>
        /// <returns>Unsigned block size in bytes</returns>
        public UInt32 BlockSize(byte PartitionIndex)
        {
            // Throws for an unknown index, as above.
            return (m_MemoryPartitions[PartitionIndex].BlockSize);
        } // BlockSize

        /// <summary>
        /// Returns the block count for a particular memory partition
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to return the block count for</param>
        /// <returns>Unsigned block count</returns>
        public UInt32 BlockCount(byte PartitionIndex)
        {
            return (m_MemoryPartitions[PartitionIndex].BlockCount);
        } // BlockCount

        /// <summary>
        /// Returns the number of blocks free for a particular memory partition
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to return the number of blocks free for</param>
        /// <returns>Unsigned number of blocks free</returns>
        public UInt32 BlocksFree(byte PartitionIndex)
        {
            return (m_MemoryPartitions[PartitionIndex].BlocksFree);
        } // BlocksFree

        /// <summary>
        /// Returns the low water mark for a particular memory partition
        /// </summary>
        /// <param name="PartitionIndex">the index of the memory partition to return the low water mark for</param>
        /// <returns>Unsigned number of blocks that represent the low water mark</returns>
        public UInt32 LowWaterMark(byte PartitionIndex)
        {
            return (m_MemoryPartitions[PartitionIndex].LowWaterMark);
        } // LowWaterMark

        /// <summary>
        /// Holds memory partition statistics data for a device's memory partition
        /// </summary>
        public class MemoryPartitionStatisticsData
        {
            /// <summary>
            /// Block size in bytes for a partition
            /// </summary>
            private UInt32 m_BlockSize;

            /// <summary>
            /// Number of bytes used as blocks for a partition
            /// </summary>
            private UInt32 m_BlockCount;

            /// <summary>
            /// Number of blocks free for a partition
            /// </summary>
            private UInt32 m_BlocksFree;

            /// <summary>
            /// Low water mark in blocks for a partition
            /// </summary>
            private UInt32 m_LowWaterMark;

            /// <summary>
            /// Default Constructor
            /// </summary>
            internal MemoryPartitionStatisticsData()
            {
                m_BlockSize = 0;
                m_BlockCount = 0;
                m_BlocksFree = 0;
                m_LowWaterMark = 0;
            } // Default Constructor

            /// <summary>
            /// Gets and Sets the BlockSize property
            /// </summary>
            public UInt32 BlockSize
            {
                get
                {
                    return m_BlockSize;
                }
                set
                {
                    m_BlockSize = value;
                }
            }

            /// <summary>
            /// Gets and Sets the BlockCount Property
            /// </summary>
            public UInt32 BlockCount
            {
                get
                {
                    return m_BlockCount;
                }
                set
                {
                    m_BlockCount = value;
                }
            }

            /// <summary>
            /// Gets and Sets the BlocksFree Property
            /// </summary>
            public UInt32 BlocksFree
            {
                get
                {
                    return m_BlocksFree;
                }
                set
                {
                    m_BlocksFree = value;
                }
            }

            /// <summary>
            /// Gets and Sets the LowWaterMark Property
            /// </summary>
            public UInt32 LowWaterMark
            {
                get
                {
                    return m_LowWaterMark;
                }
                set
                {
                    m_LowWaterMark = value;
                }
            }
        } // Class MemoryPartitionStatisticsData
    } // Class MemoryStatisticsResults
} // Namespace
