/*
 * Holds one contiguous piece of an object file: its words in Data, plus the memory type, start
 * address and length in words, all kept in a single MemoryRange. RangeCollection is a plain list
 * of these pieces, which RealEarMeasurementImpl.DownloadModule walks in order. Data and
 * LengthInWords are set separately, so nothing keeps the array length equal to the stored length.
 */
using System;
using System.Collections.Generic;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra
{
    public class ObjectFileRange
    {
        /// <summary>
        /// Null until Data is set; DownloadModule enumerates this array, so a range without data
        /// throws there.
        /// </summary>
        private ulong[] m_Data;
        private MemoryRange m_Range = new MemoryRange();

        public ObjectFileRange()
        {
        }

        public MemoryRange Range
        {
            get
            {
                return m_Range;
            }
        }

        public ulong[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public uint StartAddress
        {
            get
            {
                return m_Range.StartAddress;
            }
            set
            {
                m_Range.StartAddress = value;
            }
        }

        public uint LengthInWords
        {
            get
            {
                return m_Range.Length;
            }
            set
            {
                m_Range.Length = value;
            }
        }

        public MemoryTypeID MemoryTypeID
        {
            get
            {
                return m_Range.MemoryTypeID;
            }
            set
            {
                m_Range.MemoryTypeID = value;
            }
        }

    }

    public class RangeCollection : List<ObjectFileRange>
    {
        public RangeCollection()
        {
        }
    }
}
