using System.Collections.Generic;

using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Engineering.IO
{
    /// <summary>
    /// One run of consecutive object-file words in one memory type. StartAddress, LengthInWords
    /// and MemoryTypeID read and write the same Range, which the firmware protocols write out.
    /// </summary>
    public class ObjectFileRange
    {
        private ulong[] m_Data;
        private MemoryRange m_Range = new MemoryRange();

        public MemoryRange Range
        {
            get { return m_Range; }
        }

        public ulong[] Data
        {
            get { return m_Data; }
            set { m_Data = value; }
        }

        public uint StartAddress
        {
            get { return m_Range.StartAddress; }
            set { m_Range.StartAddress = value; }
        }

        public uint LengthInWords
        {
            get { return m_Range.Length; }
            set { m_Range.Length = value; }
        }

        public MemoryTypeID MemoryTypeID
        {
            get { return m_Range.MemoryTypeID; }
            set { m_Range.MemoryTypeID = value; }
        }
    }

    /// <summary>
    /// The ranges of an object file in the order they appear in it.
    /// </summary>
    public class RangeCollection : List<ObjectFileRange>
    {
    }
}
